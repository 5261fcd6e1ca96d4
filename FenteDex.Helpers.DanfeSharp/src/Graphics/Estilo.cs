using org.pdfclown.documents.contents.fonts;

namespace FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Graphics
{
    /// <summary>
    /// Fontes e espaçamentos (mm) de um documento auxiliar.
    /// </summary>
    public class Estilo
    {
        /// <summary>
        /// Paddings are in millimetres, 0.75 mm by default.
        /// </summary>
        public float PaddingSuperior { get; set; } = 0.75f;
        public float PaddingInferior { get; set; } = 0.75f;
        public float PaddingHorizontal { get; set; } = 0.75f;

        public Font FonteRegular { get; private set; }
        public Font FonteNegrito { get; private set; }

        public Fonte FonteCampoCabecalho { get; private set; }
        public Fonte FonteCampoConteudo { get; private set; }
        public Fonte FonteCampoConteudoNegrito { get; private set; }
        public Fonte FonteBlocoCabecalho { get; private set; }
        public Fonte FonteNumeroFolhas { get; private set; }

        /// <summary>
        /// Only the field header and content sizes can be chosen. The block header is always 7 pt
        /// and the sheet number always 10 pt.
        /// </summary>
        public Estilo(Font fonteRegular, Font fonteNegrito, float tamanhoFonteCampoCabecalho = 6, float tamanhoFonteConteudo = 10)
        {
            FonteRegular = fonteRegular;
            FonteNegrito = fonteNegrito;
            FonteCampoCabecalho = CriarFonteRegular(tamanhoFonteCampoCabecalho);
            FonteCampoConteudo = CriarFonteRegular(tamanhoFonteConteudo);
            FonteCampoConteudoNegrito = CriarFonteNegrito(tamanhoFonteConteudo);
            FonteBlocoCabecalho = CriarFonteNegrito(7);
            FonteNumeroFolhas = CriarFonteNegrito(10);
        }

        /// <summary>
        /// Each call returns a new Fonte, so changing its Tamanho does not affect other fonts from
        /// the same Estilo.
        /// </summary>
        public Fonte CriarFonteRegular(float emSize) => new Fonte(FonteRegular, emSize);

        public Fonte CriarFonteNegrito(float emSize) => new Fonte(FonteNegrito, emSize);
    }
}
