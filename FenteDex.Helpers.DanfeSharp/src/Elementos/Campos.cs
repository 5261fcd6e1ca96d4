using System.Drawing;
using org.pdfclown.documents;
using FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Graphics;

namespace FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Elementos
{
    /// <summary>
    /// Campo com cabeçalho pequeno no topo e conteúdo abaixo; sem cabeçalho, o conteúdo fica
    /// centralizado na altura.
    /// </summary>
    public class Campo : ElementoBase
    {
        /// <summary>
        /// Height in millimetres, used by every field type in this file unless changed afterwards.
        /// </summary>
        public const float AlturaPadrao = 6.75f;

        public string Cabecalho { get; set; }
        public string Conteudo { get; set; }
        public AlinhamentoHorizontal AlinhamentoHorizontalConteudo { get; set; }
        public bool IsConteudoNegrito { get; set; } = true;

        public Campo(string cabecalho, string conteudo, Estilo estilo, AlinhamentoHorizontal alinhamentoHorizontalConteudo = AlinhamentoHorizontal.Esquerda) : base(estilo)
        {
            Cabecalho = cabecalho;
            Conteudo = conteudo;
            AlinhamentoHorizontalConteudo = alinhamentoHorizontalConteudo;
            Height = AlturaPadrao;
        }

        protected Fonte FonteConteudo => IsConteudoNegrito ? Estilo.FonteCampoConteudoNegrito : Estilo.FonteCampoConteudo;

        /// <summary>Desenha o cabeçalho e devolve a área que sobra para o conteúdo.</summary>
        protected RectangleF DesenharCabecalho(Gfx gfx)
        {
            var rp = BoundingBox.InflatedRetangle(Estilo.PaddingSuperior, Estilo.PaddingInferior, Estilo.PaddingHorizontal);
            // With no header, the whole padded area is left for the content.
            if (string.IsNullOrWhiteSpace(Cabecalho)) return rp;

            // Headers are always printed in upper case.
            gfx.DrawString(Cabecalho.ToUpper(), rp, Estilo.FonteCampoCabecalho, AlinhamentoHorizontal.Esquerda, AlinhamentoVertical.Topo);
            // The content area starts one header line height below the padded top.
            return rp.CutTop(Estilo.FonteCampoCabecalho.AlturaLinha);
        }

        public override void Draw(Gfx gfx, bool PossuiContorno, Document danfe)
        {
            base.Draw(gfx, PossuiContorno, danfe);
            var rp = DesenharCabecalho(gfx);
            // Under a header the content sits on the bottom of the area; without a header it is
            // centred vertically.
            gfx.DrawString(Conteudo, rp, FonteConteudo, AlinhamentoHorizontalConteudo,
                string.IsNullOrWhiteSpace(Cabecalho) ? AlinhamentoVertical.Centro : AlinhamentoVertical.Base);
        }
    }

    /// <summary>
    /// Campo cujo conteúdo ocupa várias linhas, quebradas em '\n' e na largura.
    /// </summary>
    public class CampoMultilinha : Campo
    {
        public CampoMultilinha(string cabecalho, string conteudo, Estilo estilo, AlinhamentoHorizontal alinhamentoHorizontalConteudo = AlinhamentoHorizontal.Esquerda)
            : base(cabecalho, conteudo, estilo, alinhamentoHorizontalConteudo)
        {
            // Multiline content uses the regular font; single-line fields default to bold.
            IsConteudoNegrito = false;
        }

        public override void Draw(Gfx gfx, bool PossuiContorno, Document danfe)
        {
            // This strokes the border directly instead of calling base.Draw, so it does not skip
            // elements with zero size.
            if (PossuiContorno) gfx.StrokeRectangle(BoundingBox, 0.25f);
            var rp = DesenharCabecalho(gfx);
            var fonte = FonteConteudo;
            foreach (var linha in fonte.QuebrarLinhas(Conteudo, rp.Width))
            {
                // Lines that no longer fit inside the field's height are dropped without any
                // marker.
                if (rp.Height <= 0) break;
                gfx.DrawString(linha, rp, fonte, AlinhamentoHorizontalConteudo, AlinhamentoVertical.Topo);
                // Each line pushes the remaining area down by one line height.
                rp = rp.CutTop(fonte.AlturaLinha);
            }
        }
    }

    /// <summary>
    /// Rótulo e valor na mesma linha, cada um com o seu alinhamento; o rótulo usa a largura que o
    /// valor deixa livre.
    /// </summary>
    public class CampoAlinhado : ElementoBase
    {
        public string Cabecalho { get; set; }
        public string Conteudo { get; set; }
        public AlinhamentoHorizontal AlinhamentoCabecalho { get; set; }
        public AlinhamentoHorizontal AlinhamentoConteudo { get; set; }
        public bool IsNegrito { get; set; }

        public CampoAlinhado(string cabecalho, string conteudo, Estilo estilo, AlinhamentoHorizontal alinhamentoCabecalho, AlinhamentoHorizontal alinhamentoConteudo) : base(estilo)
        {
            Cabecalho = cabecalho;
            Conteudo = conteudo;
            AlinhamentoCabecalho = alinhamentoCabecalho;
            AlinhamentoConteudo = alinhamentoConteudo;
            Height = Campo.AlturaPadrao;
        }

