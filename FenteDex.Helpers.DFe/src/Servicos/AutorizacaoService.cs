/*
 * Builds an NF-e or NFC-e from a stored fiscal document, sends it to SEFAZ for authorization, and
 * records the outcome. It also cancels, corrects or sends other events for documents already
 * stored. SendAuthRequest loads the document into _dfInfo, and CreateDFModel then fills _dfeProc,
 * starting with the ide tag (which sets ChaveAcesso), then the emitter and recipient, then items,
 * totals and payments. The item builders and SetDIFAL read _dfInfo and _dfeProc directly, so they
 * only work inside that sequence. The SEFAZ return codes are routed to handlers that confirm,
 * query again, retry, fall back to offline contingency or mark the document rejected in the
 * repository.
 */
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using FenteDex.BaseModels.Auxiliares;
using FenteDex.BaseModels.DocumentosFiscais;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Entidades.Proxy;
using FenteDex.BaseModels.Financeiro;
using FenteDex.BaseModels.Leiautes.DFe;
using FenteDex.BaseModels.Leiautes.DFe.Retornos;
using FenteDex.BaseModels.Sistema;
using FenteDex.Library.DataObjects;
using FenteDex.Library.Exceptions;
using FenteDex.Library.Extensions;
using FenteDex.Library.Helpers;
using FenteDex.Repository.Auxiliares;
using FenteDex.Repository.DocumentosFiscais;
using FenteDex.Repository.Financeiro;
using FenteDex.Repository.Sistema;
using Enumeradores = FenteDex.BaseModels.Sistema.Enums;
using SituacaoDFe = FenteDex.BaseModels.DocumentosFiscais.Enums.SituacaoDFe;

namespace FenteDex.Helpers.DFe.Servicos
{
    /// <summary>
    /// Sefaz NFe/NFCe Services (v. 3.10)
    /// </summary>
    public class AutorizacaoService : SefazServiceBase, IDisposable
    {
        /// <summary>
        /// Created lazily by auxRepos and disposed in Dispose(bool); it supplies CFOP data, CST
        /// data, DIFAL rates and state abbreviations.
        /// </summary>
        private AuxiliaresRepository  _auxRepos;
        /// <summary>
        /// Model being built by CreateDFModel. SetDIFAL reads its ide and dest while items are
        /// still being added, so calls on one instance must not overlap.
        /// </summary>
        private nfeProc               _dfeProc;
        /// <summary>
        /// Document loaded by SendAuthRequest. CreateDet, CreatedetPag, SetDIFAL, Set_TotalIRRF and
        /// HandleRetorno_EmContingencia all read it instead of taking it as a parameter.
        /// </summary>
        private DFInformacao          _dfInfo;
        /// <summary>
        /// Created lazily by dfRepos. It loads documents, updates their situation, and deletes,
        /// cancels or confirms them.
        /// </summary>
        private DocumentosFiscaisRepository _dfRepos;
        /// <summary>
        /// Created lazily by cardRepos and used only to fill in a missing card acquirer and brand
        /// in CreatedetPag.
        /// </summary>
        private CartoesRepository     _cardRepos;

        /// <summary>
        /// The user token goes to the base class, which is where SefazHelper and Logger used below
        /// come from.
        /// </summary>
        public AutorizacaoService(string usertoken) : base(usertoken) { }

        #region Propriedades

        /// <summary>
        /// Set by CreateIde as the 44-digit key without the "NFe" prefix. It is then read for
        /// infNFe.Id, the NFC-e QR code and the offline-contingency confirmation.
        /// </summary>
        public string ChaveAcesso { get; set; }

        /// <summary>
        /// ANP product codes that still get the DIFAL group in SetDIFAL even though the item is a
        /// fuel. The array is rebuilt on every access.
        /// </summary>
        private string[] Anp_ExcecaoDifal
        {
            get
            {
                return new string[]
                    {
                        "820101001", "820101010", "810102001", "810102004", "810102002", "810102003", "810101002", "810101001", "810101003", "220101003", "220101004",
                        "220101002", "220101001", "220101005", "220101006", "560101001"
                    };
            }
        }

        /// <summary>
        /// ANP codes that, for a model 55 document with ICMS CST 60, switch GetICMS to the ICMSST
        /// group filled with zero values.
        /// </summary>
        private string[] Anp_ExcecaoIcmsSt
        {
            get
            {
                return new string[]
                    {
                        "210203001", "320101001", "320101002", "320102002", "320102001", "320102003", "320102005", "320201001", "320103001", "220102001", "320301001",
                        "320103002", "820101032", "820101026", "820101027", "820101004", "820101005", "820101022", "820101031", "820101030", "820101014", "820101006", "820101016",
                        "820101015", "820101025", "820101017", "820101018", "820101019", "820101020", "820101021", "420105001", "420101005", "420101004", "420102005", "420102004",
                        "420104001", "820101033", "820101034", "420106001", "820101011", "820101003", "820101013", "820101012", "420106002", "830101001", "420301004", "420202001",
                        "420301001", "420301002", "410103001", "410101001", "410102001", "430101004", "510101001", "510101002", "510102001", "510102002", "510201001", "510201003",
                        "510301003", "510103001", "510301001"
                    };
            }
        }

        /// <summary>
        /// Creates the repository on first use and reuses it afterwards. dfRepos and cardRepos
        /// follow the same pattern.
        /// </summary>
        private AuxiliaresRepository auxRepos
        {
            get
            {
                if (_auxRepos == null)
                    _auxRepos = new AuxiliaresRepository();
                return _auxRepos;
            }
        }

        private DocumentosFiscaisRepository dfRepos
        {
            get
            {
                if (_dfRepos == null)
                    _dfRepos = new DocumentosFiscaisRepository();
                return _dfRepos;
            }
        }

        private CartoesRepository cardRepos
        {
            get
            {
                if (_cardRepos == null)
                    _cardRepos = new CartoesRepository();
                return _cardRepos;
            }
        }

        #endregion

        #region Authorization Methods

        /// <summary>
        /// Tabela de consultas de retorno de envio de NFe
        /// Caso possível envia DFe em contingência OFF-LINE (apenas para NFC-e)
        /// </summary>
        /// <param name="dfid">Id do documento fiscal</param>
        /// <param name="allowrejeicoesoffline">Permitir rejeição simulando OFF-LINE (Default= TRUE)</param>
        /// <returns></returns>
        public bool SendAuthRequest(long dfid, bool allowrejeicoesoffline = true)
        {
            // Starts as the locally serialized NFe and is then replaced by the XML the helper
            // actually sent. It is cleared on success, so a failure path stores whatever XML was
            // last captured.
            var xmlEnviado   = string.Empty;
            var retornoErro  = string.Empty;
            QrCodeData qrcodeData = null;

            // A helper-wide flag set on every call; it decides whether rejections may be turned
            // into offline contingency.
            SefazHelper.Utils.AllowRejeicoesOffLine = allowrejeicoesoffline;

            // A null result means the document does not exist, which ends in the generic exception
            // at the bottom.
            _dfInfo = dfRepos.SearchTyped(null, dfid);
            if (_dfInfo != null)
            {
                // Atualiza informações do certificado para enviar
                SefazHelper.Certificate = (X509Certificate2)(_dfInfo.EmpresaInfo.Certificado.ToX509Certificate2(_dfInfo.EmpresaInfo.CertificadoSenha.Decrypt()));

                // Decides whether CreateIde builds the document as a contingency emission (tpEmis
                // 7 or 9 plus dhCont). The certificate was set just above so that the signed
                // request uses the issuing company's certificate.
                bool emcontingencia = false;

                // Valida informações mínimas de endereço para envio do dado de check-sum
                if (_dfInfo.EmpresaInfo.Endereco == null)
                    throw new DFeInvalidEmitDataException("Empresa sem informações de endereço! id: " + _dfInfo.EmpresaInfo.Codigo);
                // An EstadoId of 0 means the state is missing; the state code is needed both for
                // the service lookup and as cUF in the access key.
                if (_dfInfo.EmpresaInfo.Endereco.EstadoId == 0)
                    throw new DFeInvalidEmitDataException("Endereço da empresa incompleto! id: " + _dfInfo.EmpresaInfo.Codigo);
                // Capturando informações do serviço
                var uf = _dfInfo.EmpresaInfo.Endereco.EstadoId.ToString();
                // Looks up the authorization endpoint by state code, environment and model. Its
                // VersaoLayout becomes infNFe.versao.
                var serviceData = this.SefazHelper.Utils.GetSefazService(Enumeradores.SefazServicesEnum.NFeAutorizacao, uf,
                    _dfInfo.AmbienteSefaz, _dfInfo.Modelo);
                if (serviceData == null) throw new DFeInvalidServiceDataException("Não foi possível encontrar os dados do serviço: [NFeAutorizacao - UF: " +
                    uf + "  - Ambiente: " + _dfInfo.AmbienteSefaz + " - Modelo: " + _dfInfo.Modelo + "]");

                // For a document not yet authorized, contingency is inferred from its protocols:
                // any protocol number with the offline prefix, or any protocol flagged
                // ContingenciaOffLine.
                if (_dfInfo.Situacao == SituacaoDFe.NaoAutorizada)
                {
                    if ((_dfInfo.Protocolos != null) && (_dfInfo.Protocolos.Count > 0))
                        emcontingencia = (_dfInfo.Protocolos?.Any(p => p.Numero.StartsWith(_dfInfo.DataHoraEmissao.ToString("CONT-")) || p.ContingenciaOffLine)).GetValueOrDefault();
                }
                else
                {
                    // Otherwise the stored situation alone decides, so only a document already in
                    // Contigencia is rebuilt as contingency.
                    emcontingencia = _dfInfo.Situacao == SituacaoDFe.Contigencia;
                }

                // Cria a model para a NFe
                nfeProc model = CreateDFModel(serviceData.VersaoLayout, emcontingencia);

                // Only model 65 (NFC-e) needs QR-code data, and it requires the company's CSC id
                // and number for the environment.
                if (model.NFe.infNFe.ide.mod == "65")
                {
                    var servicoQRCode = this.SefazHelper.Utils.GetSefazService(Enumeradores.SefazServicesEnum.ConsultaQRCode, uf, _dfInfo.AmbienteSefaz, "65");
                    if (string.IsNullOrEmpty(_dfInfo.EmpresaInfo.CSCId) || string.IsNullOrEmpty(_dfInfo.EmpresaInfo.CSCNumero)) throw new DFeException("CSC não configurado para o ambiente! (" + _dfInfo.AmbienteSefaz + ")");
                    // DiaEmissao takes characters 8-9 of dhEmi, which is the day part of its
                    // yyyy-MM-dd prefix. ChaveAcesso is already set because CreateDFModel ran
                    // CreateIde.
                    qrcodeData = new QrCodeData
                    {
                        ChaveAcesso = ChaveAcesso,
                        DiaEmissao  = model.NFe.infNFe.ide.dhEmi.Substring(8, 2),
                        IdCsc       = _dfInfo.EmpresaInfo.CSCId,
                        NumeroCsc   = _dfInfo.EmpresaInfo.CSCNumero,
                        TpAmb       = model.NFe.infNFe.ide.tpAmb,
                        Url         = servicoQRCode.Url,
                        UrlChave    = servicoQRCode.UrlChave,
                        ValorNF     = model.NFe.infNFe.total.ICMSTot.vNF
                    };
                }

                // Envia o pedido de autorização
                retEnviNFe retorno = null;
                // Any exception other than the retry and offline-contingency types marks the
                // document Rejeitada before it is rethrown.
                try
                {
                    xmlEnviado  = XmlHelper.DoSerializer(model.NFe, SefazHelper.NamespaceXml);
                    // Sends synchronously. The returned object carries both the sent XML and the
                    // returned XML, which the handlers need to build the processed document.
                    retorno     = SefazHelper.Autorizacao(model.NFe, serviceData, syncrequest: true, qrCodeData: qrcodeData);
                    xmlEnviado  = retorno.XmlEnviado;

                    // Protocolo recebido
                    switch (int.Parse(retorno.cStat))
                    {
                        // The batch was only received. HandleRetorno_103 queries the receipt and
                        // then applies the same 100/204 routing.
                        case 103: // Lote recebido com sucesso
                            HandleRetorno_103(dfid, retorno);
                            break;

                        // The batch was processed synchronously, so the verdict is in the
                        // protocol's own cStat.
                        case 104: // Lote processado
                            switch (int.Parse(retorno.protNFe.infProt.cStat))
                            {
                                // Both 100 and 150 are treated as authorized and stored with the
                                // protocol and the combined process XML.
                                case 100: // Autorizado
                                case 150: // Autorizado Out-of-defined operations time
                                    HandleRetorno_100(dfid, retorno.protNFe.infProt, retorno.versao
                                        , retorno.XmlEnviado, retorno.XmlRetorno);
                                    break;
                                // On a duplicate, SEFAZ is queried by access key, and the existing
                                // authorization is adopted if that query reports 100.
                                case 204: // Rejeição: Duplicidade de NF-e
                                    HandleRetorno_204(dfid, retorno.protNFe.infProt, retorno.versao
                                        , retorno.XmlEnviado, retorno.XmlRetorno);
                                    break;
                                // May throw DFeTryAgainException after marking the document
                                // Invalida, when the key found in the message differs only in
                                // emission type.
                                case 539: // Rejeição: Duplicidade de NF-e, com diferença na Chave de Acesso
                                    HandleRetorno_539(dfid, retorno.protNFe.infProt, retorno.versao, retorno.XmlEnviado);
                                    break;
                                // Any other protocol status becomes a DFeRejeicaoException, which
                                // the catch below stores as Rejeitada.
                                default:
                                    throw new DFeRejeicaoException(retorno.protNFe.infProt.cStat, retorno.protNFe.infProt.xMotivo);
                            }
                            break;

                        // Any batch status other than 103 or 104 is a rejection of the whole
                        // request.
                        default: // Outros
                            throw new DFeRejeicaoException(retorno.cStat, retorno.xMotivo);
                    }

                    // Atualiza o estado dos programas de fidelidade se existir
                    using (var rep = new ProgramasFidelidadeRepository())
                        rep.SendStateById(dfid);

                    // Reached only after a successful path; it clears the XML so it is not reused.
                    xmlEnviado = string.Empty;
                }
                catch (DFeTryAgainException)
                {
                    // Rethrown untouched so that a document marked Invalida by HandleRetorno_539
                    // is not overwritten with Rejeitada.
                    throw;
                }
                catch (ContingenciaOffLineException coe)
                {
                    // The helper signalled that the request cannot be completed online. Instead of
                    // failing, the document is confirmed as an offline contingency emission using
                    // the XML that was sent.
                    Logger.Error(coe);

                    // Rejeição já reservada por regras anteriores
                    retornoErro = "Indisponibilidade de conexao com o servico na SEFAZ de origem.";

                    // Confirma autorização em OFF-LINE
                    HandleRetorno_EmContingencia(dfid, ChaveAcesso, model.NFe.infNFe.ide.dhEmi, serviceData.VersaoLayout, coe.XmlEnviado);
                }
                catch (DFeRejeicaoException rje)
                {
                    Logger.Error(rje);

                    // When a SEFAZ return exists, the stored message is "cStat - Motivo" taken
                    // from the exception; otherwise it is the full exception message.
                    retornoErro = retorno != null ? (rje.cStat + " - " + rje.Motivo) : rje.FullMessageException();

                    // Atualiza situação do documento fiscal
                    dfRepos.AtualizaSituacaoDFe(dfid
                        , SituacaoDFe.Rejeitada
                        , retornoErro
                        , xmlEnviado);

                    // Rethrows after persisting, so callers still see the rejection.
                    throw;
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);

                    // The same message rule as above, but when a return exists it reads cStat and
                    // xMotivo from the batch return rather than from the exception.
                    retornoErro = retorno != null ? (retorno?.cStat + " - " + retorno?.xMotivo) : ex.FullMessageException();

                    // Atualiza situação do documento fiscal
                    dfRepos.AtualizaSituacaoDFe(dfid
                        , SituacaoDFe.Rejeitada
                        , retornoErro
                        , xmlEnviado);

                    throw;
                }
            }
            else
                throw new Exception(string.Format("Documento fiscal com ID:{0} não encontrado!", dfid));

