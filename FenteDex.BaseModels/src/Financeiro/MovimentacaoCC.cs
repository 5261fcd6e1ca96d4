using System;
using FenteDex.BaseModels.Auxiliares;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Seguranca;
using FenteDex.BaseModels.Sistema;
using FenteDex.Library.BaseObjects;
using System.Collections.Generic;

namespace FenteDex.BaseModels.Financeiro
{
    public class MovimentacaoCC : EntityBase
    {
        /// <summary>
        /// Está propriedade é utilizada somente em tela para exibição do código da conta corrente
        /// </summary>
        public string ContaCodigo { get; set; }

        /// <summary>
        /// Está propriedade é utilizada somente em tela para exibição da descrição da conta corrente
        /// </summary>
        public string ContaDescricao { get; set; }

        /// <summary>
        /// Está propriedade é utilizada somente em tela para exibição do tipo da conta corrente
        /// </summary>
        public string ContaTipoId { get; set; }

        /// <summary>
        /// Está propriedade é utilizada somente em tela para exibição do código da conta corrente destino
        /// </summary>
        public string ContaDestinoCodigo { get; set; }

        /// <summary>
        /// Está propriedade é utilizada somente em tela para exibição da descrição da conta corrente destino
        /// </summary>
        public string ContaDestinoDescricao { get; set; }

        /// <summary>
        /// Está propriedade é utilizada somente em tela para exibição do Id da conta corrente destino
        /// </summary>
        public int? ContaDestinoId { get; set; }

        /// <summary>
        /// Está propriedade é utilizada somente em tela para exibição do tipo da conta corrente destino
        /// </summary>
        public string ContaDestinoTipo { get; set; }
        public Guid? EmpresaDestinoId { get; set; }

        /// <summary>
        /// Contém o saldo atual da conta corrente
        /// </summary>
        public decimal Saldo { get; set; }

        /// <summary>
        /// Contém a seleção da movimentação
        /// </summary>
        public bool Selecionado { get; set; }
        public Guid? EntidadeId { get; set; }

        #region EntityBase
        public long Id { get; set; } = 0;
        public long? CaixaId { get; set; }
        public int ContaCorrenteId { get; set; }
        public string DashStamp { get; set; }
        public DateTime Data { get; set; }
        public DateTime? DataAlteracao { get; set; }
        public DateTime? DataCompensacao { get; set; }
        public DateTime? DataConciliacao { get; set; }
        public string DocumentoConciliacaoId { get; set; }
        public string DocumentoFinanceiroId { get; set; }
        public long? DocumentoFinanceiroInfoId { get; set; }
        public string DtkId { get; set; }
        public Guid EmpresaId { get; set; }
        public string FaturaId { get; set; }
        public string Historico { get; set; }
        public string NumeroDocumento { get; set; }
        public string Origem { get; set; }
        public string OrigemId { get; set; }
        public string PlanoDeContasId { get; set; }
        public bool RemovidoCaixa { get; set; }
        public decimal SaldoAnterior { get; set; }
        public string Situacao { get; set; }
        public string Ticket { get; set; }
        public string Tipo { get; set; }
        public Guid? UsuarioAlteracaoId { get; set; }
        public Guid? UsuarioConciliacaoId { get; set; }
        public Guid? UsuarioEstornoId { get; set; }
        public decimal Valor { get; set; }
        public string ValoresDivisao { get; set; }
        #endregion

        public virtual CaixaVendaLancamento CaixaVendaLancamento { get; set; }
        public virtual ContaCorrente ContaCorrente { get; set; }
        public virtual DocumentoFinanceiro DocumentoFinanceiro { get; set; }
        public virtual FinanceiroDocumentoInfo DocumentoFinanceiroInfo { get; set; }
        public virtual Entidade Empresa { get; set; }
        public virtual ICollection<FinanceiroNegociacao> Negociacao { get; set; }
        public virtual Transacao Transacao { get; set; }
        public virtual Usuario UsuarioAlteracao { get; set; }
        public virtual Usuario UsuarioConciliacao { get; set; }
        public virtual Usuario UsuarioEstorno { get; set; }

