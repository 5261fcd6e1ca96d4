/*
 * Models one record covering a number range, NumeroInicial to NumeroFinal, for a Modelo and Serie,
 * with its Justificativa, returned Protocolo, MensagemRetorno and Xml. GetSqlQuery reads it from
 * dbo.dfe11_inutilizacoesdenumeros and embeds the company info as one JSON object, correlated to
 * the same row's ent01_empresaid, so the query needs no enclosing alias.
 */
namespace FenteDex.BaseModels.DocumentosFiscais {
	using System;
	using System.ComponentModel.DataAnnotations;
	using System.ComponentModel.DataAnnotations.Schema;
	
	using FenteDex.Library.BaseObjects;
	using FenteDex.BaseModels.Entidades.Proxy;

	public class DFInutilizacaoDeNumero : EntityBase
	{
		public EmpresaInfo EmpresaInfo { get; set; }
		/// <summary>
		/// Numeros has no column in GetSqlQuery and is not filled by it.
		/// </summary>
		public string Numeros { get; set; }
		public int Id { get; set; }
		public DateTime? DataProcessamento { get; set; }
		public Guid EmpresaId { get; set; }
		public string Justificativa { get; set; }
		public string Modelo { get; set; }
		public int NumeroInicial { get; set; }
		public int NumeroFinal { get; set; }
		public string Protocolo { get; set; }
		public string MensagemRetorno { get; set; }
		public string Serie { get; set; }
		public string Xml { get; set; }
		public virtual FenteDex.BaseModels.Entidades.Entidade Empresa { get; set; }

		/// <summary>
		/// Ends with alias di and a trailing space, so callers append WHERE on di directly.
		/// </summary>
		public static string GetSqlQuery() {
			return $@"SELECT	di.dfe11_id	Id,
							di.dfe11_dataprocessamento	DataProcessamento,
							di.ent01_empresaid EmpresaId,
							JSON_QUERY(({string.Format(Entidades.Entidade.GetEmpresaInfoSqlQuery(true, false), "", "AND ee.ent01_id = di.ent01_empresaid ", ", WITHOUT_ARRAY_WRAPPER")})) EmpresaInfo,
							di.dfe11_justificativa Justificativa,
							di.dfe11_modelo Modelo,
							di.dfe11_numeroinicial	NumeroInicial,
							di.dfe11_numerofinal	NumeroFinal,
							di.dfe11_protocolo	Protocolo,
							di.dfe11_mensagemretorno MensagemRetorno,
							di.dfe11_serie	Serie,
							di.dfe11_xml	Xml
						FROM dbo.dfe11_inutilizacoesdenumeros di ";
		}

	}

}
