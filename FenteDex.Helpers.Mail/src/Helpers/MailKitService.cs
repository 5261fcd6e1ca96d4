/*
 * Sends mail through MailKit, using either a stored password or OAuth2 access tokens from Google
 * or Microsoft, and drives the OAuth2 consent and code exchange. SendMail picks a branch by
 * TipoServidorEmail. The classic branch goes straight to SendMailSmtp. The Gmail and Outlook
 * branches first turn the stored EmailJsonKey (compressed Base64 or plain JSON) into a refresh
 * token, trade it for a fresh access token over the shared HttpClient, and then authenticate SMTP
 * with that token. Those branches return the renewed token JSON, with the old refresh token
 * carried over when the provider omits it. A setup flow calls GenerateAuthorizationUrl, then
 * GetTokenAfterAuthorization with the code the provider sends back, which returns the provider's
 * raw token JSON.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using MailKit.Net.Smtp;
using MailKit.Security;
using MimeKit;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using FenteDex.BaseModels.CentralMensagens.Enums;
using FenteDex.BaseModels.Sistema.Proxy;

namespace FenteDex.Helpers.Mail.Helpers
{
    public class MailKitService
    {
        /// <summary>
        /// One HttpClient is shared by every instance and every token request. It is created once,
        /// in the static constructor.
        /// </summary>
        private static readonly HttpClient _httpClient;

        static MailKitService()
        {
            _httpClient = new HttpClient();
            // SecurityProtocol is a static, process-wide setting, so this reaches beyond this
            // class. It runs once, the first time the type is used.
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
        }

        /// <summary>
        /// Método Síncrono Wrapper para código legado
        /// </summary>
        public string SendMail(EnviarEmail modelo)
        {
            // Declared outside the branches so both OAuth branches can use it. Item1 is the
            // renewed token JSON and Item2 is the access token.
            Tuple<string, string> tokens = null;

            try
            {
                // Classic servers authenticate with login and password. No token JSON exists, so
                // the method returns an empty string.
                if (modelo.TipoServidorEmail == TipoServidorEmail.Classico)
                {
                    SendMailSmtp(modelo, null);
                    return string.Empty;
                }
                else if (modelo.TipoServidorEmail == TipoServidorEmail.GMail)
                {
                    // GetResult rethrows the exception from RefreshGoogleToken itself rather than
                    // an AggregateException, so its message reaches the outer catch intact.
                    System.Diagnostics.Trace.WriteLine($"[MAILKIT] Iniciando envio Gmail OAuth2 para: {modelo.Remetente}");

                    // Força execução síncrona na thread atual esperando o resultado
                    // Isso evita deadlocks de UI que acontecem com .Wait()
                    tokens = Task.Run(() => RefreshGoogleToken(modelo)).GetAwaiter().GetResult();

                    // RefreshGoogleToken throws instead of returning an empty access token, so any
                    // result that reaches here carries one. The check only keeps SendMailSmtp from
                    // running without it.
                    if (!string.IsNullOrEmpty(tokens.Item2))
                    {
                        // Passing a host override makes SendMailSmtp use port 587 with STARTTLS
                        // and OAuth2 login, ignoring modelo.Smtp and SmtpPorta.
                        SendMailSmtp(modelo, tokens.Item2, "smtp.gmail.com");
                    }

                    // Retorna o JSON com o refresh_token preservado para o chamador.
                    string jsonRetorno = tokens.Item1;
                    if (!string.IsNullOrEmpty(jsonRetorno))
                    {
                        try
                        {
                            // This check is for tracing only. Parse errors are swallowed, and the
                            // JSON is returned whatever the check finds.
                            var jObj = JObject.Parse(jsonRetorno);
                            if (!jObj.ContainsKey("refresh_token") || string.IsNullOrEmpty(jObj["refresh_token"]?.ToString()))
                            {
                                System.Diagnostics.Trace.WriteLine("[MAILKIT AVISO] JSON retornado NÃO contém refresh_token! Verifique o método RefreshGoogleToken.");
                            }
                            else
                            {
                                System.Diagnostics.Trace.WriteLine("[MAILKIT] ✓ JSON retornado contém refresh_token preservado");
                            }
                        }
                        catch { }
                    }

                    // The returned JSON is the provider response plus refresh_token and
                    // token_renewed_at.
                    return jsonRetorno;
                }
                else if (modelo.TipoServidorEmail == TipoServidorEmail.Outlook)
                {
                    System.Diagnostics.Trace.WriteLine($"[MAILKIT] Iniciando envio Outlook OAuth2 para: {modelo.Remetente}");

                    // Uses the same blocking pattern as the Gmail branch, so any exception from
                    // the refresh surfaces unwrapped.
                    tokens = Task.Run(() => RefreshOutlookToken(modelo)).GetAwaiter().GetResult();

                    if (!string.IsNullOrEmpty(tokens.Item2))
                    {
                        SendMailSmtp(modelo, tokens.Item2, "smtp.office365.com");
                    }
                    // Unlike the Gmail branch, the returned JSON is not checked for refresh_token
                    // before it goes back.
                    return tokens.Item1;
                }
                else
                {
                    throw new Exception($"Tipo de servidor '{modelo.TipoServidorEmail}' não suportado.");
                }
            }
            catch (Exception ex)
            {
                // Every failure from any branch lands here. It is traced, then rethrown with the
                // MailKit prefix and the original kept as InnerException.
                System.Diagnostics.Trace.WriteLine("[MAILKIT ERRO FATAL] " + ex.Message);
                throw new Exception($"Falha no envio (MailKit): {ex.Message}", ex);
            }
        }

        /// <summary>
        /// Gera a URL de autenticação baseada no tipo de servidor do email
        /// </summary>
        public string GenerateAuthorizationUrl(EnviarEmail modelo, string redirectUri)
        {
            // access_type=offline with prompt=consent asks Google to show consent again and to
            // issue a refresh token, which the refresh path later needs.
            if (modelo.TipoServidorEmail == TipoServidorEmail.GMail)
            {
                var scope = "https://mail.google.com/";
                return
                    $"https://accounts.google.com/o/oauth2/v2/auth?" +
                    $"scope={scope}" +
                    $"&access_type=offline" +
                    $"&prompt=consent" +
                    $"&include_granted_scopes=true" +
                    $"&response_type=code" +
                    $"&state=state_parameter_passthrough_value" +
                    $"&redirect_uri={redirectUri}" +
                    $"&client_id={modelo.ClientId}";
            }
            else if (modelo.TipoServidorEmail == TipoServidorEmail.Outlook)
            {
                // offline_access is the scope that makes Microsoft issue a refresh token, and
                // SMTP.Send grants SMTP submission.
                var scope = "https://outlook.office.com/SMTP.Send offline_access";
                return
                    $"https://login.microsoftonline.com/common/oauth2/v2.0/authorize?client_id={modelo.ClientId}" +
                    $"&response_type=code" +
                    $"&redirect_uri={redirectUri}" +
                    $"&response_mode=query" +
                    $"&scope={scope}" +
                    $"&prompt=consent" +
                    $"&state=12345";
            }

            // Any other server type, Classico included, gets an empty string rather than an
            // exception.
            return string.Empty;
        }

        /// <summary>
        /// Troca o código de autorização pelo token de acesso (SÍNCRONO WRAPPER)
        /// </summary>
        public string GetTokenAfterAuthorization(string authorizationCode, string redirectUri, EnviarEmail modelo)
        {
            // Assinatura síncrona; o bloqueio é feito com .GetAwaiter().GetResult() que é preferível a .Wait() em UI.

            if (string.IsNullOrEmpty(authorizationCode))
                throw new ArgumentNullException("authorizationCode", "Código de Autorização obrigatório.");

            if (string.IsNullOrEmpty(redirectUri))
                throw new ArgumentNullException("redirectUri", "Redirect URI obrigatória.");

            // Runs the exchange on the thread pool and blocks until it finishes. An HTTP error
            // arrives as the exception thrown by ExchangeCodeInternalAsync, unwrapped.
            return Task.Run(() => ExchangeCodeInternalAsync(authorizationCode, redirectUri, modelo))
                       .GetAwaiter()
                       .GetResult();
        }

        public int GetStatusGmailOAuthAuthFlowState()
        {
            // Returns the constant 1 and reads no state.
            return 1;
        }

        // ==========================================
        //  MENORES IMPLEMENTAÇÕES ASSÍNCRONAS
        // ==========================================

        private string DecompressString(string compressedText)
        {
            // PRIORIDADE 1: GZipStream com prefixo de tamanho
            try
            {
                // The first attempt expects one Base64 string holding a 4-byte length prefix (read
                // with BitConverter, so in machine byte order), followed by GZip data.
                byte[] gzipBuffer = Convert.FromBase64String(compressedText);

                using (var memoryStream = new MemoryStream())
                {
                    // The prefix sizes the output buffer. For example, a prefix of 120 allocates
                    // 120 bytes, and the decompressor is asked for exactly that many.
                    int dataLength = BitConverter.ToInt32(gzipBuffer, 0);
                    // Copies everything after the prefix, so once the stream is rewound the GZip
                    // data starts at position 0.
                    memoryStream.Write(gzipBuffer, 4, gzipBuffer.Length - 4);

                    var buffer = new byte[dataLength];
                    memoryStream.Position = 0;

                    using (var gzipStreamObj = new System.IO.Compression.GZipStream(memoryStream, System.IO.Compression.CompressionMode.Decompress))
                    {
                        gzipStreamObj.Read(buffer, 0, buffer.Length);
                    }

                    return Encoding.UTF8.GetString(buffer);
                }
            }
            catch
            {
                // PRIORIDADE 2: GZip simples (fallback para compatibilidade)
                try
                {
                    // Reached when the first attempt throws, for example on a negative length
                    // prefix or when the GZip header is not at offset 4. This attempt reads the
                    // whole decoded payload as GZip to its end.
                    using (var inMs = new MemoryStream(Convert.FromBase64String(compressedText)))
                    using (var outMs = new MemoryStream())
                    {
                        using (var gz = new System.IO.Compression.GZipStream(inMs, System.IO.Compression.CompressionMode.Decompress))
                            gz.CopyTo(outMs);
                        return Encoding.UTF8.GetString(outMs.ToArray());
                    }
                }
                catch
                {
                    // If neither form decodes, the input comes back unchanged. The refresh methods
                    // handle this by requiring the result to start with { or [.
                    return compressedText;
                }
            }
        }

        private async Task<string> ExchangeCodeInternalAsync(string code, string redirectUri, EnviarEmail modelo)
        {
            // Any server type other than GMail, Classico included, is sent to the Microsoft
            // endpoint.
            var url = (modelo.TipoServidorEmail == TipoServidorEmail.GMail)
                ? "https://oauth2.googleapis.com/token"
                : "https://login.microsoftonline.com/common/oauth2/v2.0/token";

            // This is the standard authorization-code grant. redirect_uri must match the one used
            // to build the consent URL, or the provider rejects the code.
            var content = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "client_id", modelo.ClientId },
                { "client_secret", modelo.ClientSecret },
                { "code", code },
                { "grant_type", "authorization_code" },
                { "redirect_uri", redirectUri }
            });

            var response = await _httpClient.PostAsync(url, content);
            var jsonResponse = await response.Content.ReadAsStringAsync();

            // An error response throws with the provider's body. A success returns the raw JSON
            // untouched, tokens included.
            if (!response.IsSuccessStatusCode)
                throw new Exception("Erro na troca de Token: " + jsonResponse);

            return jsonResponse;
        }


        /// <summary>
        /// Extrai o Access Token de qualquer formato (JSON completo ou string pura)
        /// </summary>
        private string ExtractAccessTokenFromJson(string jsonOrToken)
        {
            // Accepts both snake_case and camelCase keys, which FindToken matches
            // case-insensitively.
            return ExtractTokenFromJson(jsonOrToken, new[] { "access_token", "accessToken" });
        }

        /// <summary>
        /// Extrai o Refresh Token agressivamente de qualquer formato
        /// </summary>
        private string ExtractRefreshTokenFromJson(string jsonOrToken)
        {
            return ExtractTokenFromJson(jsonOrToken, new[] { "refresh_token", "refreshToken" });
        }

        private string ExtractTokenFromJson(string jsonOrToken, string[] tokenNames)
        {
            // Null, empty or whitespace input yields null, which the refresh methods treat as a
            // missing refresh token.
            if (string.IsNullOrWhiteSpace(jsonOrToken))
                return null;

            // Trimming first keeps leading spaces from hiding a brace. Text that does not start
            // with { or [ is taken as the token itself, so "abc" comes back as "abc".
            jsonOrToken = jsonOrToken.Trim();

            // Se começa com { ou [, é JSON (ou pode ser JSON inválido gravado por engano)
            if (!jsonOrToken.StartsWith("{") && !jsonOrToken.StartsWith("["))
                return jsonOrToken; // String pura (token em si)

            try
            {
                // Malformed JSON is returned whole rather than throwing, so a refresh method would
                // send that text as the token.
                var root = JToken.Parse(jsonOrToken);
                return FindToken(root, tokenNames);
            }
            catch
            {
                // Se o parse do JSON falhar, devolve o texto como está
                return jsonOrToken;
            }
        }

        /// <summary>
        /// A depth-first search that returns the first non-blank match. Each property is tested by
        /// name, then its value is searched, then a string value that looks like JSON is parsed and
        /// searched.
        /// </summary>
        private string FindToken(JToken token, string[] tokenNames)
        {
            if (token == null) return null;

            if (token is JObject obj)
            {
                foreach (var prop in obj.Properties())
                {
                    foreach (var name in tokenNames)
                    {
                        // A matching name with a blank value does not stop the search. The loop
                        // moves on to nested content and later properties.
                        if (string.Equals(prop.Name, name, StringComparison.OrdinalIgnoreCase))
                        {
                            var actualValue = prop.Value?.ToString();
                            if (!string.IsNullOrWhiteSpace(actualValue))
                                return actualValue;
                        }
                    }

                    // For example, with {"data":"{\"refresh_token\":\"abc\"}"} the name test fails
                    // on data and this recursion on the string value returns null. The nested
                    // parse below then finds abc.
                    var result = FindToken(prop.Value, tokenNames);
                    if (!string.IsNullOrWhiteSpace(result))
                        return result;
                    
                    // Tenta "desescapar" strings JSON que estão guardadas como string
                    if (prop.Value is JValue val && val.Type == JTokenType.String)
                    {
                        var valStr = val.Value as string;
                        if (!string.IsNullOrWhiteSpace(valStr) && (valStr.TrimStart().StartsWith("{") || valStr.TrimStart().StartsWith("[")))
                        {
                            try
                            {
                                // A parse error in an embedded string is ignored, and the scan
                                // continues with the next property.
                                var nested = JToken.Parse(valStr);
                                var resultNested = FindToken(nested, tokenNames);
                                if (!string.IsNullOrWhiteSpace(resultNested)) return resultNested;
                            } catch { }
                        }
                    }
                }
            }
            else if (token is JArray arr)
            {
                // Array elements are searched in order, and the first hit wins.
                foreach (var item in arr)
                {
                    var result = FindToken(item, tokenNames);
                    if (!string.IsNullOrWhiteSpace(result))
                        return result;
                }
            }

            // Scalars, and objects or arrays with no match, yield null.
            return null;
        }

        /// <summary>
        /// Returns the renewed token JSON as Item1 and the new access token as Item2, and throws a
        /// descriptive exception on each failure.
        /// </summary>
        private async Task<Tuple<string, string>> RefreshGoogleToken(EnviarEmail modelo)
        {
            // EmailJsonKey may hold GZip-compressed Base64, recognized by a fixed prefix, or plain
            // JSON. Anything else is rejected below.
            var compressedData = modelo.EmailJsonKey;
            string jsonTokens;
            string refreshToken;

            if (string.IsNullOrEmpty(compressedData))
                throw new Exception("EmailJsonKey está vazio. Configure o OAuth2 primeiro.");

            // Aceita o conteúdo comprimido (GZIP Base64) ou JSON em texto puro
            if (compressedData.StartsWith("H4sIA"))
            {
                // É GZIP Base64 - Descomprime com múltiplos métodos de fallback
                try
                {
                    // The result must start with { or [, because DecompressString returns its
                    // input unchanged when it cannot decompress it.
                    jsonTokens = DecompressString(compressedData);
                    
                    // Verifica se a descompressão retornou JSON válido
                    if (string.IsNullOrWhiteSpace(jsonTokens) || 
                        (!jsonTokens.TrimStart().StartsWith("{") && !jsonTokens.TrimStart().StartsWith("[")))
                    {
                        throw new Exception($"Descompressão resultou em conteúdo inválido. Preview: {(jsonTokens != null ? jsonTokens.Substring(0, Math.Min(50, jsonTokens.Length)) : "null")}");
                    }
                }
                catch (Exception decompressEx)
                {
                    // This catch also wraps the invalid-content exception thrown just above, so
                    // both cases share the decompression message.
                    throw new Exception($"Falha ao descomprimir EmailJsonKey (pode estar corrompido): {decompressEx.Message}");
                }
            }
            else if (compressedData.TrimStart().StartsWith("{") || compressedData.TrimStart().StartsWith("["))
            {
                // JÁ é JSON válido (texto puro)
                jsonTokens = compressedData;
            }
            else
            {
                // Não é nem JSON nem GZIP reconhecido
                throw new Exception($"EmailJsonKey não é JSON nem está comprimido. Preview: {compressedData.Substring(0, Math.Min(50, compressedData.Length))}");
            }

            // Extrai o refresh token do JSON
            try
            {
                // ExtractRefreshTokenFromJson swallows its own parse errors and returns malformed
                // JSON as text, so this catch is not where bad JSON is reported.
                refreshToken = ExtractRefreshTokenFromJson(jsonTokens);
            }
            catch (Exception jsonEx)
            {
                throw new Exception($"Erro ao parsear JSON do token (verifique formato): {jsonEx.Message}. JSON: {(jsonTokens != null ? jsonTokens.Substring(0, Math.Min(200, jsonTokens.Length)) : "null")}");
            }

            // Null or empty means no token key with a non-blank value was found anywhere in the
            // JSON.
            if (string.IsNullOrEmpty(refreshToken))
                throw new Exception($"Refresh Token não encontrado no JSON. Isso indica que a conta Gmail precisa ser reautorizada. Acesse a configuração de e-mail e refaça o fluxo OAuth2. JSON recebido: {(jsonTokens != null ? jsonTokens.Substring(0, Math.Min(300, jsonTokens.Length)) : "null")}");

            var formValues = new Dictionary<string, string>
            {
                { "client_id", modelo.ClientId },
                { "client_secret", modelo.ClientSecret },
                { "refresh_token", refreshToken },
                { "grant_type", "refresh_token" }
            };

            System.Diagnostics.Trace.WriteLine($"[MAILKIT] Refresh Token Length: {refreshToken.Length} | ClientId: {modelo.ClientId}");
            
            var content = new FormUrlEncodedContent(formValues);
            // Runs the standard refresh_token grant against Google's token endpoint.
            HttpResponseMessage response = await _httpClient.PostAsync("https://oauth2.googleapis.com/token", content);
            var responseString = await response.Content.ReadAsStringAsync();
            
            System.Diagnostics.Trace.WriteLine($"[MAILKIT] Google Response: {response.StatusCode} | Body Length: {responseString.Length}");

            if (!response.IsSuccessStatusCode)
            {
                // invalid_grant is the OAuth2 error code for a refresh token the provider no
                // longer accepts. Other failures get the generic message with the status code.
                if (responseString.Contains("invalid_grant"))
                {
                    throw new Exception($"Google rejeitou o Refresh Token (revogado ou expirado após 6 meses inativo). Solução: Refaça o cadastro OAuth2 da conta no sistema. Detalhes: {responseString}");
                }
                
                throw new Exception($"Google Refresh Falhou [{response.StatusCode}]: {responseString}");
            }

            // The success body must be a JSON object. JObject.Parse throws otherwise, and that
            // error surfaces through SendMail.
            var jObj = JObject.Parse(responseString);
            var accessToken = jObj["access_token"]?.ToString();
            
            if (string.IsNullOrEmpty(accessToken))
                throw new Exception($"Google não retornou Access Token na resposta. Body: {responseString}");

            // An access token under 50 characters is rejected before any SMTP attempt is made.
            if (accessToken.Length < 50)
                throw new Exception($"Access Token suspeito (muito curto): tamanho={accessToken.Length}.");

            // Caso o refresh_token não tenha vindo na resposta, reaproveita o original
            if (!jObj.ContainsKey("refresh_token"))
            {
                // Google's refresh response normally omits refresh_token, so the old one is copied
                // in. Without it, the returned JSON could not be refreshed again.
                jObj["refresh_token"] = refreshToken;
                System.Diagnostics.Trace.WriteLine($"[MAILKIT] Refresh Token preservado no JSON de resposta");
            }

            // Adiciona timestamp da renovação
            jObj["token_renewed_at"] = DateTime.UtcNow.ToString("o");

            // Retorna JSON LIMPO (sem compressão) + Access Token separado
            string jsonParaRetorno = jObj.ToString(Newtonsoft.Json.Formatting.None);
            
            System.Diagnostics.Trace.WriteLine($"[MAILKIT] Access Token OK: Length={accessToken.Length} | Refresh Token preservado: {jObj.ContainsKey("refresh_token")}");
            
            // Item1 is compact JSON and never compressed, even when the stored key arrived
            // compressed.
            return new Tuple<string, string>(jsonParaRetorno, accessToken);
        }

        /// <summary>
        /// Follows RefreshGoogleToken step for step. The differences are the Microsoft endpoint,
        /// the scope sent with the refresh, and no minimum access-token length.
        /// </summary>
        private async Task<Tuple<string, string>> RefreshOutlookToken(EnviarEmail modelo)
        {
            var compressedData = modelo.EmailJsonKey;
            string jsonTokens;
            string refreshToken;

            if (string.IsNullOrEmpty(compressedData))
                throw new Exception("EmailJsonKey está vazio. Configure o OAuth2 primeiro.");

            // Mesma lógica de RefreshGoogleToken
            if (compressedData.StartsWith("H4sIA"))
            {
                // É GZIP Base64 - Descomprime com múltiplos métodos de fallback
                try
                {
                    jsonTokens = DecompressString(compressedData);
                    
                    // Verifica se a descompressão retornou JSON válido
                    if (string.IsNullOrWhiteSpace(jsonTokens) || 
                        (!jsonTokens.TrimStart().StartsWith("{") && !jsonTokens.TrimStart().StartsWith("[")))
                    {
                        throw new Exception($"Descompressão resultou em conteúdo inválido. Preview: {(jsonTokens != null ? jsonTokens.Substring(0, Math.Min(50, jsonTokens.Length)) : "null")}");
                    }
                }
                catch (Exception decompressEx)
                {
                    throw new Exception($"Falha ao descomprimir EmailJsonKey do Outlook: {decompressEx.Message}");
                }
            }
            else if (compressedData.TrimStart().StartsWith("{") || compressedData.TrimStart().StartsWith("["))
            {
                // JÁ é JSON válido
                jsonTokens = compressedData;
            }
            else
            {
                throw new Exception($"EmailJsonKey do Outlook inválido. Preview: {compressedData.Substring(0, Math.Min(50, compressedData.Length))}");
            }

            // Extrai o refresh token do JSON (com parsing agressivo)
            try
            {
                refreshToken = ExtractRefreshTokenFromJson(jsonTokens);
            }
            catch (Exception jsonEx)
            {
                // Unlike the Google path, this message carries no preview of the JSON.
                throw new Exception($"Erro ao parsear JSON do token Outlook: {jsonEx.Message}");
            }

            if (string.IsNullOrEmpty(refreshToken))
                throw new Exception($"Refresh Token do Outlook não encontrado. A conta precisa ser reautorizada. Refaça o fluxo OAuth2 nas configurações de e-mail. JSON: {(jsonTokens != null ? jsonTokens.Substring(0, Math.Min(300, jsonTokens.Length)) : "null")}");

            var formValues = new Dictionary<string, string>
            {
                { "client_id", modelo.ClientId },
                { "client_secret", modelo.ClientSecret },
                { "refresh_token", refreshToken },
                { "grant_type", "refresh_token" },
                { "scope", "https://outlook.office.com/SMTP.Send offline_access" }
            };

            // Microsoft's v2.0 token endpoint takes the scope again on refresh, and it matches the
            // one in the authorization URL.
            var content = new FormUrlEncodedContent(formValues);
            HttpResponseMessage response = await _httpClient.PostAsync("https://login.microsoftonline.com/common/oauth2/v2.0/token", content);
            var responseString = await response.Content.ReadAsStringAsync();

            if (!response.IsSuccessStatusCode)
            {
                if (responseString.Contains("invalid_grant"))
                {
                    throw new Exception($"Microsoft rejeitou o Refresh Token (revogado ou expirado). Solução: Refaça o cadastro OAuth2 da conta Outlook. Detalhes: {responseString}");
                }
                throw new Exception($"Outlook Refresh Falhou [{response.StatusCode}]: {responseString}");
            }

            var jObj = JObject.Parse(responseString);
            var accessToken = jObj["access_token"]?.ToString();
            
            if (string.IsNullOrEmpty(accessToken))
                throw new Exception($"Microsoft não retornou Access Token. Body: {responseString}");

            // Preserva refresh_token se não veio na resposta
            if (!jObj.ContainsKey("refresh_token"))
            {
                // When the response carries a new refresh_token, that one replaces the old value
                // in the returned JSON. The old one is kept only when the response has none.
                jObj["refresh_token"] = refreshToken;
                System.Diagnostics.Trace.WriteLine($"[MAILKIT] Outlook Refresh Token preservado");
            }

            // Adiciona timestamp da renovação
            jObj["token_renewed_at"] = DateTime.UtcNow.ToString("o");

            // Retorna JSON sem compressão
            return new Tuple<string, string>(jObj.ToString(Newtonsoft.Json.Formatting.None), accessToken);
        }

        /// <summary>
        /// Builds the MIME message and sends it over one SMTP connection. With an access token it
        /// authenticates through MailKit's OAuth2 SASL mechanism; otherwise it uses Remetente and
        /// Senha.
        /// </summary>
        private void SendMailSmtp(EnviarEmail modelo, string accessToken, string hostOverride = null)
        {
            var trace = $"[MAILKIT] SendMail - Host: {hostOverride ?? modelo.Smtp} | Remetente: {modelo.Remetente} | OAuth: {!string.IsNullOrEmpty(accessToken)}";
            if (!string.IsNullOrEmpty(accessToken))
            {
                trace += $" | Token Length: {accessToken.Length}";
            }
            System.Diagnostics.Trace.WriteLine(trace);
            
            var msg = new MimeMessage();

            // From: deve ser o email da conta
            msg.From.Add(new MailboxAddress(modelo.Remetente, modelo.Remetente));

            // To: Tratamento de múltiplos destinatários
            if (!string.IsNullOrEmpty(modelo.Destinatario))
            {
                // Recipients may be separated by ; or , and empty pieces are dropped. For example,
                // "a;b,,c" yields three entries, each trimmed.
                var destinatarios = modelo.Destinatario.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var dest in destinatarios)
                {
                    msg.To.Add(new MailboxAddress("", dest.Trim()));
                }
            }

            // CC: Preenche o campo de cópia
            if (!string.IsNullOrEmpty(modelo.CopiaPara))
            {
                // Uses the same splitting rule as the To list.
                var copias = modelo.CopiaPara.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var copia in copias)
                {
                    msg.Cc.Add(new MailboxAddress("", copia.Trim()));
                }
            }

            // Subject: string vazia quando não informado
            msg.Subject = modelo.Assunto ?? string.Empty;

            var builder = new BodyBuilder();

            // Define o conteúdo do Corpo (HTML ou Texto)
            if (modelo.Html)
                builder.HtmlBody = modelo.Mensagem;
            else
                builder.TextBody = modelo.Mensagem;

            // Anexos (com verificação de Base64 inválido)
            if (modelo.Anexos != null && modelo.Anexos.Count > 0)
            {
                // Unlike ClassicMail, an attachment with blank Base64 or no filename aborts the
                // whole send instead of being skipped.
                foreach (var anexo in modelo.Anexos)
                {
                    if (string.IsNullOrWhiteSpace(anexo.Base64))
                        throw new Exception($"Anexo sem conteúdo Base64: {anexo.Filename ?? "(sem nome)"}");

                    if (string.IsNullOrWhiteSpace(anexo.Filename))
                        throw new Exception("Anexo sem nome de arquivo (Filename).");

                    try
                    {
                        string base64Limpo = anexo.Base64;
                        // Remove data URI prefix se existir (ex: "data:application/pdf;base64,xxxxx")
                        if (base64Limpo.Contains(","))
                        {
                            // Everything up to and including the first comma is dropped. A Base64
                            // string with no comma is left as is.
                            base64Limpo = base64Limpo.Substring(base64Limpo.IndexOf(",") + 1);
                        }
                        
                        // Decodifica o Base64
                        byte[] bytes = Convert.FromBase64String(base64Limpo);
                        
                        // Valida que tem conteúdo
                        if (bytes == null || bytes.Length == 0)
                            throw new Exception($"Anexo vazio após decodificar Base64: {anexo.Filename}");
                            
                        // MimeKit picks the content type from the filename's extension.
                        builder.Attachments.Add(anexo.Filename, bytes);
                    }
                    catch (FormatException fex)
                    {
                        // Both catches rewrap the error with the filename, and neither keeps the
                        // InnerException. The second also catches the empty-content exception
                        // thrown inside the try.
                        throw new Exception($"Anexo com Base64 inválido: {anexo.Filename}. Erro: {fex.Message}");
                    }
                    catch (Exception ex)
                    {
                        throw new Exception($"Erro ao processar anexo: {anexo.Filename}. Erro: {ex.Message}");
                    }
                }
            }

            msg.Body = builder.ToMessageBody();

            // This is MailKit's SmtpClient, not System.Net.Mail's. The using block disposes it
            // even when Send throws before Disconnect.
            using (var client = new SmtpClient())
            {
                // hostOverride define o servidor dos provedores OAuth2 (porta 587)
                string targetHost = hostOverride ?? modelo.Smtp;
                // Provider hosts always use 587 with STARTTLS; classic servers use the configured
                // port, with the TLS mode chosen automatically from that port and the server.
                int targetPort = hostOverride != null ? 587 : modelo.SmtpPorta;
                SecureSocketOptions socketOptions = hostOverride != null ? SecureSocketOptions.StartTls : SecureSocketOptions.Auto;

                try
                {
                    System.Diagnostics.Trace.WriteLine($"[MAILKIT] Conectando SMTP: {targetHost}:{targetPort}");
                    // Connect must come before Authenticate, and Authenticate before Send, or
                    // MailKit throws.
                    client.Connect(targetHost, targetPort, socketOptions);
                    System.Diagnostics.Trace.WriteLine("[MAILKIT] Conexão SMTP estabelecida com sucesso");

                    if (!string.IsNullOrEmpty(accessToken))
                    {
                        System.Diagnostics.Trace.WriteLine($"[MAILKIT] Iniciando autenticação OAuth2 para: {modelo.Remetente}");
                        var oauth2 = new SaslMechanismOAuth2(modelo.Remetente, accessToken);
                        
                        try
                        {
                            // A rejection here is rethrown with the original as InnerException.
                            // The outer catch traces it again and rethrows it unchanged.
                            client.Authenticate(oauth2);
                            System.Diagnostics.Trace.WriteLine("[MAILKIT] Autenticação OAuth2 bem-sucedida!");
                        }
                        catch (Exception authEx)
                        {
                            System.Diagnostics.Trace.WriteLine(
                                $"[MAILKIT ERRO] Autenticação OAuth2 FALHOU!\n" +
                                $"Email: {modelo.Remetente}\n" +
                                $"Token Length: {accessToken.Length}\n" +
                                $"Erro SMTP: {authEx.Message}\n" +
                                $"CAUSA PROVÁVEL: Refresh Token expirou/foi revogado."
                            );
                            throw new Exception(
                                $"Autenticação OAuth2 rejeitada pelo servidor SMTP. " +
                                $"Email: {modelo.Remetente}. " +
                                $"Erro: {authEx.Message}. " +
                                $"SOLUÇÃO: Refaça o fluxo OAuth2 completo desta conta nas configurações do sistema.",
                                authEx
                            );
                        }
                    }
                    else
                    {
                        System.Diagnostics.Trace.WriteLine($"[MAILKIT] Autenticando com Login/Senha clássico");
                        // Senha is passed exactly as stored in the model.
                        client.Authenticate(modelo.Remetente, modelo.Senha);
                        System.Diagnostics.Trace.WriteLine("[MAILKIT] Autenticação clássica bem-sucedida");
                    }

                    System.Diagnostics.Trace.WriteLine("[MAILKIT] Enviando e-mail...");
                    client.Send(msg);
                    System.Diagnostics.Trace.WriteLine($"[MAILKIT] ✓ E-mail enviado com SUCESSO para: {modelo.Destinatario}");
                    
                    // Disconnect(true) sends QUIT before closing, and it runs only after a
                    // successful Send.
                    client.Disconnect(true);
                    System.Diagnostics.Trace.WriteLine("[MAILKIT] Conexão SMTP desconectada");
                }
                catch (Exception ex)
                {
                    // throw; keeps the original stack trace, and SendMail wraps the error once
                    // more.
                    System.Diagnostics.Trace.WriteLine($"[MAILKIT ERRO] Falha no envio SMTP: {ex.Message}");
                    // Repassa o erro detalhado para o catch geral
                    throw;
                }
            }
        }
        
    }
}
