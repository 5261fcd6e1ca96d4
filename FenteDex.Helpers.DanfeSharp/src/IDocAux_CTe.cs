/*
 * Reads an authorized CT-e or CT-e OS XML into a DanfeViewModel and builds the blocks and tables
 * that lay out its auxiliary document as PDF elements. ReadXml deserializes a cteProc and passes
 * it to the nested CTe_ReadXml, which fills Vm_CTe field by field. Bloco_Todos, Bloco_Canhoto,
 * Bloco_Produtos and Bloco_Eventos then create block objects whose constructors read that view
 * model, and whose Draw methods render what was read. Each IDocAux_CTe lazily owns one BaseDocAux,
 * and every style is created from its PdfDocument, so BaseDoc must exist before EstiloModificado
 * is read. Only portrait orientation and the authorization XML are offered.
 */
using org.pdfclown.documents;
using org.pdfclown.documents.contents.entities;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using FenteDex.BaseModels.Leiautes.CTe;
using FenteDex.BaseModels.Leiautes.CTe.Envios;
using FenteDex.BaseModels.Leiautes.CTe.Retornos;
using FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Blocos;
using FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Elementos;
using FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Graphics;
using FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Modelo;
using FenteDex.Library.Extensions;
using static FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Blocos.Tabela;

namespace FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar
{
    /// <summary>
    /// Implements IDocAux for CT-e. Some nested blocks cast ViewModel.DocAuxiliar back to
    /// IDocAux_CTe, so a view model passed to them must carry an instance of this type, or the cast
    /// throws InvalidCastException.
    /// </summary>
    public class IDocAux_CTe : IDocAux
    {
        /// <summary>
        /// The CT-e reader compares ide.mod with this value and throws NotSupportedException for
        /// any other model.
        /// </summary>
        private const string Const_Modelo = "57";
        /// <summary>
        /// The CT-e OS reader checks infCteOS.ide.mod against this value in the same way.
        /// </summary>
        private const string Const_ModeloOs = "67";
        /// <summary>
        /// Both readers store this value as UrlConsultaChaveAcesso. The identification block prints
        /// the same address inside its own fixed sentence, so a change here does not reach that
        /// text.
        /// </summary>
        private const string UrlSiteCTe = "www.cte.fazenda.gov.br/portal";
        #region Campos

        /// <summary>
        /// Built lazily from _BaseDoc, one per instance, so it stays tied to this instance's
        /// PdfDocument.
        /// </summary>
        private Estilo _EstiloModificado;
        /// <summary>
        /// One per instance, so another IDocAux_CTe laying out at the same time has its own
        /// document.
        /// </summary>
        private BaseDocAux _BaseDoc;

        #endregion


        #region Propriedades

        /// <summary>
        /// Builds a new list on every read. Bloco_Todos accepts only Retrato and throws for any
        /// other orientation.
        /// </summary>
        public List<Orientacao> OrientacaosDisponiveis => new List<Orientacao> { Orientacao.Retrato };

        /// <summary>
        /// The authorization XML is the only status listed as a supported input for this document
        /// type.
        /// </summary>
        public List<StatusXML> XmlsDisponiveis => new List<StatusXML> { StatusXML.Autorizacao };

        /// <summary>
        /// Lazy accessor. The BaseDocAux is created on first use, with false passed to its
        /// constructor, and kept for this instance.
        /// </summary>
        public BaseDocAux BaseDoc
        {
            get
            {
                if (_BaseDoc == null)
                {
                    _BaseDoc = new BaseDocAux(false);
                }
                return _BaseDoc;
            }
        }
        /// <summary>
        /// Reads the _BaseDoc field and not the BaseDoc property, so BaseDoc must already have been
        /// created. Bloco_Todos does this before any block is constructed. Once built, the same
        /// Estilo is returned on every later read.
        /// </summary>
        internal Estilo EstiloModificado
        {
            get
            {
                if (_EstiloModificado == null)
                {
                    // Uses the same factory as the local styles in Bloco_Todos, here with 6 and 6
                    // as its size arguments.
                    _EstiloModificado = Utils.CriarEstiloNew(_BaseDoc.PdfDocument, false, 6, 6);
                }
                return _EstiloModificado;
            }
        }

        /// <summary>
        /// Constant true for this type. Bloco_Eventos and CTe_BlocoEventos provide the event
        /// output.
        /// </summary>
        public bool IsExist_Evento => true;

        #endregion

        #region Metodos

        /// <summary>
        /// Builds every block of the document after checking the orientation. Block constructors
        /// read the view model at once, so viewModel must already be filled by ReadXml. The first
        /// use of BaseDoc here also creates the BaseDocAux that EstiloModificado needs later.
        /// </summary>
        public List<BlocoBase> Bloco_Todos(DanfeViewModel viewModel)
        {
            if (OrientacaosDisponiveis.Contains(viewModel.Orientacao))
            {
                // Two extra styles come from the same PdfDocument. EstiloF serves only the tax
                // block, and EstiloM serves the additional-data, modal and observations blocks.
                // Every other block uses BaseDoc.EstiloPadrao.
                Estilo EstiloF = Utils.CriarEstiloNew(BaseDoc.PdfDocument, false, 4.75F, 8);
                Estilo EstiloM = Utils.CriarEstiloNew(BaseDoc.PdfDocument, false, 5.75F, 6);
                // Each entry goes through Utils.AdicionarBloco with its style. Each block also
                // reports its own Posicao, Topo or Base, independently of where it appears in this
                // list.
                return new List<BlocoBase>
                    {
                        Utils.AdicionarBloco<CTe_BlocoIdentificacao>(viewModel, BaseDoc.EstiloPadrao), // Identificacao
                        Utils.AdicionarBloco<CTe_BlocoRemetente>(viewModel, BaseDoc.EstiloPadrao), // Remetente
                        Utils.AdicionarBloco<CTe_BlocoDestinatario>(viewModel, BaseDoc.EstiloPadrao), // Destinatario
                        Utils.AdicionarBloco<CTe_BlocoExpedidor>(viewModel, BaseDoc.EstiloPadrao), // Expedidor
                        Utils.AdicionarBloco<CTe_BlocoRecebedor>(viewModel, BaseDoc.EstiloPadrao), // Recebedor
                        Utils.AdicionarBloco<CTe_BlocoTomador>(viewModel, BaseDoc.EstiloPadrao), // Tomador
                        Utils.AdicionarBloco<CTe_BlocoCarga>(viewModel, BaseDoc.EstiloPadrao), // Informacoes da Carga
                        Utils.AdicionarBloco<CTe_BlocoDadosAdicionais>(viewModel, EstiloM), // Dados Adicionais                        
                        Utils.AdicionarBloco<CTe_BlocoModal>(viewModel, EstiloM), // Modal										
                        Utils.AdicionarBloco<CTe_BlocoObservacoes>(viewModel, EstiloM), // Observacoes Gerais
                        Utils.AdicionarBloco<CTe_BlocoEventos>(viewModel, BaseDoc.EstiloPadrao), // Eventos
                        Utils.AdicionarBloco<CTe_BlocoDadosAdicionaisEventos>(viewModel, BaseDoc.EstiloPadrao), // Eventos dados Adicionais
                        Utils.AdicionarBloco<CTe_BlocoComponentesValor>(viewModel, BaseDoc.EstiloPadrao), // Componentes do valor da prestacao de serviço                                                            
                        Utils.AdicionarBloco<CTe_BlocoCalculoImposto>(viewModel, EstiloF), // Informacoes Relativa ao Imposto
                        };
            }
            else
                throw new InvalidOperationException("Orientação de Documento Auxiliar não existente para essa modalidade CTe!");
        }
        /// <summary>
        /// The receipt stub is built apart from Bloco_Todos and always uses the default style.
        /// </summary>
        public BlocoBase Bloco_Canhoto(DanfeViewModel viewModel)
        {
            return Utils.AdicionarBloco<CTe_BlocoCanhoto>(viewModel, BaseDoc.EstiloPadrao);
        }
        /// <summary>
        /// Despite its name, this returns the table of source documents built from
        /// Vm_CTe.Documentos.
        /// </summary>
        public ElementoBase Bloco_Produtos(DanfeViewModel viewModel)
        {
            return new CTe_BlocoTabelaDocumentos(viewModel, BaseDoc.EstiloPadrao);
        }
        /// <summary>
        /// Events table, one row per entry of Vm_CTe.Eventos.
        /// </summary>
        public ElementoBase Bloco_Eventos(DanfeViewModel viewModel)
        {
            return new CTe_BlocoTabelaEventos(viewModel, BaseDoc.EstiloPadrao);
        }
        /// <summary>
        /// Deserializes the XML into a cteProc and hands it to a fresh CTe_ReadXml. Exceptions
        /// raised while reading fields, such as FormatException from int.Parse or
        /// NotSupportedException for a wrong model, are not caught here.
        /// </summary>
        public DanfeViewModel ReadXml(string xml)
        {
            cteProc cteProc = Utils.UnSerializer<cteProc>(xml);
            CTe_ReadXml CTe_ReadXml = new CTe_ReadXml();
            return CTe_ReadXml.ReadXml(cteProc);
        }

        #endregion


        #region Classes aninhadas

