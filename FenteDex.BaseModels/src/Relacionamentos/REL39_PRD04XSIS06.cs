/*
 * Links a fiscal classification to a transaction and DFe model with incoming and outgoing CFOP
 * codes. GetSqlQuery returns each row with its CFOP descriptions and its tax rows nested as JSON.
 */
using System.Collections.Generic;
using FenteDex.BaseModels.Produtos;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Relacionamentos
{
    public class REL39_PRD04XSIS06 : EntityBase
    {
        public string CFOPInDescricao { get; set; }
        public string CFOPOutDescricao { get; set; }
        public ClassificacaoFiscal ClassificacaoFiscal { get; set; }
        public int Id { get; set; }
        public int ClassificacaoFiscalId { get; set; }
        public string TransacaoId { get; set; }
        public string ModeloDFe { get; set; }
        public string CFOPIn { get; set; }
        public string CFOPOut { get; set; }
        public virtual ICollection<REL02_REL39XAUX01> Tributos { get; set; }

        public static string GetSqlQuery()
        {
            // Tributos is a correlated subquery. It appends a WHERE on rr.rel39_id and FOR JSON
            // PATH to the REL02_REL39XAUX01 query, so that query must alias its table rr and end
            // without a WHERE. A row with no tax rows gets NULL, and the left joins keep unmatched
            // CFOPs with null descriptions.
            return $@"SELECT rp.rel39_id Id, rp.prd04_id ClassificacaoFiscalId, rp.sis06_id TransacaoId, rp.rel39_modelodfe ModeloDFe, rp.aux03_inid CFOPIn, acIN.aux03_descricao CFOPInDescricao, rp.aux03_outid CFOPOut, acOUT.aux03_descricao CFOPOutDescricao, ({REL02_REL39XAUX01.GetSqlQuery()} WHERE rr.rel39_id = rp.rel39_id FOR JSON PATH) Tributos " +
                   $@"FROM rel39_prd04xsis06 rp LEFT JOIN aux03_cfop acIN ON acIN.aux03_id = rp.aux03_inid LEFT JOIN aux03_cfop acOUT ON acOUT.aux03_id = rp.aux03_outid ";
        }
    }
}
