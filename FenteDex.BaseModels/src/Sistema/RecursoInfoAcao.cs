/*
 * One action of a resource: id, title, url, icon class, report path and display order. Flags tell
 * whether the action is allowed and whether a secondary login may use it.
 */
using System;
using System.ComponentModel.DataAnnotations;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Sistema
{
    public class RecursoInfoAcao
    {
		
		public Guid AcaoId { get; set; }


		public Boolean Allowed { get; set; }


		public Boolean AllowSecondaryLogin { get; set; }


		public String IconCss { get; set; }


		public Int32 Ordem { get; set; }


		public String ReportPath { get; set; }


		public String Title { get; set; }


		public String Url { get; set; }

	}
}
