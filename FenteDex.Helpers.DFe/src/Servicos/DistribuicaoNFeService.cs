/*
 * Imports NF-e documents from the national distribution web service and turns them into
 * DFInformacao records. QueryDocumentos fetches either an NSU sweep or a single access key, and
 * stores every returned summary or full document through AddDFeDestinada. DownloadNFe and
 * ImportarNFe deserialize a stored or supplied nfeProc and run it through HandleNFeProc. They then
 * classify it as entry, exit or return by comparing its parties with the company's CNPJ/CPF. The
 * methods that call SEFAZ load the company's certificate into SefazHelper before their first
 * request. ManifestaDocumento sends recipient events, and RecalculoTributos reprocesses stored XML
 * to refresh tax data.
 */
namespace FenteDex.Helpers.DFe.Servicos
{
    using System;
    using System.Linq;
    using System.Text;
    using System.Xml.Linq;
    using FenteDex.BaseModels.DocumentosFiscais;
    using FenteDex.BaseModels.DocumentosFiscais.Enums;
    using FenteDex.BaseModels.DocumentosFiscais.Proxy;
    using FenteDex.BaseModels.Entidades.Proxy;
    using FenteDex.BaseModels.Leiautes.DFe;
    using FenteDex.BaseModels.Leiautes.DFe.Extensions;
    using FenteDex.BaseModels.Leiautes.DFe.Retornos;
    using FenteDex.Library.DataObjects;
    using FenteDex.Library.Exceptions;
    using FenteDex.Library.Extensions;
    using FenteDex.Library.Helpers;
    using FenteDex.Repository.Auxiliares;
    using FenteDex.Repository.DocumentosFiscais;
    using FenteDex.Repository.Entidades;
    using FenteDex.Repository.Produtos;

    /// <summary>
    /// Keeps no state of its own beyond SefazServiceBase; the public methods open their own
    /// repositories, and AddDFeDestinada can also reuse one handed in by the caller.
    /// </summary>
    public class DistribuicaoNFeService : SefazServiceBase, IDisposable
    {
        /// <summary>
        /// The user token goes unchanged to SefazServiceBase.
        /// </summary>
        public DistribuicaoNFeService(string usertoken)
            : base(usertoken)
        {
        }

        /// <summary>
        /// Dispose pattern: calls the virtual overload with disposing true and then suppresses
        /// finalization.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Empty, so disposing an instance does no cleanup work here; an override of this method is
        /// where cleanup would go.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// Converts a deserialized nfeProc into a DFInformacao and flags each product tax whose
        /// TributoId is in the cost-composing list. Example: if the list holds two IDs and a
        /// product carries three taxes including both, only those two get CompoemCusto = true. The
        /// third keeps whatever FromNFeProc gave it, because this step never sets false.
        /// ImportarNFe, DownloadNFe and RecalculoTributos all go through here, so they treat cost
        /// taxes alike.
        /// </summary>
        private DFInformacao HandleNFeProc(nfeProc nfeproc)
        {
            var tributoscompoemcusto = new AuxiliaresRepository().GetTributosCompoeCusto();
            var informacao = nfeproc.FromNFeProc(tributoscompoemcusto);

            informacao.Produtos.ToList().ForEach(x =>
            {
                // The tax objects are changed in place, so the flags are already on informacao
                // when it is returned.
                x.Tributos.Where(y => tributoscompoemcusto.Contains(y.TributoId)).ToList().ForEach(z => z.CompoemCusto = true);
            });

            return informacao;
        }

