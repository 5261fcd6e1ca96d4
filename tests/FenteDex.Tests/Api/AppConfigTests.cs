using System;
using System.IdentityModel.Tokens.Jwt;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using FenteDex.Api;
using FenteDex.Api.Security;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.DataObjects.Config;
using Xunit;

namespace FenteDex.Tests
{
    public class ApiAppConfigTests
    {
        [Fact]
        public void GetAppConfig_LeAppConfigDoSite_EWebConfigTemAConexaoDoTenant()
        {
            // appconfig.json of the site root: GetAppConfig reads it from the application's base folder.
            var app = new WebApiApplication();
            // GetAppConfig and _appConfig are private and reached by name. Renaming either makes
            // GetMethod or GetField return null and these lines throw.
            typeof(WebApiApplication).GetMethod("GetAppConfig", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(app, null);
            var config = (AppConfig)typeof(WebApiApplication).GetField("_appConfig", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(app);

            Assert.Equal(typeof(WebApiApplication).Assembly.GetName().Version.ToString(), config.Version);
            Assert.True(Guid.TryParse(config.AppId, out _));
            // The tenant connection string carries a {db_name} placeholder that is filled from
            // DbName.
            Assert.Contains("{db_name}", config.Tenant.DbCnnString);

            // The entry PreStart writes (name Tenant.Id) is the one the EF model reads (SessionInfo.CnnStrName).
            var web = XDocument.Load(Path.Combine(TestPaths.Root, "FenteDex.Api", "Web.config"));
            // Single() requires Web.config to hold exactly one connection string entry.
            var entry = web.Root.Element("connectionStrings").Elements("add").Single();
            Assert.Equal(new SessionInfo(config).CnnStrName, (string)entry.Attribute("name"));
            Assert.Equal(config.Tenant.DbCnnString.Replace("{db_name}", config.Tenant.DbName), (string)entry.Attribute("connectionString"));
            Assert.Equal(config.Tenant.DbCnnProvider, (string)entry.Attribute("providerName"));
        }

        [Fact]
        public void RequestInterceptor_TokenRecusadoSemOrigin_Responde401()
        {
            // A token signed with another key, sent as a program (not a browser) sends it: with no Origin header.
            var chave = new Microsoft.IdentityModel.Tokens.SymmetricSecurityKey(Encoding.UTF8.GetBytes("outra chave, de outro emissor, 32+"));
            var token = new JwtSecurityTokenHandler().WriteToken(new JwtSecurityToken(expires: DateTime.UtcNow.AddHours(1),
                signingCredentials: new Microsoft.IdentityModel.Tokens.SigningCredentials(chave, Microsoft.IdentityModel.Tokens.SecurityAlgorithms.HmacSha256)));
            var request = new HttpRequestMessage(HttpMethod.Get, "http://localhost/api/security/getstationid");
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);

            // A real HttpClientHandler sits behind the interceptor, so the 401 has to come from
            // the interceptor itself.
            using (var invoker = new HttpMessageInvoker(new RequestInterceptor { InnerHandler = new HttpClientHandler() }))
                Assert.Equal(HttpStatusCode.Unauthorized, invoker.SendAsync(request, CancellationToken.None).Result.StatusCode);
        }
    }
}
