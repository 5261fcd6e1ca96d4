/*
 * Kinds of discount; numbered from 1, so zero names no member.
 */
namespace FenteDex.BaseModels.DocumentosVendas.PosCard
{
    public enum enum_TiposDescontos
    {
        TaxaAD = 01,
        ValorUnitario = 02,
        ValorAD = 03,
        ValorCadastro = 04
    }
}
