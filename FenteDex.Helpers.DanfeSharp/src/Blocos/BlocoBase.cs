using System.Drawing;
using org.pdfclown.documents;
using FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Elementos;
using FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Graphics;
using FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Modelo;

namespace FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Blocos
{
    /// <summary>
    /// Um bloco da página: um cabeçalho opcional e os elementos da MainVerticalStack abaixo dele.
    /// </summary>
    public abstract class BlocoBase : ElementoBase
    {
        public DanfeViewModel ViewModel { get; private set; }

        public VerticalStack MainVerticalStack { get; private set; }

        public abstract PosicaoBloco Posicao { get; }

        public virtual string Cabecalho => null;

        /// <summary>
        /// By default a block shows only on the first page. Subclasses override this to repeat on
        /// later pages.
        /// </summary>
        public virtual bool VisivelSomentePrimeiraPagina => true;

        public virtual RectangleF? RetanguloNumeroFolhas => null;

        /// <summary>
        /// Blocks start with an empty stack, and AdicionarLinhaCampos appends rows in drawing
        /// order.
        /// </summary>
        protected BlocoBase(DanfeViewModel viewModel, Estilo estilo) : base(estilo)
        {
            ViewModel = viewModel;
            MainVerticalStack = new VerticalStack();
        }

        /// <summary>
        /// A new header is built on every access. A null, empty or whitespace title gives no header
        /// and adds no height.
        /// </summary>
        private CabecalhoBloco CabecalhoBloco => string.IsNullOrWhiteSpace(Cabecalho) ? null : new CabecalhoBloco(Estilo, Cabecalho, AlinhamentoHorizontal.Esquerda);

        public override float Height
        {
            get => MainVerticalStack.Height + (CabecalhoBloco?.Height ?? 0);
            // The setter ignores assignments, so height always follows the stack and the header.
            set { }
        }

        public LinhaCampos AdicionarLinhaCampos()
        {
            var linha = new LinhaCampos(Estilo);
            MainVerticalStack.Add(linha);
            return linha;
        }

        public override void Draw(Gfx gfx, bool PossuiContorno, Document danfe)
        {
            var y = Y;
            var cabecalho = CabecalhoBloco;
            if (cabecalho != null)
            {
                cabecalho.SetPosition(X, y);
                cabecalho.Width = Width;
                cabecalho.Draw(gfx, PossuiContorno, danfe);
                // The stack starts right below the header, which matches the sum in Height.
                y += cabecalho.Height;
            }

            MainVerticalStack.SetPosition(X, y);
            MainVerticalStack.Width = Width;
            MainVerticalStack.Draw(gfx, PossuiContorno, danfe);
        }
    }

    /// <summary>
    /// Título de um bloco, em maiúsculas, sem borda.
    /// </summary>
    public class CabecalhoBloco : ElementoBase
    {
        public string Cabecalho { get; private set; }
        public AlinhamentoHorizontal Alinhamento { get; private set; }

        public CabecalhoBloco(Estilo estilo, string cabecalho, AlinhamentoHorizontal alinhamento = AlinhamentoHorizontal.Esquerda) : base(estilo)
        {
            Cabecalho = cabecalho;
            Alinhamento = alinhamento;
        }

        public override float Height
        {
            get => Estilo.FonteBlocoCabecalho.AlturaLinha + 0.5f;
            set { }
        }

        public override void Draw(Gfx gfx, bool PossuiContorno, Document danfe)
        {
            gfx.DrawString(Cabecalho?.ToUpper(), BoundingBox, Estilo.FonteBlocoCabecalho, Alinhamento, AlinhamentoVertical.Base);
        }
    }
}
