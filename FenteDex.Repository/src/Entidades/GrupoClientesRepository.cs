/*
 * Serves customer groups of type code "GRP". It lists groups for OData clients under a company's
 * parent, issues the next group code, and reads a group's financial account and member customers.
 * Each query is a SQL string run through the base query helpers, with ids written into the text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Entidades.Lists;
using FenteDex.EFModel;
using FenteDex.Library.BaseObjects;
using Dapper;
using System.Web.Http.OData.Query;

namespace FenteDex.Repository.Entidades
{
    public class GrupoClientesRepository : EntidadeRepositoryBase<GrupoClienteList>
    {
        #region Construtores

        public GrupoClientesRepository()
            : base("GRP")
        {
        }
        #endregion

        #region Métodos
        public override ODataSource<GrupoClienteList> ODataList(ODataQueryOptions<GrupoClienteList> options, string empresaid = null, string auxiliar = null, string empresaAtivaId = null)
        {

            // Groups are matched against the parent of empresaid, found through its 'EMP' link,
            // not against empresaid itself. If that link is missing, the subquery yields NULL and
            // no group is listed. The exceptions join is scoped to empresaAtivaId.
            string sql = @"SELECT Id ,Nome ,DataExclusao,Desativado ,ISNULL (re36.rel36_ativo, 1) AS ExcecaoAtivada ,Quantidade FROM View_List_GrupoClientes LEFT JOIN rel36_ent01xexcecoesrelacionamentos re36 ON re36.ent01_id = Id AND re36.ent01_empresaid = '"+empresaAtivaId?.Replace("'", "''")+"' AND re36.rel36_ativo = 1 WHERE TipoId = '" + _typeId + "' AND ParentId = (SELECT re.ent01_parentid FROM rel01_ent01xtip01 re WHERE re.ent01_id = '"+empresaid?.Replace("'", "''")+ "' AND re.tip01_id = 'EMP') ";



            if (!String.IsNullOrEmpty(auxiliar))
            {
                sql += "AND " + auxiliar;
            }

            return this.ToODataSource<GrupoClienteList>(sql, options);
        }

        /// <summary>
        /// Takes the next number from the named select NextCode_GrupoCliente and turns 0 (also what
        /// an empty result gives) into 1. It then pads to three digits: 7 gives "007", while 1234
        /// stays "1234".
        /// </summary>
        public string GetNextCode()
        {
            string sqlCommand = ModelContext.GetSelect("NextCode_GrupoCliente");
            int num = QueryFirstOrDefault<int>(sqlCommand);
            if (num == 0)
                ++num;
            return num.ToString("000");
        }

        /// <summary>
        /// Returns the code of the checking account linked as the group's control account. The
        /// result is null when the entity is not a 'GRP' group flagged with a credit limit, or has
        /// no such account.
        /// </summary>
        public string GetGrupoClienteFinanceiro(Guid entidadeId)
        {
            string sqlCommand = "SELECT " +
                    "fin.fin07_codigo " +
                "FROM " +
                    "dbo.ent01_entidades ent " +
                    "INNER JOIN dbo.rel01_ent01xtip01 rel ON rel.ent01_id = ent.ent01_id " +
                    "INNER JOIN dbo.fin07_contascorrentes fin ON fin.fin07_id = rel.fin07_controleid " +
                "WHERE " +
                    "rel.tip01_id = 'GRP' " +
                    "AND ent.ent01_possuilimitecredito = 1 " +
                    $"AND ent.ent01_id = '{entidadeId}' ";

            return QueryFirstOrDefault<string>(sqlCommand);
        }

        /// <summary>
        /// Members are the entities whose ent01_grupoid is this group, ordered by name, with
        /// document codes masked by FN_MaskCpfCnpj. The list is empty when there are none.
        /// </summary>
        public List<ClienteList> GetClientesGrupo(Guid entidadeId)
        {
            string sql = "SELECT " +
                "ee.ent01_id Id, " +
                "dbo.FN_MaskCpfCnpj(ee.ent01_codigo) Codigo, " +
                "ee.ent01_nome Nome " +
            "FROM " +
                "ent01_entidades ee " +
            "WHERE " +
                 $"ee.ent01_grupoid = '{entidadeId}' " +
            "ORDER BY " +
                "ee.ent01_nome ";

            return Query<ClienteList>(sql).ToList();
        }
        #endregion
    }
}
