// Stand-in for the Zebra SDK's printer connections (Zebra.Sdk.Comm), not the real thing.
// Open, Write and Close send raw bytes (ZPL) to the printer; any failure is a ConnectionException.
using System;
using System.IO;
using System.Net.Sockets;

namespace Zebra.Sdk.Comm
{
    public class ConnectionException : Exception
    {
        public ConnectionException(string message, Exception inner = null) : base(message, inner) { }
    }

    public abstract class Connection
    {
        protected Stream Stream { get; set; }

        protected abstract Stream OpenStream();

        public void Open()
        {
            try
            {
                Stream = OpenStream();
            }
            catch (Exception ex) when (!(ex is ConnectionException))
            {
                throw new ConnectionException(ex.Message, ex);
            }
        }

        public void Write(byte[] data)
        {
            if (Stream == null)
                throw new ConnectionException("Conexão não aberta");
            try
            {
                Stream.Write(data, 0, data.Length);
                Stream.Flush();
            }
            catch (Exception ex)
            {
                throw new ConnectionException(ex.Message, ex);
            }
        }

        public virtual void Close()
        {
            Stream?.Dispose();
            Stream = null;
        }
    }

    /// <summary>A network printer: raw TCP to address:port.</summary>
    public class TcpConnection : Connection
    {
        private readonly string address;
        private readonly int port;
        private TcpClient client;

        public TcpConnection(string address, int port)
        {
            this.address = address;
            this.port = port;
        }

        protected override Stream OpenStream()
        {
            client = new TcpClient();
            client.Connect(address, port);
            return client.GetStream();
        }

        public override void Close()
        {
            base.Close();
            client?.Close();
            client = null;
        }
    }

    /// <summary>A printer reached through a device path (e.g. /dev/usb/lp0).</summary>
    public class UsbConnection : Connection
    {
        private readonly string path;

        public UsbConnection(string path)
        {
            this.path = path;
        }

        protected override Stream OpenStream() => new FileStream(path, FileMode.Open, FileAccess.Write);
    }

    /// <summary>A printer through the Windows driver; there is none here, so it does not open.</summary>
    public class DriverPrinterConnection : Connection
    {
        private readonly string printerName;

        public DriverPrinterConnection(string printerName)
        {
            this.printerName = printerName;
        }

        protected override Stream OpenStream() => throw new ConnectionException("Driver de impressora não disponível: " + printerName);
    }

    /// <summary>A Bluetooth printer; no Bluetooth stack is joined up here, so it does not open.</summary>
    public class BluetoothConnection : Connection
    {
        private readonly string address;

        public BluetoothConnection(string address)
        {
            this.address = address;
        }

        protected override Stream OpenStream() => throw new ConnectionException("Bluetooth não disponível: " + address);
    }
}
