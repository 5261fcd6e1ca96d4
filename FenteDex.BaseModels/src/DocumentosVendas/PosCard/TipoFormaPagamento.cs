using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.DocumentosVendas.PosCard
{
    /// <summary>
    /// Kind of a payment form in the lists sent to the terminal (PosCardRepository.ListaCartoes);
    /// the digital wallets list sends 2.
    /// </summary>
    public class TipoFormaPagamento : Enumeration
    {
        public TipoFormaPagamento() { }
        public TipoFormaPagamento(int value, string name) : base(value, name) { }

        public static TipoFormaPagamento Eletronico = new TipoFormaPagamento(1, "Eletrônico");
    }
}
