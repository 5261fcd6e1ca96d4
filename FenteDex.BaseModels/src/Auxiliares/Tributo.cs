/*
 * Tax entity keyed by a string id, with CRT text, cost, per-UF and CST flags, and a TPTributo type
 * reached through TipoTributoId.
 */
using FenteDex.BaseModels.Tipos;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Auxiliares
{
    public class Tributo : EntityBase
    {
        public string Id { get; set; }
        public bool CompoemCusto { get; set; }
        public string CRT { get; set; }
        public string Nome { get; set; }
        public bool PermiteTribPorUF { get; set; }
        public bool PossuiCST { get; set; }
        public string TipoTributoId { get; set; }

        public virtual TPTributo TipoTributo { get; set; }
    }
}
