/*
 * Handles Pix payments through a bank-specific API: it creates a charge with a QR code, queries
 * and refunds received payments, lists a period's receipts and manages the webhook. The
 * constructor takes the first wallet from the parameters and resolves a bank object from that
 * wallet's bank enum. Requests here are built as bank DTOs, turned into a request descriptor by
 * that bank object and sent through the shared RestHelper. Status and lookup methods pass a
 * ProxyTransacoes through order and payment queries in turn, updating its status, ids and payer
 * data. Confirmed or cancelled transactions then get printable customer and merchant receipts.
 * Generated transaction ids are padded to 35 characters so the create and lookup paths build
 * matching ids.
 */
using Newtonsoft.Json;
using NLog;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TecshopExtensions = FenteDex.Library.Extensions;
using FenteDex.Library.Enumerations;
using FenteDex.Library.Extensions;
using FenteDex.Library.Pay.Commons.Extensions;
using FenteDex.Library.Pay.Enumerators;
using FenteDex.Library.Pay.Interfaces.Bancos;
using FenteDex.Library.Pay.Interfaces.Base;
using FenteDex.Library.Pay.Proxies;
using FenteDex.Helpers.PixHelper.Miscellaneous;
using Bank = FenteDex.Helpers.PixHelper.Bancos;
using Enums = FenteDex.Library.Pay.Enumerators;

namespace FenteDex.Helpers.PixHelper {
    public partial class Pix : IPay {
        #region Class Variables

        /// <summary>
        /// Bank implementation chosen by GetBank; it is null when there is no wallet or the
        /// wallet's bank has no case in the switch.
        /// </summary>
        private IBanco _banco;
        /// <summary>
        /// First wallet from the parameters' TechPay list, or null; IsLiberado and every client_id
        /// depend on it.
        /// </summary>
        private ProxyCarteira _carteira;
        private RestHelper _endpoint;
        private readonly Logger _logger;
        /// <summary>
        /// Source of the company data (IdPdv, CNPJ, RazaoSocial, Cidade) used for transaction ids
        /// and the QR code.
        /// </summary>
        private ProxyParametro _parametro;

        #endregion Class Variables

        #region Constructor

        /// <summary>
        /// Order matters: _parametro, _carteira and _logger must be set before GetBank runs,
        /// because it reads _carteira.eBanco and logs when that fails.
        /// </summary>
        public Pix(ProxyParametro parametros) {
            _parametro = parametros;
            _carteira = _parametro.TechPay?.FirstOrDefault();
            _logger = LogManager.GetLogger(GetType().FullName);
            _endpoint = new RestHelper(_parametro);
            _banco = GetBank();
        }

        #endregion Constructor

        #region IPay

        /// <summary>
        /// Confirmed or already cancelled transactions are refunded, and any other status goes
        /// through the order cancellation. Receipts are added afterwards, but only if the resulting
        /// status is Confirmado or Cancelado.
        /// </summary>
        public ProxyTransacoes Cancelar(ProxyTransacoes transacao) {
            if (new[]{StatusEnum.Confirmado, StatusEnum.Cancelado}.Contains(transacao.eStatus)) {
                CancelamentoDevolucao(ref transacao);
            } else {
                CancelamentoOrder(ref transacao);
            }
            GetImpressao(ref transacao);
            return transacao;
        }

