/*
 * Holds the ids tying one fueling to a cash register, a PDV, a transaction and a sale, plus a
 * usage type.
 */
namespace FenteDex.BaseModels.Combustiveis.Proxy
{
    public class AbastecimentoInfo
    {
        public long Id { get; set; }
        public long CaixaId { get; set; }
        public string PDVId { get; set; }
        public string TipoUso { get; set; }
        public string TransacaoId { get; set; }
        public long VendaId { get; set; }
    }
}
