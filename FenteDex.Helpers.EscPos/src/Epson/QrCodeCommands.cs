using System.Linq;
using System.Text;
using FenteDex.Helpers.EscPos.Interfaces.Commands;

namespace FenteDex.Helpers.EscPos.Epson
{
    /// <summary>
    /// GS ( k pL pH cn fn ...: funções 165, 167, 169, 180 e 181 do símbolo QR Code (cn = 49).
    /// </summary>
    public class QrCodeCommands : BaseCommands, IQrCodeCommands
    {
        public byte[] SetModel(int n)
        {
            // n = 49 modelo 1, 50 modelo 2.
            return new[] { GS, (byte)0x28, (byte)0x6B, (byte)4, (byte)0, (byte)0x31, (byte)0x41, (byte)n, (byte)0 };
        }

        public byte[] SetSize(int n)
        {
            // Function 167 sets the module size in dots.
            return new[] { GS, (byte)0x28, (byte)0x6B, (byte)3, (byte)0, (byte)0x31, (byte)0x43, (byte)n };
        }

        public byte[] SetErroLevel(int n)
        {
            // n = 48 (L), 49 (M), 50 (Q), 51 (H).
            return new[] { GS, (byte)0x28, (byte)0x6B, (byte)3, (byte)0, (byte)0x31, (byte)0x45, (byte)n };
        }

        public byte[] SetData(string data)
        {
            var dados = Encoding.UTF8.GetBytes(data);
            // pL pH count cn, fn and m as well as the data. 100 UTF-8 bytes give 103, sent as 103,
            // 0, and 300 give 303, sent as 47, 1.
            var tamanho = dados.Length + 3;
            return new[] { GS, (byte)0x28, (byte)0x6B, (byte)(tamanho % 256), (byte)(tamanho / 256), (byte)0x31, (byte)0x50, (byte)0x30 }.Concat(dados).ToArray();
        }

        public byte[] PrintBuffer()
        {
            // Function 181 prints the symbol stored by SetData, so it must be sent after SetData.
            return new[] { GS, (byte)0x28, (byte)0x6B, (byte)3, (byte)0, (byte)0x31, (byte)0x51, (byte)0x30 };
        }
    }
}
