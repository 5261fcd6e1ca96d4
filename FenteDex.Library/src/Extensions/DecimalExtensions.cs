/*
 * Decimal helpers for fixed-precision text in fiscal documents and SQL, rounding, splitting a
 * total into installments, and spelling an amount in Portuguese words. The Format methods format
 * with the current culture, then strip "." and turn "," into ".", which yields plain
 * 1234.500-style text when the culture groups with "." and separates decimals with ",", as pt-BR
 * does. ToValueInWords cuts the amount into three-digit groups, hands each to
 * ConvertDecimalToValueInWords, and adds scale, currency and cents words around them.
 */
using System;
using System.Collections.Generic;

namespace FenteDex.Library.Extensions
{

    public static class DecimalExtensions
    {
        /// <summary>
        /// E.g. under pt-BR, 1234.5 formats as "1.234,500", loses the group dot and becomes
        /// "1234.500".
        /// </summary>
        public static string FormatEncerrante(this decimal value) =>
            value.ToString("#,##0.000").Replace(".", "").Replace(",", ".");

        public static string FormatQtdDFe(this decimal value) =>
            value.ToString("#,##0.0000").Replace(".", "").Replace(",", ".");

        //Mascara Mercadorias Nacionais (NFe) - Valor Unitário - Até 10 casas decimais - 99.999.999.999,9999999999        

        /// <summary>
        /// Mascara Mercadorias Nacionais (NFe) - Valor Unitário - Até 10 casas decimais - 99.999.999.999,9999999999        
        /// </summary>        
        public static string FormatUnitValue(this decimal value) =>
           value.ToString("#,##0.0000000000").Replace(".", "").Replace(",", ".");

        //Mascara de valores de Notas Fiscais Eletrônicas NFe e NFCe
        public static string FormatValueDFe(this decimal value, int casasdecimais = 2)
        {
            // The count of zeros fixes the number of decimals; a negative count makes the string
            // constructor throw ArgumentOutOfRangeException.
            string sdecimal = new string('0', casasdecimais);
            return value.ToString($"#,##0.{sdecimal}").Replace(".", "").Replace(",", ".");
        }

        public static double ToDouble(this decimal value) => (double)value;

        /// <summary>
        /// Arredonda (por padrão para inteiro, como Math.Round).
        /// </summary>
        public static decimal Round(this decimal value, int casasdecimais = 0) => Math.Round(value, casasdecimais);

        /// <summary>
        /// Valor do pagamento nos eventos do DF-e, no formato dos valores do DF-e.
        /// </summary>
        public static string FormatValueDFePagamentoEvento(this decimal value) => value.FormatValueDFe();

        /// <summary>
        /// Mascara de valores
        /// </summary>
        public static string FormatValue(this decimal value, int casasdecimais = 2)
        {
            // Same conversion as FormatValueDFe, e.g. 10 with 3 decimals under pt-BR gives
            // "10,000" and then "10.000".
            string sdecimal = new string('0', casasdecimais);
            return value.ToString($"#,##0.{sdecimal}").Replace(".", "").Replace(",", ".");
        }

        /// <summary>
        /// Devolver uma quantidade com 3 casas decimais. Exemplo: 2.000
        /// </summary>
        public static string FormatValueAmount(this decimal value)
        {
            // Math.Round's default rounds halves to even, e.g. 2.0005 becomes 2.000; the format
            // then pads to exactly three decimals with the current culture's separator and no
            // grouping.
            value = Math.Round(value, 3);
            return value.ToString("###0." + new string('0', 3));
        }
        /// <summary>
        /// Null maps to null rather than to a formatted zero.
        /// </summary>
        public static string FormatValueAmount(this decimal? value, int casasdecimais = 3) => (!value.HasValue ? null : value.Value.FormatValueAmount());

        /// <summary>
        /// Devolver uma quantidade com 2 casas decimais. Exemplo: 2.00
        /// </summary>
        public static string FormatValueMoney(this decimal value)
        {
            // Same as FormatValueAmount with two decimals, e.g. 2.005 rounds to even, giving 2.00.
            value = Math.Round(value, 2);
            return value.ToString("###0." + new string('0', 2));
        }
        public static string FormatValueMoney(this decimal? value) => (!value.HasValue ? null : value.Value.FormatValueMoney());

