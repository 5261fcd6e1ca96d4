/*
 * Lists one company's authorization tokens by building a SQL query and passing it, with the OData
 * query options, to the base class's ToODataSource. The query adds the requesting user, the
 * authorizing user (found through a fixed slice of the authorization key) and an optional operator
 * entity.
 */
using System;
using System.Web.Http.OData.Query;
using FenteDex.BaseModels.Sistema;
using FenteDex.Library.BaseObjects;

namespace FenteDex.Repository.Sistema
{
    /// <summary>
    /// Repositório para a entidade TokenAutorizacao
    /// </summary>
    public class TokenAutorizacoesRepository : RepositoryCommom
    {
        #region Construtores

        public TokenAutorizacoesRepository() : base(null)
        {
        }

        #endregion

        #region Métodos

        /// <summary>
        /// Método que retorna lista de Tokens no formato to TokenAutorizacaoList
        /// </summary>
        /// <param name="options"></param>
        /// <returns></returns>
        public ODataSource<TokenAutorizacaoList> ODataList (ODataQueryOptions<TokenAutorizacaoList> options, string empresaId)
        {
            // Doubles each single quote so the company id stays inside the quoted literal, e.g.
            // "a'b" becomes "a''b"; a null id stays null and interpolates as empty text.
            string empresaIdSeguro = empresaId?.Replace("'", "''");
            // SUBSTRING is 1-based, so the authorizer id is characters 4 to 39 of the key; the
            // inner join on that slice drops tokens whose slice matches no user, while the left
            // join keeps tokens without an operator.
            string sql = $@"SELECT st.sis17_id AS Id
          ,CAST(SUBSTRING (st.sis17_chaveautorizacao, 4, 36) AS VARCHAR(36)) AS AutorizadorId
          ,UPPER (aut.seg02_login) AS AutorizadorNome
          ,st.sis17_chaveautorizacao AS ChaveAutorizacao
          ,st.sis17_datahora AS DataHora
          ,st.ent01_empresaId AS EmpresaId
          ,st.ent01_operadorid AS OperadorId
          ,CASE WHEN st.ent01_operadorid IS NULL THEN 'NÃO INFORMADO' 
                ELSE CONCAT (ee.ent01_nome, ' (', ee.ent01_codigo, ')') 
		   END AS OperadorNome
          ,st.sis17_origem AS Origem
          ,st.sis17_origemid AS OrigemId
          ,st.seg02_id AS UsuarioId
          ,UPPER (su.seg02_login) AS UsuarioNome
      FROM dbo.sis17_tokenautorizacoes st
INNER JOIN dbo.seg02_usuarios su ON su.seg02_id = st.seg02_id
INNER JOIN dbo.seg02_usuarios aut ON aut.seg02_id = SUBSTRING (st.sis17_chaveautorizacao, 4, 36)
 LEFT JOIN dbo.ent01_entidades ee ON ee.ent01_id = st.ent01_operadorid
     WHERE st.ent01_empresaId = '{empresaIdSeguro}'";
            // The OData options go along with the raw SQL to the base class helper, which builds
            // the returned source.
            return ToODataSource<TokenAutorizacaoList>(sql, options);
        }

        #endregion
    }
}
