/*
 * Names the card acquirers, the terminal or printer hardware, and the printed report layouts a
 * point-of-sale setup can choose, each with its display text in a Display Name. The numeric values
 * are explicit and have gaps, so a loop from zero up to a member count would hit undefined values;
 * code has to go by the defined members.
 */
namespace FenteDex.BaseModels.DocumentosVendas.PosCard
{
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// The number in each member name is one more than its value, from _001_Nenhuma = 0 to
    /// _016_TechPay = 15; no member has value 3, which would carry the prefix _004. Display text
    /// can differ from the member name, as with _008_Rede shown as RedeFlex.
    /// </summary>
    public enum enum_Pos_Adquirentes
    {
        [Display(Name = "Nenhuma")]
        _001_Nenhuma = 00,
        [Display(Name = "Sipag")]
        _002_Sipag = 01,
        [Display(Name = "Fiserv - Clisitef")]
        _003_Fiserv_Clisitef = 02,
        [Display(Name = "Fiserv - MSitef")]
        _005_Fiserv_MSitef = 04,
        [Display(Name = "PagBank")]
        _006_PagBank = 05,
        [Display(Name = "Stone")]
        _007_Stone = 06,
        [Display(Name = "RedeFlex")]
        _008_Rede = 07,
        [Display(Name = "PayGo")]
        _009_PayGo = 08,
        [Display(Name = "GetNet")]
        _010_GetNet = 09,
        [Display(Name = "Punto")]
        _011_Punto = 10,
        [Display(Name = "SafraPay")]
        _012_SafraPay = 11,
        [Display(Name = "Ger7")]
        _013_Ger7 = 12,
        [Display(Name = "Cielo")]
        _014_CieloHibrida = 13,
        [Display(Name = "Infinity Pay")]
        _015_InfinityPay = 14,
        [Display(Name = "TechPay")]
        _016_TechPay = 15
    }

    /// <summary>
    /// Here the number in each member name equals its value: devices run from 0 to 27 without gaps,
    /// and 0 means no device.
    /// </summary>
    public enum enum_Pos_Equipamento
    {
        [Display(Name = "Nenhuma")]
        _000_Nenhuma = 00,

        [Display(Name = "Bluetooth")]
        _001_Bluetooth = 01,

        [Display(Name = "Usb")]
        _002_Usb = 02,

        [Display(Name = "PrintClient")]
        _003_PrintClient = 03,

        [Display(Name = "Gertec - A112 (Totem)")]
        _004_GertecTotemA112 = 04,

        [Display(Name = "Gertec - Gpos700")]
        _005_GertecGpos700 = 05,

        [Display(Name = "Positivo - L400")]
        _006_PositivoL400 = 06,

        [Display(Name = "Clover")]
        _007_Clover = 07,

        [Display(Name = "Ingenico - A8")]
        _008_IngenicoA8 = 08,

        [Display(Name = "Ingenico - Dx8000")]
        _009_IngenicoDx8000 = 09,

        [Display(Name = "NewLand - N910")]
        _010_NewLandN910 = 10,

        [Display(Name = "Sunmi - P2")]
        _011_SunmiP2 = 11,

        [Display(Name = "Gertec - Gpos700X")]
        _012_GertecGpos700X = 12,

        [Display(Name = "Gertec - Gpos720")]
        _013_GertecGpos720 = 13,

        [Display(Name = "Pax - A910")]
        _014_PaxA910 = 14,

        [Display(Name = "Pax - A050")]
        _015_PaxA050 = 15,

        [Display(Name = "Pax - A930")]
        _016_PaxA930 = 16,

        [Display(Name = "Pax - SK80")]
        _017_PaxSK080 = 17,

        [Display(Name = "Ingenico - Dx4000")]
        _018_IngenicoDx4000 = 18,

        [Display(Name = "Ingenico - Ex4000")]
        _019_IngenicoEx4000 = 19,

        [Display(Name = "Ingenico - Ex6000")]
        _020_IngenicoEx6000 = 20,

        [Display(Name = "Gertec - Gpos760")]
        _021_GertecGpos760 = 21,

        [Display(Name = "Gertec - Gpos780")]
        _022_GertecGpos780 = 22,

        [Display(Name = "Sunmi - P2A11")]
        _023_SunmiP2A11 = 23,

        [Display(Name = "TecToy - T4")]
        _024_TecToyT4 = 24,

        [Display(Name = "TecToy - T8")]
        _025_TecToyT8 = 25,

        [Display(Name = "TecToy - T19")]
        _026_TecToyT19 = 26,

        [Display(Name = "Verifone - X990")]
        _027_VerifoneX990 = 27,

        /// <summary>
        /// Values jump from 27 to 101, leaving 28 to 100 unused; from here on, as the Todas display
        /// text says, each member stands for all printers of one acquirer rather than a single
        /// model.
        /// </summary>
        [Display(Name = "Printer GetNet (Todas)")]
        _101_GetNetPrinters = 101,

        [Display(Name = "Printer SafraPay (Todas)")]
        _102_SafraPayPrinters = 102,

        [Display(Name = "Printer PagBank (Todas)")]
        _103_PagBankPrinters = 103,

        [Display(Name = "Printer Cielo (Todas)")]
        _104_CieloPrinters = 104,

        [Display(Name = "Printer Stone (Todas)")]
        _105_StonePrinters = 105
    }

    /// <summary>
    /// Report layouts start at 1 with no zero member, so default(enum_Pos_Reports) or an unset
    /// field holds 0, which matches no named report.
    /// </summary>
    public enum enum_Pos_Reports
    {
        [Display(Name = "Rodape - BeltaDex")]
        Rodape = 1,
        [Display(Name = "Cabeçalho - BeltaDex")]
        Cabecalho = 2,
        [Display(Name = "DFe [Documento Fiscal Eletronico]")]
        DFe = 3,
        [Display(Name = "Recibo [Requisição]")]
        Recibo_Requisicao = 4,
        [Display(Name = "Recibo [Cheque]")]
        Recibo_Cheque = 5,
        [Display(Name = "Recibo [Crédito]")]
        Recibo_Credito = 6,
        [Display(Name = "Recibo [Vale Frete]")]
        Recibo_ValeFrete = 7,
        /// <summary>
        /// The Funcionario_ members carry short labels rather than full names, for example Abs.
        /// Aberto for Funcionario_AbastecimentoEmAberto.
        /// </summary>
        [Display(Name = "Abs. Aberto")]
        Funcionario_AbastecimentoEmAberto = 8,
        [Display(Name = "Caixa Forma Pgto")]
        Funcionario_CaixaFormasPagamento = 9,
        [Display(Name = "Vendas de Produto")]
        Funcionario_VendasPorProduto = 10,
        [Display(Name = "POS Desconhecido")]
        PosDesconhecido = 11,
        [Display(Name = "Recibo [Carteira Digital]")]
        Recibo_CarteiraDigital = 12
    }
}
