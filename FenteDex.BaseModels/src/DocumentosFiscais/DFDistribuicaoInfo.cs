/*
 * Per-company state of a distribution query: a running flag, last and next query times, a document
 * count, a session id and the last NSU, tied to the company row through EmpresaId.
 */
using System;
using FenteDex.BaseModels.Entidades;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.DocumentosFiscais
{
    public class DFDistribuicaoInfo : EntityBase
    {
        public Guid EmpresaId { get; set; }
        public bool ConsultaEmAndamento { get; set; }
        public DateTime? DataHoraProximaConsulta { get; set; }
        public DateTime? DataHoraUltimaConsulta { get; set; }
        public int QuantidadeDocumentos { get; set; }
        public string SessaoId { get; set; }
        public string UltimoNSU { get; set; }

        public virtual Entidade Empresa { get; set; }
    }
}
