/*
 * Reads an NF-e process XML (nfeProc) into a DanfeViewModel and builds the layout blocks that draw
 * its auxiliary document in A4 portrait, landscape or 80 mm continuous formats. ReadXml
 * deserializes the text with Utils.UnSerializer and passes the object to the nested NFe_ReadXml,
 * which fills the model one section at a time. Bloco_Todos picks and orders the block classes for
 * the model's Orientacao, while Bloco_Canhoto, Bloco_Produtos and Bloco_Eventos return the receipt
 * stub and the product and event tables separately. Most blocks test Utils.OrientacaoA4 or
 * Utils.Orientacao80mm in their constructors to choose between the A4 field grid and narrow
 * receipt lines. The instance keeps a lazily built BaseDocAux whose format follows _Is80mm;
 * Bloco_Todos updates that flag and discards the base, so block calls made before it get a base
 * built for the non-80 mm format.
 */
using FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Blocos;
using FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Elementos;
using FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Graphics;
using FenteDex.BaseModels.Leiautes.DFe;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using FenteDex.Library.Extensions;
using FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Modelo;
using FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar;

namespace FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar
{
    /// <summary>
    /// Implementação de DocumentoAuxiliar da Nota Fiscal
    /// Eletrônica
    /// </summary>
    public class IDocAux_NFe : IDocAux
    {
        /// <summary>
        /// Used twice: ReadXml rejects any document whose ide.mod differs from it, and
        /// Identificacao_DFe_From compares it with the model code cut from each referenced key to
        /// put that key in the NF-e group.
        /// </summary>
        private const string Modelo = "55";
        /// <summary>
        /// Default for UrlConsultaChaveAcesso. ReadXml replaces it when infNFeSupl.urlChave is
        /// present, and the 80 mm destinatário block prints whichever value remains under "Consulte
        /// pela Chave de Acesso em:".
        /// </summary>
        private const string UrlSiteCTe = "www.nfe.fazenda.gov.br/portal";

        /// <summary>
        /// One document base per instance; NFe_BlocoCalculoImposto reads it through the view
        /// model's DocAuxiliar in EstiloModify. The constructor and Bloco_Todos both clear it, so
        /// the next BaseDoc read rebuilds it for the current format.
        /// </summary>
        private BaseDocAux _BaseDoc = null!;
        /// <summary>
        /// False after construction. Bloco_Todos sets it from the orientation before clearing
        /// _BaseDoc, so the BaseDocAux rebuilt on the next BaseDoc read is created with the
        /// matching 80 mm flag.
        /// </summary>
        private bool _Is80mm = false;
        /// <summary>
        /// Static, so one value is shared by every instance in the process. Each constructor call
        /// overwrites it, and the product tables of all instances then read the most recent value
        /// when deciding whether to print encerrante readings.
        /// </summary>
        private static bool _IsShowEncerrante = false;

        /// <summary>
        /// A new list is built on every read. Bloco_Todos checks the view model's orientation
        /// against it and throws InvalidOperationException for any orientation not listed.
        /// </summary>
        public List<Orientacao> OrientacaosDisponiveis => new List<Orientacao> { Orientacao.Retrato, Orientacao.Paisagem, Orientacao.Continuo_80mm, Orientacao.Continuo_80mmEmA4 };

        /// <summary>
        /// Built anew on each read, in the same way as OrientacaosDisponiveis.
        /// </summary>
        public List<StatusXML> XmlsDisponiveis => new List<StatusXML> { StatusXML.Autorizacao, StatusXML.Cancelamento, StatusXML.Evento };

        public BaseDocAux BaseDoc
        {
            get
            {
                // Lazy creation: the first read after construction or after Bloco_Todos clears the
                // field creates a BaseDocAux with the current _Is80mm value. Later reads return
                // that same instance until the next clear.
                if (_BaseDoc == null) { _BaseDoc = new BaseDocAux(this._Is80mm); }

                return _BaseDoc;
            }
        }

        /// <summary>
        /// Implementação de DocumentoAuxiliar da Nota Fiscal
        /// Eletrônica
        /// </summary>
        public IDocAux_NFe(bool IsShowEncerrante)
        {
            // With the flag false, any BaseDoc read before the first Bloco_Todos call, for example
            // through Bloco_Canhoto, gets a base built for the non-80 mm format.
            this._Is80mm = false;
            // Writing the static field changes the encerrante setting for every other live
            // instance as well, not just this one.
            _IsShowEncerrante = IsShowEncerrante;
        }

        /// <summary>
        /// NFe_ReadXml
        /// </summary>
        private class NFe_ReadXml
        {
            /// <summary>
            /// Builds the view model from top to bottom: model-code check, header fields from ide,
            /// query URLs, receipt time, then one helper per XML section, then the IRRF text and
            /// the authorization line. Any int.Parse or DateTime.Parse that meets a malformed field
            /// throws and ends the whole read, so no partly filled model is returned.
            /// </summary>
            public DanfeViewModel ReadXml(nfeProc Documento)
            {
                var model = new DanfeViewModel();

                var infNfe = Documento.NFe.infNFe;
                // Only the first protocol is used here, for the receipt time and the authorization
                // line. It is null when the list is empty, and the uses below check for that.
                var protNFe = Documento.Protocolo.FirstOrDefault();

                // The check runs before any field is copied, so a document of another model ends
                // the read with NotSupportedException at once.
                if (infNfe.ide.mod != Modelo)
                {
                    throw new NotSupportedException("Modelo difere de 55 (55) para este documento.");
                }

                // tpAmb and tpNF go through int.Parse, so an empty or non-numeric value throws
                // FormatException here.
                model.TipoAmbiente = int.Parse(infNfe.ide.tpAmb);
                model.TipoNF = int.Parse(infNfe.ide.tpNF);
                model.VersionXml = infNfe.versao;
                model.Sistema = infNfe.ide.verProc;
                // The default is written first so that the urlChave test below can replace it only
                // when the supplement carries a non-empty value.
                model.Vm_NFe.UrlConsultaChaveAcesso = UrlSiteCTe;

                if (!string.IsNullOrEmpty(Documento.NFe.infNFeSupl?.urlChave))
                {
                    model.Vm_NFe.UrlConsultaChaveAcesso = Documento.NFe.infNFeSupl?.urlChave;
                }

                // When qrCode is absent or empty, UrlConsultaQrCode is left as the view model set
                // it.
                if (!string.IsNullOrEmpty(Documento.NFe.infNFeSupl?.qrCode))
                {
                    model.Vm_NFe.UrlConsultaQrCode = Documento.NFe.infNFeSupl?.qrCode;
                }

                if (protNFe != null)
                {
                    // DataHoraRecto has to be filled here, before the premiação region formats it
                    // into ProtocoloAutorizacao. DateTime.Parse reads the text with the current
                    // culture.
                    model.Vm_NFe.DataHoraRecto = DateTime.Parse(protNFe.infProt.dhRecbto);
                }
                // Identification runs first; the section helpers after it each write their own
                // part of Vm_NFe, and none of them reads what another wrote, except
                // CalculoImposto_DFe_From.
                Identificacao_DFe_From(model.Vm_NFe, Documento, protNFe);
                Emitente_DFe_From(model.Vm_NFe, infNfe.emit);
                Destinatario_DFe_From(model.Vm_NFe, infNfe.dest);
                Compra_DFe_From(model.Vm_NFe, infNfe.compra);
                Produto_DFe_From(model.Vm_NFe, infNfe.det);
                Pagamentos_DFe_From(model.Vm_NFe, infNfe.pag);
                Duplicatas_DFe_From(model.Vm_NFe, infNfe.cobr);
                // CalculoImposto_DFe_From copies model.Emitente.IM into the ISSQN data, so it must
                // stay after Emitente_DFe_From or the inscrição municipal would be read from an
                // unfilled emitente.
                CalculoImposto_DFe_From(model.Vm_NFe, infNfe.total);
                Transportadora_DFe_From(model.Vm_NFe, infNfe.transp);
                InformaçõesAdicionais_DFe_From(model.Vm_NFe, infNfe.infAdic);
                // Takes the whole infNFe rather than ide because it chooses its parsing path from
                // infNFe.versao.
                ExtrairDatas_DFe_From(model.Vm_NFe, infNfe);
                // Gets the outer DanfeViewModel, not Vm_NFe, because IsDenegada and IsCancelada
                // live on the outer model while the event list lives on Vm_NFe.
                StatusNFe_DFe_From(model, Documento);

                #region [IRRF]

                if (infNfe.total.retTrib != null && infNfe.total.retTrib.vBCIRRF.ToDecimal() != 0)
                {
                    // Effective rate as a percentage of the withheld base, rounded to two places.
                    // Example: vIRRF 15.00 over vBCIRRF 1000.00 gives 1.50. A missing or zero base
                    // skips the IRRF text.
                    decimal aliquota = Math.Round(infNfe.total.retTrib.vIRRF.ToDecimal() * 100 / infNfe.total.retTrib.vBCIRRF.ToDecimal(), 2);

                    // vIRRF is joined as the raw XML text while the rate goes through
                    // FormatValue(2). With vIRRF "15.00" and a rate of 1.50 the text reads "IRRF
                    // de R$ 15.00 com aliq. total de " followed by the formatted rate.
                    model.Vm_NFe.InformacoesIRRF = "IRRF de R$ " + infNfe.total.retTrib.vIRRF + " com aliq. total de " + aliquota.FormatValue(2) + "% conforme art. 64 da Lei 9430/1996 - NFe";
                }

                #endregion [IRRF]

                #region [Programa de premiação]

                // The authorization line and the prize-program message need both a protocol and
                // its infProt. The other two branches only write to the console, so
                // ProtocoloAutorizacao stays unset.
                if (protNFe == null) { Console.Write("Nada Faz!!!"); }
                else if (protNFe.infProt == null) { Console.Write("Nada Faz!!!"); }
                else
                {
                    // Formats "nProt - receipt date/time" with Formatador.Cultura; the date comes
                    // from DataHoraRecto, which was filled earlier from the same protocol.
                    model.Vm_NFe.ProtocoloAutorizacao = string.Format(Formatador.Cultura, "{0} - {1}", protNFe.infProt.nProt, Formatador.FormatarDataHora(model.Vm_NFe.DataHoraRecto));
                    // The helper reads the first protocol again from the process itself instead of
                    // taking protNFe as a parameter.
                    StatusProgramaPremiacao_DFe_From(model.Vm_NFe, Documento);
                }

                #endregion [Programa de premiação]

                return model;
            }
            #region [METODOS: NFe_READXML]

            /// <summary>
            /// Identificacao_DFe_From
            /// </summary>
            private void Identificacao_DFe_From(vm_NFe model, nfeProc proc, protNFe? protNFe)
            {
                // The number from tpEmis is cast straight to FormaEmissao, so an integer with no
                // named member still becomes an enum value and only misses the contingency test
                // below.
                model.TipoEmissao = (FormaEmissao)int.Parse(proc.NFe.infNFe.ide.tpEmis);
                model.NfNumero = int.Parse(proc.NFe.infNFe.ide.nNF);
                model.NfSerie = int.Parse(proc.NFe.infNFe.ide.serie);
                model.NaturezaOperacao = proc.NFe.infNFe.ide.natOp;
                // Drops the first three characters of Id. The rest is what the identification
                // block formats, the barcodes encode and the 80 mm layout prints as the access
                // key.
                model.ChaveAcesso = proc.NFe.infNFe.Id.Substring(3);

                // Without a protocol, the status code and message stay at their defaults.
                if (protNFe != null)
                {
                    model.CodigoStatusReposta = int.Parse(protNFe.infProt.cStat);
                    model.DescricaoStatusReposta = protNFe.infProt.xMotivo;
                }

                // One builder per kind of reference. Each gathers numbers separated by commas and,
                // if not empty, becomes one labelled line in NotasFiscaisReferenciadas.
                var NotasFiscaisNFe = new StringBuilder();
                var NotasFiscaisCTe = new StringBuilder();
                var NotasFiscaisCFe = new StringBuilder();
                var NotasFiscaisNFCe = new StringBuilder();
                var NotasFiscaisECF = new StringBuilder();
                var NotasFiscaisNF_PROD = new StringBuilder();
                var NotasFiscaisNF_Modelo01A = new StringBuilder();

                // NFref must not be null for ToList. References are walked in XML order, which is
                // the order the numbers appear within each line.
                var nfRefTipo = proc.NFe.infNFe.ide.NFref.ToList();

                foreach (var item in nfRefTipo)
                {
                    // refNFe wins when it is non-empty. Otherwise only the first non-null of
                    // refECF, refNFP and refNF, tested in that order, adds a number.
                    if (!string.IsNullOrEmpty(item.refNFe))
                    {
                        // The two characters at index 20 are compared with model codes, and the
                        // nine characters from index 25 become the number shown. A key shorter
                        // than 34 characters makes Substring throw ArgumentOutOfRangeException.
                        string _nfCod = item.refNFe.Substring(20, 2);
                        string _nfRef = item.refNFe.Substring(25, 9);

                        // Only the codes 55, 57, 59 and 65 have a group. A referenced key with any
                        // other code in that position is skipped and appears in no line.
                        if (_nfCod == Modelo)
                        {
                            // The separator is added only when the builder already has text.
                            // Adding 000000123 and then 000000456 gives "000000123, 000000456".
                            NotasFiscaisNFe.Append((NotasFiscaisNFe.ToString() == string.Empty ? string.Empty : ", ") + _nfRef);
                        }
                        else if (_nfCod == "57")
                        {
                            NotasFiscaisCTe.Append((NotasFiscaisCTe.ToString() == string.Empty ? string.Empty : ", ") + _nfRef);
                        }
                        else if (_nfCod == "59")
                        {
                            NotasFiscaisCFe.Append((NotasFiscaisCFe.ToString() == string.Empty ? string.Empty : ", ") + _nfRef);
                        }
                        else if (_nfCod == "65")
                        {
                            NotasFiscaisNFCe.Append((NotasFiscaisNFCe.ToString() == string.Empty ? string.Empty : ", ") + _nfRef);
                        }
                    }
                    else if (item.refECF != null)
                    {
                        NotasFiscaisECF.Append((NotasFiscaisECF.ToString() == string.Empty ? string.Empty : ", ") + item.refECF.nCOO);
                    }
                    else if (item.refNFP != null)
                    {
                        NotasFiscaisNF_PROD.Append((NotasFiscaisNF_PROD.ToString() == string.Empty ? string.Empty : ", ") + item.refNFP.nNF);
                    }
                    else if (item.refNF != null)
                    {
                        NotasFiscaisNF_Modelo01A.Append((NotasFiscaisNF_Modelo01A.ToString() == string.Empty ? string.Empty : ", ") + item.refNF.nNF);
                    }
                }

                // Lines are added in a fixed order (NF-e, CT-e, CF-e, NFC-e, ECF, NF Prod., NF A1)
                // whatever the order of the references in the XML, and an empty group adds
                // nothing.
                if (!string.IsNullOrEmpty(NotasFiscaisNFe.ToString()))
                {
                    model.NotasFiscaisReferenciadas.Add($"NF-e.: {NotasFiscaisNFe.ToString()}");
                }
                if (!string.IsNullOrEmpty(NotasFiscaisCTe.ToString()))
                {
                    model.NotasFiscaisReferenciadas.Add($"CT-e.: {NotasFiscaisCTe.ToString()}");
                }
                if (!string.IsNullOrEmpty(NotasFiscaisCFe.ToString()))
                {
                    model.NotasFiscaisReferenciadas.Add($"CF-e.: {NotasFiscaisCFe.ToString()}");
                }
                if (!string.IsNullOrEmpty(NotasFiscaisNFCe.ToString()))
                {
                    model.NotasFiscaisReferenciadas.Add($"NFC-e.: {NotasFiscaisNFCe.ToString()}");
                }
                if (!string.IsNullOrEmpty(NotasFiscaisECF.ToString()))
                {
                    model.NotasFiscaisReferenciadas.Add($"ECF: {NotasFiscaisECF.ToString()}");
                }
                if (!string.IsNullOrEmpty(NotasFiscaisNF_PROD.ToString()))
                {
                    model.NotasFiscaisReferenciadas.Add($"NF Prod.: {NotasFiscaisNF_PROD.ToString()}");
                }
                if (!string.IsNullOrEmpty(NotasFiscaisNF_Modelo01A.ToString()))
                {
                    model.NotasFiscaisReferenciadas.Add($"NF A1: {NotasFiscaisNF_Modelo01A.ToString()}");
                }

                // Tratar quando se tenta extrair uma data inválida
                if (model.TipoEmissao == FormaEmissao.ContingenciaSVCAN || model.TipoEmissao == FormaEmissao.ContingenciaSVCRS)
                {
                    // Only the two SVC contingency forms read these fields. A null dhCont leaves
                    // the date unset, but an empty string still reaches DateTime.Parse and throws
                    // FormatException.
                    if (proc.NFe.infNFe.ide.dhCont != null)
                    {
                        model.ContingenciaDataHora = DateTime.Parse(proc.NFe.infNFe.ide.dhCont);
                    }

                    model.ContingenciaJustificativa = proc.NFe.infNFe.ide.xJust;
                }
            }

