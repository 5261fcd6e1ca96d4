/*
 * Builds the PDF auxiliary document for a service invoice (NFS-e). ReadXml turns the invoice XML
 * into a DanfeViewModel. A nested mapper fills identification, provider, taker, tax totals and a
 * single service line from either a batch reply or a generation reply. The Bloco_* methods then
 * turn that model into layout blocks and a services table. Every block takes its styles from one
 * lazily created BaseDocAux. Only portrait orientation and the authorization XML are offered, and
 * events are not supported.
 */
using org.pdfclown.documents;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using FenteDex.BaseModels.Leiautes.NFSe;
using FenteDex.Helpers.DanfeSharp;
using FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Blocos;
using FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Elementos;
using FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Graphics;
using FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Modelo;
using FenteDex.Library.Extensions;

namespace FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar
{
    /// <summary>
    /// Documento responsável por criar o Danfe de uma NFSe
    /// </summary>
    public class IDocAux_NFSe : IDocAux
    {
        /// <summary>
        /// Backing field for BaseDoc. It stays null until the first read, so the PDF document and
        /// default style are created only when a block is first requested.
        /// </summary>
        BaseDocAux _BaseDoc;
        /// <summary>
        /// Orientações disponiveis a serem usados para construir o Documento Auxiliary
        /// </summary>
        public List<Orientacao> OrientacaosDisponiveis => new List<Orientacao>()
        {
             Orientacao.Retrato
        };
        /// <summary>
        /// XMLs disponiveis a serem usados para construir o Documento Auxiliary
        /// </summary>
        public List<StatusXML> XmlsDisponiveis => new List<StatusXML>()
        {
             StatusXML.Autorizacao
        };

        /// <summary>
        /// Builds the BaseDocAux with false on first access and returns that same instance
        /// afterwards. The custom styles in Bloco_Todos and the EstiloPadrao handed to each block
        /// therefore come from one object and one PdfDocument.
        /// </summary>
        public BaseDocAux BaseDoc
        {
            get
            {
                if (_BaseDoc == null)
                    _BaseDoc = new BaseDocAux(false);
                return _BaseDoc;
            }
        }
        /// <summary>
        /// Construtor para criar um Danfe NFse
        /// </summary>
        public IDocAux_NFSe()
        {
            // Nothing is built here. Leaving the field null defers creation of BaseDocAux to the
            // first BaseDoc read.
            _BaseDoc = null;
        }
        #region Blocos

        /// <summary>
        /// Obtem os Blocos disponíveis para a NFse
        /// </summary>
        public List<BlocoBase> Bloco_Todos(DanfeViewModel viewModel)
        {
            // Only orientations listed in OrientacaosDisponiveis (just Retrato) pass. Any other
            // viewModel.Orientacao goes to the else branch and throws InvalidOperationException
            // before any style or block is created.
            if (OrientacaosDisponiveis.Contains(viewModel.Orientacao))
            {
                #region Estilo

                // Compact style for the tax-calculation block: font size 4.75, line height 8, with
                // corFundoPadraoCampo turned off.
                var pEstilo = Utils.CriarEstiloNew(BaseDoc.PdfDocument, corFundoPadraoCampo: false, tamanho: 4.75f, alturaLinha: 8);
                // Style for the additional-data block: size 5.75 with line height 6. Its lines sit
                // closer together than in pEstilo even though the font is larger.
                var TEstilo = Utils.CriarEstiloNew(BaseDoc.PdfDocument, corFundoPadraoCampo: false, tamanho: 5.75f, alturaLinha: 6);
                #endregion

                // Blocks are returned in this order, and each one also reports its own Posicao.
                // Identification, taker and tax calculation report Topo, while additional data and
                // ISSQN report Base. Identification, additional data and ISSQN use EstiloPadrao or
                // the custom styles shown.
                return new List<BlocoBase>()
                {
                    Utils.AdicionarBloco<NFSe_BlocoIdentificacao>(viewModel, BaseDoc.EstiloPadrao ),
                    Utils.AdicionarBloco<NFSe_BlocoDestinatarioRemetente>(viewModel, BaseDoc.EstiloPadrao ),
                    Utils.AdicionarBloco<NFSe_BlocoDadosAdicionais>(viewModel, TEstilo ),
                    Utils.AdicionarBloco<NFSe_BlocoCalculoImposto>(viewModel, pEstilo ),
                    Utils.AdicionarBloco<NFSe_BlocoCalculoIssqn>(viewModel, BaseDoc.EstiloPadrao ),
                };
            }
            else
                throw new InvalidOperationException("Orientação de Documento Auxiliar não existente para essa modalidade NFSe!");
        }

        public BlocoBase Bloco_Canhoto(DanfeViewModel viewModel)
        {
            // The receipt stub is built with the default style and reports Posicao Topo, like the
            // identification block.
            return Utils.AdicionarBloco<NFSe_BlocoCanhoto>(viewModel, BaseDoc.EstiloPadrao);
        }
        /// <summary>
        /// Receipt stub with a single row. The left side holds labelled fields for the receipt date
        /// and the receiver's identification and signature, and the right side holds a box with the
        /// NFS-e number. A dashed line follows the row.
        /// </summary>
        private class NFSe_BlocoCanhoto : BlocoBase
        {
            public const float TextoRecebimentoAltura = 10;
            /// <summary>
            /// Height of the date/signature field row. The outer row below copies it, so the whole
            /// stub row is 9 high.
            /// </summary>
            public const float AlturaLinha2 = 9;

            public override PosicaoBloco Posicao => PosicaoBloco.Topo;


            public NFSe_BlocoCanhoto(DanfeViewModel viewModel, Estilo estilo) :
                base(viewModel, estilo)
            {
                // The number box is given a fixed 19 high by 25 wide here, and then becomes the
                // right-hand element of the outer row.
                NFSe_NumeroNfCanhoto numeroNfCanhoto = new(Estilo, ViewModel)
                {
                    Height = 19,
                    Width = 25,
                };

                // ComLarguras lists one width per field in the order the fields were added: 30 for
                // the date field and 0 for the signature field.
                FlexibleLine numeroNfCanhotoLinha = new LinhaCampos(Estilo)
                {
                    Height = AlturaLinha2,
                }.ComCampo("Data de Recebimento").ComCampo("Identificação e assinatura do recebedor").

                ComLarguras(30, 0);


                // The outer row takes its height from the field row. ComLarguras(0, 14) pairs 0
                // with the field row and 14 with the number box, in the order of ComElemento.
                FlexibleLine flexibleLine = new FlexibleLine()
                {
                    Height = numeroNfCanhotoLinha.Height
                }
                .ComElemento(numeroNfCanhotoLinha).ComElemento(numeroNfCanhoto).ComLarguras(0, 14);

                // The dashed line is added after the row, so it sits directly below the stub in
                // the block's vertical stack.
                MainVerticalStack.Add(
                    flexibleLine, new LinhaTracejada(1));
            }

            /// <summary>
            /// Draws the bold "NFS-e" title and, under it, the formatted note number inside the
            /// stub's right-hand box.
            /// </summary>
            class NFSe_NumeroNfCanhoto : ElementoBase
            {
                public DanfeViewModel ViewModel { get; private set; }

                public NFSe_NumeroNfCanhoto(Estilo estilo, DanfeViewModel viewModel) : base(estilo)
                {
                    ViewModel = viewModel;
                }

