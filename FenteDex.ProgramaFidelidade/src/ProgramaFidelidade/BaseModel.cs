/*
 * Shared contract and data shapes for the loyalty-program integrations. Each program client
 * implements IProgramaFidelidade; ProdutosAD lines flow into Sincroniza and ValidaCodigo,
 * ValidaCodigo can hand back new ProdutosAD lines carrying an authorization key and a per-unit
 * adjustment, and Pagamentos lists the payments passed to Venda.
 */
using System.Collections.Generic;
using FenteDex.BaseModels.DocumentosVendas.PosCard;

namespace FenteDex.ProgramaFidelidade
{
	public class Pagamentos
	{
		public string tipo
		{
			get;
			set;
		}

		public float valor
		{
			get;
			set;
		}
	}
	public class ProdutosAD
	{
		/// <summary>
		/// The PostoAki client fills this as "&lt;program Id&gt;;&lt;authorization key&gt;" and
		/// parses it back in that form to cancel earlier authorizations.
		/// </summary>
		public string AuthId
		{
			get;
			set;
		}

		public string DocumentoFinanceiroId
		{
			get;
			set;
		}

		public string DocumentoFinanceiroNome
		{
			get;
			set;
		}

		public string funcionarioId
		{
			get;
			set;
		}

		public string funcionarioNome
		{
			get;
			set;
		}

		public bool IsAtivo
		{
			get;
			set;
		}

		public bool IsCombustivel
		{
			get;
			set;
		}

		public string ProdutoBarCode
		{
			get;
			set;
		}

		public string ProdutoCodigo
		{
			get;
			set;
		}

		public int ProdutoId
		{
			get;
			set;
		}

		public string ProdutoNome
		{
			get;
			set;
		}

		public string ProdutoANP
		{
			get;
			set;
		}

		public string ProdutoNCM
		{
			get;
			set;
		}

		public float Qtde
		{
			get;
			set;
		}

		/// <summary>
		/// Per-unit adjustment read by sign in the ClubGas and PostoAki clients: positive is a
		/// surcharge, negative a discount.
		/// </summary>
		public float ValorAD
		{
			get;
			set;
		}

		public float ValorUnitario
		{
			get;
			set;
		}

		public float ValorTotal
		{
			get;
			set;
		}
	}
	public interface IProgramaFidelidade
	{
		enum_ProgramaFidelidade Id
		{
			get;
		}

		bool IsValidado
		{
			get;
		}

		string Nome
		{
			get;
		}

		bool CheckCnn();

		bool Cancela(string idAuth, string documento);

		bool Sincroniza(List<ProdutosAD> produtos);

		List<ProdutosAD> ValidaCodigo(string codigoValidacao, List<ProdutosAD> produtos);

		bool Venda(string idAuth, bool isOffline, string documento, List<Pagamentos> payments);
	}
}
