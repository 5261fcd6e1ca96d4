/*
 * Tank protocol contract: measurement and discharge commands whose Parse builds Medicao and
 * Descarga lists, a connection test, and reply checks.
 */
using Evnobex.FuelMonitor.Helper.Comandos;

namespace Evnobex.FuelMonitor.Helper.Core;
public interface IProtocoloTanque
{
    ComandoMedicao LerMedicao { get; }
    ComandoDescarga LerDescarga { get; }
    ComandoBase TestConnection { get; }
    void TrataRetorno(string resposta, string RxRetorno);
    bool ValidaRetorno(string resposta, string retornoCmd);
}
