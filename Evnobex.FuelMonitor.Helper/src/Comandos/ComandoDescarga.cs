/*
 * Turns one raw tank reply into Descarga records, one per fixed-width record block. The layout
 * string properties act as templates. The header and footer are cut off by the lengths of
 * IndiceComando and IndiceTerminationAndCheckSum, and the rest is split into blocks as long as
 * IndiceData_Leitura. Each field is then read by its own layout, within the header or within a
 * block. GetData rebuilds dates from values laid out as YYMMddHHmm.
 */
using FenteDex.Library.Extensions;
using Evnobex.FuelMonitor.BaseModels;

namespace Evnobex.FuelMonitor.Helper.Comandos;

public class ComandoDescarga : ComandoBase
{
    public List<Descarga> Parse(string resposta)
    {
        var ret = new List<Descarga>();
        string retorno = resposta;
        // Cuts from the left as many characters as IndiceComando has; retorno goes by ref, so the
        // footer cut and the split below see the shortened string.
        var headerParse = GetValueStrAndUpdate(ref retorno, IndiceComando.Length, ComandoBase.enum_Direction.Left);
        var footerParse = GetValueStrAndUpdate(ref retorno, IndiceTerminationAndCheckSum.Length, ComandoBase.enum_Direction.Right);

        // A trailing piece shorter than IndiceData_Leitura is dropped by the length check below.
        var requisicoes = retorno.SplitBy(IndiceData_Leitura.Length);
        foreach (var requisicao in requisicoes)
        {
            if(requisicao.Length == this.IndiceData_Leitura.Length)
            {
                // With one block the whole raw reply is kept; with several, each record gets
                // header plus its own block plus footer, e.g. three blocks give three strings
                // sharing one header and footer.
                var descarga = new Descarga()
                {
                    StrFull = requisicoes.Count() <= 1 ? resposta : headerParse + requisicao + footerParse
                };

                // Movement date and tank code come from the header, so every record from one reply
                // shares them.
                descarga.DataMovimento = GetData(headerParse, IndiceData, IndiceComando);
                descarga.TanqueCodigo = GetIndiceValue(headerParse, IndiceNumeroTanque, IndiceComando);

                // Dates and all float fields below are read from the block, with
                // IndiceData_Leitura as the layout.
                descarga.DataInicial = GetData(requisicao, IndiceDataStart, IndiceData_Leitura);
                descarga.DataFinal = GetData(requisicao, IndiceDataEnd, IndiceData_Leitura);

                descarga.AlturaInicial = GetPontoFlutuante(GetIndiceValue(requisicao, IndiceDadoAlturaProdutoStart, IndiceData_Leitura));
                descarga.AlturaFinal = GetPontoFlutuante(GetIndiceValue(requisicao, IndiceDadoAlturaProdutoEnd, IndiceData_Leitura));
                descarga.TemperaturaInicial = GetPontoFlutuante(GetIndiceValue(requisicao, IndiceDadoTemperaturaStart, IndiceData_Leitura));
                descarga.TemperaturaFinal = GetPontoFlutuante(GetIndiceValue(requisicao, IndiceDadoTemperaturaEnd, IndiceData_Leitura));
                descarga.Volume20cInicial = GetPontoFlutuante(GetIndiceValue(requisicao, IndiceDadoVolume20CStart, IndiceData_Leitura));
                descarga.Volume20cFinal = GetPontoFlutuante(GetIndiceValue(requisicao, IndiceDadoVolume20CEnd, IndiceData_Leitura));
                descarga.VolumeAguaInicial = GetPontoFlutuante(GetIndiceValue(requisicao, IndiceDadoVolumeAguaStart, IndiceData_Leitura));
                descarga.VolumeAguaFinal = GetPontoFlutuante(GetIndiceValue(requisicao, IndiceDadoVolumeAguaEnd, IndiceData_Leitura));
                descarga.VolumeInicial = GetPontoFlutuante(GetIndiceValue(requisicao, IndiceDadoVolumeStart, IndiceData_Leitura));
                descarga.VolumeFinal = GetPontoFlutuante(GetIndiceValue(requisicao, IndiceDadoVolumeEnd, IndiceData_Leitura));

                ret.Add(descarga);
            }
        }
        return ret;
    }
    #region Props
    
    /// <summary>
    /// Its length sets the size of each record block, and it is the layout for every field inside a
    /// block.
    /// </summary>
    public string IndiceData_Leitura{ get; set; }
    public string IndiceData { get; set; }
    public string IndiceDataStart { get; set; }
    public string IndiceDataEnd { get; set; }
    public string IndiceNumeroTanque { get; set; }

    public string IndiceDadoVolumeStart { get; set; }
    public string IndiceDadoVolume20CStart { get; set; }
    public string IndiceDadoVolumeAguaStart { get; set; }
    public string IndiceDadoTemperaturaStart { get; set; }
    public string IndiceDadoAlturaProdutoStart { get; set; }

    public string IndiceDadoVolumeEnd { get; set; }
    public string IndiceDadoVolume20CEnd { get; set; }
    public string IndiceDadoVolumeAguaEnd { get; set; }
    public string IndiceDadoTemperaturaEnd { get; set; }
    public string IndiceDadoAlturaProdutoEnd { get; set; }

    public string IndiceCodigoTanque { get; set; }
    public string IndiceDadosSeguir { get; set; }
    /// <summary>
    /// Header layout; its length is the number of characters cut from the front.
    /// </summary>
    public string IndiceComando { get; set; }
    public string IndiceStatusTanque { get; set; }
    /// <summary>
    /// Only its length is used here, as the number of characters cut from the end.
    /// </summary>
    public string IndiceTerminationAndCheckSum { get; set; }
    #endregion

    #region private methods
    DateTime GetData(string resposta, string indice, string retornoOverride = "")
    {
        var dataCompleta = GetIndiceValue(resposta, indice, retornoOverride);
        var ano = GetIndiceValue(dataCompleta, "YY", "YYMMddHHmm");
        var mes = GetIndiceValue(dataCompleta, "MM", "YYMMddHHmm");
        var dia = GetIndiceValue(dataCompleta, "dd", "YYMMddHHmm");
        var hora = GetIndiceValue(dataCompleta, "HH", "YYMMddHHmm");
        var minuto = GetIndiceValue(dataCompleta, "mm", "YYMMddHHmm");

        // Year and month fall back to the current date when empty; day, hour and minute have no
        // fallback.
        if (string.IsNullOrEmpty(ano))
        {
            // ToString("00") keeps every digit, e.g. 2025 gives "2025", so the rebuilt string then
            // holds a four-digit year.
            ano = DateTime.Now.Year.ToString("00");
        }
        if (string.IsNullOrEmpty(mes))
        {
            mes = DateTime.Now.Month.ToString("00");
        }
        // Day comes first, e.g. "17/05/24 08:30:00", so the parse relies on the current culture
        // reading day before month.
        return DateTime.Parse($"{dia}/{mes}/{ano} {hora}:{minuto}:00");
    }
    #endregion
}