            /// <summary>
            /// Emitente_DFe_From
            /// </summary>
            private void Emitente_DFe_From(vm_NFe model, emit emitente)
            {
                // CnpjCpf takes the CNPJ when it is not blank and falls back to CPF otherwise, so
                // a person issuer still gets a document number. The same rule is used for
                // destinatário and transportadora.
                model.Emitente = new EmpresaViewModel
                {
                    RazaoSocial = emitente.xNome,
                    CnpjCpf = !string.IsNullOrWhiteSpace(emitente.CNPJ) ? emitente.CNPJ : emitente.CPF,
                    Ie = emitente.IE,
                    IeSt = emitente.IEST,
                    IM = emitente.IM,
                    CRT = emitente.CRT,
                    NomeFantasia = emitente.xFant
                };

                // The pattern binds enderEmit only when it is not null; without an address group
                // the address fields keep their defaults.
                if (emitente.enderEmit is { } endEmit)
                {
                    model.Emitente.EnderecoLogadrouro = endEmit.xLgr;
                    model.Emitente.EnderecoNumero = endEmit.nro;
                    model.Emitente.EnderecoBairro = endEmit.xBairro;
                    model.Emitente.Municipio = endEmit.xMun;
                    model.Emitente.EnderecoUf = endEmit.UF;
                    model.Emitente.EnderecoCep = endEmit.CEP;
                    model.Emitente.Telefone = endEmit.fone;
                }
            }

            /// <summary>
            /// Destinatario_DFe_From
            /// </summary>
            private void Destinatario_DFe_From(vm_NFe model, dest? destinatario)
            {
                // With no dest group, model.Destinatario is left as vm_NFe set it up. The 80 mm
                // destinatário block still reads its CnpjCpf to decide between identified and
                // unidentified consumer.
                if (destinatario != null)
                {
                    model.Destinatario = new EmpresaViewModel
                    {
                        RazaoSocial = destinatario.xNome,
                        CnpjCpf = !string.IsNullOrWhiteSpace(destinatario.CNPJ) ? destinatario.CNPJ : destinatario.CPF,
                        Ie = destinatario.IE,
                        Email = destinatario.email
                    };
                    if (destinatario.enderDest is { } endDest)
                    {
                        model.Destinatario.EnderecoLogadrouro = endDest.xLgr;
                        model.Destinatario.EnderecoNumero = endDest.nro;
                        model.Destinatario.EnderecoBairro = endDest.xBairro;
                        model.Destinatario.Municipio = endDest.xMun;
                        model.Destinatario.EnderecoUf = endDest.UF;
                        model.Destinatario.EnderecoCep = endDest.CEP;
                        model.Destinatario.Telefone = endDest.fone;
                    }
                }
            }

            /// <summary>
            /// Compra_DFe_From
            /// </summary>
            private void Compra_DFe_From(vm_NFe model, compra? compra)
            {
                // The purchase group is optional; without it contract, commitment note and order
                // stay at their defaults.
                if (compra != null)
                {
                    model.Contrato = compra.xCont;
                    model.NotaEmpenho = compra.xNEmp;
                    model.Pedido = compra.xPed;
                }
            }

            /// <summary>
            /// Produto_DFe_From
            /// </summary>
            private void Produto_DFe_From(vm_NFe model, List<det> produtos)
            {
                // One ProdutoViewModel per det, in XML order, which is the row order in the
                // product tables. produtos must not be null.
                foreach (var produto in produtos)
                {
                    var vm_produto = new ProdutoViewModel
                    {
                        CodigoItem = int.Parse(produto.nItem),
                        Codigo = produto.prod.cProd,
                        Descricao = produto.prod.xProd,
                        Cest = produto.prod.CEST,
                        Ncm = produto.prod.NCM,
                        Cfop = int.Parse(produto.prod.CFOP),
                        Unidade = produto.prod.uCom,
                        Quantidade = produto.prod.qCom.ToDouble(),
                        ValorUnitario = produto.prod.vUnCom.ToDouble(),
                        ValorTotal = produto.prod.vProd.ToDouble(),
                        ValorDesconto = produto.prod.vDesc.ToDouble(),
                        ValorAcrescimo = produto.prod.vOutro.ToDouble(),
                        InformacoesAdicionais = produto.infAdProd,
                        IsCombustivel = produto.prod.comb != null
                    };

                    // Encerrante readings are copied only when the fuel group has an encerrante;
                    // otherwise EncInicial and EncFinal keep their defaults, which the product
                    // tables test before printing readings.
                    if (produto.prod.comb?.encerrante is { } encerrante)
                    {
                        vm_produto.EncInicial = encerrante.vEncIni.ToDouble();
                        vm_produto.EncFinal = encerrante.vEncFin.ToDouble();
                    }
                    if (produto.imposto is { } imposto)
                    {
                        if (imposto.ICMS != null)
                        {
                            // Each entry of ICMSList overwrites the same fields, so when more than
                            // one is present the last one decides the values and the OCst code.
                            // OCst joins orig, CST and CSOSN in that order.
                            foreach (var icms in imposto.ICMS.ICMSList())
                            {
                                vm_produto.ValorIcms = icms.vICMS.ToDouble();
                                vm_produto.BaseIcms = icms.vBC.ToDouble();
                                vm_produto.AliquotaIcms = icms.pICMS.ToDouble();

                                vm_produto.OCst = icms.orig + icms.CST + icms.CSOSN;
                            }
                        }
                        if (imposto.IPI != null)
                        {
                            // Only the IPITrib form supplies values; any other IPI form leaves IPI
                            // amount and rate at their defaults.
                            if (imposto.IPI.IPITrib is { } iPITrib)
                            {
                                vm_produto.ValorIpi = iPITrib.vIPI.ToDouble();
                                vm_produto.AliquotaIpi = iPITrib.pIPI.ToDouble();
                            }
                        }
                    }
                    model.Produtos.Add(vm_produto);
                }
            }

            /// <summary>
            /// Pagamentos_DFe_From
            /// </summary>
            private void Pagamentos_DFe_From(vm_NFe model, pag? pagamentos)
            {
                if (pagamentos != null)
                {
                    // Troco is stored once per document; detPag must not be null for the loop.
                    model.valorTroco = pagamentos.vTroco.ToDouble();

                    foreach (var pagto in pagamentos.detPag)
                    {
                        var vm_pagto = new PagamentoViewModel
                        {
                            valorPagto = pagto.vPag.ToDouble()
                        };

                        // The indicator and the payment form are turned into text by the view
                        // model's lookups only when the codes are present; a non-numeric code
                        // makes int.Parse throw.
                        if (!string.IsNullOrEmpty(pagto.indPag))
                        {
                            vm_pagto.indicadorPgto = vm_pagto.Get_indicadorPgto(int.Parse(pagto.indPag));
                        }

                        if (!string.IsNullOrEmpty(pagto.tPag))
                        {
                            vm_pagto.FormaPgto = vm_pagto.Get_FormaPgto(int.Parse(pagto.tPag));
                        }

                        // Card data is the only source of Bandeira. The 80 mm tax block lists in
                        // "RELAÇÃO CARTÕES" only the payments whose Bandeira ended up non-empty.
                        if (pagto.card != null)
                        {
                            vm_pagto.CodigoAutorizacao = pagto.card?.cAut;
                            vm_pagto.CNPJ = pagto.card?.CNPJ;
                            if (!string.IsNullOrEmpty(pagto.card?.tpIntegra))
                            {
                                vm_pagto.tipoIntegracao = vm_pagto.Get_tipoIntegracao(int.Parse(pagto.card?.tpIntegra));
                            }
                            if (!string.IsNullOrEmpty(pagto.card?.tBand))
                            {
                                vm_pagto.Bandeira = vm_pagto.Get_Bandeira(int.Parse(pagto.card?.tBand));
                            }
                        }
                        model.Pagamentos.Add(vm_pagto);
                    }
                }
            }

            /// <summary>
            /// Duplicatas_DFe_From
            /// </summary>
            private void Duplicatas_DFe_From(vm_NFe model, cobr? cobranca)
            {
                if (cobranca != null)
                {
                    // One DuplicataViewModel per dup, in XML order. dVenc goes through
                    // DateTime.Parse, so a missing or malformed due date throws. The A4 duplicata
                    // block lays these out in rows.
                    foreach (var dup in cobranca.dup)
                    {
                        var vm_dup = new DuplicataViewModel
                        {
                            Numero = dup.nDup,
                            Valor = dup.vDup.ToDouble(),
                            Vecimento = DateTime.Parse(dup.dVenc)
                        };

                        model.Duplicatas.Add(vm_dup);
                    }
                }
            }

            /// <summary>
            /// CalculoImposto_DFe_From
            /// </summary>
            private void CalculoImposto_DFe_From(vm_NFe model, total total)
            {
                // ICMSTot is read without a null test, so the totals group must be present for
                // every document passed in.
                var icmsTot = total.ICMSTot;
                model.CalculoImposto.ValorAproximadoTributos = icmsTot.vTotTrib.ToDouble();
                model.CalculoImposto.BaseCalculoIcms = icmsTot.vBC.ToDouble();
                model.CalculoImposto.ValorIcms = icmsTot.vICMS.ToDouble();
                model.CalculoImposto.BaseCalculoIcmsSt = icmsTot.vBCST.ToDouble();
                model.CalculoImposto.ValorIcmsSt = icmsTot.vST.ToDouble();
                model.CalculoImposto.ValorTotalProdutos = icmsTot.vProd.ToDouble();
                model.CalculoImposto.ValorFrete = icmsTot.vFrete.ToDouble();
                model.CalculoImposto.ValorSeguro = icmsTot.vSeg.ToDouble();
                model.CalculoImposto.Desconto = icmsTot.vDesc.ToDouble();
                model.CalculoImposto.ValorII = icmsTot.vII.ToDouble();
                model.CalculoImposto.ValorIpi = icmsTot.vIPI.ToDouble();
                model.CalculoImposto.ValorPis = icmsTot.vPIS.ToDouble();
                model.CalculoImposto.ValorCofins = icmsTot.vCOFINS.ToDouble();
                model.CalculoImposto.OutrasDespesas = icmsTot.vOutro.ToDouble();
                model.CalculoImposto.ValorTotalNota = icmsTot.vNF.ToDouble();
                //valor fundo combate a pobreza                 
                model.CalculoImposto.vFCPUFDest = icmsTot.vFCPUFDest.ToDouble();
                //valor total de icms DIFAL para o destino 
                model.CalculoImposto.vICMSUFDest = icmsTot.vICMSUFDest.ToDouble();
                //valor total de ICMS DIFAL para o remetente
                model.CalculoImposto.vICMSUFRemet = icmsTot.vICMSUFRemet.ToDouble();

                // Mostrar becomes true only when ISSQNtot is present; NFe_BlocoCalculoIssqn reads
                // it to decide whether to show a header and fields at all.
                var ISSQNtot = total.ISSQNtot;
                if (ISSQNtot != null)
                {
                    model.CalculoIssqn.InscricaoMunicipal = model.Emitente.IM;
                    model.CalculoIssqn.BaseIssqn = ISSQNtot.vBC.ToDouble();
                    model.CalculoIssqn.ValorTotalServicos = ISSQNtot.vServ.ToDouble();
                    model.CalculoIssqn.ValorIssqn = ISSQNtot.vISS.ToDouble();
                    model.CalculoIssqn.Mostrar = true;
                }
                // When the IS total is absent, ValorIs keeps its default, and the A4 tax block
                // still prints it in the second row.
                var IsTot = total.ISTot;
                if (IsTot != null)
                {
                    //IS
                    model.CalculoImposto.ValorIs = IsTot.vIS.ToDouble();
                }

                // CBS and IBS are read from the inner groups without a null test, so when
                // IBSCBSTot is present both CBS and IBS must be present too.
                var IBSCBSTot = total.IBSCBSTot;
                if (IBSCBSTot != null)
                {
                    //CBS chk9.711
                    model.CalculoImposto.ValorCbs = IBSCBSTot.CBS.Valor.ToDouble();
                    //IBS chk9.710
                    model.CalculoImposto.ValorIbs = IBSCBSTot.IBS.Valor.ToDouble();
                }
            }

            /// <summary>
            /// Transportadora_DFe_From
            /// </summary>
            private void Transportadora_DFe_From(vm_NFe model, transp transporte)
            {

                // modFrete goes through int.Parse, so the transport group and its freight mode are
                // required.
                model.Transportadora.ModalidadeFrete = int.Parse(transporte.modFrete);

                // Vehicle data is optional; without it UF, RNTC and plate stay at their defaults.
                if (transporte.veicTransp != null)
                {
                    model.Transportadora.VeiculoUf = transporte.veicTransp.UF;
                    model.Transportadora.CodigoAntt = transporte.veicTransp.RNTC;
                    model.Transportadora.Placa = transporte.veicTransp.placa;
                }

                if (transporte.transporta != null)
                {
                    model.Transportadora.RazaoSocial = transporte.transporta.xNome;
                    model.Transportadora.EnderecoUf = transporte.transporta.UF;
                    model.Transportadora.CnpjCpf = !string.IsNullOrWhiteSpace(transporte.transporta.CNPJ) ? transporte.transporta.CNPJ : transporte.transporta.CPF;
                    model.Transportadora.EnderecoLogadrouro = transporte.transporta.xEnder;
                    model.Transportadora.Municipio = transporte.transporta.xMun;
                    model.Transportadora.Ie = transporte.transporta.IE;
                }

                // Only the first volume is read; any further vol entries do not appear on the
                // document. vol must not be null for FirstOrDefault.
                var volume = transporte.vol.FirstOrDefault();

                if (volume != null)
                {
                    model.Transportadora.QuantidadeVolumes = volume.qVol.ToDouble();
                    model.Transportadora.Especie = volume.esp;
                    model.Transportadora.Marca = volume.marca;
                    model.Transportadora.Numeracao = volume.nVol;
                    model.Transportadora.PesoBruto = volume.pesoB.ToDouble();
                    model.Transportadora.PesoLiquido = volume.pesoL.ToDouble();
                }
            }

            /// <summary>
            /// InformaçõesAdicionais_DFe_From
            /// </summary>
            private void InformaçõesAdicionais_DFe_From(vm_NFe model, infAdic infAdic)
            {
                if (infAdic != null)
                {
                    // Both texts are upper-cased; a null or empty value becomes string.Empty.
                    // Without infAdic both fields keep their defaults.
                    model.InformacoesAdicionais = string.IsNullOrEmpty(infAdic.infCpl) ? string.Empty : infAdic.infCpl.ToUpper();

                    model.InformacoesFisco = string.IsNullOrEmpty(infAdic.infAdFisco) ? string.Empty : infAdic.infAdFisco.ToUpper();
                }
            }

