/*
 * Loads API token records. The two lookups add a WHERE clause to the shared TokenApi.GetSqlQuery
 * text and ask SQL Server for one JSON object, which JsonQuery turns into a TokenApi. ODataList
 * instead builds a flat row set that ToODataSource filters and pages.
 */
using System;
using FenteDex.BaseModels.Seguranca;
using FenteDex.BaseModels.Seguranca.List;
using FenteDex.Library.BaseObjects;

namespace FenteDex.Repository.Seguranca
{
    public class TokenApiRepository
        : RepositoryBase<TokenApi>
    {
        public override TokenApi SearchTyped(Guid? empresaid, params object[] keyValues)
        {
            var cmdText = string.Concat(
                TokenApi.GetSqlQuery(),
                "WHERE ",
                $@"sc.seg04_id = '{keyValues[0]?.ToString().Replace("'", "''")}' ",
                "FOR JSON PATH, WITHOUT_ARRAY_WRAPPER;"
            );

            return JsonQuery<TokenApi>(cmdText);
        }

        public TokenApi GetByClientSecret(string secret)
        {
            var cmdText = string.Concat(
                TokenApi.GetSqlQuery(),
                "WHERE sc.seg04_secret = '",
                secret?.Replace("'", "''"),
                "' FOR JSON PATH, WITHOUT_ARRAY_WRAPPER;"
            );

            return JsonQuery<TokenApi>(cmdText);
        }

        public ODataSource<TokenApiList> ODataList(System.Web.Http.OData.Query.ODataQueryOptions<TokenApiList> options)
        {
            var cmdText = 
                "SELECT " +
                    "sc.seg04_id AS Id, " +
                    "sc.seg04_datacriacao AS DataCriacao, " +
                    "sc.seg04_diasvalidade AS DiasValidade, " +
                    "sc.seg04_secret AS Secret, " +
                    "sc.seg04_scopes AS Scopes, " +
                    "sc.seg02_alteracaoid AS UsuarioAlteracaoId, " +
                    "suAlt.seg02_login AS UsuarioAlteracaoNome, " +
                    "sc.seg02_cadastroid AS UsuarioCadastroId, " +
                    "suCad.seg02_login AS UsuarioCadastroNome " +
                "FROM seg04_tokensapi sc " +
                    "INNER JOIN dbo.seg02_usuarios suCad ON sc.seg02_cadastroid = suCad.seg02_id " +
                "LEFT JOIN dbo.seg02_usuarios suAlt ON sc.seg02_alteracaoid = suAlt.seg02_id ";

            return ToODataSource<TokenApiList>(cmdText, options);
        }
    }
}
