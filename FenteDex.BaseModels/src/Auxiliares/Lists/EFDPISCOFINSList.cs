/*
 * List row mirroring EFDPISCOFINS field for field, without its two ClassificacaoFiscal
 * collections, deriving from ListBase.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Auxiliares.Lists
{
    public class EFDPISCOFINSList : ListBase
    {
        public int Id { get; set; }
        public string Codigo { get; set; }
        public string CodigoPai { get; set; }
        public string CST { get; set; }
        public string Descricao { get; set; }
        public bool Grupo { get; set; }
    }
}