        /// <summary>
        /// Maps a deserialized cteProc onto a new DanfeViewModel. Its helpers write into the model
        /// they receive, and Read_CTe calls them in an order where later steps read values that
        /// earlier steps stored.
        /// </summary>
        private class CTe_ReadXml
        {
            /// <summary>
            /// Fills the protocol and cancellation flag, which do not depend on the model, then
            /// dispatches to the Read_CTe overload for whichever root is present.
            /// </summary>
            public DanfeViewModel ReadXml(cteProc Documento)
            {
                DanfeViewModel viewModel = new DanfeViewModel();
                // Protocolo
                if (Documento.protCTe.Any())
                {
                    // Only the first protocol entry is used when the list holds several.
                    protCTe protCTe = Documento.protCTe.FirstOrDefault();
                    viewModel.Vm_CTe.Protocolo = protCTe.infProt.nProt;
                    // DateTime.Parse uses the current culture. A timestamp that carries an offset
                    // is converted to local time.
                    viewModel.Vm_CTe.DataHoraRecebimento = DateTime.Parse(protCTe.infProt.dhRecbto);
                    // Protocolo is overwritten with the number, then " - ", then the formatted
                    // reception time. For example, nProt 123 becomes 123 - followed by that time
                    // text.
                    viewModel.Vm_CTe.Protocolo = string.Format(Formatador.Cultura, "{0} - {1}", viewModel.Vm_CTe.Protocolo, Formatador.FormatarDataHora(viewModel.Vm_CTe.DataHoraRecebimento));
                }
                // Eventos
                if (Documento.procEventoCTe?.Any(a => a.retEventoCTe != null) == true)
                {
                    // IsCancelada becomes true when any event's tpEvento equals the string 110111.
                    // It stays unchanged when the list is null or no event has a response.
                    viewModel.IsCancelada = Documento.procEventoCTe.Any(a => a.retEventoCTe.infEvento.tpEvento == (110111).ToString());
                }
                // CTe takes precedence. CTeOS is passed only when CTe is null, and the compiler
                // picks the overload from the root's static type.
                return Documento.CTe != null ? Read_CTe(Documento.CTe, viewModel) : Read_CTe(Documento.CTeOS, viewModel);
            }
            /// <summary>
            /// Maps a model 57 CT-e. IdModal must be assigned before Modal runs, and every party
            /// must be read before the toma3 switch, because those later steps read what the
            /// earlier ones stored.
            /// </summary>
            private DanfeViewModel Read_CTe(CTeRoot cte, DanfeViewModel model)
            {
                infCte infCte = cte.infCte;
                if (infCte.ide.mod != Const_Modelo)
                    throw new NotSupportedException("Modelo difere de 57 (CTe) para este documento.");
                // int.Parse throws FormatException if tpAmb or tpImp is not an integer.
                model.TipoAmbiente = int.Parse(infCte.ide.tpAmb);
                model.TipoNF = int.Parse(infCte.ide.tpImp);
                model.VersionXml = infCte.versao;
                model.Sistema = infCte.ide.verProc;
                // The three free-text fields start as empty strings for the blocks that print
                // them.
                model.Vm_CTe.UsoExclusivoEmissor = "";
                model.Vm_CTe.ReservadoAoFisco = "";
                model.Vm_CTe.Observacoes = "";
                model.Vm_CTe.UrlConsultaChaveAcesso = UrlSiteCTe;
                // Drops the three-letter prefix of the Id attribute, leaving the 44-digit access
                // key. The barcode and the Chave de Acesso field use this key.
                model.Vm_CTe.ChaveAcesso = infCte.Id.Substring(3);
                // Stored as an int so the stub and event blocks can pad it with the 000.000.000
                // pattern.
                model.Vm_CTe.Numero = int.Parse(infCte.ide.nCT);
                model.Vm_CTe.Serie = int.Parse(infCte.ide.serie);
                model.Vm_CTe.Modelo = infCte.ide.mod;
                model.Vm_CTe.NaturezaOperacao = infCte.ide.natOp;
                model.Vm_CTe.TipoServico = infCte.ide.tpServNome;
                model.Vm_CTe.Modal = infCte.ide.modalNome;
                model.Vm_CTe.IdModal = infCte.ide.modal;
                model.Vm_CTe.TipoCTe = infCte.ide.tpCTeNome;
                // True whenever the indGlobalizado element is present, whatever text it holds.
                // bool.Parse only ever receives one of the two literals.
                model.Vm_CTe.IsIndicadorCteGlobalizado = bool.Parse(infCte.ide.indGlobalizado == null ? "false" : "true");
                // Joins the municipality code and the state with a slash. For example, cMunIni
                // 1234567 and UFIni SP give 1234567/SP.
                model.Vm_CTe.Prestacao_Origem = $"{infCte.ide.cMunIni}/{infCte.ide.UFIni}";
                model.Vm_CTe.Prestacao_Destino = $"{infCte.ide.cMunFim}/{infCte.ide.UFFim}";
                // Sets only the TomadorServico caption. The Tomador entity is assigned further
                // down.
                TomadorNormal(infCte.ide, model.Vm_CTe);
                Impostos(infCte.imp, model.Vm_CTe);
                // Reads model.IdModal, which is assigned just above, so this call must stay after
                // that assignment.
                Modal(infCte.infCTeNorm, model.Vm_CTe);
                // The QR code URL is copied only when non-empty. When it is empty, CTe_QrCode
                // draws no image.
                if (!string.IsNullOrEmpty(cte.infCTeSupl?.qrCodCTe))
                {
                    model.Vm_CTe.UrlConsultaQrCode = cte.infCTeSupl?.qrCodCTe;
                }
                // Dados Entidade
                Emitente_From(model.Vm_CTe, infCte.emit);
                // Each party reader leaves its property untouched when the XML omits that party.
                Expedidor_From(model.Vm_CTe, infCte.exped);
                Destinatario_From(model.Vm_CTe, infCte.dest);
                Recebedor_From(model.Vm_CTe, infCte.receb);
                Remetente_From(model.Vm_CTe, infCte.rem);
                // The taker is toma4, with its own data, or the party named by the toma3 code.
                Tomador_From(model.Vm_CTe, infCte.ide.toma4);
                // Runs after Tomador_From, so a toma3 code overrides any toma4 entity. The taker
                // then points at the same EmpresaViewModel object as that party. An unknown code,
                // or a missing toma3, leaves the toma4 result in place.
                switch (infCte.ide.toma3?.toma)
                {
                    case "0": model.Vm_CTe.Tomador = model.Vm_CTe.Remetente; break;
                    case "1": model.Vm_CTe.Tomador = model.Vm_CTe.Expedidor; break;
                    case "2": model.Vm_CTe.Tomador = model.Vm_CTe.Recebedor; break;
                    case "3": model.Vm_CTe.Tomador = model.Vm_CTe.Destinatario; break;
                }
                // Datas
                ExtrairDatas_DFe_From(model.Vm_CTe, infCte.ide);
                // Uses direct member access, so a model 57 document is expected to carry
                // infCTeNorm and infCarga.
                model.Vm_CTe.ProdutoPredominante = infCte.infCTeNorm.infCarga.proPred;
                model.Vm_CTe.OutrasCaractDaCarga = infCte.infCTeNorm.infCarga.xOutCat;
                // The XML value uses a decimal point and is parsed with the invariant culture.
                // For example, "1500.50" is read as 1500.5 under any current culture.
                model.Vm_CTe.ValorDaCarga = Double.Parse(infCte.infCTeNorm.infCarga.vCarga, CultureInfo.InvariantCulture);
                // The total service value and the receivable value are parsed with the same
                // invariant culture as the cargo value.
                model.Vm_CTe.ValorDoServico = Double.Parse(infCte.vPrest.vTPrest, CultureInfo.InvariantCulture);
                model.Vm_CTe.ValorReceber = Double.Parse(infCte.vPrest.vRec, CultureInfo.InvariantCulture);
                // Adds one entry per vPrest component, in XML order. The value block shows only
                // the first ten.
                foreach (Comp Comp in infCte.vPrest.Comp)
                {
                    model.Vm_CTe.ComposicaoServico.Add(new QuantidadeValorViewModel
                    {
                        Nome = Comp.xNome,
                        Valor = Double.Parse(Comp.vComp, CultureInfo.InvariantCulture)
                    });
                }
                // Each infQ becomes one quantity entry. cUnid is parsed as an int, and qCarga with
                // the invariant culture.
                foreach (infQ infQ in infCte.infCTeNorm?.infCarga?.infQ)
                {
                    model.Vm_CTe.CargaQtdes.Add(new QuantidadeValorViewModel
                    {
                        CodigoDaUnidade = int.Parse(infQ.cUnid),
                        QtdeCarga = Double.Parse(infQ.qCarga, CultureInfo.InvariantCulture),
                        TipoMedicao = infQ.tpMed,
                    });
                }
                // Source-document rows are appended in this order: paper NF, then NF-e, then other
                // documents, then previous-carrier documents from docAnt.
                infDoc infDoc = infCte.infCTeNorm?.infDoc;
                if (infDoc != null)
                {
                    foreach (infNF infNF in infDoc.infNF)
                    {
                        // Paper NF rows use the sender's CNPJ as issuer, or empty text when there
                        // is no sender. They show series and number joined by a slash, so serie 1
                        // and nDoc 45 give 1 / 45.
                        model.Vm_CTe.Documentos.Add(new DocumentoViewModel
                        {
                            TipoDocumento = "NF",
                            CpfCnpj = infCte.rem?.CNPJ.ToCNPJorCPF() ?? string.Empty,
                            SerieNumeroDoc = (infNF.serie + " / " + infNF.nDoc)
                        });
                    }
                    foreach (infNFe infNFe in infDoc.infNFe)
                    {
                        // The other columns are cut from the NF-e key: 14 characters from index 6
                        // as issuer CNPJ, 3 from index 22 as series, and 9 from index 25 as
                        // number. The key must be at least 34 characters long, or Substring throws
                        // ArgumentOutOfRangeException.
                        model.Vm_CTe.Documentos.Add(new DocumentoViewModel
                        {
                            TipoDocumento = "NFE " + infNFe.chave,
                            CpfCnpj = infNFe.chave.Substring(6, 14).ToCNPJorCPF(),
                            SerieNumeroDoc = (infNFe.chave.Substring(22, 3) + " / " + infNFe.chave.Substring(25, 9))
                        });
                    }
                    foreach (infOutros infOutros in infDoc.infOutros)
                    {
                        // Other documents show the type code and description joined by " - ", the
                        // sender's CNPJ, and the document number as given.
                        model.Vm_CTe.Documentos.Add(new DocumentoViewModel
                        {
                            TipoDocumento = infOutros.tpDoc + " - " + infOutros.descOutros,
                            CpfCnpj = infCte.rem?.CNPJ.ToCNPJorCPF() ?? string.Empty,
                            SerieNumeroDoc = infOutros.nDoc
                        });
                    }
                }
                docAnt docAnt = infCte.infCTeNorm?.docAnt;
                if (docAnt != null)
                {
                    // Each previous issuer can list several identifications, and each
                    // identification can hold electronic keys, paper documents, or both. Every key
                    // or paper document becomes one row.
                    foreach (emiDocAnt emiDocAnt in docAnt.emiDocAnt)
                    {
                        foreach (idDocAnt idDocAnt in emiDocAnt.idDocAnt)
                        {
                            if (idDocAnt.idDocAntEle.Any())
                            {
                                foreach (idDocAntEle idDocAntEle in idDocAnt.idDocAntEle)
                                {
                                    // Electronic rows take the issuer's CNPJ, or its CPF when the
                                    // CNPJ is null or empty. They cut series and number from chCTe
                                    // at the same offsets as NF-e keys, and an empty key gives an
                                    // empty series/number cell.
                                    model.Vm_CTe.Documentos.Add(new DocumentoViewModel
                                    {
                                        TipoDocumento = "DFE " + idDocAntEle.chCTe,
                                        CpfCnpj = (string.IsNullOrEmpty(emiDocAnt.CNPJ) ? emiDocAnt.CPF : emiDocAnt.CNPJ).ToCNPJorCPF(),
                                        SerieNumeroDoc = string.IsNullOrEmpty(idDocAntEle.chCTe) ? string.Empty : (idDocAntEle.chCTe.Substring(22, 3) + " / " + idDocAntEle.chCTe.Substring(25, 9))
                                    });
                                }
                            }
                            if (idDocAnt.idDocAntPap.Any())
                            {
                                foreach (idDocAntPap idDocAntPap in idDocAnt.idDocAntPap)
                                {
                                    // Paper rows show the document type code with its name, then
                                    // the series and number joined by a slash.
                                    model.Vm_CTe.Documentos.Add(new DocumentoViewModel
                                    {
                                        TipoDocumento = idDocAntPap.tpDoc + " - " + idDocAntPap.tpDocNome,
                                        CpfCnpj = (string.IsNullOrEmpty(emiDocAnt.CNPJ) ? emiDocAnt.CPF : emiDocAnt.CNPJ).ToCNPJorCPF(),
                                        SerieNumeroDoc = idDocAntPap.serie + " / " + idDocAntPap.nDoc
                                    });
                                }
                            }
                        }
                    }
                }
                return model;
            }
            /// <summary>
            /// Reader for CT-e OS (model 67). It fills only environment, version, modal, emitter
            /// and tomador. The cargo, tax and other fields keep their defaults, and the blocks
            /// built afterwards read what is there.
            /// </summary>
            private DanfeViewModel Read_CTe(CTeOSRoot cte, DanfeViewModel model)
            {
                infCteOS infCteOS = cte.infCte;
                if (infCteOS.ide.mod != Const_ModeloOs)
                    throw new NotSupportedException("Modelo difere de 67 (CTeOs) para este documento.");
                model.TipoAmbiente = int.Parse(infCteOS.ide.tpAmb);
                model.VersionXml = infCteOS.versao;
                model.Sistema = infCteOS.ide.verProc;
                model.Vm_CTe.UrlConsultaChaveAcesso = UrlSiteCTe;
                model.Vm_CTe.Modal = infCteOS.ide.modalNome;
                model.Vm_CTe.IdModal = infCteOS.ide.modal;
                // Dados Entidade
                Emitente_From(model.Vm_CTe, infCteOS.emit);
                // Unlike the CT-e reader, the taker here comes only from the toma element, with no
                // code-based choice among parties.
                Tomador_From(model.Vm_CTe, infCteOS.toma);
                return model;
            }
            /// <summary>
            /// Only the default branch stores anything. Codes 2 to 6 leave RNTC unset, while any
            /// other code, including 1, reads RNTRC from road modal data. int.Parse throws when
            /// IdModal is not numeric.
            /// </summary>
            private void Modal(infCTeNorm data, vm_CTe model)
            {
                switch (int.Parse(model.IdModal))
                {
                    case 2: // Aereo
                        break;
                    case 3: // Aquaviario
                        break;
                    case 4: // Ferroviario
                        break;
                    case 5: // Dutoviario
                        break;
                    case 6: // Multimodal
                        break;
                    default:
                        // The as cast yields null when ModalTransporte holds another type, so this
                        // branch expects road modal data.
                        rodo rodo = data.infModal.ModalTransporte as rodo;
                        model.RNTC = rodo.RNTRC;
                        break;
                }
            }
            /// <summary>
            /// Takes the first non-null ICMS group in the order 00, 20, 60, 45, 90, OutraUF, SN.
            /// Each branch sets the label and parses only the amounts its group carries. Any field
            /// a branch does not touch keeps whatever value the view model already held, and the
            /// tax block prints it as is.
            /// </summary>
            private void Impostos(imp imposto, vm_CTe model)
            {
                if (imposto.ICMS.ICMS00 != null)
                {
                    // The label is the CST and the group name joined by " - ". For example, CST 00
                    // with name N gives 00 - N.
                    model.SubstituicaoTributaria = imposto.ICMS.ICMS00.CST + " - " + imposto.ICMS.ICMS00.Nome;
                    model.Valor_Icms = Double.Parse(imposto.ICMS.ICMS00.vICMS, CultureInfo.InvariantCulture);
                    model.Aliq_Icms = Double.Parse(imposto.ICMS.ICMS00.pICMS, CultureInfo.InvariantCulture);
                    model.BC_Icms = Double.Parse(imposto.ICMS.ICMS00.vBC, CultureInfo.InvariantCulture);
                }
                else if (imposto.ICMS.ICMS20 != null)
                {
                    model.SubstituicaoTributaria = imposto.ICMS.ICMS20.CST + " - " + imposto.ICMS.ICMS20.Nome;
                    model.Valor_Icms = Double.Parse(imposto.ICMS.ICMS20.vICMS, CultureInfo.InvariantCulture);
                    model.Aliq_Icms = Double.Parse(imposto.ICMS.ICMS20.pICMS, CultureInfo.InvariantCulture);
                    model.BC_Icms = Double.Parse(imposto.ICMS.ICMS20.vBC, CultureInfo.InvariantCulture);
                    // Reduction percentage is read only for groups 20, 90 and OutraUF. Its string
                    // must be present, or Parse throws.
                    model.Reducao_BC_Icms = Double.Parse(imposto.ICMS.ICMS20.pRedBC, CultureInfo.InvariantCulture);
                }
                else if (imposto.ICMS.ICMS60 != null)
                {
                    model.SubstituicaoTributaria = imposto.ICMS.ICMS60.CST + " - " + imposto.ICMS.ICMS60.Nome;
                    // Group 60 carries only the retained ST amount, which is stored in ST_Icms.
                    model.ST_Icms = Double.Parse(imposto.ICMS.ICMS60.vICMSSTRet, CultureInfo.InvariantCulture);
                }
                else if (imposto.ICMS.ICMS45 != null)
                {
                    // Groups 45 and SN set only the label and parse no amount.
                    model.SubstituicaoTributaria = imposto.ICMS.ICMS45.CST + " - " + imposto.ICMS.ICMS45.Nome;
                }
                else if (imposto.ICMS.ICMS90 != null)
                {
                    // Group 90 fills the same four amounts as group 20, including the base
                    // reduction.
                    model.SubstituicaoTributaria = imposto.ICMS.ICMS90.CST + " - " + imposto.ICMS.ICMS90.Nome;
                    model.Valor_Icms = Double.Parse(imposto.ICMS.ICMS90.vICMS, CultureInfo.InvariantCulture);
                    model.Aliq_Icms = Double.Parse(imposto.ICMS.ICMS90.pICMS, CultureInfo.InvariantCulture);
                    model.BC_Icms = Double.Parse(imposto.ICMS.ICMS90.vBC, CultureInfo.InvariantCulture);
                    model.Reducao_BC_Icms = Double.Parse(imposto.ICMS.ICMS90.pRedBC, CultureInfo.InvariantCulture);
                }
                else if (imposto.ICMS.ICMSOutraUF != null)
                {
                    model.SubstituicaoTributaria = imposto.ICMS.ICMSOutraUF.CST + " - " + imposto.ICMS.ICMSOutraUF.Nome;
                    // OutraUF has its own field names but fills the same four model values as
                    // groups 20 and 90.
                    model.Valor_Icms = Double.Parse(imposto.ICMS.ICMSOutraUF.vICMSOutraUF, CultureInfo.InvariantCulture);
                    model.Aliq_Icms = Double.Parse(imposto.ICMS.ICMSOutraUF.pICMSOutraUF, CultureInfo.InvariantCulture);
                    model.BC_Icms = Double.Parse(imposto.ICMS.ICMSOutraUF.vBCOutraUF, CultureInfo.InvariantCulture);
                    model.Reducao_BC_Icms = Double.Parse(imposto.ICMS.ICMSOutraUF.pRedBCOutraUF, CultureInfo.InvariantCulture);
                }
                else if (imposto.ICMS.ICMSSN != null)
                {
                    model.SubstituicaoTributaria = imposto.ICMS.ICMSSN.CST + " - " + imposto.ICMS.ICMSSN.Nome;
                }
            }
            /// <summary>
            /// Sets the caption from toma3.tomaNome. Any exception there, such as a missing toma3,
            /// falls back to toma4.xNome. If that also throws, TomadorServico keeps its previous
            /// value.
            /// </summary>
            private void TomadorNormal(ide data, vm_CTe model)
            {
                try
                {
                    model.TomadorServico = data.toma3.tomaNome;
                }
                catch (Exception)
                {
                    try
                    {
                        model.TomadorServico = data.toma4.xNome;
                    }
                    catch
                    {
                        // ignored
                    }
                }
            }
            /// <summary>
            /// The emitter's document number comes only from CNPJ, with no CPF fallback. Its phone
            /// is read from the address element, and its country is not set.
            /// </summary>
            private void Emitente_From(vm_CTe model, emit entidade)
            {
                if (entidade != null)
                {
                    model.Emitente = new EmpresaViewModel
                    {
                        RazaoSocial = entidade.xNome,
                        CnpjCpf = entidade.CNPJ,
                        Ie = entidade.IE
                    };
                    // Address fields are copied only when enderEmit exists.
                    var enderEmit = entidade.enderEmit;
                    if (enderEmit != null)
                    {
                        model.Emitente.EnderecoLogadrouro = enderEmit.xLgr;
                        model.Emitente.EnderecoNumero = enderEmit.nro;
                        model.Emitente.EnderecoBairro = enderEmit.xBairro;
                        model.Emitente.Municipio = enderEmit.xMun;
                        model.Emitente.EnderecoUf = enderEmit.UF;
                        model.Emitente.EnderecoCep = enderEmit.CEP;
                        model.Emitente.Telefone = enderEmit.fone;
                    }
                }
            }
            /// <summary>
            /// Party mapping shared by the sender, dispatcher, receiver, recipient and taker
            /// readers. The document number is the CNPJ when it is not blank, otherwise the CPF.
            /// When the address element exists, the address is copied, the phone is taken from the
            /// party itself, and the country falls back to Brasil.
            /// </summary>
            private void Expedidor_From(vm_CTe model, exped entidade)
            {
                if (entidade != null)
                {
                    model.Expedidor = new EmpresaViewModel
                    {
                        RazaoSocial = entidade.xNome,
                        CnpjCpf = !string.IsNullOrWhiteSpace(entidade.CNPJ) ? entidade.CNPJ : entidade.CPF,
                        Ie = entidade.IE,
                        Email = entidade.email
                    };
                    var enderExped = entidade.enderExped;
                    if (enderExped != null)
                    {
                        model.Expedidor.EnderecoLogadrouro = enderExped.xLgr;
                        model.Expedidor.EnderecoNumero = enderExped.nro;
                        model.Expedidor.EnderecoBairro = enderExped.xBairro;
                        model.Expedidor.Municipio = enderExped.xMun;
                        model.Expedidor.EnderecoUf = enderExped.UF;
                        model.Expedidor.EnderecoCep = enderExped.CEP;
                        model.Expedidor.Telefone = entidade.fone;
                        // ?? replaces only null, so an empty xPais stays empty rather than
                        // becoming Brasil.
                        model.Expedidor.Pais = enderExped.xPais ?? "Brasil";
                    }
                }
            }
            /// <summary>
            /// Same mapping as Expedidor_From, reading dest and enderDest.
            /// </summary>
            private void Destinatario_From(vm_CTe model, dest entidade)
            {
                if (entidade != null)
                {
                    model.Destinatario = new EmpresaViewModel
                    {
                        RazaoSocial = entidade.xNome,
                        CnpjCpf = !string.IsNullOrWhiteSpace(entidade.CNPJ) ? entidade.CNPJ : entidade.CPF,
                        Ie = entidade.IE,
                        Email = entidade.email
                    };
                    var enderDest = entidade.enderDest;
                    if (enderDest != null)
                    {
                        model.Destinatario.EnderecoLogadrouro = enderDest.xLgr;
                        model.Destinatario.EnderecoNumero = enderDest.nro;
                        model.Destinatario.EnderecoBairro = enderDest.xBairro;
                        model.Destinatario.Municipio = enderDest.xMun;
                        model.Destinatario.EnderecoUf = enderDest.UF;
                        model.Destinatario.EnderecoCep = enderDest.CEP;
                        model.Destinatario.Telefone = entidade.fone;
                        model.Destinatario.Pais = enderDest.xPais ?? "Brasil";
                    }
                }
            }
            /// <summary>
            /// Same mapping as Expedidor_From, reading receb and enderReceb.
            /// </summary>
            private void Recebedor_From(vm_CTe model, receb entidade)
            {
                if (entidade != null)
                {
                    model.Recebedor = new EmpresaViewModel
                    {
                        RazaoSocial = entidade.xNome,
                        CnpjCpf = !string.IsNullOrWhiteSpace(entidade.CNPJ) ? entidade.CNPJ : entidade.CPF,
                        Ie = entidade.IE,
                        Email = entidade.email
                    };
                    var enderReceb = entidade.enderReceb;
                    if (enderReceb != null)
                    {
                        model.Recebedor.EnderecoLogadrouro = enderReceb.xLgr;
                        model.Recebedor.EnderecoNumero = enderReceb.nro;
                        model.Recebedor.EnderecoBairro = enderReceb.xBairro;
                        model.Recebedor.Municipio = enderReceb.xMun;
                        model.Recebedor.EnderecoUf = enderReceb.UF;
                        model.Recebedor.EnderecoCep = enderReceb.CEP;
                        model.Recebedor.Telefone = entidade.fone;
                        model.Recebedor.Pais = enderReceb.xPais ?? "Brasil";
                    }
                }
            }
            /// <summary>
            /// Same mapping as Expedidor_From, reading rem and enderReme.
            /// </summary>
            private void Remetente_From(vm_CTe model, rem entidade)
            {
                if (entidade != null)
                {
                    model.Remetente = new EmpresaViewModel
                    {
                        RazaoSocial = entidade.xNome,
                        CnpjCpf = !string.IsNullOrWhiteSpace(entidade.CNPJ) ? entidade.CNPJ : entidade.CPF,
                        Ie = entidade.IE,
                        Email = entidade.email
                    };
                    var enderReme = entidade.enderReme;
                    if (enderReme != null)
                    {
                        model.Remetente.EnderecoLogadrouro = enderReme.xLgr;
                        model.Remetente.EnderecoNumero = enderReme.nro;
                        model.Remetente.EnderecoBairro = enderReme.xBairro;
                        model.Remetente.Municipio = enderReme.xMun;
                        model.Remetente.EnderecoUf = enderReme.UF;
                        model.Remetente.EnderecoCep = enderReme.CEP;
                        model.Remetente.Telefone = entidade.fone;
                        model.Remetente.Pais = enderReme.xPais ?? "Brasil";
                    }
                }
            }
            /// <summary>
            /// Reads toma of the CT-e OS and toma4 of the CT-e.
            /// </summary>
            private void Tomador_From(vm_CTe model, tomador entidade)
            {
                if (entidade != null)
                {
                    // Uses the same mapping as the other party readers, with enderToma as the
                    // address element.
                    model.Tomador = new EmpresaViewModel
                    {
                        RazaoSocial = entidade.xNome,
                        CnpjCpf = !string.IsNullOrWhiteSpace(entidade.CNPJ) ? entidade.CNPJ : entidade.CPF,
                        Ie = entidade.IE,
                        Email = entidade.email
                    };
                    var enderToma = entidade.enderToma;
                    if (enderToma != null)
                    {
                        model.Tomador.EnderecoLogadrouro = enderToma.xLgr;
                        model.Tomador.EnderecoNumero = enderToma.nro;
                        model.Tomador.EnderecoBairro = enderToma.xBairro;
                        model.Tomador.Municipio = enderToma.xMun;
                        model.Tomador.EnderecoUf = enderToma.UF;
                        model.Tomador.EnderecoCep = enderToma.CEP;
                        model.Tomador.Telefone = entidade.fone;
                        model.Tomador.Pais = enderToma.xPais ?? "Brasil";
                    }
                }
            }
            /// <summary>
            /// Each timestamp is parsed only when present, using DateTime.Parse in the current
            /// culture. An absent value leaves that model date unchanged.
            /// </summary>
            private void ExtrairDatas_DFe_From(vm_CTe model, ide ide)
            {
                // Datas do CTe
                if (!string.IsNullOrEmpty(ide.dhEmi))
                {
                    model.DataHoraEmissao = DateTime.Parse(ide.dhEmi);
                }
                if (!string.IsNullOrEmpty(ide.dhCont))
                {
                    model.DataHoraContingencia = DateTime.Parse(ide.dhCont);
                }
            }
        }
        /// <summary>
        /// Receipt stub placed at the top. It holds a fixed declaration, then one row of four
        /// columns with widths 35, 0, 19 and 14: name and RG, a signature area, arrival and
        /// departure date lines, and the CT-e number box. A dashed cut line closes the stub.
        /// </summary>
        private class CTe_BlocoCanhoto : BlocoBase
        {
            /// <summary>
            /// Height of each single field row. The signature field is twice as tall, 14, to match
            /// the two-row stacks beside it.
            /// </summary>
            private const float AlturaLinha2 = 7;
            public override PosicaoBloco Posicao => PosicaoBloco.Topo;

