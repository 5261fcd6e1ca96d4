/*
 * Central record of a transport document: parties, issue, service and end cities and states, CFOP,
 * dates, amounts and status, with child collections for cargo, documents, prior documents, tax,
 * service items and protocols. Related objects appear both as a key property and as a virtual
 * navigation. Only the collections and the Carga and Imposto links carry ForeignKeyRelation
 * attributes. Six parties also keep their code and name as text beside their Ids.
 */
using System;
using System.Collections.Generic;
using FenteDex.BaseModels.Auxiliares;
using FenteDex.BaseModels.DocumentosFiscais;
using FenteDex.BaseModels.DocumentosFiscais.Enums;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Sistema;
using FenteDex.BaseModels.Seguranca;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.ConhecimentoTransporte
{
    public partial class CTeInformacao : EntityBase
    {
        #region Classes Extendidas

        /// <summary>
        /// The city navigations sit beside the int keys CidadeEmissaoId, CidadePrestacaoId and
        /// CidadeTerminoId. The UF navigations sit beside the short keys UfEmissaoId, UfPrestacaoId
        /// and UfTerminoId.
        /// </summary>
        public virtual Cidade CidadeEmissao { get; set; }

        public virtual Cidade CidadePrestacao { get; set; }

        public virtual Cidade CidadeTermino { get; set; }

        public virtual CFOP CFOP { get; set; }

        /// <summary>
        /// Carga and Imposto are single child objects, not collections, so each CTeInformacao holds
        /// at most one of each in memory.
        /// </summary>
        [ForeignKeyRelation(DetailField = "CteId",EntityType = typeof(CTeCarga))]
        public virtual CTeCarga Carga { get; set; }

        [ForeignKeyRelation(DetailField = "CteId", EntityType = typeof(CTeDocumento))]
        public virtual ICollection<CTeDocumento> Documentos { get; set; }

        [ForeignKeyRelation(EntityType = typeof(CTeDocumentoAnterior))]
        public virtual ICollection<CTeDocumentoAnterior> DocumentosAnteriores { get; set; }

        [ForeignKeyRelation(IsForeignKeyOwner = false, DetailField = "CteId", EntityType = typeof(CTeImposto))]
        public virtual CTeImposto Imposto { get; set; }

        [ForeignKeyRelation(EntityType = typeof(CTeServico))]
        public virtual ICollection<CTeServico> Itens { get; set; }

        /// <summary>
        /// Empresa and Destinatario use non-nullable Guid keys, which read Guid.Empty when
        /// unassigned. The keys for Expedidor, Funcionario, Recebedor, Remetente and Tomador are
        /// nullable.
        /// </summary>
        public virtual Entidade Destinatario { get; set; }

        public virtual Entidade Empresa { get; set; }

        public virtual Entidade Expedidor { get; set; }

        public virtual Entidade Funcionario { get; set; }

        public virtual Entidade Remetente { get; set; }

        public virtual Entidade Recebedor { get; set; }

        [ForeignKeyRelation(DetailField = "InformacaoId", EntityType = typeof(DFProtocolo))]
        public virtual ICollection<DFProtocolo> Protocolos { get; set; }

        public virtual Entidade Tomador { get; set; }

        public virtual Estado UFEmissao { get; set; }

        public virtual Estado UFPrestacao { get; set; }

        public virtual Estado UFTermino { get; set; }

        public virtual Transacao Transacao { get; set; }

        /// <summary>
        /// Usuario pairs with the required UsuarioId. UsuarioAlteracao pairs with the nullable
        /// UsuarioAlteracaoId, next to the nullable DataAlteracao.
        /// </summary>
        public virtual Usuario Usuario { get; set; }

        public virtual Usuario UsuarioAlteracao { get; set; }

        #endregion

        #region Propriedades

        /// <summary>
        /// These text copies of each party's code and name are stored apart from the navigations,
        /// so they can differ from the linked Entidade if either side changes.
        /// </summary>
        public string DestinatarioCodigo { get; set; }

        public string DestinatarioNome { get; set; }

        public string ExpedidorCodigo { get; set; }

        public string ExpedidorNome { get; set; }

        public string FuncionarioCodigo { get; set; }

        public string FuncionarioNome { get; set; }

        /// <summary>
        /// PeriodoDataPrevisao is a string, separate from the DateTime? pair PeriodoPrevisaoInicio
        /// and PeriodoPrevisaoFinal.
        /// </summary>
        public string PeriodoDataPrevisao { get; set; }

        public string RecebedorCodigo { get; set; }

        public string RecebedorNome { get; set; }

        public string RemetenteCodigo { get; set; }

        public string RemetenteNome { get; set; }

        public string TomadorCodigo { get; set; }

        public string TomadorNome { get; set; }

        public long Id { get; set; }

        public string AmbienteSefaz { get; set; }

        public string CaracteristicasServico { get; set; }

        public string CaracteristicasTransporte { get; set; }

        public string ChaveAcesso { get; set; }

        public string ChaveAcessoOriginal { get; set; }

        public string ChaveAcessoTomador { get; set; }

        public string CfopId { get; set; }

        public int CidadeEmissaoId { get; set; }

        public int CidadePrestacaoId { get; set; }

        public int CidadeTerminoId { get; set; }

        public string Codigo { get; set; }

        public DateTime? DataAlteracao { get; set; }

        /// <summary>
        /// DataEmissao is required and reads DateTime.MinValue if unset. DataPrevisao,
        /// DataAlteracao and DataEmissaoDeclaracaoNaoContribuinte are nullable.
        /// </summary>
        public DateTime DataEmissao { get; set; }

        public DateTime? DataPrevisao { get; set; }

        public string Detalhes { get; set; }

        public Guid DestinatarioId { get; set; }

        public DateTime? DataEmissaoDeclaracaoNaoContribuinte { get; set; }

        public Guid EmpresaId { get; set; }

        public Guid? ExpedidorId { get; set; }

        public Guid? FuncionarioId { get; set; }

        /// <summary>
        /// HoraPrevisaoInicio and HoraPrevisaoFim are nullable TimeSpans kept apart from the date
        /// fields, so a time window can be set without a date and the reverse.
        /// </summary>
        public TimeSpan? HoraPrevisaoInicio { get; set; }

        public TimeSpan? HoraPrevisaoFim { get; set; }

        public bool ImprimirDataHora { get; set; }

        public short IndicadorTomador { get; set; }

        public bool IndicadorTomadorGlobalizado { get; set; }

        public string Modal { get; set; }

        public string Modelo { get; set; }

        public string NaturezaOperacao { get; set; }

        /// <summary>
        /// Numero is an int here but a string in CTeInformacaoList, so listing code must convert
        /// it.
        /// </summary>
        public int Numero { get; set; }

        public string Observacoes { get; set; }

        public DateTime? PeriodoPrevisaoInicio { get; set; }

        public DateTime? PeriodoPrevisaoFinal { get; set; }

        public Guid? RecebedorId { get; set; }

        public bool RecebedorRetira { get; set; }

        public Guid? RemetenteId { get; set; }

        /// <summary>
        /// Registro Nacional do Transportador Rodoviário de Cargas
        /// </summary>
        public string RNTRC { get; set; }

        public string Serie { get; set; }

        /// <summary>
        /// Situacao uses the SituacaoDFe enum, while the list row carries it as a string.
        /// </summary>
        public SituacaoDFe Situacao { get; set; }

        public string TransacaoId { get; set; }

        public string TimeZoneSefaz { get; set; }

        public short TipoCTe { get; set; }

        public short TipoPrevisaoData { get; set; }

        public short TipoPrevisaoHora { get; set; }

        public string TipoServico { get; set; }

        public short TipoTomadorContribuinte { get; set; }

        public Guid? TomadorId { get; set; }

        public short TomadorServico { get; set; }

        public short UfEmissaoId { get; set; }

        public short UfPrestacaoId { get; set; }

        public short UfTerminoId { get; set; }

        public Guid UsuarioId { get; set; }

        public Guid? UsuarioAlteracaoId { get; set; }

        /// <summary>
        /// ValorReceber and ValorTotalServicos are decimals that default to 0. Nothing in this
        /// class derives them from the Itens values.
        /// </summary>
        public decimal ValorReceber { get; set; }

        public decimal ValorTotalServicos { get; set; }

        #endregion
    }
}