            // Every failure path throws, so a normal return always means the document was
            // authorized or confirmed in contingency.
            return true;
        }

        /// <summary>
        /// Cancela documento fiscal
        /// </summary>
        /// <param name="id">ID do documento fiscal (dfinformacao == dftotal)</param>
        /// <param name="justificativa">Justificativa aceita pela SEFAZ</param>
        /// <param name="protocoloCancExt">Protocolo de cancelamento externo</param>
        /// <param name="usuarioId">Identificáor do usuário</param>
        /// <returns></returns>
        public bool SendCancelRequest(long id, string justificativa, string protocoloCancExt = "", Guid? usuarioId = null)
        {
            // A missing document throws; a document in any situation not handled below returns
            // false.
            var dfinfo = dfRepos.SearchTyped(null, id);
            if (dfinfo != null)
            {
                // Cancellation is refused while another document references this one.
                if (dfRepos.ParticipaNFReferenciada(id))
                    throw new Exception("Não é possível realizar o cancelamento, pois este DFe participa de uma NF Referenciada!");
                if (dfinfo.Situacao == SituacaoDFe.Estornada)
                    throw new Exception("Documento já estornado!");
                // Inbound documents and documents never authorized by SEFAZ are just deleted
                // locally; no event is sent.
                if (dfinfo.TipoOperacao == "E" || dfinfo.Situacao == SituacaoDFe.Rejeitada || dfinfo.Situacao == SituacaoDFe.NaoAutorizada)
                    return dfRepos.Delete(dfinfo.Id.ToString());
                else if (dfinfo.TipoOperacao != "E" && dfinfo.Situacao == SituacaoDFe.Autorizado)
                {
                    // The justification must be 15 to 255 characters; for example, a 14-character
                    // text throws the minimum-size exception.
                    if (string.IsNullOrEmpty(justificativa))
                        throw new DFeInvalidJustificationException("Justificativa informada inválida.");
                    if (justificativa.Length < 15)
                        throw new DFeInvalidJustificationException("Justificativa informada não possui o tamanho mínimo necessário. (15)");
                    if (justificativa.Length > 255)
                        throw new DFeInvalidJustificationException("Justificativa informada excede o tamanho máximo permitido. (255)");

                    // Define dados do certificado do emitente
                    SefazHelper.Certificate = (X509Certificate2)(dfinfo.EmpresaInfo.Certificado.ToX509Certificate2(dfinfo.EmpresaInfo.CertificadoSenha.Decrypt()));

                    // Uses the first stored protocol number (null when there is none) as the
                    // protocol of the authorization being cancelled.
                    var protocoloDoc = dfinfo.Protocolos.FirstOrDefault()?.Numero;
                    var result = EnviaEvento(dfinfo.EmpresaInfo, dfinfo.ChaveAcesso, Enumeradores.SefazEventoEnum.Cancelamento, justificativa, protocoloDoc, null, protocoloCancExt, usuarioId);
                    // The local record is cancelled only after the event call returns true.
                    if (result)
                    {
                        // Cancela DF
                        bool cancelresult = dfRepos.CancelDFe(id);

                        // Atualiza o estado dos programas de fidelidade se existir
                        using (var rep = new ProgramasFidelidadeRepository())
                            rep.SendStateById(id);

                        return cancelresult;
                    }
                }
            }
            else
                throw new Exception(string.Format("Documento fiscal com ID:{0} não encontrado!", id));

            // Reached when the event returns false or the situation falls into no branch, for
            // example an authorized inbound document.
            return false;
        }

        /// <summary>
        /// Envia correção de documento fiscal
        /// </summary>
        /// <param name="id">ID do documento fiscal (dfinformacao == dftotal)</param>
        /// <param name="correcao">Justificativa aceita pela SEFAZ</param>
        /// <returns></returns>
        public bool SendCorrecaoRequest(long id, string correcao)
        {
            // Follows the same pattern as cancellation but sends a correction event. Only
            // authorized outbound ("S") documents reach SEFAZ.
            var dfinfo = dfRepos.SearchTyped(null, id);
            if (dfinfo != null)
            {
                if (dfinfo.Situacao == SituacaoDFe.Estornada)
                    throw new Exception("Documento já estornado!");
                // Inbound or never-authorized documents are deleted locally instead of being
                // corrected.
                if (dfinfo.TipoOperacao == "E" || dfinfo.Situacao == SituacaoDFe.NaoAutorizada)
                    return dfRepos.Delete(dfinfo.Id.ToString());
                else if (dfinfo.TipoOperacao == "S" && dfinfo.Situacao == SituacaoDFe.Autorizado)
                {
                    // The correction text has the same 15-255 character rule as a cancellation
                    // justification.
                    if (string.IsNullOrEmpty(correcao))
                        throw new DFeInvalidCorrecaoException("Justificativa informada inválida.");
                    if (correcao.Length < 15)
                        throw new DFeInvalidCorrecaoException("Justificativa informada não possui o tamanho mínimo necessário. (15)");
                    if (correcao.Length > 255)
                        throw new DFeInvalidCorrecaoException("Justificativa informada excede o tamanho máximo permitido. (255)");

                    // Define dados do certificado do emitente
                    SefazHelper.Certificate = (X509Certificate2)(dfinfo.EmpresaInfo.Certificado.ToX509Certificate2(dfinfo.EmpresaInfo.CertificadoSenha.Decrypt()));

                    // The correction text goes in the sixth argument and the justification
                    // argument is null.
                    return EnviaEvento(dfinfo.EmpresaInfo, dfinfo.ChaveAcesso, Enumeradores.SefazEventoEnum.Correcao, null, "", correcao);
                }
            }
            else
                throw new Exception(string.Format("Documento fiscal com ID:{0} não encontrado!", id));

            return false;
        }

        /// <summary>
        /// Envia evento de documento fiscal
        /// </summary>
        /// <param name="id">ID do documento fiscal (dfinformacao == dftotal)</param>
        /// <param name="idOrigem">ID de origem do evento (se null, ou empty, envia chave de acesso do DF)</param>
        /// <param name="eventoTipo">Evento Sefaz</param>
        /// <returns></returns>
        public bool SendEventoRequest(long id, string idOrigem, Enumeradores.SefazEventoEnum eventoTipo)
        {
            // Unlike cancel and correction, any situation except Estornada is sent. idOrigem is
            // passed on unchanged together with the loaded document.
            var dfinfo = dfRepos.SearchTyped(null, id);
            if (dfinfo != null)
            {
                if (dfinfo.Situacao == SituacaoDFe.Estornada)
                    throw new Exception("Documento já estornado!");

                // Define dados do certificado do emitente
                SefazHelper.Certificate = (X509Certificate2)(dfinfo.EmpresaInfo.Certificado.ToX509Certificate2(dfinfo.EmpresaInfo.CertificadoSenha.Decrypt()));

                return EnviaEvento(dfinfo.EmpresaInfo, dfinfo.ChaveAcesso, eventoTipo, dfInf:dfinfo, idOrigemDf:idOrigem);
            }
            else
                throw new Exception(string.Format("Documento fiscal com ID:{0} não encontrado!", id));
        }

        #endregion

        #region Dispose

        public void Dispose()
        {
            // Standard dispose pattern: the repositories are released once and finalization is
            // suppressed.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only the aux and df repositories are disposed here; the cached model and document
            // references are dropped.
            if (disposing)
            {
                _auxRepos?.Dispose();
                _auxRepos = null;
                _dfeProc = null;
                _dfInfo  = null;
                _dfRepos?.Dispose();
                _dfRepos = null;
            }
        }

        #endregion

        #region PrivateMethods

        #region Authorization

