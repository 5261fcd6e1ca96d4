/*
 * A resource as given for one user in one company: its id, url and report path, plus the actions
 * listed in Acoes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Sistema
{

    public class RecursoInfo
    {
		
		/// <summary>
		/// Starts null, not as an empty sequence.
		/// </summary>
		public IEnumerable<RecursoInfoAcao> Acoes { get; set; }


		public Guid EmpresaId { get; set; }


		public Guid Id { get; set; }


		public Guid UsuarioId { get; set; }


		public String Url { get; set; }


		public String ReportPath { get; set; }

	}
}
