/*
 * Root of the model graph. A monitor holds collections of Abastecimento, Bico and Tanque records,
 * and each of those classes carries MonitorId and Monitor back-references. It points to one
 * Protocolo through both ProtocoloId and the Protocolo reference.
 */
using System;
using System.Collections.Generic;
using FenteDex.Library.BaseObjects;

namespace Evnobex.FuelMonitor.BaseModels
{
    public class MonitorCombustivel : EntityBase
    {
        public Guid  Id { get; set; }

        public bool  AdotarDataHoraPC { get; set; }
        public bool  BufferAtivo { get; set; }
        public string Codigo { get; set; }
        public bool  Desativado { get; set; }
        public string Descricao { get; set; }
        public string Endereco { get; set; }
        public bool  PermiteIdentificadorSemFuncionario { get; set; }
        public int   Porta { get; set; }
        public short ProtocoloId { get; set; }
        public string TipoComunicacao { get; set; }
        public string Tipo { get; set; }

        /// <summary>
        /// The collections have no initialisers and start null, so they must be assigned or loaded
        /// before items are added.
        /// </summary>
        public virtual ICollection<Abastecimento> Abastecimentos { get; set; }
        public virtual ICollection<Bico>          Bicos { get; set; }
        public virtual Protocolo                  Protocolo { get; set; }
        public virtual ICollection<Tanque>        Tanques { get; set; }
    }
}