                /// <summary>
                /// base.Draw runs first here, as in every Draw override in this file, before any
                /// text is placed.
                /// </summary>
                public override void Draw(Gfx gfx, bool PossuiContorno, Document danfe)
                {
                    base.Draw(gfx, PossuiContorno, danfe);

                    float larguraContorno = 1;
                    float tamanhoFonteNumero = 11;
                    // The title font (14) is larger than the number font (11). Both are bold and
                    // are created on each Draw call from the element's Estilo.
                    float tamanhoFonteTitulo = 14;

                    // The text area comes from BoundingBox with the contour width as the argument.
                    // Later cuts shrink this same rectangle rather than recomputing it.
                    RectangleF rec = BoundingBox.InflatedRetangle(larguraContorno);

                    Fonte fonteTitulo = Estilo.CriarFonteNegrito(tamanhoFonteTitulo);
                    Fonte fonteNumero = Estilo.CriarFonteNegrito(tamanhoFonteNumero);

                    gfx.DrawString("NFS-e", rec, fonteTitulo,
                                   AlinhamentoHorizontal.Centro, AlinhamentoVertical.Topo);

                    // Removes one title line height from the top, so the number stack starts below
                    // "NFS-e" instead of overlapping it.
                    rec = rec.CutTop(fonteTitulo.AlturaLinha);

                    // Centred both ways in what is left after the title, with LineHeightScale 1.
                    TextStack numero = new(rec)
                    {
                        AlinhamentoHorizontal = AlinhamentoHorizontal.Centro,
                        AlinhamentoVertical = AlinhamentoVertical.Centro,
                        LineHeightScale = 1,
                    };

                    // The custom format pads to nine digits and escapes the dots so they print
                    // literally. NfNumero 1234 becomes "Nº.: 000.001.234".
                    numero.AddLine("Nº.: " + ViewModel.Vm_NFSe.NfNumero.ToString("000\\.000\\.000"), fonteNumero);
                    // The series line is added only when Documento is not NFSe. For an NFS-e
                    // document the box shows just the number line.
                    if (ViewModel.Documento != Documento.NFSe)
                    {
                        numero.AddLine($"Série: {ViewModel.Vm_NFSe.NfSerie}", fonteNumero);
                    }
                    numero.Draw(gfx, PossuiContorno, danfe);
                }
            }
        }

        /// <summary>
        /// Obtem o Bloco com os Serviços da NFSe
        /// </summary>
        public ElementoBase Bloco_Produtos(DanfeViewModel viewModel)
        {
            // Returns the services table as an ElementoBase rather than a BlocoBase, so it is not
            // part of the Bloco_Todos list. It uses the default style.
            return new NFSe_BlocoTabelaProdutosServicos(viewModel, BaseDoc.EstiloPadrao);
        }

        public ElementoBase Bloco_Eventos(DanfeViewModel viewModel)
        {
            // Every call throws NotSupportedException, which matches IsExist_Evento returning
            // false.
            throw new NotSupportedException();
        }
        #endregion

        #region Métodos de Blocos

        /// <summary>
        /// Top block drawn on every page, since VisivelSomentePrimeiraPagina is false. It stacks
        /// three rows: a header with the municipal title beside number/date/verification fields, a
        /// PRESTADOR DE SERVIÇOS title, and label/value columns for the provider.
        /// </summary>
        private class NFSe_BlocoIdentificacao : BlocoBase
        {
            public const float LarguraCampoChaveNFe = 93;
            public const float AlturaLinha1 = 30;

            NFSe_NumeroEmitente numeroEmitente;
            /// <summary>
            /// Left part of the header row. It draws the state, municipality and NFS-e title lines,
            /// with the logo when one is set.
            /// </summary>
            NFSe_IdentificacaoEmitente idEmitente;

            public override PosicaoBloco Posicao => PosicaoBloco.Topo;
            public override bool VisivelSomentePrimeiraPagina => false;
            /// <summary>
            /// The page-count rectangle is assigned only inside NFSe_NumeroEmitente.Draw. Before
            /// that element is drawn, this returns an empty rectangle, and if numeroEmitente was never
            /// built it throws.
            /// </summary>
            public override RectangleF? RetanguloNumeroFolhas => numeroEmitente.RetanguloNumeroFolhas;

            public NFSe_BlocoIdentificacao(DanfeViewModel viewModel, Estilo estilo) :
                base(viewModel, estilo)
            {
                idEmitente = new NFSe_IdentificacaoEmitente(Estilo, ViewModel);
                // numeroEmitente is created but never added to the stack below, so its Draw, and with it
                // RetanguloNumeroFolhas, depends on code outside this constructor.
                numeroEmitente = new NFSe_NumeroEmitente(Estilo, ViewModel);

                // The three fields share a height of 6.75, and the header row takes its height
                // from the stack that holds them. Unlike the stub, NfNumero is printed with plain
                // ToString, so 1234 shows as "1234".
                Campo Numero = new("Número da Nota", ViewModel.Vm_NFSe.NfNumero.ToString(), Estilo, AlinhamentoHorizontal.Centro) { Height = 6.75f };
                Campo DataHora = new("Data e Hora de Emissão", Formatador.FormatarDataHora(ViewModel.Vm_NFSe.DataHoraEmissao), Estilo, AlinhamentoHorizontal.Centro) { Height = 6.75f };
                Campo Verifica = new("Código de Verificação", ViewModel.Vm_NFSe.NfCodigoVerificacao, Estilo, AlinhamentoHorizontal.Centro) { Height = 6.75f };

                // Stacks number, date and verification code from top to bottom in the order they
                // are added.
                VerticalStack vstackAux = new();
                vstackAux.Add(Numero, DataHora, Verifica);

                // Header row: idEmitente gets width 0 and the field stack width 20. Because the
                // row height follows the stack, idEmitente's logo square and three text lines must
                // fit that height.
                MainVerticalStack.Add(new FlexibleLine()
                {
                    Height = vstackAux.Height
                }
                .ComElemento(idEmitente)
                .ComElemento(vstackAux)
                .ComLarguras(0, 20)
                );
                // Labels use the regular font and values the bold font, both at size 8.
                Fonte pequenoNaoNegrito = Estilo.CriarFonteRegular(8f);
                Fonte pequenoNegrito = Estilo.CriarFonteNegrito(8f);
              
                // This rectangle is taken in the constructor and given to both provider text
                // stacks as their starting area.
                RectangleF bbox = BoundingBox.InflatedRetangle(0.75f);
                // The title uses the header font's line height and size, aligned to the left edge
                // and to the base line.
                TextoSimples tituloPrestador = new(Estilo, "PRESTADOR DE SERVIÇOS")
                {
                    Height = Estilo.FonteBlocoCabecalho.AlturaLinha,
                    AlinhamentoHorizontal = AlinhamentoHorizontal.Esquerda,
                    AlinhamentoVertical = AlinhamentoVertical.Base,
                    TamanhoFonte = Estilo.FonteBlocoCabecalho.Tamanho,
                };

                // The title row is fixed at 3 high, whatever the header font's line height is.
                MainVerticalStack.Add(new FlexibleLine
                {
                    Height = 3,
                }.ComElemento(tituloPrestador).ComLarguras(0));
               

                // Labels column with seven lines, right-aligned so each label ends next to its
                // value. The order must match conteudoDadosEmitente line for line, or labels and
                // values drift apart.
                TextStack tagEmitente = new TextStack(bbox)
                {
                    LineHeightScale = 1,
                }.AddLine("Razão Social: ", pequenoNaoNegrito)
                               .AddLine("Nome Fantasia: ", pequenoNaoNegrito)
                               .AddLine("CNPJ: ", pequenoNaoNegrito)
                               .AddLine("Insc. Municipal: ", pequenoNaoNegrito)
                               .AddLine("Endereço: ", pequenoNaoNegrito)
                               .AddLine("Municipio: ", pequenoNaoNegrito)
                               .AddLine("Telefone: ", pequenoNaoNegrito);
                tagEmitente.AlinhamentoHorizontal = AlinhamentoHorizontal.Direita;
                tagEmitente.AlinhamentoVertical = AlinhamentoVertical.Centro;

                // Values column with the same seven entries in the same order. Null texts become
                // empty strings. The municipality line joins Municipio and EnderecoUf with a
                // slash, so when both are null or empty (as in the reply path) it prints just "/".
                TextStack conteudoDadosEmitente = new TextStack(bbox)
                {
                    LineHeightScale = 1,
                }.AddLine(ViewModel.Vm_NFSe.Emitente.RazaoSocial?.ToUpper() ?? "", pequenoNegrito)
                               .AddLine(ViewModel.Vm_NFSe.Emitente.NomeFantasia?.ToUpper() ?? "", pequenoNegrito)
                               .AddLine(ViewModel.Vm_NFSe.Emitente.CnpjCpf.ToCNPJorCPF() ?? "", pequenoNegrito)
                               .AddLine(ViewModel.Vm_NFSe.Emitente.IM ?? "", pequenoNegrito)
                               .AddLine(ViewModel.Vm_NFSe.Emitente.EnderecoLinha4?.ToUpper() ?? "", pequenoNegrito)
                               .AddLine(ViewModel.Vm_NFSe.Emitente.Municipio?.ToUpper()+"/"+ ViewModel.Vm_NFSe.Emitente.EnderecoUf?.ToUpper(), pequenoNegrito)
                               .AddLine(ViewModel.Vm_NFSe.Emitente.Telefone ?? "", pequenoNegrito);
                conteudoDadosEmitente.AlinhamentoHorizontal = AlinhamentoHorizontal.Esquerda;
                conteudoDadosEmitente.AlinhamentoVertical = AlinhamentoVertical.Centro;

                // The provider row is one unit taller than the label stack. Labels get width 15
                // and values 0.
                MainVerticalStack.Add(new FlexibleLine()
                {
                    Height = tagEmitente.Height+1
                }.ComElemento(tagEmitente).ComElemento(conteudoDadosEmitente).ComLarguras(15, 0));



            }