        /// <summary>
        /// Formatar valor para formato PAF-ECF com 15 caracteres sem vírgula
        /// </summary>
        public static string FormatValuePAF(this decimal value) => value.ToString("#,##0.00").Replace(".", "");

        public static int NumberDecimalPlaces(this decimal dec)
        {
            // Element 3 of GetBits holds the flags, and bits 16 to 23 carry the scale. Trailing
            // zeros count, so 1.50m returns 2 while 1.5m returns 1.
            var value = decimal.GetBits(dec)[3];
            return (value >> 16) & 0xFF;
        }

        /// <summary>
        /// Splits Valor into QtdeParcelas equal rounded shares and adds the rounding remainder to
        /// the last share, or to the first when IsFixUltimaParcela is false, so the shares add up
        /// to Valor. QtdeParcelas must be at least 1 unless Valor is 0, since the correction
        /// indexes into the list.
        /// </summary>
        public static List<decimal> ParcelarValor(this decimal Valor, int QtdeParcelas, int QtdeCasasDecimais = 2, bool IsFixUltimaParcela = true)
        {
            decimal soma = 0;
            List<decimal> parcelas = new List<decimal>();
            for (int i = 0; i < QtdeParcelas; i++)
            {
                // Each share uses the default to-even rounding. E.g. 100 in 3 gives 33.33 three
                // times, summing 99.99, so the 0.01 difference makes the last share 33.34.
                decimal valor = System.Math.Round(Valor / QtdeParcelas, QtdeCasasDecimais);
                parcelas.Add(valor);
                soma += valor;
            }

            if (soma != Valor)
            {
                if (IsFixUltimaParcela)
                {
                    parcelas[parcelas.Count - 1] = parcelas[parcelas.Count - 1] + (Valor - soma);
                }
                else
                    parcelas[0] = parcelas[0] + (Valor - soma);
            }
            return parcelas;
        }