            /// <summary>
            /// ExtrairDatas_DFe_From
            /// </summary>
            private void ExtrairDatas_DFe_From(vm_NFe model, infNFe infNfe)
            {
                var ide = infNfe.ide;
                // For version 3 and above each date is parsed only when present. Older versions
                // take the path below, which parses both texts without an emptiness test.
                if (double.Parse(infNfe.versao) >= 3d)
                {
                    if (!string.IsNullOrEmpty(ide.dhEmi))
                    {
                        model.DataHoraEmissao = DateTime.Parse(ide.dhEmi);
                    }
                    if (!string.IsNullOrEmpty(ide.dhSaiEnt))
                    {
                        model.DataSaidaEntrada = DateTime.Parse(ide.dhSaiEnt);
                    }

                    // The hour is taken from the parsed date; a dhSaiEnt with time 14:30 gives
                    // HoraSaidaEntrada 14:30:00.
                    if (model.DataSaidaEntrada != null)
                    {
                        model.HoraSaidaEntrada = model.DataSaidaEntrada?.TimeOfDay;
                    }
                    return;
                }

                // Here DateTime.Parse runs on both texts directly, and the hour of exit comes from
                // TimeSpan.Parse of the same dhSaiEnt text.
                model.DataHoraEmissao = DateTime.Parse(ide.dhEmi);
                model.DataSaidaEntrada = DateTime.Parse(ide.dhSaiEnt);
                if (!string.IsNullOrWhiteSpace(ide.dhSaiEnt))
                {
                    model.HoraSaidaEntrada = TimeSpan.Parse(ide.dhSaiEnt);
                }
            }

            /// <summary>
            /// StatusNFe_DFe_From
            /// </summary>
            private void StatusNFe_DFe_From(DanfeViewModel model, nfeProc proc)
            {
                // A protocol with cStat 302 marks the document denegada and one with 101 marks it
                // cancelada; any protocol in the list counts, not just the first.
                model.IsDenegada = proc.Protocolo.Any(a => a.infProt.cStat == "302");
                model.IsCancelada = proc.Protocolo.Any(a => a.infProt.cStat == "101");

                // One EventosViewModel per entry. It starts from the sent event when present, then
                // the return overwrites or fills fields from it.
                foreach (var evento in proc.Eventos)
                {
                    var vm_evento = new EventosViewModel();
                    if (evento.Evento != null)
                    {
                        vm_evento = new EventosViewModel
                        {
                            DataHoraEnvio = DateTime.Parse(evento.Evento.infEvento.dhEvento),
                            SequenciaEvento = int.Parse(evento.Evento.infEvento.nSeqEvento),
                            TipoEvento = int.Parse(evento.Evento.infEvento.tpEvento),
                            Correcao = evento.Evento.infEvento.detEvento.xCorrecao,
                            Descricao = evento.Evento.infEvento.detEvento.descEvento
                        };
                    }

                    if (evento.retEvento != null)
                    {
                        // Once IsCancelada is true it stays true; otherwise a return whose
                        // tpEvento is 110111 sets it.
                        if (!model.IsCancelada)
                        {
                            model.IsCancelada = int.Parse(evento.retEvento.infEvento.tpEvento) == 110111;
                        }

                        // Sequence, type and description from the return overwrite those of the
                        // sent event. Correcao and DataHoraEnvio keep the sent values and fall
                        // back to the return only when empty.
                        vm_evento.SequenciaEvento = int.Parse(evento.retEvento.infEvento.nSeqEvento);
                        vm_evento.TipoEvento = int.Parse(evento.retEvento.infEvento.tpEvento);
                        vm_evento.Descricao = evento.retEvento.infEvento.xEvento;
                        vm_evento.Protocolo = evento.retEvento.infEvento.nProt;
                        vm_evento.DataHoraRecibimento = DateTime.Parse(evento.retEvento.infEvento.dhRegEvento);

                        if (string.IsNullOrEmpty(vm_evento.Correcao))
                        {
                            vm_evento.Correcao = evento.retEvento.infEvento.xEvento;
                        }

                        // This fallback fills DataHoraEnvio from dhRegEvento;
                        // NFe_BlocoTabelaEventos reads DataHoraEnvio through .Value when it builds
                        // each row.
                        if (vm_evento.DataHoraEnvio == null)
                        {
                            vm_evento.DataHoraEnvio = DateTime.Parse(evento.retEvento.infEvento.dhRegEvento);
                        }
                    }

                    model.Vm_NFe.Eventos.Add(vm_evento);
                }
            }
            /// <summary>
            /// StatusProgramaPremiacao_DFe_From
            /// </summary>
            private void StatusProgramaPremiacao_DFe_From(vm_NFe model, nfeProc proc)
            {
                // The caller runs this only when the first protocol and its infProt exist, so the
                // dereferences below depend on that order.
                var protNFe = proc.Protocolo.FirstOrDefault();

                // An empty cStat does nothing, a non-numeric one throws in int.Parse, and only
                // cStat 200 goes on to the state test.
                if (string.IsNullOrEmpty(protNFe.infProt.cStat)) { Console.Write("Nada faz!!!"); }
                else if (int.Parse(protNFe.infProt.cStat) == 200)
                {
                    var ufCodigo = proc.NFe.infNFe.ide.cUF;

                    // Each listed cUF code breaks out of the switch and reaches the assignment
                    // below; any other code returns, leaving InformacoesMensagemPromocional unset.
                    switch (ufCodigo)
                    {
                        case "11": break;
                        case "12": break;
                        case "13": break;
                        case "14": break;
                        case "15": break;
                        case "16": break;
                        case "17": break;
                        case "21": break;
                        case "22": break;
                        case "23": break;
                        case "24": break;
                        case "25": break;
                        case "26": break;
                        case "27": break;
                        case "28": break;
                        case "29": break;
                        case "31": break;
                        case "32": break;
                        case "33": break;
                        case "35": break;
                        case "41": break;
                        case "42": break;
                        case "43": break;
                        case "50": break;
                        default:
                            return;
                    }
                    // The message is upper-cased xMotivo; the 80 mm destinatário block prints it
                    // line by line under "DADOS DO FISCO:".
                    model.InformacoesMensagemPromocional = protNFe.infProt.xMotivo.ToUpper();
                }
            }

            #endregion [METODOS: NFe_READXML]
        }

        /// <summary>
        /// Criar blocos de informações
        /// </summary>
        public List<BlocoBase> Bloco_Todos(DanfeViewModel viewModel)
        {
            // Builds the whole list of blocks for one document. The list order is the order passed
            // on for layout, and Posicao on each block marks it as top or base.
            if (OrientacaosDisponiveis.Contains(viewModel.Orientacao))
            {
                var itens = new List<BlocoBase>();
                // The flag must be set before the clear below so the BaseDocAux rebuilt on the
                // next BaseDoc read matches this orientation.
                _Is80mm = Utils.Orientacao80mm.Contains(viewModel.Orientacao);
                // Clearing forces the lazy getter to build a new base at the next read, which the
                // styles just below use. Later Bloco_Canhoto, Bloco_Produtos and Bloco_Eventos
                // calls share that new base.
                _BaseDoc = null!;

                // Both extra styles are built on the fresh PdfDocument: estiloCampoPequeno is used
                // only by the portrait tax block and estiloPequeno only by the A4 dados adicionais
                // block.
                var estiloCampoPequeno = Utils.CriarEstiloNew(BaseDoc.PdfDocument, _Is80mm, 4.75f, 8f);
                var estiloPequeno = Utils.CriarEstiloNew(BaseDoc.PdfDocument, _Is80mm, 5.75f, 6f);

                // On 80 mm the tax and payment block comes right after identification; on A4 it
                // comes later, after the transportador block, so each format gets its own order.
                itens.Add(Utils.AdicionarBloco<NFe_BlocoIdentificacao>(viewModel, BaseDoc.EstiloPadrao));

                if (Utils.Orientacao80mm.Contains(viewModel.Orientacao))
                {
                    itens.Add(Utils.AdicionarBloco<NFe_BlocoCalculoImposto>(viewModel, BaseDoc.EstiloPadrao));
                }

                itens.Add(Utils.AdicionarBloco<NFe_BlocoDestinatarioRemetente>(viewModel, BaseDoc.EstiloPadrao));
                // 80 mm keeps the default style for the dados adicionais text, while A4 uses the
                // smaller estiloPequeno.
                itens.Add(Utils.AdicionarBloco<NFe_BlocoDadosAdicionais>(viewModel, Utils.Orientacao80mm.Contains(viewModel.Orientacao) ? BaseDoc.EstiloPadrao : estiloPequeno));
                itens.Add(Utils.AdicionarBloco<NFe_BlocoEventos>(viewModel, BaseDoc.EstiloPadrao));
                itens.Add(Utils.AdicionarBloco<NFe_BlocoDadosAdicionaisEventos>(viewModel, BaseDoc.EstiloPadrao));
                itens.Add(Utils.AdicionarBloco<NFe_BlocoDuplicataFatura>(viewModel, BaseDoc.EstiloPadrao));
                itens.Add(Utils.AdicionarBloco<NFe_BlocoTransportador>(viewModel, BaseDoc.EstiloPadrao));

                if (!Utils.Orientacao80mm.Contains(viewModel.Orientacao))
                {
                    // Portrait uses the compact estiloCampoPequeno for the seven-column rows;
                    // landscape keeps the default style.
                    itens.Add(Utils.AdicionarBloco<NFe_BlocoCalculoImposto>(viewModel, viewModel.Orientacao == Orientacao.Retrato ? estiloCampoPequeno : BaseDoc.EstiloPadrao));
                }

                // The ISSQN block is always added, but it shows a header and fields only when
                // Mostrar is true and the orientation is A4.
                itens.Add(Utils.AdicionarBloco<NFe_BlocoCalculoIssqn>(viewModel, BaseDoc.EstiloPadrao));

                return itens;
            }

            // Reached only when the orientation is not in OrientacaosDisponiveis; no block is
            // built in that case.
            throw new InvalidOperationException("Orientação de Documento Auxiliar não existente para essa modalidade NFe!");
        }

        /// <summary>
        /// Uses whatever BaseDoc is current, so the stub's style follows the format set by the last
        /// Bloco_Todos call.
        /// </summary>
        public BlocoBase Bloco_Canhoto(DanfeViewModel viewModel)
        {
            return Utils.AdicionarBloco<NFe_BlocoCanhoto>(viewModel, BaseDoc.EstiloPadrao);
        }

        /// <summary>
        /// The product table is returned on its own as an ElementoBase rather than inside the
        /// Bloco_Todos list.
        /// </summary>
        public ElementoBase Bloco_Produtos(DanfeViewModel viewModel)
        {
            return new NFe_BlocoTabelaProdutosServicos(viewModel, BaseDoc.EstiloPadrao);
        }
        public ElementoBase Bloco_Eventos(DanfeViewModel viewModel)
        {
            return new NFe_BlocoTabelaEventos(viewModel, BaseDoc.EstiloPadrao);
        }

        /// <summary>
        /// Converter XML em objeto da ViewModel
        /// </summary>
        public DanfeViewModel ReadXml(string xml)
        {
            // A new NFe_ReadXml is made for each call and keeps no state between reads.
            return new NFe_ReadXml().ReadXml(Utils.UnSerializer<nfeProc>(xml));
        }

        /// <summary>
        /// Possue bloco de Eventos Vinculados
        /// </summary>
        public bool IsExist_Evento => true;

        #region [CLASSES INTERNAS: PARA CRIAÇÃO DOS BLOCOS DESSE DOCUMENTO AUXILIAR]

        #region [NFe_BlocoCanhoto]
        /// <summary>
        /// Receipt stub with a line for "received by" and a box with the NF-e number; only A4
        /// layouts get content.
        /// </summary>
        private class NFe_BlocoCanhoto : BlocoBase
        {
            public const float TextoRecebimentoAltura = 10f;
            public const float AlturaLinha2 = 9f;

            public override PosicaoBloco Posicao => PosicaoBloco.Topo;

            public NFe_BlocoCanhoto(DanfeViewModel viewModel, Estilo estilo) : base(viewModel, estilo)
            {
                // On 80 mm the constructor adds nothing, so the stub block stays empty.
                if (Utils.OrientacaoA4.Contains(ViewModel.Orientacao))
                {
                    var textoRecebimento = new TextoSimples(Estilo, ViewModel.Vm_NFe.TextoRecebimento(viewModel.Orientacao)) { Height = TextoRecebimentoAltura, TamanhoFonte = 8f };

                    // The number box is 9 + 10 = 19 high, the same as the text line (10) stacked
                    // over the field line (9), so both columns of the row line up.
                    var numeroNfCanhoto = new NFe_NumeroNfCanhoto(Estilo, ViewModel) { Height = AlturaLinha2 + textoRecebimento.Height, Width = 25f };

                    // One row with the receipt date and the receiver's identification fields;
                    // widths 30 and 0 are passed in that order.
                    var linhaCampos = new LinhaCampos(Estilo) { Height = AlturaLinha2 }
                        .ComCampo("Data de Recebimento", null, AlinhamentoHorizontal.Esquerda)
                        .ComCampo("Identificação e assinatura do recebedor", null, AlinhamentoHorizontal.Esquerda)
                        .ComLarguras(30f, 0f);

                    var stack = new VerticalStack();
                    stack.Add(textoRecebimento, linhaCampos);

                    // The row takes the stack's height, so the stub's height follows
                    // TextoRecebimentoAltura plus AlturaLinha2.
                    var linha = new FlexibleLine
                    {
                        Height = stack.Height
                    }
                    .ComElemento(stack)
                    .ComElemento(numeroNfCanhoto)
                    .ComLarguras(0f, 14f);

                    // A dashed line follows the stub row on the page.
                    MainVerticalStack.Add(linha, new LinhaTracejada(1f));
                }
            }

            private class NFe_NumeroNfCanhoto : ElementoBase
            {
                public DanfeViewModel ViewModel { get; private set; }

                public NFe_NumeroNfCanhoto(Estilo estilo, DanfeViewModel viewModel) : base(estilo)
                {
                    ViewModel = viewModel;
                }

                public override void Draw(Gfx gfx, bool PossuiContorno, org.pdfclown.documents.Document danfe)
                {
                    base.Draw(gfx, PossuiContorno, danfe);

                    // Draws "NF-e" at the top in bold 14, then cuts that line's height from the
                    // box so the number and series are centred in the rest.
                    var bbNotaNumero = BoundingBox.InflatedRetangle(1);

                    var fonteA = Estilo.CriarFonteNegrito(14);
                    var fonteB = Estilo.CriarFonteNegrito(11);

                    gfx.DrawString($"NF-e", bbNotaNumero,
                        fonteA, AlinhamentoHorizontal.Centro, AlinhamentoVertical.Topo);
                    bbNotaNumero = bbNotaNumero.CutTop(fonteA.AlturaLinha);

                    var textStack = new TextStack(bbNotaNumero)
                    {
                        AlinhamentoHorizontal = AlinhamentoHorizontal.Centro,
                        AlinhamentoVertical = AlinhamentoVertical.Centro,
                        LineHeightScale = 1f,
                    };
                    // The custom format pads to nine digits and puts literal dots between groups;
                    // 1234 prints as "000.001.234".
                    textStack.AddLine("Nº.: " + ViewModel.Vm_NFe.NfNumero.ToString("000\\.000\\.000"), fonteB);

                    // The series line is skipped only when the model's Documento is NFSe.
                    if (ViewModel.Documento != Documento.NFSe)
                    {
                        textStack.AddLine($"Série: {ViewModel.Vm_NFe.NfSerie}", fonteB);
                    }

                    textStack.Draw(gfx, PossuiContorno, danfe);

                }
            }
        }
        #endregion [NFe_BlocoCanhoto]

        /// <summary>
        /// NFe_BlocoIdentificacao
        /// </summary>
        private class NFe_BlocoIdentificacao : BlocoBase
        {
            public const float LarguraCampoChaveNFe = 93f;
            /// <summary>
            /// Total height of the right-hand column; the barcode gets whatever remains after the
            /// text and key field.
            /// </summary>
            public const float AlturaLinha1 = 30f;

            private NFe_NumeroEmitente numeroEmitente;
            private NFe_IdentificacaoEmitente idEmitente;

            public override PosicaoBloco Posicao => PosicaoBloco.Topo;

            public override bool VisivelSomentePrimeiraPagina => false;
            /// <summary>
            /// Comes from numeroEmitente, which sets the rectangle only while drawing, so before
            /// Draw it is an empty RectangleF.
            /// </summary>
            public override RectangleF? RetanguloNumeroFolhas => numeroEmitente.RetanguloNumeroFolhas;

