/*
 * Abstract base for entity repositories that adds shared lookups on top of BaseRepository. It
 * reads system information and a company record, and it finds ANP product information. The ANP
 * lookup tries the local product table first and falls back to a remote HTTP service. The company
 * query is a text template whose placeholders are filled before JsonQuery deserializes the result.
 */
using Newtonsoft.Json;
using System;
using System.Data;
using System.Diagnostics;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using FenteDex.BaseModels.Auxiliares;
using FenteDex.BaseModels.Sistema;
using FenteDex.BaseModels.Tipos;
using FenteDex.EFLibrary.Infrastructure.Repository;
using FenteDex.EFModel;
using FenteDex.Library.BaseObjects;
using FenteDex.Repository.Cadastros;
using Dapper;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Entidades.Proxy;

namespace FenteDex.Repository
{
    // ReSharper disable once InconsistentNaming
    public abstract class RepositoryBase<TEntity> : BaseRepository<TEntity, ModelDb> where TEntity : FenteDex.Library.BaseObjects.EntityBase
    {
        private InformacoesDoSistema GetInfos()
        {
            var query = InformacoesDoSistema.GetSqlQuery();
            return QueryFirstOrDefault<InformacoesDoSistema>(query);
        }
        /// <summary>
        /// Each read calls GetInfos, so the query runs again on every access; nothing is cached
        /// here.
        /// </summary>
        public InformacoesDoSistema SystemInfo => GetInfos();
        /// <summary>
        /// Set once per instance: true only if a debugger was attached when the repository was
        /// created.
        /// </summary>
        protected readonly bool IsDebugSystem = Debugger.IsAttached;
        /// <summary>
        /// Construtor
        /// </summary>
        /// <param name="modelcontext">Se modelContext for <value>null</value> será usado o datacontext da configuração</param>
        public RepositoryBase(ModelDb modelcontext = null) : base(modelcontext) { }

        public ANP GetANPInfo(string codigoanp)
        {
            ANP anpInfo = null; 
            try
            {
                var sqlQuery = "SELECT TOP (1) dp.dfe03_descricaoanp Nome, dp.dfe03_unidadetributavel UnidadeMedida FROM dfe03_produtos dp WHERE dp.dfe03_codigoanp = @codigoanp AND dp.dfe03_descricaoanp IS NOT NULL AND dp.dfe03_unidadetributavel IS NOT NULL";
                // Only a product row with both the description and the taxable unit filled counts
                // as a local hit.
                anpInfo = QueryFirstOrDefault<ANP>(sqlQuery, new { codigoanp });
                if (anpInfo != null)
                {
                    return anpInfo;
                }
                // There is no local match, so the code asks the remote ANP service for the code.
                var httpWebClient = new System.Net.WebClient();
                var urlServico = $"https://anp.servico.example/rest/Service.svc/getanpinfo/{codigoanp}";
                var data = httpWebClient.DownloadData(urlServico);
                var jsonretorno = System.Text.Encoding.UTF8.GetString(data);
                if (string.IsNullOrEmpty(jsonretorno))
                {
                    // This is thrown inside the try, so the catch below logs it and the method
                    // returns null.
                    throw new Exception($"Não foi possível encontrar a descrição para o seguinte código ANP:{codigoanp}");
                }
                anpInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<ANP>(jsonretorno)
                          ?? throw new Exception($"Não foi possível converter os dados para o seguinte código ANP:{codigoanp}");
            }
            catch (Exception e)
            {
                // Any failure is logged and swallowed, so callers must handle a null result
                // instead of an exception.
                Logger.Error($"Erro ao buscar a descrição ANP para o código {codigoanp}. Detalhes: {e.Message}", e);
            }
            return anpInfo;
        }
        public EmpresaInfo GetEmpresaInfo(string id, bool includelargeinfo = true, bool isHolding = false)
        {
            var query = Entidade.GetEmpresaInfoSqlQuery(includelargeinfo, isHolding);
            query = query.Replace("{0}", "");
            // Single quotes in id are doubled before it goes into the SQL text, so O'X becomes
            // 'O''X'. For a holding the leading AND is left out.
            query = query.Replace("{1}", $"{(isHolding ? "" : "AND ")} ee.ent01_id = '{id?.Replace("'", "''")}'");
            // Fills {2} with the SQL Server JSON option WITHOUT_ARRAY_WRAPPER, which drops the
            // surrounding array brackets.
            query = query.Replace("{2}", $", WITHOUT_ARRAY_WRAPPER");
            return JsonQuery<EmpresaInfo>(query);
        }
    }
}
