using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using org.pdfclown.documents;
using FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Graphics;

namespace FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Blocos
{
    /// <summary>
    /// Tabela que se desenha em partes: cada Draw escreve, a partir de LinhaAtual, as linhas que
    /// cabem no retângulo. As colunas de cada sublinha (Linha) dividem a largura em porcentagens;
    /// as de largura zero dividem o que sobra.
    /// </summary>
    public class Tabela : ElementoBase
    {
        public class Coluna
        {
            public float Largura { get; set; }
            public AlinhamentoHorizontal Alinhamento { get; set; }
            public int Linha { get; set; }
            public bool IsNegrito { get; set; }
            public string[] Cabecalho { get; set; }
        }

        public const float Padding = 0.5f;

        public List<Coluna> Colunas { get; } = new List<Coluna>();
        public List<List<string>> Linhas { get; } = new List<List<string>>();

        /// <summary>Com linhas populadas, uma linha separa cada item da tabela.</summary>
        public bool PopularLinhas { get; private set; }

        /// <summary>Próxima linha a desenhar.</summary>
        public int LinhaAtual { get; private set; }

        public bool Is80mmA4 { get; set; }

        /// <summary>Y logo abaixo da última linha desenhada.</summary>
        public float _DY { get; private set; }

        public Tabela(bool popularLinhas, Estilo estilo) : base(estilo)
        {
            PopularLinhas = popularLinhas;
        }

        private Fonte FonteCabecalho => Estilo.CriarFonteNegrito(Estilo.FonteCampoCabecalho.Tamanho);
        private Fonte FonteConteudo => Estilo.CriarFonteRegular(Estilo.FonteCampoCabecalho.Tamanho + 1);

        public Tabela ComColuna(float largura, AlinhamentoHorizontal alinhamento, int linha, bool isNegrito, params string[] cabecalho)
        {
            Colunas.Add(new Coluna { Largura = largura, Alinhamento = alinhamento, Linha = linha, IsNegrito = isNegrito, Cabecalho = cabecalho });
            return this;
        }

        public void AdicionarLinha(List<string> valores) => Linhas.Add(valores);

        /// <summary>Dá às colunas de largura zero de cada sublinha partes iguais do que sobra.</summary>
        public void AjustarLarguraColunas()
        {
            foreach (var grupo in Colunas.GroupBy(c => c.Linha))
            {
                var flexiveis = grupo.Where(c => c.Largura == 0).ToList();
                var resto = 100 - grupo.Sum(c => c.Largura);
                foreach (var c in flexiveis) c.Largura = resto / flexiveis.Count;
            }
        }

        private IEnumerable<IGrouping<int, Coluna>> Sublinhas => Colunas.GroupBy(c => c.Linha).OrderBy(g => g.Key);

        /// <summary>Desenha uma linha (cabeçalho ou item) a partir de y e devolve a sua altura.</summary>
        private float DesenharLinha(Gfx gfx, float y, Func<Coluna, string[]> textos, Func<Coluna, Fonte> fontes)
        {
            var inicio = y;
            foreach (var sublinha in Sublinhas)
            {
                var x = X;
                var altura = 0f;
                foreach (var c in sublinha)
                {
                    var w = c.Largura * Width / 100;
                    var fonte = fontes(c);
                    var ty = y + Padding;
                    foreach (var linha in textos(c).SelectMany(t => fonte.QuebrarLinhas(t, w - 2 * Padding)))
                    {
                        if (gfx != null) gfx.DrawString(linha, new RectangleF(x + Padding, ty, w - 2 * Padding, fonte.AlturaLinha), fonte, c.Alinhamento, AlinhamentoVertical.Topo);
                        ty += fonte.AlturaLinha;
                    }
                    altura = Math.Max(altura, ty + Padding - y);
                    x += w;
                }
                y += altura;
            }
            return y - inicio;
        }

        private string[] Celula(List<string> linha, Coluna c)
        {
            var i = Colunas.IndexOf(c);
            return i < linha.Count && linha[i] != null ? linha[i].Split('|') : new string[0];
        }

        public override void Draw(Gfx gfx, bool PossuiContorno, Document danfe)
        {
            var alturaCabecalho = DesenharLinha(gfx, Y, c => c.Cabecalho, c => FonteCabecalho);
            var y = Y + alturaCabecalho;
            var separadores = new List<float>();

            while (LinhaAtual < Linhas.Count)
            {
                var linha = Linhas[LinhaAtual];
                Func<Coluna, Fonte> fontes = c => c.IsNegrito ? Estilo.CriarFonteNegrito(FonteConteudo.Tamanho) : FonteConteudo;
                var altura = DesenharLinha(null, y, c => Celula(linha, c), fontes);
                // Uma linha que não cabe vai para o próximo Draw, salvo se nem sozinha coubesse.
                if (y + altura > Y + Height && separadores.Count > 0) break;

                DesenharLinha(gfx, y, c => Celula(linha, c), fontes);
                y += altura;
                separadores.Add(y);
                LinhaAtual++;
            }

            _DY = y;

            if (PossuiContorno)
            {
                gfx.SetLineWidth(0.25f);
                gfx.DrawRectangle(new RectangleF(X, Y, Width, y - Y));
                gfx.DrawLine(X, Y + alturaCabecalho, X + Width, Y + alturaCabecalho);
                var x = X;
                foreach (var c in Colunas.Where(c => c.Linha == 0).Take(Colunas.Count(c => c.Linha == 0) - 1))
                {
                    x += c.Largura * Width / 100;
                    gfx.DrawLine(x, Y, x, y);
                }
                if (PopularLinhas)
                {
                    foreach (var s in separadores.Take(separadores.Count - 1)) gfx.DrawLine(X, s, X + Width, s);
                }
                gfx.Stroke();
            }
        }
    }
}