            public NFe_BlocoIdentificacao(DanfeViewModel viewModel, Estilo estilo) : base(viewModel, estilo)
            {
                // Both elements are created for every orientation; the 80 mm layout uses only
                // idEmitente.
                idEmitente = new NFe_IdentificacaoEmitente(Estilo, ViewModel);
                numeroEmitente = new NFe_NumeroEmitente(Estilo, ViewModel);

                if (Utils.OrientacaoA4.Contains(ViewModel.Orientacao))
                {
                    var textoChave = new TextoSimples(Estilo, "Consulta de autenticidade no portal nacional da NF-e www.nfe.fazenda.gov.br/portal ou no site da Sefaz Autorizadora")
                    {
                        Height = 8f,
                        AlinhamentoHorizontal = AlinhamentoHorizontal.Centro,
                        AlinhamentoVertical = AlinhamentoVertical.Centro,
                        TamanhoFonte = 8f
                    };
                    var campoChaveNFe = new Campo("Chave de Acesso", Formatador.FormatarChaveAcesso(ViewModel.Vm_NFe.ChaveAcesso), Estilo, AlinhamentoHorizontal.Centro)
                    {
                        Height = 6.75f
                    };
                    // Barcode height is 30 - 8 - 6.75 = 15.25, so barcode, key field and caption
                    // together fill AlturaLinha1.
                    var codigoChaveNf = new Barcode128C(ViewModel.Vm_NFe.ChaveAcesso, Estilo, 75f)
                    {
                        Height = AlturaLinha1 - textoChave.Height - campoChaveNFe.Height
                    };
                    var rightElements = new VerticalStack();
                    rightElements.Add(codigoChaveNf, campoChaveNFe, textoChave);

                    // One row with emitente identity, the DANFE number box and the key column,
                    // given widths 0, 15 and 46.5.
                    MainVerticalStack.Add(
                        new FlexibleLine
                        {
                            Height = rightElements.Height
                        }
                            .ComElemento(idEmitente)
                            .ComElemento(numeroEmitente)
                            .ComElemento(rightElements)
                            .ComLarguras(0, 15, 46.5f)
                    );

                    // Rows for the natureza field: length divided by 75 characters per line in
                    // portrait or 100 otherwise, rounded up, with one extra half row when the
                    // result is 1. With 80 characters in portrait: 1.07 gives 2 rows, height 8;
                    // with 40 characters: 0.53 gives 1, then 1.5, height 6; an empty text gives
                    // height 0.
                    var naturezaOperacao = (float)ViewModel.Vm_NFe.NaturezaOperacao.Length / (ViewModel.Orientacao == Orientacao.Retrato ? 75 : 100);
                    naturezaOperacao = (int)naturezaOperacao + (naturezaOperacao - (int)naturezaOperacao > 0 ? 1 : 0);
                    naturezaOperacao += naturezaOperacao == 1 ? 0.5f : 0;

                    var naturezaOperacaoCampo = new CampoMultilinha("Natureza da operação", ViewModel.Vm_NFe.NaturezaOperacao, Estilo, AlinhamentoHorizontal.Esquerda);

                    MainVerticalStack.Add(
                        new FlexibleLine { Height = naturezaOperacao * 4 }
                            .ComElemento(naturezaOperacaoCampo)
                            .ComElemento(new Campo("Protocolo de autorização", ViewModel.Vm_NFe.ProtocoloAutorizacao, Estilo, AlinhamentoHorizontal.Centro))
                            .ComLarguras(0, 46.5f)
                    );

                    // IE, IE of the ST substitute and CNPJ share the row in equal widths.
                    AdicionarLinhaCampos()
                        .ComCampo("Inscrição Estadual", ViewModel.Vm_NFe.Emitente.Ie, AlinhamentoHorizontal.Centro)
                        .ComCampo("Inscrição Estadual do Subst. Tributário", ViewModel.Vm_NFe.Emitente.IeSt, AlinhamentoHorizontal.Centro)
                        .ComCampo("Cnpj", Formatador.FormatarCnpj(ViewModel.Vm_NFe.Emitente.CnpjCpf), AlinhamentoHorizontal.Centro)
                        .ComLargurasIguais();
                }
                else
                {
                    // The 80 mm header is the emitente identity at height 23.25, then dashed lines
                    // around three centred title lines.
                    MainVerticalStack.Add(
                        new FlexibleLine { Height = 23.25f }
                            .ComElemento(idEmitente)
                            .ComLarguras(0f)
                    );
                    MainVerticalStack.Add(new LinhaTracejada(1));
                    MainVerticalStack.Add(new Campo(string.Empty, "DANFE SIMPLIFICADO (NF-e)", Estilo, AlinhamentoHorizontal.Centro) { Height = 3 });
                    MainVerticalStack.Add(new Campo(string.Empty, "Documento Auxiliar da Nota Fiscal Eletrônica", Estilo, AlinhamentoHorizontal.Centro) { Height = 3, IsConteudoNegrito = false });
                    MainVerticalStack.Add(new Campo(string.Empty, "Não permite aproveitamento de crédito de ICMS", Estilo, AlinhamentoHorizontal.Centro) { Height = 3, IsConteudoNegrito = false });
                    MainVerticalStack.Add(new LinhaTracejada(1));

                }
            }

            /// <summary>
            /// NFe_IdentificacaoEmitente
            /// </summary>
            private class NFe_IdentificacaoEmitente : ElementoBase
            {
                public DanfeViewModel ViewModel { get; private set; }

                public NFe_IdentificacaoEmitente(Estilo estilo, DanfeViewModel viewModel) : base(estilo)
                {
                    ViewModel = viewModel;
                }

                public override void Draw(Gfx gfx, bool PossuiContorno, org.pdfclown.documents.Document danfe)
                {
                    base.Draw(gfx, PossuiContorno, danfe);

                    // When a logo is present it takes a square as tall as the box at the left, and
                    // the text gets what remains to the right.
                    var location = BoundingBox.InflatedRetangle(0.75f);

                    var fonteA = Estilo.CriarFonteNegrito(12f);
                    var fonteB = Estilo.CriarFonteNegrito(8f);
                    var fonteC = Estilo.CriarFonteRegular(8f);

                    if (ViewModel.LogoMarca != null)
                    {
                        var locationLogo = new RectangleF(location.X, location.Y, location.Height, location.Height);
                        location = location.CutLeft(location.Height);

                        gfx.ShowXObject(ViewModel.LogoMarca, locationLogo);
                    }

                    var txtStack = new TextStack(location)
                    {
                        LineHeightScale = 1f,
                    };

                    // Names are wrapped at 35 characters by ToLineBreaks and each piece becomes a
                    // line, trade name in bold 12 over company name in bold 8.
                    foreach (var txtA in Formatador.ToLineBreaks(ViewModel.Vm_NFe.Emitente.NomeFantasia.ToUpperFirstLetter(), 35).Split('\n'))
                    {
                        txtStack.AddLine(txtA, fonteA);
                    }

                    foreach (var txtB in Formatador.ToLineBreaks(ViewModel.Vm_NFe.Emitente.RazaoSocial.ToUpperFirstLetter(), 35).Split('\n'))
                    {
                        txtStack.AddLine(txtB, fonteB);
                    }

                    // On 80 mm the documents are built into one string where "|" marks a line
                    // break: CNPJ, IM and IE give "CNPJ: x" and "IM: y IE: z", and with no IM the
                    // IE stays on the CNPJ line as "CNPJ: x IE: z".
                    if (Utils.Orientacao80mm.Contains(ViewModel.Orientacao))
                    {
                        StringBuilder builderDoc = new StringBuilder();

                        if (!string.IsNullOrEmpty(ViewModel.Vm_NFe.Emitente.CnpjCpf))
                        {
                            builderDoc.Append("CNPJ: " + ViewModel.Vm_NFe.Emitente.CnpjCpf.Trim().ToCNPJorCPF());
                        }

                        if (!string.IsNullOrEmpty(ViewModel.Vm_NFe.Emitente.IM))
                        {
                            builderDoc.Append("|IM: " + ViewModel.Vm_NFe.Emitente.IM.Trim());
                        }

                        if (!string.IsNullOrEmpty(ViewModel.Vm_NFe.Emitente.Ie))
                        {
                            builderDoc.Append(" IE: " + ViewModel.Vm_NFe.Emitente.Ie.Trim());
                        }

                        foreach (var txtB in builderDoc.ToString().Split('|'))
                        {
                            txtStack.AddLine(txtB, fonteB);
                        }
                    }
                    // Three address lines follow in the regular font, each trimmed.
                    txtStack
                        .AddLine(ViewModel.Vm_NFe.Emitente.EnderecoLinha1.Trim(), fonteC)
                        .AddLine(ViewModel.Vm_NFe.Emitente.EnderecoLinha2.Trim(), fonteC)
                        .AddLine(ViewModel.Vm_NFe.Emitente.EnderecoLinha3.Trim(), fonteC);

                    txtStack.AlinhamentoHorizontal = AlinhamentoHorizontal.Centro;
                    txtStack.AlinhamentoVertical = AlinhamentoVertical.Centro;

                    txtStack.Draw(gfx, PossuiContorno, danfe);
                }
            }

            /// <summary>
            /// NFe_NumeroEmitente
            /// </summary>
            private class NFe_NumeroEmitente : ElementoBase
            {

                public RectangleF RetanguloNumeroFolhas { get; private set; }
                public DanfeViewModel ViewModel { get; private set; }

                public NFe_NumeroEmitente(Estilo estilo, DanfeViewModel viewModel) : base(estilo)
                {
                    ViewModel = viewModel;
                }

                public override void Draw(Gfx gfx, bool PossuiContorno, org.pdfclown.documents.Document danfe)
                {
                    base.Draw(gfx, PossuiContorno, danfe);

                    // Horizontal margin is 2.5 in portrait and 5 in the other orientations,
                    // shrinking the box before any text is placed.
                    float margemHorizontal = (ViewModel.Orientacao == Orientacao.Retrato ? 2.5f : 5);
                    var boundingBox = BoundingBox.InflatedRetangle(1, 0.5f, margemHorizontal);
                    var location = boundingBox;

                    var fonteC = Estilo.CriarFonteNegrito(12);

                    float lineHeightA = fonteC.AlturaLinha;

                    gfx.DrawString($"DANFE", location,
                        fonteC, AlinhamentoHorizontal.Centro, AlinhamentoVertical.Topo);
                    // Each step cuts the used height from the top, so the text pieces stack below
                    // one another inside the same box.
                    location = location.CutTop(lineHeightA + 0.5f);

                    var fonteA = Estilo.CriarFonteRegular(8);
                    float lineHeightB = fonteA.AlturaLinha;

                    new TextStack(location)
                    {
                        AlinhamentoVertical = AlinhamentoVertical.Topo
                    }
                    .AddLine("Documento Auxiliar da", fonteA)
                    .AddLine("Nota Fiscal Eletrônica", fonteA)
                    .Draw(gfx, PossuiContorno, danfe);

                    // Cuts the two description lines plus 1.5 of spacing before the entry/exit
                    // labels.
                    location = location.CutTop((2 * lineHeightB) + 0.5f + 1);

                    new TextStack(location)
                    {
                        AlinhamentoVertical = AlinhamentoVertical.Topo,
                        AlinhamentoHorizontal = AlinhamentoHorizontal.Esquerda
                    }
                    .AddLine("0 - ENTRADA", fonteA)
                    .AddLine("1 - SAÍDA", fonteA)
                    .Draw(gfx, PossuiContorno, danfe);

                    // The entry/exit box is a square 1.75 times the small line height, placed at
                    // the right edge and centred on the two label lines; it shows the TipoNF
                    // digit.
                    float F = 1.75f * lineHeightB;
                    var retTipoNF = new RectangleF(location.Right - F, location.Y + ((2 * lineHeightB) - F) / 2, F, F);
                    gfx.StrokeRectangle(retTipoNF, 0.25f);
                    gfx.DrawString(ViewModel.TipoNF.ToString(), retTipoNF, Estilo.FonteNumeroFolhas,
                        AlinhamentoHorizontal.Centro, AlinhamentoVertical.Centro);

                    var fonteB = Estilo.FonteNumeroFolhas;
                    var lineHeight = Estilo.FonteNumeroFolhas.AlturaLinha;
                    // The number and series area is two lines of FonteNumeroFolhas at 1.25 spacing
                    // plus one small line, anchored to the bottom of the box.
                    location.Height = 2 * lineHeight * 1.25f + lineHeightB;
                    location.Y = boundingBox.Bottom - location.Height;

                    new TextStack(location)
                    {
                        AlinhamentoVertical = AlinhamentoVertical.Topo,
                        AlinhamentoHorizontal = AlinhamentoHorizontal.Centro
                    }
                    .AddLine("Nº.: " + ViewModel.Vm_NFe.NfNumero.ToString("000\\.000\\.000"), fonteB)
                    .AddLine($"Série: {ViewModel.Vm_NFe.NfSerie}", fonteB)
                    .Draw(gfx, PossuiContorno, danfe);

                    // Exposes one line of FonteNumeroFolhas at the bottom of the box through
                    // NFe_BlocoIdentificacao.RetanguloNumeroFolhas; it is set only when Draw runs.
                    RetanguloNumeroFolhas = new RectangleF(boundingBox.Left, boundingBox.Bottom - Estilo.FonteNumeroFolhas.AlturaLinha, boundingBox.Width, Estilo.FonteNumeroFolhas.AlturaLinha);
                }
            }
        }

        /// <summary>
        /// NFe_BlocoDestinatarioRemetente
        /// </summary>
        private class NFe_BlocoDestinatarioRemetente : BlocoBase
        {
            public override string Cabecalho => "Destinatário/Remetente";

            public override PosicaoBloco Posicao => PosicaoBloco.Topo;

