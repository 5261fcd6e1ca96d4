/*
 * Models a current account with its bank, agency, number, limit and stored balance, its entity, an
 * optional group account, its Parametros settings and several computed display fields. GetSqlQuery
 * loads it from fin07_contascorrentes. That query embeds the company-sharing links and the
 * parameter record as JSON and sums a net balance from movements. GetSimpleSqlQuery returns only
 * Codigo, Descricao and Id.
 */
using System;
using System.Collections.Generic;
using FenteDex.BaseModels.Auxiliares;
using FenteDex.BaseModels.DocumentosComplementares;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.BaseModels.Seguranca;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro
{
    public class ContaCorrente : EntityBase
    {
        /// <summary>
        /// Reads the flag from Parametros and falls back to false when no parameter record is
        /// loaded, so an account without parameters never throws here.
        /// </summary>
        public bool BloqueioAutomaticoDocumentosVencidos => Parametros?.BloqueioAutomaticoDocumentosVencidos ?? false;
        public DateTime DataVencimento { get; set; }
        public Guid EmpresaId { get; set; }
        public bool FornecerDadosVendaNominal { get; set; }
        public bool ForcarIdVeiculoVenda { get; set; }
        public ContaCorrente CCGrupoInfo { get; set; }
        public Nominal Nominal { get; set; }
        public string RestritoAOrigem { get; set; }
        public decimal SaldoCredito { get; set; }
        public decimal SaldoLiquido { get; set; }
        public decimal TotalCredito { get; set; }
        public decimal TotalDebito { get; set; }
        public decimal UltimaCompra { get; set; }
        public decimal UltimoDeposito { get; set; }
        public int Id { get; set; }
        public string Agencia { get; set; }
        public string BancoId { get; set; }
        public string Codigo { get; set; }
        public int? ContaIdGrupo { get; set; }
        public DateTime? DataBloqueio { get; set; }
        public string Descricao { get; set; }
        public bool Desativado { get; set; }
        public Guid? EntidadeId { get; set; }
        public bool Favorita { get; set; }
        public decimal Limite { get; set; }
        public string NumeroConta { get; set; }
        public decimal SaldoAtual { get; set; }
        public bool SomenteTicketPrePago { get; set; }
        public string Tipo { get; set; }
        public Guid? UsuarioAlteracaoId { get; set; }
        public Guid? UsuarioCadastroId { get; set; }
        public virtual Banco Banco { get; set; }
        public virtual ICollection<REL37_ENT01XFIN07> CompartilhamentoEmpresas { get; set; }
        public virtual ICollection<DCVeiculos> DocumentosComplementaresVeiculos { get; set; }
        public virtual Entidade Entidade { get; set; }
        public virtual ContaCorrenteParametro Parametros { get; set; }
        public virtual ICollection<MovimentacaoCC> MovimentacoesCC { get; set; }
        public virtual ICollection<ContaCorrenteSaldo> Saldos { get; set; }
        public virtual Usuario UsuarioAlteracao { get; set; }
        public virtual Usuario UsuarioCadastro { get; set; }
        /// <summary>
        /// Returns a SELECT with no WHERE, ending in a space so a filter on alias fc can follow.
        /// The client link is LEFT JOINed only for tip01_id 'CLI' on accounts whose tipo is not
        /// 'PRE'. For 'PRE' accounts the entity-derived columns therefore come back NULL, and
        /// EntidadeId is just fc.ent01_id. Parametros goes through JSON_QUERY with
        /// WITHOUT_ARRAY_WRAPPER, so it arrives as one JSON object, not an array or an escaped
        /// string.
        /// </summary>
        public static string GetSqlQuery()
        {
            // SaldoLiquido sums movements of types DEP, VAL and SAQ that have situacao 'CMP',
            // negating those whose fin09_tipo is 'S'. For example, a 100 row of another tipo and a
            // 30 row of tipo 'S' give 70. With no matching movements, SUM yields NULL, not 0.
            return "SELECT " +
                   "fc.fin07_id Id, " +
                   "fc.fin07_agencia Agencia, " +
                   "fc.aux09_id BancoId, " +
                   "fc.fin07_codigo Codigo, " +
                   $"({REL37_ENT01XFIN07.GetSqlQuery()} WHERE re.fin07_id = fc.fin07_id FOR JSON PATH) CompartilhamentoEmpresas, " +
                   "fc.fin07_databloqueio DataBloqueio, " +
                   "fc.fin07_descricao Descricao, " +
                   "fc.fin07_desativado Desativado, " +
                   "ISNULL(fc.ent01_id, re.ent01_id) EntidadeId, " +
                   "fc.fin07_favorita Favorita, " + 
                   "ee.ent01_fornecerdadosvendanominalnopdv FornecerDadosVendaNominal, " +
                   "ee.ent01_forcaridentificacaoveiculovendas ForcarIdVeiculoVenda, " +
                   "fc.fin07_grupoid ContaIdGrupo, " +
                   "fc.fin07_limite Limite, " +
                   "fc.fin07_numeroconta NumeroConta, " +
                   $"JSON_QUERY(({ContaCorrenteParametro.GetSqlQuery()}WHERE fcp.fin07_id = fc.fin07_id FOR JSON PATH, WITHOUT_ARRAY_WRAPPER)) Parametros, " +
                   "fc.fin07_saldoatual SaldoAtual " +
                   ", fc.fin07_somenteticketprepago SomenteTicketPrePago " +
                   ", (SELECT SUM(fm.fin09_valor * IIF(fm.fin09_tipo = 'S', -1, 1)) FROM fin09_movimentacoescc fm WHERE fm.aux10_id IN('DEP', 'VAL', 'SAQ') AND fm.fin07_id = fc.fin07_id AND fm.fin09_situacao = 'CMP') SaldoLiquido " +
                   ", fc.fin07_tipo Tipo, dbo.FN_EmpresasContaRel37(fc.fin07_id) RestritoAOrigem " +
                   "FROM fin07_contascorrentes fc LEFT JOIN dbo.rel01_ent01xtip01 re ON re.fin07_controleid = fc.fin07_id AND re.tip01_id = 'CLI'  AND fc.fin07_tipo <> 'PRE' LEFT JOIN dbo.ent01_entidades ee ON ee.ent01_id = re.ent01_id ";
        }
        /// <summary>
        /// The text ends right after the alias fc with no trailing space, so unlike GetSqlQuery any
        /// appended WHERE must start with its own space.
        /// </summary>
        public static string GetSimpleSqlQuery()
        {
            return "SELECT " +
                   "fc.fin07_codigo Codigo, " +
                   "fc.fin07_descricao Descricao, " +
                   "fc.fin07_id Id " +
                   "FROM fin07_contascorrentes fc";
        }
    }
}
