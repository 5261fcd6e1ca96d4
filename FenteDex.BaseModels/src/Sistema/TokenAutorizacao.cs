/*
 * Records an authorization key issued at a given date and time for a user in a company. It
 * includes an optional operator, the origin and origin id, and navigations to the company,
 * operator and user.
 */
using System;
using System.ComponentModel.DataAnnotations;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Seguranca;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Sistema
{
	public class TokenAutorizacao : EntityBase
    {

		public long Id { get; set; }


		public String ChaveAutorizacao { get; set; }


		public DateTime DataHora { get; set; }


		public Guid EmpresaId { get; set; }


		/// <summary>
		/// Nullable, so a token can have no operator.
		/// </summary>
		public Nullable<Guid> OperadorId { get; set; }


		public String Origem { get; set; }


		public String OrigemId { get; set; }


		public Guid UsuarioId { get; set; }

		public virtual Entidade Empresa { get; set; }

		public virtual Entidade Operador { get; set; }

		public virtual Usuario Usuario { get; set; }


		public TokenAutorizacao()
        {

        }

	}
}
