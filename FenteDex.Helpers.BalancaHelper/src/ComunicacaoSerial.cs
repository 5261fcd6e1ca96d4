using System;
using System.IO.Ports;
using System.Linq;
using FenteDex.Helpers.BalancaHelper.Comandos;

namespace FenteDex.Helpers.BalancaHelper
{
    /// <summary>
    /// T supplies the command bytes for one scale brand and needs a parameterless constructor,
    /// because one instance is created per connection.
    /// </summary>
    public class ComunicacaoSerial<T> : IDisposable where T : IComandos, new()
    {
        private T _comandos = new T();
        private SerialPort _serialPort { get; set; }

        /// <summary>
        /// Construtor da classe com os parametros da porta serial
        /// </summary>
        /// <param name="portName">Nome da porta serial (ex: "COM1"), no caso de serial USB, o nome da porta é a mesma que a detectada no gerenciador de dispositivos do windows</param>
        /// <param name="baudRate">Velocidade de comunicação em bits por segundo (ex: 9600)</param>
        /// <param name="parity">Paridade da comunicação (ex: Parity.None)</param>
        /// <param name="dataBits">Número de bits de dados (ex: 8)</param>
        /// <param name="stopBits">Número de bits de parada (ex: StopBits.One)</param>
        public ComunicacaoSerial(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
        {
            // The port opens in the constructor, so a busy or missing port makes construction
            // throw and no instance exists with a closed port.
            _serialPort = new SerialPort(portName, baudRate, parity, dataBits, stopBits);
            _serialPort.Open();

        }

        public void Dispose()
        {
            if (_serialPort != null)
            {
                _serialPort.Close();
                _serialPort.Dispose();
            }
        }

        /// <summary>
        /// Must not be called after Dispose, since the port is then closed.
        /// </summary>
        public string GetPeso()
        {

            byte[] commandBytes = { _comandos.CapturaPeso };
            _serialPort.Write(commandBytes, 0, commandBytes.Length);

            // *** aguarda, sem ocupar a CPU, até que o quadro de resposta chegue ***

            // Lê os bytes do buffer até o fim do quadro (ETX)
            string response = _serialPort.ReadTo("\u0003");
            if (!string.IsNullOrEmpty(response))
            {
                var dadosDaBalanca = response.Split(new[] { '\u0002', '\u0003' }, StringSplitOptions.RemoveEmptyEntries);
                if (dadosDaBalanca.Length == 1)
                    return dadosDaBalanca.FirstOrDefault();
                else return string.Empty;
            }
            return string.Empty;
        }
    }
}
