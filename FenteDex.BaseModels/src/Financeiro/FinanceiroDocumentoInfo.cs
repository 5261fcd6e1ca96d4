/*
 * Holds one row of fin10_documentofinanceiroinfo together with values resolved from the card type,
 * card, current account, entity and bandeira tables, and builds the SELECT that produces that
 * shape. The query has no WHERE clause. The movement and title queries append their own filter on
 * fd.fin10_id and wrap the result with FOR JSON so it nests as a single object. Every join is a
 * LEFT JOIN, so a document row is still returned when its card, card type or account reference is
 * empty or finds no match.
 */
using System;
using System.Collections.Generic;
using FenteDex.BaseModels.Auxiliares;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Sistema;
using FenteDex.BaseModels.Seguranca;
using FenteDex.Library.BaseObjects;
using FenteDex.BaseModels.DocumentosComplementares;

namespace FenteDex.BaseModels.Financeiro
{
    public class FinanceiroDocumentoInfo : EntityBase
    {
        /// <summary>
        /// The properties from here down to TipoPagamentoDFe come from joined tables or constants
        /// in GetSqlQuery rather than from fin10 columns. SaldoDisponivel is always selected as 0,
        /// and PermiteParcelamento reads as 0 (false) when no tip16_cartoes row matches.
        /// </summary>
        public int CartaoBandeiraDFe { get; set; }
        /// <summary>
        /// Read from the entity linked to the card through fin08_cartoes.ent01_fornecedorid. It is
        /// null when the document has no card or the card has no supplier.
        /// </summary>
        public string CartaoFornecedorCodigo { get; set; }
        /// <summary>
        /// Takes the owning entity's code, but that entity join is skipped for accounts of type
        /// 'PRE'. For a 'PRE' account the value falls back to the account's own fin07_codigo.
        /// </summary>
        public string ClienteCodigo { get; set; }
        public Guid? ClienteId { get; set; }
        /// <summary>
        /// Filled from the same fin07_descricao column as ContaCorrenteDescricao, so the two always
        /// match in query results.
        /// </summary>
        public string ClienteNome { get; set; }
        public string ContaCorrenteCheque { get; set; }
        public string ContaCorrenteDescricao { get; set; }
        public string ContaCorrenteTipo { get; set; }
        public bool PermiteParcelamento { get; set; }
        public decimal SaldoDisponivel { get; set; }
        public string TipoPagamentoDFe { get; set; }

        #region EntityBase
        /// <summary>
        /// Selected as 0 when the query runs with runondtk, so the local fin10_id is not exposed in
        /// that mode.
        /// </summary>
        public long Id { get; set; } = 0;
        public string Agencia { get; set; }
        public int? AlineaDevolucaoChequeId { get; set; }
        public string AssinaturaDigital { get; set; }
        public string Autorizacao { get; set; }
        public string BancoId { get; set; }
        public int? Carencia { get; set; }
        public int? CartaoId { get; set; }
        public string CartaoNome { get; set; }
        public string CartaoTipo { get; set; }
        public long? CaixaId { get; set; }
        public string Comprovante { get; set; }
        public string ContaCorrenteCodigo { get; set; }
        public int? ContaCorrenteId { get; set; }
        public int? ContaCorrenteIdGrupo { get; set; }
        public int? ContaCorrenteCustodiaId { get; set; }
        public string CMC7 { get; set; }
        public DateTime? DataCancelamento { get; set; }
        public DateTime? DataConciliacao { get; set; }
        public DateTime? DataHoraServidor { get; set; }
        public DateTime? DataVencimento { get; set; }
        public Guid? DependenteId { get; set; }
        public int? DiasFactory { get; set; }
        public string DocumentoFinanceiroId { get; set; }
        /// <summary>
        /// With runondtk false this is the stored fin10_dtkid. Otherwise it is built as fin10_id, a
        /// colon, then the empresaid expression; for example id 57 gives '57:' followed by that
        /// company value.
        /// </summary>
        public string DtkId { get; set; }
        public string EmitenteCodigo { get; set; }
        public string EmitenteNome { get; set; }
        public Guid? EntidadeId { get; set; }
        public Guid? EntidadeCobradorId { get; set; }
        public long? EntidadeNominalId { get; set; }
        public bool FactoryConsolidado { get; set; }
        public Guid? FactoryId { get; set; }
        public string Historico { get; set; }
        public decimal? JuroMora { get; set; }
        public string JustificativaCancelamento { get; set; }
        public decimal? Multa { get; set; }
        public string NSU { get; set; }
        public string NSUCancelamento { get; set; }
        public string Numero { get; set; }
        public int NumeroParcela { get; set; }
        public int? RedeTefId {  get; set; }
        public decimal? SaldoAtual { get; set; }
        public decimal? Taxa { get; set; }
        public decimal? TaxaFactory { get; set; }
        public string TEFControle { get; set; }
        public string Tipo { get; set; }
        public string TipoJurosFactory { get; set; }
        public string RemessaFactory { get; set; }
        public Guid? UsuarioConciliacaoId { get; set; }
        public decimal? ValorAD { get; set; }
        public decimal? ValorFactory { get; set; }
        public bool VendaOffLine { get; set; }
        #endregion