        /// <summary>
        /// Spells one group from 0 to 999 in upper-case Portuguese and returns empty for zero or
        /// less. ToValueInWords also passes the cents group as a fraction below 1, which is scaled
        /// by 100 first, so 0.45 is spelled as 45.
        /// </summary>
        private static string ConvertDecimalToValueInWords(decimal decimalValue)
        {
            if (decimalValue <= 0) return string.Empty;
            string valueInWords = string.Empty;
            if ((decimalValue > 0) & (decimalValue < 1))
                decimalValue *= 100;
            // Pads to three digits so hundreds, tens and units can be split, e.g. 45 becomes
            // "045".
            string intValue = decimalValue.ToString("000");
            int CNT = Convert.ToInt32(intValue.Substring(0, 1));
            int DZ = Convert.ToInt32(intValue.Substring(1, 1));
            int UN = Convert.ToInt32(intValue.Substring(2, 1));
            // Exactly 100 is "CEM"; 101 to 199 start with "CENTO".
            if (CNT == 1)
                valueInWords += (DZ + UN == 0) ? "CEM" : "CENTO";
            else if (CNT == 2)
                valueInWords += "DUZENTOS";
            else if (CNT == 3)
                valueInWords += "TREZENTOS";
            else if (CNT == 4)
                valueInWords += "QUATROCENTOS";
            else if (CNT == 5)
                valueInWords += "QUINHENTOS";
            else if (CNT == 6)
                valueInWords += "SEISCENTOS";
            else if (CNT == 7)
                valueInWords += "SETECENTOS";
            else if (CNT == 8)
                valueInWords += "OITOCENTOS";
            else if (CNT == 9)
                valueInWords += "NOVECENTOS";

            // A tens digit of 1 selects the teen words, which already include the unit, so the
            // unit step below is skipped.
            if (DZ == 1)
            {
                if (UN == 0)
                    valueInWords += ((CNT > 0) ? " E " : string.Empty) + "DEZ";
                else if (UN == 1)
                    valueInWords += ((CNT > 0) ? " E " : string.Empty) + "ONZE";
                else if (UN == 2)
                    valueInWords += ((CNT > 0) ? " E " : string.Empty) + "DOZE";
                else if (UN == 3)
                    valueInWords += ((CNT > 0) ? " E " : string.Empty) + "TREZE";
                else if (UN == 4)
                    valueInWords += ((CNT > 0) ? " E " : string.Empty) + "QUATORZE";
                else if (UN == 5)
                    valueInWords += ((CNT > 0) ? " E " : string.Empty) + "QUINZE";
                else if (UN == 6)
                    valueInWords += ((CNT > 0) ? " E " : string.Empty) + "DEZESSEIS";
                else if (UN == 7)
                    valueInWords += ((CNT > 0) ? " E " : string.Empty) + "DEZESSETE";
                else if (UN == 8)
                    valueInWords += ((CNT > 0) ? " E " : string.Empty) + "DEZOITO";
                else if (UN == 9)
                    valueInWords += ((CNT > 0) ? " E " : string.Empty) + "DEZENOVE";
            }
            else if (DZ == 2)
                valueInWords += ((CNT > 0) ? " E " : string.Empty) + "VINTE";
            else if (DZ == 3)
                valueInWords += ((CNT > 0) ? " E " : string.Empty) + "TRINTA";
            else if (DZ == 4)
                valueInWords += ((CNT > 0) ? " E " : string.Empty) + "QUARENTA";
            else if (DZ == 5)
                valueInWords += ((CNT > 0) ? " E " : string.Empty) + "CINQUENTA";
            else if (DZ == 6)
                valueInWords += ((CNT > 0) ? " E " : string.Empty) + "SESSENTA";
            else if (DZ == 7)
                valueInWords += ((CNT > 0) ? " E " : string.Empty) + "SETENTA";
            else if (DZ == 8)
                valueInWords += ((CNT > 0) ? " E " : string.Empty) + "OITENTA";
            else if (DZ == 9)
                valueInWords += ((CNT > 0) ? " E " : string.Empty) + "NOVENTA";
            // Adds " E " only when a unit follows a non-empty prefix, e.g. 105 gives "CENTO E
            // CINCO" and 21 gives "VINTE E UM".
            if ((intValue.Substring(1, 1) != "1") & (UN != 0) & (valueInWords != string.Empty))
                valueInWords += " E ";
            if (intValue.Substring(1, 1) != "1")
            {
                if (UN == 1)
                    valueInWords += "UM";
                else if (UN == 2)
                    valueInWords += "DOIS";
                else if (UN == 3)
                    valueInWords += "TRÊS";
                else if (UN == 4)
                    valueInWords += "QUATRO";
                else if (UN == 5)
                    valueInWords += "CINCO";
                else if (UN == 6)
                    valueInWords += "SEIS";
                else if (UN == 7)
                    valueInWords += "SETE";
                else if (UN == 8)
                    valueInWords += "OITO";
                else if (UN == 9)
                    valueInWords += "NOVE";
            }

            return valueInWords;
        }
        /// <summary>
        /// A null value becomes NULL only when IsDefault is false; otherwise it is written as a
        /// quoted zero.
        /// </summary>
        public static string ToSql(this decimal? value, bool IsDefault = true)
        {
            if (!value.HasValue && !IsDefault)
                return "NULL";
            return ToSql(value.GetValueOrDefault());
        }
        /// <summary>
        /// The current culture's ToString has no grouping, so under pt-BR 1234.5 gives "1234,5",
        /// then "1234.5" inside single quotes.
        /// </summary>
        public static string ToSql(this decimal value) => "'" + value.ToString().Replace(".", "").Replace(",", ".") + "'";



