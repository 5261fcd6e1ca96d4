/*
 * Models a fiscal document with its company, counterpart entity, products, payments, totals,
 * references, events and protocols, and builds the SQL Server query that loads all of it in one
 * pass. GetSqlQuery selects the document row and nests each child class's own GetSqlQuery as a
 * correlated subquery emitted with FOR JSON PATH. Collections therefore arrive as JSON arrays and
 * single children as JSON objects. The runondtk flag is passed to each child builder that accepts
 * it, replacing numeric ids with 0 and building composite string ids instead.
 */
namespace FenteDex.BaseModels.DocumentosFiscais {
	using System;
	using System.Collections.Generic;
	using System.ComponentModel.DataAnnotations;
	using System.ComponentModel.DataAnnotations.Schema;
	using Newtonsoft.Json;
	
	using FenteDex.Library.BaseObjects;
	using FenteDex.BaseModels.Entidades.Proxy;
	using FenteDex.BaseModels.DocumentosFiscais.Enums;

	public class DFInformacao : EntityBase
	{
		public EmpresaInfo EmpresaInfo { get; set; }
		public virtual ICollection<DFEventoDFe> Eventos { get; set; }
		/// <summary>
		/// HoldingId, LocalDate, DataHoraCancelamento and UsuarioCancelamentoId have no column in
		/// GetSqlQuery and are not filled by it.
		/// </summary>
		public Guid HoldingId { get; set; }
		public string LocalDate { get; set; }
		public virtual ICollection<DFProtocolo> Protocolos { get; set; }
		public string ReferenciadaDestino { get; set; }
		public string SituacaoDescricao { get; set; }
		public string TransacaoVenda { get; set; }
		public string VendaId { get; set; }
		/// <summary>
		/// Numeric key; when runondtk is set, the query returns 0 here and identifies the row
		/// through DtkId instead.
		/// </summary>
		public long Id { get; set; }
		public string AmbienteSefaz { get; set; }
		public string ChaveAcesso { get; set; }
		public string Codigo { get; set; }
		public DateTime? DataHoraCancelamento { get; set; }
		public DateTime? DataHoraChegada { get; set; }
		public DateTime DataHoraEmissao { get; set; }
		public DateTime? DataHoraEscrituracao { get; set; }
		public DateTime? DataHoraSaida { get; set; }
		public string DestinoOperacao { get; set; }
		public bool DocumentoExtemporaneo { get; set; }
		public string DtkId { get; set; }
		public string DtkStamp { get; set; }
		public Guid EmpresaId { get; set; }
		public long? InformacaoId { get; set; }
		public string InformacoesContribuinte { get; set; }
		public string InformacoesFisco { get; set; }
		public string Modelo { get; set; }
		public string MotivoErro { get; set; }
		public string NaturezaOperacao { get; set; }
		public long? NominalId { get; set; }
		public string Numero { get; set; }
		public int QuantidadeEnvio { get; set; }
		public string Serie { get; set; }
		public SituacaoDFe Situacao { get; set; }
		public string TimeZoneSefaz { get; set; }
		public string TipoFinalidade { get; set; }
		public string TipoOperacao { get; set; }
		public string TransacaoId { get; set; }
		public Guid? UsuarioCancelamentoId { get; set; }
		public bool Visualizado { get; set; }
		public string XmlErro { get; set; }
		public virtual FenteDex.BaseModels.Entidades.Nominal EntidadeDF { get; set; }
		public virtual FenteDex.BaseModels.Entidades.Entidade Empresa { get; set; }
		/// <summary>
		/// Pagamentos and Produtos start as empty sets on a new instance, while Eventos, Protocolos
		/// and Referenciados start null.
		/// </summary>
		public virtual ICollection<DFPagamento> Pagamentos { get; set; } = new HashSet<DFPagamento>();
		public virtual ICollection<DFProduto> Produtos { get; set; } = new HashSet<DFProduto>();
		public virtual ICollection<DFReferenciado> Referenciados { get; set; }
		public virtual DFTotal Total { get; set; }
		public virtual FenteDex.BaseModels.Seguranca.Usuario UsuarioCancelamento { get; set; }
		
