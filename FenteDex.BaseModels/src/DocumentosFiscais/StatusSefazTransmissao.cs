/*
 * Proxy reporting outcomes as errorCount and successCount, with errorsMessage starting as an empty
 * list. Nothing here keeps the counts and the list in step.
 */
namespace FenteDex.BaseModels.DocumentosFiscais
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    using FenteDex.Library.BaseObjects;


    public class StatusSefazTransmissao : EntityProxyBase
    {
        public int errorCount { get; set; }

        public List<string> errorsMessage { get; set; } = new List<string>();

        public int successCount { get; set; }
    }

}
