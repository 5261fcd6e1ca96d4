/*
 * Mapping entry whose Campos and Tabela navigations point to other Mapeamento rows, so entries
 * link to one another. ParentId is a nullable long.
 */
using System.Collections.Generic;
using FenteDex.Library.BaseObjects;

namespace Evnobex.DataTrack.EFModel.Data;

public class Mapeamento : EntityBase 
{
    //Propriedades campos DB
    public long Id { get; set; }
    public int Categoria { get; set; }
    public string Integracao { get; set; }
    public string Nome { get; set; }
    public long? ParentId { get; set; }
    public string Propriedade { get; set; }
    /// <summary>
    /// Virtual, so an EF Core lazy-loading proxy can override these navigations.
    /// </summary>
    public virtual ICollection<Mapeamento> Campos { get; set; }
    public virtual Mapeamento Tabela { get; set; }
}