            public CTe_BlocoCanhoto(DanfeViewModel viewModel, Estilo estilo) :
                base(viewModel, estilo)
            {
                Elementos.TextoSimples TextoSimples = new Elementos.TextoSimples(Estilo, "DECLARO QUE RECEBI OS VOLUMES DESTE CONHECIMENTO EM PERFEITO ESTADO PELO QUE DOU POR CUMPRIDO O PRESENTE CONTRATO DE TRANSPORTE")
                {
                    Height = 3.3F,
                    TamanhoFonte = 7,
                };
                FlexibleLine LinhaNome = new LinhaCampos(Estilo)
                {
                    Height = AlturaLinha2,
                }.ComCampo("Nome", null, AlinhamentoHorizontal.Esquerda).ComLarguras(0);
                FlexibleLine LinhaRg = new LinhaCampos(Estilo)
                {
                    Height = AlturaLinha2,
                }.ComCampo("RG", null, AlinhamentoHorizontal.Esquerda).ComLarguras(0);
                VerticalStack StackIdentificador = new VerticalStack();
                StackIdentificador.Add(LinhaNome, LinhaRg);
                VerticalStack StackParaAssinatura = new VerticalStack();
                StackParaAssinatura.Add(new LinhaCampos(Estilo)
                {
                    Height = AlturaLinha2 * 2,
                }.ComCampo("Assinatura/Carimbo", null, AlinhamentoHorizontal.Centro).ComLarguras(0));
                FlexibleLine LinhaChegadaData = new LinhaCampos(Estilo)
                {
                    Height = AlturaLinha2,
                }.ComCampo("Chegada Data/Hora", "____/____/________", AlinhamentoHorizontal.Centro).ComLarguras(0);
                FlexibleLine LinhaSaidaData = new LinhaCampos(Estilo)
                {
                    Height = AlturaLinha2,
                }.ComCampo("Saída Data/Hora", "____/____/________", AlinhamentoHorizontal.Centro).ComLarguras(0);
                VerticalStack StackData = new VerticalStack();
                StackData.Add(LinhaChegadaData, LinhaSaidaData);
                // The number box is given a fixed width of 25, while the row's ComLarguras call
                // sets its column share.
                CTe_BlocoCanhoto.CTe_NumeroNfCanhoto cdfe = new CTe_BlocoCanhoto.CTe_NumeroNfCanhoto(Estilo, ViewModel)
                {
                    Height = AlturaLinha2,
                    Width = 25F
                };
                // The row takes its height from the name/RG stack, and all four columns share it.
                FlexibleLine Linha2 = new FlexibleLine
                {
                    Height = StackIdentificador.Height,
                }.ComElemento(StackIdentificador).ComElemento(StackParaAssinatura).ComElemento(StackData).ComElemento(cdfe).ComLarguras(35, 0, 19, 14);
                // The order of this call sets the vertical order: declaration text, field row,
                // then the dashed line.
                MainVerticalStack.Add(TextoSimples, Linha2, new LinhaTracejada(1.0F));
            }

