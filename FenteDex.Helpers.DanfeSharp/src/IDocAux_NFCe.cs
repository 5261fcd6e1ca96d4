/*
 * Turns an authorized NFC-e (model 65) XML into a DanfeViewModel and lays out a receipt-style
 * DANFCE from it. ReadXml deserializes the nfeProc envelope and hands it to the nested
 * NFCe_ReadXml, which fills viewModel.Vm_NFCe section by section: identification, issuer,
 * recipient, items, payments, totals, events and promotional message. Bloco_Todos and
 * Bloco_Produtos then build the page blocks from that model, and each block adds its fields to
 * MainVerticalStack in its constructor, so the model must be complete before any block is created.
 * BaseDoc supplies the default style for every block, and the static encerrante flag decides
 * whether the product table gets two extra columns.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using org.pdfclown.documents;

using FenteDex.BaseModels.Leiautes.DFe;
using FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Blocos;
using FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Modelo;
using FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Graphics;
using FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Elementos;
using System;
using System.Text;
using FenteDex.Library.Extensions;

namespace FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar
{
    /// <summary>
    /// Implements IDocAux for the consumer receipt layout: it lists the supported orientations and
    /// XML statuses, reads the XML into a view model and returns the blocks to draw. There is no
    /// stub block, and events are not drawn as a separate block.
    /// </summary>
    public class IDocAux_NFCe : IDocAux
    {
        /// <summary>
        /// One document base per instance, built by the first read of BaseDoc. EstiloModify reads
        /// it through the view model's DocAuxiliar.
        /// </summary>
        private BaseDocAux _BaseDoc;

        /// <summary>
        /// Static, so it is shared by every instance; the most recently constructed IDocAux_NFCe
        /// decides whether NFCe_BlocoTabelaProdutosServicos adds the initial and final meter
        /// columns for all later tables.
        /// </summary>
        private static bool _IsShowEncerrante;

        #region Constructor

        /// <summary>
        /// Sets the shared static flag, so creating another instance with a different value changes
        /// the product table of any block built afterwards, whichever instance built it.
        /// </summary>
        public IDocAux_NFCe(bool IsShowEncerrante)
        {
            _IsShowEncerrante = IsShowEncerrante;
        }

        #endregion

        #region Metodos Anotacoes Auxiliares Documentos

        /// <summary>
        /// A new list is returned on each read; Bloco_Todos checks the view model's orientation
        /// against it, and any orientation outside these two makes Bloco_Todos throw.
        /// </summary>
        public List<Orientacao> OrientacaosDisponiveis => new List<Orientacao>() { Orientacao.Continuo_80mm, Orientacao.Continuo_80mmEmA4, }; 

        /// <summary>
        /// Only the authorization status is offered; ReadXml expects an nfeProc envelope and not a
        /// bare event or cancellation XML.
        /// </summary>
        public List<StatusXML> XmlsDisponiveis => new List<StatusXML>() { StatusXML.Autorizacao, };

        /// <summary>
        /// Created lazily on first read and kept for this instance.
        /// </summary>
        public BaseDocAux BaseDoc
        {
            get
            {
                if (_BaseDoc == null)
                {
                    // The true argument is passed straight to BaseDocAux; every block built by
                    // this instance then takes BaseDoc.EstiloPadrao from this single object.
                    _BaseDoc = new BaseDocAux(true);
                }

                return _BaseDoc;
            }
        }

        /// <summary>
        /// False here, matching Bloco_Eventos below, which throws instead of building a block.
        /// </summary>
        public bool IsExist_Evento => false;

        /// <summary>
        /// Returns the fixed blocks in drawing order: identification, totals and payments,
        /// recipient and access key, then additional data with the QR code. All four report
        /// PosicaoBloco.Topo. The product table is not in this list and comes from Bloco_Produtos.
        /// </summary>
        public List<BlocoBase> Bloco_Todos(DanfeViewModel viewModel)
        {
            // Guard against orientations this layout cannot draw, for example an A4 portrait
            // request; only the two continuous 80 mm options pass.
            if (OrientacaosDisponiveis.Contains(viewModel.Orientacao))
            {
                return new List<BlocoBase> 
                {
                    Utils.AdicionarBloco<NFCe_BlocoIdentificacao>(viewModel, BaseDoc.EstiloPadrao),
                    Utils.AdicionarBloco<NFCe_BlocoCalculoImposto>(viewModel, BaseDoc.EstiloPadrao),
                    Utils.AdicionarBloco<NFCe_BlocoDestinatarioRemetente>(viewModel, BaseDoc.EstiloPadrao),
                    Utils.AdicionarBloco<NFCe_BlocoDadosAdicionais>(viewModel, BaseDoc.EstiloPadrao),
                };
            }
            else
            {
                // Thrown before any block is created, so no partial layout is returned for an
                // unsupported orientation.
                throw new InvalidOperationException(@"Orientação de Documento Auxiliar não existente para essa modalidade NFCe!");
            }
        }

        public BlocoBase Bloco_Canhoto(DanfeViewModel viewModel)
        {
            // The consumer receipt has no stub, so callers get null here and must handle a missing
            // stub.
            return null;
        }

        public ElementoBase Bloco_Produtos(DanfeViewModel viewModel)
        {
            // Built on every call from the view model's current product list, so items added to
            // Vm_NFCe.Produtos after this call are not in the returned table.
            return new NFCe_BlocoTabelaProdutosServicos(viewModel, BaseDoc.EstiloPadrao);
        }

        public ElementoBase Bloco_Eventos(DanfeViewModel viewModel)
        {
            // Events are read into Vm_NFCe.Eventos by StatusNFe_DFe_From but never drawn as a
            // separate block in this layout.
            throw new NotSupportedException();
        }

        public DanfeViewModel ReadXml(string xml)
        {
            // The whole processed envelope (NFe plus protocols and events) is deserialized; a
            // string that is not an nfeProc fails here before any mapping starts.
            var proc = Utils.UnSerializer<nfeProc>(xml);
            var Read = new NFCe_ReadXml();
            // A fresh reader per call holds no state between documents, so each ReadXml result is
            // independent.
            return Read.ReadXml(proc);
        }

        #endregion

        #region =: Classe NFCe_ReadXml :=

        /// <summary>
        /// Maps the deserialized nfeProc onto DanfeViewModel. ReadXml is the only entry point and
        /// calls the *_DFe_From helpers in a fixed order that later helpers rely on:
        /// CalculoImposto_DFe_From reads Emitente.IM, so Emitente_DFe_From must run first.
        /// </summary>
        private class NFCe_ReadXml
        {
            /// <summary>
            /// Builds a new view model from one nfeProc. Numeric XML fields are read with int.Parse
            /// or DateTime.Parse, so a malformed or missing required value throws instead of
            /// producing a partial model.
            /// </summary>
            public DanfeViewModel ReadXml(nfeProc Documento)
            {
                var viewModel = new DanfeViewModel();
                var infNfe = Documento.NFe.infNFe;
                // Only the first protocol is considered, and the "as" cast yields null when it is
                // not a protNFe; later steps treat that null as "no authorization data".
                var protNFe = Documento.Protocolo.FirstOrDefault() as protNFe;

                // Rejects anything but model 65; an NF-e with mod "55" stops here with
                // NotSupportedException.
                if (infNfe.ide.mod != "65")
                {
                    throw new NotSupportedException(@"Modelo difere de 65 (NFCe) para este documento.");
                }

                // Visao geral do DVM
                viewModel.TipoAmbiente = int.Parse(infNfe.ide.tpAmb);
                viewModel.TipoNF = int.Parse(infNfe.ide.tpNF);
                viewModel.VersionXml = infNfe.versao;
                viewModel.Sistema = infNfe.ide.verProc;
                // Default portal address for the access-key lookup line; it stays only when
                // infNFeSupl is missing or carries no urlChave.
                viewModel.Vm_NFCe.UrlConsultaChaveAcesso = @"www.nfe.fazenda.gov.br/portal";

                if (!string.IsNullOrEmpty(Documento.NFe.infNFeSupl?.urlChave))
                {
                    // The document's own urlChave replaces the default, so the printed lookup
                    // address follows the issuing state's value.
                    viewModel.Vm_NFCe.UrlConsultaChaveAcesso = Documento.NFe.infNFeSupl?.urlChave;
                }

                if (!string.IsNullOrEmpty(Documento.NFe.infNFeSupl?.qrCode))
                {
                    // UrlConsultaQrCode stays unset when qrCode is absent; the QR element at the
                    // bottom of the additional-data block then draws nothing.
                    viewModel.Vm_NFCe.UrlConsultaQrCode = Documento.NFe.infNFeSupl?.qrCode;
                }

                if (protNFe != null)
                {
                    // Receipt time from the protocol; it is formatted later into
                    // ProtocoloAutorizacao, so it must be set before the branch at the end of this
                    // method.
                    viewModel.Vm_NFCe.DataHoraRecto = DateTime.Parse(protNFe.infProt.dhRecbto);
                }

                // Order matters: Emitente_DFe_From fills Emitente before CalculoImposto_DFe_From
                // copies Emitente.IM into the ISSQN section, and ExtrairDatas_DFe_From runs after
                // identification so its dates are the last written.
                Identificacao_DFe_From(viewModel.Vm_NFCe, Documento, protNFe);
                Emitente_DFe_From(viewModel.Vm_NFCe, infNfe.emit);
                Destinatario_DFe_From(viewModel.Vm_NFCe, infNfe.dest);
                Compra_DFe_From(viewModel.Vm_NFCe, infNfe.compra);
                Produto_DFe_From(viewModel.Vm_NFCe, infNfe.det);
                Pagamentos_DFe_From(viewModel.Vm_NFCe, infNfe.pag);
                Duplicatas_DFe_From(viewModel.Vm_NFCe, infNfe.cobr);
                CalculoImposto_DFe_From(viewModel.Vm_NFCe, infNfe.total);
                Transportadora_DFe_From(viewModel.Vm_NFCe, infNfe.transp);
                InformaçõesAdicionais_DFe_From(viewModel.Vm_NFCe, infNfe.infAdic);
                ExtrairDatas_DFe_From(viewModel.Vm_NFCe, infNfe);
                // Receives the whole view model, not Vm_NFCe, because it sets the top-level
                // IsDenegada and IsCancelada flags as well as the event list.
                StatusNFe_DFe_From(viewModel, Documento);

                // Without a protocol, or with one lacking infProt, only a console message is
                // written: ProtocoloAutorizacao stays unset and no promotional message is read.
                if (protNFe == null)
                {
                    Console.Write($"Nada Faz!!!");
                }
                else if (protNFe.infProt == null)
                {
                    Console.Write($"Nada Faz!!!");
                }
                else
                {
                    // Produces text such as "135200000000001 - " followed by the receipt date and
                    // time as FormatarDataHora renders it, shown at the foot of the receipt.
                    viewModel.Vm_NFCe.ProtocoloAutorizacao  = string.Format(Formatador.Cultura, "{0} - {1}", protNFe.infProt.nProt, Formatador.FormatarDataHora(viewModel.Vm_NFCe.DataHoraRecto));
                    // Runs only on this branch, where protNFe and its infProt are known to be
                    // non-null, which StatusProgramaPremiacao_DFe_From relies on when it reads
                    // cStat.
                    StatusProgramaPremiacao_DFe_From(viewModel.Vm_NFCe, Documento);
                }

                return viewModel;
            }

            /// <summary>
            /// Fills number, series, type of emission, access key, protocol status, the list of
            /// referenced documents and contingency data from ide and the first protocol.
            /// </summary>
            private void Identificacao_DFe_From(vm_NFCe model, nfeProc proc, protNFe protNFe)
            {
                model.TipoEmissao = (FormaEmissao)int.Parse(proc.NFe.infNFe.ide.tpEmis);
                model.NfNumero = int.Parse(proc.NFe.infNFe.ide.nNF);
                model.NfSerie = int.Parse(proc.NFe.infNFe.ide.serie);
                model.NaturezaOperacao = proc.NFe.infNFe.ide.natOp;
                // The infNFe Id attribute is "NFe" followed by the 44-digit key; dropping the
                // first three characters leaves only the digits printed under "CHAVE DE ACESSO".
                model.ChaveAcesso = proc.NFe.infNFe.Id.Substring(3);

                if (protNFe != null)
                {
                    // Status code and reason come from the first protocol only; without one both
                    // stay at their defaults.
                    model.CodigoStatusReposta = int.Parse(protNFe.infProt.cStat);
                    model.DescricaoStatusReposta = protNFe.infProt.xMotivo;
                }

                // One builder per kind of referenced document, so each kind becomes a single
                // comma-separated line in NotasFiscaisReferenciadas.
                var sbNfe = new StringBuilder();
                var sbNfce = new StringBuilder();
                var sbCte = new StringBuilder();
                var sbCf = new StringBuilder();
                var sbEcf = new StringBuilder();
                var sbNfp = new StringBuilder();
                var sbNf = new StringBuilder();

                // Each NFref element takes exactly one branch: an electronic key is grouped by the
                // model inside the key, otherwise ECF, producer and model 1/1A references are
                // grouped by their own numbers.
                foreach (NFref nfref in proc.NFe.infNFe.ide.NFref.ToList())
                {
                    if (!string.IsNullOrEmpty(nfref.refNFe))
                    {
                        // In the 44-digit access key, positions 20–21 hold the model and positions
                        // 25–33 the 9-digit number; for a key whose model digits are "55" and
                        // number digits "000001234", "000001234" is appended to the NF-e line.
                        // Keys with any other model are skipped.
                        var mod = nfref.refNFe.Substring(20, 2);
                        var nfId = nfref.refNFe.Substring(25, 9);

                        if (mod == "55")
                        {
                            // The separator is added only when the builder already holds text, so
                            // two NF-e keys give "000001234, 000005678" with no leading comma.
                            sbNfe.Append((string.IsNullOrEmpty(sbNfe.ToString()) ? string.Empty : @", ") + nfId);
                        }
                        else if (mod == "57")
                        {
                            sbCte.Append((string.IsNullOrEmpty(sbCte.ToString()) ? string.Empty : @", ") + nfId);
                        }
                        else if (mod == "59")
                        {
                            sbCf.Append((string.IsNullOrEmpty(sbCf.ToString()) ? string.Empty : @", ") + nfId);
                        }
                        else if (mod == "65")
                        {
                            sbNfce.Append((string.IsNullOrEmpty(sbNfce.ToString()) ? string.Empty : @", ") + nfId);
                        }
                    }
                    else if (nfref.refECF != null)
                    {
                        // For ECF references the printed value is the COO counter (nCOO), not an
                        // invoice number.
                        sbEcf.Append((string.IsNullOrEmpty(sbEcf.ToString()) ? string.Empty : @", ") + nfref.refECF.nCOO);
                    }
                    else if (nfref.refNFP != null)
                    {
                        sbNfp.Append((string.IsNullOrEmpty(sbNfp.ToString()) ? string.Empty : @", ") + nfref.refNFP.nNF);
                    }
                    else if (nfref.refNF != null)
                    {
                        sbNf.Append((string.IsNullOrEmpty(sbNf.ToString()) ? string.Empty : @", ") + nfref.refNF.nNF);
                    }
                }

                if (!string.IsNullOrEmpty(sbNfe.ToString()))
                {
                    // Lines are added in a fixed order (NF-e, CT-e, CF-e, NFC-e, ECF, producer NF,
                    // NF A1), and a kind with no references adds no line.
                    model.NotasFiscaisReferenciadas.Add(string.Format(@"Ref NF-e.: {0}", sbNfe));
                }

                if (!string.IsNullOrEmpty(sbCte.ToString()))
                {
                    model.NotasFiscaisReferenciadas.Add(string.Format(@"Ref CT-e.: {0}", sbCte));
                }

                if (!string.IsNullOrEmpty(sbCf.ToString()))
                {
                    model.NotasFiscaisReferenciadas.Add(string.Format(@"Ref CF-e.: {0}", sbCf));
                }

                if (!string.IsNullOrEmpty(sbNfce.ToString()))
                {
                    model.NotasFiscaisReferenciadas.Add(string.Format(@"Ref NFC-e.: {0}", sbNfce));
                }

                if (!string.IsNullOrEmpty(sbEcf.ToString()))
                {
                    model.NotasFiscaisReferenciadas.Add(string.Format(@"Ref ECF: {0}", sbEcf));
                }

                if (!string.IsNullOrEmpty(sbNfp.ToString()))
                {
                    model.NotasFiscaisReferenciadas.Add(string.Format(@"Ref NF Prod.: {0}", sbNfp));
                }

                if (!string.IsNullOrEmpty(sbNf.ToString()))
                {
                    model.NotasFiscaisReferenciadas.Add(string.Format(@"Ref NF A1: {0}", sbNf));
                }

                // Contingency date and justification are read only for the two SVC contingency
                // modes; for any other tpEmis both stay unset even if present in the XML.
                if (model.TipoEmissao == FormaEmissao.ContingenciaSVCAN || model.TipoEmissao == FormaEmissao.ContingenciaSVCRS)
                {
                    if (proc.NFe.infNFe.ide.dhCont != null)
                    {
                        // dhCont is parsed only when present; xJust is copied as is and may be
                        // null.
                        model.ContingenciaDataHora = DateTime.Parse(proc.NFe.infNFe.ide.dhCont);
                    }

                    model.ContingenciaJustificativa = proc.NFe.infNFe.ide.xJust;
                }
            }

            /// <summary>
            /// Copies issuer identity and, when present, address into a new EmpresaViewModel; the
            /// document is preferred as CNPJ and falls back to CPF.
            /// </summary>
            private void Emitente_DFe_From(vm_NFCe model, emit emitente)
            {
                model.Emitente = new EmpresaViewModel
                {
                    RazaoSocial = emitente.xNome,
                    CnpjCpf     = !string.IsNullOrWhiteSpace(emitente.CNPJ) ? emitente.CNPJ : emitente.CPF,
                    Ie          = emitente.IE,
                    IeSt        = emitente.IEST,
                    IM          = emitente.IM,
                    CRT         = emitente.CRT,
                    NomeFantasia = emitente.xFant
                };

                var enderEmit = emitente.enderEmit;

                // Without enderEmit the issuer keeps only identity fields, and the address lines
                // drawn in the header come from whatever EmpresaViewModel yields for empty fields.
                if(enderEmit != null)
                {
                    model.Emitente.EnderecoLogadrouro   = enderEmit.xLgr;
                    model.Emitente.EnderecoNumero       = enderEmit.nro;
                    model.Emitente.EnderecoBairro       = enderEmit.xBairro;
                    model.Emitente.Municipio            = enderEmit.xMun;
                    model.Emitente.EnderecoUf           = enderEmit.UF;
                    model.Emitente.EnderecoCep          = enderEmit.CEP;
                    model.Emitente.Telefone             = enderEmit.fone;
                }
            }

            /// <summary>
            /// Leaves model.Destinatario untouched when the XML has no dest element, as is usual
            /// for an anonymous consumer sale.
            /// </summary>
            private void Destinatario_DFe_From(vm_NFCe model, dest destinatario)
            {
                if (destinatario != null)
                {
                    model.Destinatario     = new EmpresaViewModel
                    {
                        RazaoSocial     = destinatario.xNome,
                        CnpjCpf         = !string.IsNullOrWhiteSpace(destinatario.CNPJ) ? destinatario.CNPJ : destinatario.CPF,
                        Ie              = destinatario.IE,
                        Email           = destinatario.email
                    };

                    var enderDest = destinatario.enderDest;

                    if(enderDest != null)
                    {
                        model.Destinatario.EnderecoLogadrouro       = enderDest.xLgr;
                        model.Destinatario.EnderecoNumero           = enderDest.nro;
                        model.Destinatario.EnderecoBairro           = enderDest.xBairro;
                        model.Destinatario.Municipio                = enderDest.xMun;
                        model.Destinatario.EnderecoUf               = enderDest.UF;
                        model.Destinatario.EnderecoCep              = enderDest.CEP;
                        model.Destinatario.Telefone                 = enderDest.fone;
                    }
                }
            }

            /// <summary>
            /// Contract, commitment note and order number are copied only when a compra element
            /// exists.
            /// </summary>
            private void Compra_DFe_From(vm_NFCe model, compra compra)
            {
                if (compra != null)
                {
                    model.Contrato = compra.xCont;
                    model.NotaEmpenho = compra.xNEmp;
                    model.Pedido = compra.xPed;
                }
            }

            /// <summary>
            /// Converts each det into a ProdutoViewModel and appends it to model.Produtos in XML
            /// order, which is the row order of the product table and the item count in the totals
            /// block.
            /// </summary>
            private void Produto_DFe_From(vm_NFCe model, List<det> produtos)
            {
                foreach (det iproduto in produtos)
                {
                    var produto = new ProdutoViewModel 
                    {
                        CodigoItem  = int.Parse(iproduto.nItem),
                        Codigo      = iproduto.prod.cProd,
                        Descricao   = iproduto.prod.xProd,
                        Cest        = iproduto.prod.CEST,
                        Ncm         = iproduto.prod.NCM,
                        Cfop        = int.Parse(iproduto.prod.CFOP),
                        Unidade     = iproduto.prod.uCom,
                        Quantidade  = iproduto.prod.qCom.ToDouble(),
                        ValorUnitario = iproduto.prod.vUnCom.ToDouble(),
                        ValorTotal  = iproduto.prod.vProd.ToDouble(),
                        ValorDesconto = iproduto.prod.vDesc.ToDouble(),
                        ValorAcrescimo = iproduto.prod.vOutro.ToDouble(),
                        InformacoesAdicionais = iproduto.infAdProd,
                        IsCombustivel = iproduto.prod.comb != null ? true : false
                    };

                    var encerrante = iproduto.prod.comb?.encerrante;

                    // Meter readings are copied only when the fuel group has an encerrante;
                    // otherwise EncInicial stays at its default, and the product table leaves both
                    // meter cells empty when EncInicial is zero or less.
                    if(encerrante != null)
                    {
                        produto.EncInicial = encerrante.vEncIni.ToDouble();
                        produto.EncFinal = encerrante.vEncFin.ToDouble();
                    }

                    var impostos = iproduto.imposto;

                    if(impostos != null)
                    {
                        if(impostos.ICMS != null)
                        {
                            // Each ICMS variant in the list overwrites the same fields, so when
                            // more than one is present the last one in ICMSList order is what ends
                            // up on the item.
                            foreach (ICMS_Base icmsBase in impostos.ICMS.ICMSList())
                            {
                                produto.ValorIcms = icmsBase.vICMS.ToDouble();
                                produto.BaseIcms = icmsBase.vBC.ToDouble();
                                produto.AliquotaIcms = icmsBase.pICMS.ToDouble();
                                // String concatenation of origin with CST or CSOSN; for origin "0"
                                // and CSOSN "102" with no CST the result is "0102", and for origin
                                // "0" with CST "00" it is "000".
                                produto.OCst = icmsBase.orig + icmsBase.CST + icmsBase.CSOSN;
                            }
                        }

                        if(impostos.IPI != null)
                        {
                            var iptrib = impostos.IPI.IPITrib;

                            // IPI values are read only from the taxed group (IPITrib); an item
                            // with IPI but no IPITrib keeps its IPI value and rate at their
                            // defaults.
                            if(iptrib != null)
                            {
                                produto.ValorIpi = iptrib.vIPI.ToDouble();
                                produto.AliquotaIpi = iptrib.pIPI.ToDouble();
                            }
                        }
                    }

                    model.Produtos.Add(produto);
                }
            }

            /// <summary>
            /// Reads change and each detPag into PagamentoViewModel; the numeric codes for
            /// indicator, payment form, integration type and card brand are turned into text by the
            /// view model's Get_* lookups.
            /// </summary>
            private void Pagamentos_DFe_From(vm_NFCe model, pag pagamentos)
            {
                if (pagamentos != null)
                {
                    // Change is stored once per document; the totals block prints a "Troco" line
                    // only when it is above zero.
                    model.valorTroco = pagamentos.vTroco.ToDouble();

                    foreach (detPag ipagto in pagamentos.detPag)
                    {
                        var pagto = new PagamentoViewModel
                        {
                            valorPagto = ipagto.vPag.ToDouble()
                        };

                        // Each code is parsed only when present, so a payment without indPag or
                        // tPag keeps the default for that field.
                        if (!string.IsNullOrEmpty(ipagto.indPag))
                        {
                            pagto.indicadorPgto = pagto.Get_indicadorPgto(Int32.Parse(ipagto.indPag));
                        }

                        if(!string.IsNullOrEmpty(ipagto.tPag))
                        {
                            pagto.FormaPgto = pagto.Get_FormaPgto(Int32.Parse(ipagto.tPag));
                        }

                        // Card data is copied only when a card group exists; Bandeira set here is
                        // what the totals block later uses to decide which payments appear under
                        // "RELAÇÃO CARTÕES".
                        if (ipagto.card != null)
                        {
                            pagto.CodigoAutorizacao = ipagto.card?.cAut;
                            pagto.CNPJ = ipagto.card?.CNPJ;
                            
                            if (!string.IsNullOrEmpty(ipagto.card?.tpIntegra))
                            {
                                pagto.tipoIntegracao = pagto.Get_tipoIntegracao(int.Parse(ipagto.card?.tpIntegra));
                            }

                            if (!string.IsNullOrEmpty(ipagto.card?.tBand))
                            {
                                pagto.Bandeira = pagto.Get_Bandeira(int.Parse(ipagto.card?.tBand));
                            }
                        }

                        model.Pagamentos.Add(pagto);
                    }

                }
            }

            /// <summary>
            /// Adds one DuplicataViewModel per dup in XML order; the due date is parsed with
            /// DateTime.Parse and a bad date throws.
            /// </summary>
            private void Duplicatas_DFe_From(vm_NFCe model, cobr cobranca)
            {
                if(cobranca != null)
                {
                    foreach (dup iduplicata in cobranca.dup)
                    {
                        var duplicata = new DuplicataViewModel
                        {
                            Numero      = iduplicata.nDup,
                            Valor       = iduplicata.vDup.ToDouble(),
                            Vecimento   = DateTime.Parse(iduplicata.dVenc)
                        };

                        model.Duplicatas.Add(duplicata);
                    }
                }
            }

            /// <summary>
            /// Copies the ICMSTot totals into CalculoImposto and, when present, the ISSQN, IS and
            /// IBS/CBS totals. ICMSTot is read without a null check, so the XML must carry it.
            /// </summary>
            private void CalculoImposto_DFe_From(vm_NFCe model, total total)
            {
                var icmstot = total.ICMSTot;

                // This single approximate-tax value is what the totals block prints when none of
                // the split federal, state, municipal or international values is set.
                model.CalculoImposto.ValorAproximadoTributos = icmstot.vTotTrib.ToDouble();
                model.CalculoImposto.BaseCalculoIcms    = icmstot.vBC.ToDouble();
                model.CalculoImposto.ValorIcms          = icmstot.vICMS.ToDouble();
                model.CalculoImposto.BaseCalculoIcmsSt  = icmstot.vBCST.ToDouble();
                model.CalculoImposto.ValorIcmsSt        = icmstot.vST.ToDouble();
                model.CalculoImposto.ValorTotalProdutos = icmstot.vProd.ToDouble();
                model.CalculoImposto.ValorFrete         = icmstot.vFrete.ToDouble();
                model.CalculoImposto.ValorSeguro        = icmstot.vSeg.ToDouble();
                model.CalculoImposto.Desconto           = icmstot.vDesc.ToDouble();
                model.CalculoImposto.ValorII            = icmstot.vII.ToDouble();
                model.CalculoImposto.ValorIpi           = icmstot.vIPI.ToDouble();
                model.CalculoImposto.ValorPis           = icmstot.vPIS.ToDouble();
                model.CalculoImposto.ValorCofins        = icmstot.vCOFINS.ToDouble();
                model.CalculoImposto.OutrasDespesas     = icmstot.vOutro.ToDouble();
                model.CalculoImposto.ValorTotalNota     = icmstot.vNF.ToDouble();
                model.CalculoImposto.vFCPUFDest         = icmstot.vFCPUFDest.ToDouble();
                model.CalculoImposto.vICMSUFDest        = icmstot.vICMSUFDest.ToDouble();
                model.CalculoImposto.vICMSUFRemet       = icmstot.vICMSUFRemet.ToDouble();

                var issqnTot = total.ISSQNtot;

                if (issqnTot != null)
                {
                    // Relies on Emitente_DFe_From having run first; the municipal registration
                    // shown for services is the issuer's IM.
                    model.CalculoIssqn.InscricaoMunicipal       = model.Emitente.IM;
                    model.CalculoIssqn.BaseIssqn                = issqnTot.vBC.ToDouble();
                    model.CalculoIssqn.ValorTotalServicos       = issqnTot.vServ.ToDouble();
                    model.CalculoIssqn.ValorIssqn               = issqnTot.vISS.ToDouble();
                    // The ISSQN section is flagged to show only when an ISSQNtot group exists.
                    model.CalculoIssqn.Mostrar                  = true;
                }

                var istTot = total.ISTot;

                // IS, IBS and CBS totals stay at their defaults when their total groups are
                // absent.
                if (istTot != null)
                {
                    model.CalculoImposto.ValorIs                = istTot.vIS.ToDouble();
                }

                var IBSCBSTot = total.IBSCBSTot;

                if(IBSCBSTot != null)
                {
                    model.CalculoImposto.ValorCbs               = IBSCBSTot.CBS.Valor.ToDouble();
                    model.CalculoImposto.ValorIbs               = IBSCBSTot.IBS.Valor.ToDouble();
                }

            }

            /// <summary>
            /// Reads freight mode, vehicle, carrier and the first volume. transp is dereferenced
            /// directly, so the XML must carry it, and modFrete must parse as an integer.
            /// </summary>
            private void Transportadora_DFe_From(vm_NFCe model, transp transporte)
            {
                model.Transportadora.ModalidadeFrete = int.Parse(transporte.modFrete);

                if (transporte.veicTransp != null)
                {
                    model.Transportadora.VeiculoUf  = transporte.veicTransp.UF;
                    model.Transportadora.CodigoAntt = transporte.veicTransp.RNTC;
                    model.Transportadora.Placa      = transporte.veicTransp.placa;
                }

                if(transporte.transporta != null)
                {
                    model.Transportadora.RazaoSocial            = transporte.transporta.xNome;
                    model.Transportadora.EnderecoUf             = transporte.transporta.UF;
                    // Same CNPJ-then-CPF rule as for issuer and recipient.
                    model.Transportadora.CnpjCpf                = !string.IsNullOrWhiteSpace(transporte.transporta.CNPJ) ? transporte.transporta.CNPJ : transporte.transporta.CPF;
                    model.Transportadora.EnderecoLogadrouro     = transporte.transporta.xEnder;
                    model.Transportadora.Municipio              = transporte.transporta.xMun;
                    model.Transportadora.Ie                     = transporte.transporta.IE;
                }

                // Only the first volume is mapped; any further vol entries are ignored.
                var volumes = transporte.vol.FirstOrDefault();

                if(volumes != null)
                {
                    model.Transportadora.QuantidadeVolumes              = volumes.qVol.ToDouble();
                    model.Transportadora.Especie                        = volumes.esp;
                    model.Transportadora.Marca                          = volumes.marca;
                    model.Transportadora.Numeracao                      = volumes.nVol;
                    model.Transportadora.PesoBruto                      = volumes.pesoB.ToDouble();
                    model.Transportadora.PesoLiquido                    = volumes.pesoL.ToDouble();
                }
            }

            /// <summary>
            /// Both texts are stored upper-cased, and a missing text becomes an empty string rather
            /// than null.
            /// </summary>
            private void InformaçõesAdicionais_DFe_From(vm_NFCe model, infAdic infAdic)
            {
                if (infAdic != null)
                {
                    model.InformacoesAdicionais = string.IsNullOrEmpty(infAdic.infCpl) ? string.Empty : infAdic.infCpl.ToUpper();
                    model.InformacoesFisco = string.IsNullOrEmpty(infAdic.infAdFisco) ? string.Empty : infAdic.infAdFisco.ToUpper();
                }
            }

            /// <summary>
            /// Chooses the date fields by layout version: from 3.0 up, dhEmi and dhSaiEnt are
            /// optional and parsed only when present; below 3.0 both are parsed unconditionally and
            /// a missing value throws.
            /// </summary>
            private void ExtrairDatas_DFe_From(vm_NFCe model, infNFe infNfe)
            {
                ide ide = infNfe.ide;

                if (double.Parse(infNfe.versao) >= 3.0)
                {
                    if (!string.IsNullOrEmpty(ide.dhEmi))
                    {
                        // DateTime.Parse accepts the ISO-8601 form with UTC offset that these
                        // fields use, converting it to local time.
                        model.DataHoraEmissao = DateTime.Parse(ide.dhEmi);
                    }

                    if (!string.IsNullOrEmpty(ide.dhSaiEnt))
                    {
                        model.DataSaidaEntrada = DateTime.Parse(ide.dhSaiEnt);
                    }

                    if (model.DataSaidaEntrada.HasValue)
                    {
                        // Exit time is taken from the time-of-day of the parsed exit date, for
                        // example 14:30:00 from a dhSaiEnt at 14:30.
                        model.HoraSaidaEntrada = model.DataSaidaEntrada == null ? (TimeSpan?) null : model.DataSaidaEntrada.Value.TimeOfDay;
                    }
                }
                else
                {
                    model.DataHoraEmissao   = DateTime.Parse(ide.dhEmi);
                    model.DataSaidaEntrada  = DateTime.Parse(ide.dhSaiEnt);

                    if (!string.IsNullOrWhiteSpace(ide.dhSaiEnt))
                    {
                        // In the older layout the exit time is parsed separately from the same
                        // string with TimeSpan.Parse.
                        model.HoraSaidaEntrada = TimeSpan.Parse(ide.dhSaiEnt);
                    }
                }
            }

            /// <summary>
            /// Sets the denied and cancelled flags from protocol status codes and converts every
            /// procEventoNFe into an EventosViewModel.
            /// </summary>
            private void StatusNFe_DFe_From(DanfeViewModel model, nfeProc proc)
            {
                // Any protocol in the envelope counts, not only the first: status 302 marks the
                // document denied and 101 marks it cancelled.
                model.IsDenegada = proc.Protocolo.Any(a => a.infProt.cStat == "302");
                model.IsCancelada = proc.Protocolo.Any(a => a.infProt.cStat == "101");

                // Each event yields exactly one entry in Vm_NFCe.Eventos, even when both its
                // request and its return are missing, in which case the entry is an empty
                // EventosViewModel.
                foreach (procEventoNFe evento in proc.Eventos)
                {
                    var eventoViewModel = new EventosViewModel();

                    if (evento.Evento != null)
                    {
                        // Request data is read first; values from the SEFAZ return below overwrite
                        // sequence, type and description when a retEvento exists.
                        eventoViewModel = new EventosViewModel
                        {
                            DataHoraEnvio = DateTime.Parse(evento.Evento.infEvento.dhEvento),
                            SequenciaEvento = int.Parse(evento.Evento.infEvento.nSeqEvento),
                            TipoEvento = int.Parse(evento.Evento.infEvento.tpEvento),
                            Correcao = evento.Evento.infEvento.detEvento.xCorrecao,
                            Descricao = evento.Evento.infEvento.detEvento.descEvento,
                        };
                    }

                    if (evento.retEvento != null)
                    {
                        // A return with event type 110111 also marks the document cancelled, but
                        // an IsCancelada already set by the protocol check is never cleared.
                        if (!model.IsCancelada)
                        {
                            model.IsCancelada = int.Parse(evento.retEvento.infEvento.tpEvento) == 110111;
                        }

                        eventoViewModel.SequenciaEvento = int.Parse(evento.retEvento.infEvento.nSeqEvento);
                        eventoViewModel.TipoEvento = int.Parse(evento.retEvento.infEvento.tpEvento);
                        eventoViewModel.Descricao = evento.retEvento.infEvento.xEvento;
                        eventoViewModel.Protocolo = evento.retEvento.infEvento.nProt;
                        eventoViewModel.DataHoraRecibimento = DateTime.Parse(evento.retEvento.infEvento.dhRegEvento);

                        // The correction text falls back to the return's event description, so
                        // events other than a correction letter still show a text.
                        if (string.IsNullOrEmpty(eventoViewModel.Correcao))
                        {
                            eventoViewModel.Correcao = evento.retEvento.infEvento.xEvento;
                        }

                        // When there is no request part, the sending time falls back to the
                        // registration time of the return.
                        if (!eventoViewModel.DataHoraEnvio.HasValue)
                        {
                            eventoViewModel.DataHoraEnvio = DateTime.Parse(evento.retEvento.infEvento.dhRegEvento);
                        }
                    }

                    model.Vm_NFCe.Eventos.Add(eventoViewModel);
                }
            }

            /// <summary>
            /// Sets the promotional message from the first protocol's reason text when the status
            /// is 200 and the issuing state's code is one of the cases listed below.
            /// </summary>
            private void StatusProgramaPremiacao_DFe_From(vm_NFCe model, nfeProc proc)
            {
                var protNFe = proc.Protocolo.FirstOrDefault() as protNFe;

                // Only reached when ReadXml already found protNFe and infProt non-null, so these
                // reads do not need their own null checks.
                if (string.IsNullOrEmpty(protNFe.infProt.cStat))
                {
                    Console.Write($"Nada faz!!!");
                }
                else
                {
                    if (int.Parse(protNFe.infProt.cStat) == 200)
                    {
                        // ufs com programa de promoção
                        string cUF = proc.NFe.infNFe.ide.cUF;

                        // Every listed state code breaks out of the switch and falls through to
                        // the assignment after it; any code not listed returns with no message
                        // set.
                        switch (cUF)
                        {
                            case "11":
                            case "21":
                            case "31":
                            case "41":
                                break;

                            case "12":
                            case "22":
                            case "32":
                            case "42":
                                break;

                            case "13":
                            case "23":
                            case "33":
                            case "43":
                                break;

                            case "14":
                            case "24":
                                break;

                            case "15":
                            case "25":
                            case "35":
                                break;

                            case "16":
                            case "26":
                                break;

                            case "17":
                            case "27":
                                break;

                            case "28":
                                break;

                            case "29":
                                break;

                            case "50":
                                break;

                            default:
                                return;
                        }

                        // The upper-cased reason is printed under "DADOS DO FISCO:" in the
                        // recipient block, split into one line per newline.
                        model.InformacoesMensagemPromocional = protNFe.infProt.xMotivo.ToUpper();
                    }
                }
            }
        }

        #endregion

        #region =: Blocos Documentos :=

        /// <summary>
        /// Top block of the receipt: the issuer header element, then dashed separators around the
        /// three centred title lines. All rows are added in the constructor from the already filled
        /// view model.
        /// </summary>
        private class NFCe_BlocoIdentificacao : BlocoBase
        {
            public NFCe_BlocoIdentificacao(DanfeViewModel viewModel, Estilo estilo) : base(viewModel, estilo)
            {
                // Both elements hold the view model by reference, so they draw whatever it
                // contains at draw time, not at construction time.
                idEmitente = new NFCe_IdentificacaoEmitente(this.Estilo, this.ViewModel);
                numeroEmitente = new NFCe_NumeroEmitente(this.Estilo, this.ViewModel);

                // A single-element flexible row 23.25 high holds the issuer header, which shrinks
                // its text area further if a logo is present.
                MainVerticalStack.Add(new FlexibleLine { Height = 23.25f }.ComElemento(idEmitente).ComLarguras(new float[] { 0 }));
                MainVerticalStack.Add(new LinhaTracejada(1));
                MainVerticalStack.Add(new Campo(string.Empty, "DANFCE (NFC-E)", this.Estilo, AlinhamentoHorizontal.Centro) { Height = 3 });
                MainVerticalStack.Add(new Campo(string.Empty, "Documento Auxiliar da Nota Fiscal Eletrônica para Consumidor Final", this.Estilo, AlinhamentoHorizontal.Centro) { Height = 3, IsConteudoNegrito = false });
                MainVerticalStack.Add(new Campo(string.Empty, "Não permite aproveitamento de crédito de ICMS", this.Estilo, AlinhamentoHorizontal.Centro) { Height = 3, IsConteudoNegrito = false });
                MainVerticalStack.Add(new LinhaTracejada(1));
            }

            public const float LarguraCampoChaveNFe = 93;
            public const float AlturaLinha1 = 30;

            public override PosicaoBloco Posicao => PosicaoBloco.Topo;

            public override bool VisivelSomentePrimeiraPagina => false;

            /// <summary>
            /// Forwards the rectangle that NFCe_NumeroEmitente sets only inside its own Draw; until
            /// that element draws, this is the default empty rectangle.
            /// </summary>
            public override RectangleF? RetanguloNumeroFolhas => numeroEmitente.RetanguloNumeroFolhas;

            private NFCe_NumeroEmitente numeroEmitente;

            private NFCe_IdentificacaoEmitente idEmitente;

            /// <summary>
            /// Draws the issuer header: an optional square logo on the left, then centred lines
            /// with trade name, legal name, registrations and three address lines.
            /// </summary>
            private class NFCe_IdentificacaoEmitente : ElementoBase
            {
                public DanfeViewModel ViewModel { get; private set; }

                public NFCe_IdentificacaoEmitente(Estilo estilo, DanfeViewModel viewModel) : base(estilo)
                {
                    ViewModel = viewModel;
                }

                public override void Draw(Gfx gfx, bool PossuiContorno, Document danfe)
                {
                    base.Draw(gfx, PossuiContorno, danfe);

                    // Works on a box shrunk by 0.75 on each side so text and logo do not touch the
                    // row border.
                    var boundingBox = this.BoundingBox.InflatedRetangle(0.75f);
                    var estilo = this.Estilo;
                    var fonteNegrito12 = estilo.CriarFonteNegrito(12);
                    var fonteNegrito8 = estilo.CriarFonteNegrito(8f);
                    var fonteRegular8 = estilo.CriarFonteRegular(8);

                    if (ViewModel.LogoMarca != null)
                    {
                        // The logo is a square whose side equals the box height; the text area
                        // then starts right of it, so a 20-high box loses 20 units of width.
                        var imagemBoundingBox = new RectangleF(boundingBox.X, boundingBox.Y, boundingBox.Height, boundingBox.Height);
                        boundingBox = boundingBox.CutLeft(boundingBox.Height);

                        gfx.ShowXObject(ViewModel.LogoMarca, imagemBoundingBox);
                    }

                    var texto = new TextStack(boundingBox)
                    {
                        LineHeightScale = 1
                    };

                    // The text returned by Formatador.ToLineBreaks with a limit of 35 is split on
                    // newline characters, and each piece becomes its own line in bold 12.
                    foreach (var Linha in Formatador.ToLineBreaks(ViewModel.Vm_NFCe.Emitente.NomeFantasia.ToUpperFirstLetter(), 35).Split('\n'))
                    {
                        texto.AddLine(Linha, fonteNegrito12);
                    }

                    foreach (var Linha in Formatador.ToLineBreaks(ViewModel.Vm_NFCe.Emitente.RazaoSocial.ToUpperFirstLetter(), 35).Split('\n'))
                    {
                        texto.AddLine(Linha, fonteNegrito8);
                    }

                    // Builds "CNPJ: …|IM: … IE: …" and then splits on '|', so CNPJ goes on one
                    // line and IM with IE on the next; with no IM, IE follows the CNPJ on the same
                    // line.
                    var sb = new StringBuilder();

                    if (!string.IsNullOrEmpty(ViewModel.Vm_NFCe.Emitente.CnpjCpf))
                    {
                        sb.Append(@"CNPJ: " + ViewModel.Vm_NFCe.Emitente.CnpjCpf.Trim().ToCNPJorCPF());
                    }

                    if (!string.IsNullOrEmpty(ViewModel.Vm_NFCe.Emitente.IM))
                    {
                        sb.Append(@"|IM: " + ViewModel.Vm_NFCe.Emitente.IM.Trim());
                    }

                    if (!string.IsNullOrEmpty(ViewModel.Vm_NFCe.Emitente.Ie))
                    {
                        sb.Append(@" IE: " + ViewModel.Vm_NFCe.Emitente.Ie.Trim());
                    }

                    foreach (var Linha in sb.ToString().Split('|'))
                    {
                        texto.AddLine(Linha, fonteNegrito8);
                    }

                    // The three address lines are always added, even when empty, so the vertical
                    // centring of the stack includes them.
                    texto.AddLine(ViewModel.Vm_NFCe.Emitente.EnderecoLinha1.Trim(), fonteRegular8)
                         .AddLine(ViewModel.Vm_NFCe.Emitente.EnderecoLinha2.Trim(), fonteRegular8)
                         .AddLine(ViewModel.Vm_NFCe.Emitente.EnderecoLinha3.Trim(), fonteRegular8);

                    texto.AlinhamentoHorizontal = AlinhamentoHorizontal.Centro;
                    texto.AlinhamentoVertical = AlinhamentoVertical.Centro;

                    texto.Draw(gfx, PossuiContorno, danfe);
                }
            }

            /// <summary>
            /// Draws the DANFCE title, the entry/exit indicator box, and number and series at the
            /// bottom, and records the strip where a page count would go.
            /// </summary>
            private class NFCe_NumeroEmitente : ElementoBase
            {
                public RectangleF RetanguloNumeroFolhas
                {
                    get; private set;
                }

                public DanfeViewModel ViewModel
                {
                    get; private set;
                }

                public NFCe_NumeroEmitente(Estilo estilo, DanfeViewModel viewModel) : base(estilo)
                {
                    ViewModel = viewModel;
                }

                public override void Draw(Gfx gfx, bool PossuiContorno, Document danfe)
                {
                    base.Draw(gfx, PossuiContorno, danfe);

                    var estilo = this.Estilo;
                    var fonteNormal8 = estilo.CriarFonteRegular(8);
                    var alturaEspacamentoVertical = 5f;
                    // Inflates by 1 horizontally, 0.5 and a 5-unit vertical margin, so the first
                    // line starts below the top edge of the bounding box.
                    var boundingBox = BoundingBox.InflatedRetangle(1f, 0.5f, alturaEspacamentoVertical);
                    var texto = boundingBox;

                    var fonteNegrito12 = estilo.CriarFonteNegrito(12);
                    var alturaRotulo = fonteNegrito12.AlturaLinha;

                    gfx.DrawString("DANFCE", texto, fonteNegrito12, AlinhamentoHorizontal.Centro, AlinhamentoVertical.Topo);

                    // Moves the working rectangle down past the bold title plus 0.5 before drawing
                    // the two subtitle lines.
                    texto = texto.CutTop(alturaRotulo + 0.5f);

                    new TextStack(texto)
                    {
                        AlinhamentoVertical = AlinhamentoVertical.Topo
                    }
                   .AddLine("Documento Auxiliar da Nota",  fonteNormal8)
                   .AddLine("Fiscal Consumidor Eletrônica", fonteNormal8)
                   .Draw(gfx, PossuiContorno, danfe);

                    // Skips the two 8-point subtitle lines plus 1.5, so the "0 - ENTRADA / 1 -
                    // SAÍDA" legend starts directly under them.
                    texto = texto.CutTop(2 * fonteNormal8.AlturaLinha + 1.5f);


                    new TextStack(texto)
                    {
                        AlinhamentoVertical = AlinhamentoVertical.Topo,
                        AlinhamentoHorizontal = AlinhamentoHorizontal.Esquerda
                    }
                    .AddLine("0 - ENTRADA", fonteNormal8)
                    .AddLine("1 - SAÍDA", fonteNormal8)
                    .Draw(gfx, PossuiContorno, danfe);

                    // Square side is 1.75 times the 8-point line height, right-aligned and centred
                    // on the two legend lines; with a line height of 3 the side is 5.25 and the
                    // box starts 0.375 below the legend's top.
                    var alturaBoxNumero = fonteNormal8.AlturaLinha * 1.75f;
                    var boundingBoxNumero = new RectangleF(texto.Right - alturaBoxNumero, texto.Y + (2 * fonteNormal8.AlturaLinha - alturaBoxNumero) / 2, alturaBoxNumero, alturaBoxNumero);

                    gfx.StrokeRectangle(boundingBoxNumero, 0.25f);
                    // TipoNF is printed as parsed from tpNF, so the digit in the box matches the
                    // legend above it.
                    gfx.DrawString(ViewModel.TipoNF.ToString(), boundingBoxNumero, this.Estilo.FonteNumeroFolhas, AlinhamentoHorizontal.Centro, AlinhamentoVertical.Centro);
                    
                    var fonteNormal = this.Estilo.FonteNumeroFolhas;
                    var alturaLinhaFolhas = this.Estilo.FonteNumeroFolhas.AlturaLinha;

                    // Number and series are placed in a strip at the bottom of the box: two lines
                    // of the page-number font at 1.25 spacing plus one 8-point line, measured up
                    // from boundingBox.Bottom.
                    texto.Height = (2 * alturaLinhaFolhas * 1.25f) + fonteNormal8.AlturaLinha;
                    texto.Y = (boundingBox.Bottom) - texto.Height;

                    new TextStack(texto)
                    {
                        AlinhamentoVertical = AlinhamentoVertical.Topo,
                        AlinhamentoHorizontal = AlinhamentoHorizontal.Centro
                    }
                    .AddLine("Nº.: " + ViewModel.Vm_NFCe.NfNumero.ToString(@"000\.000\.000"), fonteNormal)
                    .AddLine(string.Format(@"Série: {0}", ViewModel.Vm_NFCe.NfSerie), fonteNormal)
                    .Draw(gfx, PossuiContorno, danfe);

                    // One line high of the page-number font at the very bottom of the box,
                    // spanning its full width.
                    RetanguloNumeroFolhas = new RectangleF(boundingBox.Left, boundingBox.Bottom - this.Estilo.FonteNumeroFolhas.AlturaLinha, boundingBox.Width, this.Estilo.FonteNumeroFolhas.AlturaLinha);
                }
            }
        }

        /// <summary>
        /// Middle block: number, series and issue time, the access-key lookup address and key, the
        /// optional promotional message, then either the identified consumer's data or "CONSUMIDOR
        /// NÃO IDENTIFICADO".
        /// </summary>
        private class NFCe_BlocoDestinatarioRemetente : BlocoBase
        {
            public override string Cabecalho => "Destinatário/Remetente";
            public override PosicaoBloco Posicao => PosicaoBloco.Topo;

            public NFCe_BlocoDestinatarioRemetente(DanfeViewModel viewModel, Estilo estilo) : base(viewModel, estilo)
            {
                MainVerticalStack.Add(new Campo(string.Empty, string.Format(@"Número: {0} Série: {1}", ViewModel.Vm_NFCe.NfNumero, ViewModel.Vm_NFCe.NfSerie), this.Estilo, AlinhamentoHorizontal.Centro) { Height = 3, IsConteudoNegrito = false });
                // The "VIA CONSUMIDOR" suffix is fixed text; this layout prints only the consumer
                // copy.
                MainVerticalStack.Add(new Campo(string.Empty, @"Emissão: " + Formatador.FormatarDataHora(ViewModel.Vm_NFCe.DataHoraEmissao) + " - VIA CONSUMIDOR", this.Estilo, AlinhamentoHorizontal.Centro) { Height = 3, IsConteudoNegrito = false });
                MainVerticalStack.Add(new Campo(string.Empty, @"Consulte pela Chave de Acesso em:", this.Estilo, AlinhamentoHorizontal.Centro) { Height = 3, IsConteudoNegrito = false });
                MainVerticalStack.Add(new Campo(string.Empty, ViewModel.Vm_NFCe.UrlConsultaChaveAcesso, this.Estilo, AlinhamentoHorizontal.Centro) { Height = 3, IsConteudoNegrito = false });
                MainVerticalStack.Add(new Campo(string.Empty, @"CHAVE DE ACESSO", this.Estilo, AlinhamentoHorizontal.Centro) { Height = 3 });
                MainVerticalStack.Add(new Campo(string.Empty, ViewModel.Vm_NFCe.ChaveAcesso, this.Estilo, AlinhamentoHorizontal.Centro) { Height = 3, IsConteudoNegrito = false });
                // Rows with empty content act as blank spacer lines of height 3 between sections.
                MainVerticalStack.Add(new Campo(string.Empty, string.Empty, this.Estilo, AlinhamentoHorizontal.Centro) { Height = 3, IsConteudoNegrito = false });
                
                if (!string.IsNullOrEmpty(ViewModel.Vm_NFCe.InformacoesMensagemPromocional))
                {
                    MainVerticalStack.Add(new Campo(string.Empty, "DADOS DO FISCO:", this.Estilo, AlinhamentoHorizontal.Esquerda) { Height = 3 });
                    // Empty lines are dropped and any leftover carriage return is replaced by a
                    // space, so a message ending in "\r\n" yields no blank row.
                    var splitMsgPromocional = ViewModel.Vm_NFCe.InformacoesMensagemPromocional.Split('\n').Where(a => !string.IsNullOrEmpty(a));

                    foreach (var msg in splitMsgPromocional)
                    {
                        MainVerticalStack.Add(new Campo(string.Empty, msg.Replace('\r', ' ').Replace('\n', ' '), this.Estilo, AlinhamentoHorizontal.Centro) { Height = 3, IsConteudoNegrito = false });
                    }

                    MainVerticalStack.Add(new Campo(string.Empty, string.Empty, this.Estilo, AlinhamentoHorizontal.Centro) { Height = 3, IsConteudoNegrito = false });
                }



                // The recipient's data is printed only when a CNPJ or CPF is known; a name or
                // address without a document is not shown.
                if (!string.IsNullOrEmpty(ViewModel.Vm_NFCe.Destinatario.CnpjCpf))
                {
                    MainVerticalStack.Add(new Campo(string.Empty, @"CNPJ/CPF: " + Formatador.FormatarCpfCnpj(ViewModel.Vm_NFCe.Destinatario.CnpjCpf), this.Estilo, AlinhamentoHorizontal.Centro) { Height = 3 });

                    if (!string.IsNullOrEmpty(ViewModel.Vm_NFCe.Destinatario.RazaoSocial))
                    {
                        MainVerticalStack.Add(new Campo(string.Empty, @"Nome: " + ViewModel.Vm_NFCe.Destinatario.RazaoSocial, this.Estilo, AlinhamentoHorizontal.Centro) { Height = 2.5f, IsConteudoNegrito = false });
                    }

                    // Printed when either street or number exists, joined with a comma, for
                    // example "Endereço: Rua A,100"; when one part is missing the comma still
                    // appears.
                    if (!string.IsNullOrEmpty(ViewModel.Vm_NFCe.Destinatario.EnderecoLogadrouro) || !string.IsNullOrEmpty(ViewModel.Vm_NFCe.Destinatario.EnderecoNumero))
                    {
                        MainVerticalStack.Add(new Campo(string.Empty, @"Endereço: " + ViewModel.Vm_NFCe.Destinatario.EnderecoLogadrouro + "," + ViewModel.Vm_NFCe.Destinatario.EnderecoNumero, this.Estilo, AlinhamentoHorizontal.Centro) { Height = 3, IsConteudoNegrito = false });
                    }

                    if (!string.IsNullOrEmpty(ViewModel.Vm_NFCe.Destinatario.EnderecoComplemento))
                    {
                        MainVerticalStack.Add(new Campo(string.Empty, ViewModel.Vm_NFCe.Destinatario.EnderecoComplemento ?? "", this.Estilo, AlinhamentoHorizontal.Centro) { Height = 3, IsConteudoNegrito = false });
                    }

                    if (!string.IsNullOrEmpty(ViewModel.Vm_NFCe.Destinatario.EnderecoBairro) || !string.IsNullOrEmpty(ViewModel.Vm_NFCe.Destinatario.EnderecoCep))
                    {
                        // District and formatted postal code are joined with a comma on one line.
                        MainVerticalStack.Add(new Campo(string.Empty, ViewModel.Vm_NFCe.Destinatario.EnderecoBairro + "," + Formatador.FormatarCEP(ViewModel.Vm_NFCe.Destinatario.EnderecoCep), this.Estilo, AlinhamentoHorizontal.Centro) { Height = 3, IsConteudoNegrito = false });
                    }

                    if (!string.IsNullOrEmpty(ViewModel.Vm_NFCe.Destinatario.Municipio) || !string.IsNullOrEmpty(ViewModel.Vm_NFCe.Destinatario.EnderecoUf))
                    {
                        MainVerticalStack.Add(new Campo(string.Empty, ViewModel.Vm_NFCe.Destinatario.Municipio + " - " + ViewModel.Vm_NFCe.Destinatario.EnderecoUf, this.Estilo, AlinhamentoHorizontal.Centro) { Height = 3, IsConteudoNegrito = false });
                    }
                }
                else
                {
                    MainVerticalStack.Add(new Campo(string.Empty, @"CONSUMIDOR NÃO IDENTIFICADO", this.Estilo, AlinhamentoHorizontal.Centro) { Height = 3 });
                }

                MainVerticalStack.Add(new Campo(string.Empty, string.Empty, this.Estilo, AlinhamentoHorizontal.Centro) { Height = 3, IsConteudoNegrito = false });
            }
        }

        /// <summary>
        /// Totals block: item count, subtotal, optional discount and surcharge, total, payments
        /// grouped by form, change, a card list, and the approximate tax line.
        /// </summary>
        private class NFCe_BlocoCalculoImposto : BlocoBase
        {
            public NFCe_BlocoCalculoImposto(DanfeViewModel viewModel, Estilo estilo) : base(viewModel, estilo)
            {
                // Item count is the number of det entries read, not the sum of quantities.
                MainVerticalStack.Add(new CampoAlinhado("QTD. TOTAL DE ITENS", ViewModel.Vm_NFCe.Produtos.Count.ToString(), this.Estilo, AlinhamentoHorizontal.Direita, AlinhamentoHorizontal.Direita) { Height = 3 });
                MainVerticalStack.Add(new CampoAlinhado("SUBTOTAL", Formatador.FormatarCasaDecimal(ViewModel.Vm_NFCe.CalculoImposto.ValorTotalProdutos), this.Estilo, AlinhamentoHorizontal.Direita, AlinhamentoHorizontal.Direita) { Height = 3 });

                // Discount and surcharge lines appear only for values above zero; a zero discount
                // adds no row.
                if (ViewModel.Vm_NFCe.CalculoImposto.Desconto > 0)
                {
                    MainVerticalStack.Add(new CampoAlinhado("DESCONTO", @"(-) " + Formatador.FormatarCasaDecimal(ViewModel.Vm_NFCe.CalculoImposto.Desconto), this.Estilo, AlinhamentoHorizontal.Direita, AlinhamentoHorizontal.Direita) { Height = 3 });
                }

                if (ViewModel.Vm_NFCe.CalculoImposto.OutrasDespesas > 0)
                {
                    MainVerticalStack.Add(new CampoAlinhado("ACRESCIMO", @"(+) " + Formatador.FormatarCasaDecimal(ViewModel.Vm_NFCe.CalculoImposto.OutrasDespesas), this.Estilo, AlinhamentoHorizontal.Direita, AlinhamentoHorizontal.Direita) { Height = 3 });
                }

                MainVerticalStack.Add(new CampoAlinhado("VALOR TOTAL", Formatador.FormatarCasaDecimal(ViewModel.Vm_NFCe.CalculoImposto.ValorTotalNota), this.Estilo, AlinhamentoHorizontal.Direita, AlinhamentoHorizontal.Direita) { Height = 3 });

                MainVerticalStack.Add(new CampoAlinhado("FORMA DE PAGAMENTO", "Valor Pago", this.Estilo, AlinhamentoHorizontal.Esquerda, AlinhamentoHorizontal.Direita) { Height = 3, IsNegrito = true });

                // Payments are grouped by FormaPgto text and summed, so two entries of the same
                // form worth 10.00 and 5.00 print as one line of 15.00.
                foreach (var pgto in (ViewModel.Vm_NFCe.Pagamentos.GroupBy(a => new { a.FormaPgto }, (s, c) => new { s.FormaPgto, valorPagto = c.Sum(a => a.valorPagto) }).ToList()))
                {
                    // FormaPgto is upper-cased, so it must be non-null for each payment that
                    // reaches this line.
                    MainVerticalStack.Add(new CampoAlinhado(pgto.FormaPgto.ToUpper(), Formatador.FormatarCasaDecimal(pgto.valorPagto), this.Estilo, AlinhamentoHorizontal.Esquerda, AlinhamentoHorizontal.Direita) { Height = 3 });
                }

                if (ViewModel.Vm_NFCe.valorTroco > 0)
                {
                    MainVerticalStack.Add(new CampoAlinhado("Troco", Formatador.FormatarCasaDecimal(ViewModel.Vm_NFCe.valorTroco), this.Estilo, AlinhamentoHorizontal.Esquerda, AlinhamentoHorizontal.Direita) { Height = 3 });
                }

                // Only payments with a card brand are listed, each in the smaller EstiloModify
                // style: brand on the left, then the details right-aligned.
                if (viewModel.Vm_NFCe.Pagamentos.Any(a => !string.IsNullOrEmpty(a.Bandeira)))
                {
                    MainVerticalStack.Add(new Campo(string.Empty, "***RELAÇÃO CARTÕES***", this.Estilo, AlinhamentoHorizontal.Centro) { Height = 3, IsConteudoNegrito = false });

                    foreach (var cobr in ViewModel.Vm_NFCe.Pagamentos.Where(a => !string.IsNullOrEmpty(a.Bandeira)))
                    {
                        // EstiloModify builds a new style on every read, so each brand row and
                        // detail row gets its own Estilo object.
                        MainVerticalStack.Add(new Campo(string.Empty, cobr.Bandeira.ToUpper(), EstiloModify, AlinhamentoHorizontal.Esquerda) { Height = 3, IsConteudoNegrito = false });

                        var sb = new StringBuilder();

                        if (cobr.Parcela > 0)
                        {
                            sb.Append($"PARC:{cobr.Parcela} ");
                        }

                        if (!string.IsNullOrEmpty(cobr.Nsu))
                        {
                            // An NSU longer than 18 characters is followed by a newline, which the
                            // split below turns into a separate row; shorter ones stay on the same
                            // row as the next item.
                            sb.Append(@"NSU:" + cobr.Nsu + @" " + (cobr.Nsu.Length <= 18 ? string.Empty : "\n"));
                        }

                        if (!string.IsNullOrEmpty(cobr.CodigoAutorizacao))
                        {
                            sb.Append(@"AUT:" + cobr.CodigoAutorizacao + @" " + (cobr.CodigoAutorizacao.Length <= 18 ? string.Empty : "\n"));
                        }

                        // With instalment 3, a short NSU "123" and authorization "456", the single
                        // row reads "PARC:3 NSU:123 AUT:456 R$:" followed by the formatted amount.
                        sb.Append(@"R$:" + Formatador.FormatarCasaDecimal(cobr.valorPagto));

                        foreach (var msg in sb.ToString().Split('\n'))
                        {
                            MainVerticalStack.Add(new Campo(string.Empty, msg, EstiloModify, AlinhamentoHorizontal.Direita) { Height = 3, IsConteudoNegrito = false });
                        }
                    }
                }
 

                MainVerticalStack.Add(new Campo(string.Empty, string.Empty, this.Estilo, AlinhamentoHorizontal.Centro) { Height = 3, IsConteudoNegrito = false });
                MainVerticalStack.Add(new Campo(string.Empty, @"Valor aproximado de impostos - Fonte: IBPT", this.Estilo, AlinhamentoHorizontal.Centro) { Height = 3, IsConteudoNegrito = false });

                // When any of the four split estimates is set, only the set ones are printed,
                // joined with " - ", for example "Fed. 1,20 - Est. 0,80"; otherwise the single
                // total read from vTotTrib is printed.
                if (ViewModel.Vm_NFCe.CalculoImposto.ValorAproximadoTributos_Internacional != null || ViewModel.Vm_NFCe.CalculoImposto.ValorAproximadoTributos_Federal != null || ViewModel.Vm_NFCe.CalculoImposto.ValorAproximadoTributos_Estadual != null || ViewModel.Vm_NFCe.CalculoImposto.ValorAproximadoTributos_Municipal != null)
                {
                    var sb = new StringBuilder();

                    if (ViewModel.Vm_NFCe.CalculoImposto.ValorAproximadoTributos_Internacional != null)
                    {
                        sb.Append((string.IsNullOrEmpty(sb.ToString()) ? string.Empty : @" - ") + @"Int. " + Formatador.FormatarCasaDecimal(ViewModel.Vm_NFCe.CalculoImposto.ValorAproximadoTributos_Internacional));
                    }

                    if (ViewModel.Vm_NFCe.CalculoImposto.ValorAproximadoTributos_Federal != null)
                    {
                        sb.Append((string.IsNullOrEmpty(sb.ToString()) ? string.Empty : @" - ") + @"Fed. " + Formatador.FormatarCasaDecimal(ViewModel.Vm_NFCe.CalculoImposto.ValorAproximadoTributos_Federal));
                    }

                    if (ViewModel.Vm_NFCe.CalculoImposto.ValorAproximadoTributos_Estadual != null)
                    {
                        sb.Append((string.IsNullOrEmpty(sb.ToString()) ? string.Empty : @" - ") + @"Est. " + Formatador.FormatarCasaDecimal(ViewModel.Vm_NFCe.CalculoImposto.ValorAproximadoTributos_Estadual));
                    }

                    if (ViewModel.Vm_NFCe.CalculoImposto.ValorAproximadoTributos_Municipal != null)
                    {
                        sb.Append((string.IsNullOrEmpty(sb.ToString()) ? string.Empty : @" - ") + @"Mun. " + Formatador.FormatarCasaDecimal(ViewModel.Vm_NFCe.CalculoImposto.ValorAproximadoTributos_Municipal));
                    }

                    MainVerticalStack.Add(new Campo(string.Empty, sb.ToString(), this.Estilo, AlinhamentoHorizontal.Centro) { Height = 3, IsConteudoNegrito = false });
                }
                else
                {
                    MainVerticalStack.Add(new Campo(string.Empty, @"R$ " + Formatador.FormatarCasaDecimal(ViewModel.Vm_NFCe.CalculoImposto.ValorAproximadoTributos), this.Estilo, AlinhamentoHorizontal.Centro){ Height = 3, IsConteudoNegrito = false});
                }
                
                MainVerticalStack.Add(new Campo(string.Empty, string.Empty, this.Estilo, AlinhamentoHorizontal.Centro) { Height = 3, IsConteudoNegrito = false }) ;
            }

            public override PosicaoBloco Posicao => PosicaoBloco.Topo;

            public override string Cabecalho => @"Cálculo do Imposto";

            /// <summary>
            /// Builds a new style on every access from the document of this view model's DocAuxiliar.
            /// </summary>
            public Estilo EstiloModify => Utils.CriarEstiloNew(ViewModel.DocAuxiliar.BaseDoc.PdfDocument, true, 5.75f, 8);

        }

        /// <summary>
        /// Bottom block: attendants, complementary, additional and tax-authority texts, the QR
        /// code, the authorization protocol and the footer, each text section followed by a blank
        /// row.
        /// </summary>
        private class NFCe_BlocoDadosAdicionais : BlocoBase
        {
            public const float AlturaMinima = 25;
            public const float InfComplementaresLarguraPorcentagem = 75;

            public override PosicaoBloco Posicao => PosicaoBloco.Topo;

            public override bool VisivelSomentePrimeiraPagina => false;

            public override string Cabecalho => @"Dados adicionais";

            public NFCe_BlocoDadosAdicionais(DanfeViewModel viewModel, Estilo estilo) : base(viewModel, estilo)
            {
                if (!string.IsNullOrEmpty(ViewModel.Vm_NFCe.Frentistas))
                {
                    MainVerticalStack.Add(new Campo(string.Empty, "FRENTISTA(S):", this.Estilo, AlinhamentoHorizontal.Esquerda) { Height = 3 });

                    // Attendant names are separated by ';', and empty pieces, such as the one
                    // after a trailing ';', are skipped.
                    foreach (var msg in ViewModel.Vm_NFCe.Frentistas.Split(';'))
                    {
                        if (!string.IsNullOrEmpty(msg))
                        {
                            MainVerticalStack.Add(new Campo(string.Empty, msg, this.Estilo, AlinhamentoHorizontal.Esquerda) { Height = 3, IsConteudoNegrito = false });
                        }
                    }
                    MainVerticalStack.Add(new Campo(string.Empty, string.Empty, this.Estilo, AlinhamentoHorizontal.Centro) { Height = 3, IsConteudoNegrito = false });
                }

                var infCompl = ViewModel.Vm_NFCe.TextoComplementar();

                if (!string.IsNullOrEmpty(infCompl))
                {
                    MainVerticalStack.Add(new CampoMultilinha("DADOS COMPLEMENTARES:", infCompl, this.Estilo, AlinhamentoHorizontal.Esquerda) { Height = 3, Width = 80});
                    MainVerticalStack.Add(new Campo(string.Empty, string.Empty, this.Estilo, AlinhamentoHorizontal.Centro) { Height = 3, IsConteudoNegrito = false });
                }

                // Unlike the other two texts, this one also depends on the orientation and the
                // issuing system read from verProc.
                var infAdic = ViewModel.Vm_NFCe.TextoAdicional(viewModel.Orientacao, viewModel.Sistema);

                if (!string.IsNullOrEmpty(infAdic))
                {
                    MainVerticalStack.Add(new CampoMultilinha("DADOS ADICIONAIS:", infAdic, this.Estilo, AlinhamentoHorizontal.Esquerda) { Height = 3, Width = 80 });
                    MainVerticalStack.Add(new Campo(string.Empty, string.Empty, this.Estilo, AlinhamentoHorizontal.Centro) { Height = 3, IsConteudoNegrito = false });
                }

                var infFisco = ViewModel.Vm_NFCe.TextoAdicionalFisco();

                if(!string.IsNullOrEmpty(infFisco))
                {
                    MainVerticalStack.Add(new CampoMultilinha("DADOS FISCO:", infFisco, this.Estilo, AlinhamentoHorizontal.Esquerda) { Height = 3, Width = 80 });
                    MainVerticalStack.Add(new Campo(string.Empty, string.Empty, this.Estilo, AlinhamentoHorizontal.Centro) { Height = 3, IsConteudoNegrito = false });
                }

                MainVerticalStack.Add(new Campo(string.Empty, string.Empty, this.Estilo, AlinhamentoHorizontal.Centro){ Height = 3, IsConteudoNegrito = false });
                MainVerticalStack.Add(new Campo(string.Empty, "Consulta via leitor de QR Code", this.Estilo, AlinhamentoHorizontal.Centro) { Height = 3, IsConteudoNegrito = false });
                // The QR code sits in a row AlturaMinima high; the same value sets the side of the
                // square image drawn in it.
                MainVerticalStack.Add(new FlexibleLine { Height = AlturaMinima }.ComElemento(new NFCe_BlocoDadosAdicionais_QrCode(viewModel.Vm_NFCe.UrlConsultaQrCode, this.Estilo)).ComLarguras(new float[] { 0 }));
                MainVerticalStack.Add(new Campo(string.Empty, string.Empty, this.Estilo, AlinhamentoHorizontal.Centro) { Height = 3, IsConteudoNegrito = false });
                // ProtocoloAutorizacao is filled only when the XML carries a protocol with
                // infProt, so otherwise this row shows just the label.
                MainVerticalStack.Add(new Campo(string.Empty, "Protocolo de Autorização: " + ViewModel.Vm_NFCe.ProtocoloAutorizacao, this.Estilo, AlinhamentoHorizontal.Centro) { Height = 3, IsConteudoNegrito = false });
                MainVerticalStack.Add(new LinhaTracejada(1));
                // The footer is created with this block's BoundingBox as it stands while the
                // constructor runs, shrunk by 0.75.
                MainVerticalStack.Add(new ElementoBase[] { Utils.CreateRodape(BoundingBox.InflatedRetangle(0.75f), this.Estilo.CriarFonteNegrito(6)) });
            }

            public override void Draw(Gfx gfx, bool PossuiContorno, Document danfe)
            {
                base.Draw(gfx, PossuiContorno, danfe);
            }

            /// <summary>
            /// Draws the QR image built from the query URL; with an empty URL nothing besides the
            /// base drawing is done.
            /// </summary>
            private class NFCe_BlocoDadosAdicionais_QrCode : ElementoBase
            {
                public string Code { get; private set; }

                public NFCe_BlocoDadosAdicionais_QrCode(string code, Estilo estilo) : base(estilo)
                {
                    Code = code;
                }

                public override void Draw(Gfx gfx, bool PossuiContorno, Document danfe)
                {
                    base.Draw(gfx, PossuiContorno, danfe);

                    var boundingBox = BoundingBox.InflatedRetangle(0.75f);

                    if (!string.IsNullOrEmpty(Code))
                    {
                        // The QrCode object creates the image inside the PDF document passed to
                        // Draw; only its Logo XObject is placed on the page.
                        var qrCode = new QrCode(Code, danfe, Estilo, false);

                        if(qrCode.Logo != null)
                        {
                            // The image is a square of side AlturaMinima, offset 20 from the left
                            // of the shrunk box so it sits near the middle of the 80 mm column.
                            var logoBoundingBox = new RectangleF(boundingBox.X + 20, boundingBox.Y, AlturaMinima, AlturaMinima);
                            boundingBox = boundingBox.CutLeft(AlturaMinima);

                            gfx.ShowXObject(qrCode.Logo, logoBoundingBox);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// === Bloco Tabela de Produtos ==
        /// </summary>
        private class NFCe_BlocoTabelaProdutosServicos : ElementoBase
        {
            /// <summary>
            /// Header drawn above the table; its height decides where RetanguloTabela begins.
            /// </summary>
            public CabecalhoBloco CabecalhoBloco { get; private set; }

            public override Tabela Tabela { get; set; }

            public DanfeViewModel ViewModel { get; private set; }

            /// <summary>
            /// The area left for the table is the element's box minus the header height at the top.
            /// </summary>
            public RectangleF RetanguloTabela => BoundingBox.CutTop(CabecalhoBloco.Height);

            /// <summary>
            /// The table counts as fully drawn once its current row index reaches the number of
            /// products, which lets the paging code stop adding pages.
            /// </summary>
            public override bool CompletamenteDesenhada => Tabela.LinhaAtual == ViewModel.Vm_NFCe.Produtos.Count;

            public NFCe_BlocoTabelaProdutosServicos(DanfeViewModel viewModel, Estilo estilo) : base(estilo)
            {
                this.ViewModel = viewModel ?? throw new ArgumentNullException("viewModel");

                Tabela = new Tabela(false, this.Estilo);

                // With a sale ID the header is centred and carries "***CV: …***"; without one it
                // reads "DETALHAMENTO DA VENDA" aligned left.
                if (string.IsNullOrEmpty(this.ViewModel.Vm_NFCe.IDVenda))
                {
                    this.CabecalhoBloco = new CabecalhoBloco(this.Estilo, "DETALHAMENTO DA VENDA", AlinhamentoHorizontal.Esquerda);
                }
                else
                {
                    this.CabecalhoBloco = new CabecalhoBloco(this.Estilo, "DETALHAMENTO DA VENDA ***CV: " + this.ViewModel.Vm_NFCe.IDVenda + "***", AlinhamentoHorizontal.Centro);
                }

                Tabela = new Tabela(false, this.Estilo);

                // Eight base columns; each row added below must supply exactly as many cells as
                // there are columns, in this order.
                Tabela.ComColuna(32, AlinhamentoHorizontal.Centro, 0, false, new string[] { "CÓDIGO ITEM" })
                      .ComColuna(0, AlinhamentoHorizontal.Esquerda, 0, false, new string[] { "DESCRIÇÃO ITEM(S)" })
                      .ComColuna(18, AlinhamentoHorizontal.Centro, 1, false, new string[] { "CEST" })
                      .ComColuna(19, AlinhamentoHorizontal.Centro, 1, false, new string[] { "NCM" })
                      .ComColuna(15, AlinhamentoHorizontal.Direita, 1, false, new string[] { "QTD" })
                      .ComColuna(9, AlinhamentoHorizontal.Centro, 1, false, new string[] { "UN" })
                      .ComColuna(19, AlinhamentoHorizontal.Direita, 1, false, new string[] { "VL UNIT" })
                      .ComColuna(20, AlinhamentoHorizontal.Direita, 1, false, new string[] { "VL TOTAL" });

                // Two meter columns are appended only when the shared static flag is set; rows at
                // the matching branch below then carry ten cells instead of eight.
                if(IDocAux_NFCe._IsShowEncerrante)
                {
                    Tabela.ComColuna(50, AlinhamentoHorizontal.Direita, 2, false, new string[] { "E. INICIAL" })
                          .ComColuna(50, AlinhamentoHorizontal.Direita, 2, false, new string[] { "E. FINAL" });
                }

                foreach (var produto in this.ViewModel.Vm_NFCe.Produtos)
                {
                    if (IDocAux_NFCe._IsShowEncerrante)
                    {
                        // Quantity and unit price use three decimals and total uses the default;
                        // both meter cells are empty when EncInicial is zero or less, even if
                        // EncFinal has a value.
                        Tabela.AdicionarLinha(new List<string> { produto.Codigo, produto.DescricaoCompleta.ToSubstringDelimiter(0, 35), produto.Cest, produto.Ncm, Formatador.FormatarCasaDecimal(produto.Quantidade, 3), produto.Unidade, Formatador.FormatarCasaDecimal(produto.ValorUnitario, 3), Formatador.FormatarCasaDecimal(produto.ValorTotal), produto.EncInicial <= 0 ? string.Empty : Formatador.FormatarCasaDecimal(produto.EncInicial), produto.EncInicial <= 0 ? string.Empty : Formatador.FormatarCasaDecimal(produto.EncFinal) });
                    }
                    else
                    {
                        Tabela.AdicionarLinha(new List<string> { produto.Codigo, produto.DescricaoCompleta.ToSubstringDelimiter(0, 35), produto.Cest, produto.Ncm, Formatador.FormatarCasaDecimal(produto.Quantidade, 3), produto.Unidade, Formatador.FormatarCasaDecimal(produto.ValorUnitario, 3), Formatador.FormatarCasaDecimal(produto.ValorTotal) });
                    }
                }

                // Runs after every row is in, so column widths can take the final cell contents
                // into account.
                Tabela.AjustarLarguraColunas();
            }

            /// <summary>
            /// The table is positioned in the area below the header and drawn first; the header is
            /// then placed at the element's top-left with its full width.
            /// </summary>
            public override void Draw(Gfx gfx, bool PossuiContorno, Document danfe)
            {
                base.Draw(gfx, PossuiContorno, danfe);

                Tabela.SetPosition(RetanguloTabela.Location);
                Tabela.SetSize(RetanguloTabela.Size);
                Tabela.Draw(gfx, false, danfe);

                CabecalhoBloco.SetPosition(this.X, this.Y);
                CabecalhoBloco.Width = this.Width;
                CabecalhoBloco.Draw(gfx, false, danfe);
            }
        }

        #endregion
    }
}
