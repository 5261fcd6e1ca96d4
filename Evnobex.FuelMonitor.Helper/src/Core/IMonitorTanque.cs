/*
 * Tank monitor contract: each read comes two ways, by tank id or from a raw string, returning the
 * same Descarga and Medicao lists that ComandoDescarga.Parse and ComandoMedicao.Parse build.
 */
using Evnobex.FuelMonitor.BaseModels;

namespace Evnobex.FuelMonitor.Helper.Core;
public interface IMonitorTanque : IDisposable
{
    List<Descarga> CheckDescargas(string idTanque);
    List<Descarga> CheckDescargasFromStr(string value);
    List<Medicao> CheckMedicoes(string idTanque);
    List<Medicao> CheckMedicoesFromStr(string value);
    Guid AtivacaoId { get; }
    string JobId { get; set; }
    Guid MonitorId { get; }
    bool Running { get; set; }
    public void RequestStop();
    bool StopRequested { get; set; }
}
