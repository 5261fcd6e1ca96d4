/*
 * Builds a fiscal auxiliary document as a multi-page PDF from a DanfeViewModel. The constructor
 * takes the view model's block list and writes PDF metadata. Gerar then repeats one page cycle
 * until the products table reports it is fully drawn: a new DanfePagina, the fixed blocks through
 * Gerar_Desenhar, an optional watermark, and the table in the remaining body area. Blocks that
 * must not repeat are removed from the shared _Blocos list once drawn, so later pages see fewer of
 * them. Event pages and page numbers follow; Salvar writes the file and Dispose releases it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using org.pdfclown.bytes;
using org.pdfclown.documents.contents.colorSpaces;
using org.pdfclown.documents.contents.entities;
using org.pdfclown.documents.contents.xObjects;
using org.pdfclown.documents.interchange.metadata;
using org.pdfclown.files;
using org.pdfclown.objects;
using Color = System.Drawing.Color;
using Font = System.Drawing.Font;
using FontStyle = System.Drawing.FontStyle;
using Image = System.Drawing.Image;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;
using RectangleF = System.Drawing.RectangleF;
using Size = System.Drawing.Size;
using SizeF = System.Drawing.SizeF;
using Stream = org.pdfclown.bytes.Stream;


using FenteDex.Helpers.DanfeSharp;
using FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Blocos;
using FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Modelo;

namespace FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar
{
    /// <summary>
    /// Owns one generation run: Gerar may succeed once per instance, and Dispose releases the PDF
    /// file held by the view model's BaseDoc.
    /// </summary>
    public class Danfe : IDisposable
    {
        #region Propriedades
        public DanfeViewModel ViewModel { get; private set; }

        /// <summary>
        /// Blocks still to be drawn as fixed page content; Gerar_Desenhar removes entries that must
        /// not repeat, so this list shrinks as pages are produced.
        /// </summary>
        internal List<BlocoBase> _Blocos;

        #endregion

        #region Construtor
        public Danfe(DanfeViewModel viewModel)
        {
            ViewModel = viewModel ?? throw new ArgumentNullException("viewModel");
            // The list from Bloco_Todos is kept and mutated later, and its order is the order in
            // which blocks are stacked on each page.
            _Blocos = ViewModel.DocAuxiliar.Bloco_Todos(viewModel);
            Paginas = new List<DanfePagina>();
            // Runs at construction, so CreationDate records when this object was built rather than
            // when Gerar ran.
            this.AdicionarMetadata();
            _FoiGerado = false;
        }
        #endregion
        #region Metodo
        /// <summary>
        /// Only NFe, NFCe and CTe have event lists; every other type gets a new empty list, so
        /// callers' Any() checks are false and no event pages or event-driven layout occur.
        /// </summary>
        internal List<EventosViewModel> GetEvento()
        {
            switch (ViewModel.Documento)
            {
                case Documento.NFe:
                    return ViewModel.Vm_NFe.Eventos;
                case Documento.NFCe:
                    return ViewModel.Vm_NFCe.Eventos;
                case Documento.CTe:
                    return ViewModel.Vm_CTe.Eventos;
                case Documento.NFSe:
                    return new List<EventosViewModel>();
                case Documento.Sat:
                    return new List<EventosViewModel>();
                case Documento.MDFe:
                    return new List<EventosViewModel>();
                default:
                    return new List<EventosViewModel>();

            }

        }


        /// <summary>
        /// All pages in creation order; Count is both the total used for numbering and the
        /// first-page test (Count == 1).
        /// </summary>
        internal List<DanfePagina> Paginas { get; private set; }

        /// <summary>
        /// Replaced whenever Gerar, Gerar_EventosNF or Gerar_Desenhar_ChecaQuebra starts a new
        /// page.
        /// </summary>
        internal DanfePagina PaginaAtual { get; private set; }
        // Aplica o a numeração de página e total de paginas. EX: 1/5, 2/5...
        internal void PreencherNumeroFolhas()
        {
            // Must run after the last page is added so the total is final; the index is shifted by
            // one, giving 1/3, 2/3, 3/3 for three pages.
            var totalFolhas = Paginas.Count;

            for (int i = 0; i < Paginas.Count; i++)
            {
                Paginas[i].DesenhaNumeroPaginas(i + 1, totalFolhas);
            }
        }

        private void AdicionarMetadata()
        {
            // An unlisted document type leaves this label empty.
            var DocName = string.Empty;

            switch (ViewModel.Documento)
            {
                case Documento.NFe:
                    DocName = "DANFE (NFe)";
                    break;
                case Documento.NFCe:
                    DocName = "DANFCE (NFCe)";
                    break;
                case Documento.NFSe:
                    DocName = "DANFSE (NFSe)";
                    break;
                case Documento.Sat:
                    DocName = "DACFE (CFe - Sat)";
                    break;
                case Documento.CTe:
                    DocName = "DACTE (CTe)";
                    break;
                case Documento.MDFe:
                    DocName = "DAMDFe (MDFe)";
                    break;
            }

            var _Inf = ViewModel.DocAuxiliar.BaseDoc.PdfDocument.Information;
            // Custom keys in the PDF Information dictionary; the access key is read from the view
            // model through Utils.GetField_VM.
            _Inf[new PdfName("ChaveAcesso")] = Utils.GetField_VM<string>(ViewModel, "ChaveAcesso");
            _Inf[new PdfName("TipoDocumento")] = DocName;
            _Inf.CreationDate = DateTime.Now;
            _Inf.Creator = $"Evnobex - Evnobex+ {System.Reflection.Assembly.GetExecutingAssembly().GetName().Version} - www.vendor.example";
            _Inf.Title = $"Documento Auxiliar de Documento Fiscal)";
        }

        private void Gerar_EventosNF()
        {

            // Event pages are skipped entirely for 80mm orientations.
            if (!Utils.Orientacao80mm.Contains(ViewModel.Orientacao))
            {

                // Pages are added only when some event has TipoEvento 110110; other event types
                // alone produce no extra pages.
                if (GetEvento().Any(x => x.TipoEvento == 110110))
                {
                    var Eventos = ViewModel.DocAuxiliar.Bloco_Eventos(ViewModel);

                    // Each pass opens a page, draws the remainder blocks through Gerar_Desenhar,
                    // then fills what is left of the body with the events block; this repeats on
                    // fresh pages until the block reports CompletamenteDesenhada.
                    do
                    {
                        PaginaAtual = new DanfePagina(this);
                        Paginas.Add(PaginaAtual);
                        this.Gerar_Desenhar(isPrimeirapagina: Paginas.Count == 1, isRestanteImpressao: true);

                        Eventos.SetPosition(PaginaAtual.RetanguloCorpo.Location);
                        Eventos.SetSize(new SizeF(PaginaAtual.RetanguloCorpo.Size.Width, PaginaAtual.RetanguloCorpo.Size.Height));

                        Eventos.Draw(PaginaAtual.Gfx, Utils.OrientacaoA4.Contains(ViewModel.Orientacao), ViewModel.DocAuxiliar.BaseDoc.PdfDocument);
                        PaginaAtual.Gfx.Stroke();
                        PaginaAtual.Gfx.Flush();
                    } while (Eventos.CompletamenteDesenhada == false);
                }
            }
        }

        private void Gerar_Desenhar(bool isPrimeirapagina = false, bool isRestanteImpressao = false)
        {
            // The stub is drawn only on the first page of the main run, never on remainder or
            // event passes.
            if (isPrimeirapagina && ViewModel.QuantidadeCanhotos > 0 && isRestanteImpressao == false)
            {
                PaginaAtual.DesenharCanhoto();
            }

            var BlocosAIgnorar = new List<BlocoBase>();

            List<BlocoBase> blocos = null;

            // Selection by type-name substring: the 80mm first pass takes only identification
            // blocks, the 80mm remainder pass takes whatever is left, the A4 remainder pass takes
            // event, destinatário/remetente and additional-event-data blocks in that order, and
            // otherwise all non-event blocks are taken, dropping first-page-only ones after page
            // one.
            if (Utils.Orientacao80mm.Contains(ViewModel.Orientacao) && !isRestanteImpressao)
            {
                blocos = _Blocos.Where(x => x.GetType().Name.Contains("BlocoIdentificacao")).ToList();
            }
            else if (Utils.Orientacao80mm.Contains(ViewModel.Orientacao) && isRestanteImpressao)
            {
                blocos = _Blocos;
            }
            else if (Utils.OrientacaoA4.Contains(ViewModel.Orientacao) && isRestanteImpressao)
            {
                blocos = new List<BlocoBase>();
                blocos.AddRange(_Blocos.Where(x => x.GetType().Name.Contains("BlocoEventos")).ToList());
                blocos.AddRange(_Blocos.Where(x => x.GetType().Name.Contains("BlocoDestinatarioRemetente")).ToList());
                // BlocoDadosAdicionaisEventos does not contain the substring BlocoEventos, which
                // is why it is matched, and excluded below, separately.
                blocos.AddRange(_Blocos.Where(x => x.GetType().Name.Contains("BlocoDadosAdicionaisEventos")).ToList());
            }
            else
            {
                blocos = isPrimeirapagina
                    ? _Blocos.Where(x => !x.GetType().Name.Contains("BlocoEventos") && !x.GetType().Name.Contains("BlocoDadosAdicionaisEventos")).ToList()
                        : _Blocos.Where(x => !x.VisivelSomentePrimeiraPagina &&
                                    !x.GetType().Name.Contains("BlocoEventos") && !x.GetType().Name.Contains("BlocoDadosAdicionaisEventos")).ToList();
            }

            foreach (var bloco in blocos)
            {

                // Zero-height blocks are neither placed nor drawn, but still go through the
                // removal checks below.
                if (bloco.Height > 0)
                {
                    // Topo blocks take the top of the remaining drawable area and trim it off, so
                    // they stack downward; other blocks sit on its bottom edge and trim from
                    // below, e.g. Bottom 800 and a block 50 high puts the block at Y 750.
                    bloco.Width = PaginaAtual.RetanguloDesenhavel.Width;

                    if (bloco.Posicao == PosicaoBloco.Topo)
                    {
                        bloco.SetPosition(PaginaAtual.RetanguloDesenhavel.Location);
                        PaginaAtual.RetanguloDesenhavel = PaginaAtual.RetanguloDesenhavel.CutTop(bloco.Height);

                        // Only in Continuo_80mmEmA4 remainder passes is overflow checked; the
                        // block may be moved onto a new page before it is drawn.
                        if (isRestanteImpressao == true && ViewModel.Orientacao == Orientacao.Continuo_80mmEmA4)
                        {
                            //checa a quebra
                            Gerar_Desenhar_ChecaQuebra(bloco);
                        }
                    }
                    else
                    {
                        bloco.SetPosition(PaginaAtual.RetanguloDesenhavel.X, PaginaAtual.RetanguloDesenhavel.Bottom - bloco.Height);
                        PaginaAtual.RetanguloDesenhavel = PaginaAtual.RetanguloDesenhavel.CutBottom(bloco.Height);
                    }

                    // The flag tells the block whether the orientation belongs to the A4 set.
                    bloco.Draw(PaginaAtual.Gfx, Utils.OrientacaoA4.Contains(ViewModel.Orientacao), ViewModel.DocAuxiliar.BaseDoc.PdfDocument);

                    if (Utils.OrientacaoA4.Contains(ViewModel.Orientacao))
                    {
                        // The page-number area reported by the identification or events block is
                        // stored on the page for the later numbering pass.
                        if (bloco.RetanguloNumeroFolhas != null)
                        {
                            if (bloco.GetType().Name.Contains("BlocoIdentificacao") || bloco.GetType().Name.Contains("BlocoEventos"))
                            {
                                PaginaAtual.RetanguloNumeroFolhas = bloco.RetanguloNumeroFolhas.Value;
                            }
                        }
                    }
                }
                // In A4 with any events, the destinatário/remetente block stays in _Blocos even if
                // first-page-only, because the A4 remainder pass in Gerar_EventosNF selects it
                // again.
                if (bloco.GetType().Name.Contains("BlocoDestinatarioRemetente") && GetEvento().Any() && Utils.OrientacaoA4.Contains(ViewModel.Orientacao))
                {
                    Console.Write("Nada Faz");
                }
                else if (bloco.VisivelSomentePrimeiraPagina)
                {
                    // First-page-only blocks are removed after their one drawing.
                    BlocosAIgnorar.Add(bloco);
                }
                else
                {
                    if (Utils.Orientacao80mm.Contains(ViewModel.Orientacao))
                    {
                        // In 80mm every block is removed once drawn, so each is printed once; the
                        // identification block therefore appears only on the first page.
                        BlocosAIgnorar.Add(bloco);
                    }
                }
            }

            // Removal waits until after the loop because the 80mm remainder pass enumerates
            // _Blocos itself, and changing a List during enumeration throws.
            foreach (var bloco in BlocosAIgnorar)
            {
                _Blocos.Remove(bloco);
            }

            // The space the fixed blocks left becomes the body where Gerar and Gerar_EventosNF
            // place the products or events block.
            PaginaAtual.RetanguloCorpo = PaginaAtual.RetanguloDesenhavel;
            PaginaAtual.Gfx.Flush();
        }

        private void Gerar_Desenhar_ChecaQuebra(BlocoBase bloco)
        {
            // Compares the block's bottom edge with the full page height, not the drawable area;
            // on overflow the current page is flushed, a new page is appended and the block is
            // moved to the top of that page's drawable area. The new page gets no fixed blocks of
            // its own.
            if (bloco.Y + bloco.Height > PaginaAtual.Retangulo.Height)
            {
                PaginaAtual.Gfx.Flush();
                PaginaAtual = new DanfePagina(this);
                Paginas.Add(PaginaAtual);

                bloco.SetPosition(PaginaAtual.RetanguloDesenhavel.Location);
                PaginaAtual.RetanguloDesenhavel = PaginaAtual.RetanguloDesenhavel.CutTop(bloco.Height);
            }
        }

        #endregion

        #region Funções Auxiliares

        #region Logo

        // Carrega a imagem em um PDF.
        public org.pdfclown.documents.contents.entities.Image LoadImageFile(Image image)
        {
            // Re-encodes any image GDI+ can load as JPEG at quality 100, so pdfclown receives a
            // JPEG stream.
            var ep = new EncoderParameters(3);
            ep.Param[0] = new EncoderParameter(Encoder.Quality, 100L);
            ep.Param[1] = new EncoderParameter(Encoder.ScanMethod, (byte)EncoderValue.ScanMethodInterlaced);
            ep.Param[2] = new EncoderParameter(Encoder.RenderMethod, (byte)EncoderValue.RenderNonProgressive);

            var ms = new MemoryStream();
            ImageCodecInfo jpgEncoder = null;
            int indice;
            var aImageEncoders = ImageCodecInfo.GetImageEncoders();
            // The loop does not stop at the first match, so the last encoder with MIME type
            // image/jpeg is the one used.
            for (indice = 0; indice < aImageEncoders.Length; indice++)
            {
                if (aImageEncoders[indice].MimeType.Equals("image/jpeg"))
                {
                    jpgEncoder = aImageEncoders[indice];
                }
            }

            image.Save(ms, jpgEncoder, ep);
            // Rewind so Image.Get reads from the start rather than from where Save left the
            // position.
            ms.Position = 0;

            return org.pdfclown.documents.contents.entities.Image.Get(ms);
        }

        // Adiciona uma imagem como Logo
        public void AdicionarLogoImagem(System.IO.Stream stream)
        {
            if (stream == null) throw new ArgumentNullException("stream");

            // Image.FromStream accepts any format GDI+ decodes; the null check only covers the
            // JPEG conversion result.
            var imagem = LoadImageFile(Image.FromStream(stream));

            if (imagem == null) throw new InvalidOperationException("O logotipo não pode ser carregado, certifique-se que a imagem esteja no formato JPEG não progressivo.");

            // Converted into an XObject of the target PDF document before it is stored on the view
            // model.
            ViewModel.LogoMarca = imagem.ToXObject(ViewModel.DocAuxiliar.BaseDoc.PdfDocument);
        }

        // Adiciona uma página PDF PDF como Logo.
        public void AdicionarLogoPdf(System.IO.Stream stream)
        {
            if (stream == null) throw new ArgumentNullException("stream");

            // Only the first page of the source PDF is used; the source file is disposed when the
            // using block ends, after that page has been converted into the target document.
            using (var pdf_logo = new org.pdfclown.files.File(new Stream(stream)))
            {
                var xobj = pdf_logo.Document.Pages[0].ToXObject(ViewModel.DocAuxiliar.BaseDoc.PdfDocument);

                ViewModel.LogoMarca = xobj;
            }
        }

        // Adiciona uma imagem como Logo
        public void AdicionarLogoImagem(string path)
        {
            // Null, empty or whitespace paths throw; the file is opened read-only and closed once
            // the stream overload returns.
            if (string.IsNullOrWhiteSpace(path)) throw new ArgumentException("path");
            using (var arquivo = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            {
                this.AdicionarLogoImagem(arquivo);
            }
        }

        // Adiciona uma página PDF PDF como Logo.
        public void AdicionarLogoPdf(string path)
        {
            if (string.IsNullOrWhiteSpace(path)) throw new ArgumentException("path");
            using (var arquivo = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            {
                this.AdicionarLogoPdf(arquivo);
            }
        }

        #endregion

        #endregion

        #region Gerar PDF
        /// <summary>
        /// Set only at the end of Gerar; generation consumes _Blocos and appends pages, so a second
        /// run is refused.
        /// </summary>
        private bool _FoiGerado;

        public void Gerar()
        {
            if (_FoiGerado) throw new InvalidOperationException("O Danfe já foi gerado.");

            // The products block spans pages: each loop pass draws what fits in the body of a new
            // page.
            var Produtos = ViewModel.DocAuxiliar.Bloco_Produtos(ViewModel);
            // True only for Continuo_80mmEmA4.
            Produtos.Tabela.Is80mmA4 = ViewModel.Orientacao == Orientacao.Continuo_80mmEmA4;

            var satCancelado = false;

            do
            {
                PaginaAtual = new DanfePagina(this);
                Paginas.Add(PaginaAtual);

                this.Gerar_Desenhar(isPrimeirapagina: Paginas.Count == 1);

                // A cancelled Sat document stops after the first page's fixed blocks, so no
                // products are drawn and the table position below is skipped.
                if (ViewModel.Documento == Documento.Sat && ViewModel.IsCancelada)
                {
                    satCancelado = true;
                    break;
                }

                // Watermark when TipoAmbiente is 2 or the document is denied, cancelled or closed;
                // it is drawn on each product page before the table.
                if (ViewModel.TipoAmbiente == 2 || ViewModel.IsDenegada || ViewModel.IsCancelada || ViewModel.IsEncerrado)
                {
                    PaginaAtual.DesenharMarcaDagua();
                }





                Produtos.SetPosition(PaginaAtual.RetanguloCorpo.Location);
                Produtos.SetSize(new SizeF(PaginaAtual.RetanguloCorpo.Size.Width, PaginaAtual.RetanguloCorpo.Size.Height));

                Produtos.Draw(PaginaAtual.Gfx, Utils.OrientacaoA4.Contains(ViewModel.Orientacao), ViewModel.DocAuxiliar.BaseDoc.PdfDocument);
                PaginaAtual.Gfx.Stroke();
                PaginaAtual.Gfx.Flush();
            }
            while (Produtos.CompletamenteDesenhada == false);


            if (!satCancelado)
            {
                // Restarts the drawable area at zero height at the table's _DY, so Topo blocks
                // drawn afterwards start there instead of at the page top.
                PaginaAtual.RetanguloDesenhavel = new RectangleF(new PointF(PaginaAtual.RetanguloCorpo.Location.X, Produtos.Tabela._DY), new SizeF(PaginaAtual.RetanguloDesenhavel.Width, 0));
            }

            if (Utils.Orientacao80mm.Contains(ViewModel.Orientacao))
            {
                // In 80mm the blocks still in _Blocos, all but identification, are drawn after the
                // products on the current last page.
                this.Gerar_Desenhar(isPrimeirapagina: Paginas.Count == 1, isRestanteImpressao: true);
            }
            this.Gerar_EventosNF();
            PaginaAtual.Gfx.Flush();

            // Numbering runs last, after event pages have been appended.
            this.PreencherNumeroFolhas();
            _FoiGerado = true;
        }


        #endregion

        #region Salvar
        // Salva o arquivo no disco.
        public void Salvar(string path)
        {
            if (string.IsNullOrWhiteSpace(path)) throw new ArgumentException("path");

            // Saves the whole pdfclown file behind the view model in Standard mode; nothing here
            // checks that Gerar has run.
            ViewModel.DocAuxiliar.BaseDoc.File.Save(path, SerializationModeEnum.Standard);
        }

        // Salva o arquivo em uma stream.
        public void Salvar(System.IO.Stream stream)
        {
            if (stream == null) throw new ArgumentNullException("stream");

            // The System.IO stream is wrapped in pdfclown's Stream type for saving.
            ViewModel.DocAuxiliar.BaseDoc.File.Save(new Stream(stream), SerializationModeEnum.Standard);
        }
        #endregion




        #region IDisposable Support
        private bool disposedValue = false; // Para detectar chamadas redundantes

        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls become no-ops once disposedValue is set.
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Only the explicit path releases the PDF file held by the view model's
                    // BaseDoc.
                    ViewModel.DocAuxiliar.BaseDoc.File.Dispose();
                }

                disposedValue = true;
            }
        }


        // Código adicionado para implementar corretamente o padrão descartável.
        public void Dispose()
        {
            // Não altere este código. Coloque o código de limpeza em Dispose(bool disposing) acima.
            Dispose(true);
        }
        #endregion

    }

   

   
     
}
