/*
 * Pairs a string CEST key with a string NCM key and holds the related CEST object.
 */
using FenteDex.BaseModels.Auxiliares;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Relacionamentos
{
    public class REL03_AUX06XNCM : EntityBase
    {
        public string CESTId { get; set; }
        public string NCMId { get; set; }

        public CEST CEST { get; set; }
    }
}
