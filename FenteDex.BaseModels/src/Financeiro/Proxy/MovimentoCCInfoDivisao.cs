/*
 * Holds one ticket split of a movement's value, with its id and amount.
 */
namespace FenteDex.BaseModels.Financeiro.Proxy
{
    public class MovimentoCCInfoDivisao
    {
        public long Id { get; set; }

        public string Ticket { get; set; }

        public decimal Valor { get; set; }
    }
}
