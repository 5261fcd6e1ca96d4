/*
 * Declares a fuelling record held entirely as strings, plus two flags for integrity and checksum.
 */
namespace Evnobex.FuelMonitor.Helper.DataObjects;

/// <summary>
/// Being a struct, each assignment or pass by value copies every field, so a change to a copy
/// doesn't reach the original.
/// </summary>
public struct AbastecimentoData
{
    public string IdentificacaoAutomacao { get; set; }
    public string Registro { get; set; }
    public bool Integridade { get; set; }
    public bool Checksum { get; set; }
    public string Encerrante { get; set; }
    public string TotalDinheiro { get; set; }
    public string TotalLitros { get; set; }
    public string PU { get; set; }
    public string Tempo { get; set; }
    public string Data { get; set; }
    public string Hora { get; set; }
    public string StFull { get; set; }
    public string IDBico { get; set; }
    public string IDIdentFID_1 { get; set; }
    public string IDIdentFID_2 { get; set; }
    public string CodigoVirgula { get; set; }
}