        public virtual AlineaDevolucaoCheques AlineaDevolucaoCheques { get; set; }
        public virtual CaixaVenda Caixa { get; set; }
        public virtual Cartao Cartao { get; set; }
        public virtual ContaCorrente ContaCorrente { get; set; }
        public virtual ContaCorrente ContaCorrenteCustodia { get; set; }
        public virtual Dependente Dependente { get; set; }
        public virtual DocumentoFinanceiro DocumentoFinanceiro { get; set; }
        public virtual Entidade Entidade { get; set; }
        public virtual Entidade EntidadeCobrador { get; set; }
        public virtual Nominal EntidadeNominal { get; set; }
        public virtual Entidade Factory { get; set; }
        public virtual TPCartao TipoCartao { get; set; }
        public virtual Usuario UsuarioConciliacao { get; set; }
        public virtual RedeTEF RedeTEF { get; set; }
        public virtual ICollection<DCVeiculos> DocumentosComplementaresVeiculos { get; set; }

        /// <summary>
        /// Contém o código SQL para pesquisa
        /// </summary>
        /// <param name="runondtk">Informar se será executado no DTK</param>
        /// <param name="empresaid">Id da empresa para o campo DtkId, deverá ser informado quando runOnDTK = true (string)</param>
        public static string GetSqlQuery(bool runondtk, string empresaid = null)
        {
            // empresaid is pasted into the SQL as raw text, so it must be a column or literal
            // expression such as fm.ent01_empresaid. CartaoBandeiraDFe prefers the card's own
            // bandeira, then a bandeira whose name matches fin10_cartaonome ignoring case, then
            // 99. CartaoTipo is filled only for documents of type 'CT' or 'TEF', using 'GNC' when
            // no card type is linked; for other types it is NULL. TipoPagamentoDFe defaults to
            // '99'.
            string fonte = @"SELECT " +
                (!runondtk ? "fd.fin10_id" : "0") + " Id, " +
                (!runondtk ? "fd.fin10_dtkid" : $"CONCAT(fd.fin10_id,':',{empresaid})") + " DtkId, " +
                "fd.fin10_agencia Agencia, " +
                "fd.fin10_assinaturadigital AssinaturaDigital, " +
                "fd.fin10_autorizacao Autorizacao, " +
                "fd.fin10_banco BancoId, " +
                "COALESCE(fc.aux14_id, ab.aux14_id, 99) CartaoBandeiraDFe, " +
                "eefc.ent01_codigo CartaoFornecedorCodigo, " +
                "fd.fin08_id CartaoId, " +
                "fd.fin10_cartaonome CartaoNome, " +
                "IIF(fd.aux10_id = 'CT' OR fd.aux10_id = 'TEF', ISNULL (tc.tip16_id, 'GNC'),NULL) CartaoTipo, " +
                "fd.fin05_id CaixaId, " +
                "ISNULL(eefcc.ent01_codigo, fcc.fin07_codigo) ClienteCodigo, " +
                "fcc.ent01_id ClienteId, " +
                "fcc.fin07_descricao ClienteNome, " +
                "fd.fin10_cmc7 CMC7, " +
                "fd.fin10_comprovante Comprovante, " +
                "ISNULL(fcc.fin07_codigo, fd.fin10_conta) ContaCorrenteCodigo, " +
                "fcc.fin07_descricao ContaCorrenteDescricao, " +
                "fd.fin07_id ContaCorrenteId, " +
                "fcc.fin07_tipo ContaCorrenteTipo, " +
                "fd.fin10_datacancelamento DataCancelamento, " +
                "fd.fin10_dataconciliacao DataConciliacao, " +
                "fd.fin10_datahoraservidor DataHoraServidor , " +
                "fd.fin10_datavencimento DataVencimento, " +
                "fd.aux10_id DocumentoFinanceiroId, " +
                "fd.fin10_emitentecodigo EmitenteCodigo, " +
                "fd.fin10_emitentenome EmitenteNome, " +
                "fd.ent01_id EntidadeId, " +
                "fd.ent10_id EntidadeNominalId, " +
                "fd.fin10_historico Historico, " +
                "fd.fin10_nsu NSU, " +
                "fd.fin10_nsucancelamento NSUCancelamento, " +
                "fd.fin10_numero Numero, " +
                "fd.fin10_numeroparcela NumeroParcela, " +
                "ISNULL(tc.tip16_permiteparcelamento, 0) PermiteParcelamento, " +
                "fd.aux13_id RedeTefId, " +
                "0 SaldoDisponivel, " +
                "fd.fin10_tefcontrole TEFControle, " +
                "ISNULL(tc.tip16_tipopagamentodfe, '99') TipoPagamentoDFe, " +
                "fd.fin10_tipo Tipo, " +
                "fd.seg02_usuarioconciliacaoid UsuarioConciliacaoId, " +
                "fd.fin10_vendaoffline VendaOffLine " +
                "FROM fin10_documentofinanceiroinfo fd " +
                "LEFT JOIN tip16_cartoes tc ON fd.tip16_id = tc.tip16_id " +
                "LEFT JOIN fin08_cartoes fc ON fc.fin08_id = fd.fin08_id " +
                "LEFT JOIN ent01_entidades eefc ON eefc.ent01_id = fc.ent01_fornecedorid " +
                "LEFT JOIN fin07_contascorrentes fcc ON fcc.fin07_id = fd.fin07_id " +
                "LEFT JOIN ent01_entidades eefcc ON eefcc.ent01_id = fcc.ent01_id AND fcc.fin07_tipo <> 'PRE'" +
                "LEFT JOIN aux14_bandeirasdfe ab ON UPPER(fd.fin10_cartaonome) = UPPER(ab.aux14_nome) ";

            // The text ends with a space after the last join, so a caller can concatenate "WHERE
            // ..." directly.
            return fonte;
        }
    }
}
