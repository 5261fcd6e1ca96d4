/*
 * Lists supplier entities of type code "FOR" for OData clients through a hand-built query on
 * View_List_Entidades. The SQL string grows in a fixed order: type filter, optional company
 * filter, optional caller condition, then ordering by name. ToODataSource then applies the
 * client's query options to it.
 */
using System;
using System.Web.Http.OData.Query;

using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Entidades.Lists;
using FenteDex.EFModel;
using FenteDex.Library.BaseObjects;

namespace FenteDex.Repository.Entidades
{
    public class FornecedoresRepository
        : EntidadeRepositoryBase<FornecedorList>
    {
        #region Construtores

        public FornecedoresRepository()
        : base("FOR") { }

        #endregion

        #region Métodos


        public override ODataSource<FornecedorList> ODataList(ODataQueryOptions<FornecedorList> options, string empresaid, string auxiliar, string empresaAtivaId)
        {
            string sql = "SELECT "+
                          "vle.Id "+
                          ",vle.Codigo "+
                          ", vle.DataExclusao"+
                          ",vle.Nome "+
                          ",vle.NomeFantasia "+
                          ",vle.Cidade "+
                          ",vle.UF "+
                          ",vle.Desativado "+
                          ",vle.OperadorCaixa "+
                          ",vle.Vendedor "+
                    "FROM "+
                          "View_List_Entidades vle "+
            "WHERE " +
                    "vle.TipoId = '" + _typeId + "'";
            if (!String.IsNullOrEmpty(empresaid))
            {
                // Doubling each single quote keeps the company id inside its SQL string literal.
                // An empty or null empresaid skips the company filter, so suppliers under every
                // parent are listed.
                string empresa = empresaid.Replace("'", "''");
                sql = sql + $"AND vle.ParentId = '{empresa}' ";
            }

             if (!String.IsNullOrEmpty(auxiliar))
            {
                // auxiliar is appended verbatim as one more predicate, so it must be a complete
                // SQL condition. The ORDER BY is added after it.
                sql += "AND " + auxiliar;
            }
             sql += " ORDER BY vle.Nome,vle.NomeFantasia";

            return this.ToODataSource<FornecedorList>(sql, options);
        }
        #endregion
    }
}