        /// <summary>
        /// Cria o destinatário da DFe
        /// </summary>
        /// <param name="dfdest"></param>
        /// <param name="modelo"></param>
        /// <returns></returns>
        private dest CreateDestinatario(Nominal dfdest, string modelo)
        {
            // Model 55 always needs a recipient. NFC-e (65) can be issued without one.
            if (dfdest == null && modelo == "55")
                throw new DFeInvalidDestDataException("Documento fiscal modelo 55 sem informação de destinatário");

            if (dfdest == null)
                return null;

            // A recipient without a document number produces no dest tag, even if it has a name.
            if (string.IsNullOrEmpty(dfdest.Codigo))
                return null;

            // The homologation placeholder name set by CreateDFModel is kept as-is; any other name
            // is sanitized.
            if (!string.IsNullOrEmpty(dfdest.Nome) && !dfdest.Nome.Contains("AMBIENTE DE HOMOLOGACAO"))
                dfdest.Nome = dfdest.Nome.Sanitize();

            // indIEDest is "1" only when a state registration exists; otherwise it is "9".
            // SetDIFAL later reads this value.
            var destinatario = new dest
            {
                email  = string.IsNullOrEmpty(dfdest.Email) ? null : dfdest.Email,
                IE     = dfdest.Endereco?.InscricaoEstadual?.Sanitize().RemoveSpecialChars(),
                indIEDest = string.IsNullOrEmpty(dfdest.Endereco?.InscricaoEstadual) ? "9" : "1", //apenas se for consumidor final, 1-Contribuinte 9-Não contribuinte
                xNome  = string.IsNullOrEmpty(dfdest.Nome) ? null : dfdest.Nome.Sanitize()
            };

            // An 11-character code is sent as CPF and any other length as CNPJ, after sanitizing
            // and removing special characters.
            if (dfdest.Codigo.Length == 11)
                destinatario.CPF = dfdest.Codigo.Sanitize().RemoveSpecialChars();
            else
                destinatario.CNPJ = dfdest.Codigo.Sanitize().RemoveSpecialChars();

            // The address is optional here. CreateDFModel, however, throws when transport is
            // required and enderDest is missing.
            if (dfdest.Endereco != null)
            {
                // nro falls back to "SN" when the sanitized number is null.
                destinatario.enderDest = new enderDest
                {
                    CEP = dfdest.Endereco.Cep,
                    cMun = dfdest.Endereco.CidadeId,
                    cPais = "1058", // Brasilian IDX
                    fone = dfdest.Telefone.PhoneSanitize(),
                    nro = dfdest.Endereco.Numero.Sanitize() ?? "SN",
                    UF = dfdest.Endereco.EstadoSigla,
                    xBairro = dfdest.Endereco.Bairro.Sanitize(),
                    xCpl = string.IsNullOrWhiteSpace(dfdest.Endereco.Complemento) ? null : dfdest.Endereco.Complemento.Sanitize(),
                    xLgr = dfdest.Endereco.Logradouro.Sanitize(),
                    xMun = dfdest.Endereco.CidadeNome.Sanitize(),
                    xPais = "BRASIL"
                };
            }
            return destinatario;
        }

        /// <summary>
        /// Cria o objeto do emitente da DFe
        /// </summary>
        /// <param name="emitente"></param>
        /// <returns></returns>
        private emit CreateEmitente(EmpresaInfo emitente)
        {
            // The emitter's state registration is mandatory. Its presence also means the Endereco
            // used below is not null.
            if (string.IsNullOrEmpty(emitente.Endereco?.InscricaoEstadual))
                throw new DFeInvalidEmitDataException("Emitente sem número de Inscrição Estadual (I.E.)");

            // An 11-character code is sent as CPF and any other length as CNPJ, mirroring the
            // recipient rule.
            var emit = new emit
            {
                CNPJ = emitente.Codigo.Length == 11 ? null : emitente.Codigo,
                CPF = emitente.Codigo.Length == 11 ? emitente.Codigo : null,
                CRT  = emitente.CRT,
                enderEmit = new enderEmit
                {
                    CEP = emitente.Endereco.Cep,
                    cMun = emitente.Endereco.CidadeId.ToString(),
                    cPais = "1058", // Brasilian IDX
                    nro = emitente.Endereco.Numero.Sanitize() ?? "SN",
                    UF = emitente.Endereco.EstadoSigla,
                    xBairro = emitente.Endereco.Bairro.Sanitize(),
                    xCpl = string.IsNullOrWhiteSpace(emitente.Endereco.Complemento) ? null : emitente.Endereco.Complemento.Sanitize(),
                    xLgr = emitente.Endereco.Logradouro.Sanitize(),
                    xMun = emitente.Endereco.CidadeNome.Sanitize(),
                    xPais = "BRASIL"
                },
                IE = emitente.Endereco.InscricaoEstadual,
                xFant = string.IsNullOrEmpty(emitente.NomeFantasia) ? null : emitente.NomeFantasia.Sanitize(),
                xNome = emitente.Nome.Sanitize()
            };

            // The phone tag is added only when a phone exists.
            if (emitente.Telefone != null)
                emit.enderEmit.fone = emitente.Telefone.PhoneSanitize();

            return emit;
        }

        /// <summary>
        /// Cria a tag de informação do documento fiscal
        /// </summary>
        /// <param name="df"></param>
        /// <param name="contigencia"></param>
        /// <returns></returns>
        private ide CreateIde(DFInformacao df, bool contigencia)
        {
            // Timestamps are formatted without an offset and then suffixed with the document's
            // TimeZoneSefaz.
            var dhemi = df.DataHoraEmissao.ToString("yyyy-MM-ddTHH:mm:ss") + df.TimeZoneSefaz;
            // An NFC-e sent online is stamped with the current clock time, not the stored emission
            // time. In contingency the stored time is kept.
            if ((df.Modelo == "65") && !contigencia)
                dhemi = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss") + df.TimeZoneSefaz;
            // dhSaiEnt defaults to the emission time and uses DataHoraSaida only when one is set
            // and the document is not in contingency. It is never sent for model 65.
            var dhsaidaOut = dhemi;
            if (df.DataHoraSaida.HasValue && !contigencia)
                dhsaidaOut = df.DataHoraSaida.Value.ToString("yyyy-MM-ddTHH:mm:ss") + df.TimeZoneSefaz;

            // cNF and nNF are used as stored. The key built below pads nNF to 9 digits and serie
            // to 3, but leaves cNF and cUF unpadded.
            var ide = new ide
            {
                cMunFG    = df.EmpresaInfo.Endereco.CidadeId.ToString(),
                cNF       = df.Codigo,
                cUF       = df.EmpresaInfo.Endereco.EstadoId.ToString(),
                dhEmi     = dhemi,
                dhSaiEnt  = df.Modelo != "65" ? dhsaidaOut : null,
                finNFe    = df.TipoFinalidade,
                indFinal  = "1", // Sempre 1 (Sim - consumidor final)
                indPres   = "1", // Sempre 1 (presencial)
                mod       = df.Modelo,
                nNF       = df.Numero,
                natOp     = df.NaturezaOperacao.Sanitize(),
                procEmi   = "0", // Sempre 0 (emissão de aplicação do contribuinte)
                serie     = df.Serie.LeadZeros(),
                tpAmb     = df.AmbienteSefaz,
                tpNF      = df.TipoOperacao == "E" ? "0" : "1", // Entrada=0, Saída=1
                idDest    = df.DestinoOperacao.ToString(),
                tpImp     = df.Modelo == "55" ? "1" : "4"
            };
            // A contingency emission gets a justification, dhCont set to the stored emission time,
            // and tpEmis 7 for model 55 or 9 otherwise. A normal emission gets tpEmis 1.
            if (contigencia)
            {
                ide.xJust = "Indisponibilidade de conexao com o servico na SEFAZ de origem.";
                ide.dhCont = df.DataHoraEmissao.ToString("yyyy-MM-ddTHH:mm:ss") + df.TimeZoneSefaz;
                ide.tpEmis = df.Modelo == "55" ? "7" : "9";
            }
            else
                ide.tpEmis = "1";

            // Builds the access key in this order: cUF, emission yyMM, issuer code padded to 14,
            // model, series padded to 3, number padded to 9, tpEmis, cNF, and finally the check
            // digit.
            var chnfe = new StringBuilder();
            chnfe.Append("NFe");
            chnfe.Append(ide.cUF);
            chnfe.Append(df.DataHoraEmissao.ToString("yyMM"));
            chnfe.Append(df.EmpresaInfo.Codigo.PadLeft(14, '0'));
            chnfe.Append(ide.mod);
            chnfe.Append(ide.serie.PadLeft(3, '0'));
            chnfe.Append(ide.nNF.PadLeft(9, '0'));
            chnfe.Append(ide.tpEmis);
            chnfe.Append(ide.cNF);
            // ChaveAcessoDV skips the leading "NFe", so the check digit is computed over the 43
            // digits appended so far.
            chnfe.Append(ChaveAcessoDV(chnfe));

            // Obtém a chave de acesso a partir da montagem prévia da mesma (cTotal - cDV)
            ChaveAcesso = chnfe.ToString().Substring(3);

            // Alimenta com o DV (gerado anteriormente)
            ide.cDV   = ChaveAcesso.Substring(43);

            // informações do processador da aplicação do contribuinte
            ide.verProc = "Evnobex 0.0.1";

            // ChaveAcesso and ide.cDV are set as side effects; CreateDFModel relies on ChaveAcesso
            // right after this call.
            return ide;
        }

