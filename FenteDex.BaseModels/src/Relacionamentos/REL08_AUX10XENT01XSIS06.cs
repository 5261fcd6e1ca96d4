/*
 * Stores settings for each financial document, company and transaction: a checking account action,
 * flags for DFe emission, customer identification, change and joint-use restriction, and
 * settlement and title type codes. GetSqlQuery returns a plain select over
 * dbo.rel08_aux10xent01xsis06 with aliases matching the property names.
 */
using System;
using FenteDex.BaseModels.Auxiliares;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Sistema;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Relacionamentos
{
    public class REL08_AUX10XENT01XSIS06 : EntityBase
    {
        public string DocumentoFinanceiroDescricao { get; set; }
        public string DocumentoFinanceiroId { get; set; }
        public Guid EmpresaId { get; set; }
        public string TransacaoId { get; set; }
        public string AcaoContaCorrente { get; set; }
        public bool ForcaEmissaoDFe { get; set; }
        public bool ForcaIdentificacaoCliente { get; set; }
        public bool PermiteTroco { get; set; }
        public bool PermitirTipoTroco { get; set; }
        public bool RestricaoUsoConjunto { get; set; }
        public string TipoBaixa { get; set; }
        public string TipoTituloFinanceiro { get; set; }

        public DocumentoFinanceiro DocumentoFinanceiro { get; set; }
        public Entidade Empresa { get; set; }
        public Transacao Transacao { get; set; }

        public static string GetSqlQuery()
        {
            // Selects ten columns with no join or filter. DocumentoFinanceiroDescricao and
            // PermitirTipoTroco have no column in this query.
            return $@"SELECT ra.aux10_id DocumentoFinanceiroId, ra.ent01_id EmpresaId, ra.sis06_id TransacaoId, ra.rel08_acaocontacorrente AcaoContaCorrente, ra.rel08_forcaemissaodfe ForcaEmissaoDFe, ra.rel08_forcaidentificacaocliente ForcaIdentificacaoCliente, ra.rel08_permitetroco PermiteTroco, ra.rel08_restricaousoconjunto RestricaoUsoConjunto, ra.rel08_tipobaixa TipoBaixa, ra.rel08_tipotitulofinanceiro TipoTituloFinanceiro FROM dbo.rel08_aux10xent01xsis06 ra ";
        }
    }
}