            /// <summary>
            /// Header element for the issuing municipality. Its text is laid out on each Draw from
            /// the current BoundingBox.
            /// </summary>
            class NFSe_IdentificacaoEmitente : ElementoBase
            {
                public DanfeViewModel ViewModel { get; private set; }

                public NFSe_IdentificacaoEmitente(Estilo estilo, DanfeViewModel viewModel) : base(estilo)
                {
                    ViewModel = viewModel;
                }

                public override void Draw(Gfx gfx, bool PossuiContorno, Document danfe)
                {
                    base.Draw(gfx, PossuiContorno, danfe);

                    // Inset drawing area. Fonts are built per call from the block's style: bold 12
                    // for the main lines and regular 12 for the state line.
                    RectangleF bbox = BoundingBox.InflatedRetangle(0.75f);
                    Fonte grandeNegrito = Estilo.CriarFonteNegrito(12f);
                    Fonte pequenoNegrito = Estilo.CriarFonteNegrito(8f);
                    Fonte pequenoNaoNegrito = Estilo.CriarFonteRegular(8f);

                    // With a logo, a square as wide as the area is tall is taken from the left,
                    // and the text area starts after it. Example: a 100×20 area gives a 20×20 logo
                    // and 80×20 for text. Without a logo, the text uses the full width.
                    if (ViewModel.LogoMarca != null)
                    {
                        RectangleF logoRetangulo = new(bbox.X, bbox.Y, bbox.Height, bbox.Height);
                        bbox = bbox.CutLeft(bbox.Height);

                        gfx.ShowXObject(ViewModel.LogoMarca, logoRetangulo);
                    }

                    TextStack stackTextoEmitente = new(bbox)
                    {
                        LineHeightScale = 1,
                    };
                    Fonte textoStdfCabec;
                
                    textoStdfCabec = Estilo.CriarFonteRegular(12f);
                    // Three centred lines: the state name from GetNomeUF(EnderecoUf), the
                    // municipality after "PREFEITURA MUNICIPAL DE ", and a fixed title. In the
                    // reply path both Uf and Municipio are empty, so the second line ends right
                    // after the prefix.
                    stackTextoEmitente.AddLine("ESTADO DE " + Formatador.GetNomeUF(ViewModel.Vm_NFSe.Emitente.EnderecoUf), textoStdfCabec)
                                      .AddLine("PREFEITURA MUNICIPAL DE " + ViewModel.Vm_NFSe.Emitente.Municipio?.ToUpper(), grandeNegrito)
                                      .AddLine("NOTA FISCAL DE SERVIÇOS ELETRÔNICA (NFS-e)", grandeNegrito);
                    stackTextoEmitente.AlinhamentoHorizontal = AlinhamentoHorizontal.Centro;
                    stackTextoEmitente.AlinhamentoVertical = AlinhamentoVertical.Centro;




                    stackTextoEmitente.Draw(gfx, PossuiContorno, danfe);
                }
            }
            /// <summary>
            /// Draws a DANFSE box: a title, a two-line caption, an entry/exit legend with a boxed
            /// TipoNF, and the number and series at the bottom. It then records the strip where
            /// page counts go.
            /// </summary>
            class NFSe_NumeroEmitente : ElementoBase
            {
                public RectangleF RetanguloNumeroFolhas { get; private set; }

                public DanfeViewModel ViewModel { get; private set; }

                public NFSe_NumeroEmitente(Estilo estilo, DanfeViewModel viewModel) : base(estilo)
                {
                    ViewModel = viewModel;
                }