        /// <summary>
        /// Stores one distributed document for a company and returns its key. It returns an empty
        /// string when the XML root is none of resNFe, nfeProc or NFe. A summary is stored with
        /// DownloadPendente true and no XML, and a full document is stored compressed with
        /// DownloadPendente false. NSU is always 0 here, and any exception is logged and rethrown.
        /// </summary>
        public string AddDFeDestinada(string docbase64, Guid empresaid, DFsDestinadosRepository destRepos = null)
        {
            try
            {
                // QueryDocumentos passes in its open repository, so every document in a batch goes
                // through the same instance; other callers get a new one.
                if (destRepos == null)
                {
                    destRepos = new DFsDestinadosRepository();
                }

                // Input may be raw XML or Base64: text starting with '<' is used as is, and
                // anything else is decoded first.
                var xmldoc = docbase64.StartsWith("<") ? docbase64 : docbase64.DecodeBase64();
                DFDestinada destinada = null;

                // Only the root element's local name picks the branch, so the namespace on the
                // root does not affect the match.
                switch (XDocument.Parse(xmldoc).Root.Name.LocalName)
                {
                    case "resNFe":
                        {
                            // A null deserialization result becomes
                            // DFeInvalidDeserealizationException instead of a null reference
                            // further down.
                            var resumo = XmlHelper.UnSerializer<resNFe>(xmldoc) ?? throw new DFeInvalidDeserealizationException();
                            // Series and number are cut from the access key by its standard
                            // layout: characters 22–24 are the series and 25–33 the number. For
                            // example, a key reading 001 at 22–24 and 000001234 at 25–33 gives
                            // Serie "001" and Numero "000001234". Emissao keeps the clock time as
                            // written and drops the UTC offset. tpNF "0" maps to E and any other
                            // value to S.
                            destinada = new DFDestinada()
                            {
                                Id = resumo.chNFe,
                                DownloadPendente = true,
                                Emissao = DateTimeOffset.Parse(resumo.dhEmi).DateTime,
                                EmitenteCodigo = resumo.CNPJ ?? resumo.CPF,
                                EmitenteIE = resumo.IE,
                                EmitenteNome = resumo.xNome,
                                EmpresaId = empresaid,
                                Numero = resumo.chNFe.Substring(25, 9),
                                NSU = 0,
                                Serie = resumo.chNFe.Substring(22, 3),
                                TipoOperacao = resumo.tpNF == "0" ? "E" : "S", //0: Entrada / 1: Saida
                                Valor = resumo.vNF.ToDecimal()
                            };
                            break;
                        }

                    case "nfeProc":
                        {
                            // Only the NFe part of the processed document is read, but the whole
                            // received text is compressed into Xml.
                            var proc = XmlHelper.UnSerializer<nfeProc>(xmldoc) ?? throw new DFeInvalidDeserealizationException();
                            var emitente = proc.NFe.infNFe.emit;
                            // infNFe Id carries an NFe prefix before the key, and Replace removes
                            // it so the Id matches the format of the resNFe branch. TipoOperacao
                            // is fixed to E here whatever tpNF says, unlike in the summary branch.
                            destinada = new DFDestinada()
                            {
                                Id = proc.NFe.infNFe.Id.Replace("NFe", ""),
                                DownloadPendente = false,
                                Emissao = DateTimeOffset.Parse(proc.NFe.infNFe.ide.dhEmi).DateTime,
                                EmitenteCodigo = emitente.CNPJ ?? emitente.CPF,
                                EmitenteIE = emitente.IE,
                                EmitenteNome = emitente.xNome,
                                EmpresaId = empresaid,
                                Numero = proc.NFe.infNFe.ide.nNF,
                                NSU = 0,
                                Serie = proc.NFe.infNFe.ide.serie,
                                TipoOperacao = "E",
                                Valor = proc.NFe.infNFe.total.ICMSTot.vNF.ToDecimal(),
                                Xml = xmldoc.CompressToBase64()
                            };
                            break;
                        }

                    case "NFe":
                        {
                            // A bare NFe without protocol is stored the same way as an nfeProc.
                            var nfe = XmlHelper.UnSerializer<NFe>(xmldoc) ?? throw new DFeInvalidDeserealizationException();
                            destinada = new DFDestinada()
                            {
                                Id = nfe.infNFe.Id.Replace("NFe", ""),
                                DownloadPendente = false,
                                Emissao = DateTimeOffset.Parse(nfe.infNFe.ide.dhEmi).DateTime,
                                EmitenteCodigo = nfe.infNFe.emit.CNPJ ?? nfe.infNFe.emit.CPF,
                                EmitenteIE = nfe.infNFe.emit.IE,
                                EmitenteNome = nfe.infNFe.emit.xNome,
                                EmpresaId = empresaid,
                                Numero = nfe.infNFe.ide.nNF,
                                NSU = 0,
                                Serie = nfe.infNFe.ide.serie,
                                TipoOperacao = "E",
                                Valor = nfe.infNFe.total.ICMSTot.vNF.ToDecimal(),
                                Xml = xmldoc.CompressToBase64()
                            };
                            break;
                        }
                }

                // Reached for any other root name: nothing is stored, and the caller gets an empty
                // key.
                if (destinada == null)
                {
                    return string.Empty;
                }

                // A key can arrive first as a summary and later as a full document; both go
                // through this one call with the same Id.
                destRepos.AddOrUpdate(destinada);
                return destinada.Id;
            }
            catch (Exception ex)
            {
                // The exception is logged, and then throw; rethrows it with the original stack
                // trace.
                Logger.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Builds a DFInformacao from caller-supplied nfeProc XML without contacting SEFAZ, and
        /// returns null for empty XML. If the key is already recorded for this tipooperacao, the
        /// distributed entry is marked Processado. The parsed data is then returned flagged
        /// Processado, before EmpresaId or the operation type are set. Otherwise tpNF and the
        /// company's CNPJ/CPF decide whether the note is an entry from another issuer or the
        /// company's own exit.
        /// </summary>
        public DFInformacao ImportarNFe(string empresaid, string tipooperacao, string xmldocument)
        {
            using (var docrepos = new DocumentosFiscaisRepository())
            using (var destrepos = new DFsDestinadosRepository())
            using (var emprepos = new EmpresaRepository())
            using (var entirepos = new FornecedoresRepository())
            {
                if (!string.IsNullOrEmpty(xmldocument))
                {
                    // The XML is deserialised as given. This XML text is also what gets
                    // compressed into the protocol below.
                    var nfeproc = XmlHelper.UnSerializer<nfeProc>(xmldocument);

                    if (nfeproc == null)
                    {
                        throw new DFeInvalidDeserealizationException();
                    }

                    // infNFe Id is the key behind a three-character prefix; Substring(3) leaves
                    // the bare key used for the lookups and the issuer check below.
                    var chnfe = nfeproc.NFe.infNFe.Id.Substring(3);

                    // The company must exist before the parties can be compared; a wrong id fails
                    // here.
                    var empresa = emprepos.GetEmpresaInfo(empresaid) ?? throw new DFeInvalidEmitDataException("Emissor selecionado errado");

                    var ide = nfeproc.NFe.infNFe.ide;
                    var dest = nfeproc.NFe.infNFe.dest;
                    var emit = nfeproc.NFe.infNFe.emit;

                    var informacao = this.HandleNFeProc(nfeproc);
                    var hasdf = docrepos.DocumentAlreadyAdded(chnfe, tipooperacao);
                    if (hasdf != null)
                    {
                        destrepos.UpdateDFeStatus(chnfe, SituacaoDFe.Processado, null, false);
                        informacao.Situacao = SituacaoDFe.Processado;
                        return informacao;
                    }

                    informacao.Empresa = null;
                    informacao.EmpresaId = empresa.Id.ToGuid();

                    // tpNF "1" is an outgoing note from its issuer and "0" an incoming one. Any
                    // other value leaves TipoOperacao and TransacaoId as HandleNFeProc produced
                    // them.
                    switch (ide.tpNF)
                    {
                        case "1":
                            {
                                // Characters 6–19 of the key hold the issuer's CNPJ. When they
                                // differ from the company's code, someone else issued the note, so
                                // it is imported as an entry. The issuer is then resolved as the
                                // counterpart entity under the company's holding.
                                if (chnfe.Substring(6, 14) != empresa.Codigo)
                                {
                                    informacao.TipoOperacao = "E";
                                    informacao.TransacaoId = "DFE-IMP";
                                    informacao.EntidadeDF = entirepos.HandleEntidade(emit, ide.cUF, empresa.HoldingId.ToGuid());
                                    informacao.NominalId = informacao.EntidadeDF.Id;
                                }
                                else
                                {
                                    // For the company's own outgoing note, the series is
                                    // normalised to three digits, so "1" becomes "001". int.Parse
                                    // throws if Serie is not numeric.
                                    informacao.Serie = int.Parse(informacao.Serie).ToString("000");
                                    informacao.TipoOperacao = "S";
                                    informacao.TransacaoId = "DFE-IMP";
                                    // The status is chosen by precedence over all protocol
                                    // entries: any 302 gives Denegado, else any 101 gives
                                    // Cancelado, else any 100 gives Autorizado, otherwise
                                    // Importado. A note with both 100 and 101 therefore ends up
                                    // Cancelado.
                                    informacao.Situacao = nfeproc.Protocolo.Any(a => a.infProt.cStat == 302.ToString()) ? SituacaoDFe.Denegado :
                                        nfeproc.Protocolo.Any(a => a.infProt.cStat == 101.ToString()) ? SituacaoDFe.Cancelado :
                                        nfeproc.Protocolo.Any(a => a.infProt.cStat == 100.ToString()) ? SituacaoDFe.Autorizado : SituacaoDFe.Importado;
                                    // Only the first protocol receives the full supplied XML,
                                    // compressed to Base64.
                                    var protocolo = informacao.Protocolos.FirstOrDefault();
                                    if (protocolo != null)
                                    {
                                        protocolo.Xml = xmldocument.CompressToBase64();
                                    }
                                }

                                // Both tpNF "1" branches then match products against the system
                                // catalogue, which fills informacao through the ref parameter.
                                using (var prodrepos = new ProdutosRepository())
                                {
                                    prodrepos.GetProdutosXmlSistema(ref informacao);
                                }
                            }

                            break;
                        case "0":
                            {
                                // An incoming note must name a recipient to compare with the
                                // company.
                                if (dest == null)
                                {
                                    throw new DFeInvalidDestDataException("NF sem destinatario");
                                }

                                // The company is the recipient, so this is an entry and the issuer
                                // becomes the counterpart. Each product is matched by GTIN,
                                // taxable EAN and the issuer's own product code, scoped to the
                                // issuer's CNPJ or CPF.
                                if ((dest.CNPJ ?? dest.CPF) == empresa.Codigo)
                                {
                                    informacao.TipoOperacao = "E";
                                    informacao.TransacaoId = "DFE-IMP";
                                    informacao.EntidadeDF = entirepos.HandleEntidade(emit, ide.cUF, empresa.HoldingId.ToGuid());
                                    informacao.NominalId = informacao.EntidadeDF.Id;

                                    using (var prodrepos = new ProdutosRepository())
                                    {
                                        var docemitenteid = emit.CNPJ ?? emit.CPF;
                                        foreach (var produto in informacao.Produtos)
                                        {
                                            dynamic corferencia = prodrepos.GetCorrespondenciaDFe(produto.CodigoGTIN, produto.XmlProdutoEANTrib, produto.XmlProdutoCodigo, docemitenteid);
                                            // A product with no match keeps the values from
                                            // HandleNFeProc; only a match overwrites its code,
                                            // description, id and unit.
                                            if (corferencia != null)
                                            {
                                                produto.ProdutoCodigo = corferencia.Codigo.ToString();
                                                produto.ProdutoDescricao = corferencia.Descricao.ToString();
                                                produto.ProdutoId = corferencia.Id;
                                                produto.UnidadeId = corferencia.UnidadeMedidaId.ToString();
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // An incoming note not addressed to the company is marked as
                                    // an exit, with no counterpart and no product matching.
                                    informacao.TipoOperacao = "S";
                                }
                            }

                            break;
                    }

                    return informacao;
                }
            }

            // Reached only when xmldocument is null or empty.
            return null;
        }

        /// <summary>
        /// Loads a document by key from what is already stored, fetching it from the distribution
        /// service when needed, and classifies it. Returns null for a non-GUID empresaid or when no
        /// XML can be found. Throws if the key is already recorded, if SEFAZ reports it as 101, or
        /// if a party is missing or does not match the company.
        /// </summary>
        public DFInformacao DownloadNFe(string empresaid, string tipooperacao, string chnfe)
        {
            //Buscar dados da empresa
            if (!Guid.TryParse(empresaid, out var guidempresaid))
            {
                return null;
            }

            using (var docrepos = new DocumentosFiscaisRepository())
            using (var destrepos = new DFsDestinadosRepository())
            using (var emprepos = new EmpresaRepository())
            using (var entirepos = new FornecedoresRepository())
            using (var protorepos = new DFeProtocolosRepository())
            {
                var hasdf = docrepos.DocumentAlreadyAdded(chnfe, tipooperacao);
                // Unlike ImportarNFe, an already-recorded key is an error here, although the
                // distributed entry is still marked Processado first.
                if (hasdf != null)
                {
                    destrepos.UpdateDFeStatus(chnfe, SituacaoDFe.Processado, null, false);
                    throw new DFeException("Esse documento já foi adicionado ao sistema anteriormente!");
                }

                var empresa = emprepos.GetEmpresaInfo(empresaid) ?? throw new DFeInvalidEmitDataException("Não foi possível encontrar os dados da empresa com o id: " + empresaid);

                // The certificate must be set before ConsultaSituacaoDFe, which sends the request
                // with it; the stored password is decrypted only for this conversion.
                this.SefazHelper.Certificate = empresa.Certificado.ToX509Certificate2(empresa.CertificadoSenha.Decrypt());

                // Asks SEFAZ for the key's current status; a 101 response stops the import.
                var protocolo = this.ConsultaSituacaoDFe(chnfe, "1");

                if (protocolo.cStat == "101")
                {
                    throw new InvalidOperationException("Esta Nota Fiscal foi cancelada e não pode ser importada!");
                }

                // The issuer's code is read from the key itself, so picking the XML source needs
                // no parsing.
                var chdados = chnfe.GetDataFromChaveDFe();

                var xmldoc = string.Empty;
                // When the company issued the note, its XML comes from the company's own
                // protocols; otherwise it comes from the distributed-documents store.
                if (empresa.Codigo == chdados.CodigoEmitente)
                {
                    xmldoc = protorepos.SearchTyped(null, chnfe)?.Xml;
                }
                else
                {
                    var destinada = destrepos.Find(chnfe);
                    // With no row, or only a summary without XML, a keyed distribution query runs
                    // and stores what it downloads through AddDFeDestinada. The row is then read
                    // again. An exception from that query leaves this method.
                    if (destinada == null || string.IsNullOrEmpty(destinada.Xml))
                    {
                        if (!string.IsNullOrEmpty(this.QueryDocumentos(empresaid, chnfe)))
                        {
                            destinada = destrepos.Find(chnfe);
                        }
                    }

                    xmldoc = destinada?.Xml;
                }

                if (!string.IsNullOrEmpty(xmldoc))
                {
                    // Stored XML is Base64 of compressed text; after decompression every ampersand
                    // is turned into the letter e before deserializing.
                    var nfeproc = XmlHelper.UnSerializer<nfeProc>(xmldoc.DecompressFromBase64().Replace('&', 'e'));

                    if (nfeproc == null)
                    {
                        throw new DFeInvalidDeserealizationException();
                    }

                    var ide = nfeproc.NFe.infNFe.ide;
                    var dest = nfeproc.NFe.infNFe.dest;
                    var emit = nfeproc.NFe.infNFe.emit;

                    // Tipo D may lack a recipient; every other tipo needs one, because the tpNF
                    // "1" path compares it with the company.
                    if (tipooperacao != "D" && dest == null)
                    {
                        throw new DFeInvalidDestDataException($"Documento fiscal sem destinatário. Chave: {chnfe}");
                    }

                    if (emit == null)
                    {
                        throw new DFeInvalidEmitDataException($"Documento fiscal sem emitente. Chave: {chnfe}");
                    }

                    var informacao = this.HandleNFeProc(nfeproc);
                    // The arrival time is the local time of this download.
                    informacao.DataHoraChegada = DateTime.Now;
                    informacao.EmpresaId = empresa.Id.ToGuid();

                    switch (ide.tpNF)
                    {
                        // An incoming note issued by another party needs every referenced key
                        // already recorded for this tipooperacao, otherwise the whole import
                        // fails. When all are found it becomes an exit with DFE-AVS. If the
                        // company issued the note, nothing is set here.
                        case "0":
                            {
                                if ((emit.CNPJ ?? emit.CPF) != empresa.Codigo)
                                {
                                    foreach (var nfref in nfeproc.NFe.infNFe.ide.NFref)
                                    {
                                        var hasdfint = docrepos.DocumentAlreadyAdded(nfref.refNFe, tipooperacao);
                                        if (hasdfint == null)
                                        {
                                            throw new DFeException("Documento fiscal de devolução de NF sem registro de entrada no sistema!");
                                        }
                                    }

                                    informacao.TipoOperacao = "S";
                                    informacao.TransacaoId = "DFE-AVS";
                                }
                            }

                            break;

                        // An outgoing note is handled as an entry or a return when tipooperacao is
                        // D or the issuer is not the company. A note the company issued itself is
                        // marked S instead.
                        case "1":

                            if (tipooperacao == "D" || (emit.CNPJ ?? emit.CPF) != empresa.Codigo)
                            {
                                string emprcod = string.Empty;
                                if (tipooperacao != "D")
                                {
                                    // For an entry the recipient must be the company; a note
                                    // addressed to another CNPJ is refused, with the recipient's
                                    // code and name in the message.
                                    if (empresa.Codigo != (dest.CNPJ ?? dest.CPF))
                                    {
                                        throw new DFeException("Documento fiscal emitido para empresa diferente da atual não pode ser importado! Emitido para: " + (dest.CNPJ ?? dest.CPF) + "-" + dest.xNome);
                                    }

                                    // emprcod stays empty on the return path, so product matching
                                    // there passes an empty issuer code.
                                    emprcod = emit.CNPJ ?? emit.CPF;
                                    informacao.TipoOperacao = "E";
                                    informacao.TransacaoId = "DFE-ENT";
                                    informacao.EntidadeDF = entirepos.HandleEntidade(emit, ide.cUF, empresa.HoldingId.ToGuid());
                                    informacao.NominalId = informacao.EntidadeDF.Id;
                                }
                                else
                                {
                                    // On the return path the issuer becomes the counterpart, but
                                    // NominalId is not set, unlike on the entry path.
                                    informacao.TipoOperacao = "D";
                                    informacao.TransacaoId = "DFE-DVL";
                                    informacao.EntidadeDF = entirepos.HandleEntidade(emit, ide.cUF, empresa.HoldingId.ToGuid());
                                }

                                using (var prodrepos = new ProdutosRepository())
                                {
                                    // Unlike ImportarNFe, products with no match have their system
                                    // fields cleared, so no catalogue values are left on them.
                                    foreach (var produto in informacao.Produtos)
                                    {
                                        dynamic corferencia = prodrepos.GetCorrespondenciaDFe(produto.CodigoGTIN, produto.XmlProdutoEANTrib, produto.XmlProdutoCodigo, emprcod);
                                        if (corferencia != null)
                                        {
                                            produto.ProdutoCodigo = corferencia.Codigo.ToString();
                                            produto.ProdutoDescricao = corferencia.Descricao.ToString();
                                            produto.ProdutoId = corferencia.Id;
                                            produto.UnidadeId = corferencia.UnidadeMedidaId.ToString();
                                        }
                                        else
                                        {
                                            produto.ProdutoCodigo = null;
                                            produto.ProdutoDescricao = null;
                                            produto.ProdutoId = null;
                                            produto.UnidadeId = null;
                                        }
                                    }
                                }

                                // Payments from the XML are dropped for both entries and returns.
                                informacao.Pagamentos.Clear(); //Lixo
                            }
                            else
                            {
                                informacao.TipoOperacao = "S";
                            }

                            break;
                    }

                    return informacao;
                }
            }

            // Reached when neither store yields XML for the key.
            return null;
        }

        /// <summary>
        /// Sends a recipient manifestation event for a key, using the company's certificate. codigo
        /// must parse as an integer, since int.Parse throws otherwise, and must be one of four
        /// accepted codes. The number is then cast straight to the event enum, so the enum values
        /// must equal those codes. Returns the result of EnviaEvento.
        /// </summary>
        public bool ManifestaDocumento(string entidadeid, string chnfe, string codigo, string justificativa)
        {
            using (var emprepos = new EmpresaRepository())
            {
                var empresa = emprepos.GetEmpresaInfo(entidadeid);

                if (empresa == null)
                {
                    throw new Exception("Entidade EMPRESA com id(" + entidadeid + ") não pode ser encontrada!");
                }

                this.SefazHelper.Certificate = empresa.Certificado.ToX509Certificate2(empresa.CertificadoSenha.Decrypt());

                var tipomanifestacao = int.Parse(codigo);
                if (!new[] { 210200, 210210, 210220, 210240 }.Contains(tipomanifestacao))
                {
                    throw new DFeException("Código de manifestação inválido!");
                }

                return this.EnviaEvento(empresa, chnfe, (Enumeradores.SefazEventoEnum)tipomanifestacao, justificativa);
            }
        }

        /// <summary>
        /// Re-runs HandleNFeProc over each stored document in the period and passes the result to
        /// DocumentoRecalcularTributos, returning a text report. Failures are counted, not thrown,
        /// so one bad document never stops the batch. Example: 10 documents with 7 updated, 2
        /// lacking XML and 1 failing give a header line and three indented counts. A count of zero
        /// gets no line.
        /// </summary>
        public string RecalculoTributos(string empresaid, string tipo, string modelo, DateTime dataI, DateTime dataF)
        {
            using (var docrepos = new DocumentosFiscaisRepository())
            {
                var retorno = new StringBuilder();

                var corrigidos = 0;
                var semxml = 0;
                var error = 0;

                var documentos = docrepos.GetDocumentosDFsFromPeriodo(empresaid, tipo, modelo, dataI, dataF);

                if (documentos.Any())
                {
                    retorno.AppendLine($"Foram identificado {documentos.Count()} documentos!");

                    foreach (var documento in documentos)
                    {
                        try
                        {
                            if (!string.IsNullOrEmpty(documento.Xml))
                            {
                                // Uses the same decompression and ampersand replacement as
                                // DownloadNFe.
                                var nfeproc = XmlHelper.UnSerializer<nfeProc>(documento.Xml.DecompressFromBase64().Replace('&', 'e'));
                                var informacao = this.HandleNFeProc(nfeproc);
                                docrepos.DocumentoRecalcularTributos(informacao);
                                corrigidos++;
                            }
                            else
                            {
                                semxml++;
                            }
                        }
                        catch (Exception)
                        {
                            // Every exception is swallowed and only counted; its message is not
                            // kept.
                            error++;
                        }
                    }

                    if (corrigidos > 0)
                    {
                        retorno.AppendLine($"     * {corrigidos} corrigidos com sucesso!");
                    }

                    if (semxml > 0)
                    {
                        retorno.AppendLine($"     * {semxml} sem XML para ser corrigido!");
                    }

                    if (error > 0)
                    {
                        retorno.AppendLine($"     * {error} ocorreram erros!");
                    }
                }
                else
                {
                    retorno.AppendLine("Nenhum documento identificado para os filtros!");
                }

                return retorno.ToString();
            }
        }

        /// <summary>
        /// Queries the national distribution service for a company. With no key, it sweeps forward
        /// from the stored last NSU and loops until ultNSU reaches maxNSU. With a key, it fetches
        /// that one document, sending an awareness event and retrying when the service returns
        /// status 137. Each returned docZip goes through AddDFeDestinada. Returns a count message;
        /// every other status ends in DFeRejeicaoException.
        /// </summary>
        public string QueryDocumentos(string empresaid, string chnfe = "")
        {
            // repeat drives the loop. Sweeps recompute it after every 138 response, while keyed
            // fetches change it only through events or a received full document.
            var repeat = true;
            var newdocs = 0;
            var tentativas = 0;
            var consultaIniciada = false;
            string retorno;

            using (var emprepos = new EmpresaRepository())
            using (var destrepos = new DFsDestinadosRepository())
            {
                try
                {
                    //Carregar dados e certificado da empresa {empresaid}
                    var empresa = emprepos.GetEmpresaInfo(empresaid) ?? throw new DFeInvalidEmitDataException("Não foi possível encontrar os dados da empresa com o id: " + empresaid);

                    // A missing certificate password is rejected before the certificate is built.
                    if (string.IsNullOrEmpty(empresa.CertificadoSenha))
                    {
                        throw new DFeInvalidEmitDataException("Não foi possível encontrar os dados do certificado digital para a empresa com o id: " + empresaid);
                    }

                    this.SefazHelper.Certificate = empresa.Certificado.ToX509Certificate2(empresa.CertificadoSenha.Decrypt());

                    if (empresa.Endereco == null)
                    {
                        throw new DFeInvalidEmitDataException("Empresa sem informações de endereço! id: " + empresa.Codigo);
                    }

                    if (empresa.Endereco.Cidade == null)
                    {
                        throw new DFeInvalidEmitDataException("Endereço da empresa incompleto! id: " + empresa.Codigo);
                    }

                    // The company's state code is sent as cUFAutor.
                    var uf = empresa.Endereco.EstadoId.ToString();

                    //Carregar dados de controle de operacoes
                    var sefazinfo = this.SefazHelper.Utils.GetSefazService(Enumeradores.SefazServicesEnum.NFeDistribuicaoDFe, CONST_AN_UF, CONST_AN_Ambiente, "55");
                    var distribuicao = destrepos.GetDFeDistribuicaoInfo(empresa.Id.ToGuid());
                    // Sweeps are limited to one every 15 minutes per company and are blocked while
                    // another sweep is flagged. Example: last query at 10:00 and now 10:07 gives 7
                    // elapsed minutes, so the call fails and reports 10:15. Keyed fetches skip
                    // both checks.
                    if (distribuicao.ConsultaEmAndamento && string.IsNullOrEmpty(chnfe))
                    {
                        var nextExecution = distribuicao.DataHoraUltimaConsulta.Value.AddMinutes(15);
                        throw new DFeSearchTimeException("Já existe uma consulta em andamento, por favor aguarde!", nextExecution);
                    }
                    else if (distribuicao.DataHoraUltimaConsulta != null && string.IsNullOrEmpty(chnfe))
                    {
                        var elapsedTime = DateTime.Now.Subtract(distribuicao.DataHoraUltimaConsulta.Value);
                        if (elapsedTime.TotalMinutes < 15)
                        {
                            var nextExecution = distribuicao.DataHoraUltimaConsulta.Value.AddMinutes(15);
                            throw new DFeSearchTimeException("Não é possível executar a consulta agora. " +
                                $"Uma nova consulta poderá ser feita em: {nextExecution:dd/MM/yyyy HH:mm}!", nextExecution);
                        }
                    }

                    if (string.IsNullOrEmpty(chnfe))
                    {
                        // The flag is set only for sweeps and after every validation. The finally
                        // block clears it for the sweep call that set it.
                        destrepos.SetConsultaEmAndamento(empresaid);
                        consultaIniciada = true;
                    }

                    do
                    {
                        // Checked before tentativas is incremented, so a keyed fetch makes five
                        // attempts and fails on the sixth. Sweeps have no attempt limit and stop
                        // only through repeat or an exception.
                        if (tentativas > 4 && !string.IsNullOrEmpty(chnfe))
                        {
                            throw new DFeException("Número de tentativas de download excedidas!");
                        }

                        tentativas++;

                        // Both CNPJ and CPF are filled from the same company code after formatting
                        // and stripping punctuation; the environment is fixed at "1".
                        var request = new distDFeInt()
                        {
                            CNPJ = empresa.Codigo.ToCNPJ().RemoveSpecialChars(),
                            CPF = empresa.Codigo.ToCPF().RemoveSpecialChars(),
                            cUFAutor = uf,
                            tpAmb = "1",
                            Versao = sefazinfo.VersaoLayout,
                        };

                        if (string.IsNullOrEmpty(chnfe))
                        {
                            // Sweeps ask for documents after the last NSU, left-padded to 15
                            // digits, so "95" becomes "000000000000095".
                            request.distNSU = new distNSU() { ultNSU = distribuicao.UltimoNSU.PadLeft(15, '0') };
                        }
                        else
                        {
                            request.consChNFe = new consChNFe() { chNFe = chnfe };
                        }

                        // The request uses the certificate already set on SefazHelper above.
                        var retdistdfeint = this.SefazHelper.Distribuicao(request, sefazinfo);

                        // The response status decides every path; int.Parse throws on a
                        // non-numeric cStat.
                        switch (int.Parse(retdistdfeint.cStat))
                        {
                            // 653 and 654 mark a keyed document Cancelado or Denegado and stop the
                            // query; for a sweep they only stop it.
                            case 653:
                                if (!string.IsNullOrEmpty(request?.consChNFe?.chNFe))
                                {
                                    destrepos.UpdateDFeStatus(request.consChNFe.chNFe, SituacaoDFe.Cancelado, null, false);
                                }

                                throw new DFeRejeicaoException(retdistdfeint.cStat, retdistdfeint.xMotivo);
                            case 654:
                                if (!string.IsNullOrEmpty(request?.consChNFe?.chNFe))
                                {
                                    destrepos.UpdateDFeStatus(request.consChNFe.chNFe, SituacaoDFe.Denegado, null, false);
                                }

                                throw new DFeRejeicaoException(retdistdfeint.cStat, retdistdfeint.xMotivo);
                            // On a keyed fetch, 137 sends an awareness event. If EnviaEvento
                            // returns true, the thread waits 5 seconds and continue jumps to the
                            // loop condition, which is true, so the key is requested again. If it
                            // returns false, the rejection is thrown. On a sweep, the NSU reached
                            // in earlier passes and the count are saved before throwing.
                            case 137:
                                if (!string.IsNullOrEmpty(chnfe))
                                {
                                    repeat = this.EnviaEvento(empresa, chnfe, Enumeradores.SefazEventoEnum.Ciencia);
                                    if (repeat)
                                    {
                                        System.Threading.Thread.Sleep(5000);
                                        continue;
                                    }
                                }
                                else
                                {
                                    destrepos.SetUltimoNSU(empresaid, distribuicao.UltimoNSU, newdocs);
                                }

                                throw new DFeRejeicaoException(retdistdfeint.cStat, retdistdfeint.xMotivo);
                            case 138:
                                // 138 carries a batch of compressed documents, each decompressed
                                // and dispatched by its schema name. A document with an unknown
                                // schema is skipped but still counted in newdocs.
                                foreach (var doczip in retdistdfeint.loteDistDFeInt.docZip)
                                {
                                    var xml = doczip.Value.DecompressFromBase64();
                                    string docid;
                                    switch (doczip.schema)
                                    {
                                        case "resNFe_v1.00.xsd":
                                        case "resNFe_v1.01.xsd":
                                            {
                                                // The summary is stored first. If the company
                                                // manifests automatically, an awareness event is
                                                // sent for its key, repeat takes the result, and the
                                                // thread pauses 2 seconds. An event failure is only
                                                // logged, and on sweeps repeat is overwritten after
                                                // the switch.
                                                docid = this.AddDFeDestinada(xml, empresa.Id.ToGuid(), destrepos);

                                                if (empresa.ManifestacaoAutomatica)
                                                {
                                                    try
                                                    {
                                                        repeat = this.EnviaEvento(empresa, docid, Enumeradores.SefazEventoEnum.Ciencia);
                                                        System.Threading.Thread.Sleep(2000);
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        Logger.Error(ex.FullMessageException(), "Erro ao executar o DOWNLOAD do DFe (Chave: " + chnfe + ")");
                                                    }
                                                }
                                            }

                                            break;
                                        case "procNFe_v4.00.xsd":
                                            {
                                                // The full document is stored, and on a keyed fetch
                                                // this ends the loop. A keyed fetch that receives
                                                // only a summary keeps repeating until the full
                                                // document arrives or the attempt limit is hit.
                                                this.AddDFeDestinada(xml, empresa.Id.ToGuid(), destrepos);
                                                if (!string.IsNullOrEmpty(chnfe))
                                                {
                                                    repeat = false;
                                                }
                                            }

                                            break;
                                        default:
                                            break;
                                    }

                                    newdocs++;
                                }

                                break;
                            // 596 marks a keyed document as Falha, with a default message when
                            // xMotivo is empty.
                            case 596:
                                if (!string.IsNullOrEmpty(request?.consChNFe?.chNFe))
                                {
                                    var msg = string.IsNullOrEmpty(retdistdfeint.xMotivo) ? "PRAZO DE DOWNLOAD EXPIRADO" : retdistdfeint.xMotivo;
                                    destrepos.UpdateDFeStatus(request.consChNFe.chNFe, SituacaoDFe.Falha, msg);
                                }

                                throw new DFeRejeicaoException(retdistdfeint.cStat, retdistdfeint.xMotivo);
                            case 656:
                                // 656 stores the service's ultNSU, not the locally tracked value,
                                // before throwing.
                                destrepos.SetUltimoNSU(empresaid, retdistdfeint.ultNSU, newdocs);
                                throw new DFeRejeicaoException(retdistdfeint.cStat, retdistdfeint.xMotivo);
                            default:
                                throw new DFeRejeicaoException(retdistdfeint.cStat, retdistdfeint.xMotivo);
                        }

                        // Sweeps move the local NSU only upward: ultNSU 120 over a stored 95
                        // replaces it, and a smaller value is ignored. Both values are compared as
                        // numbers, so padding does not matter.
                        if (string.IsNullOrEmpty(chnfe))
                        {
                            if (long.Parse(retdistdfeint.ultNSU) > long.Parse(distribuicao.UltimoNSU))
                            {
                                distribuicao.UltimoNSU = retdistdfeint.ultNSU;
                            }

                            // Unlike the check above, this comparison is between the raw strings.
                            repeat = retdistdfeint.maxNSU != retdistdfeint.ultNSU; //Se maxnsu for igual ao ultnsu não existe mais documento a ser consultado mesmo com Status -> 138
                        }
                    }
                    while (repeat);

                    // After a sweep that completes without an exception, the final NSU and the
                    // document count are saved once.
                    if (string.IsNullOrEmpty(chnfe))
                    {
                        destrepos.SetUltimoNSU(empresaid, distribuicao.UltimoNSU, newdocs);
                    }

                    if (newdocs > 0)
                    {
                        retorno = $"Foram encontrados {newdocs} documentos!";
                    }
                    else
                    {
                        retorno = "Nenhum documento encontrado";
                    }
                }
                catch
                {
                    // Rethrows unchanged; the finally block still runs on every exit path.
                    throw;
                }
                finally
                {
                    // Only the sweep call that set the flag clears it, so a keyed fetch leaves a
                    // running sweep's flag alone.
                    if (consultaIniciada)
                    {
                        destrepos.SetConsultaEmAndamento(empresaid, false);
                    }
                }
            }

            return retorno;
        }
    }
}
