/*
 * List-row copy of AlineaDevolucaoCheques that derives from ListBase instead of EntityBase but
 * carries the same five properties.
 */
using FenteDex.Library.BaseObjects;


namespace FenteDex.BaseModels.Auxiliares
{
    public class AlineaDevolucaoChequesList : ListBase
    {
        public int Id { get; set; }
        public string Descricao { get; set; }
        public bool BloqueiaRecebimentoNovosDocumentos { get; set; }
        public bool ListaInadimplente { get; set; }
        public bool PermitirReapresentar { get; set; }
    }
}