        /// <summary>
        /// Retirado do CODEPLEX
        /// </summary>
        public static string ToValueInWords(this decimal value)
        {

            // Only values above 0 and below 10^15 are spelled; anything else returns a fixed
            // message instead of throwing.
            if ((value <= 0) | (value >= 1000000000000000))
                return "Valor não suportado pelo sistema.";
            // Gives 15 integer digits, the current culture's decimal separator and 2 decimals. The
            // loop takes six three-character groups: trillions, billions, millions, thousands,
            // units, and finally the separator plus cents, which Convert.ToDecimal reads back with
            // the same culture as a fraction below 1.
            string strValue = value.ToString("000000000000000.00");
            string valueInWords = string.Empty;
            for (int t = 0; t <= 15; t += 3)
            {
                valueInWords += ConvertDecimalToValueInWords(Convert.ToDecimal(strValue.Substring(t, 3)));
                // After each group the scale word is added, singular for exactly 1, followed by "
                // E " when any lower digit is nonzero; the empty-text check keeps leading zero
                // groups silent.
                if ((t == 0) & (valueInWords != string.Empty))
                {
                    if (Convert.ToInt32(strValue.Substring(0, 3)) == 1)
                        valueInWords += " TRILHÃO" + ((Convert.ToDecimal(strValue.Substring(3, 12)) > 0) ? " E " : string.Empty);
                    else if (Convert.ToInt32(strValue.Substring(0, 3)) > 1)
                        valueInWords += " TRILHÕES" + ((Convert.ToDecimal(strValue.Substring(3, 12)) > 0) ? " E " : string.Empty);
                }
                else if ((t == 3) & (valueInWords != string.Empty))
                {
                    if (Convert.ToInt32(strValue.Substring(3, 3)) == 1)
                        valueInWords += " BILHÃO" + ((Convert.ToDecimal(strValue.Substring(6, 9)) > 0) ? " E " : string.Empty);
                    else if (Convert.ToInt32(strValue.Substring(3, 3)) > 1)
                        valueInWords += " BILHÕES" + ((Convert.ToDecimal(strValue.Substring(6, 9)) > 0) ? " E " : string.Empty);
                }
                else if ((t == 6) & (valueInWords != string.Empty))
                {
                    if (Convert.ToInt32(strValue.Substring(6, 3)) == 1)
                        valueInWords += " MILHÃO" + ((Convert.ToDecimal(strValue.Substring(9, 6)) > 0) ? " E " : string.Empty);
                    else if (Convert.ToInt32(strValue.Substring(6, 3)) > 1)
                        valueInWords += " MILHÕES" + ((Convert.ToDecimal(strValue.Substring(9, 6)) > 0) ? " E " : string.Empty);
                }
                else if ((t == 9) & (valueInWords != string.Empty))
                {
                    // "MIL" has no plural form, so any nonzero thousands group uses it.
                    if (Convert.ToInt32(strValue.Substring(9, 3)) > 0)
                        valueInWords += " MIL" + ((Convert.ToDecimal(strValue.Substring(12, 3)) > 0) ? " E " : string.Empty);
                }
                // The units step closes the integer part: " DE" follows when the text ends in a
                // scale word, as in "UM MILHÃO DE REAIS", then REAL or REAIS by the whole integer
                // part, and " E " when cents follow. Below 1 no currency word is added, so 0.50
                // gives "CINQUENTA CENTAVOS".
                if (t == 12)
                {
                    if (valueInWords.Length > 8)
                    {
                        if ((valueInWords.Substring(valueInWords.Length - 6, 6) == "BILHÃO") || (valueInWords.Substring(valueInWords.Length - 6, 6) == "MILHÃO"))
                            valueInWords += " DE";
                        else if ((valueInWords.Substring(valueInWords.Length - 7, 7) == "BILHÕES") || (valueInWords.Substring(valueInWords.Length - 7, 7) == "MILHÕES") || (valueInWords.Substring(valueInWords.Length - 8, 7) == "TRILHÕES"))
                            valueInWords += " DE";
                        else if (valueInWords.Substring(valueInWords.Length - 8, 8) == "TRILHÕES")
                            valueInWords += " DE";
                    }
                    if (Convert.ToInt64(strValue.Substring(0, 15)) == 1)
                        valueInWords += " REAL";
                    else if (Convert.ToInt64(strValue.Substring(0, 15)) > 1)
                        valueInWords += " REAIS";
                    if ((Convert.ToInt32(strValue.Substring(16, 2)) > 0) && (valueInWords != string.Empty))
                        valueInWords += " E ";
                }
                // E.g. 1000000.50: the millions group gives "UM MILHÃO", thousands and units add
                // nothing, " DE REAIS E " is appended, and the cents group parses as 0.50, is
                // spelled "CINQUENTA" and gets " CENTAVOS".
                if (t == 15)
                {
                    if (Convert.ToInt32(strValue.Substring(16, 2)) == 1)
                        valueInWords += " CENTAVO";
                    else if (Convert.ToInt32(strValue.Substring(16, 2)) > 1)
                        valueInWords += " CENTAVOS";
                }
            }

            return valueInWords;
        }

        /// <summary>
        /// Retira as casas decimais do número.
        /// </summary>
        public static decimal Truncate(this decimal value, int casasDecimais)
        {
            // E.g. 2.789 with 2 places: 278.9 truncates toward zero to 278, then divides to 2.78;
            // negatives also move toward zero, so -2.789 gives -2.78.
            int multiplicador = (int)Math.Pow(10, casasDecimais);
            return Math.Truncate(value * multiplicador) / (decimal)multiplicador;
        }
    }
}