        public override void Draw(Gfx gfx, bool PossuiContorno, Document danfe)
        {
            base.Draw(gfx, PossuiContorno, danfe);
            var fonte = IsNegrito ? Estilo.FonteCampoConteudoNegrito : Estilo.FonteCampoConteudo;
            var rp = BoundingBox.InflatedRetangle(0, 0, Estilo.PaddingHorizontal);
            // The value is drawn first across the full padded width. The label then gets only the
            // space the value leaves free.
            gfx.DrawString(Conteudo, rp, fonte, AlinhamentoConteudo, AlinhamentoVertical.Centro);

            // The space reserved for the value is its text width plus one padding. For example, a
            // 20 mm value with 1 mm padding reserves 21 mm. An empty value leaves the full width
            // to the label.
            var larguraConteudo = string.IsNullOrEmpty(Conteudo) ? 0 : fonte.MedirLarguraTexto(Conteudo) + Estilo.PaddingHorizontal;
            // A left-aligned value pushes the label area to the right of it. Any other alignment
            // ends the label area before the value.
            var rc = AlinhamentoConteudo == AlinhamentoHorizontal.Esquerda
                ? rp.CutLeft(larguraConteudo)
                : new RectangleF(rp.X, rp.Y, rp.Width - larguraConteudo, rp.Height);
            gfx.DrawString(Cabecalho, rc, fonte, AlinhamentoCabecalho, AlinhamentoVertical.Centro);
        }
    }

    /// <summary>
    /// "Rótulo: valor" numa linha, sem borda.
    /// </summary>
    public class CampoAlinhadoSemBorda : ElementoBase
    {
        public string Cabecalho { get; set; }
        public string Conteudo { get; set; }
        public AlinhamentoHorizontal AlinhamentoHorizontal { get; set; }

        public CampoAlinhadoSemBorda(string cabecalho, string conteudo, Estilo estilo, AlinhamentoHorizontal alinhamentoHorizontal) : base(estilo)
        {
            Cabecalho = cabecalho;
            Conteudo = conteudo;
            AlinhamentoHorizontal = alinhamentoHorizontal;
            Height = Campo.AlturaPadrao;
        }

        public override void Draw(Gfx gfx, bool PossuiContorno, Document danfe)
        {
            // With an empty header only the content is shown, without a colon.
            var texto = string.IsNullOrEmpty(Cabecalho) ? Conteudo : $"{Cabecalho}: {Conteudo}";
            // PossuiContorno is ignored, so this field never draws a border.
            gfx.DrawString(texto, BoundingBox.InflatedRetangle(0, 0, Estilo.PaddingHorizontal), Estilo.FonteCampoConteudo, AlinhamentoHorizontal, AlinhamentoVertical.Centro);
        }
    }

    /// <summary>
    /// Texto corrido, quebrado na largura, numa fonte regular de TamanhoFonte pontos.
    /// </summary>
    public class TextoSimples : ElementoBase
    {
        public string Texto { get; set; }
        public AlinhamentoHorizontal AlinhamentoHorizontal { get; set; }
        public AlinhamentoVertical AlinhamentoVertical { get; set; }
        public float TamanhoFonte { get; set; } = 10;

        public TextoSimples(Estilo estilo, string texto) : base(estilo)
        {
            Texto = texto;
        }

        public override void Draw(Gfx gfx, bool PossuiContorno, Document danfe)
        {
            base.Draw(gfx, PossuiContorno, danfe);
            var rp = BoundingBox.InflatedRetangle(Estilo.PaddingSuperior, Estilo.PaddingInferior, Estilo.PaddingHorizontal);
            // The lines are collected first so the whole block can be aligned as one unit within
            // the padded area.
            var ts = new TextStack(rp) { AlinhamentoHorizontal = AlinhamentoHorizontal, AlinhamentoVertical = AlinhamentoVertical };
            // A new font is made on every draw, so changes to TamanhoFonte take effect at the next
            // draw.
            var fonte = Estilo.CriarFonteRegular(TamanhoFonte);
            foreach (var linha in fonte.QuebrarLinhas(Texto, rp.Width))
            {
                ts.AddLine(linha, fonte);
            }
            ts.Draw(gfx, PossuiContorno, danfe);
        }
    }

    /// <summary>
    /// Espaço vazio que ocupa o seu lugar numa linha.
    /// </summary>
    public class ElementoVazio : ElementoBase
    {
        /// <summary>
        /// Estilo is null here; the inherited Draw only strokes a border and never reads it.
        /// </summary>
        public ElementoVazio() : base(null)
        {
        }
    }

    /// <summary>
    /// Linha tracejada horizontal no meio de uma faixa de altura 2 × margem.
    /// </summary>
    public class LinhaTracejada : DrawableBase
    {
        public float Margem { get; private set; }

        public LinhaTracejada(float margem)
        {
            Margem = margem;
            // The line is drawn at Y + Margem, which centres it vertically inside this height.
            Height = 2 * margem;
        }

        public override void Draw(Gfx gfx, bool PossuiContorno, Document danfe)
        {
            // The dash pattern is 3 on and 2 off. It is cleared after stroking so later lines are
            // not dashed.
            gfx.SetLineDash(new[] { 3f, 2f });
            gfx.SetLineWidth(0.25f);
            gfx.DrawLine(X, Y + Margem, X + Width, Y + Margem);
            gfx.Stroke();
            gfx.SetLineDash(null);
        }
    }
}