        /// <summary>
        /// Cria os itens dos produtos
        /// </summary>
        /// <param name="dfproduto"></param>
        /// <param name="modelo"></param>
        /// <returns></returns>
        private det CreateDet(string ufId, DFProduto dfproduto, string modelo)
        {
            // nItem is the product's Id, so product Ids serve as the 1-based item numbers in the
            // XML.
            var det = new det
            {
                nItem = dfproduto.Id.ToString(),
                prod = new prod
                {
                    cEAN = string.IsNullOrEmpty(dfproduto.CodigoGTIN) ? "SEM GTIN" : dfproduto.CodigoGTIN,
                    CEST = string.IsNullOrEmpty(dfproduto.CodigoCEST) ? null : dfproduto.CodigoCEST,
                    cEANTrib  = string.IsNullOrEmpty(dfproduto.CodigoGTIN) ? "SEM GTIN" : dfproduto.CodigoGTIN,
                    CFOP      = dfproduto.CodigoCFOP.Sanitize(),
                    cProd     = dfproduto.ProdutoCodigoXml,
                    indTot    = "1", // Sempre 1 para soma dentro no total da NFe
                    NCM       = dfproduto.CodigoNCM.Sanitize(),
                    qCom      = (dfproduto.TotalBruto / dfproduto.ValorUnitario).FormatQtdDFe(),
                    qTrib     = (dfproduto.TotalBruto / dfproduto.ValorUnitario).FormatQtdDFe(),
                    uCom      = dfproduto.UnidadeId,
                    uTrib     = dfproduto.UnidadeTributivel ?? dfproduto.UnidadeId,
                    vDesc     = dfproduto.ValorDesconto > 0.005M ? dfproduto.ValorDesconto.FormatValueDFe(2) : null,
                    vFrete    = dfproduto.ValorFrete > 0 ? dfproduto.ValorFrete.FormatValueDFe(2) : null,
                    vOutro    = ((dfproduto.ValorOutras + dfproduto.ValorAcrescimo) > 0) ? (dfproduto.ValorOutras + dfproduto.ValorAcrescimo).FormatValueDFe(2) : null,
                    vProd     = dfproduto.TotalBruto.FormatValueDFe(2),
                    vSeg      = dfproduto.ValorSeguro > 0 ? dfproduto.ValorSeguro.FormatValueDFe(2) : null,
                    vUnCom    = dfproduto.ValorUnitario.FormatValueDFe(5),
                    vUnTrib   = dfproduto.ValorUnitario.FormatValueDFe(5),
                    xProd     = dfproduto.ProdutoDescricao
                },
                imposto = new imposto
                {
                }
            };

            // Valor total do item
            det.vItem = (det.prod.vProd.ToDecimal() + det.prod.vOutro.ToDecimal() - det.prod.vDesc.ToDecimal()).FormatValueDFe(2);

            // IBS/CBS (CBS, IBS, IBSMun) tributes share one IBSCBS group whose CST and class come
            // from the first matching tribute.
            var tributos = dfproduto.Tributos.Where(a => new[] { "CBS", "IBS", "IBSMun" }.Contains(a.TributoId)).ToList();
            if (tributos.Any())
            {
                var firstTributo = tributos.FirstOrDefault();
                det.imposto.IBSCBS = new IBSCBS
                {
                    CST = firstTributo.CSTId,
                    ClasseTributaria = firstTributo.ClassTribId
                };
                // The CST metadata chooses the regular IBS/CBS group or the credit-transfer group;
                // when neither flag is set the group has only CST and class.
                var cstInfo = auxRepos.GetCSTInfo(firstTributo.TributoId, firstTributo.CSTId);
                if (cstInfo.IndIBSCBS)
                {
                    // The base comes from the first tribute, and the value adds every tribute
                    // whose id starts with "IBS" (IBS and IBSMun).
                    det.imposto.IBSCBS.IBS_CBS = new grupoIBSCBS
                    {
                        BaseCalculo = firstTributo.BCValor.FormatValueDFe(2),
                        Valor = tributos.Where(a => a.TributoId.StartsWith("IBS"))?.Sum(a => a.Valor).FormatValueDFe(2)
                    };
                }
                else if (cstInfo.IndTransfCredito)
                {
                    det.imposto.IBSCBS.TransfCredito = new grupoTransfCredito
                    {
                        ValorCBS = tributos.FirstOrDefault(a => a.TributoId == "CBS")?.Valor.FormatValueDFe(2),
                        ValorIBS = tributos.FirstOrDefault(a => a.TributoId == "IBS")?.Valor.FormatValueDFe(2)
                    };
                }
            }

            // Tributes are applied in list order. Both ICMS and SN write det.imposto.ICMS, so the
            // last ICMS-family tribute wins, and the same holds for cBenef.
            foreach (var tributo in dfproduto.Tributos)
            {
                // Carrega o tributo com seus valores
                switch (tributo.TributoId)
                {
                    case "ICMS":
                    case "ICMSST":
                        det.imposto.ICMS   = GetICMS(tributo, modelo, dfproduto.CodigoANP);
                        break;
                    case "SN":
                        det.imposto.ICMS   = GetSN(tributo);
                        break;
                    case "CBS":
                        // IBSCBS is non-null here because a CBS tribute made the filter above
                        // non-empty. The subgroups are filled only when the regular IBS/CBS group
                        // was chosen.
                        if (det.imposto.IBSCBS.IBS_CBS == null) break;
                        det.imposto.IBSCBS.IBS_CBS.CBS  = GetCBS(tributo);
                        break;
                    case "IBS":
                        if (det.imposto.IBSCBS.IBS_CBS == null) break;
                        // The state IBS group takes this tribute's values, and the municipal group
                        // is always filled with zero rate and zero value.
                        det.imposto.IBSCBS.IBS_CBS.IBS_Uf = GetIBSUf(tributo);
                        det.imposto.IBSCBS.IBS_CBS.IBS_Mun = GetIBSMun(new DFProdutoTributo
                        {
                            Aliquota = 0,
                            Valor = 0
                        });
                        break;
                    case "COFINS":
                        det.imposto.COFINS = GetCOFINS(tributo);
                        break;
                    case "IPI":
                        det.imposto.IPI    = GetIPI(tributo);
                        break;
                    case "IS":
                        det.imposto.IS = GetIS(tributo);
                        break;
                    case "PIS":
                        det.imposto.PIS    = GetPIS(tributo);
                        break;
                    // Tributes with any other id add no tag but can still set cBenef below.
                    default: // IOF e Outros...
                        break;
                }

                // Valor de benefício fiscal
                if (!string.IsNullOrEmpty(tributo.CodigoBeneficio))
                    det.prod.cBenef = tributo.CodigoBeneficio;
            }

            // Valores DIFAL: base cálculo sempre VBP,
            SetDIFAL(det.imposto, _dfInfo.EmpresaInfo.Endereco.EstadoTaxaFCP, dfproduto.ProdutoTipoId == 1, dfproduto.CodigoANP);

            // Valor de tributos aproximados
            var ibptTotal = dfRepos.GetIBPTTotal(dfproduto.CodigoNCM, ufId, dfproduto.TotalLiquido);
            // A non-empty IBPT key means estimated tax values were found for this NCM, state and
            // net total. CreateDFModel later sums them into infCpl and vTotTrib.
            if (!string.IsNullOrEmpty(ibptTotal.chave))
            {
                det.ValorIbptEstadual = ibptTotal.vlrEstadual;
                det.ValorIbptFederal  = ibptTotal.vlrFederal;
                det.ValorIbptMunicipal = ibptTotal.vlrMunicipal;
                det.ChaveIbpt          = ibptTotal.chave;
                det.imposto.vTotTrib   = (det.ValorIbptEstadual + det.ValorIbptFederal + det.ValorIbptMunicipal).FormatValueDFe(2);
            }

            // Grupo de combustível
            var cfop = auxRepos.GetCfopData(dfproduto.CodigoCFOP);
            // The fuel group is added only when the product has an ANP code and its CFOP demands
            // it. UFCons is the state abbreviation of the issuing state code passed in.
            if (!string.IsNullOrEmpty(dfproduto.CodigoANP) && cfop.ExigeGrupoCombustivel)
            {
                var sigla = auxRepos.GetSiglaEstado(ufId);
                det.prod.comb = new comb
                {
                    cProdANP = dfproduto.CodigoANP,
                    descANP  = dfproduto.DescricaoANP.Sanitize(),
                    UFCons   = sigla
                };

                // For these ANP codes the fuel group also carries pBio "1" and a single domestic
                // origin from the issuing state at 100%.
                if (det.prod.comb.cProdANP == "820101012" || det.prod.comb.cProdANP == "820101013" || det.prod.comb.cProdANP == "820101033" || det.prod.comb.cProdANP == "820101034" ||
                    det.prod.comb.cProdANP == "320102001" || det.prod.comb.cProdANP == "320102002")
                {
                    det.prod.comb.pBio = "1";
                    det.prod.comb.origComb = new List<origComb> { new origComb { indImport = "0", cUFOrig = ufId, pOrig = "100" } };
                }

                // Encerrante data comes from the linked pump reading. Without one, a fixed nozzle,
                // pump and tank with totalizers from 0.000 to 1.000 is sent.
                if (cfop.ExigeGrupoEncerrantes)
                {
                    if (dfproduto.Abastecimento != null)
                    {
                        det.prod.comb.encerrante = new encerrante
                        {
                            nBico  = dfproduto.Abastecimento.BicoNumero,
                            nBomba = dfproduto.Abastecimento.Bomba,
                            nTanque = dfproduto.Abastecimento.Tanque,
                            vEncFin = dfproduto.Abastecimento.EncerranteFinal.FormatValueDFe(3),
                            vEncIni = dfproduto.Abastecimento.EncerranteInicial.FormatValueDFe(3)
                        };
                    }
                    else
                    {
                        det.prod.comb.encerrante = new encerrante
                        {
                            nBico = "000",
                            nBomba = "00",
                            nTanque = "1",
                            vEncFin = 1M.FormatValueDFe(3),
                            vEncIni = 0M.FormatValueDFe(3)
                        };
                    }
                }
            }
            return det;
        }

        /// <summary>
        /// Cria a tag de pagamento
        /// </summary>
        /// <param name="dfpagamento"></param>
        /// <returns></returns>
        private detPag CreatedetPag(DFPagamento dfpagamento, bool posmovel = false)
        {
            // indPag is "0" when the financial document's DF-e payment type is "01" and "1"
            // otherwise. tPag prefers the type on DocumentoFinanceiroInfo.
            var item = new detPag
            {
                indPag = dfpagamento.DocumentoFinanceiro.TipoPagamentoDFe == "01" ? "0" : "1",
                tPag   = dfpagamento.DocumentoFinanceiroInfo?.TipoPagamentoDFe ?? dfpagamento.DocumentoFinanceiro.TipoPagamentoDFe,
                vPag   = dfpagamento.Valor.FormatValueDFe(2)
            };

            switch (item.tPag)
            {
                // These payment types carry a card group. The authorization code falls back to the
                // NSU when empty.
                case "03":
                case "04":
                case "13":
                case "18":
                    var autorizacao = dfpagamento.DocumentoFinanceiroInfo.Autorizacao.Sanitize();
                    if (string.IsNullOrEmpty(autorizacao))
                        autorizacao = dfpagamento.DocumentoFinanceiroInfo.NSU.Sanitize();

                    // When no acquirer CNPJ is stored, it is looked up by company, card type and
                    // card name. The lookup result is written back onto the payment object itself.
                    if (string.IsNullOrEmpty(dfpagamento.DocumentoFinanceiroInfo.CartaoFornecedorCodigo))
                    {
                        var cartaoInfo = cardRepos.SearchTypedDF(_dfInfo.EmpresaInfo.Id.ToGuid(), dfpagamento.DocumentoFinanceiroInfo.CartaoTipo ?? string.Empty, dfpagamento.DocumentoFinanceiroInfo.CartaoNome ?? string.Empty);

                        if (cartaoInfo != null)
                        {
                            dfpagamento.DocumentoFinanceiroInfo.CartaoFornecedorCodigo = cartaoInfo.FornecedorCodigo;
                            dfpagamento.DocumentoFinanceiroInfo.CartaoBandeiraDFe = Convert.ToInt16(cartaoInfo.BandeiraId);
                        }
                    }
                    // Leading zeros are stripped from cAut and it is cut to 20 characters. tBand
                    // is formatted as two digits, for example 2 becomes "02". tpIntegra is "1" for
                    // TEF or mobile POS and "2" otherwise.
                    item.card = new card
                    {
                        cAut  = autorizacao.TrimStart('0').SubstringLenght(20), // Informar o número da autorização da operação da adquirente ou do subadquirente.
                        CNPJ  = dfpagamento.DocumentoFinanceiroInfo.CartaoFornecedorCodigo,
                        tBand = dfpagamento.DocumentoFinanceiroInfo.CartaoBandeiraDFe.ToString("00"),
                        tpIntegra = dfpagamento.DocumentoFinanceiroId == "TEF" || posmovel ? "1" : "2"
                    };
                    break;
                // Type "99" sends the financial document's sanitized description as the payment
                // description.
                case "99":
                    item.xPag = dfpagamento.DocumentoFinanceiro?.Descricao.Sanitize();
                    break;
            }
            return item;
        }

        /// <summary>
        /// Calcula o dígito de verificação
        /// </summary>
        /// <param name="chnfe">String com a posição atual da chave de acesso</param>
        /// <returns></returns>
        private string ChaveAcessoDV(StringBuilder chnfe)
        {
            // Drops the "NFe" prefix so that only the numeric digits are weighted.
            var chave = chnfe.ToString().Substring(3);
            var pesos = 2;
            var somatoria = 0;

            // Weights run 2,3,...,9 from the rightmost digit and restart at 2. For example, the
            // digits 1,2,3 from the right give 1×2 + 2×3 + 3×4 = 20.
            for (var posicao = chave.Length - 1; posicao >= 0; posicao--)
            {
                if (pesos > 9)
                    pesos = 2;

                somatoria += int.Parse(chave.Substring(posicao, 1)) * pesos;
                pesos += 1;
            }

            // A remainder of 0 or 1 gives check digit 0. Otherwise the digit is 11 minus the
            // remainder; with the sum 20 above, 20 mod 11 = 9, so the digit is 2.
            somatoria = somatoria % 11;

            if (somatoria == 1 || somatoria == 0)
                return "0";

            somatoria = 11 - somatoria;

            return somatoria.ToString();
        }