                public override void Draw(Gfx gfx, bool PossuiContorno, Document danfe)
                {
                    base.Draw(gfx, PossuiContorno, danfe);

                    float margemBbox = 2.5f;

                    // Inset with margins 1, 0.5 and 2.5. retanguloDanfe is kept unchanged so the
                    // bottom section and the page-count strip can be measured from its bottom
                    // after bbox has been cut.
                    RectangleF retanguloDanfe = BoundingBox.InflatedRetangle(1f, 0.5f, margemBbox);

                    RectangleF bbox = retanguloDanfe;
                    Fonte fonteDANFE = Estilo.CriarFonteNegrito(12);
                    float alturaDanfe = fonteDANFE.AlturaLinha;
                    gfx.DrawString("DANFSE", bbox, fonteDANFE, AlinhamentoHorizontal.Centro, AlinhamentoVertical.Topo);
                    // Removes the title height plus 0.5 of spacing, so the caption starts below
                    // DANFSE.
                    bbox = bbox.CutTop(alturaDanfe + 0.5f);

                    Fonte fonteTextoPequeno = Estilo.CriarFonteRegular(8);
                    float alturaLinhaPequeno = fonteTextoPequeno.AlturaLinha;

                    TextStack simboloEntradaSaida4 = new(bbox)
                    {
                        AlinhamentoVertical = AlinhamentoVertical.Topo
                    };
                    simboloEntradaSaida4.AddLine("Documento Auxiliar da Nota", fonteTextoPequeno)
                                        .AddLine("Fiscal de Serviço Eletrônica", fonteTextoPequeno)
                                        .Draw(gfx, PossuiContorno, danfe);

                    // Skips the two caption lines plus 1.5 of spacing. Both the legend and the
                    // TipoNF square start at this new top.
                    bbox = bbox.CutTop(2 * alturaLinhaPequeno + 1.5f);

                    TextStack simboloEntradaSaida = new(bbox)
                    {
                        AlinhamentoVertical = AlinhamentoVertical.Topo,
                        AlinhamentoHorizontal = AlinhamentoHorizontal.Esquerda
                    };
                    simboloEntradaSaida.AddLine("0 - ENTRADA", fonteTextoPequeno)
                                       .AddLine("1 - SAÍDA", fonteTextoPequeno)
                                       .Draw(gfx, PossuiContorno, danfe);

                    // The square's side is 1.75 small-font lines, and its Y centres it on the two
                    // legend lines. Example: with line height 4, the side is 7 and Y = bbox.Y + (8
                    // − 7) / 2 = bbox.Y + 0.5, set at bbox's right edge.
                    float tamanhoQuadradoDentroFolha = 1.75f * alturaLinhaPequeno;

                    RectangleF quadradoDentroFolha = new(bbox.Right - tamanhoQuadradoDentroFolha,
                                                     bbox.Y + ((2 * alturaLinhaPequeno) - tamanhoQuadradoDentroFolha) / 2,
                                                     tamanhoQuadradoDentroFolha,
                                                     tamanhoQuadradoDentroFolha);

                    gfx.StrokeRectangle(quadradoDentroFolha, 0.25f);
                    // TipoNF is printed with its ToString, centred in the square, using the
                    // page-number font.
                    gfx.DrawString(ViewModel.TipoNF.ToString(), quadradoDentroFolha, Estilo.FonteNumeroFolhas,
                                   AlinhamentoHorizontal.Centro, AlinhamentoVertical.Centro);

                    Fonte fonteNumeroFolhas = Estilo.FonteNumeroFolhas;
                    float alturaFonteNumeroFolhas = Estilo.FonteNumeroFolhas.AlturaLinha;

                    // The bottom section fits two number-font lines at 1.25 scale plus one small
                    // line. It is anchored to retanguloDanfe.Bottom, not to the cuts above.
                    // Example: a number line of 5 and a small line of 4 give height 2×5×1.25+4 =
                    // 16, so Y = Bottom − 16.
                    bbox.Height = 2 * alturaFonteNumeroFolhas * 1.25f + alturaLinhaPequeno;
                    bbox.Y = retanguloDanfe.Bottom - bbox.Height;

                    // Both number and series are printed here, whatever Documento is, with the
                    // same nine-digit number format as the stub.
                    new TextStack(bbox)
                    {
                        AlinhamentoVertical = AlinhamentoVertical.Topo,
                        AlinhamentoHorizontal = AlinhamentoHorizontal.Centro,
                    }.AddLine("Nº.: " + ViewModel.Vm_NFSe.NfNumero.ToString("000\\.000\\.000"), fonteNumeroFolhas)
                     .AddLine($"Série: {ViewModel.Vm_NFSe.NfSerie}", fonteNumeroFolhas)
                     .Draw(gfx, PossuiContorno, danfe);


                    // The page-count strip is one number-font line high, spans the full width of
                    // retanguloDanfe, and sits at its very bottom.
                    RetanguloNumeroFolhas = new RectangleF(
                        retanguloDanfe.Left,
                        retanguloDanfe.Bottom - Estilo.FonteNumeroFolhas.AlturaLinha,
                        retanguloDanfe.Width,
                        Estilo.FonteNumeroFolhas.AlturaLinha
                    );
                }
            }
        }
        /// <summary>
        /// Taker block under the TOMADOR DE SERVIÇOS header: six labels beside six values in one
        /// fixed-height row.
        /// </summary>
        private class NFSe_BlocoDestinatarioRemetente : BlocoBase
        {
            public override string Cabecalho => "TOMADOR DE SERVIÇOS";

            public override PosicaoBloco Posicao => PosicaoBloco.Topo;

            public NFSe_BlocoDestinatarioRemetente(DanfeViewModel viewModel, Estilo estilo) : base(viewModel, estilo)
            {
                Fonte pequenoNaoNegrito = Estilo.CriarFonteRegular(8f);
                Fonte pequenoNegrito = Estilo.CriarFonteNegrito(8f);


                RectangleF bbox = BoundingBox.InflatedRetangle(0.75f);
                // The label order must stay in step with conteudoCliente, line for line.
                TextStack tagInformacoesCliente = new TextStack(bbox)
                {
                    LineHeightScale = 1,
                }.AddLine("Nome/Razão Social: ", pequenoNaoNegrito)
                               .AddLine("CNPJ/CPF: ", pequenoNaoNegrito)
                               .AddLine("Insc. Estadual: ", pequenoNaoNegrito)
                               .AddLine("Endereço: ", pequenoNaoNegrito)
                              .AddLine("Municipio: ", pequenoNaoNegrito)
                               .AddLine("Email: ", pequenoNaoNegrito);
                tagInformacoesCliente.AlinhamentoHorizontal = AlinhamentoHorizontal.Direita;
                tagInformacoesCliente.AlinhamentoVertical = AlinhamentoVertical.Centro;

                // The name falls back to NomeFantasia when RazaoSocial is null or empty. Null Ie
                // and Email print as empty, and the municipality line joins Municipio and
                // EnderecoUf with a slash.
                TextStack conteudoCliente = new TextStack(bbox)
                {
                    LineHeightScale = 1,
                }.AddLine((!string.IsNullOrEmpty(ViewModel.Vm_NFSe.Destinatario.RazaoSocial) ? ViewModel.Vm_NFSe.Destinatario.RazaoSocial : ViewModel.Vm_NFSe.Destinatario.NomeFantasia).ToUpper() ?? "", pequenoNegrito)
                                      .AddLine(ViewModel.Vm_NFSe.Destinatario.CnpjCpf.ToCNPJorCPF() ?? "", pequenoNegrito)
                                      .AddLine(ViewModel.Vm_NFSe.Destinatario.Ie ?? "", pequenoNegrito)
                                      .AddLine(ViewModel.Vm_NFSe.Destinatario.EnderecoLinha4.ToUpper() ?? "", pequenoNegrito)
                                      .AddLine(ViewModel.Vm_NFSe.Destinatario.Municipio.ToUpper()+"/"+ViewModel.Vm_NFSe.Destinatario.EnderecoUf.ToUpper(), pequenoNegrito)
                                      .AddLine(ViewModel.Vm_NFSe.Destinatario.Email ?? "", pequenoNegrito);
                conteudoCliente.AlinhamentoHorizontal = AlinhamentoHorizontal.Esquerda;
                conteudoCliente.AlinhamentoVertical = AlinhamentoVertical.Centro;



                // The row height is fixed at 17, rather than following the label stack as in the
                // provider block.
                MainVerticalStack.Add(new FlexibleLine()
                {
                    Height = 17
                }.ComElemento(tagInformacoesCliente).ComElemento(conteudoCliente).ComLarguras(15, 0));
            }

        }
        /// <summary>
        /// One row of six equal-width numeric fields, each with two decimals, read from
        /// Vm_NFSe.CalculoImposto. Values are shown as mapped; this block computes nothing.
        /// </summary>
        private class NFSe_BlocoCalculoImposto : BlocoBase
        {
            public override PosicaoBloco Posicao => PosicaoBloco.Topo;

