using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Modelo;

namespace FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar
{
    /// <summary>
    /// Formatação dos valores impressos, em pt-BR.
    /// </summary>
    public static class Formatador
    {
        /// <summary>
        /// The culture is fixed to pt-BR, independent of the thread culture: comma for decimals and
        /// dot for thousands, e.g. 1234.5 becomes "1.234,50".
        /// </summary>
        public static readonly CultureInfo Cultura = new CultureInfo("pt-BR");

        private static readonly Dictionary<string, string> Estados = new Dictionary<string, string>
        {
            { "AC", "Acre" }, { "AL", "Alagoas" }, { "AP", "Amapá" }, { "AM", "Amazonas" }, { "BA", "Bahia" },
            { "CE", "Ceará" }, { "DF", "Distrito Federal" }, { "ES", "Espírito Santo" }, { "GO", "Goiás" },
            { "MA", "Maranhão" }, { "MT", "Mato Grosso" }, { "MS", "Mato Grosso do Sul" }, { "MG", "Minas Gerais" },
            { "PA", "Pará" }, { "PB", "Paraíba" }, { "PR", "Paraná" }, { "PE", "Pernambuco" }, { "PI", "Piauí" },
            { "RJ", "Rio de Janeiro" }, { "RN", "Rio Grande do Norte" }, { "RS", "Rio Grande do Sul" },
            { "RO", "Rondônia" }, { "RR", "Roraima" }, { "SC", "Santa Catarina" }, { "SP", "São Paulo" },
            { "SE", "Sergipe" }, { "TO", "Tocantins" }
        };

        /// <summary>
        /// A null input gives an empty string. All non-digit characters are dropped.
        /// </summary>
        private static string Digitos(string s) => s == null ? string.Empty : new string(s.Where(char.IsDigit).ToArray());

        private static string Mascara(string s, int tamanho, string formato)
        {
            var d = Digitos(s);
            // The mask applies only when the digit count matches exactly, with one digit per
            // placeholder. Otherwise the input is returned unchanged, e.g. "01310100" becomes
            // "01310-100".
            return d.Length == tamanho ? string.Format(formato, d.Cast<object>().ToArray()) : s;
        }

        public static string Formatar(DateTime? data) => data?.ToString("dd/MM/yyyy", Cultura) ?? string.Empty;

        public static string Formatar(TimeSpan? hora) => hora?.ToString(@"hh\:mm\:ss", Cultura) ?? string.Empty;

        public static string Formatar(double? valor, string formato = "N2") => valor?.ToString(formato, Cultura) ?? string.Empty;

        public static string Formatar(int? valor, string formato) => valor?.ToString(formato, Cultura) ?? string.Empty;

        public static string FormatarCasaDecimal(double? valor, int casasDecimais = 2) => Formatar(valor, "N" + casasDecimais);

        public static string FormatarMoeda(double? valor) => valor?.ToString("C", Cultura) ?? string.Empty;

        public static string FormatarDataHora(this DateTime? dataHora) => dataHora?.ToString("dd/MM/yyyy HH:mm:ss", Cultura) ?? string.Empty;

        public static string FormatarCEP(string cep) => Mascara(cep, 8, "{0}{1}{2}{3}{4}-{5}{6}{7}");

        public static string FormatarCnpj(string cnpj) => Mascara(cnpj, 14, "{0}{1}.{2}{3}{4}.{5}{6}{7}/{8}{9}{10}{11}-{12}{13}");

        /// <summary>
        /// Exactly 11 digits are formatted as CPF; anything else goes through the CNPJ mask, which
        /// needs 14 digits.
        /// </summary>
        public static string FormatarCpfCnpj(string cpfCnpj) => Digitos(cpfCnpj).Length == 11
            ? Mascara(cpfCnpj, 11, "{0}{1}{2}.{3}{4}{5}.{6}{7}{8}-{9}{10}")
            : FormatarCnpj(cpfCnpj);

