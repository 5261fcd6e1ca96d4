using FenteDex.BaseModels.Auxiliares;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.ConhecimentoTransporte
{
    public partial class CTeRota : EntityBase
    {
        /// <summary>
        /// Route stop; CidadeId and UfId must point to the same state as the Descricao text.
        /// </summary>
        public long Id { get; set; }

        public long CargaId { get; set; }

        public int CidadeId { get; set; }

        /// <summary>
        /// Sigla do estado + nome da cidade + nome da rota, Exemplo = CP - CAMPINAS - ROTA REGIONAL 1
        /// </summary>
        public string Descricao { get; set; }

        /// <summary>
        /// short, matching the state ids on CTeInformacao.
        /// </summary>
        public short UfId { get; set; }
        #region Classes Extendidas

        [ForeignKeyRelation(EntityType = typeof(CTeCarga))]
        public virtual CTeCarga Carga { get; set; }

        public virtual Cidade Cidade { get; set; }

        public virtual Estado UF { get; set; }
        #endregion
    }
}
