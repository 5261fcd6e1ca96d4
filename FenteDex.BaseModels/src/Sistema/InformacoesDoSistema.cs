/*
 * Holds the system-wide configuration row: activation and configuration keys, service URLs, DTK
 * settings, WhatsApp messaging data and version numbers. GetSqlQuery supplies the SQL that reads
 * the row from sis00_informacoesdosistema. A new instance gets a fresh AtivacaoId. The
 * PlanoDeContas property hands out rebuilt copies stamped with this record's Id instead of the
 * stored items.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Sistema
{

	public class InformacoesDoSistema : EntityBase
    {
		
		/// <summary>
		/// Each construction generates a new GUID. Its default string form has 36 characters, well
		/// under the 448 allowed. Assigning AtivacaoId afterwards replaces it.
		/// </summary>
		public InformacoesDoSistema()
        {
			AtivacaoId = Guid.NewGuid().ToString();
        }
			

		/// <summary>
		/// Backing sequence exactly as the setter received it; it is only read through the
		/// PlanoDeContas getter.
		/// </summary>
		private IEnumerable<PlanoDeContaSistema> _planoDeContas;
		public IEnumerable<PlanoDeContaSistema> PlanoDeContas
        {
			// The getter projects lazily through Select. Each item becomes a new
			// PlanoDeContaSistema that copies PlanoDeContaId and TipoId and sets RegistroId to
			// Id.ToString(). Because the projection is deferred, Id is read at enumeration time,
			// and edits made to the yielded objects never reach _planoDeContas. Example: a stored
			// item with RegistroId "old" comes out with RegistroId equal to this record's Id,
			// written in its 36-character hyphenated form.
			get
            {
                // A null backing sequence is returned as null, not as an empty sequence, so
                // callers must check for null before enumerating.
                if (_planoDeContas==null)
                {
					return null;
                }
				return _planoDeContas.Select(x => new PlanoDeContaSistema() { PlanoDeContaId = x.PlanoDeContaId, RegistroId = Id.ToString(), TipoId = x.TipoId});
            }
			set
            {
				_planoDeContas = value;
            }
        }
		/// <summary>
		/// Its string form is what the PlanoDeContas getter writes into each RegistroId.
		/// </summary>
		public Guid Id { get; set; }

		[StringLength(448, ErrorMessage = "O campo AtivacaoId deve ter no máximo 448 caracteres.")]
		public String AtivacaoId { get; set; }

		[StringLength(448, ErrorMessage = "O campo ChaveConfiguracao deve ter no máximo 448 caracteres.")]
		public String ChaveConfiguracao { get; set; }

		[StringLength(64, ErrorMessage = "O campo CloudApi deve ter no máximo 64 caracteres.")]
		public String CloudApi { get; set; }

		[StringLength(64, ErrorMessage = "O campo CloudApiSecret deve ter no máximo 64 caracteres.")]
		public String CloudApiSecret { get; set; }

		[StringLength(128, ErrorMessage = "O campo DashboardUrl deve ter no máximo 128 caracteres.")]
		public String DashboardUrl { get; set; }

		public DateTime? DataSaldoEstoque { get; set; }

		/// <summary>
		/// The StringLength limits on this and the other fields are checked only when validation
		/// runs over the object, not when a value is assigned.
		/// </summary>
		[StringLength(64, ErrorMessage = "O campo DTK_Modo deve ter no máximo 64 caracteres.")]
		public String DTK_Modo { get; set; }

		[StringLength(64, ErrorMessage = "O campo DTK_PublisherId deve ter no máximo 64 caracteres.")]
		public String DTK_PublisherId { get; set; }

		[StringLength(255, ErrorMessage = "O campo DTK_QueryFilter deve ter no máximo 255 caracteres.")]
		public String DTK_QueryFilter { get; set; }

		[StringLength(64, ErrorMessage = "O campo DTK_SubscriberId deve ter no máximo 64 caracteres.")]
		public String DTK_SubscriberId { get; set; }

		[StringLength(64, ErrorMessage = "O campo DTK_Tipo deve ter no máximo 64 caracteres.")]
		public String DTK_Tipo { get; set; }

		/// <summary>
		/// Plain bool, so it reads as false until it is set.
		/// </summary>
		public Boolean EvolutionApiConfigurada { get; set; }

		[StringLength(64, ErrorMessage = "O campo EvolutionApiKey deve ter no máximo 64 caracteres.")]
		public String EvolutionApiKey { get; set; }

		[StringLength(255, ErrorMessage = "O campo EvolutionApiUrl deve ter no máximo 255 caracteres.")]
		public String EvolutionApiUrl { get; set; }

		[StringLength(64, ErrorMessage = "O campo HashRecursos deve ter no máximo 64 caracteres.")]
		public String HashRecursos { get; set; }

		[StringLength(64, ErrorMessage = "O campo InstanceHash deve ter no máximo 64 caracteres.")]
		public String InstanceHash { get; set; }

		[StringLength(64, ErrorMessage = "O campo InstanceId deve ter no máximo 64 caracteres.")]
		public String InstanceId { get; set; }

		[StringLength(64, ErrorMessage = "O campo InstanceName deve ter no máximo 64 caracteres.")]
		public String InstanceName { get; set; }

		/// <summary>
		/// Nullable, so a row without a value reads as null rather than 0; the same holds for
		/// QuantidadeDiasMensagem.
		/// </summary>
		public Nullable<int> PassoConfiguracao { get; set; }

		[StringLength(128, ErrorMessage = "O campo MQUrl deve ter no máximo 128 caracteres.")]
		public String MQUrl { get; set; }

		public Nullable<int> QuantidadeDiasMensagem { get; set; }

		[StringLength(128, ErrorMessage = "O campo ReportServerDb deve ter no máximo 128 caracteres.")]
		public String ReportServerDb { get; set; }

		[StringLength(128, ErrorMessage = "O campo ReportServerServer deve ter no máximo 128 caracteres.")]
		public String ReportServerServer { get; set; }

		[StringLength(128, ErrorMessage = "O campo ReportServerUrl deve ter no máximo 128 caracteres.")]
		public String ReportServerUrl { get; set; }

		[StringLength(128, ErrorMessage = "O campo SpedUrl deve ter no máximo 128 caracteres.")]
		public String SpedUrl { get; set; }

		[StringLength(20, ErrorMessage = "O campo TelefoneWhatsapp deve ter no máximo 20 caracteres.")]
		public String TelefoneWhatsapp { get; set; }

		[StringLength(255, ErrorMessage = "O campo TrusteeshipUrl deve ter no máximo 255 caracteres.")]
		public String TrusteeshipUrl { get; set; }

		[StringLength(20, ErrorMessage = "O campo VersaoDb deve ter no máximo 20 caracteres.")]
		public String VersaoDb { get; set; }

		[StringLength(16, ErrorMessage = "O campo VersaoSistema deve ter no máximo 16 caracteres.")]
		public String VersaoSistema { get; set; }

        /// <summary>
        /// The query aliases each sis00_ column to its property name and covers every scalar
        /// property declared here. PlanoDeContas is not read, so it stays null. TelefoneWhatsapp
        /// comes from dbo.FN_MaskPhones applied to the column, so the value read is that function's
        /// output, not the stored text. The trailing space allows a WHERE clause to be appended.
        /// </summary>
        public static String GetSqlQuery()
        {
            return "SELECT si.sis00_id Id, si.sis00_ativacaoid AtivacaoId, si.sis00_chaveconfiguracao ChaveConfiguracao, si.sis00_cloudapi CloudApi, si.sis00_cloudapisecret CloudApiSecret, si.sis00_dashboardurl DashboardUrl, si.sis00_datasaldoestoque DataSaldoEstoque, si.sis00_dtk_modo DTK_Modo, si.sis00_dtk_publisherid DTK_PublisherId, si.sis00_dtk_queryfilter DTK_QueryFilter, si.sis00_dtk_subscriberid DTK_SubscriberId, si.sis00_dtk_tipo DTK_Tipo, si.sis00_evolutionapiconfigurada AS EvolutionApiConfigurada, si.sis00_evolutionapikey EvolutionApiKey, si.sis00_evolutionapiurl EvolutionApiUrl, si.sis00_hashrecursos HashRecursos, si.sis00_instancehash AS InstanceHash, si.sis00_instanceid AS InstanceId, si.sis00_instancename AS InstanceName, si.sis00_passoconfiguracao PassoConfiguracao, si.sis00_mqurl MQUrl, si.sis00_quantidadediasmensagem QuantidadeDiasMensagem, si.sis00_reportserverdb ReportServerDb, si.sis00_reportserverserver ReportServerServer, si.sis00_reportserverurl ReportServerUrl, si.sis00_spedurl SpedUrl, dbo.FN_MaskPhones(si.sis00_telefonewhatsapp) AS TelefoneWhatsapp, si.sis00_trusteeshipurl TrusteeshipUrl, si.sis00_versaodb VersaoDb, si.sis00_versaosistema VersaoSistema FROM sis00_informacoesdosistema si ";
        }

    }
}
