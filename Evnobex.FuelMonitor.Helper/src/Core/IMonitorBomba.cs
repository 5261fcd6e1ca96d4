/*
 * Pump monitor contract covering fueling records, both polled and parsed from a given string,
 * identifier list upkeep, price setting, and nozzle and forecourt status. It also carries stop,
 * running and buffer flags and ids for the monitor, activation and job. Disposal comes through
 * IDisposable.
 */
using Evnobex.FuelMonitor.BaseModels;
using Evnobex.FuelMonitor.Helper.Comandos;

namespace Evnobex.FuelMonitor.Helper.Core;
public interface IMonitorBomba : IDisposable
{
    Abastecimento CheckAbastecimento();
    Abastecimento GetAbastecimentoFromStr(string value);
    Boolean IdentificadorDel(string posicao, string id);
    bool IdentificadorClear();
    string IdentificadorLeitura();
    bool IdentificadorProximo();
    bool MoveProximoAbastecimento();
    bool SetPrecoVenda(string bico, decimal valor, int casasdecimais, int nivel = 0);
    /// <summary>
    /// Status is returned per nozzle as string key and value pairs.
    /// </summary>
    Dictionary<string, string> StatusBicos();
    string StatusPista(string bicos = "", bool emespera = false);
    void RequestStop();
    Guid AtivacaoId { get; }
    Boolean BufferAtivo { get; set; }
    string IdentificadorAdd(string permissao, string nivel, string id);
    string JobId { get; set; }
    Guid MonitorId { get; }
    bool Running { get; set; }

    Boolean StopRequested { get; set; }
}
