/*
 * List row for CFOP; its credit flags are named positively, while CFOP stores NaoGeraCredito
 * flags.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Auxiliares.Lists
{
    public class CFOPList : ListBase
    {
        public string Id { get; set; }
        public string Descricao { get; set; }
        public bool GeraCreditoIcms { get; set; }
        public bool GeraCreditoPisCofins { get; set; }
    }
}