        /// <summary>
        /// An id that does not start with "T" is expanded into two candidate 35-character txids,
        /// first with the company CNPJ and then without it. Each candidate goes through the order
        /// lookup and then the payment lookup, and the loop stops at the first payment lookup that
        /// does not throw.
        /// </summary>
        public ProxyTransacoes Consulta(ProxyTransacoes transacao) {
            //transactions
            List<string> transactionsList = new List<string>();
            if (!transacao.IDTransacao.StartsWith("T")) {
                // A missing IdPdv falls back to 1 and a missing CNPJ to an empty string, which
                // produces the shorter, CNPJ-less form.
                transactionsList.Add(GetTxId_PadronizeToCheck(_parametro?.Empresa?.IdPdv ?? 1, _parametro?.Empresa?.CNPJ ?? string.Empty, transacao.IDTransacao));
                transactionsList.Add(GetTxId_PadronizeToCheck(_parametro?.Empresa?.IdPdv ?? 1, string.Empty, transacao.IDTransacao));
            } else {
                transactionsList.Add(transacao.IDTransacao);
            }

            foreach (string transaction in transactionsList) {
                // Both id fields are overwritten with the candidate, so after the loop they hold
                // the last candidate tried.
                transacao.TransacaoId = transaction;
                transacao.IDTransacao = transacao.TransacaoId;

                if (!string.IsNullOrEmpty(transacao.TransacaoId)) {
                    try {
                        transacao = ConsultaStatusOrder(transacao);
                    } catch (Exception ex) {
                        _logger.Error(ex);
                    }
                }

                // NSU may come from the order lookup or may already be on the incoming
                // transaction, so the payment lookup can run even when the order lookup failed.
                if (!string.IsNullOrEmpty(transacao.NSU)) {
                    try {
                        transacao = ConsultaStatusPix(transacao);
                        break;
                    } catch (Exception ex) {
                        _logger.Error(ex);
                    }
                }
            }

            GetImpressao(ref transacao);
            return transacao;
        }

        /// <summary>
        /// Reads every page of received Pix payments between the two dates and maps each one to a
        /// Confirmado or Cancelado transaction. The first page requested is 0.
        /// </summary>
        public List<ProxyTransacoes> ConsultaPeriodo(DateTime dtinicio, DateTime dtfinal) {
            List<ProxyTransacoes> transactionsList = new List<ProxyTransacoes>();

            try {
                Bank.Recebidos.ConsultarListaCobrancaReq req = new Bank.Recebidos.ConsultarListaCobrancaReq() {
                    client_id = _carteira?.ContaCorrente?.ClientIdPix,
                    inicio = dtinicio,
                    fim = dtfinal,
                    paginacao_paginaAtual = 0,
                };

                while (true) {
                    // isIgnoreError lets the call return null instead of throwing; a null response
                    // ends paging.
                    Bank.Recebidos.ConsultarListaCobrancaResp payReceivedProxy = _endpoint.WsPixRequest<Bank.Recebidos.ConsultarListaCobrancaResp, Bank.Recebidos.ConsultarListaCobrancaReq>(Banco.WsRequest<Bank.Recebidos.ConsultarListaCobrancaResp, Bank.Recebidos.ConsultarListaCobrancaReq>(req), ContentTypeWsEnum.JSON, req, isIgnoreError: true);
                    if (payReceivedProxy == null) break;

                    foreach (Bank.ObjCommons.PixRecebido pixReceived in payReceivedProxy.pix) {
                        //document
                        string document = string.Empty;
                        if (!string.IsNullOrEmpty(pixReceived.pagador?.cpf)) {
                            // A 10-character cpf gets a leading "0", giving 11 characters, and a
                            // 13-character cnpj likewise becomes 14; other lengths are kept as
                            // they are.
                            document = (pixReceived.pagador?.cpf.Length == 10 ? "0" : string.Empty) + pixReceived.pagador?.cpf;
                        } else if (!string.IsNullOrEmpty(pixReceived.pagador?.cnpj)) {
                            document = (pixReceived.pagador?.cnpj.Length == 13 ? "0" : string.Empty) + pixReceived.pagador.cnpj;
                        }

                        var proxy = new ProxyTransacoes() {
                            DataHora = GetDateTimeExtract(pixReceived.horario.DateTime),
                            Documento = document,
                            eIntegradora = IntegradoraEnum.ProPague,
                            eBanco = Banco.id,
                            eOperadora = OperadorasEnum.Pix,
                            eStatus = pixReceived.devolucoes?.Any() == true ? StatusEnum.Cancelado : StatusEnum.Confirmado,
                            TransacaoId = pixReceived.txid,
                            IDTransacao = pixReceived.txid,
                            InformacaoAdicional = pixReceived.infoPagador,
                            IsCancelado = pixReceived.devolucoes?.Any() == true,
                            NSU = pixReceived.endToEndId,
                            NSUCancelamento = pixReceived.devolucoes?.FirstOrDefault()?.rtrId,
                            Pagador = pixReceived.pagador?.nome,
                            ValorAdm = 0,
                            ValorBruto = (decimal)pixReceived.valor,
                        };
                        proxy.ValorLiquido = proxy.ValorBruto - proxy.ValorAdm;
                        transactionsList.Add(proxy);
                    }

                    // A missing paginacao block makes the lifted comparison false, so the loop
                    // ends. Example: paginaAtual 0 and quantidadeDePaginas 2 requests page 1 next,
                    // and page 2 would stop.
                    if (payReceivedProxy.parametros?.paginacao?.paginaAtual < payReceivedProxy.parametros?.paginacao?.quantidadeDePaginas) {
                        req.inicio = dtinicio;
                        req.fim = dtfinal;
                        req.paginacao_paginaAtual = payReceivedProxy.parametros.paginacao.paginaAtual + 1;
                    } else {
                        break;
                    }
                }
            } catch (Exception ex) {
                _logger.Error(ex);
                // Errors are only rethrown when nothing was collected; otherwise the pages read so
                // far are returned.
                if (!transactionsList.Any()) throw;
            }

            return transactionsList;
        }

