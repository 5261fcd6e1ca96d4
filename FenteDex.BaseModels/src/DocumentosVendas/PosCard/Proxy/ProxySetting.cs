/*
 * Settings with defaults: printing, installment count, login type, quick sale, acquirer connection
 * values and which payment methods are allowed.
 */
using System.Web;

namespace FenteDex.BaseModels.DocumentosVendas.PosCard.Proxy
{
    public class ProxySetting
    {
        public bool AbastecimentoBico { get; set; }

        /// <summary>
        /// Strings start as empty rather than null, so new instances need no null checks before
        /// use.
        /// </summary>
        public string Config_PrintDevice { get; set; } = string.Empty;

        public string Config_PrintDeviceAdress { get; set; } = string.Empty;

        /// <summary>
        /// Defaults to 3, while PermitirCartaoCreditoParcelado starts false.
        /// </summary>
        public int Config_Qtde_Parcelas { get; set; } = 3;

        public bool PermitirApresentarMensagemSdks { get; set; }

        /// <summary>
        /// Receipt identification and closing the screen after printing start enabled.
        /// </summary>
        public bool PermitirImprimirIdentificaComprovantes { get; set; } = true;

        public bool PermitirFecharTelaAoImprimirDanfe { get; set; } = true;

        public bool SimularCrash { get; set; }

        public string SenhaAdministrativa { get; set; } = string.Empty;

        public int TipoLogin { get; set; }

        public bool VendaRapida { get; set; } = true;

        public bool PermitirImprimirViaAutomatica { get; set; } = true;

        public int Config_AdquirenteFiserv_Provedor { get; set; }

        public string Config_AdquirenteFiserv_IP { get; set; } = string.Empty;

        public string Config_AdquirenteFiserv_StoreId { get; set; } = string.Empty;

        public string Config_AdquirenteFiserv_Token { get; set; } = string.Empty;

        public int TipoImpressao { get; set; } = 1;

        /// <summary>
        /// Credit, debit and cash start allowed; installments, PIX, voucher, fuel card, digital
        /// wallet and requisition start disallowed until set.
        /// </summary>
        public bool PermitirCartaoCredito { get; set; } = true;

        public bool PermitirCartaoCreditoParcelado { get; set; }

        public bool PermitirCartaoDebito { get; set; } = true;

        public bool PermitirDinheiro { get; set; } = true;
        public bool PermitirCartaoPix { get; set; }
        public bool PermitirCartaoVoucher { get; set; }
        public bool PermitirCartaoCombustivel { get; set; }
        public bool PermitirCarteiraDigital { get; set; }
        public bool PermitirRequisicao { get; set; }
    }
}