            public NFe_BlocoDestinatarioRemetente(DanfeViewModel viewModel, Estilo estilo) : base(viewModel, estilo)
            {
                // A4 gets three rows of fields; any other orientation gets the narrow receipt
                // lines below.
                if (Utils.OrientacaoA4.Contains(ViewModel.Orientacao))
                {
                    var dest = ViewModel.Vm_NFe.Destinatario;

                    AdicionarLinhaCampos()
                        .ComCampo("Razão Social", dest.RazaoSocial, AlinhamentoHorizontal.Esquerda)
                        .ComCampo("CNPJ/CPF", Formatador.FormatarCpfCnpj(dest.CnpjCpf), AlinhamentoHorizontal.Centro)
                        .ComCampo("Data de Emissão", Formatador.Formatar(ViewModel.Vm_NFe.DataHoraEmissao), AlinhamentoHorizontal.Centro)
                        .ComLarguras(0f, 22.5f, 15f);

                    AdicionarLinhaCampos()
                        .ComCampo("Endereço", dest.EnderecoLinha1, AlinhamentoHorizontal.Esquerda)
                        .ComCampo("Bairro", dest.EnderecoBairro, AlinhamentoHorizontal.Esquerda)
                        .ComCampo("Cep", Formatador.FormatarCEP(dest.EnderecoCep), AlinhamentoHorizontal.Centro)
                        .ComCampo("Data Entrada/Saída", Formatador.Formatar(ViewModel.Vm_NFe.DataSaidaEntrada), AlinhamentoHorizontal.Centro)
                        .ComLarguras(0f, 22.5f, 12.5f, 15f);

                    AdicionarLinhaCampos()
                        .ComCampo("Município", dest.Municipio, AlinhamentoHorizontal.Esquerda)
                        .ComCampo("Fone/Fax", Formatador.FormatarTelefone(dest.Telefone), AlinhamentoHorizontal.Centro)
                        .ComCampo("UF", dest.EnderecoUf, AlinhamentoHorizontal.Centro)
                        .ComCampo("Inscrição Estadual", dest.Ie, AlinhamentoHorizontal.Centro)
                        .ComCampo("Hora Entrada/Saída", Formatador.Formatar(ViewModel.Vm_NFe.HoraSaidaEntrada), AlinhamentoHorizontal.Centro)
                        .ComLarguras(0f, 17.5f, 3.5f, 20f, 15f);
                }
                else
                {
                    // The 80 mm layout prints number, series, emission time, query URL and access
                    // key as centred lines of height 3.
                    MainVerticalStack.Add(new Campo(string.Empty, $"Número: {ViewModel.Vm_NFe.NfNumero} Série: {ViewModel.Vm_NFe.NfSerie}", Estilo, AlinhamentoHorizontal.Centro) { Height = 3, IsConteudoNegrito = false });

                    MainVerticalStack.Add(new Campo(string.Empty, $"Emissão: " + Formatador.FormatarDataHora(ViewModel.Vm_NFe.DataHoraEmissao) + " - VIA CONSUMIDOR", Estilo, AlinhamentoHorizontal.Centro) { Height = 3, IsConteudoNegrito = false });

                    MainVerticalStack.Add(new Campo(string.Empty, $"Consulte pela Chave de Acesso em:", Estilo, AlinhamentoHorizontal.Centro) { Height = 3, IsConteudoNegrito = false });
                    MainVerticalStack.Add(new Campo(string.Empty, ViewModel.Vm_NFe.UrlConsultaChaveAcesso, Estilo, AlinhamentoHorizontal.Centro) { Height = 3, IsConteudoNegrito = false });

                    MainVerticalStack.Add(new Campo(string.Empty, "CHAVE DE ACESSO", Estilo, AlinhamentoHorizontal.Centro) { Height = 3 });
                    MainVerticalStack.Add(new Campo(string.Empty, ViewModel.Vm_NFe.ChaveAcesso, Estilo, AlinhamentoHorizontal.Centro) { Height = 3, IsConteudoNegrito = false });
                    MainVerticalStack.Add(new Campo(string.Empty, $"", Estilo, AlinhamentoHorizontal.Centro) { Height = 3, IsConteudoNegrito = false });

                    // Present only when the prize-program step in ReadXml set a message.
                    if (!string.IsNullOrEmpty(ViewModel.Vm_NFe.InformacoesMensagemPromocional))
                    {
                        #region [Mensagem promocional]

                        MainVerticalStack.Add(new Campo(string.Empty, $"DADOS DO FISCO:", Estilo, AlinhamentoHorizontal.Esquerda) { Height = 3 });

                        // The message is split on line feeds and empty pieces are dropped;
                        // carriage returns left in a piece are turned into spaces.
                        var infMensagemPromocional = ViewModel.Vm_NFe.InformacoesMensagemPromocional.Split('\n').Where(a => !string.IsNullOrEmpty(a));

                        foreach (var item in infMensagemPromocional)
                        {
                            MainVerticalStack.Add(new Campo(string.Empty, $"{item.Replace('\r', ' ').Replace('\n', ' ')}", Estilo, AlinhamentoHorizontal.Centro) { Height = 3, IsConteudoNegrito = false });
                        }

                        MainVerticalStack.Add(new Campo(string.Empty, $"", Estilo, AlinhamentoHorizontal.Centro) { Height = 3, IsConteudoNegrito = false });

                        #endregion [Mensagem promocional]
                    }

                    // An identified consumer needs a non-empty CnpjCpf; otherwise one line
                    // "CONSUMIDOR NÃO IDENTIFICADO" is printed and no address is shown.
                    if (!string.IsNullOrEmpty(ViewModel.Vm_NFe.Destinatario.CnpjCpf))
                    {
                        MainVerticalStack.Add(new Campo(string.Empty, $"CNPJ/CPF: {Formatador.FormatarCpfCnpj(ViewModel.Vm_NFe.Destinatario.CnpjCpf)}", Estilo, AlinhamentoHorizontal.Centro) { Height = 3 });

                        if (!string.IsNullOrEmpty(ViewModel.Vm_NFe.Destinatario.RazaoSocial))
                        {
                            MainVerticalStack.Add(new Campo(string.Empty, $"Nome: {ViewModel.Vm_NFe.Destinatario.RazaoSocial}", Estilo, AlinhamentoHorizontal.Centro) { Height = 2.5f, IsConteudoNegrito = false });
                        }

                        if (!string.IsNullOrEmpty(ViewModel.Vm_NFe.Destinatario.EnderecoLogadrouro) || !string.IsNullOrEmpty(ViewModel.Vm_NFe.Destinatario.EnderecoNumero))
                        {
                            // Street and number are joined with a comma and no space, and the line
                            // is printed when either part is present.
                            MainVerticalStack.Add(new Campo(string.Empty, $"Endereço: {ViewModel.Vm_NFe.Destinatario.EnderecoLogadrouro},{ViewModel.Vm_NFe.Destinatario.EnderecoNumero}", Estilo, AlinhamentoHorizontal.Centro) { Height = 3, IsConteudoNegrito = false });
                        }

                        if (!string.IsNullOrEmpty(ViewModel.Vm_NFe.Destinatario.EnderecoComplemento))
                        {
                            MainVerticalStack.Add(new Campo(string.Empty, $"{ViewModel.Vm_NFe.Destinatario.EnderecoComplemento}", Estilo, AlinhamentoHorizontal.Centro) { Height = 3, IsConteudoNegrito = false });
                        }

                        if (!string.IsNullOrEmpty(ViewModel.Vm_NFe.Destinatario.EnderecoBairro) || !string.IsNullOrEmpty(ViewModel.Vm_NFe.Destinatario.EnderecoCep))
                        {
                            MainVerticalStack.Add(new Campo(string.Empty, $"{ViewModel.Vm_NFe.Destinatario.EnderecoBairro},{Formatador.FormatarCEP(ViewModel.Vm_NFe.Destinatario.EnderecoCep)}", Estilo, AlinhamentoHorizontal.Centro) { Height = 3, IsConteudoNegrito = false });
                        }

                        if (!string.IsNullOrEmpty(ViewModel.Vm_NFe.Destinatario.Municipio) || !string.IsNullOrEmpty(ViewModel.Vm_NFe.Destinatario.EnderecoUf))
                        {
                            MainVerticalStack.Add(new Campo(string.Empty, $"{ViewModel.Vm_NFe.Destinatario.Municipio} - {ViewModel.Vm_NFe.Destinatario.EnderecoUf}", Estilo, AlinhamentoHorizontal.Centro) { Height = 3, IsConteudoNegrito = false });
                        }
                    }
                    else
                    {
                        MainVerticalStack.Add(new Campo(string.Empty, $"CONSUMIDOR NÃO IDENTIFICADO", Estilo, AlinhamentoHorizontal.Centro) { Height = 3 });
                    }

                    MainVerticalStack.Add(new Campo(string.Empty, "", Estilo, AlinhamentoHorizontal.Centro) { Height = 3, IsConteudoNegrito = false });
                }
            }
        }

        /// <summary>
        /// NFe_BlocoDuplicataFatura
        /// </summary>
        private class NFe_BlocoDuplicataFatura : BlocoBase
        {
            public override string Cabecalho
            {
                get
                {
                    // The header shows only under the same condition the constructor uses, A4 with
                    // at least one duplicata, so an empty block gets no title.
                    if (Utils.OrientacaoA4.Contains(ViewModel.Orientacao) && ViewModel.Vm_NFe.Duplicatas.Count > 0)
                    {
                        return "Fatura / Duplicata";
                    }

                    return string.Empty;
                }
            }

            public override PosicaoBloco Posicao => PosicaoBloco.Topo;

            public NFe_BlocoDuplicataFatura(DanfeViewModel viewModel, Estilo estilo) : base(viewModel, estilo)
            {
                if (ViewModel.Vm_NFe.Duplicatas.Count > 0 && Utils.OrientacaoA4.Contains(ViewModel.Orientacao))
                {
                    var pos = 0;
                    // Rows hold 7 duplicatas in landscape and 6 otherwise. With 8 duplicatas in
                    // portrait the first row has 6 and the second has 2 plus 4 empty cells.
                    var duplicatas = ViewModel.Vm_NFe.Duplicatas.Select(x => new NFe_Duplicata(Estilo, x)).ToList();
                    // First() is reached only when Count is above zero; every duplicata has the
                    // same fixed height, so any one gives the row height.
                    var dupAltura = duplicatas.First().Height;
                    var dupPorLinha = ViewModel.Orientacao == Orientacao.Paisagem ? 7 : 6;

                    while (pos < duplicatas.Count)
                    {
                        var linha = new FlexibleLine(Width, dupAltura);
                        var i = 0;

                        // i and pos advance together; the loop stops when the row is full or the
                        // list runs out, and the next loop goes on from the same i.
                        for (; i < dupPorLinha && pos < duplicatas.Count; i++, pos++)
                        {
                            linha.ComElemento(duplicatas[pos]);
                        }

                        // Empty elements pad the last row so equal widths keep each cell the same
                        // size as in the full rows above.
                        for (; i < dupPorLinha; i++)
                        {
                            linha.ComElemento(new ElementoVazio());
                        }

                        linha.ComLargurasIguais();
                        MainVerticalStack.Add(linha);
                    }
                }
            }
        }

        /// <summary>
        /// NFe_Duplicata
        /// </summary>
        [AlturaFixa]
        private class NFe_Duplicata : ElementoBase
        {
            public Fonte FonteA { get; private set; }
            public Fonte FonteB { get; private set; }
            public DuplicataViewModel ViewModel { get; private set; }

            /// <summary>
            /// Labels in the same order as the values array built in Draw.
            /// </summary>
            private readonly string[] Chaves =
            {
                "Número",
                "Vencimento:",
                "Valor:"
            };

            public NFe_Duplicata(Estilo estilo, DuplicataViewModel viewModel) : base(estilo)
            {
                ViewModel = viewModel;
                FonteA = estilo.CriarFonteRegular(7.5f);
                FonteB = estilo.CriarFonteNegrito(7.5f);
            }

            public override void Draw(Gfx gfx, bool PossuiContorno, org.pdfclown.documents.Document danfe)
            {
                base.Draw(gfx, PossuiContorno, danfe);

                var bb = BoundingBox.InflatedRetangle(Estilo.PaddingSuperior, Estilo.PaddingInferior, Estilo.PaddingHorizontal);

                var valores = new string[]
                {
                    ViewModel.Numero,
                    Formatador.Formatar(ViewModel.Vecimento),
                    Formatador.FormatarMoeda(ViewModel.Valor)
                };

                // Each pair draws the label on the left in regular and the value on the right in
                // bold, then cuts one bold line height for the next pair.
                for (var i = 0; i < Chaves.Length; ++i)
                {
                    gfx.DrawString(Chaves[i], bb, FonteA, AlinhamentoHorizontal.Esquerda, AlinhamentoVertical.Topo);
                    gfx.DrawString(valores[i], bb, FonteB, AlinhamentoHorizontal.Direita, AlinhamentoVertical.Topo);
                    bb = bb.CutTop(FonteB.AlturaLinha);
                }
            }

            public override float Height
            {
                // Fixed at three bold lines plus top and bottom padding; the setter throws
                // NotSupportedException, so layout code must never assign Height.
                get => (3 * FonteB.AlturaLinha) + Estilo.PaddingSuperior + Estilo.PaddingInferior;
                set => throw new NotSupportedException();
            }
        }

        /// <summary>
        /// NFe_BlocoTransportador
        /// </summary>
        private class NFe_BlocoTransportador : BlocoBase
        {
            public const float LarguraCampoPlacaVeiculo = 11f;
            public const float LarguraCampoCodigoAntt = 15f;
            public const float LarguraCampoCnpj = 15.5f;
            public const float LarguraCampoUf = 3.5f;
            public const float LarguraFrete = 17f;

            public override PosicaoBloco Posicao => PosicaoBloco.Topo;

            public override string Cabecalho => "Transportador / Volumes Transportados";

            public NFe_BlocoTransportador(DanfeViewModel viewModel, Estilo campoEstilo) : base(viewModel, campoEstilo)
            {
                if (Utils.OrientacaoA4.Contains(ViewModel.Orientacao))
                {
                    var tra = ViewModel.Vm_NFe.Transportadora;

                    AdicionarLinhaCampos()
                        .ComCampo("Razão Social", tra.RazaoSocial, AlinhamentoHorizontal.Esquerda)
                        .ComCampo("Frete", tra.ModalidadeFreteString, AlinhamentoHorizontal.Centro)
                        .ComCampo("Código ANTT", tra.CodigoAntt, AlinhamentoHorizontal.Centro)
                        .ComCampo("Placa do Veículo", tra.Placa, AlinhamentoHorizontal.Centro)
                        .ComCampo("UF", tra.VeiculoUf, AlinhamentoHorizontal.Centro)
                        .ComCampo("CNPJ/CPF", Formatador.FormatarCnpj(tra.CnpjCpf), AlinhamentoHorizontal.Centro)
                        .ComLarguras(0f, LarguraFrete, LarguraCampoCodigoAntt, LarguraCampoPlacaVeiculo, LarguraCampoUf, LarguraCampoCnpj);

                    // Address, municipality, UF and IE of the carrier, with widths 0, 26,
                    // LarguraCampoUf and LarguraCampoCnpj.
                    AdicionarLinhaCampos()
                        .ComCampo("Endereço", tra.EnderecoLogadrouro, AlinhamentoHorizontal.Esquerda)
                        .ComCampo("Município", tra.Municipio, AlinhamentoHorizontal.Esquerda)
                        .ComCampo("UF", tra.EnderecoUf, AlinhamentoHorizontal.Centro)
                        .ComCampo("Inscrição Estadual", tra.Ie, AlinhamentoHorizontal.Centro)
                        .ComLarguras(0f, 26f, LarguraCampoUf, LarguraCampoCnpj);

                    // Width of 15 is reused for numbering, gross weight and net weight.
                    var w = LarguraCampoCodigoAntt;
                    AdicionarLinhaCampos()
                        .ComCampoNumerico("Quantidade", tra.QuantidadeVolumes, 3)
                        .ComCampo("Espécie", tra.Especie, AlinhamentoHorizontal.Esquerda)
                        .ComCampo("Marca", tra.Marca, AlinhamentoHorizontal.Esquerda)
                        .ComCampo("Numeração", tra.Numeracao, AlinhamentoHorizontal.Esquerda)
                        .ComCampoNumerico("Peso Bruto", tra.PesoBruto, 3)
                        .ComCampoNumerico("Peso Líquido", tra.PesoLiquido, 3)
                        .ComLarguras(10f, 0f, 0f, w, w, w);
                }
            }
        }

        /// <summary>
        /// NFe_BlocoCalculoImposto
        /// </summary>
        private class NFe_BlocoCalculoImposto : BlocoBase
        {
            public override PosicaoBloco Posicao => PosicaoBloco.Topo;

            public override string Cabecalho => "Cálculo do Imposto";
            /// <summary>
            /// Creates a new 80 mm style from the view model's document base on every access; it is
            /// used for the card lines.
            /// </summary>
            public Estilo EstiloModify => Utils.CriarEstiloNew(ViewModel.DocAuxiliar.BaseDoc.PdfDocument, true, 5.75f, 8f);

