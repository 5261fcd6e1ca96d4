/*
 * Holds the settings of one ContaCorrente: interest, fine and charging options, invoice and
 * due-date rules, which payment forms are allowed, boleto and remittance counters, and Pix
 * configuration. GetSqlQuery reads them from [fin12_contascorrentes-parametros]. Each row is
 * matched to its account by fin07_id, and ContaCorrente.GetSqlQuery embeds the result as a single
 * JSON object.
 */
using System;
using System.Collections.Generic;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro
{
    public class ContaCorrenteParametro : EntityBase
    {
        /// <summary>
        /// Not selected by GetSqlQuery, so it stays false on objects loaded through that query.
        /// </summary>
        public bool UtilizarTaxaPersonalizada { get; set; }
        /// <summary>
        /// Filled from fcp.fin07_id, so it equals the Id of the owning ContaCorrente, not a
        /// separate parameter key.
        /// </summary>
        public int Id { get; set; }
        public string AuxiliarPix { get; set; }
        public bool BloqueioAutomaticoDocumentosVencidos { get; set; }
        public int Carencia { get; set; }
        public string Carteira { get; set; }
        public int CarenciaBloqueioAutomatico { get; set; }
        public int CarenciaDiaPagamento { get; set; }
        /// <summary>
        /// The certificate and its Temp* variants are plain strings read straight from the table;
        /// nothing in this class converts or checks them.
        /// </summary>
        public string CertificadoDigitalPix { get; set; }
        public string CertificadoDigitalPixExtensao { get; set; }
        public string CertificadoDigitalPixSenha { get; set; }
        public string CertificadoDigitalPixTempBankStr { get; set; }
        public string CertificadoDigitalPixTempCer { get; set; }
        public string CertificadoDigitalPixTempCrt { get; set; }
        public string CertificadoDigitalPixTempCsr { get; set; }
        public string CertificadoDigitalPixTempKey { get; set; }
        public string CertificadoDigitalPixTempPem { get; set; }
        public DateTime? CertificadoDigitalPixValidade { get; set; }
        public string ChavePix { get; set; }
        public string ClientApplicationPix { get; set; }
        public string ClientIdPix { get; set; }
        public string ClientSecretPix { get; set; }
        public string Cnab { get; set; }
        public string CobrarAPartir { get; set; }
        public string Contrato { get; set; }
        public string Convenio { get; set; }
        public bool ConverterPercentualEmValor { get; set; }
        /// <summary>
        /// DiaFechamentoFatura, DiaVencimento, HabilitadoPix, PersonalizacaoVencimentoId and
        /// TipoChavePix are nullable, so a NULL column maps to null instead of 0 or false. Callers
        /// must tell an unset value apart from a real one.
        /// </summary>
        public int? DiaFechamentoFatura { get; set; }
        public int? DiaVencimento { get; set; }
        public bool GerarTituloFinanceiroVenda { get; set; }
        public bool? HabilitadoPix { get; set; }
        public string Instrucoes { get; set; }
        public decimal JurosTaxa { get; set; }
        public decimal MultaTaxa { get; set; }
        public bool PermiteCheque { get; set; }
        public bool PermitirCobrancaJuros { get; set; }
        public bool PermitirGerarFaturas { get; set; }
        public bool PermiteInformarNsuAutorizacaoPix { get; set; }
        public bool PermiteRequisicao { get; set; }
        public bool PermiteRequisicaoAssinaturaDigital { get; set; }
        public bool PermiteValeCliente { get; set; }
        public bool PermiteValeFrete { get; set; }
        /// <summary>
        /// Read from fin20_personalizacaovencimentoid; along with Id, it is one of the two columns
        /// here whose name does not start with fin12_.
        /// </summary>
        public int? PersonalizacaoVencimentoId { get; set; }
        public string PrazoVencimento { get; set; }
        public decimal TaxaAoMes { get; set; }
        public int? TipoChavePix { get; set; }
        public string TipoJuros { get; set; }
        public string UrlWebHook { get; set; }
        public bool UtilizaJurosComposto { get; set; }
        /// <summary>
        /// Stored as long, so these counters can go past int range; nothing in this class changes
        /// them.
        /// </summary>
        public long UltimoNumeroBoleto { get; set; }
        public long UltimoNumeroRemessa { get; set; }
        public virtual ICollection<REL18_FIN11xFIN12> CondicoesDePagamentos { get; set; }
        public virtual ContaCorrente ContaCorrente { get; set; }
        public virtual PersonalizacaoVencimento PersonalizacaoVencimento { get; set; }
        /// <summary>
        /// Builds a SELECT over alias fcp with no WHERE and with a trailing space, so callers
        /// append their own filter, as ContaCorrente does with WHERE fcp.fin07_id = fc.fin07_id.
        /// The table name contains a hyphen, so it must stay in square brackets.
        /// UtilizarTaxaPersonalizada and the three navigation properties are not part of the
        /// result.
        /// </summary>
        public static string GetSqlQuery()
        {
            return "SELECT fcp.fin07_id Id, fcp.fin12_auxiliarpix AuxiliarPix, fcp.fin12_bloqueioautomaticodocumentosvencidos BloqueioAutomaticoDocumentosVencidos, fcp.fin12_carencia Carencia, fcp.fin12_carteira Carteira " +
                   ", fcp.fin12_carenciabloqueioautomatico CarenciaBloqueioAutomatico, fcp.fin12_carenciadiapagamento CarenciaDiaPagamento, fcp.fin12_certificadodigitalpix CertificadoDigitalPix, fcp.fin12_certificadodigitalpixextensao CertificadoDigitalPixExtensao" +
                   ", fcp.fin12_certificadodigitalpixsenha CertificadoDigitalPixSenha, fcp.fin12_certificadodigitalpixtempbankstr CertificadoDigitalPixTempBankStr, fcp.fin12_certificadodigitalpixtempcer CertificadoDigitalPixTempCer, fcp.fin12_certificadodigitalpixtempcrt CertificadoDigitalPixTempCrt" +
                   ", fcp.fin12_certificadodigitalpixtempcsr CertificadoDigitalPixTempCsr, fcp.fin12_certificadodigitalpixtempkey CertificadoDigitalPixTempKey, fcp.fin12_certificadodigitalpixtemppem CertificadoDigitalPixTempPem " +
                   ", fcp.fin12_certificadodigitalpixvalidade CertificadoDigitalPixValidade, fcp.fin12_chavepix ChavePix, fcp.fin12_clientapplicationpix ClientApplicationPix, fcp.fin12_clientidpix ClientIdPix, fcp.fin12_clientsecretpix ClientSecretPix" +
                   ", fcp.fin12_cnab Cnab " +
                   ", fcp.fin12_cobrarapartir CobrarAPartir, fcp.fin12_contrato Contrato " +
                   ", fcp.fin12_convenio Convenio " +
                   ", fcp.fin12_converterpercentualemvalor ConverterPercentualEmValor, fcp.fin12_diafechamentofatura DiaFechamentoFatura, fcp.fin12_diavencimento DiaVencimento, fcp.fin12_gerartitulofinanceirovenda GerarTituloFinanceiroVenda" +
                   ", fcp.fin12_habilitadopix HabilitadoPix, fcp.fin12_instrucoes Instrucoes " +
                   ", fcp.fin12_jurostaxa JurosTaxa, fcp.fin12_multataxa MultaTaxa " +
                   ", fcp.fin12_permitecheque PermiteCheque, fcp.fin12_permiteinformarnsuautorizacaopix PermiteInformarNsuAutorizacaoPix " +
                   ", fcp.fin12_permitircobrancajuros PermitirCobrancaJuros, fcp.fin12_permitirgerarfaturas PermitirGerarFaturas, fcp.fin12_permiterequisicao PermiteRequisicao" +
                   ", fcp.fin12_permiterequisicaoassinaturadigital PermiteRequisicaoAssinaturaDigital, fcp.fin12_permitevalecliente PermiteValeCliente, fcp.fin12_permitevalefrete PermiteValeFrete, fcp.fin20_personalizacaovencimentoid PersonalizacaoVencimentoId" +
                   ", fcp.fin12_prazovencimento PrazoVencimento, fcp.fin12_taxaaomes TaxaAoMes, fcp.fin12_tipochavepix TipoChavePix, fcp.fin12_tipojuros TipoJuros, fcp.fin12_urlwebhook UrlWebHook" +
                   ", fcp.fin12_utilizajuroscomposto UtilizaJurosComposto, fcp.fin12_ultimonumeroboleto UltimoNumeroBoleto, fcp.fin12_ultimonumeroremessa UltimoNumeroRemessa " +
                   "FROM [fin12_contascorrentes-parametros] fcp ";
        }
    }
}
