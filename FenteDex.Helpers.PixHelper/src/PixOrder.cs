using System.Linq;
using FenteDex.Library.Enumerations;
using FenteDex.Library.Pay.Enumerators;
using FenteDex.Library.Pay.Proxies;
using Bank = FenteDex.Helpers.PixHelper.Bancos;

namespace FenteDex.Helpers.PixHelper {
    public partial class Pix {
        #region Class Methods

        /// <summary>
        /// Consulta a cobrança (GET /cob/{txid}). Concluída com pagamento: Confirmado, com o
        /// EndToEnd do pagamento no NSU. Removida: Cancelada. Ativa: a transação fica como estava.
        /// </summary>
        private ProxyTransacoes ConsultaStatusOrder(ProxyTransacoes transacao) {
            Bank.Cobrancas.ConsultarCobrancaReq req = new Bank.Cobrancas.ConsultarCobrancaReq() {
                client_id = _carteira?.ContaCorrente?.ClientIdPix,
                txtId = transacao.TransacaoId,
            };
            Bank.Cobrancas.ConsultarCobrancaResp ret = _endpoint.WsPixRequest<Bank.Cobrancas.ConsultarCobrancaResp, Bank.Cobrancas.ConsultarCobrancaReq>(Banco.WsRequest<Bank.Cobrancas.ConsultarCobrancaResp, Bank.Cobrancas.ConsultarCobrancaReq>(req), ContentTypeWsEnum.JSON, req);

            // Any other status, such as an active charge, leaves eStatus and NSU untouched.
            switch (ret.status) {
                // Both spellings of the concluded status are treated as a confirmed payment.
                case StatusPixEnum.CONCLUIDA:
                case StatusPixEnum.Concluido:
                    transacao.eStatus = StatusEnum.Confirmado;
                    // Only the first payment's EndToEnd id is kept; an empty or null pix list
                    // leaves NSU null.
                    transacao.NSU = ret.pix?.FirstOrDefault()?.endToEndId;
                    break;
                case StatusPixEnum.REMOVIDA:
                case StatusPixEnum.REMOVIDA_PELO_PSP:
                case StatusPixEnum.REMOVIDA_PELO_USUARIO_RECEBEDOR:
                case StatusPixEnum.REMOVIDO_USUARIO_RECEBEDOR:
                    transacao.eStatus = StatusEnum.Cancelada;
                    break;
            }
            return transacao;
        }

        /// <summary>
        /// Remove a cobrança ainda não paga: revisa a cobrança com o status de remoção do banco.
        /// </summary>
        private ProxyTransacoes CancelamentoOrder(ref ProxyTransacoes transacao) {
            Bank.Cobrancas.RevisarCobrancaReq req = new Bank.Cobrancas.RevisarCobrancaReq() {
                client_id = _carteira?.ContaCorrente?.ClientIdPix,
                eStatus = Banco.statusRemocao,
                txtId = string.IsNullOrEmpty(transacao.TransacaoId) ? transacao.IDTransacao : transacao.TransacaoId,
            };
            _endpoint.WsPixRequest<Bank.Cobrancas.RevisarCobrancaResp, Bank.Cobrancas.RevisarCobrancaReq>(Banco.WsRequest<Bank.Cobrancas.RevisarCobrancaResp, Bank.Cobrancas.RevisarCobrancaReq>(req), ContentTypeWsEnum.JSON, req);

            // The response is never read; the status becomes Cancelada whenever the call returns.
            transacao.eStatus = StatusEnum.Cancelada;
            return transacao;
        }

        #endregion Class Methods
    }
}
