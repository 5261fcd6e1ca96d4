/*
 * Fetches one Servico by appending a WHERE filter, on either its id or its service type, to the
 * base query from Servico.GetSqlQuery(), then has JsonQuery deserialize the JSON that SQL Server
 * returns.
 */
using FenteDex.BaseModels.Sistema;
using FenteDex.BaseModels.Sistema.Enums;
using FenteDex.EFLibrary;
using Dapper;
using System;
using System.Data.SqlClient;

namespace FenteDex.Repository.Sistema
{
    public class ServicoRepository : RepositoryBase<Servico>
    {

        public ServicoRepository()
            : base(null)
        {
        }

        public override object Search(Guid? empresaid, params object[] keyValues)
        {
            return SearchTyped(empresaid, keyValues);
        }

        public override Servico SearchTyped(Guid? empresaid, params object[] keyValues)
        {
            // Only the first key is read; "42" gives id 42, and non-numeric text makes long.Parse
            // throw.
            long id = long.Parse(keyValues[0].ToString());
            // WITHOUT_ARRAY_WRAPPER returns a single object rather than an array.
            string sql = string.Format($"{Servico.GetSqlQuery()}" +
                " WHERE " +
                string.Format($"si.sis22_id = {id} ") +
                $" FOR JSON PATH, WITHOUT_ARRAY_WRAPPER;");

            return JsonQuery<Servico>(sql);
        }

        public Servico GetServicoByTipo(TipoServico tipoServico)
        {
            string sql = string.Format($"{Servico.GetSqlQuery()}" +
                " WHERE " +
                string.Format($"si.sis22_tiposervico = {(int)tipoServico} ") +
                $" FOR JSON PATH, WITHOUT_ARRAY_WRAPPER;");

            return JsonQuery<Servico>(sql);
        }
    }
}