            public NFe_BlocoCalculoImposto(DanfeViewModel viewModel, Estilo estilo) : base(viewModel, estilo)
            {
                // A4 prints three rows of seven numeric fields in equal widths, each with two
                // decimals.
                if (Utils.OrientacaoA4.Contains(ViewModel.Orientacao))
                {
                    var ci = ViewModel.Vm_NFe.CalculoImposto;
                    AdicionarLinhaCampos()
                        .ComCampoNumerico("BASE DE CÁLC. ICMS", ci.BaseCalculoIcms, 2)
                        .ComCampoNumerico("VALOR DO ICMS", ci.ValorIcms, 2)
                        .ComCampoNumerico("BASE DE CÁLC. ICMS S.T.", ci.BaseCalculoIcmsSt, 2)
                        .ComCampoNumerico("VALOR DO ICMS SUBST.", ci.ValorIcmsSt, 2)
                        .ComCampoNumerico("V. ICMS UF REMET.", ci.vICMSUFRemet, 2)
                        .ComCampoNumerico("V. ICMS UF DEST.", ci.vICMSUFDest, 2)
                        .ComCampoNumerico("VALOR DO FCP", ci.vFCPUFDest, 2)
                        .ComLargurasIguais();

                    AdicionarLinhaCampos()
                        .ComCampoNumerico("VALOR IMPORTAÇÃO", ci.ValorII, 2)
                        .ComCampoNumerico("VALOR Ipi", ci.ValorIpi, 2)
                        .ComCampoNumerico("VALOR PIS", ci.ValorPis, 2)
                        .ComCampoNumerico("VALOR COFINS", ci.ValorCofins, 2)
                        .ComCampoNumerico("VALOR IS", ci.ValorIs, 2)
                        .ComCampoNumerico("VALOR CBS", ci.ValorCbs, 2)
                        .ComCampoNumerico("VALOR IBS", ci.ValorIbs, 2)
                        .ComLargurasIguais();

                    AdicionarLinhaCampos()
                        .ComCampoNumerico("VALOR FRETE", ci.ValorFrete, 2)
                        .ComCampoNumerico("VALOR SEGURO", ci.ValorSeguro, 2)
                        .ComCampoNumerico("VALOR DESCONTO", ci.Desconto, 2)
                        .ComCampoNumerico("VALOR OUTRAS DESPESAS", ci.OutrasDespesas, 2)
                        .ComCampoNumerico("V. APROX. TRIB.", ci.ValorAproximadoTributos, 2)
                        .ComCampoNumerico("V. TOTAL PRODUTOS", ci.ValorTotalProdutos, 2)
                        .ComCampoNumerico("V. TOTAL NOTA", ci.ValorTotalNota, 2)
                        .ComLargurasIguais();
                }
                else
                {
                    // The 80 mm summary shows item count, subtotal, optional discount and
                    // surcharge, then total, payments, troco and card details.
                    MainVerticalStack.Add(new CampoAlinhado("QTD. TOTAL DE ITENS", ViewModel.Vm_NFe.Produtos.Count.ToString(), Estilo, AlinhamentoHorizontal.Direita, AlinhamentoHorizontal.Direita) { Height = 3 });
                    MainVerticalStack.Add(new CampoAlinhado("SUBTOTAL", Formatador.FormatarCasaDecimal(ViewModel.Vm_NFe.CalculoImposto.ValorTotalProdutos, 2), Estilo, AlinhamentoHorizontal.Direita, AlinhamentoHorizontal.Direita) { Height = 3 });

                    // Discount and surcharge lines appear only when the value is above zero.
                    if (ViewModel.Vm_NFe.CalculoImposto.Desconto > 0)
                    {
                        MainVerticalStack.Add(new CampoAlinhado("DESCONTO", "(-) " + Formatador.FormatarCasaDecimal(ViewModel.Vm_NFe.CalculoImposto.Desconto, 2), Estilo, AlinhamentoHorizontal.Direita, AlinhamentoHorizontal.Direita) { Height = 3 });
                    }
                    if (ViewModel.Vm_NFe.CalculoImposto.OutrasDespesas > 0)
                    {
                        MainVerticalStack.Add(new CampoAlinhado("ACRESCIMO", "(+) " + Formatador.FormatarCasaDecimal(ViewModel.Vm_NFe.CalculoImposto.OutrasDespesas, 2), Estilo, AlinhamentoHorizontal.Direita, AlinhamentoHorizontal.Direita) { Height = 3 });
                    }

                    MainVerticalStack.Add(new CampoAlinhado("VALOR TOTAL", Formatador.FormatarCasaDecimal(ViewModel.Vm_NFe.CalculoImposto.ValorTotalNota, 2), Estilo, AlinhamentoHorizontal.Direita, AlinhamentoHorizontal.Direita) { Height = 3 });

                    MainVerticalStack.Add(new CampoAlinhado("FORMA DE PAGAMENTO", "Valor Pago", Estilo, AlinhamentoHorizontal.Esquerda, AlinhamentoHorizontal.Direita) { Height = 3, IsNegrito = true });

                    // Payments are grouped by FormaPgto and summed, so two "Dinheiro" payments of
                    // 10.00 and 5.00 print as one line of 15.00; groups keep the order of first
                    // appearance.
                    foreach (var pagamento in ViewModel.Vm_NFe.Pagamentos.GroupBy(a => new { a.FormaPgto }).Select(s => new { FormaPgto = s.Key.FormaPgto, valorPagto = s.Sum(a => a.valorPagto) }))
                    {
                        MainVerticalStack.Add(new CampoAlinhado($"{pagamento.FormaPgto.ToUpper()}", Formatador.FormatarCasaDecimal(pagamento.valorPagto, 2), Estilo, AlinhamentoHorizontal.Esquerda, AlinhamentoHorizontal.Direita) { Height = 3 });
                    }

                    // Troco is printed only when above zero.
                    if (ViewModel.Vm_NFe.valorTroco > 0)
                    {
                        MainVerticalStack.Add(new CampoAlinhado($"Troco", Formatador.FormatarCasaDecimal(ViewModel.Vm_NFe.valorTroco, 2), Estilo, AlinhamentoHorizontal.Esquerda, AlinhamentoHorizontal.Direita) { Height = 3 });
                    }

                    if (viewModel.Vm_NFe.Pagamentos.Any(a => !string.IsNullOrEmpty(a.Bandeira)))
                    {
                        MainVerticalStack.Add(new Campo(string.Empty, $"***RELAÇÃO CARTÕES***", Estilo, AlinhamentoHorizontal.Centro) { Height = 3, IsConteudoNegrito = false });
                        foreach (var item in ViewModel.Vm_NFe.Pagamentos.Where(a => !string.IsNullOrEmpty(a.Bandeira)))
                        {
                            // Card lines use EstiloModify, which creates a new style on each read,
                            // so each of these fields gets its own style instance.
                            MainVerticalStack.Add(new Campo(string.Empty, item.Bandeira.ToUpper(), EstiloModify, AlinhamentoHorizontal.Esquerda) { Height = 3, IsConteudoNegrito = false });

                            var detalhesPagamento = new StringBuilder();
                            if (item.Parcela > 0) { detalhesPagamento.Append(string.Format("PARC:{0} ", item.Parcela)); }

                            if (!string.IsNullOrEmpty(item.Nsu))
                            {
                                // An NSU longer than 18 characters is followed by a line feed, so
                                // the split below starts a new line after it. With parcel 2, a
                                // 20-character NSU and authorization 123 the text becomes "PARC:2
                                // NSU:<nsu> " and "AUT:123 R$:<value>".
                                detalhesPagamento.Append("NSU:" + item.Nsu + " " + (item.Nsu.Length > 18 ? "\n" : string.Empty));
                            }

                            if (!string.IsNullOrEmpty(item.CodigoAutorizacao)) { detalhesPagamento.Append("AUT:" + item.CodigoAutorizacao + " " + (item.CodigoAutorizacao.Length > 18 ? "\n" : string.Empty)); }

                            detalhesPagamento.Append("R$:" + Formatador.FormatarCasaDecimal(item.valorPagto, 2));
                            foreach (string linha in detalhesPagamento.ToString().Split('\n'))
                            {
                                MainVerticalStack.Add(new Campo(string.Empty, linha, EstiloModify, AlinhamentoHorizontal.Direita) { Height = 3, IsConteudoNegrito = false });
                            }
                        }
                    }

                    MainVerticalStack.Add(new Campo(string.Empty, $"", Estilo, AlinhamentoHorizontal.Centro) { Height = 3, IsConteudoNegrito = false });
                    MainVerticalStack.Add(new Campo(string.Empty, $"Valor aproximado de impostos - Fonte: IBPT", Estilo, AlinhamentoHorizontal.Centro) { Height = 3, IsConteudoNegrito = false });

                    // When any of the four approximate-tax parts is set, they are joined with " -
                    // " in the order Int., Fed., Est., Mun.; with only federal and state set the
                    // line is "Fed. <v> - Est. <v>". Otherwise the single total is printed.
                    if (ViewModel.Vm_NFe.CalculoImposto.ValorAproximadoTributos_Internacional != null
                    || ViewModel.Vm_NFe.CalculoImposto.ValorAproximadoTributos_Federal != null
                    || ViewModel.Vm_NFe.CalculoImposto.ValorAproximadoTributos_Estadual != null
                    || ViewModel.Vm_NFe.CalculoImposto.ValorAproximadoTributos_Municipal != null
                    )
                    {
                        var txt = new StringBuilder();

                        if (ViewModel.Vm_NFe.CalculoImposto.ValorAproximadoTributos_Internacional != null)
                        {
                            txt.Append((string.IsNullOrEmpty(txt.ToString()) ? string.Empty : " - ") + "Int. " + Formatador.FormatarCasaDecimal(ViewModel.Vm_NFe.CalculoImposto.ValorAproximadoTributos_Internacional, 2));
                        }
                        if (ViewModel.Vm_NFe.CalculoImposto.ValorAproximadoTributos_Federal != null)
                        {
                            txt.Append((string.IsNullOrEmpty(txt.ToString()) ? string.Empty : " - ") + "Fed. " + Formatador.FormatarCasaDecimal(ViewModel.Vm_NFe.CalculoImposto.ValorAproximadoTributos_Federal, 2));
                        }
                        if (ViewModel.Vm_NFe.CalculoImposto.ValorAproximadoTributos_Estadual != null)
                        {
                            txt.Append((string.IsNullOrEmpty(txt.ToString()) ? string.Empty : " - ") + "Est. " + Formatador.FormatarCasaDecimal(ViewModel.Vm_NFe.CalculoImposto.ValorAproximadoTributos_Estadual, 2));
                        }
                        if (ViewModel.Vm_NFe.CalculoImposto.ValorAproximadoTributos_Municipal != null)
                        {
                            txt.Append((string.IsNullOrEmpty(txt.ToString()) ? string.Empty : " - ") + "Mun. " + Formatador.FormatarCasaDecimal(ViewModel.Vm_NFe.CalculoImposto.ValorAproximadoTributos_Municipal, 2));
                        }

                        MainVerticalStack.Add(new Campo(string.Empty, txt.ToString(), Estilo, AlinhamentoHorizontal.Centro) { Height = 3, IsConteudoNegrito = false });
                    }
                    else
                    {
                        MainVerticalStack.Add(new Campo(string.Empty, "R$ " + Formatador.FormatarCasaDecimal(ViewModel.Vm_NFe.CalculoImposto.ValorAproximadoTributos, 2), Estilo, AlinhamentoHorizontal.Centro) { Height = 3, IsConteudoNegrito = false });
                    }

                    MainVerticalStack.Add(new Campo(string.Empty, $"", Estilo, AlinhamentoHorizontal.Centro) { Height = 3, IsConteudoNegrito = false });
                }
            }
        }

        /// <summary>
        /// NFe_BlocoCalculoIssqn
        /// </summary>
        private class NFe_BlocoCalculoIssqn : BlocoBase
        {
            /// <summary>
            /// Placed at the base, below the product table.
            /// </summary>
            public override PosicaoBloco Posicao => PosicaoBloco.Base;

            public override string Cabecalho
            {
                get
                {
                    // The header uses the same condition as the constructor, so without ISSQN data
                    // or on 80 mm the block has no title.
                    if (ViewModel.Vm_NFe.CalculoIssqn.Mostrar && Utils.OrientacaoA4.Contains(ViewModel.Orientacao))
                    {
                        return "CÁLCULO DO ISSQN";
                    }

                    return string.Empty;
                }
            }

            public NFe_BlocoCalculoIssqn(DanfeViewModel viewModel, Estilo estilo) : base(viewModel, estilo)
            {
                if (ViewModel.Vm_NFe.CalculoIssqn.Mostrar && Utils.OrientacaoA4.Contains(ViewModel.Orientacao))
                {
                    var ci = ViewModel.Vm_NFe.CalculoIssqn;
                    AdicionarLinhaCampos()
                        .ComCampo("INSCRIÇÃO MUNICIPAL", ci.InscricaoMunicipal, AlinhamentoHorizontal.Centro)
                        .ComCampoNumerico("VALOR TOTAL DOS SERVIÇOS", ci.ValorTotalServicos, 2)
                        .ComCampoNumerico("BASE DE CÁLCULO DO ISSQN", ci.BaseIssqn, 2)
                        .ComCampoNumerico("VALOR TOTAL DO ISSQN", ci.ValorIssqn, 2)
                        .ComLargurasIguais();
                }
            }
        }

        /// <summary>
        /// NFe_BlocoDadosAdicionais
        /// </summary>
        private class NFe_BlocoDadosAdicionais : BlocoBase
        {
            public const float AlturaMinima = 25f;
            public const float InfComplementaresLarguraPorcentagem = 75f;

            /// <summary>
            /// Kept so the Width setter can re-lay the row; they stay null on 80 mm, where the
            /// block is built from plain lines.
            /// </summary>
            private CampoMultilinha _cInfComplementares;
            private Campo _cReservadoFisco;
            private FlexibleLine _Linha;

            public NFe_BlocoDadosAdicionais(DanfeViewModel viewModel, Estilo estilo) : base(viewModel, estilo)
            {
                if (Utils.OrientacaoA4.Contains(ViewModel.Orientacao))
                {
                    // Semicolons in the complementary text and the fisco text become line breaks
                    // inside the multiline fields.
                    _cInfComplementares = new CampoMultilinha("Informações Complementares", ViewModel.Vm_NFe.TextoAdicional(viewModel.Orientacao, viewModel.Sistema).Replace(';', '\n'), Estilo, AlinhamentoHorizontal.Esquerda);
                    _cReservadoFisco = new CampoMultilinha("Reservado ao fisco", ViewModel.Vm_NFe.TextoAdicionalFisco().Replace(';', '\n'), Estilo, AlinhamentoHorizontal.Esquerda);
                    // The row starts at the height of the complementary field, with 75 percent of
                    // the width for it and the rest for the fisco field.
                    _Linha = new FlexibleLine
                    {
                        Height = _cInfComplementares.Height
                    }.ComElemento(_cInfComplementares).ComElemento(_cReservadoFisco).ComLarguras(InfComplementaresLarguraPorcentagem, 0f);
                    MainVerticalStack.Add(_Linha);
                }
                else
                {
                    #region [Frentistas]

                    if (!string.IsNullOrEmpty(ViewModel.Vm_NFe.Frentistas))
                    {
                        MainVerticalStack.Add(new Campo(string.Empty, "FRENTISTA(S):", Estilo, AlinhamentoHorizontal.Esquerda) { Height = 3 });
                        // Frentistas are split on semicolons and empty pieces are skipped.
                        var collFrentista = ViewModel.Vm_NFe.Frentistas.Split(';');

                        foreach (var item in collFrentista)
                        {
                            if (!string.IsNullOrEmpty(item))
                            {
                                MainVerticalStack.Add(new Campo(string.Empty, item, Estilo, AlinhamentoHorizontal.Esquerda) { Height = 3, IsConteudoNegrito = false });
                            }
                        }
                        MainVerticalStack.Add(new Campo(string.Empty, "", Estilo, AlinhamentoHorizontal.Centro) { Height = 3, IsConteudoNegrito = false });
                    }

                    #endregion [Frentistas]

                    #region [Dados Adicionais]

                    var DadosAdicionais = ViewModel.Vm_NFe.TextoAdicional(viewModel.Orientacao, viewModel.Sistema);

                    if (!string.IsNullOrEmpty(DadosAdicionais))
                    {
                        MainVerticalStack.Add(new Campo(string.Empty, "DADOS ADICIONAIS:", Estilo, AlinhamentoHorizontal.Esquerda) { Height = 3 });
                        // The additional text is split on semicolons with empty pieces dropped;
                        // any line feeds inside a piece become spaces so each piece stays on one
                        // line.
                        var DadosAdicionaisSplit = DadosAdicionais.Split(';').Where(a => !string.IsNullOrEmpty(a));

                        foreach (var item in DadosAdicionaisSplit)
                        {
                            MainVerticalStack.Add(new Campo(string.Empty, item.Replace('\r', ' ').Replace('\n', ' '), Estilo, AlinhamentoHorizontal.Esquerda) { Height = 3, IsConteudoNegrito = false });
                        }
                    }

                    #endregion [Dados Adicionais]

                    #region [Dados do Fisco]

                    var DadosFisco = ViewModel.Vm_NFe.TextoAdicionalFisco();

                    if (!string.IsNullOrEmpty(DadosFisco))
                    {
                        MainVerticalStack.Add(new Campo(string.Empty, "DADOS FISCO:", Estilo, AlinhamentoHorizontal.Esquerda) { Height = 3 });
                        var DadosFiscosSplit = DadosFisco.Split(';').Where(a => !string.IsNullOrEmpty(a));

                        foreach (var item in DadosFiscosSplit)
                        {
                            MainVerticalStack.Add(new Campo(string.Empty, item.Replace('\r', ' ').Replace('\n', ' '), Estilo, AlinhamentoHorizontal.Esquerda) { Height = 3, IsConteudoNegrito = false });
                        }
                    }

                    #endregion [Dados do Fisco]

                    #region [Mensagens promocionais]

                    // The emptiness test uses the text after RemoveSpecialChars and
                    // RemoveSymbolsDiacritics, but the lines printed below come from
                    // MensagemPromocional with only carriage returns removed.
                    var mensagensPromocionais = ViewModel.Vm_NFe.MensagemPromocional?.RemoveSpecialChars().RemoveSymbolsDiacritics() ?? string.Empty;
                    if (string.IsNullOrEmpty(mensagensPromocionais))
                    {
                        mensagensPromocionais = string.Empty;
                    }

                    if (!string.IsNullOrEmpty(mensagensPromocionais))
                    {
                        MainVerticalStack.Add(new Campo(string.Empty, string.Empty, Estilo, AlinhamentoHorizontal.Centro) { Height = 3, IsConteudoNegrito = false });
                        MainVerticalStack.Add(new Campo(string.Empty, "MENSAGEM PROMOCIONAL:", Estilo, AlinhamentoHorizontal.Centro) { Height = 3 });

                        var AddPromocional = ViewModel.Vm_NFe.MensagemPromocional.Replace("\r", string.Empty).Split('\n');

                        foreach (var item in AddPromocional)
                        {
                            // Each line is printed in 55-character chunks: a 120-character line
                            // gives chunks at 0, 55 and 110, three lines in all; an empty line
                            // prints nothing.
                            for (int i = 0; i < item.Length; i += 55)
                            {
                                MainVerticalStack.Add(new Campo(string.Empty, item.ToSubstringDelimiter(i, 55), Estilo, AlinhamentoHorizontal.Centro) { Height = 3, IsConteudoNegrito = false });
                            }
                        }
                    }

                    #endregion [Mensagens promocionais]

                    MainVerticalStack.Add(new Campo(string.Empty, "", Estilo, AlinhamentoHorizontal.Centro) { Height = 3, IsConteudoNegrito = false });
                    // The 80 mm receipt ends with the access-key barcode, the authorization
                    // protocol and a dashed line.
                    MainVerticalStack.Add(new Barcode128C(ViewModel.Vm_NFe.ChaveAcesso, Estilo, 69f) { Height = 16 });
                    MainVerticalStack.Add(new Campo(string.Empty, $"Protocolo de Autorização: {ViewModel.Vm_NFe.ProtocoloAutorizacao}", Estilo, AlinhamentoHorizontal.Centro) { Height = 3, IsConteudoNegrito = false });
                    MainVerticalStack.Add(new LinhaTracejada(1));
                }
                // The footer is added in both formats, after the A4 row or after the receipt
                // lines.
                var rodape = Utils.CreateRodape(BoundingBox.InflatedRetangle(0.75f), Estilo.CriarFonteNegrito(6));
                MainVerticalStack.Add(rodape);
            }

