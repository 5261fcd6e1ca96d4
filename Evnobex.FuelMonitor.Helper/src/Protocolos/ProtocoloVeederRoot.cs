using Evnobex.FuelMonitor.Helper.Comandos;
using Evnobex.FuelMonitor.Helper.Core;
using Evnobex.FuelMonitor.Helper.Core.Exceptions;

namespace Evnobex.FuelMonitor.Helper.Protocolos;

/// <summary>
/// Veeder-Root TLS gauge in computer format: SOH + function + tank ("{0}"), replied with SOH, the
/// echo, the date YYMMDDHHmm, the records with 8-hex-digit floats, "&amp;&amp;", a 4-hex checksum and ETX.
/// </summary>
public class ProtocoloVeederRoot : IProtocoloTanque
{
    private const string SOH = "\u0001";
    private const string ETX = "\u0003";
    private const string Rodape = "&&KKKK" + ETX;

    /// <summary>
    /// i201: in-tank inventory. Record: tank, product, status, field count, then volume, TC volume,
    /// ullage, height, water, temperature and water volume.
    /// </summary>
    public ComandoMedicao LerMedicao
    {
        get
        {
            var cabecalho = SOH + "i201tt";
            var registro = "TTPSSSSNNVVVVVVVVCCCCCCCCUUUUUUUUAAAAAAAAWWWWWWWWGGGGGGGGXXXXXXXX";
            return new()
            {
                Cmd = SOH + "i201{0}",
                Timeout = 2000,
                Retorno = cabecalho + "YYMMDDHHmm" + registro + Rodape,
                IndiceComando = cabecalho,
                IndiceData_Ano = "YY",
                IndiceData_Mes = "MM",
                IndiceData_Dia = "DD",
                IndiceData_Hora = "HH",
                IndiceData_Minuto = "mm",
                IndiceData_Leitura = registro,
                IndiceNumeroTanque = "TT",
                IndiceCodigoTanque = "P",
                IndiceStatusTanque = "SSSS",
                IndiceDadosSeguir = "NN",
                IndiceDadoVolume = "VVVVVVVV",
                IndiceDadoVolume20C = "CCCCCCCC",
                IndiceDadoVolumeCompletar = "UUUUUUUU",
                IndiceDadoAlturaProduto = "AAAAAAAA",
                IndiceDadoAlturaAgua = "WWWWWWWW",
                IndiceDadoTemperatura = "GGGGGGGG",
                IndiceDadoVolumeAgua = "XXXXXXXX",
                IndiceTerminationAndCheckSum = Rodape
            };
        }
    }

    /// <summary>
    /// i202: deliveries. Header: tank, product and delivery count; record: start and end dates, field
    /// count, then start volume, TC volume, water, temperature, the same at the end, start and end
    /// height.
    /// </summary>
    public ComandoDescarga LerDescarga
    {
        get
        {
            var cabecalho = SOH + "i202ttYYMMddHHmmTTPDD";
            var registro = "SSSSSSSSSSEEEEEEEEEENNaaaaaaaabbbbbbbbccccccccddddddddeeeeeeeeffffffffgggggggghhhhhhhhiiiiiiiijjjjjjjj";
            return new()
            {
                Cmd = SOH + "i202{0}",
                Timeout = 2000,
                Retorno = cabecalho + registro + Rodape,
                IndiceComando = cabecalho,
                IndiceData = "YYMMddHHmm",
                IndiceNumeroTanque = "TT",
                IndiceCodigoTanque = "P",
                IndiceDadosSeguir = "DD",
                IndiceData_Leitura = registro,
                IndiceDataStart = "SSSSSSSSSS",
                IndiceDataEnd = "EEEEEEEEEE",
                IndiceDadoVolumeStart = "aaaaaaaa",
                IndiceDadoVolume20CStart = "bbbbbbbb",
                IndiceDadoVolumeAguaStart = "cccccccc",
                IndiceDadoTemperaturaStart = "dddddddd",
                IndiceDadoVolumeEnd = "eeeeeeee",
                IndiceDadoVolume20CEnd = "ffffffff",
                IndiceDadoVolumeAguaEnd = "gggggggg",
                IndiceDadoTemperaturaEnd = "hhhhhhhh",
                IndiceDadoAlturaProdutoStart = "iiiiiiii",
                IndiceDadoAlturaProdutoEnd = "jjjjjjjj",
                IndiceTerminationAndCheckSum = Rodape
            };
        }
    }

    public ComandoBase TestConnection => new() { Cmd = SOH + "i20100", Timeout = 2000, Retorno = string.Empty };

    /// <summary>
    /// The gauge answers an unknown command with "9999FF1B".
    /// </summary>
    public void TrataRetorno(string resposta, string RxRetorno)
    {
        if (resposta.Contains("9999FF1B"))
            throw new AutomationExceptions(string.Format("Comando não reconhecido pelo medidor! ({0})", resposta));
    }

    /// <summary>
    /// False when the reply is not a whole message; throws when the checksum (the characters from
    /// SOH through "&amp;&amp;" plus the checksum add up to zero in 16 bits) does not match.
    /// </summary>
    public bool ValidaRetorno(string resposta, string retornoCmd)
    {
        TrataRetorno(resposta ?? string.Empty, retornoCmd);
        var fim = resposta?.LastIndexOf("&&") ?? -1;
        if (fim < 0 || !resposta.StartsWith(SOH) || resposta.Length < fim + 6)
            return false;

        var soma = 0;
        for (var i = 0; i < fim + 2; i++)
            soma += resposta[i];
        if (((soma + Convert.ToInt32(resposta.Substring(fim + 2, 4), 16)) & 0xFFFF) != 0)
            throw new AutomationExceptions(string.Format("Resposta do medidor com checksum inválido:\n{0}", resposta));

        return true;
    }
}
