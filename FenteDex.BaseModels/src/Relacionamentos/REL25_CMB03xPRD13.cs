/*
 * Links an identification card, keyed by string, to a product custom value with an int key, adds a
 * description, and holds both related objects.
 */
using FenteDex.BaseModels.Combustiveis;
using FenteDex.BaseModels.Produtos;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Relacionamentos
{
    public class REL25_CMB03xPRD13 : EntityBase
    {
        public string Descricao { get; set; }
        public string CartaoIdentFidId { get; set; }
        public int ValorPersonalizadoId { get; set; }

        public virtual CartaoIdentFid CartaoIdentFid { get; set; }
        public virtual ProdutoValorPersonalizado ProdutoValorPersonalizado { get; set; }
    }
}