            public override float Width
            {
                get
                {
                    return base.Width;
                }
                // Only the A4 layout has the fields; after the new width the row is repositioned
                // and the complementary field is reset to AlturaMinima, so the row ends at height
                // 25 whatever height it had before.
                set
                {
                    base.Width = value;
                    if (_cInfComplementares != null)
                    {
                        if (_Linha != null)
                        {
                            _Linha.Width = value;
                            _Linha.Posicionar();
                            _cInfComplementares.Height = AlturaMinima;
                            _Linha.Height = _cInfComplementares.Height;
                        }
                    }
                }
            }

            public override PosicaoBloco Posicao
            {
                get
                {
                    // A4 layouts put the block at the base of the page; 80 mm keeps it in the top
                    // flow so it follows the receipt lines.
                    if (!Utils.Orientacao80mm.Contains(ViewModel.Orientacao))
                    {
                        return PosicaoBloco.Base;
                    }

                    return PosicaoBloco.Topo;
                }
            }

            public override bool VisivelSomentePrimeiraPagina => false;

            public override string Cabecalho => "Dados adicionais";

            /// <summary>
            /// Draws only what the base class draws; all content was added to MainVerticalStack in
            /// the constructor.
            /// </summary>
            public override void Draw(Gfx gfx, bool PossuiContorno, org.pdfclown.documents.Document danfe)
            {
                base.Draw(gfx, PossuiContorno, danfe);
            }
        }

        /// <summary>
        /// NFe_BlocoEventos
        /// </summary>
        private class NFe_BlocoEventos : BlocoBase
        {
            public const float LarguraCampoChaveNFe = 93f;
            public const float AlturaLinha1 = 30f;

            /// <summary>
            /// numeroEmitente is created only in the A4 branch of the constructor, while idEvento
            /// is created for every orientation.
            /// </summary>
            private NFe_NumeroNfEventos numeroEmitente;
            private NFe_IdentificacaoEventos idEvento;

            public override PosicaoBloco Posicao => PosicaoBloco.Topo;
            public override bool VisivelSomentePrimeiraPagina => false;
            public override RectangleF? RetanguloNumeroFolhas => numeroEmitente.RetanguloNumeroFolhas;

            public NFe_BlocoEventos(DanfeViewModel viewModel, Estilo estilo) : base(viewModel, estilo)
            {
                idEvento = new NFe_IdentificacaoEventos(Estilo, ViewModel);

                if (Utils.OrientacaoA4.Contains(ViewModel.Orientacao))
                {
                    #region [Cabeçalho Eventos]

                    // Same caption, key field and barcode sizes as the identification block, so
                    // this column also totals AlturaLinha1.
                    var textoChave = new TextoSimples(Estilo, "Consulta de autenticidade no portal nacional da NF-e www.nfe.fazenda.gov.br/portal ou no site da Sefaz Autorizadora")
                    {
                        Height = 8f,
                        AlinhamentoHorizontal = AlinhamentoHorizontal.Centro,
                        AlinhamentoVertical = AlinhamentoVertical.Centro,
                        TamanhoFonte = 8f
                    };
                    var campoChaveNFe = new Campo("Ultima Chave de Acesso dos Eventos", Formatador.FormatarChaveAcesso(ViewModel.Vm_NFe.ChaveAcesso), Estilo, AlinhamentoHorizontal.Centro)
                    {
                        Height = 6.75f
                    };
                    var codigoChaveNf = new Barcode128C(ViewModel.Vm_NFe.ChaveAcesso, Estilo, 75f)
                    {
                        Height = AlturaLinha1 - textoChave.Height - campoChaveNFe.Height
                    };

                    var rightElements = new VerticalStack();
                    rightElements.Add(codigoChaveNf, campoChaveNFe, textoChave);

                    numeroEmitente = new NFe_NumeroNfEventos(Estilo, ViewModel);
                    // Widths 45, 15 and 40 here differ from the 0, 15 and 46.5 of the
                    // identification block.
                    var linha1 = new FlexibleLine()
                    {
                        Height = rightElements.Height
                    }.ComElemento(idEvento).ComElemento(numeroEmitente).ComElemento(rightElements).ComLarguras(45f, 15f, 40f);

                    MainVerticalStack.Add(linha1);

                    #endregion [Cabeçalho Eventos]
                }
            }

            internal class NFe_IdentificacaoEventos : ElementoBase
            {
                public DanfeViewModel ViewModel { get; private set; }

                public NFe_IdentificacaoEventos(Estilo estilo, DanfeViewModel viewModel) : base(estilo)
                {
                    ViewModel = viewModel;
                }

                public override void Draw(Gfx gfx, bool PossuiContorno, org.pdfclown.documents.Document danfe)
                {
                    base.Draw(gfx, PossuiContorno, danfe);

                    var location = BoundingBox.InflatedRetangle(0.75f);
                    Fonte fonteA = Estilo.CriarFonteNegrito(12f);
                    Fonte fonteB = Estilo.CriarFonteNegrito(8f);
                    Fonte fonteC = Estilo.CriarFonteRegular(8f);

                    // Without a logo a small title is drawn at the top and cut from the box; with
                    // a logo it takes a square at the left.
                    if (ViewModel.LogoMarca == null)
                    {
                        var fonteTitle = Estilo.CriarFonteRegular(6f);

                        gfx.DrawString("IDENTIFICAÇÃO DO EMITENTE", location, fonteTitle, AlinhamentoHorizontal.Centro, AlinhamentoVertical.Topo);
                        location = location.CutTop(fonteTitle.AlturaLinha);
                    }
                    else
                    {
                        var locationLogo = new RectangleF(location.X, location.Y, location.Height, location.Height);
                        location = location.CutLeft(location.Height);

                        gfx.ShowXObject(ViewModel.LogoMarca, locationLogo);
                    }

                    // Trade name in bold 12, company name in bold 8 and three trimmed address
                    // lines, centred in what remains of the box.
                    var txtStack = new TextStack(location)
                    {
                        LineHeightScale = 1f,
                    }
                    .AddLine(ViewModel.Vm_NFe.Emitente.NomeFantasia, fonteA)
                    .AddLine(ViewModel.Vm_NFe.Emitente.RazaoSocial.ToUpperFirstLetter(), fonteB)
                    .AddLine(ViewModel.Vm_NFe.Emitente.EnderecoLinha1.Trim(), fonteC)
                    .AddLine(ViewModel.Vm_NFe.Emitente.EnderecoLinha2.Trim(), fonteC)
                    .AddLine(ViewModel.Vm_NFe.Emitente.EnderecoLinha3.Trim(), fonteC);

                    txtStack.AlinhamentoHorizontal = AlinhamentoHorizontal.Centro;
                    txtStack.AlinhamentoVertical = AlinhamentoVertical.Centro;

                    txtStack.Draw(gfx, PossuiContorno, danfe);
                }
            }
            internal class NFe_NumeroNfEventos : ElementoBase
            {
                public RectangleF RetanguloNumeroFolhas { get; private set; }
                public DanfeViewModel ViewModel { get; private set; }

                public NFe_NumeroNfEventos(Estilo estilo, DanfeViewModel viewModel) : base(estilo)
                {
                    ViewModel = viewModel;
                }

                public override void Draw(Gfx gfx, bool PossuiContorno, org.pdfclown.documents.Document danfe)
                {
                    base.Draw(gfx, PossuiContorno, danfe);

                    float margemHorizontal = (ViewModel.Orientacao == Orientacao.Retrato ? 2.5f : 5);
                    var boundingBox = BoundingBox.InflatedRetangle(1, 0.5f, margemHorizontal);
                    var location = boundingBox;

                    var fonteC = Estilo.CriarFonteNegrito(12);

                    float lineHeightA = fonteC.AlturaLinha;

                    // Same layout as NFe_NumeroEmitente but with the events title and without the
                    // entry/exit box.
                    gfx.DrawString($"Eventos DF-e", location,
                        fonteC, AlinhamentoHorizontal.Centro, AlinhamentoVertical.Topo);
                    location = location.CutTop(lineHeightA + 0.5f);

                    var fonteA = Estilo.CriarFonteRegular(8);
                    float lineHeightB = fonteA.AlturaLinha;

                    new TextStack(location)
                    {
                        AlinhamentoVertical = AlinhamentoVertical.Topo
                    }
                    .AddLine("Eventos de Documento", fonteA)
                    .AddLine("Fiscal Eletrônico", fonteA)
                    .Draw(gfx, PossuiContorno, danfe);

                    var fonteB = Estilo.FonteNumeroFolhas;
                    var lineHeight = Estilo.FonteNumeroFolhas.AlturaLinha;
                    location.Height = 2 * lineHeight * 1.25f + lineHeightB;
                    location.Y = boundingBox.Bottom - location.Height;

                    new TextStack(location)
                    {
                        AlinhamentoVertical = AlinhamentoVertical.Topo,
                        AlinhamentoHorizontal = AlinhamentoHorizontal.Centro
                    }
                    .AddLine("Nº.: " + ViewModel.Vm_NFe.NfNumero.ToString("000\\.000\\.000"), fonteB)
                    .AddLine($"Série: {ViewModel.Vm_NFe.NfSerie}", fonteB)
                    .Draw(gfx, PossuiContorno, danfe);

                    // Like the DANFE number box, the rectangle is one line of FonteNumeroFolhas at
                    // the bottom, set only when Draw runs.
                    RetanguloNumeroFolhas = new RectangleF(boundingBox.Left, boundingBox.Bottom - Estilo.FonteNumeroFolhas.AlturaLinha, boundingBox.Width, Estilo.FonteNumeroFolhas.AlturaLinha);
                }
            }
        }

        /// <summary>
        /// NFe_BlocoDadosAdicionaisEventos
        /// </summary>
        private class NFe_BlocoDadosAdicionaisEventos : BlocoBase
        {
            public const float AlturaMinima = 25f;
            public const float InfComplementaresLarguraPorcentagem = 75f;

            /// <summary>
            /// True when any event has TipoEvento 110110; it decides both the header and whether
            /// the constructor adds any content.
            /// </summary>
            private bool IsPossueCartaCorrecao
            {
                get
                {
                    return ViewModel.Vm_NFe.Eventos.Any(a => a.TipoEvento == 110110);
                }
            }

            public NFe_BlocoDadosAdicionaisEventos(DanfeViewModel viewModel, Estilo estilo) : base(viewModel, estilo)
            {
                // The conditions text and footer are added only for A4 documents that have such an
                // event; otherwise the block stays empty.
                if (IsPossueCartaCorrecao)
                {
                    if (Utils.OrientacaoA4.Contains(ViewModel.Orientacao))
                    {
                        var texto = new TextoSimples(Estilo, "A  Carta  de  Correção é  disciplinada  pelo §  1º-A  do  art.  7º do Convênio S/N, de 15 de dezembro de 1970 e pode ser utilizada para regularização de erro ocorrido na emissão de documento fiscal, desde que o erro não esteja relacionado com:" +
                                    "\nI - as variáveis  que determinam  o valor  do imposto tais  como:  base  de cálculo, alíquota, diferença  de preço, quantidade, valor  da operação  ou da  prestação;\nII - a correção de  dados cadastrais  que implique  mudança  do remetente ou do destinatário;" +
                                    "\nIII - a data de emissão ou de saída.")
                        {
                            Height = 11,
                            AlinhamentoHorizontal = AlinhamentoHorizontal.Esquerda,
                            AlinhamentoVertical = AlinhamentoVertical.Topo,
                            TamanhoFonte = 6f
                        };

                        var texto2 = new TextoSimples(Estilo, "O registro de uma nova Carta de Correção substitui a Carta de Correção anterior (NT 2011.003)\nImpressão para simples conferência.\nA Carta de Correção é de existência exclusivamente digital(CC - e).Para consultar o status do documento consulte na Sefaz autorizadora ou no Portal Nacional(http://www.nfe.fazenda.gov.br)")
                        {
                            Height = 10,
                            AlinhamentoHorizontal = AlinhamentoHorizontal.Esquerda,
                            AlinhamentoVertical = AlinhamentoVertical.Topo,
                            TamanhoFonte = 6f
                        };
                        var rightElements = new VerticalStack();
                        rightElements.Add(texto, texto2);

                        // The two texts are 11 and 10 high, so the row is 21 high.
                        var linha = new FlexibleLine
                        {
                            Height = rightElements.Height
                        }.ComElemento(rightElements).ComLarguras(0f);

                        MainVerticalStack.Add(linha);

                        var rodape = Utils.CreateRodape(BoundingBox.InflatedRetangle(0.75f), Estilo.CriarFonteNegrito(6));
                        MainVerticalStack.Add(rodape);
                    }
                }
            }

            public override PosicaoBloco Posicao
            {
                get
                {
                    if (!Utils.Orientacao80mm.Contains(ViewModel.Orientacao))
                    {
                        return PosicaoBloco.Base;
                    }

                    return PosicaoBloco.Topo;
                }
            }

            public override bool VisivelSomentePrimeiraPagina => false;

