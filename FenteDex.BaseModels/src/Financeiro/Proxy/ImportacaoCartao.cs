using FenteDex.Library.BaseObjects;
using System;
using System.Collections.Generic;

namespace FenteDex.BaseModels.Financeiro.Proxy
{
    /// <summary>
    /// Classe que representa a importação de um arquivo de operadora de cartões. Cada arquivo representa uma administradora, já que os mesmos não são padronizados.
    /// </summary>
    public class ImportacaoCartao : EntityProxyBase
    {
        /// <summary>
        /// ID (Gerado no GUID internamente quando o arquivo é carregado.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// ID do cartão.
        /// </summary>
        public int CartaoId { get; set; }

        /// <summary>
        /// Data inicial do período importado.
        /// </summary>
        public DateTime DataInicial { get; set; }

        /// <summary>
        /// Data final do período importado.
        /// </summary>
        public DateTime DataFinal { get; set; }

        /// <summary>
        /// ID do parâmetro utilizado na importação desse arquivo.
        /// </summary>
        public int ParametroId { get; set; }

        /// <summary>
        /// Quantidade de transações do arquivo.
        /// </summary>
        public int Quantidade { get; set; }

        /// <summary>
        /// Valor bruto das parcelas, no período importado.
        /// </summary>
        public decimal ValorTotalBruto { get; set; }

        /// <summary>
        /// Valor líquido das parcelas, no período importado.
        /// </summary>
        public decimal ValorTotalLiquido { get; set; }

        /// <summary>
        /// Detalhes da importação.
        /// </summary>
        public List<ImportacaoCartaoDetalhes> Detalhes { get; set; } 
    }
}