        /// <summary>
        /// Cria a model completa a partir das informações informadas
        /// </summary>
        /// <param name="versão">Versão do documento fiscal</param>
        /// <param name="contigencia">Marcação de contigenência pelo estabelecimento</param>
        /// <returns></returns>
        private nfeProc CreateDFModel(string versão = "", bool contigencia = false)
        {
            // Sum of the items' IBPT estimates, written to ICMSTot.vTotTrib. It stays 0 when there
            // are no products.
            decimal ibptVlrTotalTrib = 0;
            // CFOP template for referenced documents, completed below as 5929 (same state) or 6929
            // (different states).
            var cfopRefCalculo = "{0}929"; // NF-e de Ajuste de Âmbito Estadual

            // CreateIde must run first because it sets ChaveAcesso, which the Id line right below
            // uses.
            _dfeProc = new nfeProc();
            _dfeProc.NFe.infNFe.ide = CreateIde(_dfInfo, contigencia);
            _dfeProc.NFe.infNFe.versao = versão;
            _dfeProc.NFe.infNFe.Id = "NFe" + ChaveAcesso;
            _dfeProc.NFe.infNFe.infRespTec = new infRespTec
            {
                CNPJ = "00000000000000",
                email = "responsavel.tecnico@empresa.example",
                fone = "11900000000",
                xContato = "Responsavel Tecnico"
            };
            // infCpl starts from the contributor's text only when that text is non-blank; the IBPT
            // and fuel messages are appended later.
            if(!string.IsNullOrEmpty(_dfInfo.InformacoesContribuinte?.Trim()))
                _dfeProc.NFe.infNFe.infAdic = new infAdic { infCpl = _dfInfo.InformacoesContribuinte.Sanitize() };
            _dfeProc.NFe.infNFe.emit    = CreateEmitente(_dfInfo.EmpresaInfo);
            // In homologation (environment "2") the recipient name is replaced by the required
            // test text before CreateDestinatario reads it.
            if (_dfInfo.EntidadeDF != null)
            {
                if (_dfInfo.AmbienteSefaz == "2")
                    _dfInfo.EntidadeDF.Nome = "NF-E EMITIDA EM AMBIENTE DE HOMOLOGACAO - SEM VALOR FISCAL";
                else
                    _dfInfo.EntidadeDF.Nome = _dfInfo.EntidadeDF.Nome.Sanitize();
            }
            _dfeProc.NFe.infNFe.dest    = CreateDestinatario(_dfInfo.EntidadeDF, _dfInfo.Modelo);

            // Each referenced document's key becomes an NFref. Comparing emitter and recipient
            // states requires dest and enderDest to exist here.
            if (_dfInfo.Referenciados != null)
            {
                var refnfe = _dfInfo.Referenciados.Select(x => new NFref() { refNFe = x.ChaveAcesso });
                _dfeProc.NFe.infNFe.ide.NFref = new List<NFref>(refnfe);

                if (_dfeProc.NFe.infNFe.emit.enderEmit.UF == _dfeProc.NFe.infNFe.dest.enderDest.UF)
                    cfopRefCalculo = string.Format(cfopRefCalculo, "5");
                else cfopRefCalculo = string.Format(cfopRefCalculo, "6");
            }

            if (_dfInfo.Produtos.Any())
            {
                _dfeProc.NFe.infNFe.det = new List<det>();
                foreach (var produto in _dfInfo.Produtos)
                {
                    // In homologation the product with Id 1 gets the test description; the other
                    // products get their description sanitized.
                    if (produto.Id == 1 && _dfInfo.AmbienteSefaz == "2")
                        produto.ProdutoDescricao = "NOTA FISCAL EMITIDA EM AMBIENTE DE HOMOLOGACAO - SEM VALOR FISCAL";
                    else produto.ProdutoDescricao = produto.ProdutoDescricao.Sanitize();
                        // This runs for every product regardless of the branch above. With
                        // references present and a purpose other than "4", every item's CFOP is
                        // replaced by the computed 5929/6929.
                        if (_dfeProc.NFe.infNFe.ide.NFref != null && _dfInfo.TipoFinalidade != "4")
                            produto.CodigoCFOP = cfopRefCalculo;

                    // Items are built after ide, emit and dest because CreateDet calls SetDIFAL,
                    // which reads those tags from _dfeProc.
                    _dfeProc.NFe.infNFe.det.Add(CreateDet(_dfeProc.NFe.infNFe.ide.cUF, produto, _dfeProc.NFe.infNFe.ide.mod));
                }

                // Insere valores de tributos na observação - Lei 12.741/2012
                var ibptProdMessage = string.Empty;
                var ibptTotEst = _dfeProc.NFe.infNFe.det.Sum(x => x.ValorIbptEstadual);
                var ibptTotFed = _dfeProc.NFe.infNFe.det.Sum(x => x.ValorIbptFederal);
                var ibptTotMun = _dfeProc.NFe.infNFe.det.Sum(x => x.ValorIbptMunicipal);

                // The message lists only non-zero parts in the order Fed, Est, Mun, for example "
                // R$ 1.20 Fed R$ 3.40 Est".
                if (ibptTotFed > 0)
                    ibptProdMessage += " R$ " + ibptTotFed.FormatValueDFe(2) + " Fed";
                if (ibptTotEst > 0)
                    ibptProdMessage += " R$ " + ibptTotEst.FormatValueDFe(2) + " Est";
                if (ibptTotMun > 0)
                    ibptProdMessage += " R$ " + ibptTotMun.FormatValueDFe(2) + " Mun";

                ibptVlrTotalTrib = ibptTotFed + ibptTotEst + ibptTotMun;

                if (!string.IsNullOrEmpty(ibptProdMessage))
                {
                    // An existing infCpl gets a ";" separator before the IBPT text. The source key
                    // is taken from the first item that has one.
                    if (_dfeProc.NFe.infNFe.infAdic == null)
                        _dfeProc.NFe.infNFe.infAdic = new infAdic();
                    else
                        _dfeProc.NFe.infNFe.infAdic.infCpl += ";";
                    _dfeProc.NFe.infNFe.infAdic.infCpl += ("Trib aprox:" + ibptProdMessage + ";Fonte: IBPT " + _dfeProc.NFe.infNFe.det.FirstOrDefault(x => x.ChaveIbpt != null).ChaveIbpt + ";").Trim();
                }

                string monofasicoMessage = string.Empty;
                foreach (var item in _dfeProc.NFe.infNFe.det)
                {
                    // Every item is assumed to have an ICMS group, because only the ICMS61 variant
                    // is tested for null.
                    if (item.imposto.ICMS.ICMS61 != null)
                    {
                        var qBCMonoItem = item.prod.qCom.ToDecimal();
                        var adRemICMSRet = item.imposto.ICMS.ICMS61.adRemICMSRet.ToDecimal();
                        // Monophasic ICMS per item is quantity times the ad rem rate, for example
                        // 40.00 litres × R$ 1.50 = R$ 60.00.
                        var vICMSMonoItem = qBCMonoItem * adRemICMSRet;

                        if (!string.IsNullOrEmpty(monofasicoMessage)) monofasicoMessage += " / ";
                        monofasicoMessage += $"BASE ICMS {qBCMonoItem:#,##0.00} (LITROS) X R$ {adRemICMSRet:#,##0.00} = ICMS R$ {vICMSMonoItem:#,##0.00};";
                    }
                }
                if (!string.IsNullOrEmpty(monofasicoMessage))
                {
                    if (_dfeProc.NFe.infNFe.infAdic == null)
                        _dfeProc.NFe.infNFe.infAdic = new infAdic();
                    // The fuel message is appended after the IBPT text. The whole infCpl is
                    // sanitized once afterwards.
                    _dfeProc.NFe.infNFe.infAdic.infCpl += "ICMS MONOFASICO SOBRE COMBUSTIVEIS COBRANDO ANTERIORMENTE CONFORME CONVENIO ICMS 199/2022.;" + monofasicoMessage + ";";
                }
            }

            if (_dfeProc.NFe.infNFe?.infAdic?.infCpl != null)
                _dfeProc.NFe.infNFe.infAdic.infCpl = _dfeProc.NFe.infNFe.infAdic.infCpl.Sanitize();

            // Informações de transporte
            _dfeProc.NFe.infNFe.transp = new transp
            {
                modFrete = "9" // 9=Sem transporte
            };

            // Obtém os CFOP's únicos utilizados, para verificar a necessidade da informação sobre transporte
            var itens_cfop = _dfeProc.NFe.infNFe.det.Select(x => x.prod.CFOP).Distinct();
            // When any distinct CFOP demands a carrier, the recipient is copied as carrier and
            // modFrete becomes "1". Without a recipient or its address this throws.
            if (auxRepos.VerifyExigeTransportador(itens_cfop))
            {
                if (_dfeProc.NFe.infNFe.dest == null)
                    throw new Exception("Documento com exigência de transportador sem destinatário!\n(CFOP's:" + string.Join(",", itens_cfop));
                if (_dfeProc.NFe.infNFe.dest.enderDest == null)
                    throw new Exception("Documento com exigência de transportador sem endereço do destinatário!\n(CFOP's:" + string.Join(",", itens_cfop));
                _dfeProc.NFe.infNFe.transp.transporta = new transporta
                {
                    CNPJ  = _dfeProc.NFe.infNFe.dest.CNPJ,
                    CPF   = _dfeProc.NFe.infNFe.dest.CPF,
                    xMun  = _dfeProc.NFe.infNFe.dest.enderDest.xMun,
                    xNome = _dfeProc.NFe.infNFe.dest.xNome,
                    UF    = _dfeProc.NFe.infNFe.dest.enderDest.UF
                };
                _dfeProc.NFe.infNFe.transp.modFrete = "1";
            }

            // Total dos resultados (feito em round pela conta)
            var vFCP       = _dfeProc.NFe.infNFe.det.Sum(x => x.imposto.ICMS.GetICMSData().vFCP.ToDecimal());
            // DIFAL totals add only the items that got an ICMSUFDest group; the result is 0 when
            // no item did.
            var vFCPUFDest = _dfeProc.NFe.infNFe.det.Sum(x => x.imposto.ICMSUFDest?.vFCPUFDest.ToDecimal()).GetValueOrDefault();
            var vICMSUFDest = _dfeProc.NFe.infNFe.det.Sum(x => x.imposto.ICMSUFDest?.vICMSUFDest.ToDecimal()).GetValueOrDefault();
            var vICMSUFRemet = _dfeProc.NFe.infNFe.det.Sum(x => x.imposto.ICMSUFDest?.vICMSUFRemet.ToDecimal()).GetValueOrDefault();
            // ICMS bases and values are summed from each item's ICMS data, so every det must carry
            // an ICMS group.
            var vBC     = _dfeProc.NFe.infNFe.det.Sum(x => x.imposto.ICMS.GetICMSData().vBC.ToDecimal());
            var vBCST   = _dfeProc.NFe.infNFe.det.Sum(x => x.imposto.ICMS.GetICMSData().vBCST.ToDecimal());
            var vIcms   = _dfeProc.NFe.infNFe.det.Sum(x => x.imposto.ICMS.GetICMSData().vICMS.ToDecimal());
            var vICMSST = _dfeProc.NFe.infNFe.det.Sum(x => x.imposto.ICMS.GetICMSData().vICMSST.ToDecimal());
            var qBCMono = _dfeProc.NFe.infNFe.det.Sum(x => x.imposto.ICMS.GetICMSData().qBCMono.ToDecimal());
            var vICMSMono = _dfeProc.NFe.infNFe.det.Sum(x => x.imposto.ICMS.GetICMSData().vICMSMono.ToDecimal());
            var qBCMonoRet = _dfeProc.NFe.infNFe.det.Sum(x => x.imposto.ICMS.GetICMSData().qBCMonoRet.ToDecimal());
            var vICMSMonoRet = _dfeProc.NFe.infNFe.det.Sum(x => x.imposto.ICMS.GetICMSData().vICMSMonoRet.ToDecimal());
            var qBCMonoReten = _dfeProc.NFe.infNFe.det.Sum(x => x.imposto.ICMS.GetICMSData().qBCMonoReten.ToDecimal());
            var vICMSMonoReten = _dfeProc.NFe.infNFe.det.Sum(x => x.imposto.ICMS.GetICMSData().vICMSMonoReten.ToDecimal());

            // Total dos resultados
            _dfeProc.NFe.infNFe.total = new total
            {
                ICMSTot = new ICMSTot
                {
                    vBC   = vBC.FormatValueDFe(2),
                    vBCST = vBCST.FormatValueDFe(2),
                    qBCMono = qBCMono.FormatValueDFe(2),
                    qBCMonoRet = qBCMonoRet.FormatValueDFe(2),
                    vICMSMono = vICMSMono == 0 ? null : vICMSMono.FormatValueDFe(2),
                    vICMSMonoRet = vICMSMonoRet == 0 ? null : vICMSMonoRet.FormatValueDFe(2),
                    qBCMonoReten = qBCMonoReten == 0 ? null : qBCMonoReten.FormatValueDFe(2),
                    vICMSMonoReten = vICMSMonoReten == 0 ? null : vICMSMonoReten.FormatValueDFe(2),
                    vCOFINS = _dfInfo.Produtos.Sum(p => p.Tributos.Where(t => t.TributoId == "COFINS").Sum(t => t.Valor)).FormatValueDFe(2),
                    vDesc = _dfInfo.Total.TotalDesconto.FormatValueDFe(2),
                    vFCP    = vFCP.FormatValueDFe(2), // Notas antes de março/2017 informar o FCP mas destacando o total 0 conforme postagem abaixo
                    vFCPST  = 0M.FormatValueDFe(2), // Conforme postagem em https://sped.fazenda.gov.ro/viewtopic.php?f=36&t=4850&p=12208#p12208
                    vFCPSTRet = 0M.FormatValueDFe(2), //  deverá informar a tag respectiva, com valor de total 0
                    vFCPUFDest = vFCPUFDest.FormatValueDFe(2), // DIFAL
                    vFrete = _dfInfo.Total.TotalFrete.FormatValueDFe(2),
                    vICMS = vIcms.FormatValueDFe(2),
                    vICMSDeson = 0M.FormatValueDFe(2), // Não informa (forçado)
                    vICMSUFDest = vICMSUFDest.FormatValueDFe(2), // DIFAL
                    vICMSUFRemet = vICMSUFRemet.FormatValueDFe(2), // DIFAL
                    vII = _dfInfo.Produtos.Sum(p => p.Tributos.Where(t => t.TributoId == "II").Sum(t => t.Valor)).FormatValueDFe(2),
                    vIPI  = _dfInfo.Produtos.Sum(p => p.Tributos.Where(t => t.TributoId == "IPI").Sum(t => t.Valor)).FormatValueDFe(2),
                    vIPIDevol = 0M.FormatValueDFe(2), // Não informa (forçado)
                    vNF = _dfInfo.Total.TotalDocumento.FormatValueDFe(2),
                    vOutro = _dfInfo.Total.TotalOutras.FormatValueDFe(2),
                    vPIS = _dfInfo.Produtos.Sum(p => p.Tributos.Where(t => t.TributoId == "PIS").Sum(t => t.Valor)).FormatValueDFe(2),
                    vProd = _dfInfo.Total.TotalProdutos.FormatValueDFe(2),
                    vSeg = _dfInfo.Total.TotalSeguro.FormatValueDFe(2),
                    vST  = vICMSST.FormatValueDFe(2),
                    vTotTrib = ibptVlrTotalTrib.FormatValueDFe(2)
                },
                IBSCBSTot = Set_TotalCBSIBS(_dfeProc.NFe.infNFe.det),
                ISTot = Set_TotalIS(_dfeProc.NFe.infNFe.det),
                retTrib = Set_TotalIRRF(_dfeProc.NFe.infNFe.det),
                vNFTot = _dfInfo.Total.TotalDocumento.FormatValueDFe(2)
            };


            // Payments are mapped one-to-one. Mobile-POS integration is flagged when the sale
            // transaction is "SAI-POS".
            if (_dfInfo.Pagamentos.Any())
            {
                // Formas de pagamento
                _dfeProc.NFe.infNFe.pag = new pag
                {
                    detPag = new List<detPag>(_dfInfo.Pagamentos.Select(p => CreatedetPag(p, _dfInfo.TransacaoVenda == "SAI-POS"))),
                    vTroco = _dfInfo.Total.TotalTroco.FormatValueDFe(2)
                };
            }
            else
            {
                // A document without payments gets a single "90" entry worth 0.00.
                _dfeProc.NFe.infNFe.pag = new pag
                {
                    detPag = new List<detPag> { new detPag { tPag = "90", vPag = "0.00" } }
                };
            }

            // The same object is kept in _dfeProc; SendAuthRequest sends its NFe part.
            return _dfeProc;
        }

