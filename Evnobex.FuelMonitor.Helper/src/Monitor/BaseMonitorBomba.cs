using Evnobex.FuelMonitor.BaseModels;
using Evnobex.FuelMonitor.Helper.Comandos;
using Evnobex.FuelMonitor.Helper.Core;
using Evnobex.FuelMonitor.Helper.Protocolos;

namespace Evnobex.FuelMonitor.Helper.Monitor;

/// <summary>
/// Pump monitor over a concentrator: each call sends one framed command of the protocol and reads
/// its reply. Commands whose template holds "KK" get the checksum; the others go as written.
/// </summary>
public abstract class BaseMonitorBomba : IMonitorBomba
{
    #region Constructors

    public BaseMonitorBomba(Guid id, Guid idAtivacao, IComunicacao comm, ProtocoloCBC protocolo)
    {
        _ativacaoid = idAtivacao;
        _comm = comm;
        _monitorid = id;
        _protocolo = protocolo;
    }

    #endregion

    #region << Public Methods >>

    /// <summary>
    /// Reads the fuelling at the device pointer; null when the device has none ("(0)").
    /// </summary>
    public virtual Abastecimento CheckAbastecimento() => GetAbastecimentoFromStr(SendCommand(_protocolo.LerAbastecimento));

    /// <summary>
    /// Validates a fuelling reply (size and checksum throw) and parses it.
    /// </summary>
    public virtual Abastecimento GetAbastecimentoFromStr(string value)
    {
        var comando = _protocolo.LerAbastecimento;
        if (!_protocolo.ValidaRetorno(value, comando.Retorno)) return null;
        return comando.ParseAbs(value.Trim());
    }

    public virtual bool MoveProximoAbastecimento()
    {
        SendCommand(_protocolo.RemoveAbastecimento);
        return true;
    }

    /// <summary>
    /// Returns the busy nozzles as "'04','44',".
    /// </summary>
    public virtual string StatusPista(string bicos = "", bool emespera = false) =>
        _protocolo.BicosEmAbastecimento(SendCommand(_protocolo.StatusPista), emespera);

    /// <summary>
    /// One status letter per channel, given to each of the channel's four nozzle codes; null when
    /// the device does not answer, empty when it has no status.
    /// </summary>
    public virtual Dictionary<string, string> StatusBicos()
    {
        var resp = SendCommand(_protocolo.StatusBicos);
        if (string.IsNullOrEmpty(resp)) return null;

        var ret = new Dictionary<string, string>();
        if (resp.Equals("()") || resp.Equals("(0)")) return ret;

        var status = resp.Substring(2, 32);
        var canais = _protocolo.GetCanais();
        for (var i = 0; i < canais.Length; i++)
            foreach (var bico in canais[i].Split(','))
                ret[bico] = status.Substring(i, 1);
        return ret;
    }

    /// <summary>
    /// Sends the price with casasdecimais decimals in four digits, e.g. 5,899 with 3 gives "5899".
    /// </summary>
    public virtual bool SetPrecoVenda(string bico, decimal valor, int casasdecimais, int nivel = 0)
    {
        var preco = ((long)Math.Round(valor * (decimal)Math.Pow(10, casasdecimais))).ToString("0000");
        var resp = nivel == 0
            ? SendCommand(_protocolo.AlteraPrecoPorLitro, bico, preco)
            : SendCommand(_protocolo.AlteraPrecoPorLitroPorNivel, bico, nivel, preco);
        return resp.Equals(string.Format(_protocolo.Delimitador, "U" + bico));
    }

    /// <summary>
    /// Returns "bico;bico|cartão" for a card read at a pump (the nozzles of its channel), or empty
    /// when no card was read. The read is then passed ("?I88"), as the caller handles it once.
    /// </summary>
    public virtual string IdentificadorLeitura()
    {
        var comando = _protocolo.IdentFidLer;
        var resp = SendCommand(comando);
        if (!_protocolo.ValidaRetorno(resp, comando.Retorno)) return string.Empty;

        var bico = comando.GetIndiceValue(resp, comando.Indice_Bico);
        var cartao = comando.GetIndiceValue(resp, comando.Indice_IDIdentFID1);
        var canal = _protocolo.GetCanais().FirstOrDefault(x => x.Split(',').Contains(bico));
        IdentificadorProximo();
        return $"{(canal ?? bico).Replace(',', ';')}|{cartao}";
    }

    public virtual bool IdentificadorProximo() =>
        SendCommand(_protocolo.IdentFidLerProximo).Equals(_protocolo.IdentFidLerProximo.Retorno);

    /// <summary>
    /// Writes the card to the device memory and returns the memory position it got.
    /// </summary>
    public virtual string IdentificadorAdd(string permissao, string nivel, string id)
    {
        var comando = _protocolo.IdentFidAdd;
        var resp = SendCommand(comando, id);
        if (!_protocolo.ValidaRetorno(resp, comando.Retorno)) return null;
        return comando.GetIndiceValue(resp, comando.Indice_Resposta);
    }

    public virtual bool IdentificadorDel(string posicao, string id)
    {
        var comando = _protocolo.IdentFidRemove;
        return _protocolo.ValidaRetorno(SendCommand(comando, posicao, id), comando.Retorno);
    }

    public virtual bool IdentificadorClear() => !string.IsNullOrEmpty(SendCommand(_protocolo.IdentFidClear));

    public void Dispose() => _comm.Dispose();

    /// <summary>
    /// Blocks until Running goes false, polling every 250 ms.
    /// </summary>
    public void RequestStop()
    {
        StopRequested = true;
        _comm.StopRequested = true;
        while (Running) Thread.Sleep(250);
    }

    #endregion

    #region << Protected Fields >>

    protected readonly Guid _ativacaoid;
    protected readonly IComunicacao _comm;
    protected readonly Guid _monitorid;
    protected readonly ProtocoloCBC _protocolo;

    #endregion

    #region << Public Properties >>

    public Guid AtivacaoId => _ativacaoid;

    public bool BufferAtivo { get; set; }
    public string JobId { get; set; }
    public Guid MonitorId => _monitorid;
    public bool Running { get; set; }
    public bool StopRequested { get; set; }

    #endregion

    #region << Protected Methods >>

    /// <summary>
    /// Frames the command, sends it and returns the trimmed reply after the error-code check. The
    /// job and the hub calls share one link, so a command and its reply are not interleaved.
    /// </summary>
    protected virtual string SendCommand(ComandoBase comando, params object[] args)
    {
        var cmd = string.Format(comando.Cmd, args);
        if (cmd.Contains("KK")) cmd = cmd.AddCheckSum();
        string resp;
        lock (_comm)
            resp = _comm.SendCommand(string.Format(_protocolo.Delimitador, cmd), comando.Timeout).Trim();
        _protocolo.TrataRetorno(resp, comando.Retorno);
        return resp;
    }

    #endregion
}

/// <summary>
/// CBC-06 concentrator: fuellings in the plain reply, without the card.
/// </summary>
public class MonitorCBC06(Guid id, Guid idSystem, IComunicacao comm) : BaseMonitorBomba(id, idSystem, comm, new ProtocoloCBC());

/// <summary>
/// HorusTech concentrator: the same protocol, with the extended reading carrying the card id.
/// </summary>
public class MonitorHorusTec(Guid id, Guid idSystem, IComunicacao comm) : BaseMonitorBomba(id, idSystem, comm, new ProtocoloCBC(true, true));
