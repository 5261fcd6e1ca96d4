/*
 * Maps one row of dtk.log02_changetracking, whose bigint Id is an identity column.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace Evnobex.DataTrack.EFModel.Data;

public class ChangeTrack : EntityBase 
{
    //Propriedades campos DB
    public long Id { get; set; }
    public DateTime DataHora { get; set; }
    /// <summary>
    /// Required, at most 200 characters, as is ValorIndice.
    /// </summary>
    public string Tabela { get; set; }
    public string ValorIndice { get; set; }
}