        #endregion

        #region Query

        /// <summary>
        /// Cria o objeto da NFe
        /// </summary>
        /// <param name="chnfe">Chave de acesso</param>
        /// <returns></returns>
        private consSitNFe CreateQueryModel(string chnfe, ServicoSefaz serviceData)
        {
            // Builds a status-query request by access key, using the version and environment of
            // the given service.
            return new consSitNFe
            {
                Versao = serviceData.VersaoLayout,
                tpAmb = serviceData.Ambiente,
                xServ = "CONSULTAR",
                chNFe = chnfe
            };
        }

        #endregion

        #region Handlers

        /// <summary>
        /// Handler para autorização bem sucedida
        /// </summary>
        /// <param name="nRec"></param>
        /// <param name="versao"></param>
        /// <param name="xmlretorno"></param>
        private void HandleRetorno_100(long dfid, infProt infProt, string versao, string xmlenviado, string xmlretorno)
        {
            // Combines the sent NFe and the SEFAZ return into the processed document stored with
            // the protocol. The last argument marks it as not offline.
            string nfeProc = SefazHelper.CriaProcesso(xmlenviado, xmlretorno, versao);

            // Confirma autorização
            dfRepos.ConfirmaAutorizacao(dfid, infProt.chNFe, infProt.dhRecbto, infProt.nProt, nfeProc, false);
        }

        /// <summary>
        /// Handler para lote recebido - realiza a consulta do lote
        /// </summary>
        /// <param name="xmlretorno"></param>
        private void HandleRetorno_103(long dfid, retEnviNFe retorno)
        {
            // Queries the receipt number from the batch return, using the same state and
            // environment.
            retConsReciNFe consultalote = ConsultaRetorno(retorno.cUF, retorno.tpAmb, retorno.infRec.nRec);
            if (int.Parse(consultalote.cStat) == 104)
            {
                if (consultalote.protNFe.Any())
                {
                    // Only the first protocol of the batch is read, since each request carries one
                    // document.
                    var protocolo = consultalote.protNFe.FirstOrDefault().infProt;
                    switch (int.Parse(protocolo.cStat))
                    {
                        // Only 100 is stored as authorized on this path, using the XML returned by
                        // the receipt query.
                        case 100:
                            HandleRetorno_100(dfid, protocolo, retorno.versao, retorno.XmlEnviado, consultalote.XmlRetorno);
                            break;
                        case 204:
                            protocolo = consultalote.protNFe.FirstOrDefault().infProt;
                            HandleRetorno_204(dfid, protocolo, retorno.versao, retorno.XmlEnviado, consultalote.XmlRetorno);
                            break;
                        default:
                            // Any other protocol status is a rejection, and SendAuthRequest stores
                            // it as Rejeitada.
                            throw new DFeRejeicaoException(protocolo.cStat, protocolo.xMotivo);
                    }

                }
                else
                    throw new DFeRejeicaoException(consultalote.cStat, "O número do protocolo não pode ser encontrado");
            }
            else
                throw new DFeRejeicaoException(consultalote.cStat, consultalote.xMotivo);
        }

        /// <summary>
        /// Handler para rejeição por duplicidade - realiza a consulta por chave de acesso
        /// </summary>
        /// <param name="xmlretorno"></param>
        private void HandleRetorno_204(long dfid, infProt infProt, string versao, string xmlenviado, string xmlretorno)
        {
            // Queries the key SEFAZ reported as duplicated. If that key is authorized (100), its
            // protocol is stored for this document.
            retConsSitNFe consultaChave = ConsultaSituacaoDFe(infProt.chNFe, infProt.tpAmb);
            if (int.Parse(consultaChave.cStat) == 100)
                HandleRetorno_100(dfid, consultaChave.protNFe.infProt, versao, xmlenviado, consultaChave.XmlRetorno);
            else
                throw new DFeRejeicaoException(consultaChave.cStat, consultaChave.xMotivo);
        }

        /// <summary>
        /// Confirma que A chave apenas possui diferença de DV
        /// A chave da operação é a registrada no banco
        /// </summary>
        /// <param name="dfid"></param>
        /// <param name="infProt"></param>
        /// <param name="versao"></param>
        /// <param name="xmlenviado"></param>
        private void HandleRetorno_539(long dfid, infProt infProt, string versao, string xmlenviado)
        {
            // Extracts the first standalone 44-digit key quoted in the rejection message.
            var regex = new Regex(@"\b\d{44}\b");
            var match = regex.Match(infProt.xMotivo);

            if (match.Success)
            {
                var chave = match.Value;
                // The first 34 digits cover state, date, issuer, model, series and number, and
                // position 34 is tpEmis. A match with tpEmis "9" means the same number is already
                // registered as an NFC-e contingency emission.
                if (infProt.chNFe.Substring(0, 34) == chave.Substring(0, 34) && chave.Substring(34, 1) == "9")
                {
                    // The document is marked Invalida, and the retry exception passes through
                    // SendAuthRequest without being overwritten as Rejeitada.
                    dfRepos.AtualizaSituacaoDFe(dfid, SituacaoDFe.Invalida, null, null);

                    throw new DFeTryAgainException(); // Manda enviar marcada com problema na duplicidade e em ambiente de produção
                }
            }

            // Reached when no key is found or the keys differ in more than the emission type.
            throw new DFeRejeicaoException(infProt.cStat, infProt.xMotivo);
        }

        /// <summary>
        /// Confirms a document locally as offline contingency after a connection failure. The
        /// emission time passed in is recorded as the receipt time.
        /// </summary>
        private void HandleRetorno_EmContingencia(long dfid, string chnfe, string dhrecbto, string versao, string xmlenviado)
        {
            // Montagem de número de protocolo
            var nprotOff = $"CONT-{DateTime.Now:yyyyMMddHHmmsss}";

            // Alterar model para "RejeiçãoOFF-LINE" (Envio fiscal em contigência OFF-LINE)
            var nfeproc = XmlHelper.UnSerializer<nfeProc>(SefazHelper.CriaProcesso(xmlenviado, null, versao));
            // The sent XML is rebuilt as a contingency emission: justification, dhCont set to now
            // plus the time zone, and tpEmis 7 for model 55 or 9 otherwise.
            nfeproc.NFe.infNFe.ide.xJust = "Indisponibilidade de conexao com o servico na SEFAZ de origem.";
            nfeproc.NFe.infNFe.ide.dhCont = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss") + _dfInfo.TimeZoneSefaz;
            nfeproc.NFe.infNFe.ide.tpEmis = nfeproc.NFe.infNFe.ide.mod == "55" ? "7" : "9";

            // The rewritten process XML, not the original sent XML, is stored with the generated
            // CONT- protocol and the offline flag.
            xmlenviado = XmlHelper.DoSerializer(nfeproc, SefazHelper.NamespaceXml);

            // Confirma autorização
            dfRepos.ConfirmaAutorizacao(dfid, chnfe, dhrecbto, nprotOff, xmlenviado, true);
        }

        #endregion

        #region Requests

        /// <summary>
        /// Envia consulta do retorno do processamento da NFe
        /// </summary>
        /// <param name="nrec">Número do recibo (item do retorno do envio da NFe, denominado "nrec")</param>
        /// <returns></returns>
        public retConsReciNFe ConsultaRetorno(string cuf, string tpamb, string nrec)
        {
            // The return service is always looked up under model 55, whatever the document's
            // model.
            var serviceData = SefazHelper.Utils.GetSefazService(Enumeradores.SefazServicesEnum.NFeRetAutorizacao, cuf, tpamb, "55");
            if (serviceData == null) throw new DFeInvalidServiceDataException("Não foi possível encontrar os dados do serviço: [NFeRetAutorizacao - UF: " +
                cuf + "  - Ambiente: " + tpamb + "]");

            consReciNFe consulta = new consReciNFe
            {
                nRec  = nrec,
                tpAmb = tpamb,
                versao = serviceData.VersaoLayout
            };

            // The result's cStat 104 and protNFe drive HandleRetorno_103.
            return SefazHelper.RetAutorizacao(consulta, serviceData);
        }

        public string GetXml(long dfid)
        {
            return null;
        }

        #endregion

        #region Private Items

        /// <summary>
        /// CBS, IBS-UF and IBS-municipal groups format the rate with 4 decimals and the value with
        /// 2.
        /// </summary>
        private CBS GetCBS(DFProdutoTributo tributo)
        {
            return new CBS
            {
                Aliquota = tributo.Aliquota.FormatValueDFe(4),
                Valor = tributo.Valor.FormatValueDFe(2)
            };
        }

        private grupoIBSMun GetIBSMun(DFProdutoTributo tributo)
        {
            return new grupoIBSMun
            {
                Aliquota = tributo.Aliquota.FormatValueDFe(4),
                Valor = tributo.Valor.FormatValueDFe(2)
            };
        }

        private grupoIBSUf GetIBSUf(DFProdutoTributo tributo)
        {
            return new grupoIBSUf
            {
                Aliquota = tributo.Aliquota.FormatValueDFe(4),
                Valor = tributo.Valor.FormatValueDFe(2)
            };
        }

        /// <summary>
        /// Cria a tag de COFINS com seus respectivos valores
        /// </summary>
        /// <param name="tributo"></param>
        /// <returns></returns>
        private COFINS GetCOFINS(DFProdutoTributo tributo)
        {
            // The COFINS tag variant depends on the CST. Any CST not listed throws, which stops
            // the whole document.
            switch (tributo.CSTId)
            {
                // Base percentual
                case "01":
                // CSTs 01 and 02 send rate, base and value.
                case "02":
                    return new COFINS
                    {
                        COFINSAliq = new COFINS_Base
                        {
                            CST = tributo.CSTId,
                            pCOFINS = tributo.Aliquota.FormatValueDFe(2),
                            vBC = tributo.BCValor.FormatValueDFe(2),
                            vCOFINS = tributo.Valor.FormatValueDFe(2)
                        }
                    };

                // Base nao incidente, isento ou com suspensao
                case "04":
                // Non-incident, exempt or suspended CSTs send only the CST.
                case "05":
                case "06":
                case "07":
                case "08":
                case "09":
                    return new COFINS
                    {
                        COFINSNT = new COFINS_Base
                        {
                            CST = tributo.CSTId
                        }
                    };

                // Outras operacoes
                case "75":
                // Other-operation CSTs send the full rate, base and value set.
                case "98":
                case "49":
                case "99":
                case "70":
                case "73":
                    return new COFINS
                    {
                        COFINSOutr = new COFINS_Base
                        {
                            CST = tributo.CSTId,
                            pCOFINS = tributo.Aliquota.FormatValueDFe(2),
                            vBC = tributo.BCValor.FormatValueDFe(2),
                            vCOFINS = tributo.Valor.FormatValueDFe(2)
                        }
                    };

                default:
                    throw new DFeInvalidTributoDataException("CST do Cofins " + tributo.CSTId + " não implementado.");
            }
        }

