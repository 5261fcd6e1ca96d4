using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FenteDex.BaseModels.Entidades.Proxy;
using FenteDex.BaseModels.Financeiro;
using FenteDex.BaseModels.Financeiro.Proxy;
using FenteDex.Helpers.Boleto.Servicos;
using Xunit;

namespace FenteDex.Tests
{
    /// <summary>
    /// Boletos gerados no financeiro (FinanceiroRepository.GerarRemessaBoletos): arquivo de remessa CNAB 400 e PDF.
    /// </summary>
    public class TitulosServiceTests
    {
        static List<TituloFinanceiro> Titulos()
        {
            // The expected values below come from this account. Remessa 8 follows
            // UltimoNumeroRemessa 7, and nossos números 42 and 43 follow UltimoNumeroBoleto 41.
            // The rates 3 and 2 are percentages, turned into amounts in reais.
            var conta = new CCBoletoInfo { Agencia = "1234", BancoId = "341", Carteira = "109", Cnab = "400", ContaNumero = "56789-0", Convenio = "998877", JurosTaxa = 3m, MultaTaxa = 2m, ConverterPercentualEmValor = true, UltimoNumeroBoleto = 41, UltimoNumeroRemessa = 7 };
            var empresa = new EntidadeSimplificada { Nome = "Posto Teste Ltda", Codigo = "12.345.678/0001-90" };
            var pagador = new EntidadeSimplificada { Nome = "João da Silva", Codigo = "123.456.789-01", Logradouro = "Rua A", Numero = "10", Bairro = "Centro", CEP = "01001-000", Cidade = "São Paulo", UF = "SP" };
            // Two titles give two detail lines, each with its own due date and nosso número.
            return new List<TituloFinanceiro>
            {
                new TituloFinanceiro { Numero = "FAT-1", Valor = 150.25m, DataLancamento = new DateTime(2026, 12, 1), DataVencimento = new DateTime(2026, 12, 31), BoletoConta = conta, BoletoBeneficiario = empresa, BoletoPagador = pagador },
                new TituloFinanceiro { Numero = "FAT-2", Valor = 30m, DataLancamento = new DateTime(2026, 12, 1), DataVencimento = new DateTime(2027, 1, 15), BoletoConta = conta, BoletoBeneficiario = empresa, BoletoPagador = pagador },
            };
        }

        [Fact]
        public void RemessaTemHeaderUmDetalhePorTituloETrailerDe400Posicoes()
        {
            var remessa = new TitulosService().GeraArquivo(Titulos());
            // RemoveEmptyEntries drops the empty piece a trailing line break would leave.
            var linhas = remessa.ArquivoRemessa.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);

            // A header, one detail per title, and a trailer.
            Assert.Equal(4, linhas.Length);
            Assert.All(linhas, l => Assert.Equal(400, l.Length));
            Assert.Equal(new[] { "0", "1", "1", "9" }, linhas.Select(l => l.Substring(0, 1)));
            // Substring is 0-based, so 394 is CNAB position 395. The last six positions number the
            // records from 1.
            Assert.Equal(new[] { "000001", "000002", "000003", "000004" }, linhas.Select(l => l.Substring(394)));

            // Remessa seguinte à última da conta; nossos números seguem o último boleto (42, 43).
            Assert.Equal("8", remessa.Numero);
            Assert.Equal("0000008", linhas[0].Substring(100, 7));
            // NumeroBoleto is the last number used, not zero-padded.
            Assert.Equal("43", remessa.NumeroBoleto);
            Assert.Equal("000000000000042", linhas[1].Substring(37, 15));
            Assert.Equal("000000000000043", linhas[2].Substring(37, 15));

            var detalhe = linhas[1];
            // "02" marks a CNPJ. Only its digits are kept: 12.345.678/0001-90 becomes
            // 12345678000190.
            Assert.Equal("0212345678000190", detalhe.Substring(1, 16));   // CNPJ do beneficiário
            Assert.Equal("01234", detalhe.Substring(17, 5));
            // The account loses its hyphen and is zero-padded: "56789-0" becomes 000000567890.
            Assert.Equal("000000567890", detalhe.Substring(22, 12));
            // The due date is written as ddMMyy: 31/12/2026 becomes 311226.
            Assert.Equal("311226", detalhe.Substring(62, 6));
            // The amount is in cents: 150,25 becomes 15025.
            Assert.Equal("0000000015025", detalhe.Substring(68, 13));
            // 150,25 x 3% = 4,5075, and 4,5075 / 30 = 0,15025, which truncates or rounds to 15
            // cents.
            Assert.Equal("0000000000015", detalhe.Substring(90, 13));      // juros ao dia: 150,25 x 3% / 30
            // 2% of 150,25 is 3,005, and the test expects 3,01, so a half cent goes up.
            Assert.Equal("0000000000301", detalhe.Substring(103, 13));     // multa em reais: 2% de 150,25
            // "01" marks a CPF, padded to 14 digits: 00012345678901.
            Assert.Equal("0100012345678901", detalhe.Substring(116, 16));  // CPF do pagador
            // The name is upper-cased and keeps its accents, in a 40-position field.
            Assert.StartsWith("JOÃO DA SILVA", detalhe.Substring(132, 40));
        }

        [Fact]
        public void PdfSaiUmPorTitulo()
        {
            var pdfs = new TitulosService().GeraPdf(Titulos());

            Assert.Equal(2, pdfs.Count);
            // Every PDF file starts with the bytes "%PDF".
            Assert.All(pdfs, p => Assert.Equal("%PDF", Encoding.ASCII.GetString(p, 0, 4)));
        }
    }
}
