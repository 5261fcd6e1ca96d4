using System.Drawing;
using org.pdfclown.documents;
using org.pdfclown.documents.contents.colorSpaces;
using org.pdfclown.documents.contents.composition;
using FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Graphics;

namespace FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar
{
    /// <summary>
    /// Uma página do documento auxiliar (medidas em mm): A4 em retrato ou paisagem, ou bobina de
    /// 80 mm.
    /// </summary>
    internal class DanfePagina
    {
        public const float Margem = 5;
        public const float Margem80mm = 2;
        public const float Largura80mm = 80;

        public Danfe Danfe { get; private set; }
        public Page PdfPage { get; private set; }
        public Gfx Gfx { get; private set; }
        public RectangleF Retangulo { get; private set; }
        public RectangleF RetanguloDesenhavel { get; set; }
        public RectangleF RetanguloCorpo { get; set; }
        public RectangleF RetanguloNumeroFolhas { get; set; }

        public DanfePagina(Danfe danfe)
        {
            Danfe = danfe;
            var vm = danfe.ViewModel;

            SizeF tamanho;
            switch (vm.Orientacao)
            {
                case Orientacao.Paisagem:
                    tamanho = new SizeF(297, 210);
                    break;
                case Orientacao.Continuo_80mm:
                    // A bobina tem a altura estimada do cupom.
                    tamanho = new SizeF(Largura80mm, vm.Documento == Documento.NFCe ? vm.Vm_NFCe.CalculaSpace80mm(vm.Orientacao, vm.Sistema)
                        : vm.Documento == Documento.Sat ? vm.Vm_Sat.CalculaSpace80mmSat() : 297);
                    break;
                default:
                    tamanho = new SizeF(210, 297);
                    break;
            }

            Retangulo = new RectangleF(PointF.Empty, tamanho);
            var documento = vm.DocAuxiliar.BaseDoc.PdfDocument;
            // The PDF page is sized in points while everything else here works in millimetres;
            // this is the only place the page size is converted.
            PdfPage = new Page(documento, new SizeF(tamanho.Width * Gfx.PontosPorMm, tamanho.Height * Gfx.PontosPorMm));
            documento.Pages.Add(PdfPage);
            // The page is added to the document before its composer is created, so all drawing
            // through Gfx lands on this page.
            Gfx = new Gfx(new PrimitiveComposer(PdfPage));

            // Roll paper uses the 2 mm margin and A4 uses 5 mm on every side. For example, a roll
            // gives 80 − 2 × 2 = 76 mm of width, and A4 portrait gives 200 × 287 mm.
            RetanguloDesenhavel = Utils.Orientacao80mm.Contains(vm.Orientacao)
                ? new RectangleF(Margem80mm, Margem80mm, Largura80mm - 2 * Margem80mm, tamanho.Height - 2 * Margem80mm)
                : Retangulo.InflatedRetangle(Margem);
            // RectangleF is a struct, so this is a copy. Drawing the stubs later shrinks
            // RetanguloDesenhavel but leaves the body rectangle as it is here.
            RetanguloCorpo = RetanguloDesenhavel;
        }

        public void DesenharCanhoto()
        {
            var vm = Danfe.ViewModel;
            for (int i = 0; i < vm.QuantidadeCanhotos; i++)
            {
                var canhoto = vm.DocAuxiliar.Bloco_Canhoto(vm);
                // A null or zero-height stub stops all remaining stubs, not just this one.
                if (canhoto == null || canhoto.Height <= 0) return;

                canhoto.Width = RetanguloDesenhavel.Width;
                canhoto.SetPosition(RetanguloDesenhavel.Location);
                // Stub borders are drawn only in the A4 orientations.
                canhoto.Draw(Gfx, Utils.OrientacaoA4.Contains(vm.Orientacao), vm.DocAuxiliar.BaseDoc.PdfDocument);
                // Each stub moves the top of the drawable area down by its own height, so the next
                // stub sits directly below it.
                RetanguloDesenhavel = RetanguloDesenhavel.CutTop(canhoto.Height);
            }
        }

        /// <summary>Texto claro no meio do corpo: homologação, cancelada, denegada ou encerrado.</summary>
        public void DesenharMarcaDagua()
        {
            var vm = Danfe.ViewModel;
            // Cancelled takes precedence over denied, and denied over closed. If none of these
            // applies, "SEM VALOR FISCAL" is drawn on every call.
            var texto = vm.IsCancelada ? "CANCELADA" : vm.IsDenegada ? "DENEGADA" : vm.IsEncerrado ? "ENCERRADO" : "SEM VALOR FISCAL";
            var fonte = vm.DocAuxiliar.BaseDoc.EstiloPadrao.CriarFonteNegrito(Utils.Orientacao80mm.Contains(vm.Orientacao) ? 20 : 50);

            Gfx.SetFillColor(new DeviceRGBColor(0.85, 0.85, 0.85));
            Gfx.DrawString(texto, RetanguloCorpo, fonte, AlinhamentoHorizontal.Centro, AlinhamentoVertical.Centro);
            // In environment 2 with another status, the second line goes under the first. Cutting
            // 2 line heights from the top moves the centre down by one line height.
            if (vm.TipoAmbiente == 2 && texto != "SEM VALOR FISCAL")
            {
                Gfx.DrawString("SEM VALOR FISCAL", RetanguloCorpo.CutTop(2 * fonte.AlturaLinha), fonte, AlinhamentoHorizontal.Centro, AlinhamentoVertical.Centro);
            }
            // Black is restored so text drawn after this is not grey.
            Gfx.SetFillColor(DeviceRGBColor.Black);
        }

        public void DesenhaNumeroPaginas(int n, int total)
        {
            // An unassigned RectangleF has width 0, so pages without a numbering area draw
            // nothing.
            if (RetanguloNumeroFolhas.Width <= 0) return;
            Gfx.DrawString($"Folha {n}/{total}", RetanguloNumeroFolhas, Danfe.ViewModel.DocAuxiliar.BaseDoc.EstiloPadrao.FonteNumeroFolhas,
                AlinhamentoHorizontal.Centro, AlinhamentoVertical.Centro);
        }
    }
}