        /// <summary>
        /// Cria a tag de ICMS com seus respectivos valores
        /// </summary>
        /// <param name="tributo"></param>
        /// <returns></returns>
        private ICMS GetICMS(DFProdutoTributo tributo, string modelo, string anp = null)
        {
            // ICMS CSTs map to tag variants. Any CST not listed throws, which aborts the build.
            switch (tributo.CSTId)
            {
                // 00 Tributado integralmente
                case "00":
                    // modBC is fixed at "3" and the base, rate and value are taken as stored.
                    return new ICMS
                    {
                        ICMS00 = new ICMS_Base
                        {
                            orig = tributo.OrigemMercadoria.ToString(),
                            CST  = tributo.CSTId,
                            modBC = "3", // Informa sempre como valor agregado ("Valor da Base de Caculo - Operação Própria")
                            vBC = tributo.BCValor.FormatValueDFe(2),
                            pICMS = tributo.Aliquota.FormatValueDFe(2),
                            vICMS = tributo.Valor.FormatValueDFe(2)
                        }
                    };

                // 10
                case "10":
                    // Own ICMS plus substitution values, with the ST base mode fixed at "0".
                    return new ICMS
                    {
                        ICMS10 = new ICMS_Base
                        {
                            orig = tributo.OrigemMercadoria.ToString(),
                            CST = tributo.CSTId,
                            modBC = "3", // Informa sempre como valor agregado ("Valor da Base de Caculo - Operação Própria")
                            vBC = tributo.BCValor.FormatValueDFe(2),
                            pICMS = tributo.Aliquota.FormatValueDFe(2),
                            vICMS = tributo.Valor.FormatValueDFe(2),
                            // Dados da substituicao tributaria
                            modBCST = "0", // Filtro: (0- Preço tabelado ou máximo sugerido; 1- Lista Negativa (valor); 2- Lista Positiva (valor); 3- Lista Neutra (valor); 4- Margem Valor Agregado (%); 5- Pauta (valor))
                            vBCST = tributo.BCValorST.FormatValueDFe(2),
                            pICMSST = tributo.AliquotaST.FormatValueDFe(2),
                            vICMSST = tributo.ValorST.FormatValueDFe(2)
                        }
                    };
                // 20
                case "20":
                    // Adds the base-reduction percentage to the standard fields.
                    return new ICMS
                    {
                        ICMS20 = new ICMS_Base
                        {
                            orig = tributo.OrigemMercadoria.ToString(),
                            CST = tributo.CSTId,
                            modBC = "3", // Informa sempre como valor agregado ("Valor da Base de Caculo - Operação Própria")
                            vBC = tributo.BCValor.FormatValueDFe(2),
                            pICMS = tributo.Aliquota.FormatValueDFe(2),
                            vICMS = tributo.Valor.FormatValueDFe(2),
                            pRedBC = tributo.BCReducao.FormatValueDFe(2) // % de Redução]
                        }
                    };

                // 30
                case "30":
                    // CST 30 uses base mode "4" and sends no ST fields.
                    return new ICMS
                    {
                        ICMS30 = new ICMS_Base
                        {
                            orig = tributo.OrigemMercadoria.ToString(),
                            CST = tributo.CSTId,
                            modBC = "4",
                            vBC = tributo.BCValor.FormatValueDFe(2),
                            pICMS = tributo.Aliquota.FormatValueDFe(2),
                            vICMS = tributo.Valor.FormatValueDFe(2)
                        }
                    };

                // 40, 41, 50
                case "40":
                    // CSTs 40, 41 and 50 all use the ICMS40 group with only origin and CST.
                    return new ICMS
                    {
                        ICMS40 = new ICMS_Base
                        {
                            orig = tributo.OrigemMercadoria.ToString(),
                            CST = tributo.CSTId
                        }
                    };
                case "41": // Não Tributada
                    return new ICMS
                    {
                        ICMS40 = new ICMS_Base
                        {
                            orig = tributo.OrigemMercadoria.ToString(),
                            CST = tributo.CSTId
                        }
                    };
                case "50":
                    return new ICMS
                    {
                        ICMS40 = new ICMS_Base
                        {
                            orig = tributo.OrigemMercadoria.ToString(),
                            CST = tributo.CSTId
                        }
                    };

                // Deferred ICMS sends only origin and CST.
                case "51": // Diferido
                    return new ICMS
                    {
                        ICMS51 = new ICMS_Base
                        {
                            orig = tributo.OrigemMercadoria.ToString(),
                            CST = tributo.CSTId
                        }
                    };

                // 60
                case "60":
                    // Applies only to model 55 with an ANP code in Anp_ExcecaoIcmsSt; the retained
                    // and destination ST values are all zero.
                    if (Anp_ExcecaoIcmsSt.Contains(anp) && modelo == "55")
                    {
                        return new ICMS
                        {
                            ICMSST = new ICMS_Base
                            {
                                orig = tributo.OrigemMercadoria.ToString(),
                                CST = "60",
                                vBCSTRet = decimal.Parse("0").FormatValue(2),
                                vICMSSTRet = decimal.Parse("0").FormatValue(2),
                                vBCSTDest =  decimal.Parse("0").FormatValue(2),
                                vICMSSTDest = decimal.Parse("0").FormatValue(2)
                            }
                        };
                    }
                    // The usual CST 60 group sends the ST rate, retained ST base and retained ST
                    // value from the stored tribute.
                    return new ICMS
                    {
                        ICMS60 = new ICMS_Base
                        {
                            orig = tributo.OrigemMercadoria.ToString(),
                            CST = tributo.CSTId,
                            pST = tributo.AliquotaST.FormatValueDFe(2),
                            vBCSTRet = tributo.BCReducaoST.FormatValueDFe(2),
                            vICMSSTRet = tributo.ValorST.FormatValueDFe(2)
                        }
                    };

                // 61
                case "61":
                    // Monophasic retained ICMS: base quantity, ad rem rate and value.
                    // CreateDFModel later reads adRemICMSRet for its message.
                    return new ICMS
                    {
                        ICMS61 = new ICMS_Base
                        {
                            orig = tributo.OrigemMercadoria.ToString(),
                            CST = tributo.CSTId,
                            qBCMonoRet = tributo.BCValor.FormatValueDFe(2),
                            adRemICMSRet = tributo.Aliquota.FormatValueDFe(2),
                            vICMSMonoRet = tributo.Valor.FormatValueDFe(2)
                        }
                    };

                // 70
                case "70":
                    // Combines base reduction with own ICMS and substitution values.
                    return new ICMS
                    {
                        ICMS70 = new ICMS_Base
                        {
                            // Icms normal
                            orig = tributo.OrigemMercadoria.ToString(),
                            CST = tributo.CSTId,
                            modBC = "3", // Informa sempre como valor agregado ("Valor da Base de Caculo - Operação Própria")
                            pRedBC = tributo.BCReducao.FormatValueDFe(2),
                            vBC = tributo.BCValor.FormatValueDFe(2),
                            pICMS = tributo.Aliquota.FormatValueDFe(2),
                            vICMS = tributo.Valor.FormatValueDFe(2),
                            // ICMS ref. a substituição tributária
                            modBCST = "0", // Informa sempre como valor agregado ("Valor da Base de Caculo - Operação Própria")
                            vBCST = tributo.BCValorST.FormatValueDFe(2),
                            pICMSST = tributo.AliquotaST.FormatValueDFe(2),
                            vICMSST = tributo.ValorST.FormatValueDFe(2)
                        }
                    };

                // 90
                case "90":
                    // Carries the same normal and substitution fields as CST 70, without the
                    // reduction.
                    return new ICMS
                    {
                        ICMS70 = new ICMS_Base
                        {
                            orig = tributo.OrigemMercadoria.ToString(),
                            CST = tributo.CSTId,
                            // Operação normal
                            modBC = "3", // Informa sempre como valor agregado ("Valor da Base de Caculo - Operação Própria")
                            vBC = tributo.BCValor.FormatValueDFe(2),
                            pICMS = tributo.Aliquota.FormatValueDFe(2),
                            vICMS = tributo.Valor.FormatValueDFe(2),
                            // Operação referente à substituição tributária
                            modBCST = "0", // Informa sempre como valor agregado ("Valor da Base de Caculo - Operação Própria")
                            vBCST = tributo.BCValorST.FormatValueDFe(2),
                            pICMSST = tributo.AliquotaST.FormatValueDFe(2),
                            vICMSST = tributo.ValorST.FormatValueDFe(2)
                        }
                    };

                default:
                    throw new DFeInvalidTributoDataException("CST do ICMS " + tributo.CSTId + " não implementado.");
            }
        }

        /// <summary>
        /// Cria a tag de IPI com seus respectivos valores
        /// </summary>
        /// <param name="tributo"></param>
        /// <returns></returns>
        private IPI GetIPI(DFProdutoTributo tributo)
        {
            // IPI is sent only when its value is positive. A null return leaves the IPI tag out of
            // the item.
            if (tributo.Valor > 0)
            {
                // The legal framework code is fixed at "999".
                return new IPI
                {
                    cEnq = "999",
                    IPITrib = new IPITrib
                    {
                        CST = tributo.CSTId,
                        pIPI = tributo.Aliquota.FormatValueDFe(2),
                        vBC = tributo.BCValor.FormatValueDFe(2),
                        vIPI = tributo.Valor.FormatValueDFe(2)
                    }
                };
            }
            return null;
        }

        /// <summary>
        /// Builds the selective tax group: rate with 4 decimals, base and value with 2. Set_TotalIS
        /// sums these values.
        /// </summary>
        private IS GetIS(DFProdutoTributo tributo)
        {
            return new IS
            {
                CST = tributo.CSTId,
                ClasseTributaria = tributo.ClassTribId,
                Aliquota = tributo.Aliquota.FormatValueDFe(4),
                BaseCalculo = tributo.BCValor.FormatValueDFe(2),
                Valor = tributo.Valor.FormatValueDFe(2)
            };
            
        }

        /// <summary>
        /// Cria a tag de PIS com seus respectivos valores
        /// </summary>
        /// <param name="tributo"></param>
        /// <returns></returns>
        private PIS GetPIS(DFProdutoTributo tributo)
        {
            // PIS follows the same CST grouping as COFINS, and any unknown CST throws.
            switch (tributo.CSTId)
            {
                // Base percentual
                case "01":
                // CSTs 01 and 02 send rate, base and value.
                case "02":
                    return new PIS
                    {
                        PISAliq = new PIS_Base
                        {
                            CST = tributo.CSTId,
                            pPIS = tributo.Aliquota.FormatValueDFe(2),
                            vBC = tributo.BCValor.FormatValueDFe(2),
                            vPIS = tributo.Valor.FormatValueDFe(2)
                        }
                    };

                // Base nao incidente, isento ou com suspensao
                case "04":
                // Only the CST is sent for these CSTs.
                case "05":
                case "06":
                case "07":
                case "08":
                case "09":
                    return new PIS
                    {
                        PISNT = new PIS_Base
                        {
                            CST = tributo.CSTId
                        }
                    };

                // Outras operacoes
                case "75":
                // Other-operation CSTs send the full set.
                case "98":
                case "49":
                case "99":
                case "70":
                case "73":
                    return new PIS
                    {
                        PISOutr = new PIS_Base
                        {
                            CST = tributo.CSTId,
                            pPIS = tributo.Aliquota.FormatValueDFe(2),
                            vBC = tributo.BCValor.FormatValueDFe(2),
                            vPIS = tributo.Valor.FormatValueDFe(2)
                        }
                    };

                default:
                    throw new DFeInvalidTributoDataException("CST do Pis " + tributo.CSTId + " não implementado.");
            }
        }

