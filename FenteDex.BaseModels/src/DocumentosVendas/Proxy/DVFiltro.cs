/*
 * Filter input for sales documents where every criterion, including dates, hours, numbers and
 * values, arrives as a string.
 */
using System.Collections.Generic;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.Helpers;

namespace FenteDex.BaseModels.DocumentosVendas.Proxy
{
    public class DVFiltro : EntityProxyBase
    {
        /// <summary>
        /// Empty or malformed text is only caught where these are parsed, not here.
        /// </summary>
        public string DataInicial { get; set; }
        public string DataFinal { get; set; }

        public string DocumentoFinanceiroId { get; set; }

        public string EntidadeCodigo { get; set; }
        public string EntidadeId { get; set; }
        public string EntidadeFiltro { get; set; }
        public string EntidadeNome { get; set; }

        public string HoraFim { get; set; }
        public string HoraInicio { get; set; }

        /// <summary>
        /// Fim/Inicio pairs bound ranges; nothing here checks that the start precedes the end.
        /// </summary>
        public string NumeroFim { get; set; }
        public string NumeroInicio { get; set; }

        /// <summary>
        /// Periodo is a list of strings, null unless set.
        /// </summary>
        public List<string> Periodo { get; set; }

        public string ProdutoCodigo { get; set; }
        public string ProdutoFiltro { get; set; }
        public string ProdutoId { get; set; }
        public string ProdutoNome { get; set; }

        public string SelecaoProduto { get; set; }

        public string Tipo { get; set; }

        public string Valor { get; set; }
        public string ValorFiltro { get; set; }
    }
}
