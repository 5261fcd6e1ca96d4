/*
 * Models one posting on a financial title and builds the SQL that reads postings. GetSqlQuery
 * selects from the fin04 postings, inner-joined to the posting-type table, and nests each
 * posting's negotiations as a FOR JSON column. When linkwithtitulo is true, it also joins the
 * title link table to add each link's value. Column aliases match the property names, and the
 * navigation members get no column from this query.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Financeiro.Proxy;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.BaseModels.Seguranca;
using FenteDex.BaseModels.Tipos;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro
{
    public class TituloFinanceiroLancamento : EntityBase
    {
        #region Properties & Lookup

        public long Id { get; set; }
        public string Acao { get; set; }
        /// <summary>
        /// AlineaId, ContaId, CaixaId, DataConferencia, OperadorCaixaId and UsuarioConferenciaId
        /// have no column in GetSqlQuery.
        /// </summary>
        public int AlineaId { get; set; }
        public int ContaId { get; set; }
        public long? CaixaId { get; set; }
        public DateTime? DataConferencia { get; set; }
        public DateTime? DataEstorno { get; set; }
        public DateTime DataLancamento { get; set; }
        public DateTime DataMovimento { get; set; }
        public DateTime? DataPagamento { get; set; }
        public Guid EmpresaId { get; set; }
        public bool Estornado { get; set; }
        public long? NominalId { get; set; }
        public string Observacao { get; set; }
        public Guid? OperadorCaixaId { get; set; }
        public decimal Taxa { get; set; }
        public string TipoLancamentoFinanceiroId { get; set; }
        public string TransacaoId { get; set; }
        public Guid UsuarioId { get; set; }
        public Guid? UsuarioConferenciaId { get; set; }
        public Guid? UsuarioEstornoId { get; set; }
        public decimal Valor { get; set; }

        /// <summary>
        /// Of the fields from ConciliacaoId to ValorTroco, only ValorTitulo gets a column from
        /// GetSqlQuery, and only when linkwithtitulo is true.
        /// </summary>
        public Guid? ConciliacaoId { get; set; }
        public string ContaCodigo { get; set; }
        public string ContaDescricao { get; set; }
        public DateTime? DataHoraConciliacao { get; set; }
        public Guid? EntidadeCobradorId { get; set; }
        public Guid? EntidadeFactoryId { get; set; }
        public bool ExisteNegociacao { get; set; }
        public bool Inadimplente { get; set; }
        public bool IsFactory { get; set; }
        public bool IsTaxa { get; set; }
        public decimal TaxaFactory { get; set; }
        public string TipoJurosFactory { get; set; }
        public long TituloId { get; set; }
        public bool TipoCartao { get; set; }
        public string TipoLancamentoFinanceiroDescricao { get; set; }
        public decimal ValorAcrescimo { get; set; }
        public decimal ValorBruto { get; set; }
        public decimal ValorDesconto { get; set; }
        public decimal ValorLiquido { get; set; }

        /// <summary>
        /// Filled from rf.rel17_valor, the value of one title link. A posting split over two titles
        /// therefore gives two rows with different ValorTitulo but the same Valor.
        /// </summary>
        public decimal ValorTitulo { get; set; }
        public decimal ValorTroco { get; set; }
        
        public virtual Entidade Empresa { get; set; }
        public virtual Funcionario OperadorCaixa { get; set; }
        public virtual Nominal Nominal { get; set; }
        public virtual TPLancamentoFinanceiro TipoLancamentoFinanceiro { get; set; }
        public virtual Sistema.Transacao Transacao { get; set; }
        public virtual Usuario Usuario { get; set; }
        public virtual Usuario UsuarioConferencia { get; set; }
        public virtual Usuario UsuarioEstorno { get; set; }
        public virtual CaixaVenda CaixaVenda { get; set; }
        /// <summary>
        /// GetSqlQuery fills this from a correlated FOR JSON PATH subquery on the negotiation
        /// table; with no matching negotiation the column is NULL.
        /// </summary>
        public virtual ICollection<TituloFinanceiroLancamentoNegociacao> Negociacao { get; set; }
        public virtual ICollection<REL17_FIN03XFIN04> Titulos { get; set; }
        public virtual ICollection<TituloFinanceiroLancamento> VinculoLancamentos { get; set; }

        #endregion
        #region SqlQueries

        /// <summary>
        /// Returns the SELECT text without WHERE. linkwithtitulo adds both the ValorTitulo column
        /// and the rel17 join, and the two must stay tied to the same flag because the column reads
        /// alias rf.
        /// </summary>
        public static string GetSqlQuery(bool linkwithtitulo)
        {
            String Query;

            Query = $"SELECT " +
                "ftl.fin04_id Id" +
                ", tl.tip06_acao Acao" +
                ", ftl.fin04_dataestorno DataEstorno" +
                ", ftl.fin04_datalancamento DataLancamento" +
                ", ftl.fin04_datamovimento DataMovimento" +
                ", ftl.fin04_datapagamento DataPagamento" +
                ", ftl.ent01_empresaid EmpresaId" +
                ", ftl.fin04_estornado Estornado" +
                ", ftl.ent10_id NominalId" +
                ", (" + TituloFinanceiroLancamentoNegociacao.GetSqlQuery() + " WHERE ftn.fin04_id = ftl.fin04_id FOR JSON PATH) Negociacao" +
                ", ftl.fin04_observacao Observacao" +
                ", ftl.fin04_taxa Taxa" +
                ", ftl.tip06_id TipoLancamentoFinanceiroId" +
                ", tl.tip06_descricao AS TipoLancamentoFinanceiroDescricao" +
                ", ftl.sis06_id TransacaoId" +
                ", ftl.seg02_id UsuarioId" +
                ", ftl.seg02_estornoid UsuarioEstornoId" +
                ", ftl.fin04_valor Valor" +
                (linkwithtitulo ? ", rf.rel17_valor ValorTitulo" : "") +
                " FROM dbo.fin04_tituloslancamentos ftl" +
                " INNER JOIN dbo.tip06_lancamentosfinanceiros tl ON tl.tip06_id = ftl.tip06_id ";

            // The INNER JOIN yields one row per title link, so a posting linked to two titles
            // comes back twice and a posting with no link is dropped. The base text ends with a
            // space, so this clause can follow it directly.
            if (linkwithtitulo)
            {
                Query += "INNER JOIN dbo.rel17_fin03xfin04 rf ON rf.fin04_id = ftl.fin04_id ";
            }

            return Query;
        }
        #endregion
    }
}
