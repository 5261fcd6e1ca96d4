/*
 * Flat gift-rule row for list screens: product, bonus type and its description, value, validity in
 * days and distribution flags.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Produtos.Lists
{
    public class BrindeList : ListBase
    {
        public int Id { get; set; }
        public string Descricao { get; set; }
        public bool Desativado { get; set; }
        public bool DistribuicaoPorMultiplo { get; set; }
        public bool GeraFinanceiro { get; set; }
        public int Parametros { get; set; }
        public bool PermiteDistribuicaoAvulsa { get; set; }
        public bool PermitirUtilizarValidade { get; set; }
        /// <summary>
        /// Produto holds product text, and ProdutoId is nullable, so a row may have no product.
        /// </summary>
        public string Produto { get; set; }
        public int? ProdutoId { get; set; }
        public bool SomenteCliente { get; set; }
        public string TipoBonificacao { get; set; }
        public string TipoBonificacaoDescricao { get; set; }
        public double Valor { get; set; }
        public int ValidadeEmDias { get; set; }
    }
}