            #region Classes aninhadas

            private class CTe_NumeroNfCanhoto : ElementoBase
            {
                /// <summary>
				/// Número da CTe da nota fiscal.
				/// </summary>
				public DanfeViewModel ViewModel { get; private set; }

                /// <summary>
				/// Cria um novo bloco CTe número de nota fiscal canhoto.
				/// </summary>
				/// <param name="estilo">O estilo do elemento.</param>
				public CTe_NumeroNfCanhoto(Estilo estilo, DanfeViewModel viewModel) : base(estilo)
                {
                    ViewModel = viewModel;
                }

                /// <summary>
                /// Draws CT-e in 14-point bold at the top of the box, then centers the number and
                /// series below it in 11-point bold.
                /// </summary>
                public override void Draw(Gfx gfx, bool PossuiContorno, Document danfe)
                {
                    base.Draw(gfx, PossuiContorno, danfe);

                    Fonte fc = Estilo.CriarFonteNegrito(14);
                    Fonte fcN = Estilo.CriarFonteNegrito(11);
                    RectangleF textRectangle = BoundingBox.InflatedRetangle(1);

                    gfx.DrawString("CT-e", textRectangle, fc, AlinhamentoHorizontal.Centro, AlinhamentoVertical.Topo);
                    // CutTop removes the title's line height so the text stack starts below the
                    // title.
                    textRectangle = textRectangle.CutTop(fc.AlturaLinha);
                    TextStack stack = new TextStack(textRectangle)
                    { AlinhamentoHorizontal = AlinhamentoHorizontal.Centro, AlinhamentoVertical = AlinhamentoVertical.Centro, LineHeightScale = 1 };
                    // The escaped dots are literal characters, so 1234 is padded to nine digits
                    // and printed as 000.001.234.
                    stack.AddLine("Nº.: " + ViewModel.Vm_CTe.Numero.ToString("000\\.000\\.000"), fcN);
                    stack.AddLine($"Série: {ViewModel.Vm_CTe.Serie}", fcN);
                    stack.Draw(gfx, PossuiContorno, danfe);
                }
            }

            #endregion
        }
        /// <summary>
        /// Identification header. The left column holds the emitter, CT-e type, service type, taker
        /// and globalized flag. The middle column holds the DACTE title, the
        /// model/series/number/page/date row, the barcode, the access key and the consultation
        /// text. The right column holds the modal name and QR code. Two equal-width rows follow
        /// with operation nature, protocol, origin and destination.
        /// </summary>
        private class CTe_BlocoIdentificacao : BlocoBase
        {
            public const float LarguraCampoChaveNFe = 93;
            /// <summary>
            /// Height budget shared by the barcode, the key field and the consultation text.
            /// CTe_QrCode also uses it as the side of the QR image.
            /// </summary>
            public const float AlturaLinha1 = 30;
            private CTe_BlocoIdentificacao.CTe_NumeroEmitente idCTe;
            private CTe_BlocoIdentificacao.CTe_IdentificacaoEmitente idEmitente;
            public override PosicaoBloco Posicao => PosicaoBloco.Topo;

            public override bool VisivelSomentePrimeiraPagina => false;

            /// <summary>
            /// Retângulo onde se encontra o número da folha.
            /// </summary>
            public override RectangleF? RetanguloNumeroFolhas => idCTe.RetanguloNumeroFolhas;

            public CTe_BlocoIdentificacao(DanfeViewModel viewModel, Estilo estilo) :
                base(viewModel, estilo)
            {
                idEmitente = new CTe_BlocoIdentificacao.CTe_IdentificacaoEmitente(Estilo, ViewModel);
                // Only the title box gets a fixed height, 8, here. It also supplies the
                // page-number rectangle.
                idCTe = new CTe_BlocoIdentificacao.CTe_NumeroEmitente(Estilo, ViewModel)
                {
                    Height = 8.0F,
                };
                Elementos.TextoSimples TextoSimples = new Elementos.TextoSimples(Estilo, "Consulta de autenticidade no portal nacional do CT-e www.cte.fazenda.gov.br/portal ou no site da Sefaz Autorizadora")
                {
                    Height = 6.75F,
                    AlinhamentoHorizontal = AlinhamentoHorizontal.Centro,
                    AlinhamentoVertical = AlinhamentoVertical.Centro,
                    TamanhoFonte = 7,
                };
                Elementos.Campo campoChaveAcesso = new Elementos.Campo("Chave de Acesso", Formatador.FormatarChaveAcesso(ViewModel.Vm_CTe.ChaveAcesso), Estilo, AlinhamentoHorizontal.Centro)
                {
                    Height = 6.75F
                };
                // The barcode gets what remains of AlturaLinha1 after the text and key rows: 30 -
                // 6.75 - 6.75 = 16.5.
                Barcode128C Barcode128C = new Barcode128C(ViewModel.Vm_CTe.ChaveAcesso, Estilo, 75)
                {
                    Height = AlturaLinha1 - TextoSimples.Height - campoChaveAcesso.Height
                };
                Campo campoModelo = new Campo("Modelo", ViewModel.Vm_CTe.Modelo, Estilo, AlinhamentoHorizontal.Centro);
                Campo campoSerie = new Campo("Serie", ViewModel.Vm_CTe.Serie.ToString(), Estilo, AlinhamentoHorizontal.Centro);
                Campo campoNumero = new Campo("Numero", ViewModel.Vm_CTe.Numero.ToString(), Estilo, AlinhamentoHorizontal.Centro);
                Campo campoDataHoraEmissao = new Campo("Data e Hora Emissao", Formatador.FormatarDataHora(ViewModel.Vm_CTe.DataHoraEmissao), Estilo, AlinhamentoHorizontal.Centro);
                // Folha is left blank. The block's RetanguloNumeroFolhas comes from idCTe and is
                // set only once idCTe has been drawn.
                Campo campofolha = new Campo("Folha", "", Estilo, AlinhamentoHorizontal.Centro);
                // Columns in order Modelo, Serie, Numero, Folha and emission date, with widths
                // 14.3, 12.9, 19, 13 and 0.
                FlexibleLine LinhaIdmodelo = new FlexibleLine()
                {
                    Height = 6.75F
                }.ComElemento(campoModelo).ComElemento(campoSerie).ComElemento(campoNumero).ComElemento(campofolha).ComElemento(campoDataHoraEmissao).ComLarguras(14.3F, 12.9F, 19, 13, 0);
                VerticalStack DadosBarcode = new VerticalStack();
                // Top to bottom: title, identification row, barcode, access key, consultation
                // text.
                DadosBarcode.Add(idCTe, LinhaIdmodelo, Barcode128C, campoChaveAcesso, TextoSimples);

                FlexibleLine LinhaTipoCTe = new LinhaCampos(Estilo)
                {
                    Height = 6.75F
                }.ComCampo("Tipo do CT-e", ViewModel.Vm_CTe.TipoCTe, AlinhamentoHorizontal.Esquerda).ComLarguras(0);
                FlexibleLine LinhaTipoServico = new LinhaCampos(Estilo)
                {
                    Height = 6.75F
                }.ComCampo("Tipo do Serviço", ViewModel.Vm_CTe.TipoServico, AlinhamentoHorizontal.Esquerda).ComLarguras(0);
                FlexibleLine LinhaTipos = new FlexibleLine()
                {
                    Height = 6.75F
                }.ComElemento(LinhaTipoCTe).ComElemento(LinhaTipoServico).ComLarguras(50, 0);
                FlexibleLine LinhaTomador = new LinhaCampos(Estilo)
                {
                    Height = 6.75F,
                }.ComCampo("Tomador do Serviço", ViewModel.Vm_CTe.TomadorServico, AlinhamentoHorizontal.Esquerda).ComLarguras(0);
                // The flag is printed as 1 - SIM or 0 - NÃO.
                FlexibleLine LinhaIndicadorGlobalizado = new LinhaCampos(Estilo)
                {
                    Height = 6.75F,
                }.ComCampo("Indicador de CT-e Globalizado", ViewModel.Vm_CTe.IsIndicadorCteGlobalizado ? "1 - SIM" : "0 - NÃO", AlinhamentoHorizontal.Esquerda).ComLarguras(0);
                FlexibleLine LinhaTomadorIndicador = new FlexibleLine()
                {
                    Height = 6.75F
                }.ComElemento(LinhaTomador).ComElemento(LinhaIndicadorGlobalizado).ComLarguras(50, 0);

                // The emitter box spans the title, identification row and barcode: 8 + 6.75 + 16.5
                // = 31.25. Its bottom therefore meets the barcode's bottom, and the type rows
                // below line up with the key row.
                idEmitente.Height = idCTe.Height + LinhaIdmodelo.Height + Barcode128C.Height;
                VerticalStack StackEmitenteEEspecs = new VerticalStack();
                StackEmitenteEEspecs.Add(idEmitente, LinhaTipos, LinhaTomadorIndicador);

                Campo LinhaModal = new Campo("Modal", ViewModel.Vm_CTe.Modal, Estilo, AlinhamentoHorizontal.Centro)
                {
                    Height = 8
                };
                // The QR row fills the left column's height minus the 8-unit modal field, so the
                // right column ends level with the left one.
                FlexibleLine LinhaQrCode = new FlexibleLine()
                {
                    Height = StackEmitenteEEspecs.Height - LinhaModal.Height
                }.ComElemento(new CTe_BlocoIdentificacao.CTe_QrCode(ViewModel.Vm_CTe.UrlConsultaQrCode, Estilo)).ComLarguras(0);
                VerticalStack StackSecao = new VerticalStack();
                StackSecao.Add(LinhaModal, LinhaQrCode);
                // Three columns with widths 0, 39 and 16 share the height of the left stack.
                MainVerticalStack.Add(new FlexibleLine()
                {
                    Height = StackEmitenteEEspecs.Height
                }.ComElemento(StackEmitenteEEspecs).ComElemento(DadosBarcode).ComElemento(StackSecao).ComLarguras(0, 39, 16));
                // Two rows of equal-width fields follow: operation nature with protocol, then
                // origin with destination.
                AdicionarLinhaCampos().
                ComCampo("Natureza da operação", ViewModel.Vm_CTe.NaturezaOperacao, AlinhamentoHorizontal.Esquerda).
                ComCampo("Protocolo de autorização", ViewModel.Vm_CTe.Protocolo, AlinhamentoHorizontal.Centro)
                .ComLargurasIguais();
                AdicionarLinhaCampos().
                ComCampo("Origem da Prestação", ViewModel.Vm_CTe.Prestacao_Origem, AlinhamentoHorizontal.Esquerda).
                ComCampo("Destino da Prestação", ViewModel.Vm_CTe.Prestacao_Destino, AlinhamentoHorizontal.Esquerda).ComLargurasIguais();
            }

            #region Classes aninhadas

            private class CTe_IdentificacaoEmitente : ElementoBase
            {
                /// <summary>
                /// Numero do Documento da cte.
                /// </summary>
                public DanfeViewModel ViewModel { get; private set; }

                /// <summary>
                /// Cria um novo bloco CTe identificacao emitente.
                /// </summary>
                /// <param name="estilo">O estilo do elemento.</param>
                public CTe_IdentificacaoEmitente(Estilo estilo, DanfeViewModel viewModel) : base(estilo)
                {
                    ViewModel = viewModel;
                }

