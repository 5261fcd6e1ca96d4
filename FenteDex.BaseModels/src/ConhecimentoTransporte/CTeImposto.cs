/*
 * Holds the ICMS figures for one CTeInformacao record: the CST code in both string and int forms,
 * rates, calculation bases, interstate sharing values and the ICMS value.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.ConhecimentoTransporte
{
    public partial class CTeImposto : EntityBase
    {
        /// <summary>
        /// CstIcmsSelect is an int kept alongside the string CstIcms and its description. Nothing
        /// in this class keeps the two codes in step.
        /// </summary>
        public int CstIcmsSelect { get; set; }

        public long Id { get; set; }

        /// <summary>
        /// The decimal rates and amounts default to 0 and the bool defaults to false, so an
        /// untouched instance reads as zero tax rather than as missing data.
        /// </summary>
        public decimal AliquotaIcms { get; set; }

        public decimal AliquotaReducaoBaseCalculo { get; set; }

        public decimal BaseCalculo { get; set; }

        public decimal BaseCalculoInterestadual { get; set; }

        public bool CobrancaIcmsInterestadual { get; set; }

        public string CstIcms { get; set; }

        public string CstIcmsDescricao { get; set; }

        public string InformacoesAdicionais { get; set; }

        public decimal PartilhaUfInternaAliquota { get; set; }

        public decimal PartilhaUfTerminoAliquota { get; set; }

        public decimal ValorCreditoOutros { get; set; }

        public decimal ValorIcms { get; set; }

        public decimal ValorIcmsUfPartilhaInicio { get; set; }

        public decimal ValorIcmsUfInterna { get; set; }
        #region Classes Extendidas

        [ForeignKeyRelation(EntityType = typeof(CTeInformacao), IsForeignKeyOwner = false)]
        public virtual CTeInformacao Informacao { get; set; }
        #endregion
    }
}
