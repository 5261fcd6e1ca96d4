/*
 * Turns a failed web request into an exception whose message gathers the caption, a status text,
 * the HTTP status code and description, and a readable form of the server's reply. The
 * WebException constructor stores its inputs and then calls SetError, which builds the full report
 * and overwrites messageIntern with it. SetError reads the response body and hands it to
 * Message_Error, which tries to parse it as a JSON error object and falls back to the raw text.
 * Message returns base.Message for the plain string constructor, and otherwise the caption plus
 * the report.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Text;
using FenteDex.Library.Extensions;
using FenteDex.Library.Pay.Commons.Extensions;
using FenteDex.Library.Pay.Enumerators;
using FenteDex.Library.Pay.Proxies.Error;

namespace FenteDex.Library.Pay.Exceptions
{
    /// <summary>
    /// Gerencia erros que tenham origem nos servidores FenteDex.
    /// </summary>
    [Serializable]
    public class PayException : Exception
    {
        private string caption;

        /// <summary>
        /// This is null when the string constructor was used, and Message checks it to choose which
        /// text to return.
        /// </summary>
        private WebException exception;

        private bool isFallNet;

        /// <summary>
        /// It starts as the caller's message and is replaced by SetError's report.
        /// </summary>
        private string messageIntern;

        private StatusEnum state;

        /// <summary>
        /// Mensagem composta pelo titulo e pela mensagem interna do erro.
        /// </summary>
        public override string Message => exception == null ? base.Message : caption + "\n" + messageIntern;

        /// <summary>
        /// Camado de erro padrão
        /// </summary>
        public PayException(string message) : base(message)
        {
        }

        /// <summary>
        /// Captura a mensagem de exceção para exceções lançadas no lado servidor.
        /// </summary>
        public PayException(WebException ex, string caption, string message, StatusEnum eStatus = StatusEnum.NaoInformado)
        {
            exception = ex;
            this.caption = caption;
            messageIntern = message;
            state = eStatus;

            // ex must not be null, because its Status is read here and SetError reads its
            // Response.
            isFallNet = new[] { WebExceptionStatus.NameResolutionFailure, WebExceptionStatus.UnknownError }.Contains(ex.Status);

            // This must run after the assignments above, since SetError reads caption, state,
            // exception and the caller's messageIntern before this line replaces that text.
            messageIntern = SetError();
        }

        /// <summary>
        /// Construtor de error da plataforma padrão
        /// </summary>
        protected PayException(SerializationInfo info, StreamingContext context) { }

        /// <summary>
        /// Setar erro solicitado no sistema.
        /// </summary>
        private string SetError()
        {
            StringBuilder errorDescription = new StringBuilder();

            // caption.ToUpper() throws when caption is null, so this constructor needs a non-null
            // caption.
            errorDescription.AppendLine(caption.ToUpper());

            errorDescription.AppendLine($"Status TP+: {state.GetPixEnumDescription()}");

            // Without a server response, as in a name-resolution failure, the report holds only
            // the caption, the status text and the exception text, and the caller's message is
            // dropped.
            if (exception.Response != null)
            {
                // The body is read into one string so it can be parsed and, as a last resort,
                // printed raw.
                string result = new StreamReader(exception.Response.GetResponseStream()).ReadToEnd();

                // The cast to HttpWebResponse raises InvalidCastException for a response of any
                // other WebResponse type.
                errorDescription.AppendLine($"Codigo do Status: {((HttpWebResponse)exception.Response).StatusCode}");
                errorDescription.AppendLine($"Descrição do Status: {((HttpWebResponse)exception.Response).StatusDescription}");
                errorDescription.AppendLine();
                errorDescription.AppendLine($"Resposta Servidor:");

                var responseMessage = Message_Error(result);

                // The priority is parsed JSON text first, then the caller's message, then the raw
                // body; for example, a body of null parses to nothing, so the caller's message is
                // printed if it has one, otherwise the raw body.
                if (string.IsNullOrEmpty(responseMessage) == true &&
                    string.IsNullOrEmpty(messageIntern) == false)

                    errorDescription.AppendLine(messageIntern);

                else if (string.IsNullOrEmpty(responseMessage) == false)

                    errorDescription.AppendLine(responseMessage);

                else

                    errorDescription.AppendLine(result);
            }
            // The exception text from FullMessageException is appended after the report.
            return $"Response WebException:\n{errorDescription}\n" +
                   $"Exceção:\n {exception.FullMessageException()}";
        }

        /// <summary>
        /// Metodo para transformar uma mensagem json em uma exceção padrão para a plataforma
        /// </summary>
        private string Message_Error(string message)
        {
            StringBuilder sb = new StringBuilder();

            try
            {
                var jsonResult = JsonConvert.DeserializeObject<ProxyErrorRFC>(message);

                // A null result, as for the JSON literal null, leaves sb empty.
                if (jsonResult != null)
                {
                    // Each field is added on its own line only when it is non-empty, so an object
                    // with none of these fields yields an empty string.
                    if (string.IsNullOrEmpty(jsonResult.type) == false)
                        sb.AppendLine("Tipo: " + jsonResult.type);

                    if (string.IsNullOrEmpty(jsonResult.title) == false)
                        sb.AppendLine("Titulo: " + jsonResult.title);

                    if (string.IsNullOrEmpty(jsonResult.status) == false)
                        sb.AppendLine("Status: " + jsonResult.status);

                    if (string.IsNullOrEmpty(jsonResult.detail) == false)
                        sb.AppendLine("Detalhe: " + jsonResult.detail);

                    if (string.IsNullOrEmpty(jsonResult.correlationId) == false)
                        sb.AppendLine("CorrelationId: " + jsonResult.correlationId);

                    if (jsonResult.violacoes != null && jsonResult.violacoes.Any() == true)
                    {
                        // Each violation becomes an indented block under a dashed separator; for
                        // example, {"razao":"x"} adds "----------------------" then "   Razao: x",
                        // while a violation with all three fields empty adds nothing.
                        foreach (var violacao in jsonResult.violacoes)
                        {
                            StringBuilder sbViolacao = new StringBuilder();

                            if (string.IsNullOrEmpty(violacao.razao) == false)
                                sbViolacao.AppendLine("   Razao: " + violacao.razao);

                            if (string.IsNullOrEmpty(violacao.propriedade) == false)
                                sbViolacao.AppendLine("   Propriedade: " + violacao.propriedade);

                            if (string.IsNullOrEmpty(violacao.valor) == false)
                                sbViolacao.AppendLine("   Valor: " + violacao.valor);

                            if (string.IsNullOrEmpty(sbViolacao.ToString()) == false)
                                sb.AppendLine($"----------------------\n{sbViolacao}");
                        }
                    }
                }
            }
            catch
            {
                // Any parse failure, such as an HTML or plain-text body, returns the body
                // unchanged, which SetError then prints as the server reply.
                sb.AppendLine(message);
            }
            return sb.ToString();
        }
    }
}
