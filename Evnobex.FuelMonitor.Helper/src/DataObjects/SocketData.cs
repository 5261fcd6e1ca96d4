/*
 * Holds socket settings; only SocketType has a default, Stream, and the rest start at their type
 * defaults.
 */
using System.Net.Sockets;

namespace Evnobex.FuelMonitor.Helper.DataObjects;

public class SocketData
{
    public AddressFamily AddressFamily { get; set; }
    public string HostAddress { get; set; }
    public int Port { get; set; }
    public ProtocolType ProtocolType { get; set; }
    public SocketType SocketType { get; set; } = SocketType.Stream;
}
