/*
 * Picker item for a Tributo deriving from EntityProxyBase, with the same cost, per-UF and CST
 * flags as Tributo.
 */
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Auxiliares.Combos
{
    public class ComboTributo : EntityProxyBase
    {
        public string Id { get; set; }
        public bool CompoemCusto { get; set; }
        public string Nome { get; set; }
        public bool PermiteTribPorUF { get; set; }
        public bool PossuiCST { get; set; }
    }
}
