/*
 * Entity for a Simples Nacional rate: the total Aliquota and its split into COFINS, CPP, CSLL,
 * ICMS, IRPJ and PIS.
 */
using System.Collections.Generic;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Auxiliares
{
    public class AliquotaSimplesNacional : EntityBase
    {
        public int Id { get; set; }
        public decimal Aliquota { get; set; }
        public decimal COFINS { get; set; }
        public decimal CPP { get; set; }
        public decimal CSLL { get; set; }
        public string Descricao { get; set; }
        public decimal ICMS { get; set; }
        public decimal IRPJ { get; set; }
        public decimal PIS { get; set; }
        /// <summary>
        /// No constructor creates this collection, so it is null on a new instance until set or
        /// loaded.
        /// </summary>
        public virtual ICollection<Entidades.EntidadeParametroFiscal> EntidadeParametroFiscal { get; set; }
    }
}
