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
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.EFModel;
using FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar;
using FenteDex.Repository.DocumentosVendas;
using FenteDex.Repository.Entidades;
using FenteDex.Repository.Produtos;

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
        /// é o XML do protocolo, 2 o PDF do DANFE gerado dele. Um só documento sem compactar volta como o próprio
        /// arquivo; senão, um zip com um arquivo por chave. Null quando não há arquivo.
        /// </summary>
        public byte[] ExportDocumentos(ExportDocumentos filtro, bool compactar = true)
        {
            if (filtro.TipoArquivo != 1 && filtro.TipoArquivo != 2)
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

            return ArquivoDocumentos(docs, filtro.TipoArquivo, compactar);
        }

        /// <summary>
        /// O arquivo da exportação (XML ou PDF do DANFE) dos documentos lidos; o modelo do DANFE vem da chave
        /// de acesso (55 NF-e em retrato, os demais NFC-e em bobina de 80 mm).
        /// </summary>
        public static byte[] ArquivoDocumentos(List<DFExportData> docs, int tipoArquivo, bool compactar)
        {
            if (!docs.Any())
                return null;

            byte[] danfe(DFExportData doc)
            {
                var nfe = doc.ChaveAcesso.GetDataFromChaveDFe().Modelo == "55";
                return doc.Xml.ToPDFByteArray(nfe ? Documento.NFe : Documento.NFCe, nfe ? Orientacao.Retrato : Orientacao.Continuo_80mm, null, true);
            }

            if (!compactar && docs.Count == 1)
                return tipoArquivo == 2 ? danfe(docs[0]) : System.Text.Encoding.UTF8.GetBytes(docs[0].Xml.DecompressFromBase64());

            using (var zip = new ZipFile())
            using (var stream = new System.IO.MemoryStream())
            {
                foreach (var doc in docs)
                {
                    if (tipoArquivo == 2)
                        zip.AddEntry($"{doc.ChaveAcesso}.pdf", danfe(doc));
                    else
                        zip.AddEntry($"{doc.ChaveAcesso}.xml", doc.Xml.DecompressFromBase64(), System.Text.Encoding.UTF8);
                }
                zip.Save(stream);
                return stream.ToArray();
            }
        }

        #endregion

        #region [ GERAÇÃO ]

        /// <summary>
        /// Acrescenta ao item os tributos das regras da classificação fiscal do produto: as da transação e modelo do
        /// documento (rel39) quando houver, senão as da classificação (rel02) para o tipo de operação; no estado do
        /// emitente (no do destinatário em operação interestadual) e para o tipo de cliente (contribuinte quando o
        /// destinatário tem IE), a regra "ambos" quando não há a do tipo. Empresa fora do regime normal (CRT 3) leva
        /// o ICMS como SN, com o CSOSN. Sem regra de PIS/COFINS, o documento de saída leva os CSTs de venda da
        /// classificação com as alíquotas da empresa. tributacao escolhe o grupo gerado: "%" todos, "ICMS",
        /// "PISCOFINS" ou "CBSIBS".
        /// </summary>
        public void GeraTributosDFe(DFInformacao informacao, DFProduto produto, Produto cadastro, EmpresaInfo empresa, string tributacao)
        {
            var classificacao = cadastro?.ClassificacaoFiscal;
            if (classificacao == null)
                return;

            var grupos = new Dictionary<string, string[]> { ["ICMS"] = new[] { "ICMS", "SN" }, ["PISCOFINS"] = new[] { "PIS", "COFINS" }, ["CBSIBS"] = new[] { "CBS", "IBS" } };
            bool gera(string tributoid) => tributacao == "%" || (tributacao != null && grupos.TryGetValue(tributacao, out var ids) && ids.Contains(tributoid));

            var endereco = informacao.EntidadeDF?.Endereco;
            // O código IBGE do município começa pelo do estado (3550308: 35).
            var estadoid = informacao.DestinoOperacao == "2" && endereco?.CidadeId > 0 ? endereco.CidadeId / 100000 : empresa.Endereco.EstadoId;
            var cliente = string.IsNullOrEmpty(endereco?.InscricaoEstadual) ? "2" : "1";
            var regimeNormal = empresa.CRT == "3";

            // Nas regras por transação o tipo de alíquota 2 é por quantidade; nas da classificação, 1 (ad rem).
            var transacao = classificacao.Transacoes?.FirstOrDefault(a => a.TransacaoId == informacao.TransacaoId && a.ModeloDFe == informacao.Modelo && a.Tributos?.Any() == true);
            var regras = transacao != null
                ? transacao.Tributos.Select(a => new REL02_PRD04XAUX01
                {
                    EstadoId = a.EstadoId, TipoCliente = a.TipoCliente, TributoId = a.TributoId, Aliquota = a.Aliquota, AliquotaST = a.AliquotaST,
                    CodigoBeneficio = a.CodigoBeneficio, CSOSN = a.CSOSN, CSTId = a.CSTId, PercentualDiferimento = a.PercentualDiferimento,
                    PercentualMVA = a.PercentualMVA, PercentualReducaoBase = a.PercentualReducaoBase, PercentualReducaoBaseST = a.PercentualReducaoBaseST,
                    TipoAliquota = a.TipoAliquota == 2 ? 1 : 0, Tributo = a.Tributo
                })
                : (classificacao.Tributos ?? new List<REL02_PRD04XAUX01>()).Where(a => new[] { informacao.TipoOperacao, "A" }.Contains(string.IsNullOrEmpty(a.TipoOperacao) ? "S" : a.TipoOperacao));

            var novos = new List<DFProdutoTributo>();
            foreach (var regra in regras.Where(a => a.EstadoId == estadoid && (a.TipoCliente == cliente || a.TipoCliente == "0"))
                                        .GroupBy(a => a.TributoId).Select(g => g.OrderBy(a => a.TipoCliente == "0").First()))
            {
                var icms = regra.TributoId == "ICMS" || regra.TributoId == "SN";
                var tributoid = icms ? (regimeNormal ? "ICMS" : "SN") : regra.TributoId;
                if (gera(tributoid))
                    novos.Add(CalculaTributo(produto, regra, tributoid, icms && !regimeNormal ? regra.CSOSN : regra.CSTId, classificacao.OrigemMercadoria));
            }

            if (informacao.TipoOperacao == "S")
            {
                // CST 01 e 02 são tributados pela alíquota (os demais sem valor).
                decimal aliquota(string cst, decimal valor) => cst == "01" || cst == "02" ? valor : 0;

                if (gera("PIS") && !novos.Any(a => a.TributoId == "PIS"))
                    novos.Add(CalculaTributo(produto, new REL02_PRD04XAUX01 { Aliquota = aliquota(classificacao.CstPISVenda, empresa.AliquotaPis) }, "PIS", classificacao.CstPISVenda, classificacao.OrigemMercadoria));
                if (gera("COFINS") && !novos.Any(a => a.TributoId == "COFINS"))
                    novos.Add(CalculaTributo(produto, new REL02_PRD04XAUX01 { Aliquota = aliquota(classificacao.CstCofinsVenda, empresa.AliquotaCofins) }, "COFINS", classificacao.CstCofinsVenda, classificacao.OrigemMercadoria));
            }

            if (produto.Tributos == null)
                produto.Tributos = new List<DFProdutoTributo>();

            var id = produto.Tributos.Select(a => a.Id).DefaultIfEmpty().Max();
            foreach (var tributo in novos)
            {
                tributo.Id = ++id;
                tributo.InformacaoId = informacao.Id;
                tributo.ItemId = produto.Id;
                produto.Tributos.Add(tributo);
            }
        }

        /// <summary>
        /// Valores de um tributo do item pela regra: base no total líquido com a redução (ou, ad rem, a quantidade
        /// tributável com a alíquota por unidade), menos o diferimento; a ST sobre o total com a MVA e a redução da
        /// ST, descontado o tributo próprio. No SN, CSOSN 101 e 201 levam o crédito.
        /// </summary>
        private static DFProdutoTributo CalculaTributo(DFProduto produto, REL02_PRD04XAUX01 regra, string tributoid, string cst, int origem)
        {
            decimal arredonda(decimal valor) => Math.Round(valor, 2, MidpointRounding.AwayFromZero);

            var tributo = new DFProdutoTributo
            {
                Aliquota = regra.Aliquota,
                AliquotaST = regra.AliquotaST,
                BCReducao = regra.PercentualReducaoBase,
                BCReducaoST = regra.PercentualReducaoBaseST,
                CodigoBeneficio = regra.CodigoBeneficio,
                ClassTribId = regra.ClassTribId,
                CompoemCusto = regra.Tributo?.CompoemCusto ?? false,
                CSTId = cst,
                MargemAdicional = regra.PercentualMVA,
                OrigemMercadoria = origem,
                TributoId = tributoid
            };

            if (regra.Aliquota > 0)
            {
                tributo.BCValor = regra.TipoAliquota == 1 ? produto.QuantidadeTributavel : arredonda(produto.TotalLiquido * (1 - regra.PercentualReducaoBase / 100));
                tributo.Valor = arredonda(tributo.BCValor * regra.Aliquota / (regra.TipoAliquota == 1 ? 1 : 100));
                tributo.Valor -= arredonda(tributo.Valor * regra.PercentualDiferimento / 100);
            }

            if (regra.AliquotaST > 0)
            {
                tributo.BCValorST = arredonda(produto.TotalLiquido * (1 + regra.PercentualMVA / 100) * (1 - regra.PercentualReducaoBaseST / 100));
                tributo.ValorST = Math.Max(0, arredonda(tributo.BCValorST * regra.AliquotaST / 100) - tributo.Valor);
            }

            if (tributoid == "SN" && (cst == "101" || cst == "201"))
            {
                tributo.CreditoAliquota = tributo.Aliquota;
                tributo.CreditoValor = tributo.Valor;
            }

            return tributo;
        }

        /// <summary>
        /// Grava a NF-e (55) de saída da transferência: emitida pela empresa de origem para a de destino, com os
        /// produtos que saíram do estoque de origem pelo custo atual na data, o CFOP de transferência da
        /// classificação fiscal e os tributos dela. Devolve o id do documento, ou null quando não foi gravado.
        /// </summary>
        public long? GeraNFTransferencia(TransferenciaEstoque transferencia)
        {
            var origem = GetEmpresaInfo(transferencia.EmpresaOrigemId.ToString(), false, false) ?? throw new Exception($"Dados do emitente não puderam ser encontrados. Id({transferencia.EmpresaOrigemId})");
            var destino = GetEmpresaInfo(transferencia.EmpresaDestinoId.ToString(), false, false) ?? throw new Exception($"Dados do destinatário não puderam ser encontrados. Id({transferencia.EmpresaDestinoId})");

            var informacao = new DFInformacao
            {
                AmbienteSefaz = IsDebugSystem ? "2" : origem.AmbienteSefaz,
                DataHoraEmissao = transferencia.Data,
                DestinoOperacao = origem.Endereco.EstadoId == destino.Endereco.EstadoId ? "1" : "2",
                EmpresaId = transferencia.EmpresaOrigemId,
                EntidadeDF = new Nominal { Codigo = destino.Codigo, EntidadeId = transferencia.EmpresaDestinoId, Endereco = destino.Endereco.ToEnderecoNominal(), Nome = destino.Nome.Sanitize() },
                Modelo = "55",
                NaturezaOperacao = "Transferência de mercadoria",
                Serie = origem.SerieNFe,
                TimeZoneSefaz = DateTime.Now.ToString("zzz"),
                TipoFinalidade = "1",
                TipoOperacao = "S",
                TransacaoId = "DFE-SAI"
            };

            if (!string.IsNullOrWhiteSpace(transferencia.Observacao))
                informacao.InformacoesContribuinte = transferencia.Observacao.Sanitize();

            using (var produtosRepository = new ProdutosRepository(ModelContext))
            {
                var itemid = 0;
                foreach (var item in transferencia.Produtos.Where(a => a.Tipo == "S"))
                {
                    var cadastro = ModelContext.Produtos.Find(item.ProdutoId);
                    var quantidade = (decimal)item.QuantidadeTransferencia;
                    var valorUnitario = produtosRepository.GetCustoAtual(origem.Id, item.ProdutoId, transferencia.Data);
                    // Como o CFOP da NF de ajuste no envio: 5 dentro do estado, 6 para fora.
                    var cfop = cadastro.ClassificacaoFiscal.CFOPTransferencia;

                    var produto = new DFProduto
                    {
                        Id = ++itemid,
                        CodigoANP = cadastro.CodigoANP,
                        CodigoCEST = cadastro.CodigoCEST,
                        CodigoCFOP = string.IsNullOrEmpty(cfop) ? cfop : (informacao.DestinoOperacao == "2" ? "6" : "5") + cfop.Substring(1),
                        CodigoNCM = cadastro.CodigoNCM,
                        DescricaoANP = string.IsNullOrEmpty(cadastro.CodigoANP) ? null : GetANPInfo(cadastro.CodigoANP)?.Nome,
                        EscalaQuantidade = cadastro.EscalaQuantidade,
                        EscalaValorUnitario = cadastro.EscalaValorUnitario,
                        ProdutoCodigo = cadastro.Codigo,
                        ProdutoDescricao = cadastro.Descricao.Sanitize(),
                        ProdutoId = cadastro.Id,
                        Quantidade = quantidade,
                        QuantidadeTributavel = quantidade,
                        TotalBruto = Math.Round(quantidade * valorUnitario, 2),
                        UnidadeId = cadastro.UnidadeMedidaId,
                        ValorUnitario = valorUnitario,
                        ValorUnitarioOriginal = valorUnitario
                    };
                    produto.TotalLiquido = produto.TotalBruto;

                    GeraTributosDFe(informacao, produto, cadastro, origem, "%");
                    informacao.Produtos.Add(produto);
                }
            }

            informacao.Total = new DFTotal
            {
                TotalDocumento = informacao.Produtos.Sum(a => a.TotalLiquido),
                TotalProdutos = informacao.Produtos.Sum(a => a.TotalBruto)
            };

            return AddOrUpdate(informacao) is not null ? informacao.Id : (long?)null;
        }

        /// <summary>
        /// Gera a NF-e (55) das vendas pagas em conta corrente que entraram na fatura (as que ainda não têm
        /// documento fiscal), para o cliente do título da fatura, e grava o documento no título.
        /// </summary>
        public void GerarNFFatura(string numeroFatura)
        {
            var titulo = QueryFirstOrDefault<(long Id, Guid? EntidadeId)>("SELECT TOP (1) ft.fin03_id, ft.ent01_entidadeid FROM fin03_titulos ft " +
                                                                          "WHERE ft.fin03_numero = @numeroFatura AND ft.aux10_id = 'FAT' AND ft.fin03_removidocaixa = 0", new { numeroFatura });
            if (titulo.Id == 0)
                throw new Exception($"Título não localizado para a fatura {numeroFatura}.");

            var vendas = Query<long>("SELECT DISTINCT dp.dvs01_id FROM fin09_movimentacoescc fm " +
                                     "INNER JOIN dvs03_pagamentos dp ON fm.fin09_origemid = CONCAT(dp.dvs01_id, '-', dp.dvs03_id) " +
                                     "INNER JOIN dvs01_informacoes di ON di.dvs01_id = dp.dvs01_id " +
                                     "WHERE fm.fin09_fatura = @numeroFatura AND fm.aux10_id = 'CC' AND fm.fin09_situacao <> 'ETO' AND fm.fin09_removidocaixa = 0 " +
                                     "AND di.dfe01_id IS NULL", new { numeroFatura }).ToList();

            Nominal destinatario = null;
            if (titulo.EntidadeId.HasValue)
            {
                using (var clientesRepository = new ClientesRepository(ModelContext))
                    destinatario = clientesRepository.GetNominalData(titulo.EntidadeId.Value);
            }

            using (var vendasRepository = new DocumentosVendasRepository(ModelContext))
            {
                var dfeid = vendasRepository.GeraNF(new DFVendaData { Ids = vendas, Destinatario = destinatario, ModeloDFe = "55" });
                if (dfeid > 0)
                    ExecuteSqlCommand("UPDATE fin03_titulos SET dfe01_id = @dfeid WHERE fin03_id = @id", CommandType.Text, new { dfeid, id = titulo.Id });
            }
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