        /// <summary>A chave em grupos de 4 dígitos.</summary>
        public static string FormatarChaveAcesso(string chave)
        {
            var d = Digitos(chave);
            // Groups of 4 with a shorter last group, e.g. 10 digits give "1234 5678 90". An empty
            // input gives an empty string.
            return string.Join(" ", Enumerable.Range(0, (d.Length + 3) / 4).Select(i => d.Substring(i * 4, Math.Min(4, d.Length - i * 4))));
        }

        public static string FormatarTelefone(string telefone)
        {
            var d = Digitos(telefone);
            switch (d.Length)
            {
                // 8 or 9 digits are treated as a number without area code and only get a dash.
                case 8: return d.Insert(4, "-");
                case 9: return d.Insert(5, "-");
                // 10 or 11 digits take the first two as area code, e.g. "11987654321" becomes
                // "(11) 98765-4321".
                case 10: return $"({d.Substring(0, 2)}) {d.Substring(2, 4)}-{d.Substring(6)}";
                case 11: return $"({d.Substring(0, 2)}) {d.Substring(2, 5)}-{d.Substring(7)}";
                default: return telefone;
            }
        }

        /// <summary>
        /// Only three letters followed by four digits get the dash. Any other plate is returned as
        /// given.
        /// </summary>
        public static string FormatarPlaca(string placa) => placa != null && Regex.IsMatch(placa, "^[A-Za-z]{3}[0-9]{4}$") ? placa.Insert(3, "-") : placa;

        /// <summary>
        /// Lookup ignores case. An unknown or null abbreviation is returned as given.
        /// </summary>
        public static string GetNomeUF(string uf) => uf != null && Estados.TryGetValue(uf.ToUpper(), out var nome) ? nome : uf;

        /// <summary>Município e UF pelo código do IBGE, da lista Xml_IBGE_Cidades dos recursos.</summary>
        public static Cidades GetNomeMunicipio(string uf, string codigoMunicipio)
        {
            // The whole city list is deserialized from the resource on every call.
            var cidades = Utils.UnSerializer<List<Cidades>>(Properties.Resources.Xml_IBGE_Cidades);
            // When the code is not in the list, the result carries only the given code and UF.
            return cidades.FirstOrDefault(c => c.Codigo == codigoMunicipio) ?? new Cidades { Codigo = codigoMunicipio, UF = uf };
        }

        /// <summary>Quebra o texto entre palavras em linhas de até 'tamanho' caracteres.</summary>
        public static string ToLineBreaks(this string texto, int tamanho)
        {
            if (string.IsNullOrEmpty(texto)) return string.Empty;
            var linhas = new List<string>();
            var linha = string.Empty;
            foreach (var palavra in texto.Split(' '))
            {
                // A word longer than tamanho is kept whole on its own line, since a break happens
                // only when the line already has text.
                if (linha.Length > 0 && linha.Length + 1 + palavra.Length > tamanho)
                {
                    linhas.Add(linha);
                    linha = palavra;
                }
                else
                {
                    linha = linha.Length == 0 ? palavra : linha + " " + palavra;
                }
            }
            linhas.Add(linha);
            return string.Join("\n", linhas);
        }

        /// <summary>
        /// Only the first character is upper-cased; the rest is kept as is.
        /// </summary>
        public static string ToUpperFirstLetter(this string texto) => string.IsNullOrEmpty(texto) ? string.Empty : char.ToUpper(texto[0]) + texto.Substring(1);

        /// <summary>O valor, precedido do delimitador quando o texto já tem conteúdo; vazio sem valor.</summary>
        public static string ToStringDelimiter(this StringBuilder texto, object valor, char delimitador)
        {
            var s = valor?.ToString();
            if (string.IsNullOrEmpty(s)) return string.Empty;
            // The StringBuilder is not changed here; the caller appends the result.
            return texto.Length > 0 ? delimitador + s : s;
        }

        /// <summary>Substring que não passa do fim do texto.</summary>
        public static string ToSubstringDelimiter(this string texto, int inicio, int tamanho)
        {
            // inicio must not be negative. A start past the end gives an empty string instead of
            // throwing.
            if (string.IsNullOrEmpty(texto) || inicio >= texto.Length) return string.Empty;
            return texto.Substring(inicio, Math.Min(tamanho, texto.Length - inicio));
        }
    }
}
