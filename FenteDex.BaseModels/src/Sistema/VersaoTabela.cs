/*
 * Records a version string for each table, keyed by the table name of up to 64 characters,
 * together with the date of the last update.
 */
using System;
using System.ComponentModel.DataAnnotations;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Sistema
{
	public class VersaoTabela : EntityBase
    {
		
		/// <summary>
		/// Because the table name is the key, each table has at most one row.
		/// </summary>
		[Key]
		[StringLength(64, ErrorMessage = "O campo Tabela deve ter no máximo 64 caracteres.")]
		public String Tabela { get; set; }

		[StringLength(20, ErrorMessage = "O campo Versao deve ter no máximo 20 caracteres.")]
		public String Versao { get; set; }


		public DateTime DataAtualizacao { get; set; }

	}
}
