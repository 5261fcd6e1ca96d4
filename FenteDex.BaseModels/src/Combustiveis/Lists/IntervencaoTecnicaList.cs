/*
 * Row type extending ListBase for a technical intervention on a nozzle, with company and
 * technician document numbers, initial and final totalizer readings, the measured volume and the
 * user.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Combustiveis.Lists
{
    public class IntervencaoTecnicaList : ListBase
    {
        public int Id { get; set; }
        public DateTime Data { get; set; }
        public string NumeroBico { get; set; }
        public int NumeroIntervencao { get; set; }
        public string CNPJEmpresa { get; set; }
        public string CPFTecnico { get; set; }
        public double EncerranteFinal { get; set; }
        public double EncerranteInicial { get; set; }
        public double VolumeAferido { get; set; }
        public string Usuario { get; set; }
    }
}
