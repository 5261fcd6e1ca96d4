/*
 * Defines a payment condition by QuantidadeParcelas, PrimeiraParcela, IntervaloEntreParcelas,
 * DiaSemana, the Diario flag and VendasAte. Its CondicoesDePagamentos holds REL18_FIN11xFIN12
 * links, the same link type that ContaCorrenteParametro carries.
 */
using System.Collections.Generic;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro
{
    public class CondicaoDePagamento : EntityBase
    {
        public int Id { get; set; }
        public bool Diario { get; set; }
        public string DiaSemana { get; set; }
        public int IntervaloEntreParcelas { get; set; }
        public string Nome { get; set; }
        public int PrimeiraParcela { get; set; }
        public int QuantidadeParcelas { get; set; }
        public int VendasAte { get; set; }
        public bool Sistema { get; set; }
        public virtual ICollection<REL18_FIN11xFIN12> CondicoesDePagamentos { get; set; }
    }
}
