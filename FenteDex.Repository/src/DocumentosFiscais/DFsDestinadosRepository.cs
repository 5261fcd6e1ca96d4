/*
 * Manages fiscal documents received for a company in dfe07_destinadas and the per-company
 * distribution state in dfe12_distribuicaoinfo. That state holds the last NSU queried and whether
 * a query is running. GetDFeDistribuicaoInfo creates the state on first use.
 * SetConsultaEmAndamento marks a query as running under the current session and clears the mark
 * only for that same session. SetUltimoNSU records the new NSU and releases the mark when a query
 * ends. The other methods list and fetch received documents and update their status.
 */
using Dapper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.Http.OData.Query;
using FenteDex.BaseModels.DocumentosFiscais;
using FenteDex.BaseModels.DocumentosFiscais.Enums;
using FenteDex.BaseModels.DocumentosFiscais.Lists;
using FenteDex.EFModel;
using FenteDex.Library.BaseObjects;

namespace FenteDex.Repository.DocumentosFiscais
{
    public class DFsDestinadosRepository : RepositoryBase<DFDestinada>
    {
        public DFsDestinadosRepository() : base() { }

        public DFsDestinadosRepository(ModelDb modelcontext = null) : base(modelcontext) { }

        public DFDistribuicaoInfo GetDFeDistribuicaoInfo(Guid empresaid)
        {
            var dist = ModelContext.DFeDistribuicaoInfo.FirstOrDefault(x => x.EmpresaId == empresaid);
            // A company with no distribution row gets one created and saved at once, with NSU "1"
            // left-padded to 15 digits, so the returned row is always persisted.
            if (dist == null)
            {
                dist = new DFDistribuicaoInfo()
                {
                    EmpresaId = empresaid,
                    UltimoNSU = "1".PadLeft(15, '0')
                };
                ModelContext.DFeDistribuicaoInfo.Add(dist);
                ModelContext.SaveChanges();
            }
            return dist;
        }

        public IEnumerable<string> GetDocumentosPendentesDownload(string empresaid)
        {
            // Returns only ids of this company's documents whose pending-download flag is 1.
            string sql = "SELECT dd.dfe07_id FROM dfe07_destinadas dd WHERE dd.ent01_empresaid = @EmpresaId " +
                         $" AND dd.dfe07_downloadpendente = 1 ";
            return Query<string>(sql, new { EmpresaId = empresaid });
        }

        public string GetDocumentoXmlById(string id)
        {
            // Id matches either the document id directly or, through the join on access key,
            // dfe01_id converted to text, so an access key and an internal id find the same XML;
            // only the first result is returned.
            string sql = $"SELECT dd.dfe07_xml FROM dfe07_destinadas dd " +
                       $"LEFT JOIN dfe01_informacoes di ON dd.dfe07_id = di.dfe01_chaveacesso " +
                       "WHERE dd.dfe07_id = @Id OR CONVERT(varchar(50), di.dfe01_id) = @Id";
            return QueryFirstOrDefault<string>(sql, new { Id = id });
        }

        public ODataSource<DFDestinadaList> ODataList(string empresaid, ODataQueryOptions<DFDestinadaList> options)
        {
            // Single quotes in empresaid are doubled before the value is placed in the literal,
            // rows with situation "Excluída" are left out, and ToODataSource applies the OData
            // options on top of this base query.
            string sql = "SELECT ChaveAcesso, DataEmissao, EmitenteCodigo, EmitenteNome, Numero, Serie, Valor, Situacao, SituacaoManifestacao " +
                        $"FROM View_DF_Destinadas " +
                        $"WHERE EmpresaId = '{empresaid?.Replace("'", "''")}' " +
                         "AND Situacao <> 'Excluída' ";
            return ToODataSource<DFDestinadaList>(sql, options);
        }

        public void SetConsultaEmAndamento(string empresaid, bool value = true)
        {
            var parametros = new DynamicParameters();
            parametros.Add("EmpresaId", empresaid);
            parametros.Add("SessionId", Convert.ToString(SessionId));
            // true stores the current SessionId with the flag and false writes NULL to both. The
            // extra condition on false limits the reset to a row held by this same session, so a
            // query started by another session stays marked as running.
            var sql = $"UPDATE dfe12_distribuicaoinfo SET " +
                    $"dfe12_consultaemandamento = {(value ? 1 : 0)} , seg03_id = {(value ? "@SessionId" : "NULL")} WHERE ent01_empresaid = @EmpresaId";
            if (!value)
            {
                sql += " AND seg03_id = @SessionId";
            }
            ExecuteSqlCommand(sql, CommandType.Text, parametros);
        }

        public bool SetDocumentIsRemove(string empresaId, string chaveAcesso)
        {
            var parametros = new DynamicParameters();
            parametros.Add("ChaveAcesso", chaveAcesso);
            parametros.Add("EmpresaId", empresaId);
            // Situation 7 is written directly, and the method returns true however many rows
            // changed.
            var sql = "UPDATE dfe07_destinadas SET dfe07_situacao = 7 WHERE dfe07_id = @ChaveAcesso AND ent01_empresaid = @EmpresaId ";
            ExecuteSqlCommand(sql, CommandType.Text, parametros);
            return true;
        }

        public void SetUltimoNSU(string empresaid, string ultimonsu, int docscount)
        {
            // A null or empty NSU leaves the row untouched.
            if (string.IsNullOrEmpty(ultimonsu))
            {
                return;
            }
            var parametros = new DynamicParameters();
            // Padded to 15 digits, so "345" becomes "000000000000345". The same update stores the
            // document count, stamps the query time with GETDATE() and releases both the running
            // flag and the session.
            parametros.Add("UltimoNSU", ultimonsu.PadLeft(15, '0'));
            parametros.Add("EmpresaId", empresaid);
            var sql = "UPDATE dfe12_distribuicaoinfo SET " +
                        "dfe12_ultimonsu = @UltimoNSU" +
                        $", dfe12_quantidadedocumentos = {docscount}" +
                        $", dfe12_datahoraultimaconsulta = GETDATE(), dfe12_consultaemandamento = 0 " +
                        ", seg03_id = NULL WHERE ent01_empresaid = @EmpresaId ";
            ExecuteSqlCommand(sql, CommandType.Text, parametros);
        }

        public void UpdateDFeStatus(string chnfe, SituacaoDFe status, string motivo = null, bool downloadpendente = false)
        {
            var parametros = new DynamicParameters();
            parametros.Add("ChaveAcesso", chnfe);
            var sql = $"UPDATE dfe07_destinadas SET " +
                        $"dfe07_situacao = {(int)status} ";
            // Download flag and reason change only when a reason is given; the reason is stored
            // prefixed with the status number, so status 3 with "x" becomes "3 - x". Without a
            // reason only the situation changes.
            if (!string.IsNullOrEmpty(motivo))
            {
                parametros.Add("Motivo", $"{(int)status} - {motivo}");
                sql += $", dfe07_downloadpendente = {(downloadpendente ? 1 : 0)} " +
                        ", dfe07_motivo = @Motivo ";
            }
            sql += "WHERE dfe07_id = @ChaveAcesso";
            ExecuteSqlCommand(sql, CommandType.Text, parametros);
        }
    }
}
