/*
 * Wraps a serial port as an IComunicacao transport. TryConnect opens the port on the first send,
 * and it stays open until Dispose. Each SendCommand writes the command as text and returns the
 * buffered input after a fixed wait.
 */
using System.IO.Ports;
using NLog;
using Evnobex.FuelMonitor.Helper.Core;

namespace Evnobex.FuelMonitor.Helper.Comunicacao;

public class Serial : IComunicacao
{
    private readonly Logger _logger;
    private readonly SerialPort _serialPort;

    public Serial(SerialPort portdata)
    {
        _logger = LogManager.GetLogger(GetType().FullName);
        // Only the port name and a nonzero baud rate are checked; the other settings are copied
        // without checks.
        if (string.IsNullOrEmpty(portdata.PortName)) throw new Exception("Informado nome de porta serial inválida!");
        if (portdata.BaudRate == 0) throw new Exception("Informado valor de Baud Rate inválido!");
        // A new SerialPort is built from these five settings, so the argument object itself is
        // never opened.
        _serialPort = new SerialPort(portdata.PortName, portdata.BaudRate, portdata.Parity, portdata.DataBits,
            portdata.StopBits);
    }

    #region IComunicacao Members

    /// <summary>
    /// Clears pending input and output, writes, waits the full timeout, then returns whatever
    /// text is buffered; it may hold a partial reply. The buffer argument is not used.
    /// </summary>
    public string SendCommand(string comando, int timeout, int buffer = 1024)
    {
        if (TryConnect())
        {
            _serialPort.DiscardInBuffer();
            _serialPort.DiscardOutBuffer();
            // Write and ReadExisting sit outside any try, so an I/O error reaches the caller.
            _serialPort.Write(comando);
            Thread.Sleep(timeout);
            return _serialPort.ReadExisting();
        }

        // Returned when a stop was requested or the port could not be opened.
        return "";
    }

    public bool TryConnect()
    {
        if (StopRequested) return false;
        try
        {
            if (!_serialPort.IsOpen)
            {
                _logger.Info("Iniciando conexão com a porta serial: " + _serialPort.PortName);
                _serialPort.Open();
                _logger.Info("Conexão com a porta serial " + _serialPort.PortName + " estabelecida!");
            }

            return true;
        }
        catch (Exception ex)
        {
            // Open failures are only logged; the caller gets false, and SendCommand returns an
            // empty string.
            _logger.Error(ex, "Não foi possível conectar com a porta serial " + _serialPort.PortName + "!");
        }

        return false;
    }

    public bool StopRequested { get; set; }

    #endregion

    #region IDisposable Members

    public void Dispose()
    {
        _logger.Info("Fechando a conexão com a porta serial: " + _serialPort.PortName);
        _serialPort.Close();
        _serialPort.Dispose();
        _logger.Info("Conexão com a porta serial (" + _serialPort.PortName + ") fechada!");
    }

    #endregion
}