        /// <summary>
        /// Creates a charge for the given value with a 3600 expiracao and a txid built from IdPdv
        /// and CNPJ, then returns it as Aguardando. The QR code is built from the location the bank
        /// returns.
        /// </summary>
        public ProxyTransacoes Criar(decimal value) {
            //make a charge in the bank
            Bank.Cobrancas.CriaCobrancaReq req = new Bank.Cobrancas.CriaCobrancaReq() {
                chave = Banco.chaveDict,
                calendario = new Bank.ObjCommons.Calendario { expiracao = 3600 },
                client_id = _carteira?.ContaCorrente?.ClientIdPix,
                solicitacaoPagador = "Cobrança dos serviços prestados.",
                txtId = GetTxId_PadronizeToCreateOrder(_parametro?.Empresa?.IdPdv ?? 1, _parametro?.Empresa?.CNPJ),
                valor = new Bank.ObjCommons.Valor() { original = value.FormatValue(2) },
            };
            // Called without isIgnoreError, so a failed request reaches the caller rather than
            // returning null.
            Bank.Cobrancas.CriaCobrancaResp returnBank = _endpoint.WsPixRequest<Bank.Cobrancas.CriaCobrancaResp, Bank.Cobrancas.CriaCobrancaReq>(Banco.WsRequest<Bank.Cobrancas.CriaCobrancaResp, Bank.Cobrancas.CriaCobrancaReq>(req), ContentTypeWsEnum.JSON, req);

            //return
            return new ProxyTransacoes() {
                Chave = Banco.chaveDict,
                CodigoVenda = string.Empty,
                DataHora = returnBank.calendario.criacao.Value,
                Documento = returnBank.devedor?.cpf + returnBank.devedor?.cnpj,
                eBanco = Banco.id,
                eIntegradora = IntegradoraEnum.ProPague,
                eOperadora = OperadorasEnum.Pix,
                eStatus = StatusEnum.Aguardando,
                TransacaoId = returnBank.txid,
                IDTransacao = returnBank.txid,
                IdPagamento = string.Empty,
                IdVenda = string.Empty,
                InformacaoAdicional = returnBank.infoAdicionais?.FirstOrDefault()?.nome,
                Location = returnBank.location,
                Pagador = returnBank.devedor?.nome?.ToUpper(),
                QrCode = GetQrCode(returnBank.location),
                ValorAdm = 0,
                ValorBruto = decimal.Parse(returnBank.valor.original, CultureInfo.InvariantCulture),
                ValorLiquido = decimal.Parse(returnBank.valor.original, CultureInfo.InvariantCulture),
            };
        }

        /// <summary>
        /// Only checks that a wallet was found; it does not test the bank or its credentials.
        /// </summary>
        public bool IsLiberado() {
            return _carteira != null;
        }