		/// <summary>
		/// The INNER JOIN to dfe16_viewinfo drops any document without a view row, and that view
		/// supplies SituacaoDescricao and TransacaoVenda. dvs01_informacoes is LEFT JOINed, so
		/// VendaId is NULL when there is no sale row. Eventos and Protocolos are correlated by
		/// access key; every other child is correlated by di.dfe01_id. The text ends after the
		/// joins with no WHERE, so callers append their own filter on alias di.
		/// </summary>
		public static string GetSqlQuery(bool runondtk = false) {
			// With runondtk, Id becomes 0 and DtkId and VendaId become CONCAT(id, ':', company
			// id): id 42 gives '42:' followed by the company Guid. CONCAT treats NULL as empty, so
			// a missing sale yields ':' plus the Guid. EmpresaInfo fills the shared template
			// positionally with an empty argument, a filter on this row's company and a
			// WITHOUT_ARRAY_WRAPPER suffix. JSON_QUERY around single-object children stops an
			// enclosing FOR JSON from escaping them as strings.
			return $@"SELECT {(!runondtk ? "di.dfe01_id" : "0")} Id, 
						{(!runondtk ? "di.dfe01_dtkid" : "CONCAT(di.dfe01_id, ':', di.ent01_empresaid)")} DtkId,
						di.dfe01_ambientesefaz AmbienteSefaz,
						di.dfe01_chaveacesso ChaveAcesso,
						di.dfe01_codigo Codigo,
						di.dfe01_datahorachegada DataHoraChegada,
						di.dfe01_datahoraemissao DataHoraEmissao,
						di.dfe01_datahoraescrituracao DataHoraEscrituracao,
						di.dfe01_datahorasaida DataHoraSaida,
						di.dfe01_destinooperacao DestinoOperacao,
						di.dfe01_documentoextemporaneo DocumentoExtemporaneo,
						di.ent01_empresaid EmpresaId,
						({DFEventoDFe.GetSqlQuery()}WHERE de.dfe08_id = di.dfe01_chaveacesso FOR JSON PATH) Eventos,
						JSON_QUERY(({string.Format(Entidades.Entidade.GetEmpresaInfoSqlQuery(true, false), "", "AND ee.ent01_id = di.ent01_empresaid ", ", WITHOUT_ARRAY_WRAPPER")})) EmpresaInfo,
						di.dfe01_informacaoid InformacaoId,
						di.dfe01_informacoesContribuinte InformacoesContribuinte,
						di.dfe01_informacoesFisco InformacoesFisco,
						di.dfe01_modelo Modelo,
						di.dfe01_motivoerro MotivoErro,
						di.dfe01_naturezaoperacao NaturezaOperacao,
						di.ent10_id NominalId,
						di.dfe01_numero Numero,
						di.dfe01_quantidadeenvio QuantidadeEnvio,
						di.dfe01_serie Serie,
						di.dfe01_situacao Situacao,
						dv.dfe16_situacao AS SituacaoDescricao ,
						di.dfe01_timezonesefaz TimeZoneSefaz,
						di.dfe01_tipofinalidade TipoFinalidade,
						di.dfe01_tipooperacao TipoOperacao,
						di.sis06_id TransacaoId,
						dv.dfe16_origem TransacaoVenda,
						{(!runondtk ? "div.dvs01_id" : "CONCAT(div.dvs01_id, ':', di.ent01_empresaid)")} VendaId,
            			di.dfe01_visualizado	Visualizado,
						di.dfe01_xmlerro XmlErro,
						dbo.FN_DFeReferenciadaDestino(di.dfe01_id) ReferenciadaDestino ,
						({DFProduto.GetSqlQuery(runondtk)} WHERE dp.dfe01_id = di.dfe01_id FOR JSON PATH) Produtos,
						JSON_QUERY(({Entidades.Nominal.GetSqlQuery(runondtk)}WHERE en.ent10_id = di.ent10_id FOR JSON PATH, WITHOUT_ARRAY_WRAPPER)) EntidadeDF,
						({DFPagamento.GetSqlQuery(runondtk)} WHERE dp.dfe01_id = di.dfe01_id FOR JSON PATH) Pagamentos,
						({DFProtocolo.GetSqlQuery()}WHERE dp.dfe10_chaveacesso = di.dfe01_chaveacesso FOR JSON PATH) Protocolos,
						({DFReferenciado.GetSqlQuery(runondtk)}WHERE dr.dfe01_id = di.dfe01_id FOR JSON PATH) Referenciados,
						JSON_QUERY(({DFTotal.GetSqlQuery(runondtk)}WHERE dt.dfe01_id = di.dfe01_id FOR JSON PATH, WITHOUT_ARRAY_WRAPPER)) Total
					FROM dfe01_informacoes di
					INNER JOIN dbo.dfe16_viewinfo dv ON dv.dfe01_id = di.dfe01_id
					LEFT JOIN dbo.dvs01_informacoes div ON div.dfe01_id = di.dfe01_id
					";
		}

	}

}
