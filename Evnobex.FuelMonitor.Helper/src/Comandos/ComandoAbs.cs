/*
 * Turns one fixed-layout fuelling reply from a device into an Abastecimento. Each Indice_ property
 * holds a marker that GetIndiceValue finds in the Retorno template, and the reply text at the same
 * position and length is that field. Numbers arrive as digit strings and get a comma inserted a
 * set number of places from the right before parsing. Quantity is derived from total over unit
 * price. ParseAbs runs every getter on the same reply and derives the starting totalizer when the
 * reply has none.
 */
using Evnobex.FuelMonitor.BaseModels;

namespace Evnobex.FuelMonitor.Helper.Comandos
{
    public class ComandoAbs : ComandoBase
    {
        /// <summary>
        /// Filler text removed from a FID value before checking it; if nothing remains, the FID
        /// counts as absent.
        /// </summary>
        public string CaracterErro { get; set; }

        public bool IsLeituraEstendida { get; set; }

        /// <summary>
        /// Each Indice_ string is searched for in Retorno, and its position and length pick the
        /// field out of the reply, e.g. with Retorno "PPBB" and Indice_Bico "BB", the reply "0107"
        /// gives "07"; a missing marker or a reply shorter than Retorno gives an empty string.
        /// </summary>
        public string Indice_Ano { get; set; }
        public string Indice_Bico { get; set; }
        public string Indice_CodigoVirgulaTL { get; set; }
        public string Indice_CodigoVirgulaVL { get; set; }
        public string Indice_CodigoVirgulaPU { get; set; }
        public string Indice_Dia { get; set; }
        public string Indice_EncerranteFinal { get; set; }
        public string Indice_EncerranteInicial { get; set; }
        public string Indice_Hora { get; set; }
        public string Indice_IDIdentFID1 { get; set; }
        public string Indice_IDIdentFID2 { get; set; }
        public string Indice_Mes { get; set; }
        public string Indice_Minuto { get; set; }
        public string Indice_Segundo { get; set; }
        public string Indice_PrecoUnitario { get; set; }
        public string Indice_Registro { get; set; }
        public string Indice_Tempo { get; set; }
        public string Indice_TotalDinheiro { get; set; }
        public string Indice_TotalLitros { get; set; }

        private string GetBicoCodigo(string resposta) => GetIndiceValue(resposta, this.Indice_Bico);

        private string GetCodigoVirgulaVL(string resposta) => GetIndiceValue(resposta, this.Indice_CodigoVirgulaVL);

        private string GetCodigoVirgulaPU(string resposta) => GetIndiceValue(resposta, this.Indice_CodigoVirgulaPU);

        private DateTime GetDataMovimento(string resposta)
        {
            // Only year, month and second get fallbacks below, so an empty day, hour or minute
            // leaves a string that Parse rejects with FormatException.
            var ano = GetIndiceValue(resposta, this.Indice_Ano);
            var dia = GetIndiceValue(resposta, this.Indice_Dia);
            var hora = GetIndiceValue(resposta, this.Indice_Hora);
            var mes = GetIndiceValue(resposta, this.Indice_Mes);
            var minuto = GetIndiceValue(resposta, this.Indice_Minuto);
            var segundo = GetIndiceValue(resposta, this.Indice_Segundo);

            //Adiciona as informações mínimas para teste
            if (string.IsNullOrEmpty(ano)) ano = DateTime.Now.Year.ToString("00");

            // ToString("00") pads a one-digit month to two digits and leaves a four-digit year
            // whole.
            if (string.IsNullOrEmpty(mes)) mes = DateTime.Now.Month.ToString("00");

            if (string.IsNullOrEmpty(segundo)) segundo = "00";

            // Parsed with the current culture, so the day-first order of this string only holds
            // under a culture that reads dates day first.
            return DateTime.Parse($"{dia}/{mes}/{ano} {hora}:{minuto}:{segundo}");
        }

        private decimal GetEncerranteFinal(string resposta)
        {
            var val = GetIndiceValue(resposta, this.Indice_EncerranteFinal);
            if (string.IsNullOrEmpty(val)) return 0;

            // The last two digits become decimals, e.g. "1234567" becomes "12345,67" and 12345.67;
            // the comma acts as decimal separator only under a culture that uses it, and a
            // one-character value makes Insert throw ArgumentOutOfRangeException.
            val = val.Insert(val.Length - 2, ",");

            if (decimal.TryParse(val, out var result)) return result;

            return 0;
        }

