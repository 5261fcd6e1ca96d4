/*
 * Enumerates the transport kinds by string code and builds the matching IComunicacao from an
 * address and a port. Both network kinds create an Ethernet transport with ProtocolType.IP, so
 * they differ only in code and name. The serial kind uses the address as the port name.
 */
using System.IO.Ports;
using System.Net.Sockets;
using FenteDex.Library.BaseObjects;
using Evnobex.FuelMonitor.Helper.Comunicacao;
using Evnobex.FuelMonitor.Helper.Core;

namespace Evnobex.FuelMonitor.Helper.Enumeradores;

public class TipoComunicacao : Enumeration
{
    public TipoComunicacao()
    {
    }

    public TipoComunicacao(string code, string name) : base(code, name)
    {
    }

    #region << Public Fields >>

    public static readonly TipoComunicacao RedeIp = new RedeIpType();
    public static readonly TipoComunicacao RedeTcp = new RedeTcpType();
    public static readonly TipoComunicacao Serial = new SerialType();

    #endregion

    #region << Public Methods >>

    /// <summary>
    /// Codes are compared with ordinal string equality, so case matters; Single throws unless
    /// exactly one kind has the code.
    /// </summary>
    public static TipoComunicacao FromCode(string code) => GetAll<TipoComunicacao>().Single(r => r.Code == code);

    /// <summary>
    /// Fills Codigo from Code and leaves Id unset, unlike the monitor lists, which fill Id from
    /// Value.
    /// </summary>
    public static List<SimpleCombo<int>> GetAll() => GetAll<TipoComunicacao>()
        .Select(x => new SimpleCombo<int>
        {
            Codigo = x.Code,
            Descricao = x.Name
        }).ToList();

    public virtual IComunicacao Factory(string endereco, int porta) => throw new NotSupportedException();

    #endregion

    #region Nested type: RedeIpType

    public class RedeIpType() : TipoComunicacao("NETIP", "Rede (IP Ethernet)")
    {
        public override IComunicacao Factory(string endereco, int porta) =>
            new Ethernet(endereco, porta, ProtocolType.IP);
    }

    #endregion

    #region Nested type: RedeTcpType

    public class RedeTcpType() : TipoComunicacao("NETTCP", "Rede (TCP Ethernet)")
    {
        public override IComunicacao Factory(string endereco, int porta) =>
            new Ethernet(endereco, porta, ProtocolType.IP);
    }

    #endregion

    #region Nested type: SerialType

    public class SerialType() : TipoComunicacao("COM", "Serial (COM)")
    {
        /// <summary>
        /// porta is ignored; endereco becomes the port name, with 9600 baud, 8 data bits, no parity
        /// and one stop bit.
        /// </summary>
        public override IComunicacao Factory(string endereco, int porta) =>
            new Serial(new System.IO.Ports.SerialPort
            {
                BaudRate = 9600,
                Parity = Parity.None,
                StopBits = StopBits.One,
                DataBits = 8,
                DtrEnable = true,
                RtsEnable = false,
                PortName = endereco
            });
    }

    #endregion
}