            public override string Cabecalho
            {
                get
                {
                    if (!IsPossueCartaCorrecao)
                    {
                        return string.Empty;
                    }

                    // The header appears only when there is content to show.
                    return "CONDIÇÕES DE USO";
                }
            }

            public override void Draw(Gfx gfx, bool PossuiContorno, org.pdfclown.documents.Document danfe)
            {
                base.Draw(gfx, PossuiContorno, danfe);
            }
        }

        /// <summary>
        /// NFe_BlocoTabelaEventos
        /// </summary>
        private class NFe_BlocoTabelaEventos : ElementoBase
        {
            public CabecalhoBloco CabecalhoBloco { get; private set; }
            public Tabela Tabela { get; private set; }
            public DanfeViewModel ViewModel { get; private set; }

            public RectangleF RetanguloTabela => BoundingBox.CutTop(CabecalhoBloco.Height);

            /// <summary>
            /// True once the table's current row reaches the number of events, so an empty event
            /// list counts as fully drawn.
            /// </summary>
            public override bool CompletamenteDesenhada => Tabela.LinhaAtual == ViewModel.Vm_NFe.Eventos.Count;

            public NFe_BlocoTabelaEventos(DanfeViewModel viewModel, Estilo estilo) : base(estilo)
            {
                ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));

                // Header and table are built only for A4; on any other orientation both properties
                // stay null.
                if (Utils.OrientacaoA4.Contains(ViewModel.Orientacao))
                {
                    CabecalhoBloco = new CabecalhoBloco(Estilo, "DADOS DOS EVENTOS", AlinhamentoHorizontal.Esquerda);

                    Tabela = new Tabela(true, Estilo);

                    Tabela.ComColuna(3.9f, AlinhamentoHorizontal.Centro, 0, false, "SEQ");
                    Tabela.ComColuna(8.1f, AlinhamentoHorizontal.Esquerda, 0, false, "TIPO");
                    Tabela.ComColuna(5.6f, AlinhamentoHorizontal.Centro, 0, false, "DT REGISTRO");
                    Tabela.ComColuna(10f, AlinhamentoHorizontal.Esquerda, 0, false, "PROTOCOLO");
                    Tabela.ComColuna(0, AlinhamentoHorizontal.Esquerda, 0, false, "DESCRIÇÃO");
                    Tabela.AjustarLarguraColunas();

                    foreach (var item in ViewModel.Vm_NFe.Eventos)
                    {
                        // Cells follow the column order: sequence, event description, sent date as
                        // dd/MM/yyyy, protocol or "Não Homologado" when empty, and correction
                        // text.
                        Tabela.AdicionarLinha(new List<string>
                        {
                            item.SequenciaEvento.ToString(),
                            item.Descricao,
                            item.DataHoraEnvio.Value.ToString("dd/MM/yyyy"),
                            string.IsNullOrEmpty(item.Protocolo) ? "Não Homologado" : item.Protocolo,
                            item.Correcao
                        });
                    }
                }
            }

            public override void Draw(Gfx gfx, bool PossuiContorno, org.pdfclown.documents.Document danfe)
            {
                base.Draw(gfx, PossuiContorno, danfe);

                // The table fills the box below the header strip; the header is drawn after it,
                // over the top strip of the same box.
                Tabela.SetPosition(RetanguloTabela.Location);
                Tabela.SetSize(RetanguloTabela.Size);

                Tabela.Draw(gfx, true, danfe);

                CabecalhoBloco.SetPosition(X, Y);
                CabecalhoBloco.Width = Width;
                CabecalhoBloco.Draw(gfx, true, danfe);
            }
        }

        /// <summary>
        /// NFe_BlocoTabelaProdutosServicos
        /// </summary>
        private class NFe_BlocoTabelaProdutosServicos : ElementoBase
        {
            public CabecalhoBloco CabecalhoBloco { get; private set; }
            public override Tabela Tabela { get; set; }
            public DanfeViewModel ViewModel { get; private set; }

            public RectangleF RetanguloTabela => BoundingBox.CutTop(CabecalhoBloco.Height);

            public override bool CompletamenteDesenhada => Tabela.LinhaAtual == ViewModel.Vm_NFe.Produtos.Count;

            public NFe_BlocoTabelaProdutosServicos(DanfeViewModel viewModel, Estilo estilo) : base(estilo)
            {
                ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));

                // The table is built with the A4 outline flag first; the 80 mm branch replaces
                // both header and table below.
                Tabela = new Tabela(Utils.OrientacaoA4.Contains(ViewModel.Orientacao), Estilo);
                CabecalhoBloco = new CabecalhoBloco(Estilo, "DADOS DOS PRODUTOS / SERVIÇOS", AlinhamentoHorizontal.Esquerda);

                if (ViewModel.Orientacao == Orientacao.Paisagem)
                {
                    Tabela.ComColuna(8.1f, AlinhamentoHorizontal.Centro, 0, false, "CÓDIGO PRODUTO");
                    Tabela.ComColuna(0, AlinhamentoHorizontal.Esquerda, 0, false, "DESCRIÇÃO DO PRODUTO / SERVIÇO");
                    Tabela.ComColuna(5.5f, AlinhamentoHorizontal.Centro, 0, false, "NCM/SH");
                    // CRT "3" titles the column "O/CST"; any other CRT gives "O/CSOSN". The cell
                    // always shows the joined orig, CST and CSOSN code.
                    Tabela.ComColuna(3.1f, AlinhamentoHorizontal.Centro, 0, false, (ViewModel.Vm_NFe.Emitente.CRT == "3" ? "O/CST" : "O/CSOSN"));
                    Tabela.ComColuna(3.1f, AlinhamentoHorizontal.Centro, 0, false, "CFOP");
                    Tabela.ComColuna(3f, AlinhamentoHorizontal.Centro, 0, false, "UN");
                    Tabela.ComColuna(5.25f, AlinhamentoHorizontal.Direita, 0, false, "QUANTI.");
                    Tabela.ComColuna(5.6f, AlinhamentoHorizontal.Direita, 0, false, "VALOR UNIT.");
                    Tabela.ComColuna(5.6f, AlinhamentoHorizontal.Direita, 0, false, "VALOR TOTAL");
                    Tabela.ComColuna(5.6f, AlinhamentoHorizontal.Direita, 0, false, "B CÁLC ICMS");
                    Tabela.ComColuna(5.6f, AlinhamentoHorizontal.Direita, 0, false, "VALOR ICMS");
                    Tabela.ComColuna(5.6f, AlinhamentoHorizontal.Direita, 0, false, "VALOR IPI");
                    Tabela.ComColuna(3f, AlinhamentoHorizontal.Direita, 0, false, "ALIQ.", "ICMS");
                    Tabela.ComColuna(3f, AlinhamentoHorizontal.Direita, 0, false, "ALIQ.", "IPI");
                    Tabela.AjustarLarguraColunas();

                    foreach (var item in ViewModel.Vm_NFe.Produtos)
                    {
                        // The encerrante text is appended only when the static flag is on,
                        // EncInicial is zero or more and EncFinal is above zero; a "|" joins it to
                        // the description inside the cell.
                        Tabela.AdicionarLinha(new List<string>
                    {
                        item.Codigo,
                        item.DescricaoCompleta + (!_IsShowEncerrante ? string.Empty :
                                                    item.EncInicial >= 0 && item.EncFinal > 0
                                                    ? ($"|ENC. INICIAL: {Formatador.FormatarCasaDecimal(item.EncInicial,2)} / FINAL: {Formatador.FormatarCasaDecimal(item.EncFinal,2)}"):string.Empty),
                        item.Ncm,
                        item.OCst,
                        Formatador.Formatar(item.Cfop, "N0"),
                        item.Unidade,
                        Formatador.FormatarCasaDecimal(item.Quantidade,3),
                        Formatador.FormatarCasaDecimal(item.ValorUnitario,3),
                        Formatador.FormatarCasaDecimal(item.ValorTotal,2),
                        Formatador.FormatarCasaDecimal(item.BaseIcms,2),
                        Formatador.FormatarCasaDecimal(item.ValorIcms,2),
                        Formatador.FormatarCasaDecimal(item.ValorIpi,2),
                        Formatador.FormatarCasaDecimal(item.AliquotaIcms,2),
                        Formatador.FormatarCasaDecimal(item.AliquotaIpi,2)
                    });
                    }
                }
                else if (ViewModel.Orientacao == Orientacao.Retrato)
                {
                    // Portrait uses the same fourteen columns as landscape, with two-line titles
                    // and slightly different widths.
                    Tabela.ComColuna(8.5f, AlinhamentoHorizontal.Centro, 0, false, "CÓDIGO", "PRODUTO");
                    Tabela.ComColuna(0, AlinhamentoHorizontal.Esquerda, 0, false, "DESCRIÇÃO DO PRODUTO / SERVIÇO");
                    Tabela.ComColuna(5.6f, AlinhamentoHorizontal.Centro, 0, false, "NCM/SH");
                    Tabela.ComColuna(3.9f, AlinhamentoHorizontal.Centro, 0, false, (ViewModel.Vm_NFe.Emitente.CRT == "3" ? "O/CST" : "O/CSOSN"));
                    Tabela.ComColuna(3.5f, AlinhamentoHorizontal.Centro, 0, false, "CFOP");
                    Tabela.ComColuna(3.25f, AlinhamentoHorizontal.Centro, 0, false, "UN");
                    Tabela.ComColuna(6f, AlinhamentoHorizontal.Direita, 0, false, "QUANTI.");
                    Tabela.ComColuna(6f, AlinhamentoHorizontal.Direita, 0, false, "VALOR", "UNIT.");
                    Tabela.ComColuna(6f, AlinhamentoHorizontal.Direita, 0, false, "VALOR", "TOTAL");
                    Tabela.ComColuna(6f, AlinhamentoHorizontal.Direita, 0, false, "B CÁLC", "ICMS");
                    Tabela.ComColuna(5f, AlinhamentoHorizontal.Direita, 0, false, "VALOR", "ICMS");
                    Tabela.ComColuna(5f, AlinhamentoHorizontal.Direita, 0, false, "VALOR", "IPI");
                    Tabela.ComColuna(3.5f, AlinhamentoHorizontal.Direita, 0, false, "ALIQ.", "ICMS");
                    Tabela.ComColuna(3.5f, AlinhamentoHorizontal.Direita, 0, false, "ALIQ.", "IPI");
                    Tabela.AjustarLarguraColunas();

                    foreach (var item in ViewModel.Vm_NFe.Produtos)
                    {
                        Tabela.AdicionarLinha(new List<string>
                    {
                        item.Codigo,
                        item.DescricaoCompleta +  (!_IsShowEncerrante ? string.Empty :
                                                    item.EncInicial >= 0 && item.EncFinal > 0
                                                    ? ($"|ENC. INICIAL: {Formatador.FormatarCasaDecimal(item.EncInicial,2)} / FINAL: {Formatador.FormatarCasaDecimal(item.EncFinal,2)}"):string.Empty),
                        item.Ncm,
                        item.OCst,
                        Formatador.Formatar(item.Cfop, "N0"),
                        item.Unidade,
                        Formatador.FormatarCasaDecimal(item.Quantidade,3),
                        Formatador.FormatarCasaDecimal(item.ValorUnitario,3),
                        Formatador.FormatarCasaDecimal(item.ValorTotal,2),
                        Formatador.FormatarCasaDecimal(item.BaseIcms,2),
                        Formatador.FormatarCasaDecimal(item.ValorIcms,2),
                        Formatador.FormatarCasaDecimal(item.ValorIpi,2),
                        Formatador.FormatarCasaDecimal(item.AliquotaIcms,2),
                        Formatador.FormatarCasaDecimal(item.AliquotaIpi,2)
                    });
                    }
                }
                else
                {
                    // On 80 mm the header includes the sale ID between asterisks and is centred
                    // when IDVenda is set; otherwise it is left-aligned without the ID.
                    if (string.IsNullOrEmpty(ViewModel.Vm_NFe.IDVenda))
                    {
                        CabecalhoBloco = new CabecalhoBloco(Estilo, "DETALHAMENTO DA VENDA", AlinhamentoHorizontal.Esquerda);
                    }
                    else
                    {
                        CabecalhoBloco = new CabecalhoBloco(Estilo, "DETALHAMENTO DA VENDA ***CV: " + ViewModel.Vm_NFe.IDVenda + "***", AlinhamentoHorizontal.Centro);
                    }

                    // A new table without the A4 outline replaces the one built before the branch.
                    Tabela = new Tabela(false, Estilo);
                    Tabela.ComColuna(30, AlinhamentoHorizontal.Centro, 0, false, "CÓDIGO ITEM");
                    Tabela.ComColuna(0, AlinhamentoHorizontal.Esquerda, 0, false, "DESCRIÇÃO ITEM(S)");
                    Tabela.ComColuna(18, AlinhamentoHorizontal.Centro, 1, false, "CEST");
                    Tabela.ComColuna(18, AlinhamentoHorizontal.Centro, 1, false, "NCM");
                    Tabela.ComColuna(15, AlinhamentoHorizontal.Direita, 1, false, "QTD");
                    Tabela.ComColuna(9, AlinhamentoHorizontal.Centro, 1, false, "UN");
                    Tabela.ComColuna(19, AlinhamentoHorizontal.Direita, 1, false, "VL UNIT");
                    Tabela.ComColuna(21, AlinhamentoHorizontal.Direita, 1, false, "VL TOTAL");

                    // The two reading columns exist only when the static flag is on, so the row
                    // branch below must add the same number of cells.
                    if (_IsShowEncerrante)
                    {
                        Tabela.ComColuna(50, AlinhamentoHorizontal.Direita, 2, false, "ENC. INICIAL");
                        Tabela.ComColuna(50, AlinhamentoHorizontal.Direita, 2, false, "ENC. FINAL");
                    }

                    foreach (var item in ViewModel.Vm_NFe.Produtos)
                    {
                        if (_IsShowEncerrante)
                        {
                            Tabela.AdicionarLinha(new List<string>
                        {
                        item.Codigo,
                        item.DescricaoCompleta.ToSubstringDelimiter(0,35),
                        item.Cest,
                        item.Ncm,
                        Formatador.FormatarCasaDecimal(item.Quantidade,3),
                        item.Unidade,
                        Formatador.FormatarCasaDecimal(item.ValorUnitario,3),
                        Formatador.FormatarCasaDecimal(item.ValorTotal,2),
                        (item.EncInicial > 0)?Formatador.FormatarCasaDecimal(item.EncInicial,2):string.Empty,
                        (item.EncInicial > 0)?Formatador.FormatarCasaDecimal(item.EncFinal,2):string.Empty
                        });
                        }
                        else
                        {
                            Tabela.AdicionarLinha(new List<string>
                        {
                        item.Codigo,
                        item.DescricaoCompleta.ToSubstringDelimiter(0,35),
                        item.Cest,
                        item.Ncm,
                        Formatador.FormatarCasaDecimal(item.Quantidade,3),
                        item.Unidade,
                        Formatador.FormatarCasaDecimal(item.ValorUnitario,3),
                        Formatador.FormatarCasaDecimal(item.ValorTotal,2)
                        });
                        }
                    }
                    // Here widths are adjusted after the rows are added, whereas the A4 branches
                    // adjust them before adding rows.
                    Tabela.AjustarLarguraColunas();
                }
            }

            public override void Draw(Gfx gfx, bool PossuiContorno, org.pdfclown.documents.Document danfe)
            {
                base.Draw(gfx, PossuiContorno, danfe);

                Tabela.SetPosition(RetanguloTabela.Location);
                Tabela.SetSize(RetanguloTabela.Size);

                // The A4 flag turns on the outline for both table and header; the 80 mm table is
                // drawn without it.
                Tabela.Draw(gfx, Utils.OrientacaoA4.Contains(ViewModel.Orientacao), danfe);

                CabecalhoBloco.SetPosition(X, Y);
                CabecalhoBloco.Width = Width;
                CabecalhoBloco.Draw(gfx, Utils.OrientacaoA4.Contains(ViewModel.Orientacao), danfe);
            }
        }
        #endregion [CLASSES INTERNAS: PARA CRIAÇÃO DOS BLOCOS DESSE DOCUMENTO AUXILIAR]
    }
}