        /// <summary>
        /// With isload true, every bank except none is listed; otherwise a bank is listed only if
        /// its own IsLiberado returns true.
        /// </summary>
        public List<ProxyListItem> ListagemBancos(bool isload) {
            var ret = new List<ProxyListItem>();

            // Distinct: the enum carries several names for each bank.
            foreach (BancosEnum item in Enum.GetValues(typeof(Enums.BancosEnum)).Cast<BancosEnum>().Distinct()) {
                if (item == BancosEnum.none) continue;
                IBanco banco = GetBank(item);
                if (!isload && !banco.IsLiberado()) continue;
                // The value is zero-padded to three digits, so an enum value of 7 becomes "007 - "
                // followed by its Pix description, and the item key is "7".
                ret.Add(new ProxyListItem(string.Format("{0:000} - {1}", (int)item, item.GetPixEnumDescription()), ((int)item).ToString()));
            }
            return ret;
        }

        /// <summary>
        /// Regular callers refresh pending transactions through the order and then the payment
        /// lookup. Admin callers with a Confirmado or Pendente transaction check the refund
        /// instead. Every other combination returns the transaction unchanged.
        /// </summary>
        public ProxyTransacoes Status(ProxyTransacoes transacao, bool isadm = false) {
            if (new[] { StatusEnum.Aguardando, StatusEnum.Pendente }.Contains(transacao.eStatus) && !isadm) {
                try {
                    transacao = ConsultaStatusOrder(transacao);
                } catch (Exception ex) {
                    _logger.Error(ex);
                }

                // The payment lookup only runs once the order lookup reports Confirmado and has an
                // end-to-end id.
                if (!string.IsNullOrEmpty(transacao.NSU) && transacao.eStatus == StatusEnum.Confirmado) {
                    try {
                        transacao = ConsultaStatusPix(transacao);
                    } catch (Exception ex) {
                        _logger.Error(ex);
                    }
                }

                return transacao;
            } else if (new[] { StatusEnum.Confirmado, StatusEnum.Pendente }.Contains(transacao.eStatus) & isadm) {
                // Not wrapped in try/catch, so request errors and a Nao_Realizado refund (isvalid
                // defaults to true) reach the caller.
                return ConsultaStatusDevolucao(transacao);
            }
            return transacao;
        }

        public bool WebHookCadastrar(string urlCallback) {
            Bank.Notificacoes.ConfigurarWebhook req = new Bank.Notificacoes.ConfigurarWebhook() {
                chave = Banco.chaveDict,
                client_id = _carteira?.ContaCorrente?.ClientIdPix,
                webhookUrl = urlCallback,
            };
            // Returns true whenever the request does not throw; the response body is not
            // inspected.
            _endpoint.WsPixRequest<string, Bank.Notificacoes.ConfigurarWebhook>(Banco.WsRequest<string, Bank.Notificacoes.ConfigurarWebhook>(req), ContentTypeWsEnum.JSON, req);
            return true;
        }

        public string WebHookConsultar() {
            Bank.Notificacoes.ExibirWebhookReq req = new Bank.Notificacoes.ExibirWebhookReq() {
                chave = Banco.chaveDict,
                client_id = _carteira?.ContaCorrente?.ClientIdPix,
            };

            Bank.Notificacoes.ExibirWebhookResp ret = _endpoint.WsPixRequest<Bank.Notificacoes.ExibirWebhookResp, Bank.Notificacoes.ExibirWebhookReq>(Banco.WsRequest<Bank.Notificacoes.ExibirWebhookResp, Bank.Notificacoes.ExibirWebhookReq>(req), ContentTypeWsEnum.JSON, req);

            // Joins the registered URL, key and creation date into three lines separated by "\n".
            return "Url: " + ret.webhookUrl + "\nChave: " + ret.chave + "\nDt. Criação: " + ret.criacao;
        }

        public bool WebHookRemover() {
            Bank.Notificacoes.CancelarWebhook req = new Bank.Notificacoes.CancelarWebhook() {
                chave = Banco.chaveDict,
                client_id = _carteira?.ContaCorrente?.ClientIdPix,
            };
            _endpoint.WsPixRequest<string, Bank.Notificacoes.CancelarWebhook>(Banco.WsRequest<string, Bank.Notificacoes.CancelarWebhook>(req), ContentTypeWsEnum.JSON, req);
            return true;
        }

        public IBanco Banco { get { return _banco; } }
        public OperadorasEnum id { get { return OperadorasEnum.Pix; } }

