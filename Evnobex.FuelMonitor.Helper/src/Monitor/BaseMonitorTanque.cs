/*
 * Drives a tank gauge over a given transport, and every instance uses a ProtocoloVeederRoot. Each
 * check fills the protocol command's template with a tank id and sends it with that command's
 * timeout. The reply is parsed into deliveries or measurements only if the protocol accepts it.
 * Stopping is cooperative: RequestStop flags this object and its transport, then waits until
 * Running goes false.
 */
using NLog;
using Evnobex.FuelMonitor.BaseModels;
using Evnobex.FuelMonitor.Helper.Comunicacao;
using Evnobex.FuelMonitor.Helper;
using Evnobex.FuelMonitor.Helper.Comandos;
using Evnobex.FuelMonitor.Helper.Core;
using Evnobex.FuelMonitor.Helper.Protocolos;

namespace Evnobex.FuelMonitor.Helper.Monitor;

public abstract class BaseMonitorTanque : IMonitorTanque
{
    #region Constructors

    public BaseMonitorTanque(Guid id, Guid idAtivacao, IComunicacao comm)
    {
        _logger = LogManager.GetLogger(GetType().FullName);
        _ativacaoid = idAtivacao;
        _comm = comm;
        _monitorid = id;
        _protocolo = new ProtocoloVeederRoot();
    }

    #endregion

    public event EventHandler MQConnected;
    public event EventHandler LocalMQConnected;

    #region << Public Methods >>

    public virtual List<Descarga> CheckDescargas(string idTanque)
    {
        var comando = _protocolo.LerDescarga;
        // Replace swaps every "{0}" in the command template for idTanque.
        var resp = SendCommand(comando.Cmd.Replace("{0}", idTanque), comando.Timeout);

        // When ValidaRetorno rejects the reply the method returns null, so callers must tell null
        // apart from a parsed list.
        if (_protocolo.ValidaRetorno(resp, comando.Retorno))
            return comando.Parse(resp);
        return null;
    }

    /// <summary>
    /// Parses text already in hand, skipping both the send and ValidaRetorno.
    /// </summary>
    public virtual List<Descarga> CheckDescargasFromStr(string value) => _protocolo.LerDescarga.Parse(value);

    public virtual List<Medicao> CheckMedicoes(string idTanque)
    {
        var comando = _protocolo.LerMedicao;
        var resp = SendCommand(comando.Cmd.Replace("{0}", idTanque), comando.Timeout);

        // Same rule as for deliveries: a rejected reply gives null.
        if (_protocolo.ValidaRetorno(resp, comando.Retorno))
            return comando.Parse(resp);
        return null;
    }

    public virtual List<Medicao> CheckMedicoesFromStr(string value) => _protocolo.LerMedicao.Parse(value);


    public void Dispose() => _comm.Dispose();

    public void RequestStop()
    {
        // Setting the transport flag makes further sends return empty at once; the loop then polls
        // every 250 ms and blocks until whatever runs the monitor clears Running, forever if it
        // never does.
        StopRequested = true;
        _comm.StopRequested = true;
        while (Running) Thread.Sleep(250);
    }

    #endregion

    #region << Protected Fields >>

    protected readonly Guid _ativacaoid;
    protected readonly IComunicacao _comm;
    protected readonly Logger _logger;
    protected readonly Guid _monitorid;
    protected readonly string _mqUrl;
    protected readonly string _localmqUrl;
    protected readonly IProtocoloTanque _protocolo;

    #endregion

    #region << Public Properties >>

    public Guid AtivacaoId => _ativacaoid;

    public string JobId { get; set; }
    public Guid MonitorId => _monitorid;
    public bool Running { get; set; }
    public bool StopRequested { get; set; }

    #endregion

    #region << Protected Methods >>

    /// <summary>
    /// Every send asks for a 65536-byte buffer and goes through this virtual method, so subclasses
    /// can wrap or change it.
    /// </summary>
    protected virtual string SendCommand(string comando, int timeout) => _comm.SendCommand(comando, timeout, 65536);

    #endregion
}

/// <summary>
/// Adds nothing to the base class, so its behaviour is BaseMonitorTanque's with the
/// ProtocoloVeederRoot set in the base constructor.
/// </summary>
public class MonitorVeederRoot(Guid id, Guid idSystem, IComunicacao comm) : BaseMonitorTanque(id, idSystem, comm);
