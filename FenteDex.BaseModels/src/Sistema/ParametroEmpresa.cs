/*
 * Holds the settings for one company, one row per EmpresaId. They cover cash and treasury
 * behaviour, email server data, delivery and service fees with their products, the LMC deletion
 * day limit and DFe options. Navigations link to the company, a treasury operator, a current
 * account, a financial type and loyalty programs. StringLength limits are checked only when
 * validation runs, not on assignment.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Financeiro;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Sistema
{

	public class ParametroEmpresa : EntityBase
    {

        public virtual REL01_ENT01XTIP01 Financeiro { get; set; }

        public Boolean IsHolding { get; set; }

        public virtual ICollection<ProgramaFidelidade> ProgramasFidelidade { get; set; }
        

        /// <summary>
        /// The key is the company id itself, so each company has at most one parameter row.
        /// </summary>
        [Key]
		public Guid EmpresaId { get; set; }


		public Boolean AbaterValorDocFinAvulsoDHCaixa { get; set; }


		public Boolean AberFechAutoCaixaTesouraria { get; set; }

		[StringLength(448, ErrorMessage = "O campo ChaveAtivacao deve ter no máximo 448 caracteres.")]
		public String ChaveAtivacao { get; set; }

		[StringLength(128, ErrorMessage = "O campo ChaveAtivacaoSalt deve ter no máximo 128 caracteres.")]
		public String ChaveAtivacaoSalt { get; set; }

		/// <summary>
		/// Marked Obsolete, so any code that still reads or writes it gets a warning at build time.
		/// </summary>
		[Obsolete]
		public Boolean ContaRestritoAOrigem { get; set; }


		public Nullable<int> ContaTransferenciaId { get; set; }

		/// <summary>
		/// The Email fields form one group: SMTP host, an optional port, SSL and credential flags,
		/// account address and password, client id and secret, and a JSON key with its name.
		/// </summary>
		[StringLength(128, ErrorMessage = "O campo EmailClientId deve ter no máximo 128 caracteres.")]
		public String EmailClientId { get; set; }

		[StringLength(256, ErrorMessage = "O campo EmailClientSecret deve ter no máximo 256 caracteres.")]
		public String EmailClientSecret { get; set; }

		[StringLength(128, ErrorMessage = "O campo EmailEndereco deve ter no máximo 128 caracteres.")]
		public String EmailEndereco { get; set; }

		[StringLength(4000, ErrorMessage = "O campo EmailJsonKey deve ter no máximo 4000 caracteres.")]
		public String EmailJsonKey { get; set; }

		[StringLength(64, ErrorMessage = "O campo EmailJsonKeyNome deve ter no máximo 64 caracteres.")]
		public String EmailJsonKeyNome { get; set; }

		[StringLength(128, ErrorMessage = "O campo EmailSenha deve ter no máximo 128 caracteres.")]
		public String EmailSenha { get; set; }

		[StringLength(128, ErrorMessage = "O campo EmailSmtp deve ter no máximo 128 caracteres.")]
		public String EmailSmtp { get; set; }


		/// <summary>
		/// Nullable, so an unset port stays null instead of 0.
		/// </summary>
		public Nullable<int> EmailSmtpPorta { get; set; }


		public Boolean EmailSsl { get; set; }


		public Boolean EmailUtilizaCredenciais { get; set; }


		/// <summary>
		/// EntregaProdutoId and EntregaTaxa, like ServicoProdutoId and ServicoTaxa below, pair an
		/// optional product id with a decimal fee that defaults to 0.
		/// </summary>
		public Nullable<int> EntregaProdutoId { get; set; }


		public decimal EntregaTaxa { get; set; }


		public Boolean ExibirSaldoCaixaTesouraria { get; set; }


		public Boolean FechamentoCaixaCego { get; set; }


		public Boolean ForcaEmissaoDFe { get; set; }


		public Boolean IgnorarListaNegra { get; set; }


		public Nullable<int> LMCQtdeMaximaDeDiasPermitidosParaExclusao { get; set; }


		public Boolean ManifestacaoAutomatica { get; set; }


		public Boolean NaoAgruparValoresQuitacaoCartao { get; set; }


		public Nullable<Guid> OperadorCaixaTesourariaId { get; set; }


		/// <summary>
		/// Plain int, so it is 0 until set.
		/// </summary>
		public int QuantidadeVendasExibidasPdv { get; set; }


		public Nullable<int> ServicoProdutoId { get; set; }


		public decimal ServicoTaxa { get; set; }

		[StringLength(256, ErrorMessage = "O campo TipoDataTransferenciaDHConta deve ter no máximo 256 caracteres.")]
		public String TipoDataTransferenciaDHConta { get; set; }


		public Boolean TransferirValoresDHConta { get; set; }


		public int TipoServidorEmail { get; set; }


		public Boolean UtilizaCaixaTesouraria { get; set; }


		public Boolean UtilizaEmailHolding { get; set; }


		public Boolean ValidarSangrias { get; set; }

		public Boolean VincularClienteSomenteEmpresaAtiva { get; set; }

		/// <summary>
		/// StringLength without an ErrorMessage falls back to the default validation message. Every
		/// new instance starts this field as "N".
		/// </summary>
		[StringLength(128)]
		public String ParametroDfeDevolucaoQuantidade { get; set; } = "N";

		/// <summary>
		/// Starts as true on new instances, unlike the other Boolean flags here, which default to
		/// false.
		/// </summary>
		public Boolean NaoValidarCPFCNPJ { get; set; } = true;

		public virtual ContaCorrente ContaCorrente { get; set; }

		public virtual Entidade Empresa { get; set; }


		public virtual Entidade OperadorTesouraria { get; set; }
	}
}
