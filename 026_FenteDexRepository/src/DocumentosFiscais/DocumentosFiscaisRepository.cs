using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Dapper;
using FenteDex.BaseModels.DocumentosFiscais;
using FenteDex.BaseModels.DocumentosFiscais.Enums;
using FenteDex.EFModel;

namespace FenteDex.Repository.DocumentosFiscais
{
    /// <summary>
    /// Documentos fiscais (dfe01_informacoes): situação junto à SEFAZ, protocolo de autorização e o
    /// envio ao DataTrack.
    /// </summary>
    public class DocumentosFiscaisRepository : RepositoryBase<DFInformacao>
    {
        public DocumentosFiscaisRepository(ModelDb modelcontext = null) : base(modelcontext) { }

        /// <summary>
        /// Marca o documento como autorizado, ou em contingência quando contingencia, e grava o
        /// protocolo com o XML do processo.
        /// </summary>
        public bool ConfirmaAutorizacao(long id, string chaveacesso, string dataautorizacao, string numeroprotocolo, string xmlprocesso, bool contingencia = false)
        {
            using (var protRepo = new DFeProtocolosRepository(ModelContext))
            {
                protRepo.SaveProtocolo(chaveacesso, dataautorizacao, numeroprotocolo, "DFe", id.ToString(), xmlprocesso, contingencia: contingencia);
            }

            var sql = "UPDATE dfe01_informacoes SET dfe01_chaveacesso = @chaveacesso, dfe01_situacao = @situacao, dfe01_motivoerro = NULL, dfe01_xmlerro = NULL " +
                      "WHERE dfe01_id = @id";

            var situacao = contingencia ? SituacaoDFe.Contigencia : SituacaoDFe.Autorizado;
            return ExecuteSqlCommand(sql, CommandType.Text, new { id, chaveacesso, situacao = (int)situacao }) > 0;
        }

        /// <summary>
        /// Grava a situação do documento com a mensagem e o XML enviado (os dois podem vir nulos).
        /// </summary>
        public void AtualizaSituacaoDFe(long dfid, SituacaoDFe situacao, string mensagem, string xmlEnviado)
        {
            var sql = "UPDATE dfe01_informacoes SET dfe01_situacao = @situacao, dfe01_motivoerro = @mensagem, dfe01_xmlerro = @xmlEnviado WHERE dfe01_id = @dfid";

            ExecuteSqlCommand(sql, CommandType.Text, new { dfid, situacao = (int)situacao, mensagem, xmlEnviado });
        }

        /// <summary>
        /// Id do documento já gravado com a chave e o tipo de operação, ou null.
        /// </summary>
        public long? DocumentAlreadyAdded(string chave, string tipoOperacao)
        {
            var sql = "SELECT TOP (1) di.dfe01_id FROM dfe01_informacoes di WHERE di.dfe01_chaveacesso = @chave AND di.dfe01_tipooperacao = @tipoOperacao";

            return QueryFirstOrDefault<long?>(sql, new { chave, tipoOperacao });
        }

        /// <summary>
        /// Verdadeiro quando outro documento referencia este pela chave de acesso.
        /// </summary>
        public bool ParticipaNFReferenciada(long id)
        {
            var sql = "SELECT COUNT(1) FROM dfe02_referenciados dr " +
                      "INNER JOIN dfe01_informacoes di ON di.dfe01_chaveacesso = dr.dfe02_chaveacesso " +
                      "WHERE di.dfe01_id = @id AND dr.dfe01_id <> di.dfe01_id";

            return QueryFirstOrDefault<int>(sql, new { id }) > 0;
        }

        #region [ DATATRACK ]

        public string DtkGetPendingPayload(string id)
        {
            var sql = $"{DFInformacao.GetSqlQuery(true)} " +
                      "WHERE di.dfe01_id = @id " +
                      "FOR JSON PATH, WITHOUT_ARRAY_WRAPPER;";

            var jsons = Query<string>(sql, new { id });

            return jsons is not null ? string.Join("", jsons) : null;
        }

        public bool DtkStampId(string id)
        {
            var sql = "UPDATE dbo.dfe01_informacoes SET dfe01_dtkstamp = @stamp WHERE dfe01_id = @id;";

            return ExecuteSqlCommand(sql, CommandType.Text, new DynamicParameters(new { id, stamp = DateTimeOffset.Now.ToUnixTimeSeconds().ToString() })) > 0;
        }

        #endregion
    }
}
