/*
 * Provides two standalone helper endpoints on a plain ApiController. One returns the next business
 * day for a company, read from headers; the other validates an uploaded certificate sent in the
 * body. Every failure is mapped to a 500 response.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using FenteDex.BaseModels.Utils;
using FenteDex.Library.Extensions;
using FenteDex.Repository;

namespace FenteDex.Controllers
{
    public class UtilsController : ApiController
    {
        [HttpGet]
        [Authorize]
        public HttpResponseMessage GetNextBusinessDay()
        {
            
            try
            {
                // The company id must be a non-empty Guid; the date header is optional.
                Guid empresaId = Request.Headers.TryGetValue<Guid>("EmpresaId");
                DateTime? data = Request.Headers.TryGetValue<DateTime?>("Data");
                if (empresaId == Guid.Empty)
                    throw new Exception("É necessário selecionar a empresa ativa!");
                
                // The DateTime.Now default is always overwritten by the repository result, and the
                // using block disposes the repository right after the single call. Without a Data
                // header, the search starts from today at midnight.
                DateTime nextBusinessDay = DateTime.Now;
                using (UtilsRepository utilsRepository = new UtilsRepository())
                    nextBusinessDay = utilsRepository.GetNextBusinessDay(data ?? DateTime.Now.Date, empresaId.ToString());

                return Request.CreateResponse(HttpStatusCode.OK, nextBusinessDay);

            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        [HttpPost]
        [Authorize]
        public HttpResponseMessage GetX509ExpirationDate(X509EntryData entryData)
        {
            try
            {
                if (entryData == null)
                    throw new Exception("Dados para validação do certificado inválidos!");
                if(String.IsNullOrEmpty(entryData.Base64Value))
                    throw new Exception("O arquivo selecionado não é válido!");

                // Base64Value is expected as a data URL, and the text after the first comma is
                // kept, so "data:application/x-pkcs12;base64,MIIK" yields "MIIK". Without a comma,
                // the index throws and the general catch returns a 500.
                var base64EncodedBytes = entryData.Base64Value.Split(',')[1];
                var cpfCnpj = entryData.PersonCode.RemoveSpecialChars();
                var senha = entryData.PassKey;

                return Request.CreateResponse(HttpStatusCode.OK, base64EncodedBytes.ValidateFromBase64String(cpfCnpj, senha));
            }
            catch(System.Security.Cryptography.CryptographicException crEx)
            {
                if(crEx.Message.Contains("senha"))
                    return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, "Senha incorreta!");
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, crEx.Message);
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

    }
}
