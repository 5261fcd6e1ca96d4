/*
 * Reads attachment rows from dbo.sis20_anexos through the base repository's query helpers. Both
 * methods match on the origin id column sis20_origemid, not on the row id sis20_id.
 */
using Dapper;
using System.Linq;
using System.Web.Http.OData.Query;
using System.Web;
using FenteDex.EFLibrary;
using FenteDex.Library.BaseObjects;
using FenteDex.BaseModels.Sistema;
using FenteDex.BaseModels.Sistema.Lists;
using Newtonsoft.Json;
using System.Data.Entity.Core.Objects;
using System.Dynamic;

namespace FenteDex.Repository.Sistema
{
    public class AnexoRepository : RepositoryBase<Anexo>
    {
        public AnexoRepository() : base(null) { }

        public Anexo GetDadosAnexo(string id)
        {
            // Each column is aliased to an Anexo property name so the mapper can fill it. If
            // several attachments share one origin id, only the first row returned is used, and
            // the query sets no order.
            var query = @"SELECT ax.sis20_id Id , ax.sis20_conteudo ConteudoBytes , ax.sis20_datahora DataHora , ax.sis20_nome Nome , ax.sis20_origem Origem , ax.sis20_origemid OrigemId , ax.sis20_tipo Tipo FROM dbo.sis20_anexos ax WHERE ax.sis20_origemid = @id";
            return QueryFirstOrDefault<Anexo>(query, new { id });
        }

        public string GetAnexoFilenameById(string id)
        {
            var query = "SELECT ax.sis20_nome Nome FROM dbo.sis20_anexos ax WHERE ax.sis20_origemid = @id ";
            // When no row matches, FirstOrDefault over an empty sequence of strings gives null.
            return Query<string>(query, new { id }).FirstOrDefault();
        }
    }
}
