/*
 * Models one cash-register entry as an entity and builds the SQL that loads it. The properties
 * hold the entry's own columns, display fields from joined tables, and navigation collections to
 * related movements, titles and negotiations. GetSqlQuery returns a SELECT over the fin25 entries
 * table, inner-joined to the entry-type table and to the operator entity, with column aliases that
 * match the property names. Its runondtk flag changes the identifier columns and adds nested JSON
 * subqueries for movements and negotiations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenteDex.Library.BaseObjects;
using Evnobex.BaseModels.Financeiro.Proxy;
using FenteDex.BaseModels.Sistema;
using FenteDex.BaseModels.Tipos;

namespace FenteDex.BaseModels.Financeiro
{
    public class CaixaVendaLancamento : EntityBase
    {
        #region Properties & Lookup

        /// <summary>
        /// GetSqlQuery fills Id and CaixaId from fin25_id and fin05_id, but selects a literal 0 for
        /// both when runondtk is true.
        /// </summary>
        public long Id { get; set; }
        public long CaixaId { get; set; }
        /// <summary>
        /// GetSqlQuery chooses this per row: tip10_acao when the cash register's fin05_tipocaixa is
        /// 'V', otherwise tip10_acaotesouraria.
        /// </summary>
        public string Acao { get; set; }
        public string AcaoCTX { get; set; }
        public int AcaoCTXLevel { get; set; }
        public Anexo Anexo { get; set; }
        public string Carro { get; set; }
        public DateTime? CheckData { get; set; }
        public Guid? CheckUsuario { get; set; }
        public DateTime Data { get; set; }
        public DateTime? DataAlteracao { get; set; }
        public string Descricao { get; set; }
        public string DocumentoFinanceiroId { get; set; }
        public long? DocumentoFinanceiroInfoId { get; set; }
        /// <summary>
        /// When runondtk is true, GetSqlQuery builds this from fin25_id, a colon and the company
        /// id, for example 57:&lt;company id&gt;; otherwise it reads the stored fin25_dtkid column.
        /// </summary>
        public string DtkId { get; set; }
        public string Historico { get; set; }
        public int? KM { get; set; }
        public string Motorista { get; set; }
        public string Observacao { get; set; }
        /// <summary>
        /// Read from fcl.ent01_operadorid; because the operator join is an INNER JOIN, an entry
        /// whose operator id matches no ent01_entidades row is left out of the result.
        /// </summary>
        public Guid OperadorId { get; set; }
        public string OrigemId { get; set; }
        public string Placa { get; set; }
        public string PlanoDeContaId { get; set; }
        public string TipoId { get; set; }
        public string TransacaoId { get; set; }
        public decimal Valor { get; set; }

        /// <summary>
        /// GetSqlQuery selects no column aliased to CaixaData through ContaOrigemDescricao, or to
        /// the operator account and selection fields below.
        /// </summary>
        public DateTime CaixaData { get; set; }
        public int CaixaTurno { get; set; }
        public string ClienteCodigo { get; set; }
        public string ClienteNome { get; set; }
        public string ContaDestino { get; set; }
        public string ContaDestinoDescricao { get; set; }
        public string ContaOrigem { get; set; }
        public string ContaOrigemDescricao { get; set; }

        // 1.13.14.47 - Saida de Caixa: Adicionada a coleção de itens da negociacao
        public ICollection<CaixaDetalhesDocFin> ItensNegociacao { get; set; }
        public int? OperadorContaCorrenteId { get; set; }
        public string OperadorCodigo { get; set; }
        public string OperadorNome { get; set; }
        public int? OperadorSelecaoContaCorrenteId { get; set; }
        public Guid OperadorIdSelecao { get; set; }
        public Guid EmpresaId { get; set; }
        public virtual Auxiliares.DocumentoFinanceiro DocumentoFinanceiro { get; set; }
        public virtual CaixaVenda CaixaVenda { get; set; }
        public virtual TPLancamentoCaixa TipoLancamento { get; set; }
        public string TipoContaId { get; set; }
        public virtual Entidades.Entidade Operador { get; set; }
        /// <summary>
        /// GetSqlQuery emits a MovimentacoesCCs column only when runondtk is true, as the JSON
        /// array text of the movements whose fin25_id matches this entry.
        /// </summary>
        public virtual ICollection<MovimentacaoCC> MovimentacoesCCs { get; set; }
        public virtual Seguranca.Usuario UsuarioAlteracao { get; set; }
        public Guid? UsuarioAlteracaoId { get; set; }
        public decimal? ValorOriginal { get; set; }
        public int ViasImpressao { get; set; }

        public virtual ICollection<TituloFinanceiro> TitulosFinanceiros { get; set; }
        public virtual ICollection<FinanceiroNegociacao> Negociacao { get; set; }
        #endregion

        #region Methods
        #endregion

        #region Computed Properties
        #endregion 

        #region SqlQueries
        /// <summary>
        /// Returns the SELECT text with no WHERE or ORDER BY, ending with a space after the
        /// operator join.
        /// </summary>
        public static string GetSqlQuery(bool runondtk)
        {
            String Query;
            Query = "SELECT " + (!runondtk ? "fcl.fin25_id" : "0") + 
                " Id, " + (!runondtk ? "fcl.fin05_id" : "0") +
                " CaixaId, " + (!runondtk ? "fcl.fin25_dtkid" : "CONCAT(fcl.fin25_id, ':', fc.ent01_empresaid)") +
                " DtkId, IIF(fc.fin05_tipocaixa = 'V', tl.tip10_acao, tl.tip10_acaotesouraria) Acao" +
                ", tl.tip10_acaoctx AcaoCTX" +
                ", fcl.fin25_carro Carro" +
                ", fcl.fin25_conferenciadata CheckData" +
                ", fcl.seg02_conferenciausuario CheckUsuario" +
                ", fcl.fin25_data Data" +
                ", fcl.fin25_descricao Descricao" +
                ", fcl.aux10_id DocumentoFinanceiroId" +
                ", fcl.fin10_id DocumentoFinanceiroInfoId" +
                ", fcl.fin25_historico Historico" +
                ", fcl.fin25_KM KM" +
                ", fcl.fin25_motorista Motorista";

            if (runondtk)
            {
                // JSON_QUERY around a FOR JSON PATH subquery turns each related set into one text
                // column, and that column is NULL when no row matches. WHERE is appended with no
                // leading space, so the text returned by both GetSqlQuery calls must end in
                // whitespace.
                Query += ", JSON_QUERY((" +
                	MovimentacaoCC.GetSqlQuery(runondtk) + "WHERE fm.fin25_id = fcl.fin25_id FOR JSON PATH)) MovimentacoesCCs" +
                    ", JSON_QUERY((" + FinanceiroNegociacao.GetSqlQuery("fin25", runondtk, "fc.ent01_empresaid") + "WHERE rf.fin25_id = fcl.fin25_id FOR JSON PATH)) Negociacao";   
            }
            
            Query += ", fcl.fin25_observacao Observacao" +
                ", ee.ent01_codigo OperadorCodigo" +
                ", fcl.ent01_operadorid OperadorId" +
                ", ee.ent01_nome OperadorNome" +
                ", fcl.fin25_origemid OrigemId" +
                ", fcl.fin25_placa Placa" +
                ", fcl.fin01_id PlanoDeContaId" +
                ", fcl.tip10_id TipoId" +
                ", fcl.sis06_id TransacaoId" +
                ", fcl.fin25_valor Valor" +
                " FROM dbo.[fin25_caixas-lancamentos] fcl" +
                " INNER JOIN tip10_lancamentoscaixa tl ON tl.tip10_id = fcl.tip10_id" +
                " INNER JOIN ent01_entidades ee ON ee.ent01_id = fcl.ent01_operadorid ";

            return Query;
        }        
        #endregion
    }
}
