using System;

namespace Evnobex.FuelMonitor.Helper.Comandos
{
    /// <summary>
    /// Base for device commands: the command text, how long to wait for the reply, and the Retorno
    /// template used to find field positions.
    /// </summary>
    public class ComandoBase
    {
        public enum enum_Direction
        {
            Left,
            Right
        }

        public string Cmd { get; set; }
        public string Indice_Resposta { get; set; }
        public int Timeout { get; set; }
        public string Retorno { get; set; }

        /// <summary>
        /// Captura um valor de acordo com a indexação e valor pré-informado.
        /// </summary>
        /// <param name="resposta">Resposta que será utilizada como base para capturar os input_Values[conveniência]</param>
        /// <param name="indice">Indexação de onde começa a ler o input_Values[conveniência]</param>
        public string GetIndiceValue(string resposta, string indice, string retornoOverride = "")
        {
            // A field's position is where its marker appears in the template; the same span is cut
            // from the reply. Example: template "AABBB" with marker "BBB" reads reply characters 2
            // to 4.
            if (string.IsNullOrEmpty(resposta)) return string.Empty;

            if (string.IsNullOrEmpty(indice)) return string.Empty;

            var strRetorno = string.IsNullOrEmpty(retornoOverride) ? this.Retorno : retornoOverride;

            var posicao = strRetorno.IndexOf(indice, StringComparison.Ordinal);
            if (posicao <= -1) return string.Empty;

            var valueposition = posicao;

            //Proteção caso o comando tenha estourado o tamanho do retorno da automação
            if (valueposition + indice.Length > strRetorno.Length) return string.Empty;

            // Replies shorter than the template give an empty string for every field, so truncated
            // replies leave them blank.
            if (resposta.Length < strRetorno.Length) return string.Empty;

            return resposta.Substring(valueposition, indice.Length).Trim();
        }

        /// <summary>
        /// Faz a interpretação de ponto flutuante recebido em hexa.
        /// Algumas automações enviam esta informação como "?2l1O?"
        /// </summary>
        /// <param name="value">Valor Hexadecimal para ser convertido em decimal real</param>
        public Decimal GetPontoFlutuante(string value)
        {
            // A value framed by "?" is taken as 0.
            if (value.StartsWith("?") && value.EndsWith("?")) return decimal.Parse("0");

            var valueStringBinaria = string.Empty;
            // Each hex digit turns into its binary bits; the result is read as IEEE single
            // precision: 1 sign bit, 8 exponent bits biased by 127, then the mantissa.
            foreach (var cHexa in value)
            {
                var valueString = "" + Convert.ToString(Convert.ToInt32(cHexa.ToString(), 16), 2);
                valueStringBinaria += string.Format("{0:X4}", valueString).PadLeft(4, '0');
            }

            var sinal = valueStringBinaria.Substring(0, 1);
            var expoente = Convert.ToInt32(valueStringBinaria.Substring(1, 8), 2);
            var mantissa = Convert.ToInt32(valueStringBinaria.Substring(9, valueStringBinaria.Length - 9), 2);

            decimal valorFator;
            decimal valorMantissa;
            decimal valorTotal;

            valorFator = Convert.ToDecimal(Math.Pow(2, (expoente - 127)));
            // The mantissa is scaled by 2^23 and rounded to 4 places before the implicit 1 is
            // added, e.g. "40490FDB" gives 2 * 1.5708 = 3.14.
            valorMantissa = 1 + Math.Round(Convert.ToDecimal(mantissa) / Convert.ToDecimal(8388608), 4);
            valorTotal = Math.Round(Convert.ToDecimal(valorFator * valorMantissa), 2);

            if (sinal == "1") valorTotal = valorTotal * -1;

            return valorTotal;
        }

        /// <summary>
        /// Verifica uma string, remove os carateres à Esquerda ou Direita, devolve e altera a string de entrada
        /// </summary>
        public string GetValueStrAndUpdate(ref string resposta, int lenghtStr, enum_Direction eDirecao)
        {
            // Cuts lenghtStr characters from the chosen end and leaves the remainder in resposta;
            // a length larger than the string throws.
            if (eDirecao == enum_Direction.Right)
            {
                var ret = resposta.Substring(resposta.Length - lenghtStr, lenghtStr);
                resposta = resposta.Substring(0, resposta.Length - lenghtStr);
                return ret;
            }
            else
            {
                var ret = resposta.Substring(0, lenghtStr);
                resposta = resposta.Substring(lenghtStr);
                return ret;
            }
        }
    }
}
