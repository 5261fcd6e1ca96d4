/*
 * Supplies the one-byte weight-request command used for Toledo scales.
 */
namespace FenteDex.Helpers.BalancaHelper.Comandos
{
    public class Toledo : IComandos
    {
        public byte CapturaPeso
        {
            get
            {
                // Sent alone over the serial port to request a weight reading.
                return 0x05;
            }
        }
    }
}
