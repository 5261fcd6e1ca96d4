/*
 * Entity for a cheque return reason, with flags that block new documents, list the customer as
 * defaulter and allow re-presentation.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Auxiliares
{
    public class AlineaDevolucaoCheques : EntityBase
    {
        public int Id { get; set; }
        public string Descricao { get; set; }
        public bool BloqueiaRecebimentoNovosDocumentos { get; set; }
        public bool ListaInadimplente { get; set; }
        public bool PermitirReapresentar { get; set; }
    }
}
