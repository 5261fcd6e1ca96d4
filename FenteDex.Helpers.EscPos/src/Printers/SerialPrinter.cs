/*
 * The constructor opens the named serial port at the given baud rate, leaving other settings at
 * SerialPort's defaults, and points BasePrinter's Writer and Reader at the port's stream. Disposal
 * closes the port and then waits 250 ms.
 */
using System.IO.Ports;
using System.Threading.Tasks;

namespace FenteDex.Helpers.EscPos.Printers
{
    public class SerialPrinter : BasePrinter
    {
        private SerialPort _serialPort;

        public SerialPrinter(string portName, int baudRate)
        {
            _serialPort = new SerialPort(portName, baudRate);
            _serialPort.Open();
            Writer = new System.IO.BinaryWriter(_serialPort.BaseStream);
            Reader = new System.IO.BinaryReader(_serialPort.BaseStream);
        }

        protected override void OverridableDispose()
        {
            _serialPort?.Close();
            _serialPort?.Dispose();
            Task.Delay(250).Wait();
        }
    }
}
