/// <summary>
/// Plain holder of a string Id, a description and a decimal Valor.
/// </summary>
public class DocumentoFinanceiroTroco
{

    #region Propriedades

    public string Id { get; set; }

    public string Descricao { get; set; }

    public decimal Valor { get; set; }

    #endregion
}
