using System;

namespace FenteDex.BaseModels.Leiautes.CFe
{
    /// <summary>
    /// A cancelled CF-e SAT: the cancellation coupon together with the original coupon it cancels.
    /// </summary>
    [Serializable]
    public class cfeRoot
    {
        public Envio.CFe CFe { get; set; }

        public Cancelamento.CFeCanc CFeCanc { get; set; }
    }
}
