using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Dapper;
using FenteDex.BaseModels.DocumentosFiscais.Proxy;
using FenteDex.BaseModels.DocumentosVendas.Proxy;
using FenteDex.BaseModels.Entidades.Proxy;
using FenteDex.BaseModels.Estoques;
using FenteDex.BaseModels.Produtos;
using FenteDex.Library.Extensions;
using Ionic.Zip;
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
        /// O documento pelo id com todo o conteúdo da consulta do documento (itens, pagamentos, protocolos e
        /// EmpresaInfo do emitente, que o mapeamento não carrega); null quando não existe.
        /// </summary>
        public override DFInformacao SearchTyped(Guid? empresaid, params object[] keyValues)
        {
            var sql = $"{DFInformacao.GetSqlQuery()} WHERE di.dfe01_id = @id FOR JSON PATH, WITHOUT_ARRAY_WRAPPER;";

            return JsonQuery<DFInformacao>(sql, new { id = long.Parse(keyValues[0].ToString()) });
        }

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

        /// <summary>
        /// Marca o documento como cancelado (data e usuário do cancelamento) e o devolve à fila do DataTrack.
        /// </summary>
        public bool CancelDFe(long id)
        {
            var sql = "UPDATE dfe01_informacoes SET dfe01_situacao = @situacao, dfe01_datahoracancelamento = GETDATE(), " +
                      "seg02_usuariocancelamentoid = @usuario, dfe01_dtkstamp = NULL WHERE dfe01_id = @id";

            return ExecuteSqlCommand(sql, CommandType.Text, new { id, situacao = (int)SituacaoDFe.Cancelado, usuario = UserId }) > 0;
        }

        /// <summary>
        /// Tributos aproximados (Lei 12.741) do item pela tabela IBPT do NCM no estado: percentuais federal
        /// (nacional), estadual e municipal sobre o total líquido. Sem linha na tabela, chave nula e valores zero.
        /// </summary>
        public (string chave, decimal vlrEstadual, decimal vlrFederal, decimal vlrMunicipal) GetIBPTTotal(string codigoNcm, string ufId, decimal totalLiquido)
        {
            var sql = "SELECT TOP (1) ib.aux06_chave Chave, ib.aux06_nacional Nacional, ib.aux06_estadual Estadual, ib.aux06_municipal Municipal " +
                      "FROM aux06_ibptax ib WHERE ib.aux04_id = @codigoNcm AND ib.aux01_id = @ufId ORDER BY ib.aux06_excecao";

            var ibpt = Query(sql, new { codigoNcm, ufId }).FirstOrDefault();
            if (ibpt == null)
                return (null, 0, 0, 0);

            decimal valor(object aliquota) => Math.Round(totalLiquido * Convert.ToDecimal(aliquota) / 100, 2, MidpointRounding.AwayFromZero);
            return ((string)ibpt.Chave, valor(ibpt.Estadual), valor(ibpt.Nacional), valor(ibpt.Municipal));
        }

        /// <summary>
        /// Ids dos documentos de saída da empresa a transmitir: pendentes e em contingência (só os em
        /// contingência quando somenteContingencia).
        /// </summary>
        public IEnumerable<long> GetDocumentosPendentes(string empresaid, bool somenteContingencia)
        {
            var sql = "SELECT di.dfe01_id FROM dfe01_informacoes di WHERE di.ent01_empresaid = @empresaid AND di.dfe01_tipooperacao = 'S' " +
                      "AND di.dfe01_situacao IN @situacoes ORDER BY di.dfe01_id";

            var situacoes = somenteContingencia ? new[] { (int)SituacaoDFe.Contigencia } : new[] { (int)SituacaoDFe.Pendente, (int)SituacaoDFe.Contigencia };
            return Query<long>(sql, new { empresaid, situacoes }).ToList();
        }

        /// <summary>
        /// Documentos de saída do mês anterior que ficaram em falha voltam a pendentes, para a mesma passada os
        /// transmitir.
        /// </summary>
        public int VerificaDocumentosPendentesMesAnterior(string empresaid)
        {
            var inicioMes = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            var sql = "UPDATE dfe01_informacoes SET dfe01_situacao = @pendente WHERE ent01_empresaid = @empresaid AND dfe01_tipooperacao = 'S' " +
                      "AND dfe01_situacao = @falha AND dfe01_datahoraemissao >= @inicio AND dfe01_datahoraemissao < @fim";

            return ExecuteSqlCommand(sql, CommandType.Text, new { empresaid, pendente = (int)SituacaoDFe.Pendente, falha = (int)SituacaoDFe.Falha, inicio = inicioMes.AddMonths(-1), fim = inicioMes });
        }

        /// <summary>
        /// Documentos autorizados da venda (dvs01_informacoes) de origem, para o evento de conferência financeira (e-Conf).
        /// </summary>
        public IEnumerable<long> GetEventosEconfIds(string origemId)
        {
            var sql = "SELECT di.dfe01_id FROM dvs01_informacoes dv INNER JOIN dfe01_informacoes di ON di.dfe01_id = dv.dfe01_id " +
                      "WHERE dv.dvs01_id = @origemId AND di.dfe01_situacao = @autorizado";

            return Query<long>(sql, new { origemId, autorizado = (int)SituacaoDFe.Autorizado }).ToList();
        }

        /// <summary>
        /// Troca os tributos dos itens do documento gravado (mesma chave e tipo de operação) pelos do documento
        /// lido do XML, item a item pelo número do item.
        /// </summary>
        public void DocumentoRecalcularTributos(DFInformacao informacao)
        {
            var id = DocumentAlreadyAdded(informacao.ChaveAcesso, informacao.TipoOperacao);
            if (id == null)
                return;

            var documento = ModelContext.DFInformacoes.Include("Produtos.Tributos").First(a => a.Id == id.Value);
            foreach (var produto in documento.Produtos)
            {
                var lido = informacao.Produtos.FirstOrDefault(a => a.Id == produto.Id);
                if (lido?.Tributos == null)
                    continue;

                ModelContext.DFProdutosTributos.RemoveRange(produto.Tributos.ToList());
                foreach (var tributo in lido.Tributos)
                {
                    tributo.InformacaoId = documento.Id;
                    tributo.ItemId = produto.Id;
                    tributo.Produto = null;
                    tributo.CST = null;
                    tributo.ClassificacaoTributaria = null;
                    ModelContext.DFProdutosTributos.Add(tributo);
                }
            }
            ModelContext.SaveChanges();
        }

        #region [ EXPORTAÇÃO ]

        /// <summary>
        /// Documentos da empresa emitidos no período (tipo de operação E/S, modelo aceita '%') com o XML do
        /// protocolo (base64 compactado, como gravado em dfe10_protocolos). Com classificacaoid, só os que têm
        /// item de produto dessa classificação fiscal; limite 0 traz todos.
        /// </summary>
        public IEnumerable<DFExportData> GetDocumentosDFsFromPeriodo(string empresaid, string tipo, string modelo, DateTime dataI, DateTime dataF, long? classificacaoid = null, int limite = 0)
        {
            var sql = $"SELECT {(limite > 0 ? "TOP (@limite) " : "")}di.dfe01_id Id, di.dfe01_chaveacesso ChaveAcesso, dp.dfe10_xml Xml " +
                      "FROM dfe01_informacoes di " +
                      "LEFT JOIN dfe10_protocolos dp ON dp.dfe10_chaveacesso = di.dfe01_chaveacesso " +
                      "WHERE di.ent01_empresaid = @empresaid AND di.dfe01_tipooperacao LIKE @tipo AND di.dfe01_modelo LIKE @modelo " +
                      "AND di.dfe01_datahoraemissao >= @dataI AND di.dfe01_datahoraemissao < @dataF " +
                      (classificacaoid.HasValue ? "AND EXISTS (SELECT 1 FROM dfe03_produtos dp3 INNER JOIN prd01_produtos pr ON pr.prd01_id = dp3.prd01_id WHERE dp3.dfe01_id = di.dfe01_id AND pr.prd04_id = @classificacaoid) " : "") +
                      "ORDER BY di.dfe01_datahoraemissao";

            return Query<DFExportData>(sql, new { empresaid, tipo, modelo, dataI = dataI.Date, dataF = dataF.Date.AddDays(1), classificacaoid, limite }).ToList();
        }

        /// <summary>
        /// Arquivos dos documentos do filtro (ids em DocsIds, separados por vírgula, ou o período): TipoArquivo 1
        /// é o XML do protocolo. Um só documento sem compactar volta como o próprio XML; senão, um zip com um XML
        /// por chave. Null quando não há arquivo.
        /// </summary>
        public byte[] ExportDocumentos(ExportDocumentos filtro, bool compactar = true)
        {
            if (filtro.TipoArquivo != 1)
                return null;

            var situacoes = new List<int>();
            if (filtro.Confirmados) situacoes.Add((int)SituacaoDFe.Autorizado);
            if (filtro.Cancelados) situacoes.Add((int)SituacaoDFe.Cancelado);

            var ids = (filtro.DocsIds ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(a => long.Parse(a.Trim())).ToList();

            var sql = "SELECT di.dfe01_id Id, di.dfe01_chaveacesso ChaveAcesso, dp.dfe10_xml Xml " +
                      "FROM dfe01_informacoes di " +
                      "INNER JOIN dfe10_protocolos dp ON dp.dfe10_chaveacesso = di.dfe01_chaveacesso " +
                      "WHERE di.ent01_empresaid = @EmpresaId AND di.dfe01_modelo LIKE @Modelo AND di.dfe01_tipooperacao LIKE @Tipo AND di.dfe01_situacao IN @situacoes " +
                      (ids.Any() ? "AND di.dfe01_id IN @ids " : "") +
                      (filtro.DataInicial.HasValue ? "AND di.dfe01_datahoraemissao >= @DataInicial " : "") +
                      (filtro.DataFinal.HasValue ? "AND di.dfe01_datahoraemissao < @DataFinal " : "");

            var docs = Query<DFExportData>(sql, new
            {
                filtro.EmpresaId,
                Modelo = filtro.Modelo ?? "%",
                Tipo = filtro.Tipo ?? "%",
                situacoes,
                ids,
                DataInicial = filtro.DataInicial?.Date,
                DataFinal = filtro.DataFinal?.Date.AddDays(1),
            }).Where(a => !string.IsNullOrEmpty(a.Xml)).ToList();

            if (!docs.Any())
                return null;

            if (!compactar && docs.Count == 1)
                return System.Text.Encoding.UTF8.GetBytes(docs[0].Xml.DecompressFromBase64());

            using (var zip = new ZipFile())
            using (var stream = new System.IO.MemoryStream())
            {
                foreach (var doc in docs)
                    zip.AddEntry($"{doc.ChaveAcesso}.xml", doc.Xml.DecompressFromBase64(), System.Text.Encoding.UTF8);
                zip.Save(stream);
                return stream.ToArray();
            }
        }

        #endregion

        #region [ GERAÇÃO ] (não escritos: o cálculo de tributos e a montagem da NF não se deixam tirar dos chamadores)

        public void GeraTributosDFe(DFInformacao informacao, DFProduto produto, Produto cadastro, EmpresaInfo empresa, string tributacao)
        {
            throw new NotImplementedException("GeraTributosDFe: cálculo de tributos do documento não disponível.");
        }

        public long? GeraNFTransferencia(TransferenciaEstoque transferencia)
        {
            throw new NotImplementedException("GeraNFTransferencia: geração da NF de transferência não disponível.");
        }

        public void GerarNFFatura(string numeroFatura)
        {
            throw new NotImplementedException("GerarNFFatura: geração da NF da fatura não disponível.");
        }

        #endregion

        #region [ DATATRACK ]

        /// <summary>
        /// Ids dos documentos ainda não enviados ao DataTrack: autorizados que não referenciam outro documento, ou
        /// cancelados quando cancelados.
        /// </summary>
        public IEnumerable<string> DtkGetPendingPayloads(bool cancelados)
        {
            var sql = "SELECT di.dfe01_id FROM dbo.dfe01_informacoes di WHERE di.dfe01_dtkstamp IS NULL AND di.dfe01_situacao = @situacao " +
                      (cancelados ? "" : "AND NOT EXISTS (SELECT 1 FROM dbo.dfe02_referenciados dr WHERE dr.dfe01_id = di.dfe01_id) ") +
                      "ORDER BY di.dfe01_id";

            return Query<string>(sql, new { situacao = (int)(cancelados ? SituacaoDFe.Cancelado : SituacaoDFe.Autorizado) });
        }

        /// <summary>
        /// Ids dos documentos autorizados que referenciam outros (ajuste/complemento), enviados depois dos demais.
        /// </summary>
        public IEnumerable<string> DtkGetPendingRefPayloads()
        {
            var sql = "SELECT di.dfe01_id FROM dbo.dfe01_informacoes di WHERE di.dfe01_dtkstamp IS NULL AND di.dfe01_situacao = @situacao " +
                      "AND EXISTS (SELECT 1 FROM dbo.dfe02_referenciados dr WHERE dr.dfe01_id = di.dfe01_id) ORDER BY di.dfe01_id";

            return Query<string>(sql, new { situacao = (int)SituacaoDFe.Autorizado });
        }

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