                /// <summary>
                /// Draws an optional logo on the left, then the trade name and legal name, then
                /// three address lines aligned to the top. A second stack puts the CNPJ and IE at
                /// the bottom of the same rectangle.
                /// </summary>
                public override void Draw(Gfx gfx, bool PossuiContorno, Document danfe)
                {
                    base.Draw(gfx, PossuiContorno, danfe);

                    RectangleF retanguloTextos = BoundingBox.InflatedRetangle(0.75F);
                    Fonte fontEmpresarial = Estilo.CriarFonteNegrito(12);
                    Fonte fontNome = Estilo.CriarFonteNegrito(8);
                    Fonte fontEndereco = Estilo.CriarFonteRegular(8);
                    TextStack stack;
                    if (ViewModel.LogoMarca != null)
                    {
                        // The logo is a square whose side equals the text area's height. CutLeft
                        // then removes that width from the text area.
                        RectangleF logoRectangle = new RectangleF(retanguloTextos.X, retanguloTextos.Y, retanguloTextos.Height, retanguloTextos.Height);
                        retanguloTextos = retanguloTextos.CutLeft(retanguloTextos.Height);
                        gfx.ShowXObject(ViewModel.LogoMarca, logoRectangle);
                    }

                    stack = new TextStack(retanguloTextos)
                    { LineHeightScale = 1 };

                    // ToLineBreaks is called with 35, and its result is split on newline
                    // characters, so each piece becomes its own stack line in 12-point bold.
                    string[] AllLines = Formatador.ToLineBreaks(Formatador.ToUpperFirstLetter(ViewModel.Vm_CTe.Emitente.NomeFantasia), 35).Split('\n');
                    foreach (string textLine in AllLines)
                    {
                        stack.AddLine(textLine, fontEmpresarial);
                    }

                    AllLines = Formatador.ToLineBreaks(Formatador.ToUpperFirstLetter(ViewModel.Vm_CTe.Emitente.RazaoSocial), 35).Split('\n');
                    foreach (string textLine in AllLines)
                    {
                        stack.AddLine(textLine, fontNome);
                    }

                    // Trim is called on each address line, so none of them may be null.
                    stack.AddLine(ViewModel.Vm_CTe.Emitente.EnderecoLinha1.Trim(), fontEndereco).AddLine(ViewModel.Vm_CTe.Emitente.EnderecoLinha2.Trim(), fontEndereco).AddLine(ViewModel.Vm_CTe.Emitente.EnderecoLinha3.Trim(), fontEndereco);
                    stack.AlinhamentoHorizontal = AlinhamentoHorizontal.Centro;
                    stack.AlinhamentoVertical = AlinhamentoVertical.Topo;
                    stack.Draw(gfx, PossuiContorno, danfe);

                    TextStack stackBase = new TextStack(retanguloTextos)
                    { LineHeightScale = 1 };
                    // CNPJ and IE go into a separate stack aligned to the bottom, so they sit
                    // below the top-aligned name and address.
                    stackBase.AddLine("CNPJ: " + Formatador.FormatarCpfCnpj(ViewModel.Vm_CTe.Emitente.CnpjCpf.Trim()), fontEndereco).
                        AddLine("IE: " + ViewModel.Vm_CTe.Emitente.Ie, fontEndereco);
                    stackBase.AlinhamentoHorizontal = AlinhamentoHorizontal.Centro;
                    stackBase.AlinhamentoVertical = AlinhamentoVertical.Base;
                    stackBase.Draw(gfx, PossuiContorno, danfe);
                }
            }

            private class CTe_NumeroEmitente : ElementoBase
            {
                /// <summary>
				/// Obtém o retângulo onde se encontra o número da folha.
				/// </summary>
				public RectangleF RetanguloNumeroFolhas { get; private set; }

                /// <summary>
                /// Numero do Documento da cte.
                /// </summary>
                public DanfeViewModel ViewModel { get; private set; }

                /// <summary>
                /// Cria um novo bloco CTe identificacao emitente.
                /// </summary>
                /// <param name="estilo">O estilo do elemento.</param>
                public CTe_NumeroEmitente(Estilo estilo, DanfeViewModel viewModel) : base(estilo)
                {
                    ViewModel = viewModel;
                }

                /// <summary>
                /// Draws the DACTE title and subtitle, then records RetanguloNumeroFolhas. That
                /// property keeps its default value until this method runs, so the enclosing
                /// block's RetanguloNumeroFolhas only holds a real area after drawing.
                /// </summary>
                public override void Draw(Gfx gfx, bool PossuiContorno, Document danfe)
                {
                    base.Draw(gfx, PossuiContorno, danfe);

                    float margemVerticalSuperiorDACTE = 2.5F;
                    RectangleF retanguloNumeroDades = BoundingBox.InflatedRetangle(1F, 0.5F, margemVerticalSuperiorDACTE);
                    RectangleF textRectangle = retanguloNumeroDades;
                    Fonte font = Estilo.CriarFonteNegrito(12);
                    float fontHeight = font.AlturaLinha;
                    gfx.DrawString("DACTE", textRectangle, font, AlinhamentoHorizontal.Centro, AlinhamentoVertical.Topo);
                    // Moves the subtitle below the title's line height plus half a unit of
                    // spacing.
                    textRectangle = textRectangle.CutTop(fontHeight + 0.5F);
                    var fonte = Estilo.CriarFonteRegular(7);
                    new TextStack(textRectangle)
                    { AlinhamentoVertical = AlinhamentoVertical.Topo }.
                    AddLine("Documento Auxiliar do Conhecimento de Tansporte Eletrônico", fonte)
                    .Draw(gfx, PossuiContorno, danfe);
                    // Retângulo dos números de folha.
                    RetanguloNumeroFolhas = new RectangleF(
                        retanguloNumeroDades.Left + 1.5F,
                        retanguloNumeroDades.Bottom - Estilo.FonteNumeroFolhas.AlturaLinha + retanguloNumeroDades.Height,
                        retanguloNumeroDades.Width,
                        Estilo.FonteNumeroFolhas.AlturaLinha
                        );
                }
            }


            private class CTe_QrCode : ElementoBase
            {
                public string Code { get; private set; }
                /// <summary>
                /// Cria um novo bloco CTe QrCode.
                /// </summary>
                /// <param name="estilo">O estilo do elemento.</param>
                public CTe_QrCode(string code, Estilo estilo) : base(estilo)
                {
                    Code = code;
                }

                /// <summary>
                /// When Code is null or empty, only the base element is drawn. Otherwise a QrCode
                /// is built from the URL and its Logo image is shown as a 30-by-30 square, offset
                /// 0.5 to the right and 2 down.
                /// </summary>
                public override void Draw(Gfx gfx, bool PossuiContorno, Document danfe)
                {
                    base.Draw(gfx, PossuiContorno, danfe);

                    RectangleF retanguloTextos = BoundingBox.InflatedRetangle(0.75F);
                    if (!string.IsNullOrEmpty(Code))
                    {
                        QrCode qrCode = new QrCode(Code, danfe, this.Estilo, false);
                        if (qrCode.Logo != null)
                        {
                            RectangleF logoRectangle = new RectangleF(retanguloTextos.X + 0.5F, retanguloTextos.Y + 2, AlturaLinha1, AlturaLinha1);
                            retanguloTextos = retanguloTextos.CutLeft(0);
                            gfx.ShowXObject(qrCode.Logo, logoRectangle);
                        }
                    }
                }
            }
            #endregion
        }
        /// <summary>
        /// Sender section. The first line holds legal name, municipality/state and CEP with widths
        /// 0, 26 and 11. The second is a full-width address line. The third holds CPF/CNPJ, state
        /// registration, country and phone with widths 0, 24, 16 and 18.
        /// </summary>
        private class CTe_BlocoRemetente : BlocoBase
        {
            public override string Cabecalho => "Remetente";
            public override PosicaoBloco Posicao => PosicaoBloco.Topo;

            public CTe_BlocoRemetente(DanfeViewModel viewModel, Estilo estilo) :
                base(viewModel, estilo)
            {
                // Reads Vm_CTe.Remetente directly, so that party must be set by the time this
                // block is built.
                EmpresaViewModel data = ViewModel.Vm_CTe.Remetente;
                FlexibleLine LinhaRazaoSocial = new FlexibleLine()
                {
                    Height = 3.5F
                }.ComElemento(new CampoAlinhadoSemBorda("Razão Social", data.RazaoSocial, Estilo, AlinhamentoHorizontal.Esquerda)
                {
                    Height = 6.75F
                });
                // The three ComElemento calls build one line, and LinhaSuframa, the result of the
                // last call, is the one added below. Municipality and state are joined with a
                // slash, so Campinas and SP give Campinas/SP.
                FlexibleLine LinhaTelefone = LinhaRazaoSocial.ComElemento(new CampoAlinhadoSemBorda("Município", data.Municipio + "/" + data.EnderecoUf, Estilo, AlinhamentoHorizontal.Esquerda)
                {
                    Height = 6.75F
                });
                FlexibleLine LinhaSuframa = LinhaTelefone.ComElemento(new CampoAlinhadoSemBorda("CEP", Formatador.FormatarCEP(data.EnderecoCep), Estilo, AlinhamentoHorizontal.Esquerda)
                {
                    Height = 6.75F
                }).ComLarguras(0, 26, 11);
                FlexibleLine LinhaEndereco = new FlexibleLine()
                {
                    Height = 3.5F
                }.ComElemento(new CampoAlinhadoSemBorda("Endereço", data.EnderecoLinhaCompletoSemCep_SemRegiao, Estilo, AlinhamentoHorizontal.Esquerda)
                {
                    Height = 6.75F
                }).ComLarguras(0);

                // The document number goes through FormatarCpfCnpj and the phone through
                // FormatarTelefone. IE and country are printed as stored.
                FlexibleLine LinhaDadosFiscaisEspecificos = new FlexibleLine()
                {
                    Height = 3.5F
                }.ComElemento(new CampoAlinhadoSemBorda("Cpf/Cnpj", Formatador.FormatarCpfCnpj(data.CnpjCpf), Estilo, AlinhamentoHorizontal.Esquerda)
                {
                    Height = 6.75F
                }).ComElemento(new CampoAlinhadoSemBorda("Insc. Estadual", data.Ie, Estilo, AlinhamentoHorizontal.Esquerda)
                {
                    Height = 6.75F
                }).ComElemento(new CampoAlinhadoSemBorda("Pais", data.Pais, Estilo, AlinhamentoHorizontal.Esquerda)
                {
                    Height = 6.75F
                }).
                    ComElemento(new CampoAlinhadoSemBorda("Fone", Formatador.FormatarTelefone(data.Telefone), Estilo, AlinhamentoHorizontal.Esquerda)
                    {
                        Height = 6.75F
                    }).ComLarguras(0, 24, 16, 18);

                VerticalStack LinhasStack = new VerticalStack();

                // All three lines go into one stack, which is added as a single element.
                LinhasStack.Add(LinhaSuframa, LinhaEndereco, LinhaDadosFiscaisEspecificos);
                MainVerticalStack.Add(LinhasStack);
            }
        }
        /// <summary>
        /// Same layout as CTe_BlocoRemetente, filled from Vm_CTe.Destinatario.
        /// </summary>
        private class CTe_BlocoDestinatario : BlocoBase
        {
            public override string Cabecalho => "Destinatario";
            public override PosicaoBloco Posicao => PosicaoBloco.Topo;

            public CTe_BlocoDestinatario(DanfeViewModel viewModel, Estilo estilo) :
                base(viewModel, estilo)
            {
                // The recipient object is read once here, so changes made to it after construction
                // are not seen by these fields.
                EmpresaViewModel data = ViewModel.Vm_CTe.Destinatario;
                FlexibleLine LinhaRazaoSocial = new FlexibleLine()
                {
                    Height = 3.5F
                }.ComElemento(new CampoAlinhadoSemBorda("Razão Social", data.RazaoSocial, Estilo, AlinhamentoHorizontal.Esquerda)
                {
                    Height = 6.75F
                });
                FlexibleLine LinhaTelefone = LinhaRazaoSocial.ComElemento(new CampoAlinhadoSemBorda("Município", data.Municipio + "/" + data.EnderecoUf, Estilo, AlinhamentoHorizontal.Esquerda)
                {
                    Height = 6.75F
                });
                FlexibleLine LinhaSuframa = LinhaTelefone.ComElemento(new CampoAlinhadoSemBorda("CEP", Formatador.FormatarCEP(data.EnderecoCep), Estilo, AlinhamentoHorizontal.Esquerda)
                {
                    Height = 6.75F
                }).ComLarguras(0, 26, 11);
                FlexibleLine LinhaEndereco = new FlexibleLine()
                {
                    Height = 3.5F
                }.ComElemento(new CampoAlinhadoSemBorda("Endereço", data.EnderecoLinhaCompletoSemCep_SemRegiao, Estilo, AlinhamentoHorizontal.Esquerda)
                {
                    Height = 6.75F
                }).ComLarguras(0);

                FlexibleLine LinhaDadosFiscaisEspecificos = new FlexibleLine()
                {
                    Height = 3.5F
                }.ComElemento(new CampoAlinhadoSemBorda("Cpf/Cnpj", Formatador.FormatarCpfCnpj(data.CnpjCpf), Estilo, AlinhamentoHorizontal.Esquerda)
                {
                    Height = 6.75F
                }).ComElemento(new CampoAlinhadoSemBorda("Insc. Estadual", data.Ie, Estilo, AlinhamentoHorizontal.Esquerda)
                {
                    Height = 6.75F
                }).ComElemento(new CampoAlinhadoSemBorda("Pais", data.Pais, Estilo, AlinhamentoHorizontal.Esquerda)
                {
                    Height = 6.75F
                }).
                       ComElemento(new CampoAlinhadoSemBorda("Fone", Formatador.FormatarTelefone(data.Telefone), Estilo, AlinhamentoHorizontal.Esquerda)
                       {
                           Height = 6.75F
                       }).ComLarguras(0, 24, 16, 18);

                VerticalStack LinhasStack = new VerticalStack();

                // Same three lines and widths as the sender block.
                LinhasStack.Add(LinhaSuframa, LinhaEndereco, LinhaDadosFiscaisEspecificos);
                MainVerticalStack.Add(LinhasStack);
            }
        }
        /// <summary>
        /// Same layout as CTe_BlocoRemetente, filled from Vm_CTe.Expedidor.
        /// </summary>
        private class CTe_BlocoExpedidor : BlocoBase
        {
            public override string Cabecalho => "Expedidor";
            public override PosicaoBloco Posicao => PosicaoBloco.Topo;