        #endregion IPay

        #region Class Methods

        /// <summary>
        /// Requests a refund of the full ValorBruto, formatted with two decimals, for the payment
        /// identified by txid and end-to-end id. TransacaoId is preferred, with IDTransacao as the
        /// fallback.
        /// </summary>
        private ProxyTransacoes CancelamentoDevolucao(ref ProxyTransacoes transacao) {
            //make a request in bank
            Bank.Recebidos.SolicitarDevolucaoReq req = new Bank.Recebidos.SolicitarDevolucaoReq() {
                id = string.IsNullOrEmpty(transacao.TransacaoId) ? transacao.IDTransacao : transacao.TransacaoId,
                client_id = _carteira?.ContaCorrente?.ClientIdPix,
                valor = transacao.ValorBruto.FormatValue(2),
                e2eid = transacao.NSU,
            };
            Bank.Recebidos.SolicitarDevolucaoResp ret = _endpoint.WsPixRequest<Bank.Recebidos.SolicitarDevolucaoResp, Bank.Recebidos.SolicitarDevolucaoReq>(Banco.WsRequest<Bank.Recebidos.SolicitarDevolucaoResp, Bank.Recebidos.SolicitarDevolucaoReq>(req), ContentTypeWsEnum.JSON, req);

            // Devolvido marks the transaction cancelled and records the refund id.
            // Em_Processamento leaves it Pendente. Nao_Realizado throws. Any other status leaves the
            // transaction unchanged.
            if (ret.status == Enums.StatusDevolucaoEnum.Em_Processamento) {
                transacao.eStatus = StatusEnum.Pendente;
            } else if (ret.status == Enums.StatusDevolucaoEnum.Devolvido) {
                transacao.eStatus = StatusEnum.Cancelado;
                transacao.NSUCancelamento = ret.rtrId;
                // A missing horario passes null, so the cancellation time falls back to
                // DateTime.Now.
                transacao.DataHoraCancelamento = GetDateTimeExtract(ret.horario?.liquidacao.DateTime);
            } else if (ret.status == Enums.StatusDevolucaoEnum.Nao_Realizado) {
                throw new InvalidOperationException("Não foi possivel realizar a devolução do PIX!");
            }

            return transacao;
        }

        /// <summary>
        /// Reads the current refund state and maps it onto the transaction in the same way as
        /// CancelamentoDevolucao. With isvalid false, a Nao_Realizado refund is left unchanged
        /// instead of throwing.
        /// </summary>
        private ProxyTransacoes ConsultaStatusDevolucao(ProxyTransacoes transacao, bool isvalid = true) {
            //make a request in bank
            Bank.Recebidos.ConsultarDevolucaoReq req = new Bank.Recebidos.ConsultarDevolucaoReq() {
                client_id = _carteira?.ContaCorrente?.ClientIdPix,
                e2eid = transacao.NSU,
                id = string.IsNullOrEmpty(transacao.TransacaoId) ? transacao.IDTransacao : transacao.TransacaoId,
            };
            Bank.Recebidos.ConsultarDevolucaoResp ret = _endpoint.WsPixRequest<Bank.Recebidos.ConsultarDevolucaoResp, Bank.Recebidos.ConsultarDevolucaoReq>(Banco.WsRequest<Bank.Recebidos.ConsultarDevolucaoResp, Bank.Recebidos.ConsultarDevolucaoReq>(req), ContentTypeWsEnum.JSON, req);

            if (ret.status == Enums.StatusDevolucaoEnum.Em_Processamento) {
                transacao.eStatus = StatusEnum.Pendente;
            } else if (ret.status == Enums.StatusDevolucaoEnum.Devolvido) {
                transacao.DataHoraCancelamento = GetDateTimeExtract(ret.horario?.liquidacao.DateTime);
                transacao.eStatus = StatusEnum.Cancelado;
                transacao.NSUCancelamento = ret.rtrId;
            } else if (isvalid && ret.status == Enums.StatusDevolucaoEnum.Nao_Realizado) {
                throw new InvalidOperationException("Não foi possivel realizar a devolução do PIX!");
            }

            return transacao;
        }

