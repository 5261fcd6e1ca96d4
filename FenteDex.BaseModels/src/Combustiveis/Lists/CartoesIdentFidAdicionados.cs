using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Combustiveis.Lists
{
    /// <summary>
    /// Lista de cartões adicionados na tela de Cartoes Identificadores FID
    /// </summary>
    public class CartoesIdentFidAdicionados : ListBase
    {
        public string CartaoIdentFidId { get; set; } = default!;
        public string Descricao { get; set; } = default!;
        /// <summary>
        /// A string here, but an int in CartaoIdentFidSearchList.
        /// </summary>
        public string ValorPersonalizadoId { get; set; } = default!;
    }
}
