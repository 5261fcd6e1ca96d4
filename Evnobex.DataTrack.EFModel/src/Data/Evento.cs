/*
 * Maps one row of dtk.log01_eventos, whose bigint Id is an identity column starting at 1.
 */
using FenteDex.Library.BaseObjects;
using System;

namespace Evnobex.DataTrack.EFModel.Data;

public class Evento : EntityBase
{
    //Propriedades campos DB
    public long   Id      { get; set; }
    public string Chamada { get; set; }
    public DateTime DataHora { get; set; }
    /// <summary>
    /// Estacao and Nivel are required varchar(50). Mensagem is also required, while Chamada,
    /// Excecao and Origem may be null.
    /// </summary>
    public string Estacao  { get; set; }
    public string Excecao  { get; set; }
    public string Mensagem { get; set; }
    public string Nivel    { get; set; }
    public string Origem   { get; set; }

}
