/*
 * Entity for a tax classification tied to a CST through CstId: name, wording, legal basis, rate
 * type, validity and update dates, percentage reductions for CBS and IBS, and flags marking the
 * document models and regimes it applies to. It links to tributos through the REL02_PRD04XAUX01
 * relation.
 */
using System.Collections.Generic;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Auxiliares
{
    public class ClassificacaoTributaria : EntityBase
    {
        public string Id { get; set; }
        public string CstId { get; set; }
        public string Descricao { get; set; }
        /// <summary>
        /// All three dates are kept as strings, so any date comparison needs parsing by the caller.
        /// </summary>
        public string DtAtualizacao { get; set; }
        public string DtFimVigencia { get; set; }
        public string DtInicioVigencia { get; set; }
        public bool IndBPe { get; set; }
        public bool IndBPeTA { get; set; }
        public bool IndBPeTM { get; set; }
        public bool IndCreditoPresumido { get; set; }
        public bool IndCTe { get; set; }
        public bool IndCTeOS { get; set; }
        public bool IndEstornoCredito { get; set; }
        public bool IndDERE { get; set; }
        public bool IndMonofasico { get; set; }
        public bool IndMonofasicoDiferimento { get; set; }
        public bool IndMonofasicoRetencao { get; set; }
        public bool IndMonofasicoRetido { get; set; }
        public bool IndNF3e { get; set; }
        public bool IndNFAg { get; set; }
        public bool IndNFCe { get; set; }
        public bool IndNFCom { get; set; }
        public bool IndNFe { get; set; }
        public bool IndNFeABI { get; set; }
        public bool IndNFGas { get; set; }
        public bool IndNFSe { get; set; }
        public bool IndNFSeVia { get; set; }
        public bool IndTributacaoRegular { get; set; }
        public string LeiComplementar { get; set; }
        public string Nome { get; set; }
        public decimal PercentualReducaoCBS { get; set; }
        public decimal PercentualReducaoIBS { get; set; }
        public string Redacao { get; set; }
        public string TipoDeAliquota { get; set; }
        /// <summary>
        /// Not created in a constructor, so this collection is null until set or loaded.
        /// </summary>
        public virtual ICollection<REL02_PRD04XAUX01> Tributos { get; set; }

    }
}