        /// <summary>
        /// Looks up a received payment by end-to-end id; a null response (errors are ignored)
        /// leaves the transaction unchanged.
        /// </summary>
        private ProxyTransacoes ConsultaStatusPix(ProxyTransacoes transacao) {
            //make a request in bank
            Bank.Recebidos.ConsultarPixReq req = new Bank.Recebidos.ConsultarPixReq() {
                client_id = _carteira?.ContaCorrente?.ClientIdPix,
                e2eid = transacao.NSU,
            };
            Bank.Recebidos.ConsultarPixResp ret = _endpoint.WsPixRequest<Bank.Recebidos.ConsultarPixResp, Bank.Recebidos.ConsultarPixReq>(Banco.WsRequest<Bank.Recebidos.ConsultarPixResp, Bank.Recebidos.ConsultarPixReq>(req), ContentTypeWsEnum.JSON, req, isIgnoreError: true);

            //set returns
            if (ret != null) {
                //document
                string document = string.Empty;
                if (!string.IsNullOrEmpty(ret.pagador?.cpf)) {
                    document = (ret.pagador?.cpf.Length == 10 ? "0" : string.Empty) + ret.pagador?.cpf;
                } else if (!string.IsNullOrEmpty(ret.pagador?.cnpj)) {
                    document = (ret.pagador?.cnpj.Length == 13 ? "0" : string.Empty) + ret.pagador.cnpj;
                }

                // A zero ValorLiquido is taken to mean the local record has no data, so it is
                // replaced entirely from the bank response, keeping only TamanhoLinha.
                if (transacao.ValorLiquido == 0) {
                    transacao = new ProxyTransacoes() {
                        DataHora = GetDateTimeExtract(ret?.horario),
                        Documento = document,
                        eIntegradora = IntegradoraEnum.ProPague,
                        eBanco = Banco.id,
                        eOperadora = OperadorasEnum.Pix,
                        eStatus = ret.devolucoes?.Any() == true ? StatusEnum.Cancelado : StatusEnum.Confirmado,
                        TransacaoId = ret.txid,
                        IDTransacao = ret.txid,
                        InformacaoAdicional = ret.infoPagador,
                        IsCancelado = ret.devolucoes?.Any() == true,
                        NSU = ret.endToEndId,
                        NSUCancelamento = ret.devolucoes?.FirstOrDefault()?.rtrId,
                        Pagador = ret.pagador?.nome,
                        TamanhoLinha = transacao.TamanhoLinha,
                        ValorAdm = 0,
                        ValorLiquido = TecshopExtensions.StringExtensions.ToDecimal(ret.valor),
                        ValorBruto = TecshopExtensions.StringExtensions.ToDecimal(ret.valor),
                    };
                } else {
                    // On the merge path, status and refund fields always follow the bank, while
                    // payer, document, description, NSU and ids are filled only when blank.
                    transacao.eStatus = ret.devolucoes?.Any() == true ? StatusEnum.Cancelado : StatusEnum.Confirmado;
                    transacao.IsCancelado = ret.devolucoes?.Any() == true;
                    transacao.NSUCancelamento = ret.devolucoes?.FirstOrDefault()?.rtrId;
                    if (string.IsNullOrEmpty(transacao.Pagador?.Trim())) transacao.Pagador = ret.pagador?.nome;
                    if (string.IsNullOrEmpty(transacao.Documento?.Trim())) transacao.Documento = document;
                    if (string.IsNullOrEmpty(transacao.InformacaoAdicional?.Trim())) transacao.InformacaoAdicional = ret.infoPagador;
                    if (string.IsNullOrEmpty(transacao.NSU?.Trim())) transacao.NSU = ret.endToEndId;
                    if (string.IsNullOrEmpty(transacao.TransacaoId?.Trim())) {
                        transacao.TransacaoId = ret.txid;
                        transacao.IDTransacao = ret.txid;
                    }
                }
            }

            return transacao;
        }

