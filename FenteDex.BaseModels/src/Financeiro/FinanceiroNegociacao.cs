/*
 * Describes a negotiation of a financial document: its type, value, receipt printing and
 * conference check, plus the document info it refers to. GetSqlQuery starts from a relation table
 * chosen by relid, joins the negotiation and document tables, and embeds the
 * FinanceiroDocumentoInfo query as a single JSON object, passing runondtk and empresaid through to
 * it.
 */
using System.Collections.Generic;
using FenteDex.BaseModels.Auxiliares;
using FenteDex.BaseModels.Cadastros;
using FenteDex.BaseModels.Seguranca;
using FenteDex.BaseModels.Tipos;
using FenteDex.Library.BaseObjects;
using System;

namespace FenteDex.BaseModels.Financeiro
{
    public class FinanceiroNegociacao : EntityBase
    {
        ///// Declao dos objetos trnsientes
        public System.Guid? ClienteId { get; set; }

        public string DocumentoFinanceiroNome { get; set; }

        public long NegociacaoId { get; set; }

        ///// declaração das propriedades persistentes
        public System.DateTime? CheckData { get; set; }

        public System.Guid? CheckUsuario { get; set; }

        public string DocumentoFinanceiroId { get; set; }

        public long? DocumentoFinanceiroInfoId { get; set; }

        public string DtkId { get; set; }

        public bool ImprimeRecibo { get; set; }

        public string Tipo { get; set; }

        public decimal Valor { get; set; }

        ///// Declaração das propriedades EF
        public virtual DocumentoFinanceiro DocumentoFinanceiro { get; set; }

        public virtual FinanceiroDocumentoInfo DocumentoFinanceiroInfo { get; set; }

        public virtual ICollection<CaixaVendaLancamento> CaixasLancamentos { get; set; }

        public virtual ICollection<MovimentacaoCC> MovimentosCC { get; set; }

        public virtual Usuario UsuarioConferencia { get; set; }

        public static String GetSqlQuery(String relid, Boolean runondtk, String empresaid = null)
        {
            var q = $"SELECT {(!runondtk ? "fn.fin19_id" : "0")} NegociacaoId, " +
                $"{(!runondtk ? "fn.fin19_dtkid" : "CONCAT(fn.fin19_id,':'," + empresaid + ")")} DtkId, " +
                $"fn.fin19_conferenciadata CheckData, " +
                $"fn.seg02_conferenciausuario CheckUsuario, " +
                $"fn.aux10_id DocumentoFinanceiroId, " +
                $"ad.aux10_descricao DocumentoFinanceiroNome, " +
                $"JSON_QUERY((" + FinanceiroDocumentoInfo.GetSqlQuery(runondtk, empresaid) +
                $"WHERE fd.fin10_id = fn.fin10_id FOR JSON PATH, WITHOUT_ARRAY_WRAPPER)) DocumentoFinanceiroInfo, " +
                $"{(!runondtk ? "fn.fin10_id" : "IIF(fn.fin10_id IS NULL, NULL, 0)")} DocumentoFinanceiroInfoId, " +
                $"fn.fin19_imprimerecibo ImprimeRecibo, " +
                $"fn.fin19_tipo Tipo, " +
                $"fn.fin19_valor Valor " +
                $"FROM ";

            // relid picks the relation table aliased rf that the joins below use: 'fin25' selects
            // rel29_fin25xfin19 and 'fin09' selects rel38_fin09xfin19.
            switch(relid)
            {
                case "fin25":
                    q += "rel29_fin25xfin19 rf ";
                    break;
                case "fin09":
                    q += "rel38_fin09xfin19 rf ";
                    break;
            }

            q += "INNER JOIN fin19_negociacoes fn ON fn.fin19_id = rf.fin19_id " +
                "INNER JOIN aux10_documentosfinanceiros ad ON ad.aux10_id = fn.aux10_id ";

            return q;
        }
    }
}
