// Stand-in for the OFXHelper package, not the real thing: reads the statement of one bank account
// from an OFX file (1.x SGML, whose leaf tags are not closed, or 2.x XML) into an Extract.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using OFXHelper.Core;

namespace OFXHelper
{
    public class ParserSettings
    {
    }

    public static class Parser
    {
        private static readonly Regex Tag = new Regex(@"<(/?)([A-Za-z0-9._]+)>([^<]*)", RegexOptions.Compiled);

        /// <summary>
        /// Lê o extrato do arquivo OFX. Lançamentos com data ou valor inválido ficam fora de
        /// Transactions e são relatados em ImportingErrors.
        /// </summary>
        public static Extract GenerateExtract(string fileName, ParserSettings settings)
        {
            var bytes = File.ReadAllBytes(fileName);
            var ascii = Encoding.ASCII.GetString(bytes);
            var encoding = Regex.IsMatch(ascii, @"ENCODING\s*[:=]\s*""?UTF-8", RegexOptions.IgnoreCase) ? Encoding.UTF8 : Encoding.GetEncoding(1252);
            return Parse(encoding.GetString(bytes));
        }

        private static Extract Parse(string text)
        {
            var extract = new Extract { BankAccount = new BankAccount { Bank = new Bank() } };
            var errors = new List<string>();
            var aggregates = new List<string>();
            Dictionary<string, string> lancamento = null;

            foreach (Match m in Tag.Matches(text))
            {
                var name = m.Groups[2].Value.ToUpperInvariant();
                var value = m.Groups[3].Value.Trim();

                if (m.Groups[1].Value == "/")
                {
                    var i = aggregates.LastIndexOf(name);
                    if (i < 0)
                        continue; // fechamento de um campo (XML)
                    aggregates.RemoveRange(i, aggregates.Count - i);
                    if (name == "STMTTRN" && lancamento != null)
                    {
                        AddTransaction(extract, lancamento, errors);
                        lancamento = null;
                    }
                    continue;
                }

                if (value.Length == 0)
                {
                    aggregates.Add(name);
                    if (name == "STMTTRN")
                        lancamento = new Dictionary<string, string>();
                    continue;
                }

                var parent = aggregates.Count > 0 ? aggregates[aggregates.Count - 1] : null;
                if (lancamento != null)
                {
                    lancamento[name] = value;
                    continue;
                }

                switch (parent + "/" + name)
                {
                    case "BANKACCTFROM/BANKID":
                        int.TryParse(OnlyDigits(value), out var code);
                        extract.BankAccount.Bank.Code = code;
                        break;
                    case "BANKACCTFROM/BRANCHID":
                        extract.BankAccount.AgencyCode = value.Replace("-", "");
                        break;
                    case "BANKACCTFROM/ACCTID":
                        extract.BankAccount.AccountCode = value.Replace("-", "");
                        break;
                    case "FI/ORG":
                        extract.BankAccount.Bank.Name = value;
                        break;
                    case "BANKTRANLIST/DTSTART":
                        extract.InitialDate = ParseDate(value) ?? extract.InitialDate;
                        break;
                    case "BANKTRANLIST/DTEND":
                        extract.FinalDate = ParseDate(value) ?? extract.FinalDate;
                        break;
                    case "LEDGERBAL/BALAMT":
                        extract.FinalBalance = ParseValue(value) ?? 0;
                        break;
                }
            }

            extract.ImportingErrors = errors;
            return extract;
        }

        private static void AddTransaction(Extract extract, Dictionary<string, string> campos, List<string> errors)
        {
            campos.TryGetValue("FITID", out var id);
            campos.TryGetValue("DTPOSTED", out var data);
            campos.TryGetValue("TRNAMT", out var valor);

            var date = ParseDate(data);
            var amount = ParseValue(valor);
            if (date == null || amount == null)
            {
                errors.Add($"Lançamento {id}: data '{data}' ou valor '{valor}' inválido.");
                return;
            }

            campos.TryGetValue("MEMO", out var memo);
            campos.TryGetValue("NAME", out var nome);
            campos.TryGetValue("CHECKNUM", out var checknum);
            campos.TryGetValue("TRNTYPE", out var tipo);

            extract.Transactions.Add(new Transaction
            {
                Id = id,
                Date = date.Value,
                TransactionValue = amount.Value,
                Description = memo ?? nome,
                Checknum = checknum,
                Type = tipo,
            });
        }

        /// <summary>
        /// Data OFX: AAAAMMDD[HHMMSS[.XXX]][[-3:BRT]]; o fuso é ignorado.
        /// </summary>
        private static DateTime? ParseDate(string value)
        {
            var digits = Regex.Match(value ?? "", @"^\d{8}(\d{6})?").Value;
            if (digits.Length == 0)
                return null;
            var formato = digits.Length == 14 ? "yyyyMMddHHmmss" : "yyyyMMdd";
            return DateTime.TryParseExact(digits, formato, CultureInfo.InvariantCulture, DateTimeStyles.None, out var data) ? data : (DateTime?)null;
        }

        /// <summary>
        /// Valor OFX com ponto ou vírgula decimal.
        /// </summary>
        private static double? ParseValue(string value)
        {
            return double.TryParse((value ?? "").Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : (double?)null;
        }

        private static string OnlyDigits(string value) => Regex.Replace(value, @"\D", "");
    }
}