        /// <summary>
        /// Get bank instance referring to id item
        /// </summary>
        /// <param name="ebanco">(internal value to select the bank)</param>
        /// <returns>class instance</returns>
        private IBanco GetBank(Enums.BancosEnum? ebanco = null) {
            try {
                // With no argument the wallet's bank is used; a null wallet throws here, the error
                // is logged, and null is returned.
                Enums.BancosEnum? operatorId = ebanco ?? _carteira.eBanco;
                switch (operatorId) {
                    case BancosEnum.BancoBrasil: return new Bank.BancoBrasil(_parametro);
                    case BancosEnum.Bradesco: return new Bank.BancoBradesco(_parametro);
                    case BancosEnum.Itau: return new Bank.BancoItau(_parametro);
                    case BancosEnum.Caixa: return new Bank.BancoCaixa(_parametro);
                    case BancosEnum.Santander: return new Bank.BancoSantander(_parametro);
                    case BancosEnum.Sicoob: return new Bank.BancoSicoob(_parametro);
                    case BancosEnum.Sicredi: return new Bank.BancoSicredi(_parametro);
                }
            } catch (Exception ex) {
                _logger.Error(ex);
            }
            return null;
        }

        /// <summary>
        /// Builds one receipt text; a null transaction gives an empty string. It also sets
        /// DataHoraMov to now on each call, so the two receipts can show slightly different
        /// movement times.
        /// </summary>
        private string GeraRelatorioImpressao(ProxyTransacoes transacao, string sviacomprovante = "") {
            var sb = new StringBuilder();
            if (transacao != null) {
                transacao.DataHoraMov = DateTime.Now;
                sb.AppendLine($"[{sviacomprovante.ToUpper()}]");
                // AppendLine of "\n" writes two line breaks, leaving a blank gap under the header.
                sb.AppendLine("\n");
                sb.AppendLine(transacao.OperadoraCompleta.ToUpper());
                sb.AppendLine($"DATA BANCO..: {transacao.DataHora:dd/MM/yyyy HH:mm:ss}");
                sb.AppendLine($"DATA MOV....: {transacao.DataHoraMov:dd/MM/yyyy HH:mm:ss}");
                sb.AppendLine($"VALOR.......: {transacao.ValorLiquido.FormatValue(2)}");
                if (!string.IsNullOrEmpty(transacao.NSU)) sb.AppendLine($"NSU.........: {transacao.NSU}");
                if (!string.IsNullOrEmpty(transacao.TransacaoId)) sb.AppendLine($"ID Transacao: {transacao.TransacaoId}");
                else if (!string.IsNullOrEmpty(transacao.IDTransacao)) sb.AppendLine($"ID Transacao: {transacao.IDTransacao}");
                if (!string.IsNullOrEmpty(transacao.Documento)) sb.AppendLine($"CPF/CNPJ....: {transacao.Documento.ToCNPJorCPF()}");
                if (!string.IsNullOrEmpty(transacao.Pagador)) sb.AppendLine($"NOME........: {transacao.Pagador}");
                // The description line appears only when InformacaoAdicional is set, and for
                // cancelled payments it prints a fixed cancellation text in its place.
                if (!string.IsNullOrEmpty(transacao.InformacaoAdicional)) sb.AppendLine($"DESCRICAO...: {(transacao.IsCancelado ? "CANCELAMENTO DE PAG. PIX" : transacao.InformacaoAdicional)}");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Fills only receipts that are still empty, so receipts generated earlier are kept; with
        /// reimpressao both get the "Reimpressao" header.
        /// </summary>
        private void GetImpressao(ref ProxyTransacoes transacao, bool reimpressao = false) {
            if (transacao != null && new[] { StatusEnum.Confirmado, StatusEnum.Cancelado }.Contains(transacao.eStatus)) {
                if (string.IsNullOrEmpty(transacao.ViaCliente)) transacao.ViaCliente = GeraRelatorioImpressao(transacao, reimpressao ? "Reimpressao" : "Via Cliente");
                if (string.IsNullOrEmpty(transacao.ViaEstabelecimento)) transacao.ViaEstabelecimento = GeraRelatorioImpressao(transacao, reimpressao ? "Reimpressao" : "Via Estabelecimento");
            }
        }

        /// <summary>
        /// Builds a dynamic Pix BR Code whose payload is the charge location, with the company name
        /// and city cleaned, upper-cased and passed to SubstringLenght with 25 and 15.
        /// </summary>
        private string GetQrCode(string payload) {
            return FenteDex.Library.Pay.Commons.BrCode.BrCode.Qr_DinamicoPix(
                "br.gov.bcb.pix",
                payload,
                "0000",
                FenteDex.Library.Pay.Commons.BrCode.Objects.Iso4217Currency.Brazil.Value.NumericCode,
                "BR",
                _parametro.Empresa.RazaoSocial.RemoveSpecialChars().ToUpper().SubstringLenght(25),
                _parametro.Empresa.Cidade.RemoveSpecialChars().ToUpper().SubstringLenght(15),
                "***");
        }

        /// <summary>
        /// Rebuilds a txid from an id given in another form so it can be looked up. At 34
        /// characters, everything from index 20 (14 characters) is kept. At 14 or 15 characters,
        /// the whole value is kept. Otherwise the first three characters are dropped and leading
        /// zeros trimmed. The result then goes through GetTxId_PadronizeToCreateOrder.
        /// </summary>
        private string GetTxId_PadronizeToCheck(int idPdv, string cnpj, string value) {
            if (string.IsNullOrEmpty(value)) return value;
            if (value.Length == 34) {
                value = GetTxId_PadronizeToCreateOrder(idPdv, cnpj, value.Substring(20, value.Length - 20));
            } else if (value.Length == 15 || value.Length == 14) {
                value = GetTxId_PadronizeToCreateOrder(idPdv, cnpj, value.Substring(0, value.Length));
            } else {
                value = GetTxId_PadronizeToCreateOrder(idPdv, cnpj, value.Substring(3).TrimStart('0'));
                if (value.Length == 33) value = value.Insert(3, "0");
            }
            return value;
        }

        /// <summary>
        /// Builds the prefix, then the value (a ddMMyyHHmmssfff timestamp when none is given), and
        /// fills the gap with zeros up to 35 characters. Example: IdPdv 5 with a 14-digit CNPJ
        /// gives "T005" plus the CNPJ (18) and a 15-character timestamp (33), so 2 zeros go between
        /// them. Without a CNPJ, the prefix is just "5", so 19 zeros are added.
        /// </summary>
        private string GetTxId_PadronizeToCreateOrder(int idPdv, string cnpj, string sValue = "") {
            StringBuilder txtId = new StringBuilder();
            if (string.IsNullOrEmpty(cnpj)) {
                // An IdPdv of 0 is replaced by 1 in both forms.
                txtId.Append(idPdv == 0 ? 1 : idPdv);
            } else {
                txtId.Append("T");
                txtId.Append((idPdv == 0 ? 1 : idPdv).ToString("000"));
                txtId.Append(cnpj.RemoveSpecialChars());
            }

            StringBuilder value = new StringBuilder();
            value.Append((string.IsNullOrEmpty(sValue) ? string.Format("{0:ddMMyyHHmmssfff}", DateTime.Now) : sValue));

            // If prefix and value together exceed 35 characters, the count is negative and new
            // string throws ArgumentOutOfRangeException.
            int valToComplete = 35 - (txtId.ToString().Length + value.ToString().Length);
            return $"{txtId}{new string('0', valToComplete)}{value}";
        }

        /// <summary>
        /// Normalises a bank timestamp to local time: null becomes DateTime.Now, and Unspecified
        /// kinds are returned as they are.
        /// </summary>
        private DateTime GetDateTimeExtract(DateTime? value) {
            if (value == null) {
                return DateTime.Now;
            }
            try {
                if (value.Value.Kind == DateTimeKind.Unspecified) return value.Value;
                // Values at least an hour away from the local clock are treated as UTC and
                // converted. Example: 15:00 UTC while the local clock reads 12:00 is 3 hours
                // apart, so it becomes 12:00 local. A Local-kind value makes ConvertTimeFromUtc
                // throw ArgumentException, which the catch turns back into the original value.
                if (Math.Abs((DateTime.Now - value.Value).TotalHours) >= 1) return TimeZoneInfo.ConvertTimeFromUtc(value.Value, TimeZoneInfo.Local);
                return value.Value;
            } catch (Exception ex) {
                _logger.Error(ex);
                return value.Value;
            }
        }

        #endregion Class Methods
    }
}
