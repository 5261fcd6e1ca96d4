/*
 * Audit row for a cash detail change, holding the user and operator names, the sale code, type, an
 * observation, and the total beside the original value.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace Evnobex.BaseModels.Financeiro.Proxy
{
    public class CaixaDetalhesDocFinAuditoria : EntityBase
    {
        #region Propriedades

        public string Id { get; set; }

        public string CodigoVenda { get; set; }

        /// <summary>
        /// DataAlteracao is required and defaults to DateTime.MinValue if unset.
        /// </summary>
        public DateTime DataAlteracao { get; set; }

        public string Observacao { get; set; }

        public string OperadorNome { get; set; }

        public string TipoId { get; set; }

        public string TipoDescricao { get; set; }

        public string Usuario { get; set; }

        public decimal ValorTotal { get; set; }

        public decimal ValorOriginal { get; set; }

        #endregion
    }
}
