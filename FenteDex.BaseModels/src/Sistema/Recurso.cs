/*
 * Describes a resource entry arranged as a tree. It holds a title, url, report path, icons and
 * display order, flags that restrict where it appears, development and favorite flags, and a
 * version from which it applies. ParentRecurso points up the tree and Recursos holds the children.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Sistema
{

	public class Recurso : EntityBase
    {
		
		public System.Guid Id { get; set; }

		[StringLength(16, ErrorMessage = "O campo CorIconeStack deve ter no máximo 16 caracteres.")]
		public String CorIconeStack { get; set; }

		/// <summary>
		/// Nullable bool, so it has three states: true, false and unset.
		/// </summary>
		public Nullable<Boolean> DtkModeSDenied { get; set; }

		[StringLength(128, ErrorMessage = "O campo Icone deve ter no máximo 128 caracteres.")]
		public String Icone { get; set; }

		[StringLength(128, ErrorMessage = "O campo IconeStack deve ter no máximo 128 caracteres.")]
		public String IconeStack { get; set; }

		/// <summary>
		/// Plain int, so it is 0 until set.
		/// </summary>
		public Int32 Ordem { get; set; }

		public Boolean PermiteLoginSecundario { get; set; }

		public Nullable<Guid> RecursoId { get; set; }

		[StringLength(128, ErrorMessage = "O campo ReportPath deve ter no máximo 128 caracteres.")]
		public String ReportPath { get; set; }

		public Boolean SomenteElectron { get; set; }

		public Boolean SomenteHolding { get; set; }

		public Boolean SomentePostoCombustivel { get; set; }

		public Boolean SomenteRoot { get; set; }

		[StringLength(1, ErrorMessage = "O campo Tipo deve ter no máximo 1 caracteres.")]
		public String Tipo { get; set; }

		[StringLength(64, ErrorMessage = "O campo Titulo deve ter no máximo 64 caracteres.")]
		public String Titulo { get; set; }

		[StringLength(128, ErrorMessage = "O campo Url deve ter no máximo 128 caracteres.")]
		public String Url { get; set; }

		public virtual Recurso ParentRecurso { get; set; }

		public Boolean EmDesenvolvimento { get; set; }

		public Boolean Favorito { get; set; }

		[StringLength(10, ErrorMessage = "O campo VersaoApartir deve ter no máximo 10 caracteres.")]
		public String VersaoApartir { get; set; }

		/// <summary>
		/// Starts as an empty HashSet, so children can be added to a new instance without a null
		/// check. ParentRecurso, by contrast, starts null.
		/// </summary>
		public virtual ICollection<Recurso> Recursos { get; set; } = new HashSet<Recurso>();

	}
}
