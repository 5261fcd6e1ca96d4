/*
 * Defines product groups as a tree: the nullable GrupoId with ParentGrupo points up and SubGrupos
 * lists children, so a group with a null GrupoId sits at the root. Products, custom values,
 * PDVParametros and commission relations hang off each group.
 */
#region Using Directives

using System.Collections.Generic;
using System.ComponentModel;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.BaseModels.Tipos;
using FenteDex.Library.BaseObjects;

#endregion

namespace FenteDex.BaseModels.Produtos
{
    public class GrupoProduto : EntityBase
    {
        #region Properties

        public int Id { get; set; }
        public string CodigoDepartamento { get; set; }
        public string Descricao { get; set; }
        public bool GerarCargaBalanca { get; set; }
        public int? GrupoId { get; set; }
        /// <summary>
        /// DefaultValue is only metadata and does not set the property. The initializer is what
        /// makes a new group start with MovimentaInventario true, so removing it would make new
        /// groups start false.
        /// </summary>
        [DefaultValue(true)]
        public bool MovimentaInventario { get; set; } = true;
        public string Icone { get; set; }
        public bool Insumo { get; set; }
        public bool Sistema { get; set; }
        public bool TicketCozinha { get; set; }
        public int? TipoProdutoId { get; set; }
        public string TipoSped { get; set; }
        public bool UsoConsumo { get; set; }
        public bool UtilizarPlanoContasGrupo { get; set; }
        public virtual ICollection<REL15_CAD06XPRD03> PDVParametros { get; set; }
        public virtual GrupoProduto ParentGrupo { get; set; }
        public virtual ICollection<Produto> Produtos { get; set; }
        public virtual ICollection<ProdutoValorPersonalizado> ProdutosValoresPersonalizados { get; set; }
        public virtual TPProduto TipoProduto { get; set; }
        public virtual ICollection<GrupoProduto> SubGrupos { get; set; }
        public virtual ICollection<REL19_CAD10xPRD01> CampanhasComissionamento { get; set; }
        public virtual ICollection<REL21_CAD10xCondicoes> CampanhasComissionamentoCondicoes { get; set; }
        #endregion
    }

}
