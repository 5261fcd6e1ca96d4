/*
 * Cash-entry type with general, CTX and treasury action codes, totalling and manual-entry flags,
 * PDV permission and print copies. It is linked to one DocumentoFinanceiro and to cash totals,
 * cash entries and REL40_TIP06xTIP10 rows.
 */
using System.Collections.Generic;
using FenteDex.BaseModels.Auxiliares;
using FenteDex.BaseModels.Financeiro;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Tipos
{
    public partial class TPLancamentoCaixa : EntityBase
    {

        public string Id { get; set; }

        public string Acao { get; set; }

        public string AcaoCTX { get; set; }

        public string AcaoTesouraria { get; set; }

        public bool CompoemTotal { get; set; }

        public string Descricao { get; set; }

        public string DocumentoFinanceiroId { get; set; }

        /// <summary>
        /// The booleans default to false, so a new type neither composes totals nor permits manual,
        /// blind or PDV entries until they are set.
        /// </summary>
        public bool NaoTotalizarQuandoManual { get; set; }

        public bool PermiteLancamentoCego { get; set; }

        public bool PermiteLancamentoManual { get; set; }
        public bool PermitidoPDV { get; set; }
        /// <summary>
        /// Null means no copy count is set, which is distinct from 0.
        /// </summary>
        public int? ViasImpressao { get; set; }

        [ForeignKeyRelation(EntityType = typeof(DocumentoFinanceiro))]
        public virtual DocumentoFinanceiro DocumentoFinanceiro { get; set; }

        [ForeignKeyRelation(EntityType = typeof(CaixaVendaTotal))]
        public virtual ICollection<CaixaVendaTotal> TotaisCaixa { get; set; }

        [ForeignKeyRelation(EntityType = typeof(CaixaVendaLancamento))]
        public virtual ICollection<CaixaVendaLancamento> LancamentosCaixa { get; set; }
        /// <summary>
        /// The REL40_TIP06xTIP10 collection also appears on TPLancamentoFinanceiro, and it is
        /// marked as foreign-key owner on both.
        /// </summary>
        [ForeignKeyRelation(EntityType = typeof(REL40_TIP06xTIP10), IsForeignKeyOwner = true)]
        public virtual ICollection<REL40_TIP06xTIP10> REL40_TIP06xTIP10 { get; set; }
    }
}
