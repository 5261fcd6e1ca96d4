namespace FenteDex.BaseModels.Sistema.Mobile
{
    using System;
    using System.Collections.Generic;

    public partial class ReportFilter
    {
        /// <summary>
        /// Lista de grupos de Produtos
        /// </summary>
        public List<CodeValueFilter> groups { get; set; }

        /// <summary>
        /// Lista de subgrupos de Produtos
        /// </summary>
        public List<CodeValueFilter> subGroups { get; set; }

        /// <summary>
        /// Lista de Produtos específicos
        /// </summary>
        public List<CodeValueFilter> products { get; set; }

        /// <summary>
        /// Lista de Turnos específico
        /// </summary>
        public List<CodeValueFilter> shifts { get; set; }

        /// <summary>
        /// Origem da Venda - Modo Normal ou Origem da Venda - Pista; Para filtro de Venda por colaborador
        /// </summary>
        public bool? origem { get; set; }

        /// <summary>
        /// Tipo Produtos ou não
        /// </summary>
        public bool? tipoProdutos { get; set; }

        /// <summary>
        /// Nullable like the other flags; no doc comment is given.
        /// </summary>
        public bool? tipoCombustiveis { get; set; }

        /// <summary>
        /// Ignorar Resibar Descontos
        /// </summary>
        public bool? ignoraDescontos { get; set; }

        /// <summary>
        /// Data Final do Intervalo
        /// </summary>
        public DateTime? endDate { get; set; }

        /// <summary>
        /// Data Inicial do Intervalo
        /// </summary>
        public DateTime? startDate { get; set; }

        /// <summary>
        /// Data Selecionada
        /// </summary>
        public DateTime? selDate { get; set; }

        /// <summary>
        /// Valor Restrito de Venda para consultas no Balanco de Pista
        /// </summary>
        public decimal valor { get; set; }

        /// <summary>
        /// Id da Empresa
        /// </summary>
        public string idEmpresa { get; set; }

        /// <summary>
        /// Tipo do Filtro para saber qual planilha executar; Para usar em novas Filtragens no Backend
        /// </summary>
        public int? tipo { get; set; }
    }
}
