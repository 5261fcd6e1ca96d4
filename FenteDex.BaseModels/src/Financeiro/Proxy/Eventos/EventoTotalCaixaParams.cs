/*
 * Parameters for a cash register total event: register id, financial document, history,
 * justification, operator, origin and type, all strings except CaixaId.
 */
namespace FenteDex.BaseModels.Financeiro.Proxy.Eventos
{
    public class EventoTotalCaixaParams
    {
        public long CaixaId { get; set; }
        public string DocumentoFinanceiroId { get; set; }
        public string Historico { get; set; }
        public string Justificativa { get; set; }
        public string OperadorId { get; set; }
        public string OrigemId { get; set; }
        public string TipoId { get; set; }
    }
}