            public override string Cabecalho => "Cálculo do Imposto";

            public NFSe_BlocoCalculoImposto(DanfeViewModel viewModel, Estilo estilo) :
                base(viewModel, estilo)
            {
                CalculoImpostoViewModel total = ViewModel.Vm_NFSe.CalculoImposto;

                AdicionarLinhaCampos().
                     ComCampoNumerico(nome: "PIS", numero: total.ValorPis, casasDecimal: 2).
                     ComCampoNumerico(nome: "COFINS", numero: total.ValorCofins, casasDecimal: 2).
                     ComCampoNumerico(nome: "INSS", numero: total.ValorInss, casasDecimal: 2).
                     ComCampoNumerico(nome: "IR", numero: total.ValorIr, casasDecimal: 2).
                     ComCampoNumerico(nome: "CSLL", numero: total.ValorCsll, casasDecimal: 2).
                     ComCampoNumerico(nome: "VALOR TOTAL DA NOTA", numero: total.ValorTotalNota, casasDecimal: 2).
                     ComLargurasIguais();
            }
        }
        private class NFSe_BlocoCalculoIssqn : BlocoBase
        {
            public override PosicaoBloco Posicao => PosicaoBloco.Base;

            public override string Cabecalho
            {
                get
                {
                    // The header and the body follow the same Mostrar flag, so when it is false
                    // the block has neither title text nor fields. Both ReadXml mapping paths set
                    // it to true.
                    if (!ViewModel.Vm_NFSe.CalculoIssqn.Mostrar)
                        return string.Empty;
                    return "CÁLCULO DO ISSQN";
                }
            }

            public NFSe_BlocoCalculoIssqn(DanfeViewModel viewModel, Estilo estilo) :
                base(viewModel, estilo)
            {
                if (ViewModel.Vm_NFSe.CalculoIssqn.Mostrar)
                {
                    CalculoIssqnViewModel total = ViewModel.Vm_NFSe.CalculoIssqn;

                    // The first field is text and centred; the other four are numeric with two
                    // decimals, and all five share the row equally. Aliquota is shown as stored,
                    // so a stored 2 prints as 2 with two decimals.
                    AdicionarLinhaCampos().
                     ComCampo("INSCRIÇÃO MUNICIPAL", total.InscricaoMunicipal, AlinhamentoHorizontal.Centro).
                     ComCampoNumerico(nome: "VALOR TOTAL DOS SERVIÇOS", numero: total.ValorTotalServicos, casasDecimal: 2).
                     ComCampoNumerico(nome: "BASE DE CÁLCULO DO ISSQN", numero: total.BaseIssqn, casasDecimal: 2).
                     ComCampoNumerico(nome: "ALIQUOTA DO ISSQN", numero: total.Aliquota, casasDecimal: 2).
                     ComCampoNumerico(nome: "VALOR TOTAL DO ISSQN", numero: total.ValorIssqn, casasDecimal: 2).
                     ComLargurasIguais();
                }

            }
        }
        /// <summary>
        /// Bottom block drawn on every page. The left side holds fixed legal text plus the fisco
        /// and complementary information, the right side holds the QR element, and a footer sits
        /// underneath both.
        /// </summary>
        private class NFSe_BlocoDadosAdicionais : BlocoBase
        {
            /// <summary>
            /// Height of the QR row. The QR element also uses it as the side of its logo square.
            /// </summary>
            public const float AlturaMinima = 25;
            /// <summary>
            /// Passed as the text column's width in ComLarguras, while the QR column gets 0.
            /// </summary>
            public const float InfComplementaresLarguraPorcentagem = 75;
            public override PosicaoBloco Posicao => PosicaoBloco.Base;
            public override bool VisivelSomentePrimeiraPagina => false;
            public override string Cabecalho => "INFORMAÇÕES IMPORTANTES";

            public NFSe_BlocoDadosAdicionais(DanfeViewModel viewModel, Estilo estilo) :
                base(viewModel, estilo)
            {
                // The QR element receives UrlConsultaQrCode, which ReadXml builds by appending the
                // invoice Id.
                FlexibleLine campoQrCode = new FlexibleLine()
                {
                    Height = AlturaMinima
                }
                .ComElemento(new NFSe_BlocoDadosAdicionais_QrCode(ViewModel.Vm_NFSe.UrlConsultaQrCode, Estilo))
                .ComLarguras(0);

                // Text order: two fixed lines and a blank line, then InformacoesAdicionaisFisco
                // plus a blank line only when it is non-empty, then InformacoesComplementares.
                // Example: with an empty fisco text and complementares "X", the text ends
                // "...ISSQN.\n\nX".
                TextoSimples tag = new(
                    Estilo,
                    $"ME ou EPP optante pelo Simples Nacional. Recolhimento: ISS a recolher pelo PRESTADOR.\n"+
                    $"Essa nota não gera direito a crédito fiscal do ISSQN.\n\n"+
                    $"{(string.IsNullOrEmpty(ViewModel.Vm_NFSe.InformacoesAdicionaisFisco) ? string.Empty : ViewModel.Vm_NFSe.InformacoesAdicionaisFisco + "\n\n")}"+
                    $"{ViewModel.Vm_NFSe.InformacoesComplementares}")
                {
                    Height = Estilo.FonteBlocoCabecalho.AlturaLinha,
                    AlinhamentoHorizontal = AlinhamentoHorizontal.Esquerda,
                    AlinhamentoVertical = AlinhamentoVertical.Base,
                    TamanhoFonte = 9
                };

                // Row height is the QR row plus 10, which is 35 with AlturaMinima 25.
                MainVerticalStack.Add(
                    new FlexibleLine() { Height = campoQrCode.Height + 10 }
                    .ComElemento(tag)
                    .ComElemento(campoQrCode)
                    .ComLarguras(InfComplementaresLarguraPorcentagem, 0)
                );

                // The footer comes from Utils.CreateRodape with a bold size-6 font. It is added
                // after the text row, so it sits below it.
                MainVerticalStack.Add(
                    Utils.CreateRodape(
                        BoundingBox.InflatedRetangle(0.75f),
                        Estilo.CriarFonteNegrito(6)));
            }


            /// <summary>
            /// Only delegates to the base. The whole layout of this block is set up in the
            /// constructor.
            /// </summary>
            public override void Draw(Gfx gfx, bool PossuiContorno, Document danfe)
            {
                base.Draw(gfx, PossuiContorno, danfe);
            }

            internal class NFSe_BlocoDadosAdicionais_QrCode : ElementoBase
            {
                public string Code { get; private set; }

                public NFSe_BlocoDadosAdicionais_QrCode(string code, Estilo estilo) :
                    base(estilo)
                {
                    Code = code;
                }

