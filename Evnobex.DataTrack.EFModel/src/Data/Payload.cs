/*
 * Holds one payload row and builds raw SQL that reads the same columns, aliasing each one to its
 * property name so rows can be mapped by name.
 */
using System;

using FenteDex.Library.BaseObjects;
using Evnobex.DataTrack.EFModel.Data.Relacionamentos;

namespace Evnobex.DataTrack.EFModel.Data;


public class Payload : EntityBase
{
    public int ProximaCarga { get; set; }
    public long Id { get; set; }
    public string Action { get; set; }
    public Guid AssinanteId { get; set; }
    public DateTime DataCriacao { get; set; }
    public DateTime? DataInicio { get; set; }
    public DateTime? DataFim { get; set; }
    public string Dados { get; set; }
    public string Destino { get; set; }
    public string Direcao { get; set; }
    public bool ErroEnvio { get; set; }
    public string Hash { get; set; }
    public int Ordem { get; set; }

    /// <summary>
    /// A top above zero adds a TOP clause, and zero or a negative value selects every row. For top
    /// = 5 the query starts "SELECT TOP 5 lp.log03_id Id". The query ends with a space and no WHERE
    /// so callers can append one, and ProximaCarga is not selected.
    /// </summary>
    public static string GetSqlQuery(int top = 0)
    {
        return $"SELECT {(top > 0 ? $"TOP {top}" : "")} lp.log03_id Id, lp.log03_acao Action, lp.sis03_id AssinanteId, lp.log03_datacriacao DataCriacao, lp.log03_datainicio DataInicio, lp.log03_datafim DataFim, lp.log03_dados Dados, lp.log03_destino Destino, lp.log03_direcao Direcao, lp.log03_hash Hash, lp.log03_erroenvio ErroEnvio, lp.log03_ordem Ordem FROM dtk.log03_payload lp ";
    }
}