        private decimal GetEncerranteInicial(string resposta)
        {
            var val = GetIndiceValue(resposta, this.Indice_EncerranteInicial);
            if (string.IsNullOrEmpty(val)) return 0;

            // Same two-decimal rule as the final totalizer.
            val = val.Insert(val.Length - 2, ",");

            // A 0 from here, whether the field was missing or unparsable, makes ParseAbs derive
            // the value from the final totalizer and the quantity.
            if (decimal.TryParse(val, out var result)) return result;

            return 0;
        }

        private string GetIdentFid1(string resposta)
        {
            // Both paths return the field as read, so unlike FID2 an all-filler value is returned
            // rather than null.
            var identfid1 = GetIndiceValue(resposta, this.Indice_IDIdentFID1);

            //Fix para caracteres nulos (000000000)
            if (!string.IsNullOrEmpty(this.CaracterErro))
                if (identfid1.Replace(this.CaracterErro, "").Any())
                    return identfid1;

            return GetIndiceValue(resposta, this.Indice_IDIdentFID1);
        }

        private string GetIdentFid2(string resposta)
        {
            // Returns null when CaracterErro is unset, the field is empty, or the value is only
            // CaracterErro, e.g. "000000000" with CaracterErro "0".
            var identfid2 = GetIndiceValue(resposta, this.Indice_IDIdentFID2);

            //Fix para caracteres nulos (000000000)
            if (!string.IsNullOrEmpty(this.CaracterErro))
                if (identfid2.Replace(this.CaracterErro, "").Any())
                    return identfid2;

            return null;
        }

        private decimal GetPU(string resposta)
        {
            var str = GetIndiceValue(resposta, this.Indice_PrecoUnitario);

            var numeroCasas = 0;

            //Converter para inteiro através do código vírgula para valor total
            if (!int.TryParse(GetCodigoVirgulaPU(resposta), out numeroCasas)) numeroCasas = 3; //Default

            // A value shorter than numeroCasas makes Insert throw ArgumentOutOfRangeException;
            // text that won't parse gives 0.
            if (decimal.TryParse(str.Insert(str.Length - numeroCasas, ","), out var resultado)) return resultado;

            return 0;
        }

        private decimal GetQuantidade(string resposta)
        {
            var totalDinheiro = GetValorTotal(resposta);
            var pu = GetPU(resposta);
            // E.g. 100.00 / 5.899 = 16.95202..., rounded to 16.952; a PU of 0 makes the division
            // throw DivideByZeroException.
            return Math.Round(totalDinheiro / pu, 3);
        }

        private decimal GetValorTotal(string resposta)
        {
            var str = GetIndiceValue(resposta, this.Indice_TotalDinheiro);

            var numeroCasas = 0;

            //Converter para inteiro através do código vírgula para valor total
            if (!int.TryParse(GetCodigoVirgulaVL(resposta), out numeroCasas)) numeroCasas = 2; //Default

            if (decimal.TryParse(str.Insert(str.Length - numeroCasas, ","), out var resultado)) return resultado;

            return 0;
        }

        public Abastecimento ParseAbs(string resposta)
        {
            // GetPU and GetValorTotal run twice here, once through GetQuantidade; both runs read
            // the same reply and agree.
            var res = new Abastecimento
            {
                BicoCodigo = GetBicoCodigo(resposta),
                DataMovimento = GetDataMovimento(resposta),
                EncerranteFinal = GetEncerranteFinal(resposta),
                EncerranteInicial = GetEncerranteInicial(resposta),
                IdentFid1 = GetIdentFid1(resposta),
                IdentFid2 = GetIdentFid2(resposta),
                Quantidade = GetQuantidade(resposta),
                StrFull = resposta.Trim(),
                ValorUntiario = GetPU(resposta),
                ValorTotal = GetValorTotal(resposta),
            };

            // A zero starting totalizer is rebuilt from the final one, e.g. 12345.67 - 16.952 =
            // 12328.718.
            if (res.EncerranteInicial == 0) res.EncerranteInicial = res.EncerranteFinal - res.Quantidade;

            return res;
        }
    }
}
