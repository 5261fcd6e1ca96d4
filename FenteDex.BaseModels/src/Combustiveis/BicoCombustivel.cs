/*
 * Describes one fuel nozzle: its pump, the tank it draws from, its last totalizer reading, opening
 * and closing values and three per-litre price levels. The Abastecimento query reaches a nozzle's
 * storage volume through the bico table's est09_id column, which links to the same est09_volumes
 * table that Tanque points to.
 */
using System;
using System.Collections.Generic;
using FenteDex.BaseModels.Cadastros;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Estoques;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.Library.BaseObjects;


namespace FenteDex.BaseModels.Combustiveis
{
    public class BicoCombustivel : EntityBase
    {
        public int Id { get; set; }
        public int BombaId { get; set; }
        public string CodigoMonitor { get; set; }
        public bool ControleEncerrante { get; set; }
        public bool Desativado { get; set; }
        public int EscalaQuantidade { get; set; }
        public int EscalaValorUnitario { get; set; }
        public bool Local { get; set; }
        public string Numero { get; set; }

        public decimal QuantidadeAfericao { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// TanqueId is a non-nullable Guid, so every nozzle carries a tank key; Tanque is the
        /// matching EstoqueVolume navigation.
        /// </summary>
        public Guid TanqueId { get; set; }
        public decimal UltimoEncerrante { get; set; }
        public decimal ValorAbertura { get; set; }
        public decimal ValorFechamento { get; set; }
        /// <summary>
        /// Three separate per-litre prices; BombaCombustivel.PrecosPorNiveis is the pump-level flag
        /// that accompanies them.
        /// </summary>
        public decimal ValorLitro_Nivel0 { get; set; }
        public decimal ValorLitro_Nivel1 { get; set; }
        public decimal ValorLitro_Nivel2 { get; set; }


        #region Propriedades de Relacionamento
        public virtual BombaCombustivel BombaCombustivel { get; set; }
        /// <summary>
        /// Links to PDV parameters through the REL23 join entity rather than a direct collection.
        /// </summary>
        public virtual ICollection<REL23_CAD06XCMB02> PDVParametros { get; set; }
        public virtual ICollection<IntervencaoTecnica> IntervencaoTecnica { get; set; }
        public virtual EstoqueVolume Tanque { get; set; }
        #endregion
    }
}
