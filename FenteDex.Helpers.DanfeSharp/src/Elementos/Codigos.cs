using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using org.pdfclown.documents;
using org.pdfclown.documents.contents.xObjects;
using FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Graphics;
using QRCoder;

namespace FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Elementos
{
    /// <summary>
    /// Código de barras Code 128, conjunto C (pares de dígitos), centralizado e com a largura dada
    /// em mm.
    /// </summary>
    public class Barcode128C : ElementoBase
    {
        // Larguras de barra/espaço dos símbolos 0 a 105 (6 por símbolo) e da parada (7).
        private const string Padroes =
            "212222222122222221121223121322131222122213122312132212221213221312231212112232122132122231113222123122123221223211221132221231213212223112312131311222321122321221312212322112322211212123212321232121111323131123131321112313132113132311211313231113231311112133112331132131113123113321133121313121211331231131213113213311213131311123311321331121312113312311332111314111221411431111111224111422121124121421141122141221112214112412122114122411142112142211241211221114413111241112134111111242121142121241114212124112124211411212421112421211212141214121412121111143111341131141114113114311411113411311113141114131311141411131211412211214211232" +
            "2331112";

        public string Codigo { get; private set; }
        public float Largura { get; private set; }

        public Barcode128C(string codigo, Estilo estilo, float largura) : base(estilo)
        {
            Codigo = codigo ?? string.Empty;
            Largura = largura;
        }

        /// <summary>Os valores dos símbolos: início C, pares de dígitos, verificador e parada.</summary>
        private List<int> Simbolos()
        {
            // An odd-length code gets a leading '0' so every pair is complete, e.g. "123" becomes
            // "0123", giving pairs 01 and 23. Codigo must hold digits only, or int.Parse throws.
            var digitos = Codigo.Length % 2 == 0 ? Codigo : "0" + Codigo;
            var simbolos = new List<int> { 105 };
            var soma = 105;
            for (int i = 0; i < digitos.Length; i += 2)
            {
                var valor = int.Parse(digitos.Substring(i, 2));
                simbolos.Add(valor);
                // Each pair is weighted by its 1-based position. For "0123": 105 + 1×1 + 23×2 =
                // 152.
                soma += valor * (i / 2 + 1);
            }
            // Check symbol is the weighted sum modulo 103, e.g. 152 % 103 = 49.
            simbolos.Add(soma % 103);
            simbolos.Add(106);
            return simbolos;
        }

        public override void Draw(Gfx gfx, bool PossuiContorno, Document danfe)
        {
            base.Draw(gfx, PossuiContorno, danfe);
            // An empty code draws only the base element, with no bars.
            if (Codigo.Length == 0) return;

            var simbolos = Simbolos();
            // Each symbol is 11 modules and the stop has 2 more, hence 11×n + 2. A 44-digit key
            // gives 25 symbols and 277 modules, so at 69 mm each module is about 0.249 mm.
            var modulo = Math.Min(Largura, Width - 2 * Estilo.PaddingHorizontal) / (11 * simbolos.Count + 2);
            // The bars are centred horizontally in the element, whatever width was used.
            var x = X + (Width - modulo * (11 * simbolos.Count + 2)) / 2;
            var r = BoundingBox.InflatedRetangle(Estilo.PaddingSuperior, Estilo.PaddingInferior, 0);

            foreach (var simbolo in simbolos)
            {
                // The stop symbol reads 7 widths instead of 6, starting at 106×6, which are the
                // last 7 characters of the table.
                var padrao = Padroes.Substring(simbolo * 6, simbolo == 106 ? 7 : 6);
                for (int i = 0; i < padrao.Length; i++)
                {
                    var w = (padrao[i] - '0') * modulo;
                    // Even positions are bars and odd positions are spaces. Spaces only advance x.
                    if (i % 2 == 0) gfx.DrawRectangle(new RectangleF(x, r.Y, w, r.Height));
                    x += w;
                }
            }
            // All bars go into a single path that is filled once, after the loop.
            gfx.Fill();
        }
    }

    /// <summary>
    /// Imagem do QR Code de um texto, pronta para desenhar no documento (Logo).
    /// </summary>
    public class QrCode
    {
        public XObject Logo { get; private set; }

        public QrCode(string code, Document danfe, Estilo estilo, bool margem)
        {
            // Error-correction level M is fixed for every QR generated here.
            using (var gerador = new QRCodeGenerator())
            using (var dados = gerador.CreateQrCode(code, QRCodeGenerator.ECCLevel.M))
            {
                // 10 pixels per module, opaque black on opaque white. margem decides whether the
                // quiet-zone border is included.
                var png = new PngByteQRCode(dados).GetGraphic(10, new byte[] { 0, 0, 0, 255 }, new byte[] { 255, 255, 255, 255 }, margem);
                // Logo is null if the PNG cannot be loaded as an image. Gfx.ShowXObject then draws
                // nothing.
                Logo = org.pdfclown.documents.contents.entities.Image.Get(new MemoryStream(png))?.ToXObject(danfe);
            }
        }
    }
}
