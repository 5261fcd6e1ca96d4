// A stand-in for a fuel concentrator (CBC framing) and a Veeder-Root tank gauge (computer format),
// not the real devices: a small TCP server on this machine that answers the commands the monitors
// send from the tables a test fills, and keeps every command it received.
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Concentrador;

public class Abastecimento
{
    public string Bico { get; set; }
    public decimal Total { get; set; }
    public decimal PrecoUnitario { get; set; }
    public decimal Litros { get; set; }
    public decimal Encerrante { get; set; }
    public DateTime DataHora { get; set; }
    public int Registro { get; set; }
    public string Cartao { get; set; } = new('0', 16);
    /// <summary>Sends the frame with a wrong checksum.</summary>
    public bool ChecksumInvalido { get; set; }
}

public class LeituraTanque
{
    public decimal Volume { get; set; }
    public decimal Volume20C { get; set; }
    public decimal Espaco { get; set; }
    public decimal Altura { get; set; }
    public decimal AlturaAgua { get; set; }
    public decimal Temperatura { get; set; }
    public decimal VolumeAgua { get; set; }
}

public class Concentrador : IDisposable
{
    private const char SOH = '\u0001';
    private const char ETX = '\u0003';
    private readonly TcpListener _listener;
    private readonly object _lock = new();

    public Concentrador(int porta = 0)
    {
        _listener = new TcpListener(IPAddress.Loopback, porta);
        _listener.Start();
        Task.Run(Aceitar);
    }

    public int Porta => ((IPEndPoint)_listener.LocalEndpoint).Port;

    /// <summary>Fuellings in the device memory; "&amp;A" answers the first, "&amp;I" removes it.</summary>
    public List<Abastecimento> Abastecimentos { get; } = [];
    /// <summary>Nozzles fuelling now ("&amp;V").</summary>
    public List<string> BicosEmAbastecimento { get; } = [];
    /// <summary>One status letter per channel ("&amp;S").</summary>
    public string Status { get; set; } = new('L', 32);
    /// <summary>Card read at a nozzle ("?A80"), cleared by "?I88".</summary>
    public (string Cartao, string Bico)? CartaoLido { get; set; }
    /// <summary>Cards in the device memory; the position is the index + 1.</summary>
    public List<string> Cartoes { get; } = [];
    /// <summary>Prices set by "&amp;U", per nozzle: level and the four digits.</summary>
    public Dictionary<string, (string Nivel, string Preco)> Precos { get; } = [];
    /// <summary>Tank readings per two-digit tank number ("i201").</summary>
    public Dictionary<string, LeituraTanque> Tanques { get; } = [];
    /// <summary>Every command received, as sent.</summary>
    public List<string> Recebidos { get; } = [];

    public static string CheckSum(string corpo) => (corpo.Sum(c => c) & 0xFF).ToString("X2");

    public void Dispose() => _listener.Stop();

    private async Task Aceitar()
    {
        try
        {
            while (true)
            {
                var cliente = await _listener.AcceptTcpClientAsync();
                _ = Task.Run(() => Atender(cliente));
            }
        }
        catch (ObjectDisposedException) { }
        catch (SocketException) { }
    }

