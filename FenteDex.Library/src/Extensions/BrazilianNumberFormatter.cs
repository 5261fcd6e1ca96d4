using System;
using System.Globalization;

namespace FenteDex.Library.Extensions
{
	/// <summary>
	/// Formatação de número com separador de milhar e casas decimais em Português do Brasil.
	/// Ex.: 1234567.89 -> 1.234.567,89
	/// </summary>
	public static class BrazilianNumberFormatter
	{
		/// <summary>
		/// Swaps the separators, so "1.234,56" becomes "1,234.56" before conversion.
		/// Convert.ToDecimal then parses with the current thread culture, so the result depends on
		/// it.
		/// </summary>
		public static decimal ForceToBrazilFormat(this string value)
		{
			if (string.IsNullOrWhiteSpace(value))
				return 0;

			// '|' is a placeholder, so replacing '.' with ',' does not also hit the commas that
			// were just turned into dots.
			return Convert.ToDecimal(value.Replace(',', '|').Replace('.', ',').Replace('|', '.'));
		}


		/// <summary>
		/// Padrão: 2 casas decimais (usado em todo sistema).
		/// Ex.: 1234567.8 -> "1.234.567,80"
		/// </summary>
		public static string ToBrazilString(this decimal value, int decimals = 2)
		{
			// "N2" já usa separador de milhar da cultura (pt-BR usa '.')
			string format = "N" + Math.Max(0, decimals);
			return value.ToString(format, PtBrCulture);
		}

		/// <summary>
		/// Aceita registros antigos em double, mantendo o mesmo padrão.
		/// </summary>
		public static string ToBrazilString(this double value, int decimals = 2)
		{
			string format = "N" + Math.Max(0, decimals);
			return value.ToString(format, PtBrCulture);
		}

		/// <summary>
		/// Aceita Nullable (comum em projetos financeiros / entidades).
		/// </summary>
		public static string ToBrazilString(this decimal? value, int decimals = 2)
		{
			// Null gives an empty string, not "0,00".
			if (value == null) return string.Empty;
			return ToBrazilString(value.Value, decimals);
		}

		/// <summary>
		/// Entrada pode vir no padrão BR e/ou com sinal.
		/// </summary>
		public static bool TryParseBrazilDecimal(string s, out decimal result)
		{
			result = 0;
			if (string.IsNullOrWhiteSpace(s)) return false;

			// NumberStyles.Number accepts a sign, '.' for thousands and ',' for decimals. It
			// rejects currency symbols and exponents.
			return decimal.TryParse(s.Trim(), NumberStyles.Number, PtBrCulture, out result);
		}

		/// <summary>
		/// Atalho prático para input de campos / strings vindas de form.
		/// </summary>
		public static decimal ParseBrazilDecimal(this string s)
		{
			// Blank or invalid input returns 0, the same as a real zero.
			if (TryParseBrazilDecimal(s, out var result)) return result;
			return 0;
		}

		private static readonly CultureInfo PtBrCulture = new CultureInfo("pt-BR");
	}
}
