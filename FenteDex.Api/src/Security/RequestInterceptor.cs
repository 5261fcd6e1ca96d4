/*
 * Authenticates Web API requests that carry a token before they reach the controllers. A request
 * with no token passes on unchanged, leaving any refusal to later stages. A token is checked for
 * signature, audience, issuer and lifetime against the constants SecurityController signs with. On
 * success its principal is placed on the thread and the HTTP context. A validation failure answers
 * 401 and any other error 500.
 */
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Net;
using System.Net.Http;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Microsoft.IdentityModel.Tokens;
using FenteDex.Library.Extensions;

namespace FenteDex.Api.Security
{
    /// <summary>
    /// Added to the message handlers in WebApiApplication, it runs for every request before the
    /// controller is called.
    /// </summary>
    internal class RequestInterceptor : DelegatingHandler
    {
        // Os mesmos valores com que o SecurityController assina os tokens.
        private const string TokenSecret = FenteDex.Controllers.Seguranca.SecurityController.TokenSecret;
        private const string TokenAudience = FenteDex.Controllers.Seguranca.SecurityController.TokenAudience;
        private const string TokenIssuer = FenteDex.Controllers.Seguranca.SecurityController.TokenIssuer;

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var token = "";

            // When no token can be read, the request continues with no principal set here.
            if (!request.TryRetrieveToken(out token))
            {
                return base.SendAsync(request, cancellationToken);
            }

            try
            {
                var now = DateTime.UtcNow;
                // These key bytes must equal the ones the signer derived from the same secret, or
                // every signature check fails.
                var securityKey = new SymmetricSecurityKey(Encoding.Default.GetBytes(TokenSecret));
                var tokenHandler = new JwtSecurityTokenHandler();
                // ValidateLifetime must stay true for the custom LifetimeValidator below to be
                // called.
                var tokenValidationParameters = new TokenValidationParameters
                {
                    ValidAudience = TokenAudience,
                    ValidIssuer = TokenIssuer,
                    ValidateLifetime = true,
                    ValidateIssuerSigningKey = true,
                    LifetimeValidator = LifetimeValidator,
                    IssuerSigningKey = securityKey
                };
                SecurityToken validatedToken;
                // ValidateToken throws when the signature, audience, issuer or lifetime fails, so
                // reaching the next line means the token passed all of them.
                Thread.CurrentPrincipal = tokenHandler.ValidateToken(token, tokenValidationParameters, out validatedToken);
                // Both are set so code reading either Thread.CurrentPrincipal or
                // HttpContext.Current.User sees the same user.
                HttpContext.Current.User = Thread.CurrentPrincipal;

                return base.SendAsync(request, cancellationToken);
            }
            catch (SecurityTokenValidationException ex)
            {
                // Validation failures give 401.
                return ErrorResponse(request, HttpStatusCode.Unauthorized, ex);
            }
            catch (Exception ex)
            {
                // Any exception type other than a validation failure ends here and answers 500.
                return ErrorResponse(request, HttpStatusCode.InternalServerError, ex);
            }
        }

        /// <summary>
        /// The error response for a refused request. The Origin, when sent, is echoed back so
        /// browsers across origins can read the error.
        /// </summary>
        private static Task<HttpResponseMessage> ErrorResponse(HttpRequestMessage request, HttpStatusCode status, Exception ex)
        {
            // How much of the exception the client sees follows the error detail policy, which
            // WebApiApplication sets to local requests only.
            var response = request.CreateErrorResponse(status, ex);

            IEnumerable<string> origins;
            if (request.Headers.TryGetValues("Origin", out origins))
            {
                // Every Origin value received is copied into the header.
                response.Headers.Add("Access-Control-Allow-Origin", origins);
            }

            // SendAsync must return a Task, so the already built response is wrapped in one.
            return Task<HttpResponseMessage>.Factory.StartNew(() => response);
        }

        /// <summary>
        /// Lifetime is judged by expiry alone: a token without one is refused, and one with it
        /// passes only strictly before it. Example: expires 10:00:00 UTC, a call at 09:59:59 passes
        /// and one at 10:00:00 fails.
        /// </summary>
        public bool LifetimeValidator(DateTime? notBefore, DateTime? expires, SecurityToken securityToken,
            TokenValidationParameters validationParameters)
        {
            if (expires != null)
            {
                if (DateTime.UtcNow < expires)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
