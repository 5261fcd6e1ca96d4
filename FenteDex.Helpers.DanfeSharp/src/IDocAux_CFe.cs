/*
 * Turns CF-e SAT XML, either a sale or a cancellation, into a DanfeViewModel and lays out an 80 mm
 * receipt-style auxiliary document from it. ReadXml chooses a nested reader class, which fills
 * mod.Vm_Sat one section at a time and then builds the pipe-separated QR payload strings from the
 * values already filled. Bloco_Todos and Bloco_Produtos then build the identification,
 * totals/payments and access-key blocks plus the items table. Each of these adds its drawables in
 * its constructor, so the view model must be fully populated before any block is created. The
 * IsCancelada flag, set only by the cancellation reader, decides which variant each block adds,
 * and all blocks share the lazily created BaseDoc for their default style.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;

using CFeR01 = FenteDex.BaseModels.Leiautes.CFe;
using CFe_970_V003 = FenteDex.BaseModels.Leiautes.CFe.Envio;
using CFeCaR01 = FenteDex.BaseModels.Leiautes.CFe.Cancelamento;

using FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Blocos;
using FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Graphics;
using FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Elementos;
using FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Modelo;
using org.pdfclown.documents;
using FenteDex.Library.Extensions;

namespace FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar
{
    /// <summary>
    /// Supplies the CF-e SAT document through IDocAux. It offers two continuous 80 mm orientations
    /// and reads authorization and cancellation XML. It has no stub section, because Bloco_Canhoto
    /// returns null, and Bloco_Eventos throws.
    /// </summary>
    public class IDocAux_CFe : IDocAux
    {
        /// <summary>
        /// Backing field for BaseDoc. The constructor sets it to null and the first read of BaseDoc
        /// fills it, so every block built by one instance receives the same EstiloPadrao.
        /// </summary>
        private BaseDocAux _BaseDoc;

        /// <summary>
        /// A new list is built on every read. Bloco_Todos accepts a view model only when its
        /// Orientacao is in this list, so listing an orientation here is what allows it.
        /// </summary>
        public List<Orientacao> OrientacaosDisponiveis
        {
            get { return new List<Orientacao>() { Orientacao.Continuo_80mm, Orientacao.Continuo_80mmEmA4 }; }
        }

        /// <summary>
        /// These are the two kinds of XML that ReadXml can turn into a view model: a sale
        /// (authorization) and a cancellation.
        /// </summary>
        public List<StatusXML> XmlsDisponiveis
        {
            get { return new List<StatusXML>() { StatusXML.Autorizacao, StatusXML.Cancelamento }; }
        }

        /// <summary>
        /// Creates the BaseDocAux with argument true on first access and returns the same instance
        /// afterwards.
        /// </summary>
        public BaseDocAux BaseDoc
        {
            get
            {
                if (_BaseDoc == null)
                {
                    _BaseDoc = new BaseDocAux(true);
                }

                return _BaseDoc;
            }
        }

        public bool IsExist_Evento
        {
            get { return true; }
        }

        public IDocAux_CFe()
        {
            this._BaseDoc = null;
        }

        /// <summary>
        /// Returns identification, tax calculation and additional data blocks in that order, each
        /// created through Utils.AdicionarBloco with the shared default style. The blocks read the
        /// view model in their constructors, so ReadXml must have filled it first. An orientation
        /// outside OrientacaosDisponiveis raises InvalidOperationException instead of producing a
        /// partial list.
        /// </summary>
        public List<BlocoBase> Bloco_Todos(DanfeViewModel viewModel)
        {
            if (this.OrientacaosDisponiveis.Contains(viewModel.Orientacao))
            {
                return new List<BlocoBase>
                {
                    Utils.AdicionarBloco<CFe_BlocoIdentificacao>(viewModel, this.BaseDoc.EstiloPadrao),
                    Utils.AdicionarBloco<CFe_BlocoCalculoImposto>(viewModel, this.BaseDoc.EstiloPadrao),
                    Utils.AdicionarBloco<CFe_BlocoDadosAdicionais>(viewModel, this.BaseDoc.EstiloPadrao)
                };
            }
            else
            {
                throw new InvalidOperationException("Orientação de Documento Auxiliar não existente para essa modalidade {}!");
            }
        }

        /// <summary>
        /// CF-e has no stub section in this layout, so callers receive null rather than a block.
        /// </summary>
        public BlocoBase Bloco_Canhoto(DanfeViewModel viewModel)
        {
            return null;
        }

        /// <summary>
        /// The items table is built apart from Bloco_Todos. Its constructor reads Vm_Sat.Produtos
        /// at once, so later changes to the product list are not reflected in an already built
        /// table.
        /// </summary>
        public ElementoBase Bloco_Produtos(DanfeViewModel viewModel)
        {
            return new CFe_BlocoTabelaProdutosServicos(viewModel, this.BaseDoc.EstiloPadrao);
        }

        /// <summary>
        /// Every call throws NotSupportedException.
        /// </summary>
        public ElementoBase Bloco_Eventos(DanfeViewModel viewModel)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Chooses the format with a plain substring test on the raw text. Text containing
        /// "CFeCanc" is deserialized as a cfeRoot, which carries both the cancellation and the
        /// original sale; any other text is deserialized as a sale CFe. Both readers return a new
        /// DanfeViewModel.
        /// </summary>
        public DanfeViewModel ReadXml(string xml)
        {
            if (xml.Contains("CFeCanc"))
            {
                var documento = Utils.UnSerializer<CFeR01.cfeRoot>(xml);
                return new CFeCancel_ReadXml().ReadXml(documento);
            }
            else
            {
                var documento = Utils.UnSerializer<CFe_970_V003.CFe>(xml);
                return new CFe_ReadXml().ReadXml(documento);
            }
        }

        /// <summary>
        /// Maps a deserialized sale CFe into a new DanfeViewModel. Its helpers write into
        /// mod.Vm_Sat and must run in the order used by ReadXml, because later steps read what
        /// earlier ones stored.
        /// </summary>
        private class CFe_ReadXml
        {
            /// <summary>
            /// A null document raises NotSupportedException before any field is read, and so does
            /// any model other than "59". The results are a filled Vm_Sat, TipoAmbiente, and the QR
            /// payload in UrlConsultaQrCode.
            /// </summary>
            public DanfeViewModel ReadXml(CFe_970_V003.CFe Documento)
            {
                var mod = new DanfeViewModel();

                if (Documento == null)
                {
                    throw new NotSupportedException("Não há objeto de XML Serializado par o SAT.");
                }

                #region Verifica se o modelo da Nota é CF-e SAT

                // The model must match the string "59" exactly. A value such as "059" or " 59" is
                // rejected with NotSupportedException.
                if (!new[] { "59" }.Contains(Documento.Sat.Identificacao.Modelo))
                {
                    throw new NotSupportedException("Somente o modelo igual a 59(Sat) está implementado.");
                }

                #endregion Verifica se o modelo da Nota é CF-e SAT

                // All following reads come from the Sat section of the deserialized document.
                var proc = Documento.Sat;

                // Se chegou até aqui, já sabemos sobre qual modelo se trata o CF-e
                mod.TipoAmbiente = Int32.Parse(proc.Identificacao.TpAmb);

                // Runs first because ChaveAcesso, NfNumero and NfSerie are needed by the QR
                // payload and by the layout blocks.
                Identificacao_SAT_From(mod.Vm_Sat, proc);
                // Must run before CalculoImposto_SAT_From, because the ISSQN section copies
                // Emitente.IM from the model.
                Emitente_SAT_From(mod.Vm_Sat, proc, proc.Emitente);
                Destinatario_SAT_From(mod.Vm_Sat, proc.Destinatario, proc.Entrega);
                // Adds each item's approximate taxes into CalculoImposto.ValorAproximadoTributos.
                // CalculoImposto_SAT_From does not assign that field afterwards, so the sum
                // survives.
                Produto_SAT_From(mod.Vm_Sat, proc.Produtos);
                CalculoImposto_SAT_From(mod.Vm_Sat, proc.Total);
                Pagamentos_SAT_From(mod.Vm_Sat, proc.Pagto);
                InformaçõesAdicionais_SAT_From(mod.Vm_Sat, proc.InfAdicional);
                // Sets DataHoraEmissao, whose .Value the QR payload below reads. Moving this call
                // after the payload line would throw on a null value.
                ExtrairDatas_SAT_From(mod.Vm_Sat, proc);
                // QR payload is five pipe-separated fields: access key, emission date-time as
                // yyyyMMddHHmmss, total with two decimals and a dot separator, consumer CNPJ/CPF
                // or empty, and the SAT QR signature. Example:
                // key|20240131153045|12.50||signature. The ',' to '.' replace makes the amount
                // independent of a pt-BR decimal comma. The amount used here is
                // ValorTotalNota, as in the cancellation path.
                mod.Vm_Sat.UrlConsultaQrCode = mod.Vm_Sat.ChaveAcesso + "|" +
                        String.Format("{0:yyyyMMddHHmmss}|",
                        mod.Vm_Sat.DataHoraEmissao.Value) +
                        Formatador.FormatarCasaDecimal(mod.Vm_Sat.CalculoImposto.ValorTotalNota, 2).Replace(",", ".") + "|" +
                        (String.IsNullOrEmpty(mod.Vm_Sat.Destinatario.CnpjCpf) ? String.Empty : mod.Vm_Sat.Destinatario.CnpjCpf) + "|" +
                        proc.Identificacao.AssinaturaQrcode;

                return mod;
            }

            /// <summary>
            /// NumeroCFe and NumeroSerieSAT go through Int32.Parse, so non-numeric text raises
            /// FormatException. Substring(3) removes the three-character prefix of the Id
            /// attribute, which turns "CFe" followed by 44 digits into the 44-digit key. An Id
            /// shorter than three characters throws ArgumentOutOfRangeException.
            /// </summary>
            private void Identificacao_SAT_From(vm_Sat model, CFe_970_V003.CFe_A proc)
            {
                model.NfNumero = Int32.Parse(proc.Identificacao.NumeroCFe);
                model.NfSerie = Int32.Parse(proc.Identificacao.NumeroSerieSAT);
                model.ChaveAcesso = proc.Id.Substring(3);
            }

            /// <summary>
            /// Company fields are always copied. Address fields are filled only when EnderEmit is
            /// present, otherwise they stay at their defaults. The state is taken from the
            /// identification's UF code, not from the address element.
            /// </summary>
            private void Emitente_SAT_From(vm_Sat model, CFe_970_V003.CFe_A proc, CFe_970_V003.CFe_C empresa)
            {
                model.Emitente = new EmpresaViewModel()
                {
                    RazaoSocial = empresa.XNome,
                    CnpjCpf = empresa.CNPJ,
                    Ie = empresa.IE,
                    IM = empresa.IM,
                    NomeFantasia = empresa.XFant,
                };

                var enderEmit = empresa.EnderEmit;
                if (enderEmit != null)
                {
                    model.Emitente.EnderecoLogadrouro = enderEmit.Logradouro;
                    model.Emitente.EnderecoNumero = enderEmit.Numero;
                    model.Emitente.EnderecoBairro = enderEmit.Bairro;
                    model.Emitente.Municipio = enderEmit.Municipio;
                    // Only the code "35" is turned into the abbreviation "SP". Any other code is
                    // stored as its raw text, so an address outside that state prints the numeric
                    // code.
                    model.Emitente.EnderecoUf = (proc.Identificacao.UF == "35" ? "SP" : proc.Identificacao.UF);
                    model.Emitente.EnderecoCep = enderEmit.CEP;
                    model.Emitente.EnderecoComplemento = enderEmit.Complemento;
                }
            }

            /// <summary>
            /// CnpjCpf takes the CNPJ when it holds non-whitespace text and falls back to the CPF
            /// otherwise. When both are missing it is null, which the QR builder writes as an empty
            /// field, e.g. "key|date|12.50||sig".
            /// </summary>
            private void Destinatario_SAT_From(vm_Sat model, CFe_970_V003.CFe_E destinatario, CFe_970_V003.CFe_G entrega)
            {
                model.Destinatario = new EmpresaViewModel()
                {
                    RazaoSocial = destinatario.Nome,
                    CnpjCpf = (!string.IsNullOrWhiteSpace(destinatario.CNPJ) ? destinatario.CNPJ : destinatario.CPF),
                };

                // Without a delivery element the consumer has no address. The tax block prints the
                // delivery address only when EnderecoLinhaCompleto is non-empty.
                if (entrega != null)
                {
                    model.Destinatario.EnderecoLogadrouro = entrega.XLgr;
                    model.Destinatario.EnderecoNumero = entrega.Nro;
                    model.Destinatario.EnderecoBairro = entrega.XBairro;
                    model.Destinatario.Municipio = entrega.XMun;
                    model.Destinatario.EnderecoUf = entrega.UF;
                    model.Destinatario.EnderecoComplemento = entrega.XCpl;
                }
            }

            private void Produto_SAT_From(vm_Sat model, List<CFe_970_V003.CFe_H> produtos)
            {
                foreach (var prod in produtos)
                {
                    var produto = new ProdutoViewModel()
                    {
                        CodigoItem = Int32.Parse(prod.nItem),
                        Codigo = prod.Produto.cProd,
                        Descricao = prod.Produto.xProd,
                        Cest = prod.Produto.CEST,
                        Ncm = prod.Produto.NCM,
                        Cfop = Int32.Parse(prod.Produto.CFOP),
                        Unidade = prod.Produto.uCom,
                        Quantidade = prod.Produto.qCom.ToDouble(),
                        ValorUnitario = prod.Produto.vUnCom.ToDouble(),
                        ValorTotal = prod.Produto.vProd.ToDouble(),
                        ValorDesconto = prod.Produto.vDesc.ToDouble(),
                        ValorAcrescimo = prod.Produto.vOutro.ToDouble(),
                        InformacoesAdicionais = (prod.InformacoesAdicionais?.InformacoesAdicionaisdoProduto),
                        ValorAproximadoTributos = (string.IsNullOrEmpty(prod.Imposto.ValorTributos) ? 0 : prod.Imposto.ValorTributos.ToDouble()),
                    };

                    // Keeps a running receipt-level total. For example, items with 1.20 and 0.80
                    // of approximate taxes add 2.00 to whatever the field held before. The tax
                    // block prints this sum, not a value taken from the totals section.
                    model.CalculoImposto.ValorAproximadoTributos += (double)produto.ValorAproximadoTributos;

                    var imp = prod.Imposto;

                    // The first non-null ICMS group wins, in the order 00, 40, SN102, SN900. Only
                    // 00 and SN900 carry a value and a rate. OCst concatenates the origin with the
                    // CST or CSOSN text, so origin "0" and CST "00" give "000". Any other group
                    // leaves ValorIcms, AliquotaIcms and OCst unset.
                    if (imp != null && imp.ICMS != null)
                    {
                        if (imp.ICMS.ICMS00 != null)
                        {
                            produto.ValorIcms = imp.ICMS.ICMS00.vICMS.ToDouble();
                            produto.AliquotaIcms = imp.ICMS.ICMS00.pICMS.ToDouble();
                            produto.OCst = imp.ICMS.ICMS00.Origem + imp.ICMS.ICMS00.CST;
                        }
                        else if (imp.ICMS.ICMS40 != null)
                        {
                            produto.OCst = imp.ICMS.ICMS40.Origem + imp.ICMS.ICMS40.CST;
                        }
                        else if (imp.ICMS.ICMSSN102 != null)
                        {
                            produto.OCst = imp.ICMS.ICMSSN102.Origem + imp.ICMS.ICMSSN102.CSOSN;
                        }
                        else if (imp.ICMS.ICMSSN900 != null)
                        {
                            produto.ValorIcms = imp.ICMS.ICMSSN900.vICMS.ToDouble();
                            produto.AliquotaIcms = imp.ICMS.ICMSSN900.pICMS.ToDouble();
                            produto.OCst = imp.ICMS.ICMSSN900.Origem + imp.ICMS.ICMSSN900.CSOSN;
                        }
                    }

                    model.Produtos.Add(produto);
                }
            }

            /// <summary>
            /// Copies the note total (vCFe) and the ICMS totals into CalculoImposto. The items
            /// block later prints ValorTotalProdutos as the gross total and ValorTotalNota as the
            /// amount due.
            /// </summary>
            private void CalculoImposto_SAT_From(vm_Sat model, CFe_970_V003.CFe_W total)
            {
                var i = total.ICMSTot;
                var issqn = total.ISSQNtot;

                model.CalculoImposto.ValorTotalNota = total.vCFe.ToDouble();
                model.CalculoImposto.ValorIcms = i.vICMS.ToDouble();
                model.CalculoImposto.ValorTotalProdutos = i.vProd.ToDouble();
                model.CalculoImposto.Desconto = (i.vDesc.ToDouble());
                model.CalculoImposto.ValorPis = i.vPIS.ToDouble();
                model.CalculoImposto.ValorCofins = i.vCOFINS.ToDouble();
                model.CalculoImposto.OutrasDespesas = (i.vOutro.ToDouble());

                // The ISSQN section is marked for display only when ISSQNtot exists. It reuses the
                // issuer's IM, so Emitente_SAT_From must already have run.
                if (issqn != null)
                {
                    model.CalculoIssqn.InscricaoMunicipal = model.Emitente.IM;
                    model.CalculoIssqn.BaseIssqn = issqn.vBC.ToDouble();
                    model.CalculoIssqn.ValorIssqn = issqn.vISS.ToDouble();
                    model.CalculoIssqn.Mostrar = true;
                }
            }

            /// <summary>
            /// When the payment element is missing, the payment list stays unchanged and valorTroco
            /// keeps its default. The tax block then adds no payment rows and no change row.
            /// </summary>
            private void Pagamentos_SAT_From(vm_Sat model, CFe_970_V003.CFe_WA pagamentos)
            {
                if (pagamentos != null)
                {
                    model.valorTroco = (pagamentos.vTroco.ToDouble());

                    // Each payment method becomes one PagamentoViewModel with its amount. The
                    // method and card-brand codes are turned into names through Get_FormaPgto and
                    // Get_BandeiraSat. An empty code leaves that name unset, and non-numeric code
                    // text throws FormatException.
                    foreach (var pagamento in pagamentos.MP)
                    {
                        var pgto = new PagamentoViewModel
                        {
                            valorPagto = pagamento.vMP.ToDouble()
                        };

                        if (!String.IsNullOrEmpty(pagamento.cMP))
                        {
                            pgto.FormaPgto = pgto.Get_FormaPgto(Int32.Parse(pagamento.cMP));
                        }

                        if (!String.IsNullOrEmpty(pagamento.cAdmC))
                        {
                            pgto.Bandeira = pgto.Get_BandeiraSat(Int32.Parse(pagamento.cAdmC));
                        }

                        model.Pagamentos.Add(pgto);
                    }
                }
            }

            /// <summary>
            /// Only infCpl is copied. A missing element leaves InformacoesComplementares unset, and
            /// the tax block then omits the observations row.
            /// </summary>
            private void InformaçõesAdicionais_SAT_From(vm_Sat model, CFe_970_V003.CFe_Z infAdic)
            {
                if (infAdic != null)
                {
                    model.InformacoesComplementares = infAdic.infCpl;
                }
            }

            /// <summary>
            /// The date arrives as yyyyMMdd. For "20240131", Insert(6,"/") gives "202401/31" and
            /// Insert(4,"/") then gives "2024/01/31" for DateTime.Parse. Inserting at the higher
            /// index first keeps the lower index pointing at the original position.
            /// </summary>
            private void ExtrairDatas_SAT_From(vm_Sat model, CFe_970_V003.CFe_A infSat)
            {
                model.DataHoraEmissao = DateTime.Parse(infSat.Identificacao.DataEmissao.Insert(6, "/").Insert(4, "/"));

                // The time arrives as HHmmss. For "153045", Insert(4,":") gives "1530:45" and
                // Insert(2,":") gives "15:30:45". A blank time leaves the parsed date at midnight.
                if (!string.IsNullOrWhiteSpace(infSat.Identificacao.HoraEmissao))
                {
                    TimeSpan theTime = TimeSpan.Parse(infSat.Identificacao.HoraEmissao.Insert(4, ":").Insert(2, ":"));
                    model.DataHoraEmissao = new DateTime(
                        model.DataHoraEmissao.Value.Year,
                        model.DataHoraEmissao.Value.Month,
                        model.DataHoraEmissao.Value.Day,
                        theTime.Hours, theTime.Minutes, theTime.Seconds);
                }
            }
        }

        /// <summary>
        /// Reads a cfeRoot that holds the cancellation (CFeCanc) and the original sale (CFe). It
        /// fills only identification, issuer, consumer document, total, fiscal notes and date. It
        /// then builds two QR payloads, one for the cancellation and one for the original sale.
        /// </summary>
        private class CFeCancel_ReadXml
        {
            public DanfeViewModel ReadXml(CFeR01.cfeRoot Documento)
            {
                var mod = new DanfeViewModel();

                var proc = Documento.CFeCanc.Sat;

                #region Verifica se o modelo da Nota é CF-e SAT

                // Same exact-string model check as the sale reader, applied to the cancellation
                // section.
                if (!new[] { "59" }.Contains(proc.Identificacao.Modelo))
                {
                    throw new NotSupportedException("Somente o modelo igual a 59(Sat) está implementado.");
                }

                #endregion Verifica se o modelo da Nota é CF-e SAT

                // Se chegou até aqui, já sabemos sobre qual modelo se trata o CF-e
                mod.IsCancelada = true;

                // No items or payments are read on this path. The tax block and the items table
                // add nothing for cancelled documents, so those lists are not needed.
                Identificacao_SAT_From(mod.Vm_Sat, proc);
                Emitente_SAT_From(mod.Vm_Sat, proc, proc.Emitente);
                Destinatario_SAT_From(mod.Vm_Sat, proc.Destinatario);
                CalculoImposto_SAT_From(mod.Vm_Sat, proc.Total);
                InformaçõesAdicionais_SAT_From(mod.Vm_Sat, proc.InfAdicional);
                // DataHoraEmissao here comes from the cancellation section, so the dates printed
                // in the document are the cancellation's. The original sale's date is computed
                // separately in MontaQrCodeAutorizacao.
                ExtrairDatas_SAT_From(mod.Vm_Sat, proc);

                // The cancellation payload uses the cancellation key, the cancellation date-time,
                // the same dot-decimal amount and consumer fields, and the cancellation's own QR
                // signature.
                mod.Vm_Sat.UrlConsultaQrCodeCancelado = mod.Vm_Sat.ChaveAcessoCancelamento + "|" +
                        mod.Vm_Sat.DataHoraEmissao.Value.ToString("yyyyMMddHHmmss") + "|" +
                        Formatador.FormatarCasaDecimal(mod.Vm_Sat.CalculoImposto.ValorTotalNota, 2).Replace(",", ".") + "|" +
                        (String.IsNullOrEmpty(mod.Vm_Sat.Destinatario.CnpjCpf) ? String.Empty : mod.Vm_Sat.Destinatario.CnpjCpf) + "|" +
                        proc.Identificacao.AssinaturaQrcode;

                // Rebuilds the original sale's payload into UrlConsultaQrCode. This must come
                // after CalculoImposto_SAT_From and Destinatario_SAT_From, because it reads the
                // total and the consumer from the model.
                MontaQrCodeAutorizacao(mod.Vm_Sat, Documento.CFe.Sat);

                return mod;
            }

            /// <summary>
            /// ChaveAcesso comes from chCanc, the key of the sale being cancelled.
            /// ChaveAcessoCancelamento comes from the cancellation's own Id. Both drop the first
            /// three characters in the same way as the sale reader.
            /// </summary>
            private void Identificacao_SAT_From(vm_Sat model, CFeCaR01.CFeCanc_A proc)
            {
                model.NfNumero = Int32.Parse(proc.Identificacao.NumeroCFe);
                model.NfSerie = Int32.Parse(proc.Identificacao.NumeroSerieSAT);
                model.ChaveAcesso = proc.chCanc.Substring(3);
                model.ChaveAcessoCancelamento = proc.Id.Substring(3);
            }

            /// <summary>
            /// Same mapping as the sale reader, except that no address complement is copied.
            /// </summary>
            private void Emitente_SAT_From(vm_Sat model, CFeCaR01.CFeCanc_A proc, CFeCaR01.CFeCanc_C empresa)
            {
                model.Emitente = new EmpresaViewModel()
                {
                    RazaoSocial = empresa.XNome,
                    CnpjCpf = empresa.CNPJ,
                    Ie = empresa.IE,
                    IM = empresa.IM,
                    NomeFantasia = empresa.XFant,
                };

                var enderEmit = empresa.EnderEmit;
                if (enderEmit != null)
                {
                    model.Emitente.EnderecoLogadrouro = enderEmit.Logradouro;
                    model.Emitente.EnderecoNumero = enderEmit.Numero;
                    model.Emitente.EnderecoBairro = enderEmit.Bairro;
                    model.Emitente.Municipio = enderEmit.Municipio;
                    model.Emitente.EnderecoUf = (proc.Identificacao.UF == "35" ? "SP" : proc.Identificacao.UF);
                    model.Emitente.EnderecoCep = enderEmit.CEP;
                }
            }

            /// <summary>
            /// Only the consumer's CNPJ or CPF is stored, with the same CNPJ-first fallback. No
            /// name or address is available on this path.
            /// </summary>
            private void Destinatario_SAT_From(vm_Sat model, CFeCaR01.CFeCanc_E destinatario)
            {
                model.Destinatario = new EmpresaViewModel()
                {
                    CnpjCpf = (!string.IsNullOrWhiteSpace(destinatario.CNPJ) ? destinatario.CNPJ : destinatario.CPF),
                };
            }

            /// <summary>
            /// Only the note total is copied. Other CalculoImposto fields keep their defaults,
            /// which is enough because the cancelled layout prints only this total.
            /// </summary>
            private void CalculoImposto_SAT_From(vm_Sat model, CFeCaR01.CFeCanc_W total)
            {
                model.CalculoImposto.ValorTotalNota = total.vCFe.ToDouble();
            }

            /// <summary>
            /// Appends every fiscal observation as "xCampo - xTexto" followed by a newline, onto
            /// any existing text. For example, two entries A/x and B/y give "A - x\nB - y\n".
            /// </summary>
            private void InformaçõesAdicionais_SAT_From(vm_Sat model, CFeCaR01.CFeCanc_Z infAdic)
            {
                if (infAdic != null)
                {
                    foreach (var infFisco in infAdic.obsFisco)
                    {
                        model.InformacoesComplementares += infFisco.xCampo + " - " + infFisco.xTexto + "\n";
                    }
                }
            }

            /// <summary>
            /// Same date and time assembly as the sale reader, applied to the cancellation section.
            /// </summary>
            private void ExtrairDatas_SAT_From(vm_Sat model, CFeCaR01.CFeCanc_A infSat)
            {
                model.DataHoraEmissao = DateTime.Parse(infSat.Identificacao.DataEmissao.Insert(6, "/").Insert(4, "/"));

                if (!string.IsNullOrWhiteSpace(infSat.Identificacao.HoraEmissao))
                {
                    TimeSpan theTime = TimeSpan.Parse(infSat.Identificacao.HoraEmissao.Insert(4, ":").Insert(2, ":"));
                    model.DataHoraEmissao = new DateTime(
                        model.DataHoraEmissao.Value.Year,
                        model.DataHoraEmissao.Value.Month,
                        model.DataHoraEmissao.Value.Day,
                        theTime.Hours, theTime.Minutes, theTime.Seconds);
                }
            }

            /// <summary>
            /// Computes the original sale's date-time in a local variable, so DataHoraEmissao keeps
            /// the cancellation's time. The payload then takes the sale's key (Id without its
            /// prefix) and the sale's signature, but the amount and consumer already stored in the
            /// model.
            /// </summary>
            private void MontaQrCodeAutorizacao(vm_Sat model, CFe_970_V003.CFe_A infSat)
            {
                var data = DateTime.Parse(infSat.Identificacao.DataEmissao.Insert(6, "/").Insert(4, "/"));
                if (!string.IsNullOrWhiteSpace(infSat.Identificacao.HoraEmissao))
                {
                    TimeSpan theTime = TimeSpan.Parse(infSat.Identificacao.HoraEmissao.Insert(4, ":").Insert(2, ":"));
                    data = new DateTime(
                        data.Year,
                        data.Month,
                        data.Day,
                        theTime.Hours, theTime.Minutes, theTime.Seconds);
                }

                model.UrlConsultaQrCode = infSat.Id.Substring(3) + "|" +
                        data.ToString("yyyyMMddHHmmss") + "|" +
                        Formatador.FormatarCasaDecimal(model.CalculoImposto.ValorTotalNota, 2).Replace(",", ".") +
                        "|" +
                        (String.IsNullOrEmpty(model.Destinatario.CnpjCpf) ? String.Empty : model.Destinatario.CnpjCpf) + "|" +
                        infSat.Identificacao.AssinaturaQrcode;
            }
        }

        /// <summary>
        /// The top block: issuer identity plus a title line. The constructor creates both child
        /// elements, but only idEmitente is placed in MainVerticalStack.
        /// </summary>
        private class CFe_BlocoIdentificacao : BlocoBase
        {
            public const float LarguraCampoChaveNFe = 93;

            public const float AlturaLinha1 = 30;

            private CFe_NumeroEmitente numeroEmitente;
            private CFe_IdentificacaoEmitente idEmitente;

            public override PosicaoBloco Posicao
            {
                get { return PosicaoBloco.Topo; }
            }

            public override Boolean VisivelSomentePrimeiraPagina
            {
                get { return false; }
            }

            /// <summary>
            /// Forwards to numeroEmitente. That rectangle is assigned only inside its Draw, so it
            /// keeps its default value until that method has run.
            /// </summary>
            public override System.Drawing.RectangleF? RetanguloNumeroFolhas
            {
                get { return this.numeroEmitente.RetanguloNumeroFolhas; }
            }

            public CFe_BlocoIdentificacao(DanfeViewModel viewModel, Estilo estilo) : base(viewModel, estilo)
            {
                this.idEmitente = new CFe_IdentificacaoEmitente(this.Estilo, ViewModel);
                this.numeroEmitente = new CFe_NumeroEmitente(this.Estilo, ViewModel);

                // One full-width row holds the issuer element. The single width of 0 in
                // ComLarguras is the only column given.
                this.MainVerticalStack.Add(new DrawableBase[]
                {
                    new FlexibleLine
                    {
                        Height = 23.25f // separar
                    }
                    .ComElemento(this.idEmitente)
                    .ComLarguras(new float[] { 0 }),
                });

                // The two conditions below are complementary, so exactly one title line is added.
                // A sale shows the extract number line and a cancellation shows "CANCELAMENTO".
                if (!ViewModel.IsCancelada)
                {
                    this.MainVerticalStack.Add(new DrawableBase[]
                    {
                        new Campo(String.Empty, String.Format("Extrato No {0} CUPOM FISCAL ELETRÔNICO-SAT", ViewModel.Vm_Sat.NfNumero), this.Estilo, AlinhamentoHorizontal.Centro)
                        {
                            Height = 3
                        },
                    });
                }


                if (ViewModel.IsCancelada)
                {
                    MainVerticalStack.Add(new DrawableBase[]
                    {
                        new Campo(String.Empty, "CANCELAMENTO", this.Estilo, AlinhamentoHorizontal.Centro)
                        {
                            Height = 3
                        },
                    });
                }
            }

            /// <summary>
            /// Draws the optional logo followed by a centred text stack with trade name, legal
            /// name, CNPJ/IM/IE and three address lines.
            /// </summary>
            private class CFe_IdentificacaoEmitente : ElementoBase
            {
                public DanfeViewModel ViewModel { get; private set; }

                public CFe_IdentificacaoEmitente(Estilo estilo, DanfeViewModel viewModel) : base(estilo)
                {
                    this.ViewModel = viewModel;
                }

                public override void Draw(Gfx gfx, Boolean PossuiContorno, Document danfe)
                {
                    base.Draw(gfx, PossuiContorno, danfe);

                    var box = this.BoundingBox.InflatedRetangle(0.75f);

                    var fonte12Negrito = this.Estilo.CriarFonteNegrito(12);
                    var fonte8Negrito = this.Estilo.CriarFonteNegrito(8);
                    var fonte8Normal = this.Estilo.CriarFonteRegular(8);

                    // The logo is a square whose side equals the box height, drawn at the left
                    // edge. The box is then narrowed by that width, so the text centres in the
                    // remaining space.
                    if (ViewModel.LogoMarca != null)
                    {
                        var rect = new RectangleF(box.X, box.Y, box.Height, box.Height);

                        box = box.CutLeft(box.Height);

                        gfx.ShowXObject(ViewModel.LogoMarca, rect);
                    }

                    var stackEmitente = new TextStack(box)
                    {
                        LineHeightScale = 1
                    };

                    // The trade name is wrapped at 35 characters by ToLineBreaks and each
                    // resulting line is added in 12-point bold. The legal name below uses the same
                    // wrapping in 8-point bold.
                    foreach (var str in this.ViewModel.Vm_Sat.Emitente.NomeFantasia.ToUpperFirstLetter().ToLineBreaks(35).Split('\n'))
                    {
                        stackEmitente.AddLine(str, fonte12Negrito);
                    }

                    foreach (var str in this.ViewModel.Vm_Sat.Emitente.RazaoSocial.ToUpperFirstLetter().ToLineBreaks(35).Split('\n'))
                    {
                        stackEmitente.AddLine(str, fonte8Negrito);
                    }

                    // '|' marks the line break before IM, and the final split turns it into
                    // separate lines. For example, CNPJ + IM + IE gives "CNPJ: …|IM: 1 IE: 2",
                    // which becomes two lines. Without IM, the IE part stays on the CNPJ line.
                    // With IM but no CNPJ, the text starts with '|', which produces an empty first
                    // line.
                    var cnpjIE = new StringBuilder();

                    if (!string.IsNullOrEmpty(this.ViewModel.Vm_Sat.Emitente.CnpjCpf))
                    {
                        cnpjIE.Append("CNPJ: " + this.ViewModel.Vm_Sat.Emitente.CnpjCpf.Trim().ToCNPJorCPF());
                    }

                    if (!string.IsNullOrEmpty(this.ViewModel.Vm_Sat.Emitente.IM))
                    {
                        cnpjIE.Append("|IM: " + this.ViewModel.Vm_Sat.Emitente.IM.Trim());
                    }

                    if (!string.IsNullOrEmpty(this.ViewModel.Vm_Sat.Emitente.Ie))
                    {
                        cnpjIE.Append(" IE: " + this.ViewModel.Vm_Sat.Emitente.Ie.Trim());
                    }

                    foreach (var str in cnpjIE.ToString().Split('|'))
                    {
                        stackEmitente.AddLine(str, fonte8Negrito);
                    }

                    // Each of the three address lines is trimmed before it is added, in 8-point
                    // regular.
                    stackEmitente
                        .AddLine(this.ViewModel.Vm_Sat.Emitente.EnderecoLinha1.Trim(), fonte8Normal)
                        .AddLine(this.ViewModel.Vm_Sat.Emitente.EnderecoLinha2.Trim(), fonte8Normal)
                        .AddLine(this.ViewModel.Vm_Sat.Emitente.EnderecoLinha3.Trim(), fonte8Normal);

                    stackEmitente.AlinhamentoHorizontal = AlinhamentoHorizontal.Centro;
                    stackEmitente.AlinhamentoVertical = AlinhamentoVertical.Centro;
                    stackEmitente.Draw(gfx, PossuiContorno, danfe);
                }
            }

            /// <summary>
            /// Draws the "DACFE" title, the entry/exit legend with a boxed TipoNF digit, and the
            /// number and series at the box bottom. It records the strip used for page numbering in
            /// RetanguloNumeroFolhas.
            /// </summary>
            private class CFe_NumeroEmitente : ElementoBase
            {
                public RectangleF RetanguloNumeroFolhas { get; private set; }

                public DanfeViewModel ViewModel { get; private set; }

                public CFe_NumeroEmitente(Estilo estilo, DanfeViewModel viewModel)
                    : base(estilo)
                {
                    this.ViewModel = viewModel;
                }

                public override void Draw(Gfx gfx, Boolean PossuiContorno, Document danfe)
                {
                    base.Draw(gfx, PossuiContorno, danfe);

                    var margemTb = 5f;

                    var box = this.BoundingBox.InflatedRetangle(1f, 0.5f, margemTb);
                    var ifRestante = box;

                    // Tratamento para Título do Documento
                    var fonteTitulo = this.Estilo.CriarFonteNegrito(12);
                    var alturaTitulo = fonteTitulo.AlturaLinha;

                    gfx.DrawString("DACFE", ifRestante, fonteTitulo, AlinhamentoHorizontal.Centro, AlinhamentoVertical.Topo);
                    // ifRestante is cut from the top after each piece of text, so the next text
                    // starts just below it. Here it moves down by the title line height plus 0.5.
                    ifRestante = ifRestante.CutTop(alturaTitulo + 0.5f);

                    var fonteTitulo2 = this.Estilo.CriarFonteRegular(8);
                    var alturaLinha2 = fonteTitulo2.AlturaLinha;

                    new TextStack(ifRestante)
                    {
                        AlinhamentoVertical = AlinhamentoVertical.Topo
                    }
                    .AddLine("Documento Auxiliar de", fonteTitulo2)
                    .AddLine("Cupom Fiscal Eletrônico", fonteTitulo2)
                    .Draw(gfx, PossuiContorno, danfe);

                    // Moves down past the two 8-point subtitle lines plus 1.5 of spacing, so the
                    // entry/exit legend starts after them.
                    ifRestante = ifRestante.CutTop(2 * alturaLinha2 + 1.5f);

                    // Destino da Operação
                    new TextStack(ifRestante)
                    {
                        AlinhamentoVertical = AlinhamentoVertical.Topo,
                        AlinhamentoHorizontal = AlinhamentoHorizontal.Esquerda
                    }
                    .AddLine("0 - ENTRADA", fonteTitulo2)
                    .AddLine("1 - SAÍDA", fonteTitulo2)
                    .Draw(gfx, PossuiContorno, danfe);

                    // Quadrado com o número do tipo de Nota escolhido.
                    var quadradoTipoTamanho = 1.75f * alturaLinha2;
                    // The square's side is 1.75 times the 8-point line height. It is right-aligned
                    // and centred on the two legend lines: the vertical offset is (2h − 1.75h)/2,
                    // which is 0.125h.
                    var retanguloQuadradoTipoOp = new RectangleF(ifRestante.Right - quadradoTipoTamanho, ifRestante.Y + (2 * alturaLinha2 - quadradoTipoTamanho) / 2, quadradoTipoTamanho, quadradoTipoTamanho);
                    gfx.StrokeRectangle(retanguloQuadradoTipoOp, 0.25f);
                    gfx.DrawString(ViewModel.TipoNF.ToString(), retanguloQuadradoTipoOp, this.Estilo.FonteNumeroFolhas, AlinhamentoHorizontal.Centro, AlinhamentoVertical.Centro);

                    var fonteNumeroFolhas = this.Estilo.FonteNumeroFolhas;
                    var alturaNumeroFolha = this.Estilo.FonteNumeroFolhas.AlturaLinha;

                    // The number area is two page-number lines scaled by 1.25 plus one 8-point
                    // line. It is anchored to the bottom of the box regardless of how much space
                    // the text above used.
                    ifRestante.Height = 2 * alturaNumeroFolha * 1.25f + alturaLinha2;
                    ifRestante.Y = box.Bottom - ifRestante.Height;

                    // Número e Série do Documento
                    new TextStack(ifRestante)
                    {
                        AlinhamentoVertical = AlinhamentoVertical.Topo,
                        AlinhamentoHorizontal = AlinhamentoHorizontal.Centro
                    }
                    .AddLine("Nº.: " + ViewModel.Vm_Sat.NfNumero.ToString("000\\.000\\.000"), fonteNumeroFolhas)
                    .AddLine(String.Format("Série: {0}", ViewModel.Vm_Sat.NfSerie), fonteNumeroFolhas)
                    .Draw(gfx, PossuiContorno, danfe);

                    // valor atualizado no final do 'Draw'
                    RetanguloNumeroFolhas = new RectangleF(box.Left, box.Bottom - this.Estilo.FonteNumeroFolhas.AlturaLinha, box.Width, this.Estilo.FonteNumeroFolhas.AlturaLinha);
                }
            }
        }

        /// <summary>
        /// For sales, builds the totals, payments and legal notes as rows of height 3. For a
        /// cancelled document, the constructor adds no rows.
        /// </summary>
        private class CFe_BlocoCalculoImposto : BlocoBase
        {
            public override PosicaoBloco Posicao
            {
                get { return PosicaoBloco.Topo; }
            }

            public override string Cabecalho
            {
                get { return "Cálculo do Imposto"; }
            }

            public CFe_BlocoCalculoImposto(DanfeViewModel viewModel, Estilo estilo)
                : base(viewModel, estilo)
            {
                if (!ViewModel.IsCancelada)
                {
                    // A Campo with empty label and content serves as a blank spacer row. The same
                    // pattern separates the later sections.
                    this.MainVerticalStack.Add(new DrawableBase[]
                    {
                        new Campo(string.Empty, string.Empty, this.Estilo, AlinhamentoHorizontal.Centro)
                        {
                            Height = 3,
                            IsConteudoNegrito = false
                        },
                    });

                    // CALCULO BASE

                    this.MainVerticalStack.Add(new DrawableBase[]
                    {
                        new CampoAlinhado("Total bruto de itens", String.Format("{0}", Formatador.FormatarCasaDecimal(ViewModel.Vm_Sat.CalculoImposto.ValorTotalProdutos, 2)), this.Estilo, AlinhamentoHorizontal.Esquerda, AlinhamentoHorizontal.Direita)
                        {
                            Height = 3,
                        },
                    });

                    // Item surcharges and discounts are added together, not netted. One item with
                    // a 1.00 discount and another with a 0.50 surcharge print 1.50, and the row is
                    // skipped when the sum is 0.
                    var somaAcrescimoDesconto = ViewModel.Vm_Sat.Produtos.Sum(a => a.ValorAcrescimo + a.ValorDesconto);
                    if (somaAcrescimoDesconto > 0)
                    {
                        this.MainVerticalStack.Add(new DrawableBase[]
                        {
                        new CampoAlinhado("Total de desconto/acréscimo sobre item", String.Format("{0}", Formatador.FormatarCasaDecimal(somaAcrescimoDesconto, 2)), this.Estilo, AlinhamentoHorizontal.Esquerda, AlinhamentoHorizontal.Direita)
                        {
                            Height = 3,
                        },
                        });

                    }

                    // The subtotal discount comes from the totals section's vDesc and is shown
                    // with a "(-) " prefix only when it is positive.
                    if (ViewModel.Vm_Sat.CalculoImposto.Desconto > 0)
                    {
                        this.MainVerticalStack.Add(new DrawableBase[]
                        {
                        new CampoAlinhado("Desconto sobre subtotal", "(-) " + Formatador.FormatarCasaDecimal(ViewModel.Vm_Sat.CalculoImposto.Desconto, 2), this.Estilo, AlinhamentoHorizontal.Esquerda, AlinhamentoHorizontal.Direita)
                        {
                            Height = 3,
                        },
                        });
                    }

                    // The subtotal surcharge comes from the totals section's vOutro and is shown
                    // with a "(+) " prefix only when it is positive.
                    if (ViewModel.Vm_Sat.CalculoImposto.OutrasDespesas > 0)
                    {
                        this.MainVerticalStack.Add(new DrawableBase[]
                             {
                        new CampoAlinhado("Acrescimo sobre subtotal", "(+) " + Formatador.FormatarCasaDecimal(ViewModel.Vm_Sat.CalculoImposto.OutrasDespesas, 2), this.Estilo, AlinhamentoHorizontal.Esquerda, AlinhamentoHorizontal.Direita)
                        {
                            Height = 3,
                        },
                             });
                    }

                    // The bold total is the note total (vCFe), so it already includes the
                    // discounts and surcharges listed above.
                    this.MainVerticalStack.Add(new DrawableBase[]
                    {
                        new CampoAlinhado("Total R$", Formatador.FormatarCasaDecimal(ViewModel.Vm_Sat.CalculoImposto.ValorTotalNota,2), this.Estilo, AlinhamentoHorizontal.Esquerda, AlinhamentoHorizontal.Direita)
                        {
                            Height = 3,
                            IsNegrito = true
                        },
                    });

                    // The spacer before the payment rows is added only when there is at least one
                    // payment or a positive change.
                    if (ViewModel.Vm_Sat.Pagamentos.Any() || ViewModel.Vm_Sat.valorTroco > 0)
                    {
                        this.MainVerticalStack.Add(new DrawableBase[]
                        {
                            new Campo(string.Empty, string.Empty, this.Estilo, AlinhamentoHorizontal.Centro)
                            {
                                Height = 3,
                                IsConteudoNegrito = false
                            },
                        });
                    }

                    // Each payment row label is the method name, with " - " and the card brand
                    // appended when a brand is present.
                    foreach (var item in ViewModel.Vm_Sat.Pagamentos)
                    {
                        var formaTipo = item.FormaPgto;
                        if (!String.IsNullOrEmpty(item.Bandeira))
                        {
                            formaTipo = formaTipo + " - " + item.Bandeira;
                        }

                        this.MainVerticalStack.Add(new DrawableBase[]
                        {
                            new CampoAlinhado(formaTipo, Formatador.FormatarCasaDecimal(item.valorPagto, 2), this.Estilo, AlinhamentoHorizontal.Esquerda, AlinhamentoHorizontal.Direita)
                            {
                                Height = 3,
                            },
                        });
                    }

                    if (ViewModel.Vm_Sat.valorTroco > 0)
                    {
                        this.MainVerticalStack.Add(new DrawableBase[]
                        {
                            new CampoAlinhado("Troco R$", Formatador.FormatarCasaDecimal(ViewModel.Vm_Sat.valorTroco, 2), this.Estilo, AlinhamentoHorizontal.Esquerda, AlinhamentoHorizontal.Direita)
                            {
                                Height = 3,
                            },
                        });
                    }

                    // The sale code and its two surrounding spacers appear only when IDVenda is
                    // non-empty.
                    if (!String.IsNullOrEmpty(ViewModel.Vm_Sat.IDVenda))
                    {
                        this.MainVerticalStack.Add(new DrawableBase[]
                        {
                            new Campo(string.Empty, string.Empty, this.Estilo, AlinhamentoHorizontal.Centro)
                            {
                                Height = 3,
                                IsConteudoNegrito = false
                            },
                        });

                        this.MainVerticalStack.Add(new DrawableBase[]
                        {
                            new Campo(string.Empty, "Código de Venda: " + ViewModel.Vm_Sat.IDVenda, this.Estilo, AlinhamentoHorizontal.Direita)
                            {
                                Height = 3,
                            },
                        });

                        this.MainVerticalStack.Add(new DrawableBase[]
                        {
                            new Campo(string.Empty, string.Empty, this.Estilo, AlinhamentoHorizontal.Centro)
                            {
                                Height = 3,
                                IsConteudoNegrito = false
                            },
                        });
                    }

                    this.MainVerticalStack.Add(new DrawableBase[]
                    {
                        new Campo(string.Empty, "Comete crime quem sonega", this.Estilo, AlinhamentoHorizontal.Esquerda)
                        {
                            Height = 3,
                            IsConteudoNegrito = false
                        },
                    });

                    this.MainVerticalStack.Add(new DrawableBase[]
                    {
                        new Campo(string.Empty, string.Empty, this.Estilo, AlinhamentoHorizontal.Centro)
                        {
                            Height = 1,
                            IsConteudoNegrito = false
                        },
                    });
                    // A multi-line field of width 80 shows the delivery address when one was
                    // mapped from the delivery element.
                    if (!String.IsNullOrEmpty(ViewModel.Vm_Sat.Destinatario.EnderecoLinhaCompleto))
                    {
                        this.MainVerticalStack.Add(new DrawableBase[]
                        {
                            new CampoMultilinha("ENDEREÇO DE ENTREGA:", ViewModel.Vm_Sat.Destinatario.EnderecoLinhaCompleto, this.Estilo, AlinhamentoHorizontal.Esquerda)
                            {
                                Height = 3,
                                Width = 80
                            },
                        });
                    }
                    // For sales, this text comes from infCpl.
                    if (!String.IsNullOrEmpty(ViewModel.Vm_Sat.InformacoesComplementares))
                    {
                        this.MainVerticalStack.Add(new DrawableBase[]
                        {
                            new CampoMultilinha("OBSERVAÇÕES DO CONTRIBUINTE:", ViewModel.Vm_Sat.InformacoesComplementares, this.Estilo, AlinhamentoHorizontal.Esquerda)
                            {
                                Height = 3,
                                Width = 80
                            },
                        });
                    }

                    // Prints the sum accumulated per item in Produto_SAT_From.
                    this.MainVerticalStack.Add(new DrawableBase[]
                    {
                        new CampoAlinhado("Valor aproximado dos tributos deste cupom R$", Formatador.FormatarCasaDecimal(ViewModel.Vm_Sat.CalculoImposto.ValorAproximadoTributos, 2), this.Estilo, AlinhamentoHorizontal.Esquerda, AlinhamentoHorizontal.Direita)
                        {
                            Height = 3,
                        },
                    });

                    this.MainVerticalStack.Add(new DrawableBase[]
                    {
                        new Campo(string.Empty, @"(conforme Lei Fed. 12.741/2012)", this.Estilo, AlinhamentoHorizontal.Esquerda)
                        {
                            Height = 3,
                            IsConteudoNegrito = false
                        },
                    });

                    this.MainVerticalStack.Add(new DrawableBase[]
                        {
                                  new Campo(string.Empty, string.Empty, this.Estilo, AlinhamentoHorizontal.Centro)
                                  {
                                      Height = 3,
                                      IsConteudoNegrito = false
                                  },
                        });
                }
            }
        }

        /// <summary>
        /// Sales get the formatted key, a Code 128C barcode and the QR code with its side text.
        /// Cancellations get two such groups, first the cancelled sale and then, after a dashed
        /// line, the cancellation. Both variants end with a dashed line and the footer.
        /// </summary>
        private class CFe_BlocoDadosAdicionais : BlocoBase
        {
            public const float AlturaMinima = 25;

            public const float InfComplementaresLarguraPorcentagem = 75; // 75%

            public override PosicaoBloco Posicao
            {
                get { return PosicaoBloco.Topo; }
            }

            public override Boolean VisivelSomentePrimeiraPagina
            {
                get { return false; }
            }

            public override String Cabecalho
            {
                get { return "Dados adicionais"; }
            }

            public CFe_BlocoDadosAdicionais(DanfeViewModel viewModel, Estilo estilo)
                : base(viewModel, estilo)
            {
                if (!ViewModel.IsCancelada)
                {
                    this.MainVerticalStack.Add(new DrawableBase[]
                    {
                        new Campo(String.Empty, Formatador.FormatarChaveAcesso(ViewModel.Vm_Sat.ChaveAcesso), this.Estilo, AlinhamentoHorizontal.Centro)
                        {
                            Height = 3,
                            IsConteudoNegrito = false
                        },
                    });

                    // The barcode encodes the unformatted key, while the row above shows it
                    // formatted for reading.
                    this.MainVerticalStack.Add(new DrawableBase[]
                        {
                            new Barcode128C(ViewModel.Vm_Sat.ChaveAcesso, this.Estilo, 69)
                            {
                                Height = 16
                            },
                       });

                    // The QR row is 37 high, which matches the 37 × 37 image and text box that the
                    // QR element draws.
                    this.MainVerticalStack.Add(new DrawableBase[]
                    {
                        new FlexibleLine
                        {
                            Height = 37
                        }
                        .ComElemento(new CFe_BlocoDadosAdicionais_QrCodeSat(ViewModel.Vm_Sat.UrlConsultaQrCode, this.Estilo, ViewModel))
                        .ComLarguras(new float[] { 0 }),
                    });

                    this.MainVerticalStack.Add(new DrawableBase[]
                    {
                        new Campo(string.Empty, string.Empty, this.Estilo, AlinhamentoHorizontal.Centro)
                        {
                            Height = 3,
                            IsConteudoNegrito = false
                        },
                    });
                }
                else
                {
                    this.MainVerticalStack.Add(new DrawableBase[]
                        {
                            new Campo(string.Empty, string.Empty, this.Estilo, AlinhamentoHorizontal.Centro)
                            {
                                Height = 3,
                                IsConteudoNegrito = false
                            },
                        });

                    // The first cancelled section describes the original sale: its total, its key
                    // and barcode, and its QR.
                    this.MainVerticalStack.Add(new DrawableBase[]
                    {
                        new Campo(string.Empty, @"DADOS DO CUPOM FISCAL ELETRÔNICO CANCELADO", this.Estilo, AlinhamentoHorizontal.Esquerda)
                        {
                            Height = 3
                        },
                    });

                    this.MainVerticalStack.Add(new DrawableBase[]
                        {
                            new Campo(string.Empty, @"TOTAL R$ " + Formatador.FormatarCasaDecimal(ViewModel.Vm_Sat.CalculoImposto.ValorTotalNota, 2), this.Estilo, AlinhamentoHorizontal.Esquerda)
                            {
                                Height = 3
                            },
                        });

                    this.MainVerticalStack.Add(new DrawableBase[]
                    {
                        new Campo(String.Empty, Formatador.FormatarChaveAcesso(ViewModel.Vm_Sat.ChaveAcesso), this.Estilo, AlinhamentoHorizontal.Centro)
                        {
                            Height = 3,
                            IsConteudoNegrito = false
                        },
                    });

                    this.MainVerticalStack.Add(new DrawableBase[]
                        {
                            new Barcode128C(ViewModel.Vm_Sat.ChaveAcesso, this.Estilo, 69)
                            {
                                Height = 16
                            },
                       });

                    // In the cancelled case, UrlConsultaQrCode holds the payload rebuilt by
                    // MontaQrCodeAutorizacao, so this QR is the original sale's. isGeneratedCanc
                    // is false, so the full consumer and app text is drawn beside it.
                    this.MainVerticalStack.Add(new DrawableBase[]
                    {
                        new FlexibleLine
                        {
                            Height = 37
                        }
                        .ComElemento(new CFe_BlocoDadosAdicionais_QrCodeSat(ViewModel.Vm_Sat.UrlConsultaQrCode, this.Estilo, ViewModel))
                        .ComLarguras(new float[] { 0 }),
                    });

                    this.MainVerticalStack.Add(new DrawableBase[]
                    {
                        new Campo(string.Empty, string.Empty, this.Estilo, AlinhamentoHorizontal.Centro)
                        {
                            Height = 3,
                            IsConteudoNegrito = false
                        },
                    });

                    this.MainVerticalStack.Add(new DrawableBase[]
                        {
                            new LinhaTracejada(1),
                        });

                    this.MainVerticalStack.Add(new DrawableBase[]
                        {
                            new Campo(string.Empty, @"DADOS DO CUPOM FISCAL ELETRÔNICO CANCELAMENTO", this.Estilo, AlinhamentoHorizontal.Centro)
                            {
                                Height = 3
                            }
                        });

                    // The second cancelled section uses the cancellation's own key for both the
                    // text and the barcode.
                    this.MainVerticalStack.Add(new DrawableBase[]
                        {
                            new Campo(String.Empty, Formatador.FormatarChaveAcesso(ViewModel.Vm_Sat.ChaveAcessoCancelamento), this.Estilo, AlinhamentoHorizontal.Centro)
                            {
                                Height = 3,
                                IsConteudoNegrito = false
                            },
                        });

                    this.MainVerticalStack.Add(new DrawableBase[]
                        {
                            new Barcode128C(ViewModel.Vm_Sat.ChaveAcessoCancelamento, this.Estilo, 69)
                            {
                                Height = 16
                            },
                        });

                    // isGeneratedCanc true makes the side text shrink to the SAT series and the
                    // date.
                    this.MainVerticalStack.Add(new DrawableBase[]
                        {
                            new FlexibleLine
                            {
                                Height = 37
                            }
                            .ComElemento(new CFe_BlocoDadosAdicionais_QrCodeSat(ViewModel.Vm_Sat.UrlConsultaQrCodeCancelado, this.Estilo, ViewModel, isGeneratedCanc: true))
                            .ComLarguras(new float[] { 0 }),
                        });

                    this.MainVerticalStack.Add(new DrawableBase[]
                    {
                        new Campo(string.Empty, string.Empty, this.Estilo, AlinhamentoHorizontal.Centro)
                        {
                            Height = 3,
                            IsConteudoNegrito = false
                        },
                    });
                }

                this.MainVerticalStack.Add(new DrawableBase[]
                        {
                            new LinhaTracejada(1),
                        });

                // The footer comes from Utils.CreateRodape in 6-point bold and is added after the
                // dashed line for both variants.
                this.MainVerticalStack.Add(new DrawableBase[]
                {
                    Utils.CreateRodape(ExtensionsDocs.InflatedRetangle(BoundingBox, 0.75f), this.Estilo.CriarFonteNegrito(6))
                });
            }

            public override void Draw(Gfx gfx, Boolean PossuiContorno, Document danfe)
            {
                base.Draw(gfx, PossuiContorno, danfe);
            }

            /// <summary>
            /// Draws a QR code image at the left and a centred text stack to its right. Which text
            /// appears depends on IsCancelada and IsGeneratedCanc.
            /// </summary>
            private class CFe_BlocoDadosAdicionais_QrCodeSat : ElementoBase
            {
                public DanfeViewModel ViewModel { get; private set; }

                public string Code { get; private set; }

                public bool IsGeneratedCanc { get; private set; }

                public CFe_BlocoDadosAdicionais_QrCodeSat(string code, Estilo estilo, DanfeViewModel viewModel, bool isGeneratedCanc = false)
                    : base(estilo)
                {
                    this.Code = code;
                    this.IsGeneratedCanc = isGeneratedCanc;
                    ViewModel = viewModel;
                }

                public override void Draw(Gfx gfx, Boolean PossuiContorno, Document danfe)
                {
                    base.Draw(gfx, PossuiContorno, danfe);

                    var box = this.BoundingBox.InflatedRetangle(0f);

                    // With an empty payload, no QR is drawn and the text keeps the full box width.
                    if (!String.IsNullOrEmpty(Code))
                    {
                        var qrCode = new QrCode(Code, danfe, this.Estilo, true);
                        if (qrCode.Logo != null)
                        {
                            // The image is placed at x = 2, not box.X, as a 37 × 37 square at the
                            // box top. The text box is then cut 37 from the left of the element's
                            // box.
                            var rectNomeEmitenteFisco = new RectangleF(2, box.Y, 37, 37);
                            box = box.CutLeft(37);
                            gfx.ShowXObject(qrCode.Logo, rectNomeEmitenteFisco);
                        }
                    }

                    // Case by case: when IsGeneratedCanc is false, the full consumer, series, date
                    // and app text is drawn. When IsCancelada and IsGeneratedCanc are both true,
                    // only series and date are drawn. When IsGeneratedCanc is true but IsCancelada
                    // is false, no text is drawn.
                    if (!IsGeneratedCanc)
                    {
                        var fonte8 = this.Estilo.CriarFonteRegular(8);

                        var stackNomeEmitente = new TextStack(new RectangleF(box.X, box.Y, box.Width, 37))
                        {
                            LineHeightScale = 1
                        };

                        // The consumer line appears only when a CNPJ or CPF exists, and the name
                        // is added only in that case and only when it is non-empty.
                        if (!String.IsNullOrEmpty(ViewModel.Vm_Sat.Destinatario.CnpjCpf))
                        {
                            stackNomeEmitente.AddLine("Consumidor: " + ViewModel.Vm_Sat.Destinatario.CnpjCpf.ToCNPJorCPF() + " -", fonte8);

                            if (!String.IsNullOrEmpty(ViewModel.Vm_Sat.Destinatario.RazaoSocial))
                            {
                                stackNomeEmitente.AddLine(ViewModel.Vm_Sat.Destinatario.RazaoSocial ?? "", fonte8);
                            }
                        }

                        stackNomeEmitente
                            .AddLine(String.Format("No. Serie do SAT: {0}", ViewModel.Vm_Sat.NfSerie), fonte8)
                            .AddLine(ViewModel.Vm_Sat.DataHoraEmissao.FormatarDataHora(), fonte8)
                            .AddLine(String.Empty, fonte8)
                            .AddLine("Consulte o QR Code pelo Aplicativo", fonte8)
                            .AddLine("'De olho na nota', Disponível na", fonte8)
                            .AddLine("AppStore (Apple) e Play Store", fonte8)
                            .AddLine("(Android)", fonte8);
                        // The footnote explaining the starred per-item tax column is added only
                        // for sales, since cancelled documents have no item table.
                        if (!ViewModel.IsCancelada)
                        {
                            stackNomeEmitente.AddLine(String.Empty, fonte8)
                            .AddLine("*valor aprox. dos tributos do item", fonte8);
                        }
                        stackNomeEmitente.AlinhamentoHorizontal = AlinhamentoHorizontal.Centro;
                        stackNomeEmitente.AlinhamentoVertical = AlinhamentoVertical.Centro;
                        stackNomeEmitente.Draw(gfx, PossuiContorno, danfe);
                    }

                    if (ViewModel.IsCancelada && IsGeneratedCanc)
                    {
                        var fonte8 = this.Estilo.CriarFonteRegular(8);

                        var stackNomeEmitente = new TextStack(new RectangleF(box.X, box.Y, box.Width, 37))
                        {
                            LineHeightScale = 1
                        };

                        stackNomeEmitente
                            .AddLine(String.Format("No. Serie do SAT: {0}", ViewModel.Vm_Sat.NfSerie), fonte8)
                            .AddLine(ViewModel.Vm_Sat.DataHoraEmissao.FormatarDataHora(), fonte8);

                        stackNomeEmitente.AlinhamentoHorizontal = AlinhamentoHorizontal.Centro;
                        stackNomeEmitente.AlinhamentoVertical = AlinhamentoVertical.Centro;
                        stackNomeEmitente.Draw(gfx, PossuiContorno, danfe);
                    }
                }

            }
        }

        /// <summary>
        /// Renders the items table below a header bar. Rows are filled in the constructor only for
        /// sales, and Draw positions the table beneath the header.
        /// </summary>
        private class CFe_BlocoTabelaProdutosServicos : ElementoBase
        {
            public CabecalhoBloco CabecalhoBloco { get; private set; }

            public override Tabela Tabela { get; set; }

            public DanfeViewModel ViewModel { get; private set; }

            /// <summary>
            /// Recomputed on every read as the bounding box minus the header height, so it follows
            /// any later change to size or position.
            /// </summary>
            public RectangleF RetanguloTabela { get { return BoundingBox.CutTop(CabecalhoBloco.Height); } }

            /// <summary>
            /// Reports completion once Tabela.LinhaAtual equals the number of products held in
            /// Vm_Sat.Produtos.
            /// </summary>
            public override Boolean CompletamenteDesenhada { get { return Tabela.LinhaAtual == ViewModel.Vm_Sat.Produtos.Count; } }

            public CFe_BlocoTabelaProdutosServicos(DanfeViewModel viewModel, Estilo estilo) : base(estilo)
            {
                this.ViewModel = viewModel ?? throw new ArgumentNullException("viewModel");

                this.Tabela = new Tabela(false, this.Estilo);
                this.CabecalhoBloco = new CabecalhoBloco(this.Estilo, String.Empty, AlinhamentoHorizontal.Esquerda);

                if (ViewModel.IsCancelada == false)
                {
                    // Six columns in three groups, as set by the third argument (0, 1, 2). Each
                    // row added below supplies six strings in this same order.
                    // AjustarLarguraColunas runs after all columns exist and before any row is
                    // added.
                    Tabela
                    .ComColuna(0, AlinhamentoHorizontal.Esquerda, 0, false, "  # | COD | DESC | QTD | UN | VL UN R$ | (VL TR R$)* |")
                    .ComColuna(19.8F, AlinhamentoHorizontal.Direita, 0, true, "VL ITEM R$")
                    .ComColuna(80, AlinhamentoHorizontal.Esquerda, 1, false, string.Empty)
                    .ComColuna(20, AlinhamentoHorizontal.Direita, 1, false, string.Empty)
                    .ComColuna(80, AlinhamentoHorizontal.Esquerda, 2, false, string.Empty)
                    .ComColuna(20, AlinhamentoHorizontal.Direita, 2, false, string.Empty);

                    Tabela.AjustarLarguraColunas();

                    foreach (var prod in ViewModel.Vm_Sat.Produtos)
                    {
                        // The first cell pads the item number to three digits (7 becomes "007")
                        // and shows quantity and unit price with three decimals and the item's
                        // approximate taxes with two. The discount and surcharge cells are empty
                        // strings when the value is zero or less.
                        Tabela.AdicionarLinha(new List<string>
                        {
                            String.Format("{0:000} {1} {2} {3} {4}X{5} ({6})", prod.CodigoItem, prod.Codigo, prod.DescricaoCompleta, Formatador.FormatarCasaDecimal(prod.Quantidade, 3), prod.Unidade, Formatador.FormatarCasaDecimal(prod.ValorUnitario, 3), Formatador.FormatarCasaDecimal(prod.ValorAproximadoTributos,2)),
                            Formatador.FormatarCasaDecimal(prod.ValorTotal, 2),
                            prod.ValorDesconto > 0 ? "desconto sobre item: " : string.Empty,
                            prod.ValorDesconto > 0 ? "- " + Formatador.FormatarCasaDecimal(prod.ValorDesconto, 2) : string.Empty,
                            prod.ValorAcrescimo > 0 ? "acréscimo sobre item: " : string.Empty,
                            prod.ValorAcrescimo > 0 ? Formatador.FormatarCasaDecimal(prod.ValorAcrescimo, 2) : string.Empty
                        });
                    }
                }
            }

            /// <summary>
            /// The table is positioned and sized from RetanguloTabela on each Draw, then the header
            /// is drawn at the block's top-left with the block's full width.
            /// </summary>
            public override void Draw(Gfx gfx, Boolean PossuiContorno, Document danfe)
            {
                base.Draw(gfx, PossuiContorno, danfe);

                Tabela.SetPosition(RetanguloTabela.Location);
                Tabela.SetSize(RetanguloTabela.Size);
                Tabela.Draw(gfx, false, danfe);

                CabecalhoBloco.SetPosition(X, Y);
                CabecalhoBloco.Width = this.Width;
                CabecalhoBloco.Draw(gfx, false, danfe);
            }
        }
    }
}
