using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro.Proxy
{
    /// <summary>
    /// Filtro de pesquisa de caixas de venda. As datas e horas chegam como texto e são convertidas
    /// por quem consome o filtro.
    /// </summary>
    public class CaixaVendaAssistente : EntityBase
    {
        public long Id { get; set; }

        public int BaseLeituraCombustivel { get; set; }

        /// <summary>
        /// Anulável, usado quando não há caixa base de leitura de combustível.
        /// </summary>
        public long? CaixaBaseLeituraId { get; set; }

        public string DataCaixaBaseLeitura { get; set; }

        /// <summary>
        /// Data inicial que será utilizado para realizar o filtro de pesquisa
        /// </summary>
        public string DataInicial { get; set; }

        /// <summary>
        /// Data final que será utilizado para realizar o filtro de pesquisa
        /// </summary>
        public string DataFinal { get; set; }

        /// <summary>
        /// ID da empresa
        /// </summary>
        public string EmpresaId { get; set; }

        public string HoraAbertura { get; set; }

        public string HoraFechamento { get; set; }

        public string OperadorId { get; set; }

        /// <summary>
        /// Terminal principal; é int, igual a CaixaPDV.PDVId.
        /// </summary>
        public int PDVPrincipalId { get; set; }

        /// <summary>
        /// Tipo de caixa que será utilizada pela pesquisa
        /// </summary>
        public string TipoCaixa { get; set; }

        /// <summary>
        /// Pertence a coluna "CaixaPdv", campo "TipoData
        /// </summary>
        public int TipoData { get; set; }

        /// <summary>
        /// Pertence a coluna "CaixaPdv", campo "TipoDataFechamento
        /// </summary>
        public int TipoDataFechamento { get; set; }


    }
}
