/*
 * Holds the cargo part of a transport record: route text, predominant product, declared and cargo
 * values, plus a parent link to CTeInformacao and detail lists of dangerous products, quantities
 * and routes.
 */
using FenteDex.Library.BaseObjects;
using System.Collections.Generic;

namespace FenteDex.BaseModels.ConhecimentoTransporte
{
    public partial class CTeCarga : EntityBase
    {
        public long Id { get; set; }
        public string RotaId { get; set; }

        #region Descrição da Rota
        public string RotaDestino { get; set; }
        public string RotaOrigem { get; set; }
        #endregion

        public string OutrasCaracteristicas { get; set; }

        public string ProdutoPredominante { get; set; }

        /// <summary>
        /// ValorAverbado and ValorCarga are decimals and read 0 when never set.
        /// </summary>
        public decimal ValorAverbado { get; set; }

        public decimal ValorCarga { get; set; }

        #region Classes Extendidas

        /// <summary>
        /// This single parent reference points to CTeInformacao. The three collections below hold
        /// child rows whose types each carry a CargaId back to this carga.
        /// </summary>
        [ForeignKeyRelation(DetailField = "CteId", EntityType = typeof(CTeInformacao))]
        public virtual CTeInformacao Informacao { get; set; }

        [ForeignKeyRelation(DetailField = "CargaId", EntityType = typeof(CTeProdutoPerigoso))]
        public virtual ICollection<CTeProdutoPerigoso> ProdutosPerigosos { get; set; }

        [ForeignKeyRelation(DetailField = "CargaId", EntityType = typeof(CTeQuantidadeCarga))]
        public virtual ICollection<CTeQuantidadeCarga> QuantidadesCargas { get; set; }

        [ForeignKeyRelation(DetailField = "CargaId", EntityType = typeof(CTeRota))]
        public virtual ICollection<CTeRota> Rotas { get; set; }
        #endregion
    }
}
