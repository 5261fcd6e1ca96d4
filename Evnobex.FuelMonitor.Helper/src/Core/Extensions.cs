using System.Text;

namespace Evnobex.FuelMonitor.Helper.Core;

public static class Extensions
{
    /// <summary>
    /// Anything from the first "KK" on is dropped before the checksum is computed and appended.
    /// </summary>
    public static string AddCheckSum(this string str)
    {
        if (str.Contains("KK")) str = str.Substring(0, str.IndexOf("KK"));
        var chkSum = GetCheckSum(str);
        return str + chkSum;
    }

    /// <summary>
    /// Sums the character codes and keeps the last two hex digits, e.g. "AB" gives 65+66=131=0x83,
    /// so "83". A single-character string whose sum is below 16 yields one digit, and Substring
    /// then throws.
    /// </summary>
    public static string GetCheckSum(this string str)
    {
        var chksum = 0;
        for (var i = 0; i < str.Length; i++)
            chksum += Convert.ToChar(str.Substring(i, 1));
        var cheksumHex = chksum.ToString("X");
        return cheksumHex.Substring(cheksumHex.Length - 2);
    }

    /// <summary>
    /// Converte valor para string Byte
    /// </summary>
    /// <param name="bytes">quantidade de bytes que deverá referenciar</param>
    /// <returns></returns>
    public static string ToStringByte(this string Value, int bytes)
    {
        // Example: "12.34" with 3 bytes becomes "001234" and then "0 18 52", each pair read as hex
        // and written in decimal.
        var ret = new StringBuilder();

        //Elimina caracteres especiais básicos "Ponto e Vírgula"
        Value = Value.Replace(".", string.Empty).Replace(",", string.Empty);

        //Preenche a String de Entrada com Zeros a Esquerda de acordo com a Quantidade de Bytes desejados
        Value = Value.PadLeft(bytes * 2, '0');

        //Retorna o Valor Convertido.
        for (var i = 0; i < Value.Length; i += 2)
            ret.AppendFormat("{0} ", Convert.ToByte(Value.Substring(i, 2), 16));
        return ret.ToString().TrimEnd();
    }
}
