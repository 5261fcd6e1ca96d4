using Dapper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Http.OData.Query;
using FenteDex.BaseModels.Sistema;
using FenteDex.BaseModels.Sistema.Combos;
using FenteDex.BaseModels.Sistema.Lists;
using FenteDex.Library.BaseObjects;

namespace FenteDex.Repository.Sistema
{
    /// <summary>
    /// Classe de acesso a dados referente as etiquetas
    /// </summary>
    /// <seealso cref="RepositoryCommom" />
    public class EtiquetasRepository:RepositoryCommom
    {
        /// <summary>
        /// Lista as etiquetas por segmento
        /// </summary>
        /// <param name="empresaid">ID da empresa</param>
        /// <param name="tipo">Tipo de segmento</param>
        /// <returns>Coleção de etiquetas</returns>
        public IEnumerable<ComboEtiqueta> GetComboEtiquetas(Guid empresaid, string tipo)
        {
            var sqlQuery = $"SELECT " +
                $"se.sis09_id Id, " +
                $"se.sis09_descricao Descricao " +
                $"FROM sis09_etiquetas se WHERE " +
                $"se.ent01_empresaid = '{empresaid}' " +
                $"AND se.sis09_segmento = @tipo";

            // The segment is bound as a parameter, while the company Guid is placed in the text.
            return Query<ComboEtiqueta>(sqlQuery, new { tipo });
        }

        /// <summary>
        /// Busca informações da etiqueta por Id
        /// </summary>
        public Etiqueta GetEtiquetaInfo(int id)
        {

            // Returns null when no label has this id.
            var retorno = ModelContext.Etiquetas.Where(x => x.Id == id).ToList();
            return retorno.FirstOrDefault();
        }

        #region IMPRIMIR ETIQUETAS
        /// <summary>
        /// Gera o conteúdo da etiqueta para imprimir
        /// </summary>
        /// <returns>byte</returns>
        public byte[] GetImpressaoEtiquetaProduto(int id, Guid empresaid, string produtocodigo)
        {
            dynamic produto = null;

            var etiqueta = ModelContext.Etiquetas.FirstOrDefault(x => x.Id == id);
            if (etiqueta == null)
                throw new InvalidOperationException($"Informações da etiqueta não encontrados!\nEtiquetaId:{id}");
            if (etiqueta.Segmento == "PRD")
                produto = QueryFirstOrDefault<dynamic>(etiqueta.FonteSql, new { produtocodigo, empresaid });
            if (produto == null)
                throw new Exception($"Dados do produto com o código {produtocodigo} não encontrados!");

            // Each {name} in the template is a placeholder. The text between the braces must match
            // a column name returned by FonteSql exactly.
            IEnumerable<string> parametros = Regex.Matches(etiqueta.Conteudo, @"\{(.+?)\}").Cast<Match>().Select(m => m.Groups[1].Value);
            var retorno = etiqueta.Conteudo;
            foreach (var field in parametros)
            {
                var listNames = ((IDictionary<String, Object>)produto).Keys.ToList();
                // A placeholder with no matching column turns into a null key and throws. A column
                // whose value is NULL is printed as empty text.
                var value = ((IDictionary<String, Object>)produto)[listNames.FirstOrDefault(x => x == field)];
                // Every occurrence of the placeholder is replaced at once, so repeated names are
                // simply processed again with no further effect.
                retorno = retorno.Replace($"{{{field}}}", value?.ToString() ?? string.Empty);
            }
            return Encoding.UTF8.GetBytes(retorno);
        }
        #endregion

        /// <summary>
        /// Retorna informações das impressões de etiquetas
        /// </summary>
        public ODataSource<ImpressaoEtiquetaList> ODataList(string empresaid, ODataQueryOptions<ImpressaoEtiquetaList> options)
        {
            var sqlQuery = $"SELECT Id," +
            $"DataCriacao ," +
            $"Descricao ," +
            $"EmpresaId ," +
            $"Etiqueta ," +
            $"UltimaImpressao ," +
            $"QtdProdutos" +
            $" FROM View_List_ImpressoesEtiquetas " +
            $"WHERE EmpresaId = '{empresaid?.Replace("'", "''")}'";
            return ToODataSource<ImpressaoEtiquetaList>(sqlQuery, options);
        }


    }
}
