using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using FenteDex.BaseModels.Financeiro;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace FenteDex.Helpers.Boleto.Servicos
{
    /// <summary>
    /// Geração do arquivo de remessa de cobrança (CNAB 400: header, um detalhe por título e trailer, linhas de
    /// 400 posições com o sequencial nas 6 últimas) e do PDF do boleto de cada título.
    /// Os títulos já vêm com BoletoConta, BoletoBeneficiario e BoletoPagador (FinanceiroRepository.GerarDadosBoleto).
    /// </summary>
    public class TitulosService
    {
        private static readonly CultureInfo Br = new CultureInfo("pt-BR");

        /// <summary>
        /// Monta a remessa dos títulos de uma conta corrente. Os nossos números seguem o último boleto da conta
        /// (NumeroBoleto fica com o último usado) e a remessa leva o número seguinte ao último da conta.
        /// </summary>
        public TituloFinanceiroRemessa GeraArquivo(List<TituloFinanceiro> titulos)
        {
            // The account and the beneficiary come only from the first title, so all titles are
            // expected to share one account. An empty list throws here.
            var conta = titulos.First().BoletoConta;
            var beneficiario = titulos.First().BoletoBeneficiario;
            var emissao = DateTime.Now;
            var numeroRemessa = conta.UltimoNumeroRemessa + 1;
            // This is incremented before each detail, so the first title gets UltimoNumeroBoleto +
            // 1 and NumeroBoleto returns the last number used.
            var nossoNumero = conta.UltimoNumeroBoleto;

            var linhas = new List<string>();
            linhas.Add("01REMESSA01" + Alfa("COBRANCA", 15) + Num(conta.Convenio, 20) + Alfa(beneficiario?.Nome, 30) + Num(conta.BancoId, 3)
                       + Alfa("", 15) + emissao.ToString("ddMMyy") + Num(numeroRemessa.ToString(), 7) + Alfa("", 287) + Num("1", 6));

            foreach (var titulo in titulos)
            {
                nossoNumero++;
                var pagador = titulo.BoletoPagador;
                // The monthly rate becomes a daily amount. For example, 300.00 at 3% gives 300 × 3
                // / 100 / 30 = 0.30 per day.
                var juros = conta.JurosTaxa > 0 ? Math.Round(titulo.Valor * conta.JurosTaxa / 100 / 30, 2, MidpointRounding.AwayFromZero) : 0;
                // When the percentage is not converted, MultaTaxa itself is written as an amount.
                // For example, converting 2% of 200.00 gives 4.00.
                var multa = conta.ConverterPercentualEmValor ? Math.Round(titulo.Valor * conta.MultaTaxa / 100, 2, MidpointRounding.AwayFromZero) : conta.MultaTaxa;

                linhas.Add("1" + Inscricao(beneficiario?.Codigo) + Num(conta.Agencia, 5) + Num(conta.ContaNumero, 12) + Num(conta.Carteira, 3)
                           + Num(nossoNumero.ToString(), 15) + Alfa(titulo.Numero, 10) + titulo.DataVencimento.ToString("ddMMyy") + Valor(titulo.Valor)
                           + Num(conta.BancoId, 3) + titulo.DataLancamento.ToString("ddMMyy") + Valor(juros) + Valor(multa)
                           + Inscricao(pagador?.Codigo) + Alfa(pagador?.Nome, 40) + Alfa($"{pagador?.Logradouro} {pagador?.Numero} {pagador?.Complemento}", 40)
                           + Alfa(pagador?.Bairro, 12) + Num(pagador?.CEP, 8) + Alfa(pagador?.Cidade, 15) + Alfa(pagador?.UF, 2)
                           + Alfa("", 145) + Num(linhas.Count + 1 + "", 6));
            }

            linhas.Add("9" + Alfa("", 393) + Num(linhas.Count + 1 + "", 6));

            return new TituloFinanceiroRemessa
            {
                ArquivoRemessa = string.Join("\r\n", linhas) + "\r\n",
                Carteira = conta.Carteira,
                Cnab = conta.Cnab ?? "400",
                Contrato = conta.Contrato,
                Convenio = conta.Convenio,
                ConverterPercentualEmValor = conta.ConverterPercentualEmValor,
                DataEmissao = emissao,
                Nome = $"CB{emissao:ddMM}{Num(numeroRemessa.ToString(), 7)}.REM",
                Numero = numeroRemessa.ToString(),
                NumeroBoleto = nossoNumero.ToString(),
            };
        }

        /// <summary>
        /// Um PDF (A4) por título com os dados do boleto: beneficiário, pagador, banco/agência/conta, documento,
        /// vencimento, valor, juros/multa e a linha digitável quando o título a tiver.
        /// </summary>
        public List<byte[]> GeraPdf(List<TituloFinanceiro> titulos)
        {
            // The font resolver is global to PdfSharp, so it is set only once per process.
            // Liberation is used when its regular file exists, otherwise Windows fonts.
            if (GlobalFontSettings.FontResolver == null)
            {
                if (File.Exists(FontesLiberation.Pasta + "LiberationSans-Regular.ttf")) GlobalFontSettings.FontResolver = new FontesLiberation();
                else GlobalFontSettings.UseWindowsFontsUnderWindows = true;
            }

            var result = new List<byte[]>();
            foreach (var titulo in titulos)
            {
                var conta = titulo.BoletoConta;
                var linhas = new List<(string, string)>
                {
                    ("Beneficiário", $"{titulo.BoletoBeneficiario?.Nome} - {titulo.BoletoBeneficiario?.Codigo}"),
                    ("Banco / Agência / Conta", $"{conta?.BancoId} / {conta?.Agencia} / {conta?.ContaNumero}  Carteira {conta?.Carteira}"),
                    ("Número do documento", titulo.Numero),
                    ("Data do documento", titulo.DataLancamento.ToString("dd/MM/yyyy")),
                    ("Vencimento", titulo.DataVencimento.ToString("dd/MM/yyyy")),
                    ("Valor do documento", titulo.Valor.ToString("C", Br)),
                    ("Instruções", $"Após o vencimento cobrar juros de {conta?.JurosTaxa:0.00}% ao mês e multa de {conta?.MultaTaxa:0.00}{(conta?.ConverterPercentualEmValor == true ? "% em reais" : "%")}"),
                    ("Pagador", $"{titulo.BoletoPagador?.Nome} - {titulo.BoletoPagador?.Codigo}"),
                    ("Endereço", $"{titulo.BoletoPagador?.Logradouro}, {titulo.BoletoPagador?.Numero} {titulo.BoletoPagador?.Complemento} - {titulo.BoletoPagador?.Bairro} - {titulo.BoletoPagador?.Cidade}/{titulo.BoletoPagador?.UF} - CEP {titulo.BoletoPagador?.CEP}"),
                    ("Histórico", titulo.Historico),
                    ("Linha digitável", titulo.LinhaDigitavel),
                };

                using (var documento = new PdfDocument())
                using (var stream = new MemoryStream())
                {
                    var pagina = documento.AddPage();
                    using (var gfx = XGraphics.FromPdfPage(pagina))
                    {
                        var titulofonte = new XFont("Arial", 14, XFontStyleEx.Bold);
                        var rotulo = new XFont("Arial", 7);
                        var valor = new XFont("Arial", 10);
                        double y = 40;
                        gfx.DrawString("BOLETO DE COBRANÇA", titulofonte, XBrushes.Black, 40, y);
                        y += 20;
                        foreach (var (nome, texto) in linhas)
                        {
                            // Each of the 11 rows is 28 points high, with 40-point side margins.
                            gfx.DrawRectangle(XPens.Black, 40, y, pagina.Width.Point - 80, 28);
                            gfx.DrawString(nome, rotulo, XBrushes.Black, 44, y + 9);
                            gfx.DrawString(texto ?? "", valor, XBrushes.Black, 44, y + 22);
                            y += 28;
                        }
                    }
                    // False keeps the stream open so ToArray can still read it.
                    documento.Save(stream, false);
                    result.Add(stream.ToArray());
                }
            }
            return result;
        }

        /// <summary>
        /// A null value becomes blanks. Longer text is cut on the right.
        /// </summary>
        private static string Alfa(string valor, int tamanho) => (valor ?? "").Trim().ToUpperInvariant().PadRight(tamanho).Substring(0, tamanho);

        private static string Num(string valor, int tamanho)
        {
            // Only digits are kept, and any excess is cut from the left. For example, "12.345-6"
            // with size 5 gives "23456".
            var digitos = new string((valor ?? "").Where(char.IsDigit).ToArray()).PadLeft(tamanho, '0');
            return digitos.Substring(digitos.Length - tamanho);
        }

        /// <summary>
        /// The value is written as 13 digits of cents, so 1234.56 becomes 0000000123456. Num drops
        /// the minus sign of a negative value.
        /// </summary>
        private static string Valor(decimal valor) => Num(((long)Math.Round(valor * 100)).ToString(), 13);

        /// <summary>
        /// Tipo de inscrição (01 CPF, 02 CNPJ) e o número com 14 posições.
        /// </summary>
        private static string Inscricao(string codigo)
        {
            // More than 11 significant digits is treated as a CNPJ. A null or empty code yields
            // "01" followed by 14 zeros.
            var digitos = Num(codigo, 14).TrimStart('0');
            return (digitos.Length > 11 ? "02" : "01") + Num(codigo, 14);
        }

        private sealed class FontesLiberation : IFontResolver
        {
            internal const string Pasta = "/usr/share/fonts/truetype/liberation/";

            /// <summary>
            /// Every family maps to Liberation Sans, and italic is ignored.
            /// </summary>
            public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic) =>
                new FontResolverInfo(Pasta + "LiberationSans" + (isBold ? "-Bold" : "-Regular") + ".ttf");

            public byte[] GetFont(string faceName) => File.ReadAllBytes(faceName);
        }
    }
}
