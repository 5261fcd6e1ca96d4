/*
 * Base for the client's Web API controllers. Each instance gets its own Settings object, and every
 * server lookup here sends the token field, which GetToken or a subclass fills from the request.
 * Each lookup calls RestHelper.DoRequest against the server path in the settings, receives a
 * string and deserializes it as JSON into the result type.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Web.Http;
using FenteDex.BaseModels.DocumentosVendas;
using FenteDex.BaseModels.Entidades.Proxy;
using FenteDex.Library.Extensions;
using FenteDex.Library.Helpers;

namespace FenteDex.Client.Controllers
{
    public abstract class BaseController : ApiController
    {
        protected Settings ClientSettings { get; set; } = new Settings();
        protected EventLog LogEventos { get; set; }
        /// <summary>
        /// Stays null until a token is retrieved from the request, so lookups made before that pass
        /// null as the token.
        /// </summary>
        protected string token;

        protected EmpresaInfo GetEmpresaInfo(Guid empresaid)
        {
            var apibaseurl = "/api/empresas/";
            var result = RestHelper.DoRequest<string>(ClientSettings.CaminhoServidor, apibaseurl, "getinfo/", null, token, false, new KeyValuePair<string, string>("EmpresaId", empresaid.ToString()));
            return Newtonsoft.Json.JsonConvert.DeserializeObject<EmpresaInfo>(result);
        }

        protected string GetLogoImpressao(string codigo)
        {
            var apibaseurl = "/api/empresas/";
            var result = RestHelper.DoRequest<string>(ClientSettings.CaminhoServidor, apibaseurl, "getlogoimpressao?codigo=", codigo, token, false);
            return Newtonsoft.Json.JsonConvert.DeserializeObject<string>(result);
        }

        protected int GetNumeroViasCartao(string empresaid, int cartaoid)
        {
            var apibaseurl = "/api/cartoes/";
            // Sends both the card id and the company id as key-value pairs and reads the reply as
            // a plain int.
            var result = RestHelper.DoRequest<string>(ClientSettings.CaminhoServidor, apibaseurl, "getnumerovias/", null, token, false, new KeyValuePair<string, string>("CartaoId", cartaoid.ToString()), new KeyValuePair<string, string>("EmpresaId", empresaid));
            return Newtonsoft.Json.JsonConvert.DeserializeObject<int>(result);
        }

        protected bool GetToken()
        {
            try
            {
                // Returns false when the request has no token; only an exception thrown by the
                // lookup itself reaches the catch.
                return Request.TryRetrieveToken(out this.token);
            }
            catch (Exception ex)
            {
                // Rethrows with a Portuguese prefix, keeping only the message text of the original
                // exception.
                throw new Exception("Erro ao obter o token\n" + ex.Message);
            }
        }

        protected DVInformacao GetVendaInfo(string id)
        {
            var apibaseurl = "/api/documentosvendas/";
            var result = RestHelper.DoRequest<string>(ClientSettings.CaminhoServidor, apibaseurl, "getvendainfo/", id, token, false);
            return Newtonsoft.Json.JsonConvert.DeserializeObject<DVInformacao>(result);
        }
    }
}
