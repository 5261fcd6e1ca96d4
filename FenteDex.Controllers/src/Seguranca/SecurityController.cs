using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using System.Web.Http;
using System.Web.Http.Cors;
using System.Web.Http.OData;
using System.Web.Http.OData.Query;
using System.Web.Routing;
using FenteDex.BaseModels.Sistema;
using FenteDex.BaseModels.Sistema.Lists;
using FenteDex.BaseModels.Sistema.Proxy;
using FenteDex.BaseModels.Seguranca;
using FenteDex.BaseModels.Seguranca.Proxy;
using FenteDex.BaseModels.Seguranca.Lists;
using FenteDex.BaseModels.Financeiro.Lists;
using FenteDex.BaseModels.Financeiro;
using FenteDex.BaseModels.Financeiro.Proxy;
using FenteDex.Repository;
using FenteDex.Repository.Sistema;
using FenteDex.Repository.Seguranca;
using FenteDex.Repository.Financeiro;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.Extensions;
using FenteDex.Library.DataObjects.Security;
using FenteDex.Library.Otp;
using FenteDex.Library.Helpers;
using Microsoft.IdentityModel.Tokens;
using Hangfire;
using Hangfire.Throttling;

namespace FenteDex.Controllers.Seguranca
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class SecurityController : CommomController<SecurityRepository>
    {
        /// <summary>
        /// Chave, emissor e público dos tokens emitidos aqui; o RequestInterceptor da API os valida com estes mesmos valores.
        /// </summary>
        public const string TokenSecret = "YOUR_JWT_SIGNING_KEY_PLACEHOLDER_MIN_32_CHARACTERS_LONG";
        public const string TokenIssuer = "auth.example";
        public const string TokenAudience = "auth.example";

        private string CreateToken(string id, out DateTime expires)
        {
            DateTime dtStart = DateTime.UtcNow;
            expires = DateTime.UtcNow.AddDays(1);

            var handler = new JwtSecurityTokenHandler();
            var identity = new ClaimsIdentity(new Claim[]
            {
                new Claim(ClaimTypes.Name, id)
            });
            var key = new SymmetricSecurityKey(Encoding.Default.GetBytes(TokenSecret));
            var ss = new SigningCredentials(key, "http://www.w3.org/2001/04/xmldsig-more#hmac-sha256");
            var token = handler.CreateJwtSecurityToken(issuer: TokenIssuer, audience: TokenAudience, subject: identity, notBefore: dtStart, expires: expires, issuedAt: null, signingCredentials: ss);
            return handler.WriteToken(token);
        }

        private Sessao Validate(AuthRequest authRequest, bool secondary = false)
        {
            //inicia a sessao do usuario
            Sessao sessaoUser = new Sessao()
            {
                DataCriacao = DateTime.Now,
                Id = authRequest.SessionId,
                IpOrigem = authRequest.IpOrigem,
                Online = true
            };

            using (UsuariosRepository repUser = new UsuariosRepository())
            {
                string errMessage = "Usuário e/ou senha inválidos!";
                Usuario user = repUser.GetByName(authRequest.UserName);

                if (user == null)
                {
                    sessaoUser.Resultado = "F";
                    sessaoUser.Historico = string.Format("A tentativa de acesso falhou!" +
                                                        "\n   Motivo: Usuário desconhecido" +
                                                        "\n   Usuário Informado: {0}", authRequest.UserName);
                }
                else
                {
                    sessaoUser.UsuarioId = user.Id;

                    if (authRequest.UserName.ToUpper().Equals("ROOT"))
                    {
                        if (!(Debugger.IsAttached ? authRequest.UserPwd == "1234" : Security.CompareSupportPassport(authRequest.UserPwd, authRequest.DataHoraCliente)))
                        {
                            sessaoUser.Resultado = "F";
                            sessaoUser.Historico = string.Format("A tentativa de acesso falhou!" +
                                                                "\n   Motivo: Senha inválida" +
                                                                "\n   Usuário Informado: {0}", authRequest.UserName);
                        }
                        else
                        {
                            sessaoUser.Resultado = "S";
                            sessaoUser.Historico = string.Format("A tentativa de acesso obteve sucesso!" +
                                                                "\n   Usuário Informado: {0}", authRequest.UserName);

                            if (!secondary)
                            {
                                sessaoUser.Token = CreateToken(authRequest.UserName, out DateTime expires);
                                sessaoUser.DataExpiracao = expires;
                            }
                        }
                    }
                    else if (!authRequest.UserPwd.VerifyPassword(user.SenhaHash))
                    {
                        sessaoUser.Resultado = "F";
                        sessaoUser.Historico = string.Format("A tentativa de acesso falhou!" +
                                                            "\n   Motivo: Senha inválida" +
                                                            "\n   Usuário Informado: {0}", authRequest.UserName);
                    }
                    else if (user.Desativado)
                    {
                        sessaoUser.Resultado = "F";
                        sessaoUser.Historico = string.Format("A tentativa de acesso falhou!" +
                                                            "\n   Motivo: Usuário desativado" +
                                                            "\n   Usuário Informado: {0}", authRequest.UserName);

                        errMessage = "Usuário desativado!";
                    }
                    else
                    {
                        if(!string.IsNullOrEmpty(authRequest.OtpCode) && !OtpAuth.TwoFactorAuthenticate(authRequest.OtpCode, authRequest.UserName)){
                            sessaoUser.Resultado = "F";
                            sessaoUser.Historico = string.Format("A tentativa de acesso falhou!" +
                                                                "\n   Motivo: Usuário desativado" +
                                                                "\n   Usuário Informado: {0}", authRequest.UserName);

                            errMessage = "Usuário desativado!";
                            return sessaoUser;
                        }
                        
                        sessaoUser.Resultado = "S";
                        sessaoUser.Historico = string.Format("A tentativa de acesso obteve sucesso!" +
                                                            "\n   Usuário Informado: {0}", authRequest.UserName);

                        if (!secondary)
                        {
                            sessaoUser.Token = CreateToken(authRequest.UserName, out DateTime expires);
                            sessaoUser.DataExpiracao = expires;
                        }
                    }

                    if (sessaoUser.UsuarioId.HasValue)
                    {
                        sessaoUser.Usuario = user;
                    }

                    if (sessaoUser.Resultado == "F")
                    {
                        throw new UnauthorizedAccessException(errMessage);
                    }
                    else
                    {
                        Logger.Info("O login de uma conta foi efetuado com êxito");
                    }
                }                
            }

            return sessaoUser;
        }

        #region HttpPost

        /// <summary>
        /// Autenticação do usuário
        /// </summary>
        [HttpPost]
        public HttpResponseMessage Authenticate([FromBody] LoginData login)
        {
            try
            {
                if (login == null)
                {
                    throw new InvalidOperationException("Informado dados de login inválidos!");
                }
                else
                {
                    login.IpOrigem = ClientIp;
                    login.SessionId = this.GetSessionId;

                    AuthRequest authRequest = new AuthRequest
                    {
                        DataHoraCliente = login.DataHoraCliente,
                        IpOrigem = login.IpOrigem,
                        OtpCode = login.UserPwd.Split('|').Length > 1 ? login.UserPwd.Split('|')[1] : "",
                        SessionId = Guid.NewGuid().ToString(),
                        UserName = login.UserName,
                        UserPwd = login.UserPwd.Split('|').Length > 1 ? login.UserPwd.Split('|')[0] : login.UserPwd
                    };
                    Sessao sessaoUser = Validate(authRequest);

                    if (sessaoUser == null)
                    {
                        throw new UnauthorizedAccessException("Informações do usuário não encontradas!");
                    }
                    else if (Repository.SystemInfo == null)
                    {
                        throw new Exception("Informações do sistema não encontrados");
                    }
                    else if (sessaoUser.Usuario == null)
                    {
                        throw new UnauthorizedAccessException("Informações do usuário não encontradas");
                    }
                    else
                    {
                        LoginResponse loginResponse = new LoginResponse
                        {
                            AllowSecondaryAuth = sessaoUser.Usuario?.PermiteLoginSecundario ?? false,
                            AtivacaoId = Repository.SystemInfo.AtivacaoId,
                            DashboardUrl = Repository.SystemInfo.DashboardUrl,
                            DataSource = (Repository.SystemInfo.ReportServerServer ?? Repository.DataSource),
                            DbName = (Repository.SystemInfo.ReportServerDb ?? Repository.DbName),
                            DtkMode = Repository.SystemInfo.DTK_Modo,
                            ForceChangePwd = sessaoUser.Usuario.ForcaAlterarSenha,
                            MqUrl = Repository.SystemInfo.MQUrl,
                            ReportServerUrl = Repository.SystemInfo.ReportServerUrl,
                            SessaoId = sessaoUser.Id,
                            SpedUrl = Repository.SystemInfo.SpedUrl,
                            TempoAtualizacaoDashboard = sessaoUser.Usuario.DashboardTempoAtualizacao,
                            TrusteeshipUrl = Repository.SystemInfo.TrusteeshipUrl,
                            Token = sessaoUser.Token,
                            UserId = sessaoUser.Usuario.Id,
                            UserPwd = null,
                            UserPwdHash = null,
                            UserName = sessaoUser.Usuario.Login
                        };

                        Repository.SaveSessao(sessaoUser);
                        return Request.CreateResponse(HttpStatusCode.OK, loginResponse);
                    }
                }
            }
            catch(UnauthorizedAccessException ex)
            {
                Logger.Warn($"Tentativa de login não autorizado: {ex.Message}");
                return Request.CreateResponse(HttpStatusCode.Unauthorized, ex.Message);
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex); ;
            }
        }

        [HttpPost]
        public IHttpActionResult AuthenticateClient([FromBody] ClientCredentials credentials)
        {
            try
            {
                using (UsuariosRepository repUsers = new UsuariosRepository())
                {
                    using (TokenApiRepository repToken = new TokenApiRepository())
                    {
                        var token = repToken.GetByClientSecret(credentials.ClientSecret);

                        if(token == null)
                        {
                            return Unauthorized();
                        }
                        else if (!token.Scopes.Split(';').Contains(credentials.Scope))
                        {
                            return Unauthorized();
                        }
                        else
                        {
                            var user = repUsers.SearchTyped(null, token.UsuarioCadastroId);

                            AuthRequest authRequest = new AuthRequest
                            {
                                DataHoraCliente = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss"),
                                IpOrigem = ClientIp,
                                SessionId = Guid.NewGuid().ToString(),
                                UserName = user.Login,
                                UserPwd = !user.Login.ToUpper().Equals("ROOT") ? user.Senha.Decrypt() : Debugger.IsAttached ? "1234" : Security.GetSupportPassport("")
                            };
                            Sessao sessaoUser = Validate(authRequest);

                            if (sessaoUser == null)
                            {
                                throw new UnauthorizedAccessException("Informações do usuário não encontradas!");
                            }
                            else
                            {
                                Repository.SaveSessao(sessaoUser);

                                return Ok(new
                                {
                                    access_token = sessaoUser.Token,
                                    token_type = "Bearer",
                                    expires_in= sessaoUser.DataExpiracao
                                });
                            }
                        }
                    }                        
                }
            }
            catch(UnauthorizedAccessException ex)
            {
                Logger.Warn("Tentativa de login não autorizado", ex);
                return Unauthorized();
            }
            catch (Exception ex)
            {
                Logger.Error("Erro ao tentar autenticar o cliente: ", ex);
                return InternalServerError(ex);
            }
        }

        [HttpPost]
        public HttpResponseMessage ClearRegisterClient([FromBody] Client client)
        {
            try
            {
                using (ClientRepository repClient = new ClientRepository())
                {
                    repClient.ClearRegisterClients();

                    return Request.CreateResponse(HttpStatusCode.OK, true);
                }
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex);
            }
        }

        [HttpPost]
        public HttpResponseMessage RegisterClient([FromBody] Client client)
        {
            try
            {
                using (ClientRepository repClient = new ClientRepository())
                {
                    client.PublicIP = GetClientIp;
                    repClient.AddOrUpdate(client);

                    return Request.CreateResponse(HttpStatusCode.OK, true);
                }
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex);
            }
        }

        /// <summary>
        /// Alterar a senha do usuário
        /// </summary>
        [AllowAnonymous]
        [HttpGet]
        public HttpResponseMessage ChangeUserPwd()
        {
            try
            {
                var usuarioId = Request.Headers.GetValues("UsuarioId").FirstOrDefault();
                if (!Guid.TryParse(usuarioId, out Guid usuId))
                {
                    throw new Exception("Não foi possível obter o id do usuário!");
                }
                var currentPwd = Request.Headers.GetValues("CurrentPwd").FirstOrDefault();
                var newPwd = Request.Headers.GetValues("NewPwd").FirstOrDefault();

                if (String.IsNullOrEmpty(currentPwd.Trim()))
                {
                    throw new Exception("A senha atual não é válida!");
                }

                if (String.IsNullOrEmpty(newPwd.Trim()))
                {
                    throw new Exception("A nova senha não é válida!");
                }

                var success = Repository.ChangeUserPwd(usuId, currentPwd, newPwd);

                return Request.CreateResponse(HttpStatusCode.OK, success);
            }
            catch (Exception erro)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, erro.Message);
            }
        }
        #endregion

        #region HttpGet

        [AllowAnonymous]
        [HttpGet]
        public HttpResponseMessage CheckOtpConfigAnonymous()
        {
            try
            {
                var login = Request.Headers.GetValues("Login").FirstOrDefault();
                var pwd = Request.Headers.GetValues("Pwd").FirstOrDefault();

                if (string.IsNullOrEmpty(login) || string.IsNullOrEmpty(pwd))
                {
                    throw new Exception("Parâmetros não informados");
                }
                else
                {
                    return Request.CreateResponse(HttpStatusCode.OK, Repository.CheckOtpConfig(login, pwd));
                }
            }
            catch (Exception erro)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, erro.Message);
            }
        }

        [AllowAnonymous]
        [HttpGet]
        public HttpResponseMessage CheckOtpConfigByIdAnonymous()
        {
            try
            {
                var usuarioId = Request.Headers.GetValues("UsuarioId").FirstOrDefault();

                if (string.IsNullOrEmpty(usuarioId))
                {
                    throw new Exception("Parâmetros não informados");
                }
                else
                {
                    return Request.CreateResponse(HttpStatusCode.OK, Repository.CheckOtpConfigById(Guid.Parse(usuarioId)));
                }
            }
            catch (Exception erro)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, erro.Message);
            }
        }

        /// <summary>
        /// Obter a lista para o combo de empresas
        /// </summary>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetPerfilUsuarioXEmpresa()
        {
            try
            {
                var defaultCompanyId = Request.Headers.TryGetValue<Guid>("EmpresaId");
                var userId = Request.Headers.TryGetValue<Guid>("UsuarioId");

                if (defaultCompanyId == Guid.Empty)
                {
                    throw new Exception("Não foi possível obter o id da empresa!");
                }
                else if (userId == Guid.Empty)
                {
                    throw new Exception("Não foi possível obter o id do usuário!");
                }
                else
                {
                    return Request.CreateResponse(HttpStatusCode.OK, Repository.GetPerfilUsuarioXEmpresa(defaultCompanyId, userId));
                }
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetComboUsuariosAtivos()
        {
            try
            {
                var usuarioOrigemId = Request.Headers.TryGetValue<string>("UsuarioOrigemId");
                var usuariosSistema = Request.Headers.TryGetValue<bool>("UsuariosSistema");

                return Request.CreateResponse(HttpStatusCode.OK, Repository.GetComboUsuariosAtivos(usuarioOrigemId, usuariosSistema));
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Obter o primeiro id de empresa de um determinado usuário se existir (Se não existir retorna guid vazio)
        /// </summary>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetFirstEmpresaUsuario()
        {
            try
            {
                var userId = Request.Headers.TryGetValue<Guid>("UsuarioId");

                if (userId == Guid.Empty)
                {
                    throw new Exception("Não foi possível obter o id do usuário!");
                }
                else
                {
                    return Request.CreateResponse(HttpStatusCode.OK, Repository.GetFirstEmpresaUsuario(userId));
                }
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Obter o id da estação que está rodando a aplicação
        /// </summary>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage GetStationId()
        {
            try
            {
                return Request.CreateResponse(HttpStatusCode.OK, new { MachineName = Environment.MachineName });
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Realizar a saida do sistema
        /// </summary>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage Logoff()
        {
            try
            {
                var sessaoId = Request.Headers.TryGetValue<string>("SessaoId");

                return Request.CreateResponse(HttpStatusCode.OK, Repository.Logoff(sessaoId, "usr"));
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Obter a lista de perfis do sistema
        /// </summary>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage ODataPerfisList(ODataQueryOptions<PerfilList> options)
        {
            try
            {
                var retorno = Repository.ODataPerfisList(options);
                return Request.CreateResponse(HttpStatusCode.OK, retorno);
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Obter a lista de recursos para um determinado grupo
        /// </summary>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage ODataResourceList(ODataQueryOptions<RecursoList> options)
        {
            try
            {
                Guid.TryParse(Request.Headers.GetValues("EmpresaId").FirstOrDefault(), out Guid empresaId);
                bool.TryParse(Request.Headers.GetValues("Holding").FirstOrDefault(), out bool holding);
                Guid.TryParse(Request.Headers.GetValues("Id").FirstOrDefault(), out Guid id);
                var tipo = Request.Headers.GetValues("Tipo").FirstOrDefault();
                var localeId = Request.Headers.GetValues("LocaleId").FirstOrDefault() ?? "pt-br";

                var list = Repository.ODataRecursosList(options, empresaId, tipo, id, holding, localeId);

                return Request.CreateResponse(HttpStatusCode.OK, list);
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Obter a lista de usuários do sistema
        /// </summary>
        [Authorize]
        [HttpGet]
        public HttpResponseMessage ODataUsuariosList(ODataQueryOptions<UsuarioList> options)
        {
            try
            {
                var retorno = Repository.ODataUsuariosList(options);
                return Request.CreateResponse(HttpStatusCode.OK, retorno);
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        [Authorize]
        [HttpGet]
        public HttpResponseMessage ValidatePasswordUser()
        {
            try
            {
                var usuarioId = Request.Headers.GetValues("UsuarioId").FirstOrDefault();
                if (!Guid.TryParse(usuarioId, out Guid usuId))
                {
                    throw new Exception("Não foi possível obter o id do usuário!");
                }
                var password = Request.Headers.GetValues("Password").FirstOrDefault();
                var dataHoraCliente = Request.Headers.GetValues("DataHoraCliente").FirstOrDefault();

                if (string.IsNullOrEmpty(password.Trim()))
                {
                    throw new Exception("A senha não é válida!");
                }

                var success = Repository.ValidateLegacyPasswordUser(usuId, password, dataHoraCliente);

                return Request.CreateResponse(HttpStatusCode.OK, success);
            }
            catch (Exception erro)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, erro.Message);
            }
        }
        #endregion
    }
}
