namespace FenteDex.Library.Helpers
{
    using Newtonsoft.Json;
    using NLog;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Text;
    using FenteDex.Library.DataObjects.MQProxys;
    using FenteDex.Library.Enumerations;
    using FenteDex.Library.Pay.Commons.Extensions;

    /// <summary>
    /// Chamadas ao servidor de atualizações (TSUS) e dados comuns ao cliente e ao servidor.
    /// </summary>
    public static class UpdateCommonsHelper
    {
        /// <summary>Produto servidor (API) no servidor de atualizações.</summary>
        public static readonly Guid CONST_Server = new Guid("5d0e3f8a-2c41-4b7e-9a63-1f0c7d2b8e41");

        /// <summary>Produto cliente no servidor de atualizações.</summary>
        public static readonly Guid CONST_Client = new Guid("a3b9c6d2-7e15-4f08-8d4a-6c2e9f1b3a57");

        /// <summary>
        /// Endereço base do servidor de atualizações, da variável de ambiente FENTEDEX_URLTSUS.
        /// </summary>
        public static string UrlTsus { get; set; } = Environment.GetEnvironmentVariable("FENTEDEX_URLTSUS");

        /// <summary>
        /// O produto cliente atualiza o cliente; qualquer outro, o servidor.
        /// </summary>
        public static eUpdateInfo Get_UpdateInfo(Guid produtoId) =>
            produtoId == CONST_Client ? eUpdateInfo.Client : eUpdateInfo.Server;

        /// <summary>
        /// Versão do arquivo, ou null quando o arquivo não existe.
        /// </summary>
        public static FileVersionInfo File_Exist(string fileName) =>
            !string.IsNullOrEmpty(fileName) && File.Exists(fileName) ? FileVersionInfo.GetVersionInfo(fileName) : null;

        /// <summary>
        /// Requisição ao servidor de atualizações; falhas de rede saem como WebException.
        /// </summary>
        public static T Request_Tsus<T>(VerbsEnum verb, Logger logger, string parameters, object body = null)
        {
            var request = (HttpWebRequest)WebRequest.Create(UrlTsus.TrimEnd('/') + "/" + parameters.TrimStart('/'));
            request.Method = verb.GetPixEnumDescription();
            request.Accept = "application/json";
            if (body != null)
            {
                byte[] data = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body));
                request.ContentType = "application/json";
                request.ContentLength = data.Length;
                using (var stream = request.GetRequestStream())
                    stream.Write(data, 0, data.Length);
            }
            using (var response = (HttpWebResponse)request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                string json = reader.ReadToEnd();
                logger?.Debug($"TSUS {request.Method} {parameters}: {(int)response.StatusCode}");
                return JsonConvert.DeserializeObject<T>(json);
            }
        }

        /// <summary>
        /// Informa ao servidor de atualizações o sistema e seus módulos.
        /// </summary>
        public static void InfoTs_Modulos(SystemInfo info, Logger logger)
        {
            try
            {
                Request_Tsus<object>(VerbsEnum.POST, logger, "infomodulos", info);
            }
            catch (Exception ex)
            {
                logger?.Info("Erro ao enviar informações dos módulos: " + ex.Message);
            }
        }

        /// <summary>
        /// Informa ao servidor de atualizações os dados da empresa.
        /// </summary>
        public static void InfoTs_Data(DataInfo data, Logger logger)
        {
            try
            {
                Request_Tsus<object>(VerbsEnum.POST, logger, "infodata", data);
            }
            catch (Exception ex)
            {
                logger?.Info("Erro ao enviar informações da empresa: " + ex.Message);
            }
        }

        /// <summary>
        /// Informa os executáveis do produto instalados na pasta da aplicação.
        /// </summary>
        public static void InfoTs_Modulos(string pathRootApp, Guid idHolding, eUpdateInfo eUpdtInfo, Logger logger)
        {
            var produto = eUpdtInfo == eUpdateInfo.Client ? CONST_Client : CONST_Server;
            var modulos = Directory.Exists(pathRootApp)
                ? Directory.GetFiles(pathRootApp, "*.exe").Select(File_Exist).Where(a => a != null)
                    .Select(a => new ModuleInfo
                    {
                        Name = Path.GetFileNameWithoutExtension(a.FileName),
                        MachineName = Environment.MachineName,
                        Products = a.ProductName,
                        GuidProduct = produto.ToString(),
                        Version = a.FileVersion
                    }).ToList()
                : new List<ModuleInfo>();

            InfoTs_Modulos(new SystemInfo { Clientid = idHolding.ToString(), ProductId = produto.ToString(), Modules = modulos }, logger);
        }
    }
}
