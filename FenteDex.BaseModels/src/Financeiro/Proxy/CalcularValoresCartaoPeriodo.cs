using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro.Proxy
{
    /// <summary>
    /// Classe utilizada para retornar os totais de cada cartão no fluxo de caixa
    /// </summary>
    public class CalcularValoresCartaoPeriodo : EntityBase
    {
        /// <summary>
        /// Nome do cartão
        /// </summary>
        public string CartaoNome { get; set; }

        /// <summary>
        /// Quantidade para cada cartão
        /// </summary>
        public int Quantidade { get; set; }

        /// <summary>
        /// Valor bruto da venda
        /// </summary>
        public decimal ValorBruto { get; set; }

        /// <summary>
        /// Valor líquido da venda
        /// </summary>
        public decimal ValorLiquido { get; set; }
    }
}
