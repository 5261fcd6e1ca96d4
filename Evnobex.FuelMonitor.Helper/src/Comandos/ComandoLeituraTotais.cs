/*
 * Holds three layout strings on top of ComandoBase, with no parsing logic.
 */
namespace Evnobex.FuelMonitor.Helper.Comandos;
public class ComandoLeituraTotais : ComandoBase
{
    #region Props
    public string Indice_Modo { get;set; }
    public string Indice_Bico { get;set; }
    public string Indice_Dados { get;set; }
    #endregion
}
