using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using FenteDex.Library.DataObjects;
using FenteDex.Library.Enumerations;
using FenteDex.Library.Enumerators;

namespace FenteDex.Library.Extensions
{
    public static class StringExtensions
    {
        #region Texto

        /// <summary>
        /// Mantém letras (acentuadas também), dígitos e espaços.
        /// </summary>
        public static string RemoveSpecialChars(this string value) =>
            value == null ? null : new string(value.Where(c => char.IsLetterOrDigit(c) || c == ' ').ToArray());

        /// <summary>
        /// Remove os acentos: "ação" vira "acao".
        /// </summary>
        public static string RemoveDiacritics(this string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;
            var sb = new StringBuilder();
            foreach (var c in value.Normalize(NormalizationForm.FormD))
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                    sb.Append(c);
            return sb.ToString().Normalize(NormalizationForm.FormC);
        }

        /// <summary>
        /// Remove acentos e símbolos, mantendo letras, dígitos e espaços.
        /// </summary>
        public static string RemoveSymbolsDiacritics(this string value) => value.RemoveDiacritics().RemoveSpecialChars();

        /// <summary>
        /// Texto para os campos do DF-e: sem caracteres de controle, quebras ou espaços repetidos;
        /// null quando vazio.
        /// </summary>
        public static string Sanitize(this string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                return null;
            return Regex.Replace(Regex.Replace(value, @"[\x00-\x1F\x7F]", " "), @"\s{2,}", " ").Trim();
        }

        /// <summary>
        /// Texto em uma única linha: quebras e tabulações viram espaço e espaços repetidos um só.
        /// </summary>
        public static string Linarize(this string value) =>
            value == null ? null : Regex.Replace(value, @"\s+", " ").Trim();

        /// <summary>
        /// Somente os dígitos.
        /// </summary>
        public static string ToOnlyNumbers(this string value) =>
            value == null ? null : new string(value.Where(char.IsDigit).ToArray());

        /// <summary>
        /// Os primeiros <paramref name="length"/> caracteres.
        /// </summary>
        public static string Left(this string value, int length) =>
            value == null || value.Length <= length ? value : value.Substring(0, length);

        /// <summary>
        /// Os últimos <paramref name="length"/> caracteres.
        /// </summary>
        public static string Right(this string value, int length) =>
            value == null || value.Length <= length ? value : value.Substring(value.Length - length);

        /// <summary>
        /// Corta o texto em <paramref name="length"/>; com <paramref name="fill"/> completa com
        /// espaços conforme o alinhamento.
        /// </summary>
        public static string SubstringLenght(this string value, int length, bool fill = false, AlignmentEnum alignment = AlignmentEnum.Left)
        {
            value = (value ?? string.Empty).Left(length);
            if (!fill)
                return value;
            switch (alignment)
            {
                case AlignmentEnum.Right:
                    return value.PadLeft(length);
                case AlignmentEnum.Center:
                    return value.PadBoth(length);
                default:
                    return value.PadRight(length);
            }
        }

        /// <summary>
        /// Linha de cupom com a largura fixa da impressora.
        /// </summary>
        public static string FormatFix(this string value, int length, bool fill = false, AlignmentEnum alignment = AlignmentEnum.Left) =>
            value.SubstringLenght(length, fill, alignment);

        /// <summary>
        /// Centraliza o texto em <paramref name="length"/> caracteres.
        /// </summary>
        public static string PadBoth(this string value, int length)
        {
            value = value ?? string.Empty;
            return value.PadLeft(value.Length + (length - value.Length) / 2).PadRight(length);
        }

        /// <summary>
        /// Código sem zeros à esquerda ("001" vira "1", "000" vira "0").
        /// </summary>
        public static string LeadZeros(this string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;
            var ret = value.TrimStart('0');
            return ret.Length == 0 ? "0" : ret;
        }

        /// <summary>
        /// Divide em pedaços de <paramref name="chunkLength"/> caracteres; o último pode ser menor.
        /// </summary>
        public static IEnumerable<string> SplitBy(this string value, int chunkLength)
        {
            for (int i = 0; i < (value ?? string.Empty).Length; i += chunkLength)
                yield return value.Substring(i, Math.Min(chunkLength, value.Length - i));
        }

#if NETFRAMEWORK
        /// <summary>
        /// Split por texto, que o .NET Framework não tem.
        /// </summary>
        public static string[] Split(this string value, string separator) =>
            value.Split(new[] { separator }, StringSplitOptions.None);
#endif

