/*
 * State picker item with the NFC-e limits with and without customer identification and the NFe and
 * NFCe cancellation deadlines, named as in Estado.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Auxiliares.Combos
{
    public class ComboEstado
    {
        public short Id { get; set; }
        public decimal LimiteComIdentNfce { get; set; }
        public decimal LimiteSemIdentNfce { get; set; }
        public string Nome { get; set; }
        public bool PermiteCancelamentoExt { get; set; }
        public int PrazoCancelamentoNFCe { get; set; }
        public int PrazoCancelamentoNFe { get; set; }
        public string Sigla { get; set; }
    }
}