                /// <summary>
                /// Nothing beyond the base is drawn when Code is null or empty. Otherwise a QrCode
                /// is built from Code and the document, and its Logo, when present, is shown as a
                /// 25×25 square placed 20 to the right of the area's left edge.
                /// </summary>
                public override void Draw(Gfx gfx, bool PossuiContorno, Document danfe)
                {
                    base.Draw(gfx, PossuiContorno, danfe);

                    RectangleF inf = BoundingBox.InflatedRetangle(0.75f);

                    if (!string.IsNullOrEmpty(Code))
                    {
                        QrCode qrCode = new(Code, danfe, Estilo, false);
                        if (qrCode.Logo != null)
                        {
                            RectangleF logoRetangulo = new(inf.X + 20, inf.Y, AlturaMinima,
                                AlturaMinima);

                            inf = inf.CutLeft(AlturaMinima);

                            gfx.ShowXObject(qrCode.Logo, logoRetangulo);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Services table: a header bar above a ten-column table with one row per entry in
        /// Produtos. CompletamenteDesenhada turns true once the table's current row reaches the
        /// product count.
        /// </summary>
        private class NFSe_BlocoTabelaProdutosServicos : ElementoBase
        {
            public CabecalhoBloco CabecalhoBloco { get; private set; }
            public override Blocos.Tabela Tabela { get; set; }
            public DanfeViewModel ViewModel { get; private set; }

            /// <summary>
            /// The area below the header bar: BoundingBox with CabecalhoBloco.Height cut from the
            /// top. It is recomputed on each read from the current BoundingBox.
            /// </summary>
            public RectangleF RetanguloTabela
            {
                get
                {
                    return BoundingBox.CutTop(CabecalhoBloco.Height);
                }
            }

            /// <summary>
            /// Example: with 3 products, this is true only when Tabela.LinhaAtual is 3.
            /// </summary>
            public override bool CompletamenteDesenhada => Tabela.LinhaAtual == ViewModel.Vm_NFSe.Produtos.Count;

            public NFSe_BlocoTabelaProdutosServicos(DanfeViewModel viewModel, Estilo estilo) :
                base(estilo)
            {
                // A null view model fails here with ArgumentNullException, before any table setup.
                ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
                // The table is created with popularLinhas false and filled by the loop below.
                Tabela = new Blocos.Tabela(popularLinhas: false, estilo: Estilo);

                CabecalhoBloco = new CabecalhoBloco(Estilo, "DESCRIMINAÇÃO DOS SERVIÇOS", AlinhamentoHorizontal.Esquerda);

                // Columns in row order: description, service code, CNAE, quantity, unit value,
                // base, rate, ISS, deduction, total. The first argument is the width: 0 for ITEM
                // and 6 to 10 for the rest. AjustarLarguraColunas is called before any row is
                // added.
                Tabela.ComColuna(0, AlinhamentoHorizontal.Esquerda, 0, false, "ITEM")
                      .ComColuna(6, AlinhamentoHorizontal.Centro, 0, false, "SERVIÇO")
                      .ComColuna(6, AlinhamentoHorizontal.Centro, 0, false, "CNAE")
                      .ComColuna(6, AlinhamentoHorizontal.Direita, 0, false, "QTDE")
                      .ComColuna(6, AlinhamentoHorizontal.Direita, 0, false, "VALOR R$")
                      .ComColuna(10, AlinhamentoHorizontal.Direita, 0, false, "BASE CALCULO R$")
                      .ComColuna(6, AlinhamentoHorizontal.Direita, 0, false, "ALIQ %")
                      .ComColuna(6, AlinhamentoHorizontal.Direita, 0, false, "ISS R$")
                      .ComColuna(8, AlinhamentoHorizontal.Direita, 0, false, "DEDUÇÃO R$")
                      .ComColuna(6, AlinhamentoHorizontal.Direita, 0, false, "TOTAL R$");
                Tabela.AjustarLarguraColunas();

                // The base, rate and ISS columns repeat the note-wide CalculoIssqn values on every
                // row. Quantity and unit value use three decimals, the rest two.
                foreach (ProdutoViewModel produto in ViewModel.Vm_NFSe.Produtos)
                {

                    Tabela.AdicionarLinha(new List<string>()
                    {
                        produto.Descricao,
                        produto.CodigoListaServico,
                        produto.CodigoCNAE,
                        Formatador.FormatarCasaDecimal(produto.Quantidade, 3),
                        Formatador.FormatarCasaDecimal(produto.ValorUnitario, 3),
                        Formatador.FormatarCasaDecimal(ViewModel.Vm_NFSe.CalculoIssqn.BaseIssqn, 2),
                        Formatador.FormatarCasaDecimal(ViewModel.Vm_NFSe.CalculoIssqn.Aliquota, 2),
                        Formatador.FormatarCasaDecimal(ViewModel.Vm_NFSe.CalculoIssqn.ValorIssqn, 2),
                        Formatador.FormatarCasaDecimal(produto.ValorOutras, 2),
                        Formatador.FormatarCasaDecimal(produto.ValorTotal, 2)
                    });
                }
            }

            /// <summary>
            /// The table is placed and sized under the header and drawn with the outline flag set
            /// to true. The header bar is drawn afterwards at the element's own X, Y and Width.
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

        #endregion

        #region Métodos de Mapeamento
        /// <summary>
        /// Maps one deserialized reply onto a new DanfeViewModel. Only the first CompNfse of the
        /// list is read.
        /// </summary>
        class NFSe_ReadXml
        {
            public DanfeViewModel ReadXml(EnviarLoteRpsSincronoResposta Lote, GerarNfseResposta Resp)
            {
                DanfeViewModel DanfeModel = new();

                // Lote wins when both are given: Resp is read only when Lote is null. When both
                // are null, the model comes back as created.
                if (Lote != null)
                {
                    // FirstOrDefault on an empty CompNfse yields null, and the .Nfse access then
                    // throws NullReferenceException.
                    tcInfNfse infNFse = Lote.ListaNfse.CompNfse.FirstOrDefault().Nfse.InfNfse;
                    Identificacao_NFSe_Lote_From(DanfeModel.Vm_NFSe, Lote.ListaNfse.CompNfse.FirstOrDefault().Nfse.InfNfse);
                    Emitente_NFSe_Lote_From(DanfeModel.Vm_NFSe, Lote.ListaNfse.CompNfse.FirstOrDefault().Nfse.InfNfse.PrestadorServico);
                    Destinatario_NFSe_Lote_From(DanfeModel.Vm_NFSe, Lote.ListaNfse.CompNfse.FirstOrDefault().Nfse.InfNfse.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.Tomador);
                    // Emitente must be mapped before this call, because the tax mapper copies
                    // model.Emitente.IM into CalculoIssqn.
                    CalculoImposto_NFSe_Lote_From(DanfeModel.Vm_NFSe, Lote.ListaNfse.CompNfse.FirstOrDefault().Nfse.InfNfse.ValoresNfse, Lote.ListaNfse.CompNfse.FirstOrDefault().Nfse.InfNfse.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.Servico);
                    Produto_NFSe_Lote_From(DanfeModel.Vm_NFSe, Lote.ListaNfse.CompNfse.FirstOrDefault().Nfse.InfNfse.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.Servico);

                    // The Id is appended to whatever UrlConsultaQrCode already holds. If it starts
                    // null or empty, the result is the Id alone.
                    DanfeModel.Vm_NFSe.UrlConsultaQrCode += infNFse.Id;
                }
                else if (Resp != null)
                {
                    tcInfNfse infNFse = Resp.ListaNfse.CompNfse.FirstOrDefault().Nfse.InfNfse;
                    Identificacao_NFSe_From(DanfeModel.Vm_NFSe, Resp.ListaNfse.CompNfse.FirstOrDefault().Nfse.InfNfse);
                    // The provider here comes from the declaration's Prestador identification,
                    // whereas the batch path reads PrestadorServico.
                    Emitente_NFSe_From(DanfeModel.Vm_NFSe, Resp.ListaNfse.CompNfse.FirstOrDefault().Nfse.InfNfse.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.Prestador);
                    Destinatario_NFSe_From(DanfeModel.Vm_NFSe, Resp.ListaNfse.CompNfse.FirstOrDefault().Nfse.InfNfse.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.Tomador);
                    CalculoImposto_NFSe_From(DanfeModel.Vm_NFSe, Resp.ListaNfse.CompNfse.FirstOrDefault().Nfse.InfNfse.ValoresNfse);
                    // The reply-path product mapper also needs ValoresNfse, because its line
                    // values are derived from the note totals.
                    Produto_NFSe_From(DanfeModel.Vm_NFSe, Resp.ListaNfse.CompNfse.FirstOrDefault().Nfse.InfNfse.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico.Servico, Resp.ListaNfse.CompNfse.FirstOrDefault().Nfse.InfNfse.ValoresNfse);

                    DanfeModel.Vm_NFSe.UrlConsultaQrCode += infNFse.Id;
                }

                return DanfeModel;
            }

            #region NFSE RESPOSTA
            private void Identificacao_NFSe_From(vm_NFSe model, tcInfNfse proc)
            {
                // long.Parse and DateTime.Parse throw FormatException on text they cannot read.
                // DateTime.Parse interprets the text with the current culture.
                model.NfNumero = long.Parse(proc.Numero);
                model.DataHoraEmissao = DateTime.Parse(proc.DataEmissao);
                model.NfCodigoVerificacao = proc.CodigoVerificacao;
                // OutrasInformacoes fills InformacoesAdicionaisFisco, which the additional-data
                // block prints before the complementary information.
                model.InformacoesAdicionaisFisco = proc.OutrasInformacoes;
            }
            private void Emitente_NFSe_From(vm_NFSe model, tcIdentificacaoPrestador dadosPrestador)
            {
                // The reply-path prestador carries only identification, so the name fields and the
                // address fields below are set to empty strings.
                model.Emitente = new EmpresaViewModel()
                {
                    RazaoSocial = string.Empty,
                    CnpjCpf = !string.IsNullOrWhiteSpace(dadosPrestador.CpfCnpj.Cnpj) ? dadosPrestador.CpfCnpj.Cnpj : dadosPrestador.CpfCnpj.Cpf,
                    IM = dadosPrestador.InscricaoMunicipal,
                    NomeFantasia = string.Empty
                };

                model.Emitente.EnderecoLogadrouro = string.Empty;
                model.Emitente.EnderecoNumero = string.Empty;
                model.Emitente.EnderecoBairro = string.Empty;
                model.Emitente.EnderecoUf = string.Empty;
                model.Emitente.CodigoMunicipio = string.Empty;
                model.Emitente.Municipio = string.Empty;
                model.Emitente.EnderecoCep = string.Empty;
                model.Emitente.Telefone = string.Empty;
            }
            private void Destinatario_NFSe_From(vm_NFSe model, tcDadosTomador destinatario)
            {
                // Uf and CodigoMunicipio are required here. A null Endereco throws
                // while the model is being built.
                Cidades cityEnd = Formatador.GetNomeMunicipio(destinatario.Endereco.Uf, destinatario.Endereco.CodigoMunicipio);

                model.Destinatario = new EmpresaViewModel()
                {
                    CnpjCpf = !string.IsNullOrWhiteSpace(destinatario.IdentificacaoTomador.CpfCnpj.Cnpj) ? destinatario.IdentificacaoTomador.CpfCnpj.Cnpj : destinatario.IdentificacaoTomador.CpfCnpj.Cpf,
                    IM = string.IsNullOrEmpty(destinatario.IdentificacaoTomador.InscricaoMunicipal) ? string.Empty : destinatario.IdentificacaoTomador.InscricaoMunicipal,
                    RazaoSocial = destinatario.RazaoSocial,
                    Email = destinatario.Contato?.Email,
                    Telefone = destinatario.Contato?.Telefone,
                    EnderecoBairro = destinatario.Endereco.Bairro,
                    EnderecoLogadrouro = destinatario.Endereco.Endereco,
                    EnderecoCep = destinatario.Endereco.Cep,
                    EnderecoNumero = destinatario.Endereco.Numero,
                    Municipio = cityEnd.Cidade,
                    CodigoMunicipio = destinatario.Endereco.CodigoMunicipio,
                    EnderecoUf = cityEnd.UF,
                    EnderecoComplemento = destinatario.Endereco.Complemento,
                };
            }
            private void Produto_NFSe_From(vm_NFSe model, tcDadosServico servico, tcValoresNfse total)
            {
                // One service line per note, with quantity 1. ValorOutras adds other retentions,
                // the unconditional discount and IR, and ValorTotal subtracts those same three
                // from ValorServicos. Example: services 1000, retentions 10, discount 50, IR 15
                // give outras 75 and total 925.
                model.Produtos.Add(new ProdutoViewModel()
                {
                    CodigoCNAE = servico.CodigoCnae,
                    CodigoListaServico = servico.ItemListaServico,
                    Descricao = servico.Discriminacao,
                    Quantidade = 1,
                    ValorOutras = total.OutrasRetencoes.ToDouble()
                                + total.DescontoIncondicionado.ToDouble()
                                + total.ValorIr.ToDouble(),
                    ValorUnitario = total.ValorServicos.ToDouble(),
                    ValorTotal = total.ValorServicos.ToDouble()
                               - total.OutrasRetencoes.ToDouble()
                               - total.DescontoIncondicionado.ToDouble()
                               - total.ValorIr.ToDouble(),
                });

            }
            private void CalculoImposto_NFSe_From(vm_NFSe model, tcValoresNfse total)
            {
                // model.Emitente must already be set, because its IM is copied here.
                model.CalculoIssqn.InscricaoMunicipal = model.Emitente.IM;
                model.CalculoIssqn.BaseIssqn = total.BaseCalculo.ToDouble();
                model.CalculoIssqn.ValorTotalServicos = total.ValorServicos.ToDouble();
                model.CalculoIssqn.ValorIssqn = total.ValorIss.ToDouble();
                model.CalculoIssqn.Aliquota = total.Aliquota.ToDouble();
                model.CalculoIssqn.Mostrar = true;

                model.CalculoImposto.ValorCofins = total.ValorCofins.ToDouble();
                model.CalculoImposto.ValorPis = total.ValorPis.ToDouble();
                model.CalculoImposto.ValorIr = total.ValorIr.ToDouble();
                model.CalculoImposto.ValorInss = total.ValorInss.ToDouble();
                model.CalculoImposto.ValorCsll = total.ValorCsll.ToDouble();
                // Same formula as the product line's ValorTotal: 1000 − 10 − 50 − 15 = 925.
                model.CalculoImposto.ValorTotalNota = total.ValorServicos.ToDouble()
                                                    - total.OutrasRetencoes.ToDouble()
                                                    - total.DescontoIncondicionado.ToDouble()
                                                    - total.ValorIr.ToDouble();

            }
            #endregion

            #region NFSE LOTE
            private void Identificacao_NFSe_Lote_From(vm_NFSe model, tcInfNfse proc)
            {
                // In the batch path the displayed number is the Numero of the invoice itself, as
                // in the reply path.
                model.NfNumero = long.Parse(proc.Numero);
                model.DataHoraEmissao = DateTime.Parse(proc.DataEmissao);
                model.NfCodigoVerificacao = proc.CodigoVerificacao;
                model.InformacoesAdicionaisFisco = proc.OutrasInformacoes;
            }
            private void Emitente_NFSe_Lote_From(vm_NFSe model, tcDadosPrestador dadosPrestador)
            {
                model.Emitente = new EmpresaViewModel()
                {
                    RazaoSocial = dadosPrestador.RazaoSocial,
                    CnpjCpf = !string.IsNullOrWhiteSpace(dadosPrestador.IdentificacaoPrestador.CpfCnpj.Cnpj) ? dadosPrestador.IdentificacaoPrestador.CpfCnpj.Cnpj : dadosPrestador.IdentificacaoPrestador.CpfCnpj.Cpf,
                    IM = dadosPrestador.IdentificacaoPrestador.InscricaoMunicipal,
                    NomeFantasia = dadosPrestador.NomeFantasia
                };

                tcEndereco end = dadosPrestador.Endereco;

                // The municipality lookup runs only when an address exists. EnderecoUf and
                // Municipio are then taken from its result rather than from the raw address.
                Cidades cityEnd = end != null ? Formatador.GetNomeMunicipio(end.Uf, end.CodigoMunicipio) : null;

                // Without an address, every Emitente address field stays at its default (null),
                // which the identification block prints as empty.
                if (end != null)
                {
                    model.Emitente.EnderecoLogadrouro = end.Endereco;
                    model.Emitente.EnderecoNumero = end.Numero;
                    model.Emitente.EnderecoBairro = end.Bairro;
                    model.Emitente.EnderecoUf = cityEnd.UF;
                    model.Emitente.CodigoMunicipio = end.CodigoMunicipio;
                    model.Emitente.Municipio = cityEnd.Cidade;
                    model.Emitente.EnderecoCep = end.Cep;
                    // Telefone is set to empty even when an address is present.
                    model.Emitente.Telefone = string.Empty;
                }
            }
            private void Destinatario_NFSe_Lote_From(vm_NFSe model, tcDadosTomador destinatario)
            {
                // Same as the reply path, except IM is copied as is, so a null InscricaoMunicipal
                // stays null here.
                Cidades cityEnd = Formatador.GetNomeMunicipio(destinatario.Endereco.Uf, destinatario.Endereco.CodigoMunicipio);

                model.Destinatario = new EmpresaViewModel()
                {
                    CnpjCpf = !string.IsNullOrWhiteSpace(destinatario.IdentificacaoTomador.CpfCnpj.Cnpj) ? destinatario.IdentificacaoTomador.CpfCnpj.Cnpj : destinatario.IdentificacaoTomador.CpfCnpj.Cpf,
                    IM = destinatario.IdentificacaoTomador.InscricaoMunicipal,
                    RazaoSocial = destinatario.RazaoSocial,
                    Email = destinatario.Contato?.Email,
                    Telefone = destinatario.Contato?.Telefone,
                    EnderecoBairro = destinatario.Endereco.Bairro,
                    EnderecoLogadrouro = destinatario.Endereco.Endereco,
                    EnderecoCep = destinatario.Endereco.Cep,
                    EnderecoNumero = destinatario.Endereco.Numero,
                    Municipio = cityEnd.Cidade,
                    CodigoMunicipio = destinatario.Endereco.CodigoMunicipio,
                    EnderecoUf = cityEnd.UF,
                    EnderecoComplemento = destinatario.Endereco.Complemento,
                };
            }
            private void Produto_NFSe_Lote_From(vm_NFSe model, tcDadosServico servico)
            {
                // Batch path: ValorOutras is ValorDeducoes, and ValorTotal equals ValorServicos,
                // so nothing is subtracted from the line total. Example: services 1000 with
                // deductions 40 shows 40 and 1000.
                model.Produtos.Add(new ProdutoViewModel()
                {
                    CodigoCNAE = servico.CodigoCnae,
                    CodigoListaServico = servico.ItemListaServico,
                    Descricao = servico.Discriminacao,
                    Quantidade = 1,
                    ValorOutras = servico.Valores.ValorDeducoes.ToDouble(),
                    ValorUnitario = servico.Valores.ValorServicos.ToDouble(),
                    ValorTotal = servico.Valores.ValorServicos.ToDouble(),
                });

            }
            private void CalculoImposto_NFSe_Lote_From(vm_NFSe model, tcValoresNfse total, tcDadosServico servico)
            {
                model.CalculoIssqn.InscricaoMunicipal = model.Emitente.IM;
                model.CalculoIssqn.BaseIssqn = total.BaseCalculo.ToDouble();
                // In the batch path the "total services" field shows the gross service value, and
                // the note total shows the net NFS-e value.
                model.CalculoIssqn.ValorTotalServicos = servico.Valores.ValorServicos.ToDouble();
                model.CalculoIssqn.ValorIssqn = total.ValorIss.ToDouble();
                model.CalculoIssqn.Aliquota = total.Aliquota.ToDouble();
                model.CalculoIssqn.Mostrar = true;

                // These tax values come from the service declaration's Valores rather than
                // ValoresNfse, unlike in the reply path.
                model.CalculoImposto.ValorCofins = servico.Valores.ValorCofins.ToDouble();
                model.CalculoImposto.ValorPis = servico.Valores.ValorPis.ToDouble();
                model.CalculoImposto.ValorIr = servico.Valores.ValorIr.ToDouble();
                model.CalculoImposto.ValorInss = servico.Valores.ValorInss.ToDouble();
                model.CalculoImposto.ValorCsll = servico.Valores.ValorCsll.ToDouble();
                model.CalculoImposto.ValorTotalNota = total.ValorLiquidoNfse.ToDouble();
            }
            #endregion

        }

        /// <summary>
        /// Tries NFSe_NRoot first and falls back to NFSe_Root when that yields null. Either way
        /// both reply slots are handed on, and the mapper uses whichever one is set. If the second
        /// attempt also yields null, reading its properties throws NullReferenceException.
        /// </summary>
        public DanfeViewModel ReadXml(string xml)
        {
            NFSe_NRoot nfse = Utils.UnSerializer<NFSe_NRoot>(xml);
            if (nfse != null)
            {
                return new NFSe_ReadXml().ReadXml(nfse.EnviarLoteRpsSincronoResposta, nfse.GerarNfseResposta);
            }
            else
            {
                NFSe_Root nFSe_Root = Utils.UnSerializer<NFSe_Root>(xml);
                return new NFSe_ReadXml().ReadXml(nFSe_Root.EnviarLoteRpsSincronoResposta, nFSe_Root.GerarNfseResposta);
            }
        }


        #endregion

        /// <summary>
        /// Matches Bloco_Eventos, which throws NotSupportedException.
        /// </summary>
        public bool IsExist_Evento => false;
    }
}
