/*
 * Holds one financial title from fin03_titulos along with screen-only and boleto fields, and
 * builds the SELECT that reads it. Related data comes in as JSON columns from nested subqueries.
 * The document info is a single object taken from FinanceiroDocumentoInfo's query in local
 * (non-DTK) mode. The lancamentos are an array. The Nominal column holds either the nominal record
 * or the title's entity. As with the other queries, the caller appends the WHERE clause.
 */
using System;
using System.Collections.Generic;
using FenteDex.BaseModels.Auxiliares;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Entidades.Proxy;
using FenteDex.BaseModels.Financeiro.Proxy;
using FenteDex.BaseModels.Produtos;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.BaseModels.Sistema;
using FenteDex.BaseModels.Seguranca;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro
{
    public class TituloFinanceiro : EntityBase
    {
        /// <summary>
        /// Utilizado somente para exibição em tela no grid de detalhes
        /// </summary>
        public string Acao { get; set; }

        /// <summary>
        /// Informações utilizadas para a emissão de boleto
        /// </summary>
        public EntidadeSimplificada BoletoBeneficiario { get; set; }

        /// <summary>
        /// Informações utilizadas para a emissão de boleto
        /// </summary>
        public CCBoletoInfo BoletoConta { get; set; }
        
        /// <summary>
        /// Informações utilizadas para a emissão de boleto
        /// </summary>
        public EntidadeSimplificada BoletoPagador { get; set; }

        /// <summary>
        /// Utilizado somente para exibição em tela
        /// </summary>
        public string ContaCorrenteCodigo { get; set; }

        /// <summary>
        /// Utilizado somente para exibição em tela
        /// </summary>
        public string ContaCorrenteCheque { get; set; }

        /// <summary>
        /// Utilizado somente para exibição em tela
        /// </summary>
        public string ContaCorrenteDescricao { get; set; }

        /// <summary>
        /// Utilizado somente para exibição em tela
        /// </summary>
        public int ContaCorrenteId { get; set; } = 0;

        /// <summary>
        /// Informações relativas as negociações do documento financeiro (Adiantamento/Antecipação)
        /// </summary>
        public ICollection<TituloFinanceiroLancamentoNegociacao> Negociacao { get; set; }

        /// <summary>
        /// Utilizado somente para exibição em tela
        /// </summary>
        public Guid? OperadorId { get; set; }

        /// <summary>
        /// Utilizado somente para exibição em tela
        /// </summary>
        public string TipoBaixa { get; set; }

        #region EntityBase
        public long Id { get; set; } = 0;
        public string CodigoDeBarras { get; set; }
        public string DashStamp { get; set; }
        public DateTime? DataCobranca { get; set; }
        public DateTime? DataConciliacao { get; set; }
        public DateTime? DataCustodia { get; set; }
        public DateTime? DataDevolvido { get; set; }
        public DateTime? DataFactory { get; set; }
        public DateTime DataLancamento { get; set; }
        public DateTime? DataPagamento { get; set; }
        public DateTime DataVencimento { get; set; }
        public string DocumentoFinanceiroId { get; set; }
        public long? DocumentoFinanceiroInfoId { get; set; }
        public long? DocumentoFiscalId { get; set; }
        public Guid EmpresaId { get; set; }
        public Guid? EntidadeId { get; set; }
        public long? EntidadeNominalId { get; set; }
        public string Historico { get; set; }
        public string LinhaDigitavel { get; set; }
        public string Numero { get; set; }
        public string Origem { get; set; }
        public string OrigemId { get; set; }
        public string PlanoDeContaId { get; set; }
        public bool ProcessamentoEmAndamento { get; set; }
        public long? RemessaId { get; set; }
        public bool RemovidoCaixa { get; set; }
        public string Situacao { get; set; }
        public string TipoOperacao { get; set; }
        /// <summary>
        /// Fed by ft.seg02_id in GetSqlQuery. UsuarioConciliacaoId comes from the separate
        /// seg02_conciliacaoid column.
        /// </summary>
        public Guid UsuarioId { get; set; } //Registro Criação
        public Guid? UsuarioConciliacaoId { get; set; }
        public decimal Valor { get; set; }
        public decimal ValorLiquido { get; set; }
        public decimal ValorSaldo { get; set; }
        public bool Verificado { get; set; }
        #endregion

        /// <summary>
        /// DFE da NF-e de origem de DUP (Duplicata) ou FINT (Fatura de TEF)
        /// </summary>
        public DocumentoFinanceiro DocumentoFinanceiro { get; set; }

        /// <summary>
        /// Informações da emissão do documento financeiro, documento original
        /// </summary>
        public virtual FinanceiroDocumentoInfo DocumentoFinanceiroInfo { get; set; }
        public virtual Entidade Empresa { get; set; }
        public virtual Entidade Entidade { get; set; }
        /// <summary>
        /// The query's Nominal column holds the ent10 nominal record when ft.ent10_id is set.
        /// Otherwise it holds the Entidade record of ft.ent01_entidadeid, so the value can come
        /// from either table.
        /// </summary>
        public virtual Nominal Nominal { get; set; }
        public virtual PlanoDeConta PlanoDeConta { get; set; }
        /// <summary>
        /// Matched from the query's Lancamentos column, a JSON array of every row whose rf.fin03_id
        /// equals this title's id. It is NULL, not an empty array, when there are none.
        /// </summary>
        public virtual ICollection<REL17_FIN03XFIN04> Lancamentos { get; set; }
        public virtual Usuario Usuario { get; set; }
        public virtual Usuario UsuarioConciliacao { get; set; }

        /// <summary>
        /// Informações da remessa bancária
        /// </summary>
        public virtual TituloFinanceiroRemessa Remessa { get; set; }
        public virtual Transacao Transacao { get; set; }

        public static string GetSqlQuery()
        {
            // Passing false keeps the local fin10_id and fin10_dtkid columns, so no company
            // expression is needed. WITHOUT_ARRAY_WRAPPER returns one object instead of an array.
            // JSON_QUERY marks the text as JSON so an enclosing FOR JSON embeds it as an object
            // rather than an escaped string. A title with no fin10_id yields NULL here.
            string df = $"JSON_QUERY(({FinanceiroDocumentoInfo.GetSqlQuery(false)} WHERE fd.fin10_id = ft.fin10_id FOR JSON PATH, WITHOUT_ARRAY_WRAPPER))";

            // The INNER JOIN on aux10_documentosfinanceiros drops any title whose aux10_id has no
            // matching row; it also supplies DocumentoFinanceiroDescricao. The Nominal IIF picks
            // its branch per row: a title with ent10_id 12 returns the nominal subquery for 12,
            // while a title with ent10_id NULL returns its entity's record instead.
            string fonte = @"SELECT " +
                "ft.fin03_id Id, " +
                "ft.fin03_datacobranca DataCobranca, " +
                "ft.fin03_dataconciliacao DataConciliacao, " +
                "ft.fin03_datacustodia DataCustodia, " +
                "ft.fin03_datadevolvido DataDevolvido, " +
                "ft.fin03_datafactory DataFactory, " +
                "ft.fin03_datalancamento DataLancamento, " +
                "ft.fin03_datapagamento DataPagamento, " +
                "ft.fin03_datavencimento DataVencimento, " +
                "ft.aux10_id DocumentoFinanceiroId, " +
                "ad.aux10_descricao DocumentoFinanceiroDescricao, " +
                $"{df} DocumentoFinanceiroInfo, " +
                "ft.fin10_id DocumentoFinanceiroInfoId, " +
                "ft.dfe01_id DocumentoFiscalId, " +
                "ft.ent01_empresaid EmpresaId, " +
                "ft.ent01_entidadeid EntidadeId, " +
                "ft.fin03_historico Historico, " +
                $"({TituloFinanceiroLancamento.GetSqlQuery(true)} WHERE rf.fin03_id = ft.fin03_id FOR JSON PATH) Lancamentos, " +
                $"JSON_QUERY(IIF(ft.ent10_id IS NOT NULL, ({Nominal.GetSqlQuery(false)}" +
                "WHERE en.ent10_id = ft.ent10_id FOR JSON PATH, WITHOUT_ARRAY_WRAPPER)," +
                $"({Entidade.GetEntidadeSqlQuery()}WHERE ee.ent01_id = ft.ent01_entidadeid " +
                "FOR JSON PATH, WITHOUT_ARRAY_WRAPPER))) Nominal, " +
                "ft.ent10_id NominalId, " +
                "ft.fin03_numero Numero, " +
                "ft.sis06_id Origem, " +
                "ft.fin03_origemid OrigemId, " +
                "ft.fin01_id PlanoDeContaId, " +
                "ft.fin03_processamentoemandamento ProcessamentoEmAndamento, " +
                "ft.fin26_id RemessaId, " +
                "ft.fin03_situacao Situacao, " +
                "ft.fin03_tipooperacao TipoOperacao, " +
                "ft.seg02_id UsuarioId, " +
                "ft.seg02_conciliacaoid UsuarioConciliacaoId, " +
                "ft.fin03_valor Valor, " +
                "ft.fin03_valorliquido ValorLiquido, " +
                "ft.fin03_valorsaldo ValorSaldo, " +
                "ft.fin03_verificado Verificado " +

                "FROM dbo.fin03_titulos ft " +
                "INNER JOIN dbo.aux10_documentosfinanceiros ad ON ad.aux10_id = ft.aux10_id ";

            // The statement ends with a trailing space after the join, so a caller can append its
            // WHERE or ORDER BY directly.
            return fonte;
        }
    }
}
