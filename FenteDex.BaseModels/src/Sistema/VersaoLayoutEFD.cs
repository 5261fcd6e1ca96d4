/*
 * Pairs a one-character type and a layout version of up to three characters with a validity date,
 * keyed by an integer Id.
 */
using System;
using System.ComponentModel.DataAnnotations;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Sistema
{
	public class VersaoLayoutEFD : EntityBase
    {
		
		public int Id { get; set; }


		public DateTime DataValidade { get; set; }

		[StringLength(1, ErrorMessage = "O campo Tipo deve ter no máximo 1 caracteres.")]
		public String Tipo { get; set; }

		[StringLength(3, ErrorMessage = "O campo Versao deve ter no máximo 3 caracteres.")]
		public String Versao { get; set; }

	}
}
