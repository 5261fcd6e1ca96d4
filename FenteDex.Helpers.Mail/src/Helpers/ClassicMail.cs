/*
 * Sends one message through System.Net.Mail with a login and password. SendMail checks the
 * required fields, builds the message and its attachments, and hands it to an SMTP client built
 * from the same model.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Mail;
using FenteDex.BaseModels.Sistema.Proxy;
using FenteDex.Library.Extensions;

namespace FenteDex.Helpers.Mail.Helpers
{
    public class ClassicMail
    {
        /// <summary>
        /// Returns true once Send completes, and never returns false. Every failure, including the
        /// field checks below, reaches the caller as an exception.
        /// </summary>
        public bool SendMail(EnviarEmail modelo)
        {
            try
            {
                // These exceptions are thrown inside the try, so the caller sees them wrapped by
                // the catch below with the send-error prefix.
                if (string.IsNullOrEmpty(modelo.Remetente))
                    throw (new Exception("Remetente não informado!"));
                if (string.IsNullOrEmpty(modelo.Destinatario))
                    throw (new Exception("Destinatário não informado!"));
                if (string.IsNullOrEmpty(modelo.Assunto))
                    throw (new Exception("Assunto não informado!"));
                if (string.IsNullOrEmpty(modelo.Mensagem))
                    throw (new Exception("Mensagem não informado!"));
                var priority = (modelo.Prioridade);
                var eMail = new MailMessage(modelo.Remetente.ToLower().Trim(),
                    modelo.Destinatario.ToLower().Trim(), modelo.Assunto, modelo.Mensagem) { Priority = priority };
                if (modelo.Anexos != null)
                {
                    foreach (var item in modelo.Anexos)
                    {
                        // An attachment with a null or empty Base64 payload is skipped silently
                        // rather than rejected.
                        if (!string.IsNullOrEmpty(item.Base64))
                        {
                            var att = new Attachment(new MemoryStream(item.Base64.ToByteArrayFromBase64()), "application/octet-stream");
                            eMail.Attachments.Add(att);
                        }
                    }
                }
                // The password goes through the Decrypt extension before use, and both it and the
                // sender are trimmed.
                var credenciais = new NetworkCredential(modelo.Remetente.ToLower().Trim(), modelo.Senha.Decrypt().Trim());
                var SmtpServer = new SmtpClient(modelo.Smtp.ToLower().Trim())
                {
                    UseDefaultCredentials = modelo.UtilizaCredenciais,
                    Credentials = credenciais,
                    DeliveryMethod = SmtpDeliveryMethod.Network,
                    EnableSsl = modelo.SSL,
                    Port = modelo.SmtpPorta
                };
                SmtpServer.Send(eMail);
                return true;
            }
            catch (Exception ex)
            {
                // The original exception is not kept as InnerException; only the text produced by
                // FullMessageException reaches the caller.
                throw (new Exception("Erro ao enviar e-mail: " + ex.FullMessageException()));
            }
        }
    }
}
