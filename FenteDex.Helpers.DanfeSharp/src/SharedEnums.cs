/*
 * Enumerations shared across fiscal documents, payments, transport modals, their detail sections
 * and fiscal events. Many members carry explicit numbers, so an integer code can be cast straight
 * to the enum. Attributes add a display label, a model code or serialized text.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar
{
    /// <summary>
    /// DocumentDf pairs a display name with a model code string; for example Sat is shown as CFe
    /// with model 59, so member name and label can differ.
    /// </summary>
    public enum Documento
    {
        [Description("NFe")]
        [DocumentDf(Display = "NFe", Modelo = "55")]
        NFe,

        [Description("NFCe")]
        [DocumentDf(Display = "NFCe", Modelo = "65")]
        NFCe,

        [Description("NFSe")]
        [DocumentDf(Display = "NFSe", Modelo = "")]
        NFSe,

        [Description("CFe")]
        [DocumentDf(Display = "CFe", Modelo = "59")]
        Sat,

        [Description("CTe")]
        [DocumentDf(Display = "CTe", Modelo = "57")]
        CTe,

        [Description("CTeOS")]
        [DocumentDf(Display = "CTeOS", Modelo = "67")]
        CTeOs,

        [Description("MDFe")]
        [DocumentDf(Display = "MDFe", Modelo = "58")]
        MDFe
    }

    public enum Enum_NFe_YA01_tPag
    {
        /// <summary>
        /// Values are explicit and have gaps, such as nothing between 05 and 10 or between 19 and
        /// 90. Casting an unlisted code gives an unnamed value rather than an error; the leading
        /// zeros are only literal formatting.
        /// </summary>
        Dinheiro = 01,
        Cheque = 02,
        CartaoCredito = 03,
        CartaoDebito = 04,
        CreditoLoja = 05,
        ValeAlimentacao = 10,
        ValeRefeicao = 11,
        ValePresente = 12,
        ValeCombustivel = 13,
        BoletoBancario = 15,
        DepositoBancario = 16,
        PagamentoInstantaneo_PIX = 17,
        TransferenciaBancariaCarteiraDigital = 18,
        ProgramaFidelidade_Cashback_CreditoVirtual = 19,
        SemPagamento = 90,
        Outros = 99,
    }

    public enum Enum_NFe_YA01_indPag
    {
        Vista = 0,
        Prazo = 1
    }

    public enum Enum_NFe_YA04_tpIntegra
    {
        Tef = 1,
        Pos = 2
    }

    /// <summary>
    /// Numbering starts at 1, so the default value 0 of an unassigned CteModal matches no member.
    /// </summary>
    public enum CteModal
    {
        Rodoviario = 1,
        Aereo = 2,
        Aquaviario = 3,
        Ferroviario = 4,
        Dutoviario = 5,
        Multimodal = 6
    }

    public enum CteIndicadorTomador
    {
        Nenhum = 0,
        ContribuinteIcms_CTe = 1,
        ContribuinteIcms_NFe = 2,
        NaoContribuinte = 3
    }

    public enum MdfeModal
    {
        Rodoviario = 1,
        Aereo = 2,
        Aquaviario = 3,
        Ferroviario = 4,
    }

    public enum Modal_Aquaviario
    {
        TerminalCarregamento = 0,
        TerminalDescarregamento = 1,
        UnidadeCarga = 2,
        UnidadeTransporte = 3,
        ComboioEmbarcacao = 4
    }

    public enum MdfeTipoPassagem
    {
        Carregamento = 0,
        Seguro = 1,
        Descarregamentos = 2,
    }

    public enum Modal_Rodoviario
    {
        Ciot = 0,
        ValePedagio = 1,
        Contratante = 2,
        Veiculo = 3
    }

    public enum Modal_Rodoviario_Veiculo
    {
        Tracao = 1,
        Reboque = 2
    }

    /// <summary>
    /// XmlEnum makes XmlSerializer read and write the code text, such as 110111, instead of the
    /// member name. The integer value equals that same code, so both routes agree, and declaration
    /// order does not matter: 210210 is listed after 210240.
    /// </summary>
    public enum EventosDocFiscal
    {
        [XmlEnum("610110")]
        ServicoEmDesacordo = 610110,

        [XmlEnum("110110")]
        CartaCorrecao = 110110,

        [XmlEnum("110111")]
        Cancelamento = 110111,

        [XmlEnum("110112")]
        Encerramento = 110112,

        [XmlEnum("110116")]
        IncluiFormaPgto = 110116,

        [XmlEnum("110140")]
        EPEC = 110140,

        [XmlEnum("110160")]
        RegistroMultimodal = 110160,

        [XmlEnum("110170")]
        InformacoesGTV = 110170,

        [XmlEnum("110180")]
        ComprovanteEntrega = 110180,

        [XmlEnum("110181")]
        CancelamentoComprovante = 110181,

        [XmlEnum("210200")]
        ManifestacaoDest_ConfirmacaoOperacao = 210200,

        [XmlEnum("210220")]
        ManifestacaoDest_DesconhecimentoOperacao = 210220,

        [XmlEnum("210240")]
        ManifestacaoDest_OperacaoNaoRealizada = 210240,

        [XmlEnum("210210")]
        ManifestacaoDest_CienciaOperacao = 210210,
    }
}
