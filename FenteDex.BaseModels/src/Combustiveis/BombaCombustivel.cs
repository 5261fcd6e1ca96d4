/*
 * Describes one fuel pump owned by a company, optionally tied to a monitor, with its nozzles and
 * the seals applied to it. The pump is the parent of BicoCombustivel through BombaId, and of
 * LacreBombaUtilizado through its own BombaId.
 */
using System;
using System.Collections.Generic;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Combustiveis
{
    public class BombaCombustivel : EntityBase
    {
        public int Id { get; set; }
        public bool BombaMecanica { get; set; }
        public bool Desativado { get; set; }
        public Guid EmpresaId { get; set; }
        public string Fabricante { get; set; }
        public string Modelo { get; set; }
        /// <summary>
        /// Nullable, so a pump may exist without a monitor; Monitor below is the matching
        /// navigation.
        /// </summary>
        public Guid? MonitorId { get; set; }
        public string Numero { get; set; }
        public bool PrecosPorNiveis { get; set; }
        public string Serie { get; set; }
        public string TipoMedicao { get; set; }


        #region Propriedades de Relacionamento
        public virtual Entidade Empresa { get; set; }
        public virtual ICollection<BicoCombustivel> BicosCombustivel { get; set; }
        public virtual ICollection<LacreBombaUtilizado> LacreUtilizado { get; set; }
        /// <summary>
        /// Unlike the other navigations in this class, Monitor is not declared virtual.
        /// </summary>
        public MonitorCombustivel Monitor { get; set; }
        #endregion
    }
}
