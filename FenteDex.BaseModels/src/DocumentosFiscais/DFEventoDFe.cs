/*
 * Maps one event record of a fiscal document and supplies the SELECT that reads it from
 * dbo.dfe08_eventosdfe. Each column is aliased to its property name, so rows or FOR JSON output
 * bind by name. DFInformacao embeds this SELECT as a correlated subquery to fill its Eventos
 * collection.
 */
namespace FenteDex.BaseModels.DocumentosFiscais {
	using System;
	using System.ComponentModel.DataAnnotations;
	using System.ComponentModel.DataAnnotations.Schema;
	
	using FenteDex.Library.BaseObjects;
	using FenteDex.BaseModels.DocumentosFiscais.Enums;

	public class DFEventoDFe : EntityBase
	{
		public string EventoCodigo { get; set; }
		public short EventoSequencial { get; set; }
		public string Id { get; set; }
		public string Correcao { get; set; }
		public DateTime Data { get; set; }
		public Guid EmpresaId { get; set; }
		public string EventoDescricao { get; set; }
		public string Justificativa { get; set; }
		public string ProtocoloCancelamentoExt { get; set; }
		public DateTime RetornoData { get; set; }
		public string RetornoProtocolo { get; set; }
		public Guid? UsuarioCancelamentoId { get; set; }
		public virtual FenteDex.BaseModels.Entidades.Entidade Empresa { get; set; }
		public virtual FenteDex.BaseModels.Seguranca.Usuario UsuarioCancelamento { get; set; }
		
		/// <summary>
		/// Returns the SELECT with no WHERE, ending in the alias de plus a space, so a caller can
		/// append its own filter directly. DFInformacao appends WHERE de.dfe08_id =
		/// di.dfe01_chaveacesso, so Id holds the access key, and renaming the alias breaks that
		/// caller.
		/// </summary>
		public static string GetSqlQuery() {
			return $@"SELECT de.dfe08_id Id,
							de.dfe08_eventocodigo	EventoCodigo,
							de.dfe08_eventosequencial	EventoSequencial,
							de.dfe08_correcao	Correcao,
							de.dfe08_data	Data,
							de.ent01_empresaid	EmpresaId,
							de.dfe08_eventodescricao	EventoDescricao,
							de.dfe08_justificativa	Justificativa,
							de.dfe08_retornodata	RetornoData,
							de.dfe08_retornoprotocolo	RetornoProtocolo,
							de.dfe08_protocolocancelamentoext ProtocoloCancelamentoExt,
							de.seg02_usuariocancelamentoid	UsuarioCancelamentoId
						FROM dbo.dfe08_eventosdfe de ";
		}

	}

}
