/*
 * Id and name pair for one profile entry, both kept as strings.
 */
namespace FenteDex.BaseModels.Seguranca.Combos
{
    public partial class PerfilCombo
    {
        public string Id { get; set; }

        public string Nome { get; set; }
    }
}