        /// <summary>
        /// Texto da chave de acesso do DF-e separado em seus campos (44 dígitos).
        /// </summary>
        public static ChaveDFeData GetDataFromChaveDFe(this string chave)
        {
            chave = chave.ToOnlyNumbers();
            if (chave == null || chave.Length != 44)
                throw new ArgumentException("Chave de acesso inválida: " + chave, nameof(chave));
            return new ChaveDFeData
            {
                UF = chave.Substring(0, 2),
                Ano = chave.Substring(2, 2),
                Mes = chave.Substring(4, 2),
                CodigoEmitente = chave.Substring(6, 14),
                Modelo = chave.Substring(20, 2),
                Serie = chave.Substring(22, 3),
                NumeroNF = chave.Substring(25, 9),
                TipoEmissao = chave.Substring(34, 1),
                CodigoNF = chave.Substring(35, 8),
                DV = chave.Substring(43, 1)
            };
        }


        /// <summary>
        /// Cada palavra com a inicial maiúscula.
        /// </summary>
        public static string ToProperCase(this string value) =>
            value == null ? null : CultureInfo.CurrentCulture.TextInfo.ToTitleCase(value.ToLower());

        public static string RemoveDuplicatedSpaces(this string value) =>
            value == null ? null : Regex.Replace(value, " {2,}", " ");

        /// <summary>
        /// Mantém só letras e espaços.
        /// </summary>
        public static string RemoveIlegalCharsOnlyLetters(this string value) =>
            value == null ? null : new string(value.Where(c => char.IsLetter(c) || c == ' ').ToArray());

        /// <summary>
        /// A primeira palavra.
        /// </summary>
        public static string ToFirstName(this string value) =>
            value?.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault() ?? string.Empty;

        /// <summary>
        /// Número sem os zeros à direita da parte decimal ("1.5000" vira "1.5", "2,000" vira "2").
        /// </summary>
        public static string TrailingZeros(this string value)
        {
            if (string.IsNullOrEmpty(value) || value.IndexOfAny(new[] { '.', ',' }) < 0)
                return value;
            return value.TrimEnd('0').TrimEnd('.', ',');
        }

        public static string LeadZerosEnd(this string value) => value.TrailingZeros();

        /// <summary>
        /// Texto vazio para null.
        /// </summary>
        public static string NullableToString(this object value) => value?.ToString() ?? string.Empty;

        /// <summary>
        /// Data do texto no formato informado; o texto como está quando não é data.
        /// </summary>
        public static string ToDateString(this string value, string format) => value.ToDateTime()?.ToString(format) ?? value;

        /// <summary>
        /// <paramref name="length"/> dígitos aleatórios.
        /// </summary>
        public static string GenerateDigitKey(int length)
        {
            var bytes = new byte[length];
            using (var rng = RandomNumberGenerator.Create())
                rng.GetBytes(bytes);
            return new string(bytes.Select(b => (char)('0' + b % 10)).ToArray());
        }

        #endregion

        #region Documentos e formatos

        public static bool IsCpf(this string value)
        {
            var n = value.ToOnlyNumbers();
            if (n == null || n.Length != 11 || n.Distinct().Count() == 1)
                return false;
            return n.EndsWith(DigitosVerificadores(n.Substring(0, 9), new[] { 10, 9, 8, 7, 6, 5, 4, 3, 2 }, new[] { 11, 10, 9, 8, 7, 6, 5, 4, 3, 2 }));
        }

        public static bool IsCnpj(this string value)
        {
            var n = value.ToOnlyNumbers();
            if (n == null || n.Length != 14 || n.Distinct().Count() == 1)
                return false;
            return n.EndsWith(DigitosVerificadores(n.Substring(0, 12), new[] { 5, 4, 3, 2, 9, 8, 7, 6, 5, 4, 3, 2 }, new[] { 6, 5, 4, 3, 2, 9, 8, 7, 6, 5, 4, 3, 2 }));
        }

        /// <summary>
        /// Os dois dígitos verificadores do CPF/CNPJ (os dois últimos).
        /// </summary>
        public static int GetDvCpfCnpj(this string value) => int.Parse(value.ToOnlyNumbers().Right(2));

        /// <summary>
        /// CPF para 11 dígitos, CNPJ para os demais.
        /// </summary>
        public static TipoCodigoEntidade CpfOuCnpj(this string value) =>
            value.ToOnlyNumbers()?.Length == 11 ? TipoCodigoEntidade.CPF : TipoCodigoEntidade.CNPJ;

        public static string ToCPF(this string value) => Mascara(value, 11, @"(\d{3})(\d{3})(\d{3})(\d{2})", "$1.$2.$3-$4");

        public static string ToCNPJ(this string value) => Mascara(value, 14, @"(\d{2})(\d{3})(\d{3})(\d{4})(\d{2})", "$1.$2.$3/$4-$5");

