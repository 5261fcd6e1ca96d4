// Stand-in for QrCode.Net (Gma.QrCodeNet.Encoding), not the real library: the encoder, the error
// correction levels and the module matrix FenteDex.Helpers.TEF uses, with the encoding handed on to QRCoder.
using QRCoder;

namespace Gma.QrCodeNet.Encoding
{
    public enum ErrorCorrectionLevel
    {
        L,
        M,
        Q,
        H
    }

    /// <summary>
    /// Dark (true) and light modules of a QR code, without quiet zone.
    /// </summary>
    public class BitMatrix
    {
        private readonly bool[,] mModulos;

        public BitMatrix(bool[,] modulos)
        {
            mModulos = modulos;
        }

        public int Width => mModulos.GetLength(0);

        public bool this[int x, int y] => mModulos[x, y];
    }

    public class QrCode
    {
        public QrCode(BitMatrix matrix)
        {
            Matrix = matrix;
        }

        public BitMatrix Matrix { get; }
    }

    public class QrEncoder
    {
        private readonly ErrorCorrectionLevel mNivel;

        public QrEncoder(ErrorCorrectionLevel nivel)
        {
            mNivel = nivel;
        }

        public QrCode Encode(string conteudo)
        {
            using (var gerador = new QRCodeGenerator())
            using (var dados = gerador.CreateQrCode(conteudo, (QRCodeGenerator.ECCLevel)System.Enum.Parse(typeof(QRCodeGenerator.ECCLevel), mNivel.ToString())))
            {
                // QRCoder's matrix carries a quiet zone of 4 modules on each side.
                const int zona = 4;
                var linhas = dados.ModuleMatrix;
                var tamanho = linhas.Count - 2 * zona;
                var modulos = new bool[tamanho, tamanho];
                for (var y = 0; y < tamanho; y++)
                    for (var x = 0; x < tamanho; x++)
                        modulos[x, y] = linhas[y + zona][x + zona];
                return new QrCode(new BitMatrix(modulos));
            }
        }
    }
}
