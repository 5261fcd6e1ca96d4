/*
 * Describes a fuel monitor, keyed by Guid, owned by a company and reached through a service
 * address, with its pumps, linked cards and tanks. Its Guid key is the type that
 * BombaCombustivel.MonitorId and Abastecimento.MonitorId hold as nullable references.
 */
using System;
using System.Collections.Generic;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Combustiveis
{
    public class MonitorCombustivel : EntityBase
    {
        public Guid Id { get; set; }
        public bool Desativado { get; set; }
        public Guid EmpresaId { get; set; }
        public string Descricao { get; set; }
        public string EnderecoServico { get; set; }
        public string Tipo { get; set; }

        #region Propriedades de Relacionamento
        public virtual ICollection<BombaCombustivel> Bombas { get; set; }
        public virtual ICollection<REL24_CMB03xCMB09> CartoesIdentFid { get; set; }
        public virtual ICollection<Estoques.EstoqueVolume> Tanques { get; set; }
        #endregion
    }
}