        /// <summary>
        /// 000.000.000-00 para 11 dígitos, 00.000.000/0000-00 para 14; outros textos como estão.
        /// </summary>
        public static string ToCNPJorCPF(this string value)
        {
            var n = value.ToOnlyNumbers();
            return n?.Length == 11 ? n.ToCPF() : n?.Length == 14 ? n.ToCNPJ() : value;
        }

        public static string ToCpfCnpj(this string value) => value.ToCNPJorCPF();

        public static string ToCEP(this string value) => Mascara(value, 8, @"(\d{5})(\d{3})", "$1-$2");

        /// <summary>
        /// (00) 0000-0000 ou (00) 00000-0000.
        /// </summary>
        public static string ToPhoneFormat(this string value)
        {
            var n = value.ToOnlyNumbers();
            if (n?.Length == 10)
                return Regex.Replace(n, @"(\d{2})(\d{4})(\d{4})", "($1) $2-$3");
            if (n?.Length == 11)
                return Regex.Replace(n, @"(\d{2})(\d{5})(\d{4})", "($1) $2-$3");
            return value;
        }

        /// <summary>
        /// Telefone só com dígitos, sem o zero do DDD; null quando vazio.
        /// </summary>
        public static string PhoneSanitize(this string value)
        {
            var n = value.ToOnlyNumbers()?.TrimStart('0');
            return string.IsNullOrEmpty(n) ? null : n;
        }

        public static bool EmailIsValid(this string value) =>
            !string.IsNullOrWhiteSpace(value) && Regex.IsMatch(value.Trim(), @"^[^@\s;,]+@[^@\s;,]+\.[^@\s;,]+$");

        private static string Mascara(string value, int tamanho, string padrao, string mascara)
        {
            var n = value.ToOnlyNumbers();
            return n?.Length == tamanho ? Regex.Replace(n, padrao, mascara) : value;
        }

        private static string DigitosVerificadores(string numero, int[] pesos1, int[] pesos2)
        {
            int Digito(string s, int[] pesos)
            {
                int resto = s.Select((c, i) => (c - '0') * pesos[i]).Sum() % 11;
                return resto < 2 ? 0 : 11 - resto;
            }
            var d1 = Digito(numero, pesos1);
            return d1.ToString() + Digito(numero + d1, pesos2);
        }

        #endregion

        #region Conversões

        public static bool IsNumeric(this string value) =>
            !string.IsNullOrWhiteSpace(value) && decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out _);

        public static bool IsByte(this string value) => byte.TryParse(value, out _);

        public static bool IsInt16(this string value) => short.TryParse(value, out _);

        public static bool IsInt32(this string value) => int.TryParse(value, out _);

        public static bool IsInt64(this string value) => long.TryParse(value, out _);

        public static bool IsUInt16(this string value) => ushort.TryParse(value, out _);

        public static bool IsUInt32(this string value) => uint.TryParse(value, out _);

        public static bool IsUInt64(this string value) => ulong.TryParse(value, out _);

        public static bool IsDecimal(this string value) => decimal.TryParse(value, out _);

        public static bool IsDouble(this string value) => double.TryParse(value, out _);

        public static bool IsSingle(this string value) => float.TryParse(value, out _);

        public static bool IsDate(this string value) => value.ToDateTime().HasValue;

        public static bool IsTime(this string value) =>
            TimeSpan.TryParse(value, CultureInfo.InvariantCulture, out _);

        public static int ToInt(this string value) => int.TryParse(value?.Trim(), out int ret) ? ret : 0;

        public static long ToLong(this object value) => Convert.ToInt64(value, CultureInfo.InvariantCulture);

        public static Guid ToGuid(this string value) => Guid.TryParse(value, out Guid ret) ? ret : Guid.Empty;

