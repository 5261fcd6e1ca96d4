/*
 * Describes a card set up for a company, with its fee rate and reimbursement term. The card is
 * tied to a current account, an optional supplier, an optional flag record and an optional
 * reconciler. GetSqlQuery reads these columns from fin08_cartoes and joins in supplier and account
 * details as flat display strings. It also embeds the card's transaction links as one JSON column.
 */
using System;
using System.Collections.Generic;
using FenteDex.BaseModels.Auxiliares;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.BaseModels.Sistema;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro
{
    public class Cartao : EntityBase
    {
        public string Conta { get; set; }
        public string FornecedorInfo { get; set; }
        public string FornecedorCodigo { get; set; }
        public string FornecedorNome { get; set; }
        public decimal Total { get; set; }
        public decimal UltimaMovimentacao { get; set; }
        public int Id { get; set; }
        public int? BandeiraId { get; set; }
        public string CartaoTipo { get; set; }
        public int? ConciliadoraCartaoId { get; set; }
        public int ContaCorrenteId { get; set; }
        public bool Desativado { get; set; }
        public Guid EmpresaId { get; set; }
        public Guid? FornecedorId { get; set; }
        public string Nome { get; set; }
        public int PrazoReembolso { get; set; }
        public decimal TaxaAdministrativa { get; set; }
        public BandeiraDFE BandeiraDfe { get; set; }
        public ConciliadoraCartao ConciliadoraCartao { get; set; }
        public ContaCorrente ContaCorrente { get; set; }
        public Entidade Empresa { get; set; }
        public Entidade Fornecedor { get; set; }
        public ICollection<PendenciaConciliacaoCartao> PendenciasConciliacaoCartao { get; set; }
        public TPCartao TipoCartao { get; set; }
        /// <summary>
        /// Starts as an empty set, so code adding links to a new Cartao needs no null check, though
        /// the public setter lets a loader replace it.
        /// </summary>
        public virtual ICollection<REL35_FIN08XSIS06> CartoesTransacoes { get; set; } = new HashSet<REL35_FIN08XSIS06>();

        /// <summary>
        /// Builds a SELECT with no WHERE, ending in a space so callers can append a filter on alias
        /// fc. The LEFT JOINs keep cards that have no supplier or account, and CONCAT turns their
        /// NULLs into empty text, so a card without an account gets Conta 'BANCO:  - Ag.:  - C/C:
        /// '. CartoesTransacoes is a correlated subquery with FOR JSON PATH, giving one JSON array
        /// text per card. Total, UltimaMovimentacao and the navigation objects are not selected.
        /// </summary>
        public static string GetSqlQuery()
        {
            return "SELECT " +
                   "fc.fin08_id Id, " +
                   "fc.aux14_id BandeiraId, " +
                   "fc.tip16_id CartaoTipo, " +
                   $"({REL35_FIN08XSIS06.GetSqlQuery()} WHERE rf.fin08_id = fc.fin08_id FOR JSON PATH) CartoesTransacoes, " +
                   "fc.sis14_id ConciliadoraCartaoId, " +
                   "CONCAT('BANCO: ', fcc.aux09_id, ' - Ag.: ', fcc.fin07_agencia, ' - C/C: ', fcc.fin07_numeroconta) Conta, " +
                   "fc.fin07_id ContaCorrenteId, " +
                   "fc.fin08_desativado Desativado, " +
                   "fc.ent01_empresaid EmpresaId, " +
                   "ee.ent01_codigo FornecedorCodigo, " +
                   "CONCAT(ee.ent01_codigo, ' - ', ee.ent01_nome) FornecedorInfo, " +
                   "fc.ent01_fornecedorid FornecedorId, " +
                   "ee.ent01_nome FornecedorNome, " +
                   "fc.fin08_nome Nome, " +
                   "fc.fin08_prazoreembolso PrazoReembolso, " +
                   "fc.fin08_taxaadministrativa TaxaAdministrativa " +
                   "FROM dbo.fin08_cartoes fc LEFT JOIN dbo.ent01_entidades ee ON ee.ent01_id = fc.ent01_fornecedorid " +
                   "LEFT JOIN dbo.fin07_contascorrentes fcc ON fcc.fin07_id = fc.fin07_id ";
        }
    }
}
