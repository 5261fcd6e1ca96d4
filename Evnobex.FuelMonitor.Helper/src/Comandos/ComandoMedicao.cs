/*
 * Turns one raw tank reply into Medicao records, one per fixed-width block. Unlike
 * ComandoDescarga, the data region, header and footer are each located in the whole reply by their
 * own layout strings instead of being cut off by length. The tank code is read from each block.
 * The movement date is read from the whole reply through five separate layouts, so every record
 * from one reply gets the same date.
 */
using FenteDex.Library.Extensions;
using static Evnobex.FuelMonitor.Helper.Comandos.ComandoBase;
using Evnobex.FuelMonitor.BaseModels;

namespace Evnobex.FuelMonitor.Helper.Comandos;
public class ComandoMedicao : ComandoBase
{
    public List<Medicao> Parse(string resposta)
    {
        var ret = new List<Medicao>();
        // Two-argument form: the layout is applied to the whole reply, not to a block.
        var retorno = GetIndiceValue(resposta, IndiceData_Leitura);
        var headerParse = GetIndiceValue(resposta, IndiceComando);
        var footerParse = GetIndiceValue(resposta, IndiceTerminationAndCheckSum);
        // Blocks are as long as IndiceData_Leitura; a shorter last piece fails the check below and
        // is skipped.
        var requisicoes = retorno.SplitBy(IndiceData_Leitura.Length);
        foreach (var requisicao in requisicoes)
        {
            if(requisicao.Length == this.IndiceData_Leitura.Length)
            {
                // One block keeps the raw reply; with several, each gets header plus block plus
                // footer so each record carries a full frame.
                var medicao = new Medicao()
                {
                    StrFull = requisicoes.Count() <= 1 ? resposta : headerParse + requisicao + footerParse
                };
                medicao.DataMovimento = GetDataMovimento(resposta);
                // Tank code is taken per block, so each record from one reply can name a different
                // tank.
                medicao.TanqueCodigo = GetIndiceValue(requisicao, this.IndiceNumeroTanque, IndiceData_Leitura);
                medicao.AlturaProduto = GetPontoFlutuante(GetIndiceValue(requisicao, IndiceDadoAlturaProduto, IndiceData_Leitura));
                medicao.Temperatura = GetPontoFlutuante(GetIndiceValue(requisicao, IndiceDadoTemperatura, IndiceData_Leitura));
                medicao.AlturaAgua = GetPontoFlutuante(GetIndiceValue(requisicao, IndiceDadoAlturaAgua, IndiceData_Leitura));
                medicao.Volume = GetPontoFlutuante(GetIndiceValue(requisicao, IndiceDadoVolume, IndiceData_Leitura));
                medicao.Volume20c = GetPontoFlutuante(GetIndiceValue(requisicao, IndiceDadoVolume20C, IndiceData_Leitura));
                medicao.VolumeAgua = GetPontoFlutuante(GetIndiceValue(requisicao, IndiceDadoVolumeAgua, IndiceData_Leitura));
                medicao.VolumeComplementar = GetPontoFlutuante(GetIndiceValue(requisicao, IndiceDadoVolumeCompletar, IndiceData_Leitura));

                ret.Add(medicao);
            }
        }
        return ret;
    }
    #region Props
    /// <summary>
    /// Its length sets the block size; it also locates the data region in the reply and is the
    /// layout for fields within a block.
    /// </summary>
    public string IndiceData_Leitura{ get; set; }
    /// <summary>
    /// These five date layouts are applied to the whole reply by GetDataMovimento.
    /// </summary>
    public string IndiceData_Ano { get; set; }
    public string IndiceData_Dia { get; set; }
    public string IndiceData_Hora { get; set; }
    public string IndiceData_Mes { get; set; }
    public string IndiceData_Minuto { get; set; }
    public string IndiceDadoVolume { get; set; }
    public string IndiceDadoVolume20C { get; set; }
    public string IndiceDadoVolumeCompletar { get; set; }
    public string IndiceDadoAlturaProduto { get; set; }
    public string IndiceDadoAlturaAgua { get; set; }
    public string IndiceDadoTemperatura { get; set; }
    public string IndiceDadoVolumeAgua { get; set; }
    public string IndiceNumeroTanque { get; set; }
    public string IndiceCodigoTanque { get; set; }
    public string IndiceDadosSeguir { get; set; }
    public string IndiceComando { get; set; }
    public string IndiceStatusTanque { get; set; }
    public string IndiceTerminationAndCheckSum { get; set; }
    #endregion
    #region private methods
    DateTime GetDataMovimento(string resposta)
    {
        var ano = GetIndiceValue(resposta, IndiceData_Ano);
        var mes = GetIndiceValue(resposta, IndiceData_Mes);
        var dia = GetIndiceValue(resposta, IndiceData_Dia);
        var hora = GetIndiceValue(resposta, IndiceData_Hora);
        var minuto = GetIndiceValue(resposta, IndiceData_Minuto);
        // An empty year or month falls back to the current one, e.g. year "2025"; day, hour and
        // minute get no fallback.
        if(string.IsNullOrEmpty(ano))
        {
            ano = DateTime.Now.Year.ToString("00");
        }
        if(string.IsNullOrEmpty(mes))
        {
            mes = DateTime.Now.Month.ToString("00");
        }
        // Built day first, e.g. "17/05/24 08:30:00"; the parse follows the current culture's day
        // and month order.
        return DateTime.Parse($"{dia}/{mes}/{ano} {hora}:{minuto}:00");
    }
    #endregion
}
