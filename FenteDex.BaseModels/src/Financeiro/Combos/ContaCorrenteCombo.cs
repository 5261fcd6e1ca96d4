/*
 * Current account picker item with code and description, whether a Pix NSU or authorization may be
 * entered, and the Pix key type as an int.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro.Combos
{
    public class ContaCorrenteCombo
    {
        public int Id { get; set; }
        public string Codigo { get; set; }
        public string Descricao { get; set; }
        public bool PermiteInformarNsuAutorizacaoPix { get; set; }
        public int TipoChavePix { get; set; }
    }
}
