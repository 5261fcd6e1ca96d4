/*
 * Stores a label definition: content of up to 8000 characters, a description, optional SQL source
 * text, a one-character segment and a type. It can be tied to a company through EmpresaId and the
 * Empresa navigation.
 */
using System;
using System.ComponentModel.DataAnnotations;
using FenteDex.BaseModels.Entidades;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Sistema
{
	public class Etiqueta : EntityBase
    {
		
		public int Id { get; set; }

		/// <summary>
		/// Required rejects null, empty and whitespace-only strings by default, so Conteudo,
		/// Descricao, Segmento and Tipo all need real text to pass validation.
		/// </summary>
		[StringLength(8000, ErrorMessage = "O campo Conteudo deve ter no máximo 8000 caracteres.")]
		[Required(ErrorMessage = "Informar o campo Conteudo é obrigatorio.")]
		public String Conteudo { get; set; }

		[StringLength(64, ErrorMessage = "O campo Descricao deve ter no máximo 64 caracteres.")]
		[Required(ErrorMessage = "Informar o campo Descricao é obrigatorio.")]
		public String Descricao { get; set; }


		/// <summary>
		/// Nullable, so a label can exist without any company.
		/// </summary>
		public Nullable<Guid> EmpresaId { get; set; }

		[StringLength(8000, ErrorMessage = "O campo FonteSql deve ter no máximo 8000 caracteres.")]
		public String FonteSql { get; set; }

		[StringLength(1, ErrorMessage = "O campo Segmento deve ter no máximo 1 caracteres.")]
		[Required(ErrorMessage = "Informar o campo Segmento é obrigatorio.")]
		public String Segmento { get; set; }

		[StringLength(16, ErrorMessage = "O campo Tipo deve ter no máximo 16 caracteres.")]
		[Required(ErrorMessage = "Informar o campo Tipo é obrigatorio.")]
		public String Tipo { get; set; }

		public Entidade Empresa { get; set; }

	}
}
