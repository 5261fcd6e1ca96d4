/*
 * Models one payment of a sale, formats it as a fixed-width text line, and builds the SQL that
 * reads payments for DVInformacao's nested JSON. GetDescricaoEvento chooses a column layout by
 * DocumentoFinanceiroId and reads its fields from DocumentoFinanceiroInfo. GetSqlQuery refers to
 * the alias di without declaring it, so it runs only when embedded in DVInformacao's query, where
 * di is the sale row.
 */
using Newtonsoft.Json;
using System;
using FenteDex.BaseModels.Auxiliares;
using FenteDex.BaseModels.Financeiro;
using FenteDex.BaseModels.Seguranca;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.DocumentosVendas
{
    public class DVPagamento : EntityBase
    {
        public virtual DocumentoFinanceiro DocumentoFinanceiro { get; set; }
        public string DocumentoFinanceiroNome { get; set; }
        public virtual FinanceiroDocumentoInfo DocumentoFinanceiroInfo { get; set; }
        public virtual DVInformacao Informacao { get; set; }
        public virtual Usuario UsuarioConferencia { get; set; }
        public virtual Usuario UsuarioAlteracao { get; set; }

        public int Id { get; set; }
        public long InformacaoId { get; set; }
        public DateTime? CheckData { get; set; }
        public Guid? CheckUsuario { get; set; }
        public DateTime? DataAlteracao { get; set; }
        public string DocumentoFinanceiroId { get; set; }
        public long? DocumentoFinanceiroInfoId { get; set; }
        public bool ImprimeRecibo { get; set; }
        public string Observacao { get; set; }
        public double Percentual { get; set; }
        public bool RemovidoCaixa { get; set; }
        public string Tipo { get; set; }
        public Guid? UsuarioAlteracaoId { get; set; }
        public decimal Valor { get; set; }
        public decimal? ValorOriginal { get; set; }

        /// <summary>
        /// Builds one newline-terminated line in which widths such as {0,-21} pad text on the
        /// right. Longer values are not cut, so a 10-character dd/MM/yyyy date overflows width 8.
        /// Separators follow the current culture. DocumentoFinanceiroInfo must be set for the
        /// handled types, or reading its members throws.
        /// </summary>
        public string GetDescricaoEvento(DateTime datahoramovimento)
        {
            switch (DocumentoFinanceiroId)
            {
                case "CT":
                case "TEF":
                    // Example: a Valor of 1234.5 formats with #,##0.00 as 1,234.50 under en-US,
                    // padded from eight to nine characters and followed by a space. An
                    // InformacaoId of 15 is right-aligned in nine characters.
                    return string.Format("{0,-21} ", DocumentoFinanceiroInfo.CartaoNome)
                        + string.Format("{0,-8:dd/MM/yyyy} ", datahoramovimento)
                        + string.Format("{0,-8:dd/MM/yyyy} ", DocumentoFinanceiroInfo.DataVencimento)
                        + string.Format("{0,-14} ", DocumentoFinanceiroInfo.Autorizacao)
                        + string.Format("{0,-23} ", DocumentoFinanceiroInfo.NSU)
                        + string.Format("{0,-9:#,##0.00} ", Valor)
                        + string.Format("{0,9}\n", InformacaoId);
                case "CC":
                case "PRE":
                    // In this layout the due date is right-aligned ({0,8}), and neither the
                    // movement date nor the authorization is written.
                    return string.Format("{0,-23} ", DocumentoFinanceiroInfo.ContaCorrenteDescricao)
                        + string.Format("{0,-21} ", DocumentoFinanceiroInfo.ContaCorrenteCodigo)
                        + string.Format("{0,8:dd/MM/yyyy} ", DocumentoFinanceiroInfo.DataVencimento)
                        + string.Format("{0,-9:#,##0.00} ", Valor)
                        + string.Format("{0,9}\n", InformacaoId);
                case "PIX":
                    // The value column is ten wide and, unlike the other layouts, has no space
                    // before the id.
                    return string.Format("{0,-7} ", DocumentoFinanceiroInfo.ContaCorrenteCodigo)
                        + string.Format("{0,-28} ", DocumentoFinanceiroInfo.ContaCorrenteDescricao)
                        + string.Format("{0,-15} ", DocumentoFinanceiroInfo.Autorizacao)
                        + string.Format("{0,-23} ", DocumentoFinanceiroInfo.NSU)
                        + string.Format("{0,-10:#,##0.00}", Valor)
                        + string.Format("{0,9}\n", InformacaoId);
                default:
                    // Any other id, null included, gets this fixed message with the id appended
                    // and no trailing newline.
                    return "DESCRIÇÃO DE EVENTO NÃO IMPLEMENTADA PARA O TIPO: " + DocumentoFinanceiroId;
            }
        }

        public static string GetSqlQuery(bool runondtk)
        {
            // DocumentoFinanceiroNome gets the FATURADO suffix only for CC payments whose matched
            // fin09 movement has a non-null fin09_fatura. When there is no match, the LEFT JOIN
            // leaves fm null and the plain description is used. Movements match on the origin text
            // built as sale id, hyphen, payment id (sale 15 with payment 2 gives '15-2'). They
            // must also have the same document type, a situation other than ETO,
            // fin09_removidocaixa equal to 0, and the outer sale's sis06_id. With runondtk true,
            // InformacaoId and DocumentoFinanceiroInfoId read as 0.
            return "SELECT " +
                   (!runondtk ? "dp.dvs01_id" : "0") + " InformacaoId, " +
                   "dp.dvs03_id Id, " +
                   "dp.dvs03_conferenciadata CheckData, " +
                   "dp.seg02_conferenciausuario CheckUsuario, " +
                   "dp.aux10_id DocumentoFinanceiroId, " +
                   "CASE WHEN fm.fin09_fatura IS NOT NULL AND dp.aux10_id = 'CC' THEN CONCAT(ad.aux10_descricao, ' (FATURADO)') ELSE ad.aux10_descricao END DocumentoFinanceiroNome, " +
                   "JSON_QUERY((" + FinanceiroDocumentoInfo.GetSqlQuery(runondtk, "di.ent01_empresaid") + "WHERE fd.fin10_id = dp.fin10_id FOR JSON PATH, WITHOUT_ARRAY_WRAPPER)) DocumentoFinanceiroInfo, " +
                   (!runondtk ? "dp.fin10_id" : "0") + " DocumentoFinanceiroInfoId, " +
                   "dp.dvs03_imprimerecibo ImprimeRecibo, " +
                   "dp.dvs03_percentual Percentual, " +
                   "dp.dvs03_removidocaixa RemovidoCaixa, " +
                   "dp.dvs03_tipo Tipo, " +
                   "dp.dvs03_valor Valor " +
                   "FROM dbo.dvs03_pagamentos dp " +
                   "INNER JOIN aux10_documentosfinanceiros ad ON ad.aux10_id = dp.aux10_id " +
                   "LEFT JOIN fin09_movimentacoescc fm ON fm.fin09_origemid = CONCAT(dp.dvs01_id, '-', dp.dvs03_id) " +
                   "AND (fm.aux10_id = dp.aux10_id) " +
                   "AND fm.fin09_situacao <> 'ETO' " +
                   "AND fm.fin09_removidocaixa = 0 " +
                   "AND fm.sis06_id = di.sis06_id ";
        }
    }
}
