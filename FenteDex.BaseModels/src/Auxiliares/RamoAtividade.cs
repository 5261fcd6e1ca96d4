/*
 * Line of business entity with description, e-mail signature, SoftwareHouse text, a
 * PossuiPropriedade flag, and the Entidade records assigned to it.
 */
using System.Collections.Generic;
using FenteDex.BaseModels.Entidades;
using FenteDex.Library.BaseObjects;


namespace FenteDex.BaseModels.Auxiliares
{
    public class RamoAtividade : EntityBase
    {
        public int Id { get; set; }
        public string AssinaturaEmail { get; set; }        
        public string Descricao { get; set; }
        public bool PossuiPropriedade { get; set; }
        public string SoftwareHouse { get; set; }
        public virtual ICollection<Entidade> Entidades { get; set; }
    }
}
