/*
 * Contract each loyalty program implements: identity and validation flags, product sync, code
 * validation returning products, sale and cancel by authorization id, and a connection check.
 */
using System.Collections.Generic;
using FenteDex.BaseModels.DocumentosVendas.PosCard;

namespace FenteDex.ProgramaFidelidade
{
    public interface IProgramaFidelidade
    {
        enum_ProgramaFidelidade Id { get; }
        bool IsValidado { get; }
        string Nome { get; }
        bool Sincroniza(List<ProdutosAD> produtos);
        List<ProdutosAD> ValidaCodigo(string codigoValidacao, List<ProdutosAD> produtos);
        bool Venda(string idAuth, bool isOffline, string documento, List<Pagamentos> payments);
        bool Cancela(string idAuth, string documento);
        bool CheckCnn();
    }
}
