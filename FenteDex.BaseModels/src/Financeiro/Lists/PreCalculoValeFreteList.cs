/*
 * List row for a pre-calculated freight voucher. It records operation and validation times,
 * company, identification, user and a double total.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro.Lists
{
    public class PreCalculoValeFreteList : ListBase
    {
        #region Propriedades

        public int Id { get; set; }

        public DateTime DataHoraOperacao { get; set; }

        public DateTime DataHoraValidacao { get; set; }

        public Guid EmpresaId { get; set; }

        public string Identificacao { get; set; }

        public string Usuario { get; set; }

        public double Total { get; set; }

        #endregion Propriedades
    }
}
