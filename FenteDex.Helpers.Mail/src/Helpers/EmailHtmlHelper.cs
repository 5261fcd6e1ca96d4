/*
 * Builds email bodies for three message kinds by filling resource text templates with
 * string.Format. Each method takes the same path: a header filled from the top-level data, then
 * one row template appended per item in its collection, then a footer with recipient, software
 * house and signature. The pieces are joined into one string.
 */
using FenteDex.Library.Extensions;
using FenteDex.Templates.Proxies.DFE;
using FenteDex.Templates.Proxies.Fatura;

namespace FenteDex.Helpers.Mail.Helpers
{
	public static class EmailHtmlHelper
	{
		public static string TemplateEmailDFe(DFeEmail dadosEmail)
		{
			// A TipoMovimento of "S" puts "emitido" in the header; any other value, null included,
			// gives "recebido".
			var email = string.Format(Properties.Resources.DFe_CorpoDadosEmpresa, dadosEmail?.TipoMovimento == "S" ? "emitido" : "recebido", dadosEmail?.EmpresaNome, dadosEmail?.EmpresaCnpj, dadosEmail?.EmpresaIE);

			// The row template is read once and reused for every document; each row's arguments
			// fill its placeholders by position, so their order must match it.
			var tabela = Properties.Resources.DFe_CorpoTabelaDocsEmitidos;
			foreach (var item in dadosEmail.Documentos)
			{
				// Without a CPF/CNPJ the cell holds only the name; otherwise it is the number
				// through ToCNPJorCPF, " - ", and the name.
				email += string.Format(tabela, item.DataHoraEmissao, item.NumeroDFe, string.IsNullOrEmpty(item.DestinararioCpfCnpj) ? item.DestinatarioNome : item.DestinararioCpfCnpj.ToCNPJorCPF() + " - " + item.DestinatarioNome, item.Valor);
			}

			email += string.Format(Properties.Resources.DFe_CorpoRodape, dadosEmail?.Destinatario, dadosEmail?.SoftwareHouse, dadosEmail?.AssinaturaEmail);

			return email;
		}
		public static string TemplateEmailFatura(FaturaEmail dadosEmail)
		{
			var email = string.Format(Properties.Resources.Fatura_CorpoDadosEmpresa, dadosEmail?.Destinatario, dadosEmail?.DataFatura, dadosEmail?.ValorFatura, dadosEmail?.EmpresaNome, dadosEmail?.EmpresaCnpj, dadosEmail?.EmpresaIE, dadosEmail?.FaturaNumero, dadosEmail?.DataVencimento);

            var tabela = Properties.Resources.Fatura_CorpoTabelaDocs;
			foreach (var item in dadosEmail.Documentos)
			{
				email += string.Format(tabela, item.DataHoraEmissao, item.Historico, item.NumeroDoc, item.Valor);
			}

			email += string.Format(Properties.Resources.Fatura_CorpoRodape, dadosEmail?.Destinatario, dadosEmail?.SoftwareHouse, dadosEmail?.AssinaturaEmail);

			return email;
		}

		public static string TemplateEmailRelatorioCaixa(RelatorioCaixaEmail dadosEmail)
		{
			// The first argument joins name and formatted CNPJ, as "Loja (<formatted CNPJ>)";
			// name, raw CNPJ and IE follow separately.
			var email = string.Format(Properties.Resources.Caixa_CorpoDadosEmpresa, dadosEmail?.EmpresaNome + " (" + dadosEmail?.EmpresaCnpj.ToCNPJ() + ")", dadosEmail?.EmpresaNome, dadosEmail?.EmpresaCnpj, dadosEmail?.EmpresaIE);

            var tabela = Properties.Resources.Caixa_CorpoTabelaDocs;
			foreach (var item in dadosEmail.Detalhes)
			{
				email += string.Format(tabela, item.DataHoraAbertura, item.DataHoraFechamento, item.ValorAbertura, item.ValorFechamento);
			}

			email += string.Format(Properties.Resources.Caixa_CorpoRodape, dadosEmail?.Destinatario, dadosEmail?.SoftwareHouse, dadosEmail?.AssinaturaEmail);

			return email;
		}
	}
}
