/*
 * Transport contract: send a command and get the reply within a timeout and buffer (1024 by
 * default), try to connect, and flag a stop.
 */
namespace Evnobex.FuelMonitor.Helper.Core;
public interface IComunicacao : IDisposable
{
    string SendCommand(string comando, int timeout, int buffer = 1024);
    bool TryConnect();
    Boolean StopRequested { get; set; }
}
