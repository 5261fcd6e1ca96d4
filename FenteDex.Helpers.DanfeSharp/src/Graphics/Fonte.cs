using System;
using org.pdfclown.documents.contents.fonts;

namespace FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Graphics
{
    public enum AlinhamentoHorizontal
    {
        Esquerda,
        Centro,
        Direita
    }

    public enum AlinhamentoVertical
    {
        Topo,
        Centro,
        Base
    }

    /// <summary>
    /// Uma fonte num tamanho (pontos); as medidas que devolve são em milímetros.
    /// </summary>
    public class Fonte
    {
        public Font FonteInterna { get; private set; }

        /// <summary>
        /// Tamanho is in points. It can be changed after construction, and the measurements follow
        /// it.
        /// </summary>
        public float Tamanho { get; set; }

        /// <summary>
        /// A null font is rejected here, so the measurements below never run on a null font.
        /// </summary>
        public Fonte(Font font, float tamanho)
        {
            FonteInterna = font ?? throw new ArgumentNullException(nameof(font));
            Tamanho = tamanho;
        }

        /// <summary>Altura de uma linha, em mm.</summary>
        public float AlturaLinha => (float)FonteInterna.GetLineHeight(Tamanho) / Gfx.PontosPorMm;

        /// <summary>Largura do texto, em mm.</summary>
        public float MedirLarguraTexto(string texto) => (float)FonteInterna.GetWidth(texto, Tamanho) / Gfx.PontosPorMm;
    }
}

namespace FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Graphics
{
    public static class FonteExtensions
    {
        /// <summary>Quebra o texto em '\n' e, entre palavras, onde passa da largura (mm).</summary>
        public static System.Collections.Generic.List<string> QuebrarLinhas(this Fonte fonte, string texto, float largura)
        {
            var linhas = new System.Collections.Generic.List<string>();
            if (string.IsNullOrEmpty(texto)) return linhas;

            // '\r' is removed, so CRLF text splits the same way as LF text.
            foreach (var paragrafo in texto.Replace("\r", string.Empty).Split('\n'))
            {
                var linha = string.Empty;
                foreach (var palavra in paragrafo.Split(' '))
                {
                    var tentativa = linha.Length == 0 ? palavra : linha + " " + palavra;
                    // A single word wider than the limit is not broken; it stays alone on its
                    // line.
                    if (linha.Length > 0 && fonte.MedirLarguraTexto(tentativa) > largura)
                    {
                        linhas.Add(linha);
                        linha = palavra;
                    }
                    else
                    {
                        linha = tentativa;
                    }
                }
                // Every paragraph adds at least one line, so an empty paragraph keeps a blank
                // line.
                linhas.Add(linha);
            }
            return linhas;
        }
    }
}
