/*
 * Export request proxy: company, confirmed and cancelled flags, optional date range, document ids,
 * model, type and file type.
 */
using System;
using System.ComponentModel.DataAnnotations;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.DocumentosVendas.Proxy
{
    public class ExportDocumentos : EntityProxyBase
    {
        /// <summary>
        /// Validation fails with this message when EmpresaId is null, empty or whitespace.
        /// </summary>
        [Required(ErrorMessage = "É necessário selecionar a empresa ativa!")]
        public string EmpresaId { get; set; }

        public bool Confirmados { get; set; }

        public bool Cancelados { get; set; }

        public DateTime? DataInicial { get; set; }

        public DateTime? DataFinal { get; set; }

        public string DocsIds { get; set; }

        public string Modelo { get; set; }
        public string Tipo { get; set; }

        public int TipoArquivo { get; set; }
    }
}
