using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using org.pdfclown.documents;
using FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Graphics;

namespace FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Elementos
{
    /// <summary>
    /// Linhas de texto empilhadas, alinhadas dentro do seu retângulo. Sem altura dada, a altura é a
    /// das linhas.
    /// </summary>
    public class TextStack : ElementoBase
    {
        private readonly List<Tuple<string, Fonte>> _Linhas = new List<Tuple<string, Fonte>>();
        private float? _Height;

        public AlinhamentoHorizontal AlinhamentoHorizontal { get; set; }
        public AlinhamentoVertical AlinhamentoVertical { get; set; }
        public float LineHeightScale { get; set; } = 1;

        public TextStack() : base(null)
        {
        }

        public TextStack(RectangleF boundingBox) : base(null)
        {
            SetPosition(boundingBox.Location);
            SetSize(boundingBox.Size);
        }

        public TextStack AddLine(string text, Fonte fonte)
        {
            _Linhas.Add(Tuple.Create(text, fonte));
            return this;
        }

        /// <summary>
        /// Text height is the sum of each line's height times LineHeightScale.
        /// </summary>
        public float AlturaTexto => _Linhas.Sum(l => l.Item2.AlturaLinha * LineHeightScale);

        public override float Height
        {
            // Once Height is set it stays fixed; until then it follows the text height.
            get => _Height ?? AlturaTexto;
            set => _Height = value;
        }

        public override void Draw(Gfx gfx, bool PossuiContorno, Document danfe)
        {
            // Any alignment other than Topo or Centro puts the text at the bottom. Text taller
            // than Height starts above Y when centred or bottom-aligned.
            var y = AlinhamentoVertical == AlinhamentoVertical.Topo ? Y
                : AlinhamentoVertical == AlinhamentoVertical.Centro ? Y + (Height - AlturaTexto) / 2
                : Y + Height - AlturaTexto;

            foreach (var linha in _Linhas)
            {
                var altura = linha.Item2.AlturaLinha * LineHeightScale;
                // Each line is centred vertically within its own slot, whatever the stack's
                // vertical alignment.
                gfx.DrawString(linha.Item1, new RectangleF(X, y, Width, altura), linha.Item2, AlinhamentoHorizontal, AlinhamentoVertical.Centro);
                y += altura;
            }
        }
    }

    /// <summary>
    /// Elementos um abaixo do outro, todos com a largura da pilha.
    /// </summary>
    public class VerticalStack : DrawableBase
    {
        public List<DrawableBase> Elementos { get; } = new List<DrawableBase>();

        public void Add(params DrawableBase[] elementos)
        {
            Elementos.AddRange(elementos);
        }

        public override float Height
        {
            get => Elementos.Sum(e => e.Height);
            // Setting Height has no effect, since the height is always the sum of the elements.
            set { }
        }

        public override void Draw(Gfx gfx, bool PossuiContorno, Document danfe)
        {
            var y = Y;
            foreach (var e in Elementos)
            {
                e.SetPosition(X, y);
                // The width is set before Height is read, so an element whose height depends on
                // its width is measured at the final width.
                e.Width = Width;
                y += e.Height;
                e.Draw(gfx, PossuiContorno, danfe);
            }
        }
    }

    /// <summary>
    /// Elementos lado a lado. As larguras são porcentagens da linha; as iguais a zero dividem o que
    /// sobra.
    /// </summary>
    public class FlexibleLine : DrawableBase
    {
        public List<DrawableBase> Elementos { get; } = new List<DrawableBase>();
        public float[] Larguras { get; private set; }

        public FlexibleLine()
        {
        }

        public FlexibleLine(float width, float height)
        {
            Width = width;
            Height = height;
        }

        public FlexibleLine ComElemento(DrawableBase elemento)
        {
            Elementos.Add(elemento);
            return this;
        }

        public FlexibleLine ComLarguras(params float[] larguras)
        {
            Larguras = larguras;
            return this;
        }

        public FlexibleLine ComLargurasIguais()
        {
            // All widths are zero, so every element shares the line equally, including elements
            // added after this call.
            Larguras = new float[Elementos.Count];
            return this;
        }

        /// <summary>Dá a cada elemento a sua posição, largura e (salvo altura fixa) a altura da linha.</summary>
        public void Posicionar()
        {
            // Missing or null widths count as 0, so those elements are flexible.
            var larguras = Enumerable.Range(0, Elementos.Count).Select(i => Larguras != null && i < Larguras.Length ? Larguras[i] : 0).ToArray();
            var flexiveis = larguras.Count(l => l == 0);
            // Flexible elements share what is left of 100%, e.g. widths 30, 0, 0 give 35 each.
            // With no flexible element, the widths are used as given, not scaled.
            var resto = flexiveis == 0 ? 0 : (100 - larguras.Sum()) / flexiveis;

            var x = X;
            for (int i = 0; i < Elementos.Count; i++)
            {
                var e = Elementos[i];
                e.SetPosition(x, Y);
                // Widths are percentages of the line's Width.
                e.Width = (larguras[i] == 0 ? resto : larguras[i]) * Width / 100;
                // Elements marked with AlturaFixaAttribute keep their own height; all others take
                // the line height.
                if (!Attribute.IsDefined(e.GetType(), typeof(AlturaFixaAttribute))) e.Height = Height;
                x += e.Width;
            }
        }

        public override void Draw(Gfx gfx, bool PossuiContorno, Document danfe)
        {
            // Positions are recomputed on every draw, so changes to X, Y or Width made before
            // drawing are applied.
            Posicionar();
            foreach (var e in Elementos)
            {
                e.Draw(gfx, PossuiContorno, danfe);
            }
        }
    }

    /// <summary>
    /// Linha de campos com cabeçalho e conteúdo.
    /// </summary>
    public class LinhaCampos : FlexibleLine
    {
        public Estilo Estilo { get; private set; }

        public LinhaCampos(Estilo estilo)
        {
            Estilo = estilo;
            // A field line starts with the standard field height from Campo.AlturaPadrao.
            Height = Campo.AlturaPadrao;
        }

        public LinhaCampos ComCampo(string cabecalho, string conteudo = null, AlinhamentoHorizontal alinhamentoHorizontalConteudo = AlinhamentoHorizontal.Esquerda)
        {
            ComElemento(new Campo(cabecalho, conteudo, Estilo, alinhamentoHorizontalConteudo));
            return this;
        }

        public LinhaCampos ComCampos(IEnumerable<Campo> campos)
        {
            foreach (var campo in campos) ComElemento(campo);
            return this;
        }

        public LinhaCampos ComCampoNumerico(string nome, double? numero, int casasDecimal = 2)
        {
            // Numbers are right-aligned. A null number shows an empty content.
            return ComCampo(nome, Formatador.FormatarCasaDecimal(numero, casasDecimal), AlinhamentoHorizontal.Direita);
        }
    }
}
