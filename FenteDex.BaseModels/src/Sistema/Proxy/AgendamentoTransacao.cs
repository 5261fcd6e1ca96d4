/*
 * Request data for scheduling transaction processing for a company. It holds an origin id, a
 * period, a transactions string, and flags for whether to enqueue, reverse, and reprocess cost,
 * stock or financial data.
 */
using System;
using System.ComponentModel.DataAnnotations;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Sistema.Proxy
{
	public class AgendamentoTransacao : EntityProxyBase
    {
			
		public String EmpresaId { get; set; }

		public Boolean Enqueue { get; set; }

		public Boolean Estorno { get; set; }

		public String Origemid { get; set; }

		public String Periodo { get; set; }

		public Boolean ReprocessarCusto { get; set; }

		public Boolean ReprocessarEstoque { get; set; }

		public Boolean ReprocessarFinanceiro { get; set; }

		/// <summary>
		/// A single string, not a list of transactions.
		/// </summary>
		public String Transacoes { get; set; }

	}
}
