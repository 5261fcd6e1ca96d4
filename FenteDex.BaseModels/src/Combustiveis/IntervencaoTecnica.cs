/*
 * Entity for one technical intervention record: the company and technician identifiers, the date,
 * the two encerrante readings and volume aferido, free-text fields, and references to the
 * BicoCombustivel and Usuario involved.
 */
using System;
using FenteDex.BaseModels.Seguranca;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Combustiveis
{
    /// <summary>
    ///  Detalhamento das Intervenções Técnicas
    /// </summary>
    public class IntervencaoTecnica : EntityBase
    {
        public int Id { get; set; }
        /// <summary>
        /// BicoId and the Bico reference are separate members; nothing here keeps them in step, so
        /// changing one leaves the other as it was.
        /// </summary>
        public int BicoId { get; set; }
        public string CNPJEmpresa { get; set; }
        public string CPFTecnico { get; set; }
        public DateTime Data { get; set; }
        public decimal EncerranteFinal { get; set; }
        public decimal EncerranteInicial { get; set; }
        public string Justificativa { get; set; }
        public string MedidasAdotadas { get; set; }
        public string Motivo { get; set; }
        public string NomeTecnico { get; set; }
        public int NumeroIntervencao { get; set; }
        public Guid UsuarioId { get; set; }
        public decimal VolumeAferido { get; set; }

        #region Objetos
        /// <summary>
        /// Declared virtual so a subclass, such as an ORM proxy, can override the getter, for
        /// example to load the object on first access.
        /// </summary>
        public virtual BicoCombustivel Bico { get; set; }
        public virtual Usuario Usuario { get; set; }
        #endregion
    }
}
