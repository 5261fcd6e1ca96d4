/*
 * Reads and updates entries in sis19_listanegra. GetListaNegra lists either active or removed
 * entries, together with the logins of the users who added and removed them.
 * GetOutrasInformacoesCliente gathers account details for one entity in two queries.
 * RemoveListaNegra marks an entry as removed by setting its removal date and removal user; it does
 * not delete the row.
 */
using Dapper;
using System;
using System.Data;
using System.Collections.Generic;
using System.Web.Http.OData.Query;
using System.Web;
using FenteDex.EFLibrary;
using FenteDex.Library.BaseObjects;
using FenteDex.BaseModels.Sistema;
using FenteDex.BaseModels.Sistema.Lists;
using Newtonsoft.Json;
using System.Data.Entity.Core.Objects;
using System.Dynamic;
using FenteDex.BaseModels.Sistema.Proxy;
using System.Linq;

namespace FenteDex.Repository.Sistema
{
    public class ListaNegraRepository : RepositoryBase<ListaNegra>
    {
        public ListaNegraRepository() : base(null) { }

        public List<ListaNegra> GetListaNegra(bool removidos = false)
        {
            // With removidos false, an entry is listed only when both the removal date and the
            // removal user are null; with true, only when both are set. Rows where just one of the
            // two is set appear in neither list. Cliente is 1 when the entry is linked to an
            // entity and 0 otherwise. Codigo passes through FN_MaskCpfCnpj, so callers get the
            // masked form. The INNER JOIN drops entries whose inclusion user is missing from
            // seg02_usuarios, while the LEFT JOIN keeps entries that were never removed.
            var query = @"SELECT ln.sis19_id Id 
                        , IIF(ln.ent01_id IS NULL, 0, 1) Cliente 
                        , dbo.FN_MaskCpfCnpj(ln.sis19_codigo) Codigo 
                        , ln.sis19_datainclusao DataInclusao 
                        , ln.sis19_dataremocao DataRemocao 
                        , ln.ent01_id EntidadeId 
                        , ln.sis19_motivo Motivo 
                        , ln.sis19_nome Nome 
                        , ln.sis19_tipoentrada TipoEntrada 
                        , ln.sis19_tiposaida TipoSaida 
                        , UPPER(sgi.seg02_login) UsuarioInclusaoNome 
                        , UPPER(sgr.seg02_login) UsuarioRemocaoNome 
                        FROM sis19_listanegra ln 
                        INNER JOIN seg02_usuarios sgi ON sgi.seg02_id = ln.seg02_usuarioinclusaoid 
                        LEFT JOIN seg02_usuarios sgr ON sgr.seg02_id = ln.seg02_usuarioremocaoid 
                        WHERE ln.sis19_dataremocao " + (removidos ? "IS NOT NULL" : "IS NULL") +
                        " AND ln.seg02_usuarioremocaoid " + (removidos ? "IS NOT NULL" : "IS NULL") +
                        " ORDER BY ln.sis19_nome ";
            return Query<ListaNegra>(query).ToList();
        }

        public ListaNegraOutrasInfo GetOutrasInformacoesCliente(string entidadeId)
        {
            // The account filter fin07_tipo = 'CLI' sits in the ON clause. An entity without such
            // an account still returns a row, just without account columns.
            var query = @"SELECT  fc.fin07_id ContaId , ee.ent01_matricula Matricula , ee.ent01_datacadastro DataCadastro , fc.fin07_databloqueio DataBloqueio , fc.fin07_saldoatual SaldoAtual " +
                        "FROM ent01_entidades ee LEFT JOIN fin07_contascorrentes fc ON fc.ent01_id = ee.ent01_id AND fc.fin07_tipo = 'CLI' WHERE ee.ent01_id = @entidadeId";
            // The result is read into a value tuple. When no entity matches, the default tuple
            // comes back with ContaId 0.
            var dataConta = QueryFirstOrDefault<(int ContaId, string Matricula, DateTime DataCadastro, DateTime? DataBloqueio, decimal SaldoAtual)>(query, new { entidadeId });
            // A ContaId of 0 means no account was found, and the method then returns null.
            if(dataConta.ContaId == 0)
            {
                return null;
            }
            query = @"SELECT TOP(1) fm.fin09_data DataMov , fm.fin09_valor Valor FROM fin09_movimentacoescc fm WHERE " +
                       $"fm.fin07_id = {dataConta.ContaId} " +
                        "ORDER BY fm.fin09_data DESC;";
            // Only the most recent movement by date is read. If the account has no movements, the
            // default tuple's DateTime.MinValue and 0 go into the result unchanged.
            var dataMov = QueryFirstOrDefault<(DateTime DataMov, decimal Valor)>(query);
            return new ListaNegraOutrasInfo
            {
                DataBloqueio = dataConta.DataBloqueio,
                DataUltMovimentacao = dataMov.DataMov,
                Matricula = dataConta.Matricula,
                ParceiroDesde = dataConta.DataCadastro,
                SaldoAtual = dataConta.SaldoAtual,
                ValorUltMovimentacao = dataMov.Valor,
            };
        }

        public bool RemoveListaNegra(ListaNegra registro)
        {
            var query = $@"UPDATE sis19_listanegra SET " +
                        "sis19_dataremocao = @dataRemocao " +
                        ", seg02_usuarioremocaoid = @usuarioRemocaoId " +
                        $"WHERE " +
                        $"sis19_id = {registro.Id}";
            var pparams = new DynamicParameters();
            // The removal date is sent as text formatted down to the minute, so any seconds are
            // dropped before it is stored.
            pparams.Add("@dataRemocao", $"{registro.DataRemocao:yyyy-MM-dd HH:mm}");
            pparams.Add("@usuarioRemocaoId", registro.UsuarioRemocaoId);
            ExecuteSqlCommand(query, CommandType.Text, pparams);
            // Returns true whatever the number of rows updated. Exceptions are not caught here, so
            // they reach the caller.
            return true;
        }
    }
}
