/*
 * Holds the settings for calling one service. They name the environment, state, document model and
 * layout version it applies to. They also give the url, url key, SOAP action, target namespace and
 * body tag name, and whether a header is sent and whether the call is asynchronous.
 */
using System;
using System.ComponentModel.DataAnnotations;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Sistema
{
	public class ServicoSefaz : EntityBase
    {
	
		/// <summary>
		/// Ambiente and Modelo are capped at 1 and 2 characters, so they hold short codes rather
		/// than names.
		/// </summary>
		[StringLength(1, ErrorMessage = "O campo Ambiente deve ter no máximo 1 caracteres.")]
		public String Ambiente { get; set; }

		[StringLength(16, ErrorMessage = "O campo Estado deve ter no máximo 16 caracteres.")]
		public String Estado { get; set; }

		[StringLength(2, ErrorMessage = "O campo Modelo deve ter no máximo 2 caracteres.")]
		public String Modelo { get; set; }

		[StringLength(128, ErrorMessage = "O campo Servico deve ter no máximo 128 caracteres.")]
		public String Servico { get; set; }

		[StringLength(10, ErrorMessage = "O campo VersaoLayout deve ter no máximo 10 caracteres.")]
		public String VersaoLayout { get; set; }

		/// <summary>
		/// Plain bool, like HasHeader below, so it reads as false until set.
		/// </summary>
		public Boolean Assincrono { get; set; }

		[StringLength(128, ErrorMessage = "O campo BodyTagName deve ter no máximo 128 caracteres.")]
		public String BodyTagName { get; set; }

		public Boolean HasHeader { get; set; }

		[StringLength(128, ErrorMessage = "O campo SoapAction deve ter no máximo 128 caracteres.")]
		public String SoapAction { get; set; }

		[StringLength(128, ErrorMessage = "O campo TargetNS deve ter no máximo 128 caracteres.")]
		public String TargetNS { get; set; }

		[StringLength(255, ErrorMessage = "O campo Url deve ter no máximo 255 caracteres.")]
		public String Url { get; set; }

		[StringLength(64, ErrorMessage = "O campo UrlChave deve ter no máximo 64 caracteres.")]
		public String UrlChave { get; set; }

	}
}