        /// <summary>
        /// Número em texto: "1234.50" ou "1.234,50"; vazio ou inválido dá 0.
        /// </summary>
        public static decimal ToDecimal(this string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                return 0;
            value = value.Trim();
            if (value.Contains(","))
                value = value.Replace(".", string.Empty).Replace(",", ".");
            return decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal ret) ? ret : 0;
        }

        public static decimal ToDecimal(this object value) =>
            value is string s ? s.ToDecimal() : Convert.ToDecimal(value ?? 0, CultureInfo.InvariantCulture);

        public static double ToDouble(this string value) => (double)value.ToDecimal();

        /// <summary>
        /// O número no formato da cultura atual, pronto para Convert.ToDecimal.
        /// </summary>
        public static string ToNumber(this string value) => value.ToDecimal().ToString(CultureInfo.CurrentCulture);

        /// <summary>
        /// Data em ISO ("2024-05-01T10:00:00-03:00") ou "dd/MM/yyyy HH:mm:ss"; null quando inválida.
        /// </summary>
        public static DateTime? ToDateTime(this string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                return null;
            if (DateTime.TryParse(value, new CultureInfo("pt-BR"), DateTimeStyles.None, out DateTime ret)
                || DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out ret))
                return ret;
            return null;
        }

        public static DateTime ToFirstTimeOfDay(this string value) => (value.ToDateTime() ?? DateTime.Today).Date;

        public static DateTime ToLastTimeOfDay(this string value) => (value.ToDateTime() ?? DateTime.Today).Date.AddDays(1).AddTicks(-1);

        public static byte[] ToUtf8ByteArray(this string value) => Encoding.UTF8.GetBytes(value);

        public static byte[] ToByteArrayFromBase64(this string value) =>
            Convert.FromBase64String(value.Contains(",") ? value.Substring(value.IndexOf(',') + 1) : value);

#if NETFRAMEWORK
        /// <summary>
        /// Imagem de um base64 (aceita o prefixo "data:image/...;base64,").
        /// </summary>
        public static System.Drawing.Image ToImageFromBase64(this string value) =>
            string.IsNullOrEmpty(value) ? null : System.Drawing.Image.FromStream(new MemoryStream(value.ToByteArrayFromBase64()));
#endif

        /// <summary>
        /// Texto UTF-8 de um base64.
        /// </summary>
        public static string DecodeBase64(this string value) => Encoding.UTF8.GetString(Convert.FromBase64String(value));

        public static string ToDecodeBase64(this string value) => value.DecodeBase64();

        /// <summary>
        /// GZip em base64, com o tamanho original nos 4 primeiros bytes.
        /// </summary>
        public static string CompressToBase64(this string value)
        {
            if (value == null)
                return null;
            byte[] buffer = Encoding.UTF8.GetBytes(value);
            using (var ms = new MemoryStream())
            {
                using (var gzip = new GZipStream(ms, CompressionMode.Compress, true))
                    gzip.Write(buffer, 0, buffer.Length);
                var compressed = ms.ToArray();
                var ret = new byte[compressed.Length + 4];
                Buffer.BlockCopy(BitConverter.GetBytes(buffer.Length), 0, ret, 0, 4);
                Buffer.BlockCopy(compressed, 0, ret, 4, compressed.Length);
                return Convert.ToBase64String(ret);
            }
        }

        /// <summary>
        /// Inverso de <see cref="CompressToBase64"/>.
        /// </summary>
        public static string DecompressFromBase64(this string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;
            byte[] buffer = Convert.FromBase64String(value);
            using (var input = new MemoryStream(buffer, 4, buffer.Length - 4))
            using (var gzip = new GZipStream(input, CompressionMode.Decompress))
            using (var output = new MemoryStream())
            {
                gzip.CopyTo(output);
                return Encoding.UTF8.GetString(output.ToArray());
            }
        }

        #endregion

        #region Criptografia

        private static readonly byte[] CryptKey = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("FenteDex.Library.StringExtensions"));

        /// <summary>
        /// AES em base64, com o IV nos 16 primeiros bytes.
        /// </summary>
        public static string Encrypt(this string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;
            using (var aes = Aes.Create())
            {
                aes.Key = CryptKey;
                aes.GenerateIV();
                using (var enc = aes.CreateEncryptor())
                {
                    var data = Encoding.UTF8.GetBytes(value);
                    return Convert.ToBase64String(aes.IV.Concat(enc.TransformFinalBlock(data, 0, data.Length)).ToArray());
                }
            }
        }

        public static string Decrypt(this string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;
            var data = Convert.FromBase64String(value);
            using (var aes = Aes.Create())
            {
                aes.Key = CryptKey;
                aes.IV = data.Take(16).ToArray();
                using (var dec = aes.CreateDecryptor())
                    return Encoding.UTF8.GetString(dec.TransformFinalBlock(data, 16, data.Length - 16));
            }
        }

        #endregion

        #region Arquivos

        /// <summary>
        /// True quando o arquivo existe e está aberto por outro processo.
        /// </summary>
        public static bool IsLocked(this string fileName)
        {
            if (!File.Exists(fileName))
                return false;
            try
            {
                using (File.Open(fileName, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                    return false;
            }
            catch (IOException)
            {
                return true;
            }
        }

        /// <summary>
        /// Garante a pasta do arquivo (não cria o arquivo).
        /// </summary>
        public static string Create(this string fileName)
        {
            var dir = Path.GetDirectoryName(fileName);
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                Directory.CreateDirectory(dir);
            return fileName;
        }

        #endregion
    }
}
