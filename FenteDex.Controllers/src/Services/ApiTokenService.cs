using Newtonsoft.Json.Linq;
using NLog;
using System;
using System.Threading.Tasks;
using FenteDex.Library.DataObjects.Security;
using FenteDex.Library.Helpers;
using FenteDex.Library.Interfaces;
using FenteDex.Repository.Sistema;

namespace FenteDex.Controllers.Services
{
    /// <summary>
    /// Holds a single cached access token and renews it only when it is missing or past ExpireIn.
    /// </summary>
    public class ApiTokenService : IApiTokenService
    {
        private TokenResponse _accessToken;
        private bool disposedValue;
        private readonly Logger _logger;

        public ApiTokenService()
        {
            _logger = LogManager.GetLogger(GetType().FullName);
        }

        private async Task<TokenResponse> RenewTokenAsync(string scope)
        {
            try
            {
                var sysinfo = SistemaRepository.Instance.SystemInfo;
                var scredentials = new ClientCredentials() { ClientId = sysinfo.AtivacaoId, ClientSecret = sysinfo.CloudApiSecret, Scope = scope };
                // authenticateclient responde access_token, token_type e expires_in.
                var resposta = RestHelper.PostAsync<JObject>(sysinfo.CloudApi, "/api/security/authenticateclient", scredentials);
                return new TokenResponse { Token = (string)resposta["access_token"], Type = (string)resposta["token_type"], ExpireIn = (DateTime)resposta["expires_in"] };
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Erro ao obter um novo token de acesso.");
                // Logged and rethrown, so the caller of GetAcessToken receives the failure.
                throw;
            }
        }

        public string GetAcessToken(string scope)
        {
            // The cache ignores scope. A token obtained for one scope is returned for any other
            // scope until it expires. ExpireIn is compared with UtcNow, so it must be a UTC
            // instant.
            if (string.IsNullOrEmpty(_accessToken?.Token) || DateTime.UtcNow >= _accessToken.ExpireIn)
            {
                _accessToken = RenewTokenAsync(scope).Result;
            }

            return _accessToken?.Token;
        }
    }
}
