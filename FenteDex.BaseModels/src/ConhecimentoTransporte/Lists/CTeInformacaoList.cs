/*
 * Flat listing row for CTeInformacao records. It derives from ListBase rather than EntityBase and
 * carries no navigations.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.ConhecimentoTransporte.Lists
{
    public partial class CTeInformacaoList : ListBase
    {
        public long Id { get; set; }

        public string CfopId { get; set; }

        public DateTime DataHora { get; set; }

        public string DestinatarioCodigo { get; set; }

        public Guid DestinatarioId { get; set; }

        public string DestinatarioNome { get; set; }

        public Guid EmpresaId { get; set; }

        public string InscricaoEstadual { get; set; }

        public string Numero { get; set; }

        public string Serie { get; set; }

        public string Situacao { get; set; }

        /// <summary>
        /// Valor is a double, while the entity amounts are decimal, so values copied into it become
        /// binary floating point.
        /// </summary>
        public double Valor { get; set; }
    }
}