            public CTe_BlocoExpedidor(DanfeViewModel viewModel, Estilo estilo) :
                base(viewModel, estilo)
            {
                // Reads the dispatcher that Expedidor_From built. The taker may point at this same
                // object.
                EmpresaViewModel data = ViewModel.Vm_CTe.Expedidor;
                FlexibleLine LinhaRazaoSocial = new FlexibleLine()
                {
                    Height = 3.5F
                }.ComElemento(new CampoAlinhadoSemBorda("Razão Social", data.RazaoSocial, Estilo, AlinhamentoHorizontal.Esquerda)
                {
                    Height = 6.75F
                });
                FlexibleLine LinhaTelefone = LinhaRazaoSocial.ComElemento(new CampoAlinhadoSemBorda("Município", data.Municipio + "/" + data.EnderecoUf, Estilo, AlinhamentoHorizontal.Esquerda)
                {
                    Height = 6.75F
                });
                FlexibleLine LinhaSuframa = LinhaTelefone.ComElemento(new CampoAlinhadoSemBorda("CEP", Formatador.FormatarCEP(data.EnderecoCep), Estilo, AlinhamentoHorizontal.Esquerda)
                {
                    Height = 6.75F
                }).ComLarguras(0, 26, 11);
                FlexibleLine LinhaEndereco = new FlexibleLine()
                {
                    Height = 3.5F
                }.ComElemento(new CampoAlinhadoSemBorda("Endereço", data.EnderecoLinhaCompletoSemCep_SemRegiao, Estilo, AlinhamentoHorizontal.Esquerda)
                {
                    Height = 6.75F
                }).ComLarguras(0);

                FlexibleLine LinhaDadosFiscaisEspecificos = new FlexibleLine()
                {
                    Height = 3.5F
                }.ComElemento(new CampoAlinhadoSemBorda("Cpf/Cnpj", Formatador.FormatarCpfCnpj(data.CnpjCpf), Estilo, AlinhamentoHorizontal.Esquerda)
                {
                    Height = 6.75F
                }).ComElemento(new CampoAlinhadoSemBorda("Insc. Estadual", data.Ie, Estilo, AlinhamentoHorizontal.Esquerda)
                {
                    Height = 6.75F
                }).ComElemento(new CampoAlinhadoSemBorda("Pais", data.Pais, Estilo, AlinhamentoHorizontal.Esquerda)
                {
                    Height = 6.75F
                }).
                       ComElemento(new CampoAlinhadoSemBorda("Fone", Formatador.FormatarTelefone(data.Telefone), Estilo, AlinhamentoHorizontal.Esquerda)
                       {
                           Height = 6.75F
                       }).ComLarguras(0, 24, 16, 18);

                VerticalStack LinhasStack = new VerticalStack();

                LinhasStack.Add(LinhaSuframa, LinhaEndereco, LinhaDadosFiscaisEspecificos);
                MainVerticalStack.Add(LinhasStack);
            }
        }
        /// <summary>
        /// Same layout as CTe_BlocoRemetente, filled from Vm_CTe.Recebedor.
        /// </summary>
        private class CTe_BlocoRecebedor : BlocoBase
        {
            public override string Cabecalho => "Recebedor";
            public override PosicaoBloco Posicao => PosicaoBloco.Topo;

            public CTe_BlocoRecebedor(DanfeViewModel viewModel, Estilo estilo) :
                base(viewModel, estilo)
            {
                // Reads the receiver that Recebedor_From built. The taker may point at this same
                // object.
                EmpresaViewModel data = ViewModel.Vm_CTe.Recebedor;
                FlexibleLine LinhaRazaoSocial = new FlexibleLine()
                {
                    Height = 3.5F
                }.ComElemento(new CampoAlinhadoSemBorda("Razão Social", data.RazaoSocial, Estilo, AlinhamentoHorizontal.Esquerda)
                {
                    Height = 6.75F
                });
                FlexibleLine LinhaTelefone = LinhaRazaoSocial.ComElemento(new CampoAlinhadoSemBorda("Município", data.Municipio + "/" + data.EnderecoUf, Estilo, AlinhamentoHorizontal.Esquerda)
                {
                    Height = 6.75F
                });
                FlexibleLine LinhaSuframa = LinhaTelefone.ComElemento(new CampoAlinhadoSemBorda("CEP", Formatador.FormatarCEP(data.EnderecoCep), Estilo, AlinhamentoHorizontal.Esquerda)
                {
                    Height = 6.75F
                }).ComLarguras(0, 26, 11);
                FlexibleLine LinhaEndereco = new FlexibleLine()
                {
                    Height = 3.5F
                }.ComElemento(new CampoAlinhadoSemBorda("Endereço", data.EnderecoLinhaCompletoSemCep_SemRegiao, Estilo, AlinhamentoHorizontal.Esquerda)
                {
                    Height = 6.75F
                }).ComLarguras(0);

                FlexibleLine LinhaDadosFiscaisEspecificos = new FlexibleLine()
                {
                    Height = 3.5F
                }.ComElemento(new CampoAlinhadoSemBorda("Cpf/Cnpj", Formatador.FormatarCpfCnpj(data.CnpjCpf), Estilo, AlinhamentoHorizontal.Esquerda)
                {
                    Height = 6.75F
                }).ComElemento(new CampoAlinhadoSemBorda("Insc. Estadual", data.Ie, Estilo, AlinhamentoHorizontal.Esquerda)
                {
                    Height = 6.75F
                }).ComElemento(new CampoAlinhadoSemBorda("Pais", data.Pais, Estilo, AlinhamentoHorizontal.Esquerda)
                {
                    Height = 6.75F
                }).
                       ComElemento(new CampoAlinhadoSemBorda("Fone", Formatador.FormatarTelefone(data.Telefone), Estilo, AlinhamentoHorizontal.Esquerda)
                       {
                           Height = 6.75F
                       }).ComLarguras(0, 24, 16, 18);

                VerticalStack LinhasStack = new VerticalStack();

                LinhasStack.Add(LinhaSuframa, LinhaEndereco, LinhaDadosFiscaisEspecificos);
                MainVerticalStack.Add(LinhasStack);
            }
        }
        /// <summary>
        /// Same layout as CTe_BlocoRemetente, filled from Vm_CTe.Tomador.
        /// </summary>
        private class CTe_BlocoTomador : BlocoBase
        {
            public override string Cabecalho => "Tomador";
            public override PosicaoBloco Posicao => PosicaoBloco.Topo;

            public CTe_BlocoTomador(DanfeViewModel viewModel, Estilo estilo) :
                base(viewModel, estilo)
            {
                // When the reader chose the taker by a toma3 code, this is the same object as that
                // party, so the block repeats its data.
                EmpresaViewModel data = ViewModel.Vm_CTe.Tomador;
                FlexibleLine LinhaRazaoSocial = new FlexibleLine()
                {
                    Height = 3.5F
                }.ComElemento(new CampoAlinhadoSemBorda("Razão Social", data.RazaoSocial, Estilo, AlinhamentoHorizontal.Esquerda)
                {
                    Height = 6.75F
                });
                FlexibleLine LinhaTelefone = LinhaRazaoSocial.ComElemento(new CampoAlinhadoSemBorda("Município", data.Municipio + "/" + data.EnderecoUf, Estilo, AlinhamentoHorizontal.Esquerda)
                {
                    Height = 6.75F
                });
                FlexibleLine LinhaSuframa = LinhaTelefone.ComElemento(new CampoAlinhadoSemBorda("CEP", Formatador.FormatarCEP(data.EnderecoCep), Estilo, AlinhamentoHorizontal.Esquerda)
                {
                    Height = 6.75F
                }).ComLarguras(0, 26, 11);
                FlexibleLine LinhaEndereco = new FlexibleLine()
                {
                    Height = 3.5F
                }.ComElemento(new CampoAlinhadoSemBorda("Endereço", data.EnderecoLinhaCompletoSemCep_SemRegiao, Estilo, AlinhamentoHorizontal.Esquerda)
                {
                    Height = 6.75F
                }).ComLarguras(0);

                FlexibleLine LinhaDadosFiscaisEspecificos = new FlexibleLine()
                {
                    Height = 3.5F
                }.ComElemento(new CampoAlinhadoSemBorda("Cpf/Cnpj", Formatador.FormatarCpfCnpj(data.CnpjCpf), Estilo, AlinhamentoHorizontal.Esquerda)
                {
                    Height = 6.75F
                }).ComElemento(new CampoAlinhadoSemBorda("Insc. Estadual", data.Ie, Estilo, AlinhamentoHorizontal.Esquerda)
                {
                    Height = 6.75F
                }).ComElemento(new CampoAlinhadoSemBorda("Pais", data.Pais, Estilo, AlinhamentoHorizontal.Esquerda)
                {
                    Height = 6.75F
                }).
                       ComElemento(new CampoAlinhadoSemBorda("Fone", Formatador.FormatarTelefone(data.Telefone), Estilo, AlinhamentoHorizontal.Esquerda)
                       {
                           Height = 6.75F
                       }).ComLarguras(0, 24, 16, 18);

                VerticalStack LinhasStack = new VerticalStack();

                LinhasStack.Add(LinhaSuframa, LinhaEndereco, LinhaDadosFiscaisEspecificos);
                MainVerticalStack.Add(LinhasStack);
            }
        }
        /// <summary>
        /// Cargo section. It holds one row with predominant product, other characteristics and
        /// cargo value, then one row with a field per quantity entry. Both rows are added only when
        /// the orientation is in Utils.OrientacaoA4; otherwise the constructor adds no rows.
        /// </summary>
        private class CTe_BlocoCarga : BlocoBase
        {
            public override PosicaoBloco Posicao => PosicaoBloco.Topo;
            public override string Cabecalho => "INFORMAÇÕES DA CARGA";

