/*
 * A list row for dependents that adds Carro, Placa, a Tipo string and a DependenteId separate from
 * the inherited Id.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Entidades.Lists
{
    public class DependenteList : EntidadeListBase
    {
        public DependenteList()
        { }

        public String Carro { get; set; }
        public Guid DependenteId { get; set; }
        public String MatriculaView { get; set; }
        public String Placa { get; set; }
        public String Tipo { get; set; }
    }
}
