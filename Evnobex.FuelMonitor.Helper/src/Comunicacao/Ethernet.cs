/*
 * Sends ASCII commands to a device over an IPv4 stream socket and returns its reply as text.
 * SendCommand first calls TryConnect, which creates the socket if needed and connects with a
 * two-second limit, reusing the open connection on later calls. A socket error while sending tears
 * the connection down, so the next call reconnects from scratch. Once StopRequested is set, every
 * call returns an empty string without touching the network.
 */
using NLog;
using System.Net.Sockets;
using System.Text;
using Evnobex.FuelMonitor.Helper.Core;

namespace Evnobex.FuelMonitor.Helper.Comunicacao;

public class Ethernet : IComunicacao
{
    /// <summary>
    /// Null until the first TryConnect and again after a failed connect or ForceDisconect;
    /// TryConnect creates a new one whenever it is null.
    /// </summary>
    private Socket _connection;
    private readonly string _endereco;
    private readonly Logger _logger;
    private readonly int _porta;
    private readonly ProtocolType _protocol;

    public Ethernet(string endereco, int porta, ProtocolType protocol = ProtocolType.IP)
    {
        _logger = LogManager.GetLogger(GetType().FullName);
        _endereco = endereco;
        _porta = porta;
        _protocol = protocol;
    }

    private void ForceDisconect()
    {
        // Errors are swallowed so disposal never throws; a failure before the last step leaves the
        // field holding the old socket.
        try
        {
            _connection.Shutdown(SocketShutdown.Both);
            _connection.Close();
            _connection.Dispose();
            _connection = null;
        }
        catch
        {
        }
    }

    #region IComunicacao Members

    /// <summary>
    /// Drops bytes still pending from an earlier reply, sends, waits the whole timeout and then does
    /// one read of whatever has arrived; a reply that arrives later is lost. The buffer argument is
    /// not used.
    /// </summary>
    public string SendCommand(string comando, int timeout, int buffer = 1024)
    {
        var cmd = "";
        if (TryConnect())
        {
            try
            {
                var data = Encoding.ASCII.GetBytes(comando);
                while (_connection.Available > 0) _connection.Receive(new byte[_connection.Available]);
                _connection.Send(data);
                // This sleep is the only wait, and a single Receive of up to 64 KiB follows, so a
                // reply split across several packets can come back partial.
                Thread.Sleep(timeout);
                if (_connection.Available > 0)
                {
                    var received = new byte[65536];
                    var size = _connection.Receive(received);
                    cmd = Encoding.ASCII.GetString(received, 0, size);
                }

                return cmd;
            }
            catch (SocketException ex)
            {
                // On a socket error the connection is dropped and the method falls through to
                // return an empty string instead of throwing.
                ForceDisconect();
                _logger.Error(ex, "Erro ao enviar comando!\nComando:" + comando);
            }
            catch (Exception ex)
            {
                // Any other error is logged and rethrown with the socket left as it was.
                _logger.Error(ex, "Erro ao enviar comando!\nComando:" + comando);
                throw;
            }
        }

        return ""; //Cria essa mensagem que essa não é para ser utilizada, a idéia é que o sistema não trave no wait da thread da automação
    }

    public bool TryConnect()
    {
        if (StopRequested) return false;
        try
        {
            // AddressFamily.InterNetwork limits the socket to IPv4.
            if (_connection == null) _connection = new Socket(AddressFamily.InterNetwork, SocketType.Stream, _protocol);
            if (!_connection.Connected)
            {
                // The token cancels the connect after two seconds, which surfaces as the
                // OperationCanceledException caught below.
                using var token = new CancellationTokenSource(TimeSpan.FromSeconds(2));
                _logger.Info($"Iniciando conexão com o host {_endereco}:{_porta}");
                _connection.ConnectAsync(_endereco, _porta, token.Token).GetAwaiter().GetResult();
                _logger.Info($"Conexão com o host {_endereco}:{_porta} estabelecida!");
            }

            return true;
        }
        catch (OperationCanceledException ex)
        {
            _logger.Error(ex, $"Não foi possível conectar com o host {_endereco}:{_porta}!");
            // The socket that failed to connect is discarded so the next attempt starts with a new
            // one.
            _connection.Dispose();
            _connection = null;
            // A timed-out connect reaches the caller as TimeoutException, while other connect
            // failures only return false.
            throw new TimeoutException("Conexão expirou em 3 ms.");
        }
        catch (Exception ex)
        {
            _logger.Error(ex, $"Não foi possível conectar com o host {_endereco}:{_porta}!");
            _connection.Dispose();
            _connection = null;
        }

        return false;
    }

    public bool StopRequested { get; set; }

    #endregion

    #region IDisposable Members

    public void Dispose()
    {
        _logger.Info($"Fechando a conexão com o host {_endereco}:{_porta}");
        ForceDisconect();
        _logger.Info($"Conexão com o host {_endereco}:{_porta} fechada!");
    }

    #endregion
}
