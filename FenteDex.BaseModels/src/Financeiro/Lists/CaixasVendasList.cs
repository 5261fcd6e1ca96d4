/*
 * List row for a cash register. It holds opening and closing times, operator, PDV, company, shift,
 * change-tracking flags and the opening, entry, exit and current balance totals, all as double.
 */
using System;
using System.Linq;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro.Lists
{
    public class CaixasVendasList : ListBase
    {
        #region Properties & Lookup

        public string Id { get; set; }
        public bool Alterado { get; set; }
        public bool Bloqueado { get; set; }
        public DateTime DataHoraAbertura { get; set; }
        /// <summary>
        /// Nullable, unlike DataHoraAbertura, so a row can exist with no closing time.
        /// </summary>
        public DateTime? DataHoraFechamento { get; set; }
        public string DestinoRegistro { get; set; }
        public Guid EmpresaId { get; set; }
        public Guid OperadorId { get; set; }
        public string OperadorNome { get; set; }
        public string OrigemRegistro { get; set; }
        public int PDVId { get; set; }
        public string PDV { get; set; }
        public double SaldoAbertura { get; set; }
        public double SaldoCaixa { get; set; }
        public string TipoAlteracaoCaixa { get; set; }
        public string TipoCaixa { get; set; }
        public double TotalEntradas { get; set; }
        public double TotalSaidas { get; set; }
        public int Turno { get; set; }

        #endregion
    }
}
