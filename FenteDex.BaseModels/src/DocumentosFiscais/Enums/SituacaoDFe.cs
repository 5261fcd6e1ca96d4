/*
 * Lists the states an electronic fiscal document can be in, each with Portuguese display text in a
 * Description attribute that code can read through reflection.
 */
namespace FenteDex.BaseModels.DocumentosFiscais.Enums
{
    #region Usings
    using System.ComponentModel;
    #endregion
    public enum SituacaoDFe
    {
        /// <summary>
        /// Contigencia is the only negative value, so Pendente at zero is what default(SituacaoDFe)
        /// and an unset field hold; the values run from -1 to 15 with no gaps.
        /// </summary>
        [Description("Contigência")]
        Contigencia = -1,
        [Description("Pendente")]
        Pendente = 0,
        [Description("Autorizado")]
        Autorizado = 1,
        [Description("Lançado")]
        Lancado = 2,
        [Description("Cancelado")]
        Cancelado = 3,
        [Description("Denegado")]
        Denegado = 4,
        [Description("Inutilizada")]
        Inutilizada = 5,
        [Description("Falha")]
        Falha = 6,
        [Description("PrazoExpirado")]
        PrazoExpirado = 7,
        [Description("Rejeitada")]
        Rejeitada = 8,
        [Description("Não autorizada")]
        NaoAutorizada = 9,
        [Description("Estornada")]
        Estornada = 10,
        [Description("Inválida")]
        Invalida = 11,
        [Description("Emitida em lote")]
        EmitidaLote = 12,
        [Description("Processado")]
        Processado = 13,
        [Description("Importado")]
        Importado = 14,
        [Description("Contingência DPEC aguardando")]
        ContingenciaDPECAguardo = 15
    }
}
