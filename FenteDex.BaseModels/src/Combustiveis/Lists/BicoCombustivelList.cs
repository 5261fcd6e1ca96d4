/*
 * Row type extending ListBase for a fuel nozzle, carrying pump, tank, monitor and product fields
 * and three prices as plain settable values.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Combustiveis.Lists;

public class BicoCombustivelList : ListBase
{
    public int BicoId { get; set; }
    public int Id { get; set; }
    /// <summary>
    /// default! stores null at runtime and only silences nullable warnings, so these strings stay
    /// null until assigned.
    /// </summary>
    public string Bomba { get; set; } = default!;
    public string ClientId { get; set; } = default!;
    public bool Local { get; set; }
    public string MonitorCombustivel { get; set; } = default!;
    public string NumeroBico { get; set; } = default!;
    public string ProdutoCodigo { get; set; } = default!;
    public int ProdutoId { get; set; }
    public double Preco0 { get; set; }
    public double Preco1 { get; set; }
    public double Preco2 { get; set; }
    public string Tanque { get; set; } = default!;
}
