/*
 * Main product record, tying a product to its company links, group, fiscal class, unit, stock and
 * cost rows, GTINs, custom prices and commission relations, plus who created and last changed it.
 * The block marked NotMapped carries extra values only in memory. Every collection except GTINs
 * starts null until it is set or loaded.
 */
#region Using Directives

using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using FenteDex.BaseModels.Cadastros;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.BaseModels.Seguranca;
using FenteDex.BaseModels.Tipos;
using FenteDex.Library.BaseObjects;

#endregion

namespace FenteDex.BaseModels.Produtos
{
    public class Produto : EntityBase
    {
        #region Properties

        /// <summary>
        /// Empresa is a single REL09_PRD01XENT01 row alongside the Empresas collection of the same
        /// type. Unlike the navigations further down, it is not virtual.
        /// </summary>
        public REL09_PRD01XENT01 Empresa { get; set; }
        public int Id { get; set; }
        public string Alias { get; set; }
        public string Aplicacao { get; set; }
        public int ClassificacaoFiscalId { get; set; }
        public string Codigo { get; set; }
        public string CodigoANP { get; set; }
        public string CodigoCEST { get; set; }
        public string CodigoLegado { get; set; }
        public string CodigoNCM { get; set; }
        public bool Composto { get; set; }
        /// <summary>
        /// DataAlteracao and UsuarioAlteracaoId are nullable while DataCadastro and
        /// UsuarioCadastroId are not, so a product that was never changed has only creation data.
        /// </summary>
        public System.DateTime? DataAlteracao { get; set; }
        public System.DateTime DataCadastro { get; set; }
        public string Descricao { get; set; }
        public string DescricaoBalanca { get; set; }
        public string DescricaoReduzida { get; set; }
        public int EscalaQuantidade { get; set; }
        public int EscalaValorUnitario { get; set; }
        /// <summary>
        /// FichaTecnicaId is nullable and the PossuiFichaTecnica flag is stored separately, so the
        /// writer must keep the two aligned.
        /// </summary>
        public int? FichaTecnicaId { get; set; }
        public bool ForcarVendaCodigoBarras { get; set; }
        public bool GerarCargaBalanca { get; set; }
        /// <summary>
        /// GrupoId is a non-nullable int, so every product must name a group, even though a group
        /// itself may have no parent.
        /// </summary>
        public int GrupoId { get; set; }
        public int? GrupoTicketCarSmartId { get; set; }
        public string Marca { get; set; }
        public string Observacao { get; set; }
        public bool ObterPesoBalanca { get; set; }
        public bool PermiteInformarTotalNaVenda { get; set; }
        public bool PermiteVendaSemCusto { get; set; }
        public bool PermiteAlterarPrecoNF { get; set; }
        public bool PossuiFichaTecnica { get; set; }
        public bool PossuiGrade { get; set; }
        public int? QuantidadeCasasCodigoBarras { get; set; }
        public bool Sistema { get; set; }
        public string TipoSped { get; set; }
        public string UnidadeMedidaId { get; set; }
        public System.Guid UsuarioCadastroId { get; set; }
        public System.Guid? UsuarioAlteracaoId { get; set; }
        public int? ValidadeDias { get; set; }
        public decimal? ValorPauta { get; set; }
        public decimal? ValorPautaTaxa { get; set; }
        /// <summary>
        /// Product data the terminal reads (PosCardRepository.ObtemProduto); no column holds them.
        /// </summary>
        [NotMapped] public string Controle { get; set; }
        /// <summary>
        /// Because NotMapped keeps these out of the mapping, saving ignores them, and a loaded
        /// product has them null until code sets them.
        /// </summary>
        [NotMapped] public int? BaseCalculo { get; set; }
        [NotMapped] public decimal? CustoMedio { get; set; }
        [NotMapped] public int? PosCard_IdListaPreco { get; set; }
        [NotMapped] public string NCMReduzido { get; set; }
        public virtual ICollection<Brinde> Brindes { get; set; }
        public virtual ClassificacaoFiscal ClassificacaoFiscal { get; set; }
        public virtual ICollection<ProdutoCodigoReferencia> CodigosReferencia { get; set; }
        public virtual ICollection<REL09_PRD01XENT01> Empresas { get; set; }
        public virtual ICollection<REL05_PRD01XEST01> Estoques { get; set; }
        /// <summary>
        /// Uses the full namespace for Estoque because FenteDex.BaseModels.Estoques is not among
        /// the usings.
        /// </summary>
        public virtual ICollection<FenteDex.BaseModels.Estoques.Estoque> EstoqueCombustivel { get; set; }
        public virtual FichaTecnica FichaTecnica { get; set; }
        public virtual GrupoProduto Grupo { get; set; }
        public virtual GrupoTicketCarSmart GrupoTicketCarSmart { get; set; }
        /// <summary>
        /// GTINs starts as an empty HashSet, so adding to a new product needs no null check; the
        /// HashSet ignores an added item equal to one already present.
        /// </summary>
        public virtual ICollection<GTIN> GTINs { get; set; } = new HashSet<GTIN>();
        public virtual ICollection<ProdutoValorPersonalizado> ProdutosValoresPersonalizados { get; set; }
        public virtual ICollection<REL19_CAD10xPRD01> CampanhasComissionamento { get; set; }
        public virtual ICollection<REL21_CAD10xCondicoes> CampanhasComissionamentoCondicoes { get; set; }
        public virtual ICollection<ProdutoCusto> Saldos { get; set; }
        public virtual UnidadeDeMedida UnidadeDeMedida { get; set; }
        public virtual ICollection<UnidadeConversao> UnidadesConversao { get; set; }
        public virtual Usuario UsuarioCadastro { get; set; }
        public virtual Usuario UsuarioAlteracao { get; set; }

        #endregion
    }
}
