/*
 * Plain value holder with code, description, type and amount; it has no base class and no query.
 */
namespace FenteDex.BaseModels.Financeiro
{
    public class ContaCorrenteLocal
    {
        public string Codigo { get; set; }
        public string Descricao { get; set; }
        public string Tipo { get; set; }

        public decimal Valor { get; set; }
    }

}
