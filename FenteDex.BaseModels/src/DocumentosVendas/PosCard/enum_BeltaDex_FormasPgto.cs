/*
 * Defines the payment forms a sales terminal uses, in current and older numbering, each tagged
 * through a Display Name with a short payment code. Several forms share a code, so the code alone
 * cannot tell them apart. The two enums number the same forms differently, so moving between them
 * has to go by member, not by raw value.
 */
namespace FenteDex.BaseModels.DocumentosVendas.PosCard
{
    using System.ComponentModel.DataAnnotations;

    public enum enum_BeltaDex_FormasPgto
    {
        [Display(Name = "")]
        Todos = 00,
        [Display(Name = "CT")]
        Cartao = 01,
        [Display(Name = "CT")]
        Cartao_Credito = 02,
        [Display(Name = "CT")]
        Cartao_Debito = 03,
        [Display(Name = "PIX")]
        Carteira_Digital = 04,
        [Display(Name = "CHQ")]
        Cheque = 05,
        [Display(Name = "VAL")]
        Credito = 06,
        [Display(Name = "DH")]
        Dinheiro = 07,
        [Display(Name = "CT")]
        Pix = 08,
        [Display(Name = "CC")]
        Requisicao = 09,
        [Display(Name = "")]
        Terceiro = 10,
        [Display(Name = "")]
        Ticket = 11,
        [Display(Name = "VFR")]
        ValeFrete = 12,
        [Display(Name = "CT")]
        Cartao_Combustivel = 13,
        [Display(Name = "CT")]
        Cartao_Voucher = 14,
        [Display(Name = "CT")]
        Cartao_Credito_Parc = 15,
        /// <summary>
        /// Forms that older terminal builds send (PosCardRepository._mapOldToNew) and that have no
        /// member above; "BB" is the boleto's financial document code.
        /// </summary>
        [Display(Name = "BB")]
        BoletoBancario = 16,
        [Display(Name = "")]
        CredClube = 17,
        [Display(Name = "")]
        ConvenioForeCard = 18
    }

    /// <summary>
    /// Older numbering: for example Dinheiro is 3 here but 7 in the current enum, and this one
    /// splits cheques into Cheque_Vista and Cheque_Prazo, both coded CHQ, where the current enum
    /// has a single Cheque.
    /// </summary>
    public enum enum_BeltaDex_FormasPgto_Old
    {
        [Display(Name = "CT")]
        Cartao_Debito = 01,
        [Display(Name = "CT")]
        Cartao_Credito = 02,
        [Display(Name = "DH")]
        Dinheiro = 03,
        [Display(Name = "CC")]
        Requisicao = 04,
        [Display(Name = "CHQ")]
        Cheque_Vista = 05,
        [Display(Name = "CHQ")]
        Cheque_Prazo = 06,
        [Display(Name = "VAL")]
        Credito = 07,
        [Display(Name = "VFR")]
        ValeFrete = 08,
        [Display(Name = "PIX")]
        Carteira_Digital = 09,
        [Display(Name = "CT")]
        Pix = 10,
        [Display(Name = "CT")]
        Cartao_Voucher = 11,
        [Display(Name = "CT")]
        Cartao_Combustivel = 12
    }
}
