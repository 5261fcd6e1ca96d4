/*
 * Holds a dated balance row for one VolumeId: opening and closing balances, total in and out
 * amounts, a Partida flag and DashStamp text, with a navigation to EstoqueVolume.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Estoques
{
    public partial class SaldoVolume : EntityBase
    {
        public DateTime Data { get; set; }

        public Guid VolumeId { get; set; }

        public string DashStamp { get; set; }
        public decimal SaldoInicial { get; set; }
        public decimal SaldoFinal { get; set; }
        public decimal TotalEntradas { get; set; }
        public decimal TotalSaidas { get; set; }
        public bool Partida { get; set; }

        #region Classes Extendidas

        public virtual EstoqueVolume EstoqueVolume { get; set; }
        #endregion
    }
}
