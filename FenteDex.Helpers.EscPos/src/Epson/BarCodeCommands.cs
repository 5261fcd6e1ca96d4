using System.Linq;
using System.Text;
using FenteDex.Helpers.EscPos.Interfaces.Commands;

namespace FenteDex.Helpers.EscPos.Epson
{
    public class BarCodeCommands : BaseCommands, IBarCodeCommands
    {
        public byte[] SetWidht(BarCodeWidth width)
        {
            return new[] { GS, (byte)0x77, (byte)width };
        }

        public byte[] SetHeight(int height)
        {
            return new[] { GS, (byte)0x68, (byte)height };
        }

        public byte[] SetPosition(BarCodeHri position)
        {
            return new[] { GS, (byte)0x48, (byte)position };
        }

        public byte[] SetData(BarCodeType type, string data)
        {
            // GS k m n d1..dn. O CODE128 exige o conjunto de caracteres no início dos dados: "{C"
            // compacta pares de dígitos (a chave de 44 dígitos cabe em 80 mm), "{B" leva o texto.
            byte[] dados;
            if (data.Length % 2 == 0 && data.All(char.IsDigit))
                dados = new byte[] { 0x7B, 0x43 }.Concat(Enumerable.Range(0, data.Length / 2).Select(i => (byte)int.Parse(data.Substring(i * 2, 2)))).ToArray();
            else
                dados = new byte[] { 0x7B, 0x42 }.Concat(Encoding.ASCII.GetBytes(data)).ToArray();

            return new[] { GS, (byte)0x6B, (byte)type, (byte)dados.Length }.Concat(dados).ToArray();
        }

        public byte[] SetFont(BarCodeHriFont font)
        {
            return new[] { GS, (byte)0x66, (byte)font };
        }
    }
}
