/*
 * One service line of a CTeInformacao record, tied through CteInformacaoId, with a description and
 * a decimal value that defaults to 0.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.ConhecimentoTransporte
{
    public partial class CTeServico : EntityBase
    {
        public long Id { get; set; }

        public long CteInformacaoId { get; set; }

        public string Descricao { get; set; }

        public decimal Valor { get; set; }
        #region Classes Extendidas

        [ForeignKeyRelation(EntityType = typeof(CTeInformacao))]
        public virtual CTeInformacao Informacao { get; set; }
        #endregion
    }
}