        /// <summary>
        /// Contém o código SQL para pesquisa
        /// </summary>
        public static string GetSqlQuery(bool runondtk)
        {
            // This object is embedded in the output only when runondtk is true; otherwise the
            // ContaCorrente column is NULL. Callers of ContaCorrente.GetSqlQuery must keep the
            // alias fc.
            string cc = $"JSON_QUERY(({ContaCorrente.GetSqlQuery()} WHERE fc.fin07_id = fm.fin07_id FOR JSON PATH, WITHOUT_ARRAY_WRAPPER))";
            // The DocumentoFinanceiroInfo query is given the column fm.ent01_empresaid, so its
            // DtkId is built from the same company as the movement. Its text ends without a
            // trailing space, and the WHERE is concatenated directly after it.
            string di = @", JSON_QUERY((" + FinanceiroDocumentoInfo.GetSqlQuery(runondtk, "fm.ent01_empresaid") + "WHERE fd.fin10_id = fm.fin10_id " +
                            "FOR JSON PATH, WITHOUT_ARRAY_WRAPPER)) DocumentoFinanceiroInfo";

            string fonte = @"SELECT " +
                (!runondtk ? "fm.fin09_id" : "0") + " Id, " +
                (!runondtk ? "fm.fin09_dtkid" : "CONCAT(fm.fin09_id,':',fm.ent01_empresaid)") + " DtkId, " +
                "fm.fin25_id CaixaId, " +
                ($"{(!runondtk ? "NULL" : $"{cc}")}") + " ContaCorrente, " +
                "fm.fin07_id ContaCorrenteId, " +
                "fm.fin09_data Data, " +
                "fm.fin09_dataalteracao DataAlteracao, " +
                "fm.fin09_dataCompensacao DataCompensacao, " +
                "fm.fin09_dataConciliacao DataConciliacao, " +
                "fm.fin09_documentoconciliacaoid DocumentoConciliacaoId, " +
                "fm.aux10_id DocumentoFinanceiroId" + (runondtk ? $"{di}" : "") + ", " +
                ($"{(!runondtk ? "fm.fin10_id" : "IIF(fm.fin10_id IS NULL, NULL, 0)")}") + " DocumentoFinanceiroInfoId, " +
                "fm.ent01_empresaid EmpresaId, " +
                "fm.fin09_fatura FaturaId, " +
                "fm.fin09_historico Historico, " +
                $"JSON_QUERY(({FinanceiroNegociacao.GetSqlQuery("fin09", runondtk, "fm.ent01_empresaid")}" +
                "WHERE rf.fin09_id = fm.fin09_id FOR JSON PATH)) Negociacao, " +
                "fm.fin09_numerodocumento NumeroDocumento, " +
                "fm.sis06_id Origem, " +
                "fm.fin09_origemid OrigemId, " +
                "fm.fin01_planodecontasid PlanoDeContasId, " +
                "fm.fin09_removidocaixa RemovidoCaixa, " +
                "fm.fin09_saldoanterior SaldoAnterior, " +
                "fm.fin09_situacao Situacao, " +
                "fm.fin09_tipo Tipo, " +
                "fm.seg02_usuarioalteracaoid UsuarioAlteracaoId, " +
                "fm.seg02_usuarioconciliacaoid UsuarioConciliacaoId, " +
                "fm.seg02_usuarioestornoid UsuarioEstornoId, " +
                "fm.fin09_valor Valor, " +
                "fm.fin09_valoresdivisao ValoresDivisao " +
                "FROM fin09_movimentacoescc fm ";

            // There is no WHERE clause; callers filter on the alias fm.
            return fonte;
        }
    }
}