        /// <summary>
        /// Cria a tag de SN (Simples Nacional) com seus respectivos valores
        /// </summary>
        /// <param name="tributo"></param>
        /// <returns></returns>
        private ICMS GetSN(DFProdutoTributo tributo)
        {
            // Simples Nacional CSOSNs map to ICMS variants. Any CSOSN not listed throws.
            switch (tributo.CSTId)
            {
                // CSOSN 101 sends the Simples credit rate and value.
                case "101":
                    return new ICMS
                    {
                        ICMSSN101 = new ICMS_Base
                        {
                            orig = tributo.OrigemMercadoria.ToString(),
                            CSOSN = tributo.CSTId,
                            pCredSN = tributo.CreditoAliquota.FormatValueDFe(2),
                            vCredICMSSN = tributo.CreditoValor.FormatValueDFe(2)
                        }
                    };
                // These CSOSNs send only origin and CSOSN.
                case "102":
                case "103":
                case "300":
                case "400":
                    return new ICMS
                    {
                        ICMSSN102 = new ICMS_Base
                        {
                            orig = tributo.OrigemMercadoria.ToString(),
                            CSOSN = tributo.CSTId
                        }
                    };
                // 201/202 add substitution (base mode "4") to the Simples credit.
                case "201":
                case "202":
                    return new ICMS
                    {
                        ICMSSN201 = new ICMS_Base
                        {
                            orig = tributo.OrigemMercadoria.ToString(),
                            CSOSN = tributo.CSTId,
                            modBCST = "4",
                            vBCST = tributo.BCValorST.FormatValueDFe(2),
                            pICMSST = tributo.AliquotaST.FormatValueDFe(2),
                            vICMSST = tributo.ValorST.FormatValueDFe(2),
                            pCredSN = tributo.CreditoAliquota.FormatValueDFe(2),
                            vCredICMSSN = tributo.CreditoValor.FormatValueDFe(2),
                        }
                    };
                // 500 sends zero ST rate and zero retained base and value.
                case "500":
                    return new ICMS
                    {
                        ICMSSN500 = new ICMS_Base
                        {
                            orig = tributo.OrigemMercadoria.ToString(),
                            CSOSN = tributo.CSTId,
                            pST = decimal.Parse("0").FormatValueDFe(2),
                            vBCSTRet = decimal.Parse("0").FormatValueDFe(2),
                            vICMSSTRet = decimal.Parse("0").FormatValueDFe(2),
                        }
                    };
                // 900 sends own ICMS, ST and Simples credit together.
                case "900":
                    return new ICMS
                    {
                        ICMSSN900 = new ICMS_Base
                        {
                            orig = tributo.OrigemMercadoria.ToString(),
                            CSOSN = tributo.CSTId,
                            modBC = "3",
                            vBC = tributo.BCValor.FormatValueDFe(2),
                            pICMS = tributo.Aliquota.FormatValueDFe(2),
                            vICMS = tributo.Valor.FormatValueDFe(2),
                            modBCST = "0",
                            vBCST = tributo.BCValorST.FormatValueDFe(2),
                            pICMSST = tributo.AliquotaST.FormatValueDFe(2),
                            vICMSST = tributo.ValorST.FormatValueDFe(2),
                            pCredSN = tributo.CreditoAliquota.FormatValueDFe(2),
                            vCredICMSSN = tributo.CreditoValor.FormatValueDFe(2),
                        }
                    };
                default:
                    throw new DFeInvalidTributoDataException("CSOSN do Simples Nacional " + tributo.CSTId + " não implementado.");
            }
        }

        /// <summary>
        /// Runs inside CreateDet for each item, so _dfeProc must already hold ide and dest.
        /// </summary>
        private void SetDIFAL(imposto tributo, decimal taxafcp, bool iscombustivel, string anp)
        {
            var tpNF    = _dfeProc.NFe.infNFe.ide.tpNF;
            var indDest = _dfeProc.NFe.infNFe.ide.idDest;
            var indFinal = _dfeProc.NFe.infNFe.ide.indFinal;
            // A missing recipient counts as non-contributor "9".
            var indIEDest = _dfeProc.NFe.infNFe.dest?.indIEDest ?? "9";

            // DIFAL applies only to an outbound, interstate sale to a final consumer who is not a
            // contributor. Any other case just gets the FCP rate set on the item's ICMS data.
            if (tpNF == "1" && indDest == "2" && indFinal == "1" && indIEDest == "9")
            {
                var icmsbase = tributo.ICMS.GetICMSData();

                var estadoOrigemId = _dfInfo.EmpresaInfo.Endereco.EstadoId;
                var estadoDestId   = _dfInfo.EntidadeDF.Endereco.EstadoId;
                // The first lookup passes null as the second state and the second passes the
                // destination state. Their difference drives the split.
                var aliqMainDestino = auxRepos.GetAliquotaDifal(estadoOrigemId, null);
                var aliqInterDestino = auxRepos.GetAliquotaDifal(estadoOrigemId, estadoDestId);

                // Fuels get no DIFAL group unless their ANP code is in Anp_ExcecaoDifal.
                if (!iscombustivel || (iscombustivel && Anp_ExcecaoDifal.Contains(anp)))
                {
                    var ano = DateTime.Now.Year;
                    // The partition percentage is 40, 60 and 80 for the years 2016-2018 and 100
                    // for any other year, so perc becomes 0 from then on.
                    var pInterPart = ano == 2016 ? 40M : ano == 2017 ? 60M : ano == 2018 ? 80M : 100M;
                    var perc = 100 - pInterPart;

                    decimal vFCPDest = 0;
                    decimal icmsOrigem = 0;
                    decimal icmsInter = 0;
                    var baseOpe = icmsbase.vBC.ToDecimal();
                    // With no ICMS base all values stay 0 but the group is still sent. For
                    // example, base 1000, rates 18 and 12, FCP 2 give vFCPDest 20, a difference of
                    // 60, icmsOrigem 60 and icmsInter 0.
                    if (baseOpe > 0)
                    {
                        vFCPDest = baseOpe * (taxafcp / 100);
                        var icmsInterVenda = (aliqMainDestino - aliqInterDestino) / 100;
                        var icmsInterPart = baseOpe * icmsInterVenda;
                        icmsInter = icmsInterPart * (perc / 100);
                        icmsOrigem = icmsInterPart * (pInterPart / 100);
                    }
                    // Apenas na operação de venda EXTERNA
                    tributo.ICMSUFDest = new ICMSUFDest
                    {
                        vBCUFDest = baseOpe.FormatValueDFe(2),
                        vBCFCPUFDest = baseOpe.FormatValueDFe(2),
                        pFCPUFDest = taxafcp.FormatValueDFe(2),
                        pICMSUFDest = aliqMainDestino.FormatValueDFe(2),
                        pICMSInter = aliqInterDestino.FormatValueDFe(2),
                        pICMSInterPart = pInterPart.FormatValueDFe(2),
                        vFCPUFDest = vFCPDest.FormatValueDFe(2),
                        vICMSUFDest = icmsOrigem.FormatValueDFe(2),
                        vICMSUFRemet = icmsInter.FormatValueDFe(2)
                    };
                }

            }
            else
            {
                // Outside DIFAL the item's ICMS data receives the company's FCP rate.
                // CreateDFModel later reads it through vFCP.
                tributo.ICMS.GetICMSData().SetFCPData(taxafcp);
            }
        }

        /// <summary>
        /// Returns null, and so no IBS/CBS total, when no item has an IBSCBS group.
        /// </summary>
        private IBSCBSTot Set_TotalCBSIBS(List<det> itens)
        {
            IBSCBSTot ibsCbsTotal = null;

            if (itens.Any(a => a.imposto?.IBSCBS != null))
            {
                // The base adds the monophasic standard bases and the regular IBS/CBS bases. Items
                // without a group contribute nothing to the nullable sums.
                ibsCbsTotal = new IBSCBSTot
                {
                    BaseCalculo = (itens.Sum(a => a?.imposto?.IBSCBS?.IBS_CBS_Mono?.MonoPadrao?.BaseCalculo.ToDecimal()) +
                                  itens.Sum(a => a?.imposto?.IBSCBS?.IBS_CBS?.BaseCalculo.ToDecimal()))?.FormatValueDFe(2),
                };
            
                // Monophasic totals sum CBS and IBS, with retention and previously retained values
                // fixed at 0.
                if (itens.Any(a => a.imposto?.IBSCBS?.IBS_CBS_Mono != null))
                {
                    ibsCbsTotal.Monofasica = new gMono
                    {
                        ValorCBS = itens.Sum(a => a?.imposto?.IBSCBS?.IBS_CBS_Mono?.TotalCBS.ToDecimal())?.FormatValueDFe(2),
                        ValorCBSRetencao = 0M.FormatValue(2),
                        ValorCBSRetidoAnt = 0M.FormatValue(2),
                        ValorIBS = itens.Sum(a => a?.imposto?.IBSCBS?.IBS_CBS_Mono?.TotalIBS.ToDecimal())?.FormatValueDFe(2),
                        ValorIBSRetencao = 0M.FormatValue(2),
                        ValorIBSRetidoAnt = 0M.FormatValue(2)
                    };
                }

                if (itens.Any(a => a.imposto?.IBSCBS?.IBS_CBS != null))
                {
                    // The CBS total is added only when some item has a CBS value or a CBS presumed
                    // credit.
                    if (itens.Any(a => a.imposto?.IBSCBS?.IBS_CBS?.CBS != null || a.imposto?.IBSCBS?.IBS_CBS?.CBS_CreditoPresumido != null))
                    {
                        ibsCbsTotal.CBS = new gCBS
                        {
                            CredPresumido = itens.Sum(a => a?.imposto?.IBSCBS?.IBS_CBS?.CBS_CreditoPresumido?.Valor.ToDecimal())?.FormatValueDFe(2),
                            CredPresumidoCondSus = itens.Sum(a => a?.imposto?.IBSCBS?.IBS_CBS?.CBS_CreditoPresumido?.ValorCondSus.ToDecimal())?.FormatValueDFe(2),
                            Valor = itens.Sum(a => a?.imposto?.IBSCBS?.IBS_CBS?.CBS?.Valor.ToDecimal())?.FormatValueDFe(2),
                            ValorDevolucao = 0M.FormatValue(2),
                            ValorDif = 0M.FormatValue(2)
                        };
                    }

                    if (itens.Any(a => a.imposto?.IBSCBS?.IBS_CBS?.IBS_Uf != null || a.imposto?.IBSCBS?.IBS_CBS?.IBS_Mun != null || a.imposto?.IBSCBS?.IBS_CBS?.IBS_CreditoPresumido != null))
                    {
                        // The IBS total is the municipal plus the state sums. CreateDet always
                        // sets the municipal value to zero.
                        var vIBSMun = itens.Sum(a => a?.imposto?.IBSCBS?.IBS_CBS?.IBS_Mun?.Valor.ToDecimal());
                        var vIBSUF  = itens.Sum(a => a?.imposto?.IBSCBS?.IBS_CBS?.IBS_Uf?.Valor.ToDecimal());
                        ibsCbsTotal.IBS = new gIBS
                        {
                            CredPresumido = itens.Sum(a => a?.imposto?.IBSCBS?.IBS_CBS?.IBS_CreditoPresumido?.Valor.ToDecimal())?.FormatValueDFe(2),
                            CredPresumidoCondSus = itens.Sum(a => a?.imposto?.IBSCBS?.IBS_CBS?.IBS_CreditoPresumido?.ValorCondSus.ToDecimal())?.FormatValueDFe(2),
                            Valor = (vIBSMun + vIBSUF)?.FormatValueDFe(2),
                            IBSMunicipio = new gIBSMun
                            {
                                ValorDevolucao = 0M.FormatValueDFe(2),
                                ValorDif = 0M.FormatValueDFe(2),
                                ValorTotal = vIBSMun?.FormatValueDFe(2)
                            },
                            IBSUF = new gIBSUF
                            {
                                ValorDevolucao = 0M.FormatValueDFe(2),
                                ValorDif = 0M.FormatValueDFe(2),
                                ValorTotal = vIBSUF?.FormatValueDFe(2)
                            }
                        };
                    }
                }
            }

            return ibsCbsTotal;
        }

        /// <summary>
        /// Builds the withheld-tax totals only for recipients flagged to withhold IRRF with a
        /// positive amount; otherwise it returns null.
        /// </summary>
        private retTrib Set_TotalIRRF(List<det> itens)
        {
            // Obtém o valor do IRRF total sobre serviços em geral, caso seja obtenda
            var irrfvalor = _dfInfo.EntidadeDF?.ValorIRRF_DerivComb ?? (_dfInfo.EntidadeDF?.ValorIRRF_Outros ?? 0);

            if ((_dfInfo.EntidadeDF?.RecolheIrrf ?? false) && (irrfvalor > 0))
            {
                // Soma todos que são derivados de combustíveis
                var baseIRCombust = itens.Where(a => a.prod.comb != null).Sum(a => a.prod.vProd.ToDecimal());

                // Demais itens
                var baseIROutros = itens.Where(a => a.prod.comb == null).Sum(a => a.prod.vProd.ToDecimal());

                // Confecciona totalizador
                var baseIR = baseIRCombust + baseIROutros;

                // The base is the sum of every item's vProd, fuel plus others. The amount is
                // truncated rather than rounded, for example 12.349 becomes 12.34.
                return new retTrib
                {
                    vBCIRRF = baseIR.FormatValueDFe(2),
                    vIRRF   = irrfvalor.Truncate(2).FormatValue(2)
                };
            }
            return null;
        }

        /// <summary>
        /// Returns null when no item has the selective tax. Otherwise vIS is the sum of the item
        /// values with 2 decimals.
        /// </summary>
        private ISTot Set_TotalIS(List<det> itens)
        {
            ISTot isTotal = null;

            if (itens.Any(a => a.imposto?.IS != null))
            {
                isTotal = new ISTot
                {
                    vIS = itens.Sum(a => a.imposto?.IS?.Valor.ToDecimal())?.FormatValue(2),
                };
            }

            return isTotal;
        }

        #endregion

        #endregion
    }
}