    private void Atender(TcpClient cliente)
    {
        using (cliente)
        {
            var stream = cliente.GetStream();
            var buffer = new byte[4096];
            int lidos;
            try
            {
                while ((lidos = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    var resposta = Responder(Encoding.ASCII.GetString(buffer, 0, lidos));
                    var dados = Encoding.ASCII.GetBytes(resposta);
                    stream.Write(dados, 0, dados.Length);
                }
            }
            catch (IOException) { }
        }
    }

    private string Responder(string recebido)
    {
        lock (_lock)
        {
            if (recebido.StartsWith(SOH))
            {
                Recebidos.Add(recebido);
                return Tanque(recebido.Substring(1, 4), recebido.Substring(5, 2));
            }

            var resposta = new StringBuilder();
            var inicio = recebido.IndexOf('(');
            while (inicio >= 0)
            {
                var fim = recebido.IndexOf(')', inicio);
                if (fim < 0) break;
                Recebidos.Add(recebido.Substring(inicio, fim - inicio + 1));
                resposta.Append(Comando(recebido.Substring(inicio + 1, fim - inicio - 1)));
                inicio = recebido.IndexOf('(', fim);
            }
            return resposta.ToString();
        }
    }

    private string Comando(string cmd)
    {
        if (cmd.StartsWith("&A"))
        {
            if (Abastecimentos.Count == 0) return "(0)";
            return Abastecimento(Abastecimentos[0], cmd.Length > 2);
        }
        if (cmd == "&I")
        {
            if (Abastecimentos.Count > 0) Abastecimentos.RemoveAt(0);
            return "(I)";
        }
        if (cmd == "&V")
            return BicosEmAbastecimento.Count == 0 ? "(0)" : "(" + string.Concat(BicosEmAbastecimento.Select(b => b + "000000")) + ")";
        if (cmd == "&S")
            return "(S" + Status + new string('0', 16) + ")";
        if (cmd.StartsWith("&U"))
        {
            var bico = cmd.Substring(2, 2);
            Precos[bico] = (cmd.Substring(4, 1), cmd.Substring(6, 4));
            return "(U" + bico + ")";
        }
        if (cmd == "?A80")
        {
            if (CartaoLido is null) return "(0)";
            return Quadro("A" + CartaoLido.Value.Cartao + CartaoLido.Value.Bico + DateTime.Now.ToString("ddHHmmMM") + "000000");
        }
        if (cmd == "?I88")
        {
            CartaoLido = null;
            return "()";
        }
        if (cmd.StartsWith("?F27G"))
        {
            var cartao = cmd.Substring(5, 16);
            if (!Cartoes.Contains(cartao)) Cartoes.Add(cartao);
            var posicao = (Cartoes.IndexOf(cartao) + 1).ToString("000000");
            return Quadro("FG" + posicao + "000000" + cartao + new string('0', 18));
        }
        if (cmd.StartsWith("?FFFA"))
        {
            var cartao = cmd.Substring(5, 16);
            var posicao = (Cartoes.IndexOf(cartao) + 1).ToString("000000");
            Cartoes.Remove(cartao);
            return Quadro("FA" + posicao + "000000" + cartao + new string('0', 18));
        }
        if (cmd.StartsWith("?F00L"))
        {
            Cartoes.Clear();
            return "(FL)";
        }
        return "(0)";
    }

    /// <summary>
    /// "TTTTTTLLLLLLPPPPVVCCCCBBDDHHMMNNRRRREEEEEEEEEESS" (plus "A" in front and the card after, in
    /// the extended reading), with comma code "3A": price with 3 decimals, litres and money with 2.
    /// </summary>
    private static string Abastecimento(Abastecimento a, bool estendida)
    {
        var corpo = Digitos(a.Total, 2, 6) + Digitos(a.Litros, 2, 6) + Digitos(a.PrecoUnitario, 3, 4) + "3A" + "0000"
                    + a.Bico + a.DataHora.ToString("ddHHmmMM") + a.Registro.ToString("0000") + Digitos(a.Encerrante, 2, 10) + "00";
        if (estendida) corpo = "A" + corpo + a.Cartao + "000000";
        var quadro = Quadro(corpo);
        return a.ChecksumInvalido ? quadro.Substring(0, quadro.Length - 3) + (quadro[^3] == '0' ? "1" : "0") + quadro[^2..] : quadro;
    }

    private static string Quadro(string corpo) => "(" + corpo + CheckSum(corpo) + ")";

    private static string Digitos(decimal valor, int casas, int tamanho) =>
        ((long)Math.Round(valor * (decimal)Math.Pow(10, casas))).ToString(new string('0', tamanho));

    /// <summary>
    /// i201: the reading of the tank; i202: no deliveries. Unknown tank or function: "9999FF1B".
    /// </summary>
    private string Tanque(string funcao, string tanque)
    {
        var data = DateTime.Now.ToString("yyMMddHHmm");
        string corpo;
        if (funcao == "i201" && Tanques.TryGetValue(tanque, out var l))
            corpo = SOH + funcao + tanque + data + tanque + "1" + "0000" + "07"
                    + string.Concat(new[] { l.Volume, l.Volume20C, l.Espaco, l.Altura, l.AlturaAgua, l.Temperatura, l.VolumeAgua }.Select(Flutuante)) + "&&";
        else if (funcao == "i202" && Tanques.ContainsKey(tanque))
            corpo = SOH + funcao + tanque + data + tanque + "1" + "00" + "&&";
        else
            return SOH + "9999FF1B" + ETX;

        var soma = corpo.Sum(c => c);
        return corpo + ((-soma) & 0xFFFF).ToString("X4") + ETX;
    }

    private static string Flutuante(decimal valor) => BitConverter.SingleToInt32Bits((float)valor).ToString("X8", CultureInfo.InvariantCulture);
}
