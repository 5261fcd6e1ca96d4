/*
 * Connects a point-of-sale system to the Abastece 99 loyalty API over signed HTTPS POSTs. Each
 * public operation (heartbeat, product sync, discount-code validation, sale confirmation and
 * cancellation) builds a request model and passes it to SendIntegration. SendIntegration signs the
 * JSON body with the shared secret, a Unix timestamp and a random nonce, and sends the signature
 * in the Authorization header. All operations depend on the four connection settings checked by
 * IsValidado; when any is empty, no request is made and the boolean operations return false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using NLog;
using Newtonsoft.Json;
using FenteDex.ProgramaFidelidade.Proxy.Abastece99;
using FenteDex.BaseModels.DocumentosVendas.PosCard;
using FenteDex.Library.Converters;
using FenteDex.Library.Extensions;
using FenteDex.Library.Helpers;
using FenteDex.ProgramaFidelidade;
using System.Security.Cryptography;

namespace FenteDex.ProgramaFidelidadeHelpers.Abastece99.Consultas
{
    public class FidelidadeAbastece99 : IProgramaFidelidade
    {
        #region Properties

        /// <summary>
        /// Named after the concrete type's full name, so log entries from every operation can be
        /// filtered by this integration.
        /// </summary>
        private readonly Logger Logger;

        /// <summary>
        /// Recomputed on every read as Unix seconds in UTC, so each request and each signature gets
        /// the current second rather than a cached value.
        /// </summary>
        private long TimeStamp => new DateTimeOffset(DateTime.Now.ToUniversalTime()).ToUnixTimeSeconds();
        private string Key { get; set; }
        private string Secret { get; set; }
        private string Url { get; set; }
        private string IdEmpresa { get; set; }

        #endregion

        #region IProgramaFidelidade

        public enum_ProgramaFidelidade Id => enum_ProgramaFidelidade.Abastece99;

        /// <summary>
        /// Gates every call in SendIntegration; a null or empty Key, Secret, Url or IdEmpresa makes
        /// the integration count as unconfigured.
        /// </summary>
        public bool IsValidado
        {
            get
            {
                if (string.IsNullOrEmpty(Key) ||
                    string.IsNullOrEmpty(Secret) ||
                    string.IsNullOrEmpty(Url) ||
                    string.IsNullOrEmpty(IdEmpresa))
                    return false;

                return true;
            }
        }

        public string Nome => "Abastece 99";

        #endregion

        /// <summary>
        /// Only IdEmpresa is normalized here; the other three settings are stored exactly as given.
        /// </summary>
        public FidelidadeAbastece99(string key, string secret, string url, string idEmpresa)
        {
            Key = key;
            Secret = secret;
            Url = url;
            IdEmpresa = idEmpresa.RemoveSpecialChars();
            Logger = LogManager.GetLogger(this.GetType().FullName);
        }

        /// <summary>
        /// Returns true only when the API produced a non-null response; any thrown error is logged
        /// and rethrown with a Portuguese message wrapping the full exception text.
        /// </summary>
        public bool Cancela(string idAuth, string documento)
        {
            try
            {
                // An empty authorization id returns false before any request is built, so nothing
                // is sent.
                if (string.IsNullOrEmpty(idAuth)) return false;

                CancelarVenda values = new CancelarVenda
                {
                    requestId = Guid.NewGuid().ToString(),
                    orderId = idAuth,
                    orderTime = TimeStamp,
                    receipt = documento
                };

                var retorno = SendIntegration<Return_Root>("/open/rms/order/cancel", values);

                if (retorno != null)
                    Logger.Info($"*** Cancelamento ***\n\nREQ :{JsonConvert.SerializeObject(values, Formatting.Indented)}\nRESP:{JsonConvert.SerializeObject(retorno, Formatting.Indented)}");

                return retorno != null;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw new Exception($"Ocorreu um erro ao setar o cancelamento.\n{ex.FullMessageException()}");
            }
        }

        /// <summary>
        /// Sends only the station id and reports reachability as a non-null response.
        /// </summary>
        public bool CheckCnn()
        {
            try
            {
                CheckConnection values = new CheckConnection { gasStationID = IdEmpresa };

                var retorno = SendIntegration<Return_Root>("/open/rms/heartbeat", values);

                if (retorno != null)
                    Logger.Info($"*** HeartBeat (CHECK CNN) ***\n\nREQ :{JsonConvert.SerializeObject(values, Formatting.Indented)}\nRESP:{JsonConvert.SerializeObject(retorno, Formatting.Indented)}");

                return retorno != null;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw new Exception($"Ocorreu um erro ao checar conexão.\n{ex.FullMessageException()}");
            }
        }

        /// <summary>
        /// Pushes the station's product catalogue with prices and active flags; a null list
        /// produces a null products field instead of failing.
        /// </summary>
        public bool Sincroniza(List<ProdutosAD> produtos)
        {
            try
            {
                Sincronizar values = new Sincronizar
                {
                    gasStationID = IdEmpresa.RemoveSpecialChars(),
                    timestamp = TimeStamp,
                    requestId = DateTime.Now.ToString("ddMMyyyyHHmmss"),
                    products = produtos?.Select(a => new Sincronizar_Produtos
                    {
                        anp = a.ProdutoANP,
                        barcode = a.ProdutoBarCode,
                        ncm = a.ProdutoNCM,
                        productCode = a.ProdutoCodigo,
                        productDescription = a.ProdutoNome,
                        productType = IdentificaModalidade(a.ProdutoANP, a.ProdutoNome),
                        fuel = a.IsCombustivel,
                        status = a.IsAtivo ? "ATIVO" : "INATIVO",
                        price = a.ValorUnitario
                    }).ToList()
                };

                var retorno = SendIntegration<Return_Root>("/open/rms/productSync", values);

                if (retorno != null)
                    Logger.Info($"*** Sincronização Preços ***\n\nREQ :{JsonConvert.SerializeObject(values, Formatting.Indented)}\nRESP:{JsonConvert.SerializeObject(retorno, Formatting.Indented)}");

                return retorno != null;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw new Exception($"Ocorreu um erro ao setar o sincronizamento dos produtos.\n{ex.FullMessageException()}");
            }
        }

        /// <summary>
        /// Redeems a customer discount code against the current items and returns one discount line
        /// per item the API discounted; it returns null when the API gives no response or no item
        /// list.
        /// </summary>
        public List<ProdutosAD> ValidaCodigo(string codigoValidacao, List<ProdutosAD> produtos)
        {
            Return_Root retornoNF;
            try
            {
                // Items carrying AuthId values from an earlier validation are grouped so each
                // distinct prior authorization is cancelled once before the new code is validated.
                var cancelar = produtos.Where(a => !string.IsNullOrEmpty(a.AuthId)).GroupBy(a => a.AuthId);
                if (cancelar.Any())
                {
                    foreach (var cancela in cancelar)
                    {
                        // AuthId is expected as "ProgramName;orderId", the same shape this method
                        // writes below; entries without a separator are skipped.
                        string[] partes = cancela.Key.Split(';');
                        if (partes.Length > 1)
                        {
                            // Cancels only authorizations whose prefix matches this program's enum
                            // name, leaving entries created by other loyalty programs untouched.
                            if (partes[0] == Id.ToString())
                                Console.Write(Cancela(partes[1], string.Empty));
                        }
                    }
                }

                Validacao values = new Validacao
                {
                    orderTime = TimeStamp,
                    requestId = Guid.NewGuid().ToString(),
                    discountCode = codigoValidacao.ToUpper(),
                    gasStationID = IdEmpresa.RemoveSpecialChars(),
                    attendantName = produtos.Max(a => a.funcionarioNome),
                    gasStationOrderId = DateTime.Now.ToString("ddMMyyyyHHmmss"),
                    totalOrderAmount = produtos.Sum(a => a.ValorTotal),
                    orderItemList = produtos?.Select(a => new Validacao_OrderItem
                    {
                        productCode = a.ProdutoCodigo,
                        quantity = a.Qtde,
                        unitPrice = a.ValorUnitario,
                        totalAmount = a.ValorTotal
                    }).ToList()
                };

                retornoNF = SendIntegration<Return_Root>("/open/rms/validateCode", values);

                if (retornoNF != null)
                    Logger.Info($"*** Valida Codigo ***\n\nREQ :{JsonConvert.SerializeObject(values, Formatting.Indented)}\nRESP:{JsonConvert.SerializeObject(retornoNF, Formatting.Indented)}");

                // Each returned item is mapped back to the caller's product name by product code;
                // codes not found in the input get an empty name.
                return retornoNF?.data?.orderItems?.Select(a => new ProdutosAD
                {
                    AuthId = $"{Id};{retornoNF?.data?.orderId}",
                    ProdutoCodigo = a.productCode,
                    ProdutoNome = produtos?.FirstOrDefault(b => b.ProdutoCodigo == a.productCode)?.ProdutoNome ?? string.Empty,
                    ValorAD = a.discountAmount.Value * -1,
                    DocumentoFinanceiroNome = FormaPgtoApi(string.Empty),
                    DocumentoFinanceiroId = FormaPgto(string.Empty)
                }).ToList();
            }
            catch (WebException ex)
            {
                // HTTP error responses are read from the body so the API's own error text reaches
                // the log and the rethrown message.
                var retorno = new StreamReader(ex.Response.GetResponseStream()).ReadToEnd();

                Logger.Error(retorno);
                throw new Exception($"Ocorreu um erro ao validar codigo.\n{retorno}");
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw new Exception($"Ocorreu um erro ao validar codigo.\n{ex.FullMessageException()}");
            }
        }

        /// <summary>
        /// Confirms an order previously authorized by ValidaCodigo, using the orderId portion of
        /// its AuthId.
        /// </summary>
        public bool Venda(string idAuth, bool isOffline, string documento, List<Pagamentos> payments)
        {
            try
            {
                List<PosVenda_Payment> paymentsRetorno = payments.Select(a => new PosVenda_Payment
                {
                    type = FormaPgtoApi(a.tipo),
                    amount = a.valor
                }).ToList();

                PosVenda values = new PosVenda
                {
                    requestId = Guid.NewGuid().ToString(),
                    orderId = idAuth,
                    orderTime = TimeStamp,
                    receipt = isOffline ? null : documento,
                    paymentMethod = payments?.Select(a => new PosVenda_Payment
                    {
                        type = a.tipo,
                        amount = a.valor
                    }).ToList()
                };

                var retorno = SendIntegration<Return_Root>("/open/rms/order/confirm", values);

                if (retorno != null)
                    Logger.Info($"*** Vendas (CONFIRMAÇÃO) ***\n\n REQ :{JsonConvert.SerializeObject(values, Formatting.Indented)}\nRESP:{JsonConvert.SerializeObject(retorno, Formatting.Indented)}");

                return retorno != null;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw new Exception($"Ocorreu um erro ao setar a venda.\n{ex.FullMessageException()}");
            }
        }

        /// <summary>
        /// Maps an internal payment code, written as "TYPE" or "TYPE;SUBTYPE", to the API's payment
        /// names, for example "TEF;CC" to credit card and "CT;XX" to debit card.
        /// </summary>
        private string FormaPgtoApi(string itemFp)
        {
            string[] partes = itemFp.Split(';');

            if (partes[0] == "CHQ") return "Cheque";
            if (partes[0] == "PIX") return "Pix";

            if (new string[] { "CT", "TEF" }.Contains(partes[0]))
            {
                // For CT and TEF, both CC and CF map to credit card and any other subtype falls
                // through to debit.
                if (partes[1] == "CC")
                    return "Cartão de crédito";

                if (partes[1] == "CF")
                    return "Cartão de crédito";

                return "Cartão de débito";
            }

            if (partes[0] == "DH") return "Dinheiro";

            return "Todos";
        }

        /// <summary>
        /// Maps API payment names back to internal document codes, and "%" stands for any name not
        /// listed.
        /// </summary>
        private string FormaPgto(string itemFp)
        {
            switch (itemFp)
            {
                case "CREDITO": return "PRE";
                case "DINHEIRO": return "DH";
                default: return "%";
            }
        }

        /// <summary>
        /// Builds the per-request nonce from 62 alphanumeric characters, drawing four cryptographic
        /// random bytes per character and reducing them modulo the alphabet size.
        /// </summary>
        private string GenerateNonceStr(int length)
        {
            var retorno = String.Empty;
            var chars = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";
            int charAmount = chars.Length;
            using (var rng = RandomNumberGenerator.Create())
            {
                byte[] buffer = new byte[4];
                for (int i = length; i > 0; i--)
                {
                    rng.GetBytes(buffer);
                    int v = (int)(BitConverter.ToUInt32(buffer, 0) % (uint)charAmount);
                    retorno += chars[v];
                }
            }
            return retorno;
        }

        /// <summary>
        /// Hashes method, path, timestamp, nonce, body and secret, joined by newlines with a
        /// trailing newline, using SHA-256. It returns the 64-character hex digest in uppercase, so
        /// any change in field order or separators changes every signature.
        /// </summary>
        private string GenerateSignature(string Secret, string timeStamp, string nonceStr, string method, string path, string body)
        {
            using (SHA256 sha256 = SHA256.Create())
            {
                StringBuilder Sb = new StringBuilder();
                var base_str = method + "\n" + path + "\n" + timeStamp + "\n" + nonceStr + "\n" + body + "\n" + Secret + "\n";
                byte[] base_bytes = Encoding.UTF8.GetBytes(base_str);

                foreach (byte b in sha256.ComputeHash(base_bytes))
                    Sb.Append(b.ToString("x2"));

                return Sb.ToString().ToUpper();
            }
        }

        /// <summary>
        /// Ordering matters: ARLA and GNV are recognized by product name before any ANP lookup, so
        /// a name containing "ARLA" wins even when the code is listed.
        /// </summary>
        private string IdentificaModalidade(string idAnp, string produtoNome)
        {
            var modalidades = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("810101001,420301003,420301005", "ETANOL"),
                new KeyValuePair<string, string>("810101002,810101005", "ETANOL_ADITIVADO"),
                new KeyValuePair<string, string>("320102001,320102003", "GASOLINA"),
                new KeyValuePair<string, string>("320102002,320102005", "GASOLINA_ADITIVADA"),
                new KeyValuePair<string, string>("420101001", "DIESEL"),
                new KeyValuePair<string, string>("420101002", "DIESEL_ADITIVADO"),
                new KeyValuePair<string, string>("420102003,420102004,420102005,420103001,420103002,420103003,420106002,820101012,820101013,820101015,820101035,820101003", "DIESEL_S500_ADITIVADO"),
                new KeyValuePair<string, string>("420105001,420106001,820101025,820101030,820101033,820101034", "DIESEL_S10_ADITIVADO"),
                new KeyValuePair<string, string>("320301001", "GASOLINA_PODIUM"),
                new KeyValuePair<string, string>("320102003,320102005", "GASOLINA_PREMIUM"),
                new KeyValuePair<string, string>("410101001,410101002,410102001,410102002,410103001", "QUEROSENE"),
                new KeyValuePair<string, string>("620505001", "GASOLINA_TROCA_OLEO")
            };

            if (produtoNome.ToUpper().Contains("ARLA")) return "ARLA32";
            if (produtoNome.ToUpper().Contains("GNV")) return "GNV";

            // Uses substring search on each comma-joined list, and the first entry containing the
            // code wins, so a code appearing in two entries resolves to the earlier one.
            var acha = modalidades.FirstOrDefault(a => a.Key.Contains(idAnp));

            // Without the empty check, an empty ANP code would match the first entry, because
            // every string contains the empty string; the check sends such products to "OUTRO"
            // instead.
            if (!string.IsNullOrEmpty(idAnp) && !string.IsNullOrEmpty(acha.Value))
                return acha.Value;

            return "OUTRO";
        }

        /// <summary>
        /// Here "method" is the API path appended to Url. It returns default(T) without any network
        /// call when the integration is unconfigured.
        /// </summary>
        private T SendIntegration<T>(string method, object values)
        {
            if (!IsValidado)
                return default(T);

            // The signature covers this exact serialization of the body, so the timestamp and
            // nonce read next must be the same values placed in the header.
            var values_json = Json.SerializeJson(values, true);

            var timestamp = TimeStamp.ToString();

            var nonceStr = GenerateNonceStr(32);

            var signature = GenerateSignature(Secret, timestamp, nonceStr, "POST", method, values_json);

            var requestJson = new RequestJson
            {
                api_key = Key,
                nonce_string = nonceStr,
                signature = signature,
                timestamp = timestamp
            };

            return RestHelper.DoRequest<T>
                (
                    Library.Enumerations.VerbsEnum.POST,
                    Url,
                    method,
                    values,
                    string.Empty,
                    null,
                    new KeyValuePair<string, string>("Authorization", "DIDI-AUTH-SHA256|" + requestJson.SerializeJson(true))
                );
        }
    }
}