            public CTe_BlocoCarga(DanfeViewModel viewModel, Estilo campoEstilo) :
                base(viewModel, campoEstilo)
            {
                if (Utils.OrientacaoA4.Contains(ViewModel.Orientacao))
                {
                    // The cargo value is shown with two decimals, in a right-aligned field with
                    // widths 0, 30 and 18.
                    AdicionarLinhaCampos().
                        ComCampo("Produto Predominante", ViewModel.Vm_CTe.ProdutoPredominante, AlinhamentoHorizontal.Esquerda).
                        ComCampo("Outras Caracteristicas da Carga", ViewModel.Vm_CTe.OutrasCaractDaCarga, AlinhamentoHorizontal.Esquerda).
                        ComCampo("Valor Total da Mercadoria", Formatador.FormatarCasaDecimal(ViewModel.Vm_CTe.ValorDaCarga, 2), AlinhamentoHorizontal.Direita).ComLarguras(0, 30, 18);
                    List<Campo> CamposUnidadeQtde = new List<Campo>();
                    foreach (QuantidadeValorViewModel qv in ViewModel.Vm_CTe.CargaQtdes)
                    {
                        // Each field reads as code - type => quantity. The #,0.00## pattern adds
                        // group separators and keeps two to four decimals, so 1.5 shows two
                        // decimals and 1.2345 keeps all four.
                        CamposUnidadeQtde.Add(new Campo("Unidade/Quantidade", $"{qv.CodigoDaUnidade} - {qv.TipoMedicao} => {Formatador.Formatar(qv.QtdeCarga, "#,0.00##")}", Estilo, AlinhamentoHorizontal.Esquerda));
                    }
                    // ComLargurasIguais splits the row evenly among however many quantity fields
                    // exist.
                    AdicionarLinhaCampos().
                        ComCampos(CamposUnidadeQtde).ComLargurasIguais();
                }
            }
        }
        /// <summary>
        /// Service value section. Ten numbered component slots are arranged in five two-row
        /// columns, each 17 wide, and the last column holds the total and receivable values.
        /// </summary>
        private class CTe_BlocoComponentesValor : BlocoBase
        {
            public override PosicaoBloco Posicao => PosicaoBloco.Topo;
            public override string Cabecalho => "COMPONENTES DO VALOR DA PRESTAÇÃO DE SERVIÇO";

            public CTe_BlocoComponentesValor(DanfeViewModel viewModel, Estilo estilo) :
                base(viewModel, estilo)
            {

                List<VerticalStack> Linhas = new List<VerticalStack>();
                // Quant / 2 gives 5 columns. The ComElemento chain below indexes Linhas[0] through
                // Linhas[4], so a change to Quant needs a matching change there.
                int Quant = 10;
                int indiceComponente = 0;
                // Each pass fills slots numbered indiceComponente + 1 and + 2. The five passes
                // label slots 1-2, 3-4, 5-6, 7-8 and 9-10, reading components 0 through 9.
                for (int y = 0; y < (Quant / 2); y++)
                {
                    // EstiloModificado of this view model's IDocAux_CTe reads its _BaseDoc directly,
                    // which is filled by the time Bloco_Todos builds its styles.
                    FlexibleLine LinhaNomeEValor1 = new LinhaCampos(((IDocAux_CTe)ViewModel.DocAuxiliar).EstiloModificado)
                    {
                        Height = 6.75F,
                    }.ComCampo($"{indiceComponente + 1}. Nome => Valor", GetValueComposition(ViewModel.Vm_CTe.ComposicaoServico, indiceComponente), AlinhamentoHorizontal.Esquerda).ComLarguras(0);
                    FlexibleLine LinhaNomeEValor2 = new LinhaCampos(((IDocAux_CTe)ViewModel.DocAuxiliar).EstiloModificado)
                    {
                        Height = 6.75F,
                    }.ComCampo($"{indiceComponente + 2}. Nome => Valor", GetValueComposition(ViewModel.Vm_CTe.ComposicaoServico, indiceComponente + 1), AlinhamentoHorizontal.Esquerda).ComLarguras(0);
                    VerticalStack StackLinha = new VerticalStack();

                    StackLinha.Add(LinhaNomeEValor1, LinhaNomeEValor2);
                    Linhas.Add(StackLinha);
                    indiceComponente += 2;
                }
                // Totals use the default style and two decimals, aligned right.
                Campo CampoValorTotal = new Campo("Valor Total do Serviço", Formatador.FormatarCasaDecimal(ViewModel.Vm_CTe.ValorDoServico, 2), Estilo, AlinhamentoHorizontal.Direita);
                Campo CampoValorReceber = new Campo("Valor a Receber", Formatador.FormatarCasaDecimal(ViewModel.Vm_CTe.ValorReceber, 2), Estilo, AlinhamentoHorizontal.Direita);
                VerticalStack StackValoresTotais = new VerticalStack();

                StackValoresTotais.Add(CampoValorTotal, CampoValorReceber);
                // The row takes its height from the totals stack. The five component columns get
                // 17 each, and the totals column gets the 0 entry.
                MainVerticalStack.Add(new FlexibleLine()
                {
                    Height = StackValoresTotais.Height,
                }.ComElemento(Linhas[0]).ComElemento(Linhas[1]).ComElemento(Linhas[2]).ComElemento(Linhas[3]).ComElemento(Linhas[4])
                .ComElemento(StackValoresTotais).ComLarguras(17, 17, 17, 17, 17, 0));
            }

            /// <summary>
            /// Returns Nome =&gt; value with two decimals, or empty text for a slot past the list's
            /// end. For example, three components leave slots 4 to 10 blank, and components past
            /// the tenth never appear.
            /// </summary>
            private string GetValueComposition(List<QuantidadeValorViewModel> data, int index)
            {
                if (data.Count <= index)
                    return string.Empty;
                return $"{data[index].Nome} => {Formatador.FormatarCasaDecimal(data[index].Valor, 2)}";
            }
        }
        /// <summary>
        /// Tax section. It is one row with the situation label and five amounts formatted with two
        /// decimals, using widths 0, 15, 5, 15, 5 and 15. All values come from the reader's
        /// Impostos step.
        /// </summary>
        private class CTe_BlocoCalculoImposto : BlocoBase
        {
            public override PosicaoBloco Posicao => PosicaoBloco.Topo;
            public override string Cabecalho => "INFORMAÇÕES RELATIVAS AO IMPOSTO";

            public CTe_BlocoCalculoImposto(DanfeViewModel viewModel, Estilo estilo) :
                base(viewModel, estilo)
            {
                AdicionarLinhaCampos().ComCampo("SITUAÇÂO TRIBUTARIA", ViewModel.Vm_CTe.SubstituicaoTributaria, AlinhamentoHorizontal.Esquerda).
                    ComCampo("BASE DE CALCULO", Formatador.FormatarCasaDecimal(ViewModel.Vm_CTe.BC_Icms, 2), AlinhamentoHorizontal.Direita).
                       ComCampo("ALIQ. ICMS", Formatador.FormatarCasaDecimal(ViewModel.Vm_CTe.Aliq_Icms, 2), AlinhamentoHorizontal.Direita).
                    ComCampo("VALOR DO ICMS", Formatador.FormatarCasaDecimal(ViewModel.Vm_CTe.Valor_Icms, 2), AlinhamentoHorizontal.Direita).
                    ComCampo("% RED. BC.", Formatador.FormatarCasaDecimal(ViewModel.Vm_CTe.Reducao_BC_Icms, 2), AlinhamentoHorizontal.Direita).
                    ComCampo("ICMS ST", Formatador.FormatarCasaDecimal(ViewModel.Vm_CTe.ST_Icms, 2), AlinhamentoHorizontal.Direita)
                    .ComLarguras(0, 15, 5, 15, 5, 15);
            }
        }
        /// <summary>
        /// Modal section. Its header appends the modal name, and its switch mirrors the reader's
        /// Modal method. Codes 2 to 6 add no rows, and any other code adds the RNTRC row. IdModal
        /// must parse as an int, or FormatException is thrown.
        /// </summary>
        private class CTe_BlocoModal : BlocoBase
        {
            public override PosicaoBloco Posicao => PosicaoBloco.Base;
            public override string Cabecalho => "INFORMAÇÕES ESPECÍFICAS DO MODAL " + ViewModel.Vm_CTe.Modal;

            public CTe_BlocoModal(DanfeViewModel viewModel, Estilo estilo) : base(viewModel, estilo)
            {
                switch (int.Parse(viewModel.Vm_CTe.IdModal))
                {
                    case 2:
                        break;
                    case 3:
                        break;
                    case 4:
                        break;
                    case 5:
                        break;
                    case 6:
                        break;
                    default:
                        // An RNTRC field sits beside an unlabeled field holding a fixed statement,
                        // with widths 15 and 0.
                        AdicionarLinhaCampos().
                    ComCampo("RNTRC DA EMPRESA", ViewModel.Vm_CTe.RNTC, AlinhamentoHorizontal.Esquerda).
                    ComCampo(string.Empty, "ESTE CONHECIMENTO DE TRANSPORTE ATENDE À LEGISLAÇÃO DE TRANSPORTE RODOVIÁRIO EM VIGOR.", AlinhamentoHorizontal.Esquerda)
                    .ComLarguras(15, 0);
                        break;
                }
            }
        }
        /// <summary>
        /// Observations section. It holds one 6.75-high text element showing Observacoes in 7-point
        /// type, aligned top-left. The CT-e reader sets this text to empty.
        /// </summary>
        private class CTe_BlocoObservacoes : BlocoBase
        {
            public override PosicaoBloco Posicao => PosicaoBloco.Base;
            public override string Cabecalho => "Observações Gerais";

            public CTe_BlocoObservacoes(DanfeViewModel viewModel, Estilo estilo) : base(viewModel, estilo)
            {

                MainVerticalStack.Add(new Elementos.TextoSimples(Estilo, viewModel.Vm_CTe.Observacoes)
                {
                    Height = 6.75F,
                    AlinhamentoHorizontal = AlinhamentoHorizontal.Esquerda,
                    AlinhamentoVertical = AlinhamentoVertical.Topo,
                    TamanhoFonte = 7
                });
            }

            /// <summary>
            /// Adds nothing to the base drawing.
            /// </summary>
            public override void Draw(Gfx gfx, bool PossuiContorno, Document danfe)
            {
                base.Draw(gfx, PossuiContorno, danfe);
            }
        }
        /// <summary>
        /// Additional-data section. It holds two multiline fields, issuer use and fiscal reserve,
        /// with the latter 50 wide, followed by the footer from Utils.CreateRodape.
        /// </summary>
        private class CTe_BlocoDadosAdicionais : BlocoBase
        {
            /// <summary>
            /// The issuer-use field and its line are reset to this height whenever Width is
            /// assigned.
            /// </summary>
            public const float AlturaMinima = 15;
            /// <summary>
            /// Responsável por sempre forçar o tamanho mínimo.
            /// </summary>
            public override float Width
            {
                get => base.Width;
                set
                {
                    base.Width = value;
                    // The fields are assigned in the constructor body, after the base constructor
                    // has run, and the null check skips resizing for any Width set before then.
                    // Each later assignment resizes and repositions the line, then restores both
                    // heights to AlturaMinima.
                    if (_cInfComplementares != null && _Linha != null)
                    {
                        _Linha.Width = value;
                        _Linha.Posicionar();
                        _cInfComplementares.Height = AlturaMinima;
                        _Linha.Height = _cInfComplementares.Height;
                    }
                }
            }
            private CampoMultilinha _cInfComplementares;
            private FlexibleLine _Linha;
            private Campo _cReservadoFisco;
            public override PosicaoBloco Posicao => PosicaoBloco.Base;
            public override bool VisivelSomentePrimeiraPagina => false;
            public override string Cabecalho => "Dados adicionais";

            public CTe_BlocoDadosAdicionais(DanfeViewModel viewModel, Estilo estilo) : base(viewModel, estilo)
            {
                _cInfComplementares = new CampoMultilinha("Uso Exclusivo do Emissor do CT-e", viewModel.Vm_CTe.UsoExclusivoEmissor, Estilo, AlinhamentoHorizontal.Esquerda)
                {
                    Height = AlturaMinima
                };
                _cReservadoFisco = new CampoMultilinha("Reservado ao Fisco", viewModel.Vm_CTe.ReservadoAoFisco, Estilo, AlinhamentoHorizontal.Esquerda);
                _Linha = new FlexibleLine()
                {
                    Height = _cInfComplementares.Height
                }.ComElemento(_cInfComplementares).ComElemento(_cReservadoFisco).ComLarguras(0, 50);
                MainVerticalStack.Add(_Linha);
                // The footer is sized from BoundingBox as it stands during construction, before
                // any later Width assignment.
                MainVerticalStack.Add(Utils.CreateRodape(BoundingBox.InflatedRetangle(0.75F), Estilo.CriarFonteNegrito(6)));
            }

            public override void Draw(Gfx gfx, bool PossuiContorno, Document danfe)
            {
                base.Draw(gfx, PossuiContorno, danfe);
            }
        }
        /// <summary>
        /// Header block for the events pages. Its constructor only creates the emitter element, and
        /// nothing is added to MainVerticalStack.
        /// </summary>
        private class CTe_BlocoEventos : BlocoBase
        {
            public const float LarguraCampoChaveNFe = 93;
            public const float AlturaLinha1 = 30;
            private CTe_NumeroNfEventos ifdNfe;
            private CTe_IdentificacaoEventos idEvento;
            public override PosicaoBloco Posicao => PosicaoBloco.Topo;

            public override bool VisivelSomentePrimeiraPagina => false;

            /// <summary>
            /// Retângulo onde se encontra o número da folha.
            /// </summary>
            public override RectangleF? RetanguloNumeroFolhas => ifdNfe.RetanguloNumeroFolhas;

            public CTe_BlocoEventos(DanfeViewModel viewModel, Estilo estilo) :
                base(viewModel, estilo)
            {
                idEvento = new CTe_IdentificacaoEventos(Estilo, ViewModel);
            }

            #region Classes aninhadas

            internal class CTe_IdentificacaoEventos : ElementoBase
            {
                /// <summary>
                /// Numero do Documento da cte.
                /// </summary>
                public DanfeViewModel ViewModel { get; private set; }

                /// <summary>
                /// Cria um novo bloco CTe identificacao emitente.
                /// </summary>
                /// <param name="estilo">O estilo do elemento.</param>
                public CTe_IdentificacaoEventos(Estilo estilo, DanfeViewModel viewModel) : base(estilo)
                {
                    ViewModel = viewModel;
                }

                /// <summary>
                /// Without a logo, prints a small IDENTIFICAÇÃO DO EMITENTE caption and moves the
                /// text below it. With a logo, draws a square as wide as the area is tall and
                /// shifts the text right. Unlike the DACTE emitter box, names are not wrapped here,
                /// and the stack is centered vertically.
                /// </summary>
                public override void Draw(Gfx gfx, bool PossuiContorno, Document danfe)
                {
                    base.Draw(gfx, PossuiContorno, danfe);

                    RectangleF retanguloTextos = BoundingBox.InflatedRetangle(0.75F);
                    Fonte fontEmpresarial = Estilo.CriarFonteNegrito(12);
                    Fonte fontNome = Estilo.CriarFonteNegrito(8);
                    Fonte fontEndereco = Estilo.CriarFonteRegular(8);
                    if (ViewModel.LogoMarca == null)
                    {
                        Fonte fontSemLogo = Estilo.CriarFonteRegular(6);
                        gfx.DrawString("IDENTIFICAÇÃO DO EMITENTE", retanguloTextos, fontSemLogo, AlinhamentoHorizontal.Centro, AlinhamentoVertical.Topo);
                        retanguloTextos = retanguloTextos.CutTop(fontSemLogo.AlturaLinha);
                    }
                    else
                    {
                        RectangleF logoRectangle = new RectangleF(retanguloTextos.X, retanguloTextos.Y, retanguloTextos.Height, retanguloTextos.Height);
                        retanguloTextos = retanguloTextos.CutLeft(retanguloTextos.Height);
                        gfx.ShowXObject(ViewModel.LogoMarca, logoRectangle);
                    }
                    TextStack stack = new TextStack(retanguloTextos)
                    { LineHeightScale = 1 }.
                    AddLine(ViewModel.Vm_CTe.Emitente.NomeFantasia, fontEmpresarial).
                    AddLine(Formatador.ToUpperFirstLetter(ViewModel.Vm_CTe.Emitente.RazaoSocial), fontNome).
                    AddLine(ViewModel.Vm_CTe.Emitente.EnderecoLinha1.Trim(), fontEndereco).AddLine(ViewModel.Vm_CTe.Emitente.EnderecoLinha2.Trim(), fontEndereco).AddLine(ViewModel.Vm_CTe.Emitente.EnderecoLinha3.Trim(), fontEndereco);
                    stack.AlinhamentoHorizontal = AlinhamentoHorizontal.Centro;
                    stack.AlinhamentoVertical = AlinhamentoVertical.Centro;
                    stack.Draw(gfx, PossuiContorno, danfe);
                }
            }

            internal class CTe_NumeroNfEventos : ElementoBase
            {
                /// <summary>
				/// Obtém o retângulo onde se encontra o número da folha.
				/// </summary>
				public RectangleF RetanguloNumeroFolhas { get; private set; }

                /// <summary>
                /// Numero do Documento da cte.
                /// </summary>
                public DanfeViewModel ViewModel { get; private set; }

                /// <summary>
                /// Cria um novo bloco CTe identificacao emitente.
                /// </summary>
                /// <param name="estilo">O estilo do elemento.</param>
                public CTe_NumeroNfEventos(Estilo estilo, DanfeViewModel viewModel) : base(estilo)
                {
                    ViewModel = viewModel;
                }

                /// <summary>
                /// Draws the title and two subtitle lines at the top, and the number and series in
                /// the page-number font near the bottom. It then sets RetanguloNumeroFolhas as a
                /// one-line strip at the very bottom of the inset rectangle.
                /// </summary>
                public override void Draw(Gfx gfx, bool PossuiContorno, Document danfe)
                {
                    base.Draw(gfx, PossuiContorno, danfe);

                    float margemVerticalSuperiorDACTE = 2.5F;
                    RectangleF retanguloNumeroDades = BoundingBox.InflatedRetangle(1F, 0.5F, margemVerticalSuperiorDACTE);
                    RectangleF textRectangle = retanguloNumeroDades;
                    Fonte fontNegrito = Estilo.CriarFonteNegrito(12);
                    float fontHeight = fontNegrito.AlturaLinha;
                    gfx.DrawString("Eventos DF-e", textRectangle, fontNegrito, AlinhamentoHorizontal.Centro, AlinhamentoVertical.Topo);
                    textRectangle = textRectangle.CutTop(fontHeight + 0.5F);
                    var fonte = Estilo.CriarFonteRegular(8);
                    float altura = fonte.AlturaLinha;
                    new TextStack(textRectangle)
                    { AlinhamentoVertical = AlinhamentoVertical.Topo }.
                    AddLine("Eventos de Documento", fonte)
                    .AddLine("Fiscal Eletrônico", fonte)
                    .Draw(gfx, PossuiContorno, danfe);
                    var FonteNum = Estilo.FonteNumeroFolhas;
                    float AlturaLinhaFonteNum = Estilo.FonteNumeroFolhas.AlturaLinha;
                    // The strip holds two number-font lines at 1.25 scale plus one 8-point line.
                    // With line heights 4 and 3.5, it is 2 * 4 * 1.25 + 3.5 = 13.5 tall and starts
                    // 13.5 above the inset bottom.
                    textRectangle.Height = (2 * AlturaLinhaFonteNum * 1.25F) + altura;
                    textRectangle.Y = retanguloNumeroDades.Bottom - textRectangle.Height;
                    new TextStack(textRectangle)
                    { AlinhamentoVertical = AlinhamentoVertical.Topo, AlinhamentoHorizontal = AlinhamentoHorizontal.Centro }
                    .AddLine("Nº.: " + ViewModel.Vm_CTe.Numero.ToString("000\\.000\\.000"), FonteNum)
                    .AddLine($"Série: {ViewModel.Vm_CTe.Serie}", FonteNum)
                    .Draw(gfx, PossuiContorno, danfe);
                    // Retângulo dos números de folha.
                    RetanguloNumeroFolhas = new RectangleF(
                        retanguloNumeroDades.Left,
                        retanguloNumeroDades.Bottom - Estilo.FonteNumeroFolhas.AlturaLinha,
                        retanguloNumeroDades.Width,
                        Estilo.FonteNumeroFolhas.AlturaLinha
                        );
                }
            }
            #endregion
        }
        /// <summary>
        /// Shows the header CONDIÇÕES DE USO only when some event has TipoEvento 110110, and an
        /// empty header otherwise. It adds no content of its own.
        /// </summary>
        private class CTe_BlocoDadosAdicionaisEventos : BlocoBase
        {
            public const float AlturaMinima = 25;
            public const float InfComplementaresLarguraPorcentagem = 75F;
            /// <summary>
            /// Evaluated on every read, so Vm_CTe.Eventos must not be null whenever the header is
            /// asked for.
            /// </summary>
            private bool IsPossueCartaCorrecao => ViewModel.Vm_CTe.Eventos.Any(a => a.TipoEvento == 110110);
            public override PosicaoBloco Posicao => PosicaoBloco.Base;
            public override bool VisivelSomentePrimeiraPagina => false;
            public override string Cabecalho => IsPossueCartaCorrecao ? "CONDIÇÕES DE USO" : string.Empty;

            public CTe_BlocoDadosAdicionaisEventos(DanfeViewModel viewModel, Estilo estilo) : base(viewModel, estilo)
            {
                bool IsPossuiCartaCorrecao = IsPossueCartaCorrecao;
            }

            public override void Draw(Gfx gfx, bool PossuiContorno, Document danfe)
            {
                base.Draw(gfx, PossuiContorno, danfe);
            }
        }
        /// <summary>
        /// Five-column events table under a DADOS DOS EVENTOS header. Rows are added once in the
        /// constructor, and Tabela's current row shows when all events have been drawn.
        /// </summary>
        private class CTe_BlocoTabelaEventos : ElementoBase
        {
            /// <summary>
            /// O bloco que contém o cabeçalho.
            /// </summary>
            public CabecalhoBloco CabecalhoBloco { get; private set; }

            /// <summary>
            /// A tabela.
            /// </summary>
            public Tabela Tabela { get; private set; }

            /// <summary>
            /// A mensagem formatada.
            /// </summary>
            public DanfeViewModel ViewModel { get; private set; }

            /// <summary>
            /// Retângulo ocupado após ser desenhado.
            /// </summary>
            public RectangleF RetanguloTabela => BoundingBox.CutTop(CabecalhoBloco.Height);

            /// <summary>
            /// Obtém um valor indicando se o bloco terminou de ser desenhado.
            /// </summary>
            public override bool CompletamenteDesenhada => Tabela.LinhaAtual == ViewModel.Vm_CTe.Eventos.Count;

            public CTe_BlocoTabelaEventos(DanfeViewModel viewModel, Estilo estilo) : base(estilo)
            {
                // Throws ArgumentNullException for a null view model before anything else reads
                // it.
                ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
                Tabela = new Tabela(Utils.OrientacaoA4.Contains(ViewModel.Orientacao), Estilo);
                this.CabecalhoBloco = new CabecalhoBloco(Estilo, "DADOS DOS EVENTOS", AlinhamentoHorizontal.Esquerda);
                // Fixed widths of 3.9, 8.1, 5.6 and 10, with the description column given 0.
                // AjustarLarguraColunas is called once every column is defined.
                Tabela.ComColuna(3.9f, AlinhamentoHorizontal.Centro, 0, false, "SEQ").
                    ComColuna(8.1f, AlinhamentoHorizontal.Esquerda, 0, false, "TIPO").
                    ComColuna(5.6f, AlinhamentoHorizontal.Centro, 0, false, "DT REGISTRO").
                    ComColuna(10f, AlinhamentoHorizontal.Esquerda, 0, false, "PROTOCOLO").
                    ComColuna(0, AlinhamentoHorizontal.Esquerda, 0, false, "DESCRIÇÃO");
                Tabela.AjustarLarguraColunas();
                foreach (EventosViewModel child in ViewModel.Vm_CTe.Eventos)
                {
                    // Cells follow the column order. DataHoraEnvio.Value throws
                    // InvalidOperationException when the date is null, and a missing protocol
                    // prints Não Homologado.
                    Tabela.AdicionarLinha(new List<string>
                    {
                        child.SequenciaEvento.ToString(),
                        child.Descricao,
                        child.DataHoraEnvio.Value.ToString("dd/MM/yyyy"),
                        string.IsNullOrEmpty(child.Protocolo) ? "Não Homologado" : child.Protocolo,
                        child.Correcao
                    });
                }
            }

            /// <summary>
            /// Places the table in RetanguloTabela, which is the bounding box minus the header
            /// height, then draws the header across the top strip at full width. Both are drawn
            /// with outline true, whatever PossuiContorno holds.
            /// </summary>
            public override void Draw(Gfx gfx, bool PossuiContorno, Document danfe)
            {
                base.Draw(gfx, PossuiContorno, danfe);

                Tabela.SetPosition(RetanguloTabela.Location);
                Tabela.SetSize(RetanguloTabela.Size);
                Tabela.Draw(gfx, true, danfe);
                CabecalhoBloco.SetPosition(X, Y);
                CabecalhoBloco.Width = Width;
                CabecalhoBloco.Draw(gfx, true, danfe);
            }
        }

        /// <summary>
        /// Three-column DOCUMENTOS ORIGINÁRIOS table, filled from Vm_CTe.Documentos in the order
        /// the reader appended them.
        /// </summary>
        private class CTe_BlocoTabelaDocumentos : ElementoBase
        {
            /// <summary>
            /// A tabela.
            /// </summary>
            public override Tabela Tabela { get; set; }

            /// <summary>
            /// O bloco que contém o cabeçalho.
            /// </summary>
            public CabecalhoBloco CabecalhoBloco { get; private set; }

            /// <summary>
            /// A mensagem formatada.
            /// </summary>
            public DanfeViewModel ViewModel { get; private set; }

            /// <summary>
            /// Retângulo ocupado após ser desenhado.
            /// </summary>
            public RectangleF RetanguloTabela => BoundingBox.CutTop(CabecalhoBloco.Height);

            /// <summary>
            /// Obtém um valor indicando se o bloco terminou de ser desenhado.
            /// </summary>
            public override bool CompletamenteDesenhada => Tabela.LinhaAtual == ViewModel.Vm_CTe.Documentos.Count;

            public CTe_BlocoTabelaDocumentos(DanfeViewModel viewModel, Estilo estilo) : base(estilo)
            {
                ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
                Tabela = new Tabela(Utils.OrientacaoA4.Contains(ViewModel.Orientacao), Estilo);
                this.CabecalhoBloco = new CabecalhoBloco(Estilo, "DOCUMENTOS ORIGINÁRIOS", AlinhamentoHorizontal.Esquerda);
                // The type column takes width 0, and the issuer and series/number columns take 15
                // each.
                Tabela.ComColuna(0, AlinhamentoHorizontal.Esquerda, 0, false, "TIPO DOCUMENTO").
                    ComColuna(15, AlinhamentoHorizontal.Centro, 0, false, "CNPJ/CPF EMIT.").
                    ComColuna(15, AlinhamentoHorizontal.Centro, 0, false, "SÉRIE/NRO DOC.");
                Tabela.AjustarLarguraColunas();
                foreach (DocumentoViewModel child in ViewModel.Vm_CTe.Documentos)
                {
                    Tabela.AdicionarLinha(new List<string>
                    {
                       child.TipoDocumento,
                        child.CpfCnpj,
                        child.SerieNumeroDoc
                    });
                }
            }

            /// <summary>
            /// Uses the same placement as the events table. Here, though, the outline flag passed
            /// to both table and header is whether the orientation is in Utils.OrientacaoA4.
            /// </summary>
            public override void Draw(Gfx gfx, bool PossuiContorno, Document danfe)
            {
                base.Draw(gfx, PossuiContorno, danfe);
                Tabela.SetPosition(RetanguloTabela.Location);
                Tabela.SetSize(RetanguloTabela.Size);
                Tabela.Draw(gfx, Utils.OrientacaoA4.Contains(ViewModel.Orientacao), danfe);
                CabecalhoBloco.SetPosition(X, Y);
                CabecalhoBloco.Width = Width;
                CabecalhoBloco.Draw(gfx, Utils.OrientacaoA4.Contains(ViewModel.Orientacao), danfe);
            }
        }
        #endregion
    }
}
