/*
 * Connects a company's bank accounts to the Pix payment service: it issues, queries and cancels
 * charges, manages the bank-side webhook, runs the certificate assistant and stores incoming
 * webhook notifications as DVPayloadPix rows. Most public methods follow the same path.
 * GenerateParameters reads the account settings and decrypts them, then GetCarteira wraps the
 * result in a Pix wallet, and the call is passed to that wallet. The three helper repositories are
 * created in the constructor, shared by every method and released in Dispose. Certificates are
 * built in steps through AssistenteCertificado and TratamentoStep3, and later parameter builds can
 * renew them.
 */
using Dapper;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SqlClient;
using System.Linq;

using FenteDex.BaseModels.CentralMensagens.Enums;
using FenteDex.BaseModels.Cadastros;
using FenteDex.BaseModels.DocumentosVendas;
using FenteDex.BaseModels.Entidades.Proxy;
using FenteDex.BaseModels.Financeiro;
using FenteDex.BaseModels.Financeiro.Combos;
using FenteDex.BaseModels.Sistema.Proxy;
using FenteDex.EFModel;

using FenteDex.Helpers.PixHelper;

using FenteDex.Helpers.PixHelper.Bancos.Notificacoes;
using FenteDex.Helpers.PixHelper.Bancos.ObjCommons;
using FenteDex.Helpers.PixHelper.Miscellaneous;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.Converters;
using FenteDex.Library.Extensions;
using FenteDex.Library.Pay;
using FenteDex.Library.Pay.Enumerators;
using FenteDex.Library.Pay.Interfaces.Base;
using FenteDex.Library.Pay.Proxies;
using FenteDex.Repository.CentralMensagens;
using FenteDex.Repository.Entidades;

namespace FenteDex.Repository.Financeiro
{
	public partial class PixRepository : RepositoryBase<DVPayloadPix>
	{
		/// <summary>
		/// Helper repositories owned by this instance; they are created in the constructor and
		/// disposed together with it.
		/// </summary>
		private readonly EmpresaRepository _empresaRepos;
		private readonly CentralMensagemRepository _centralMsgRepos;
		private readonly ContasCorrentesRepository _contasCCRepos;
		/// <summary>
		/// Renewal window in days that TratamentoBancoPix compares against the stored certificate's
		/// expiry.
		/// </summary>
		private const int DiasRenovacaoCertificadoPix = 30;

		/// <summary>
		/// Each helper repository is built here rather than injected, which is why Dispose must
		/// release all three.
		/// </summary>
		public PixRepository() : base()
		{
			_empresaRepos = new EmpresaRepository();
			_centralMsgRepos = new CentralMensagemRepository();
			_contasCCRepos = new ContasCorrentesRepository();
		}

		#region Méthods

		/// <summary>
		/// Builds the ProxyParametro a Pix wallet needs. Without an account id it lists every
		/// account from the combo and quietly skips any that has no Pix key or key type. With an id
		/// it loads only that account and fails hard when its settings are missing. When
		/// isthrowexception is false, errors are logged and null is returned.
		/// </summary>
		private ProxyParametro GenerateParameters(string empresaid, int contacorrenteid = 0, int idterminal = 0, bool ishomologacao = false, bool isproxy = false, bool istratamentcertificate = true, bool isthrowexception = false)
		{
			try
			{
				var carteiras = new ObservableCollection<ProxyCarteira> { };


				// Guid.Parse throws on a malformed id, and the catch below handles that like any
				// other failure.
				var empresa = _empresaRepos.GetEntidadeSimplificada(System.Guid.Parse(empresaid)) ?? throw new Exception("Empresa não localizada!");
				var hascc = contacorrenteid != 0;
				var cc = _contasCCRepos.GetComboContasCorrentes(empresa.Id, "BCO", "EMP", true, false);
				// A non-zero contacorrenteid narrows the loop to that single account, so no combo
				// filtering applies to it.
				var contasCC = hascc ? new int[] { contacorrenteid } : cc.Select(a => a.Id).ToArray();
				foreach (var IdCC in contasCC)
				{
					var parametrocc = _contasCCRepos.GetParametrosConta(IdCC);
					if (hascc && parametrocc is null)
					{
						throw new Exception("Conta não localizada!");
					}
					if (!hascc && (parametrocc is null || string.IsNullOrEmpty(parametrocc.ChavePix) || parametrocc.TipoChavePix == 0))
					{
						continue;
					}
					// Only the explicitly requested account reaches this point with a missing key
					// or key type 0. Instead of being skipped, it aborts the build.
					if ((hascc && string.IsNullOrEmpty(parametrocc.ChavePix)) || parametrocc.TipoChavePix == 0)
					{
						throw new Exception("Parâmetros da conta não localizado!");
					}

					// Stored secrets are encrypted, so each field is decrypted only when it is
					// non-empty; empty fields become string.Empty instead of being decrypted.
					// DigitalCertificate keeps only the text after the first comma of the stored
					// value, so a value shaped like "prefix,content" yields "content".
					var carteira = new ProxyCarteira
					{
						ChaveDict = parametrocc.ChavePix.Decrypt(),
						eBanco = (BancosEnum)Convert.ToInt16(parametrocc.ContaCorrente.BancoId),
						eOperadora = OperadorasEnum.Pix,
						eTipoChave = (ChaveEnum)parametrocc.TipoChavePix,
						ContaCorrente = new ProxyContasCorrentes()
						{
							Agencia = parametrocc.ContaCorrente.Agencia,
							Banco = parametrocc.ContaCorrente.BancoId,
							ChavePix = !string.IsNullOrEmpty(parametrocc.ChavePix) ? parametrocc.ChavePix.Decrypt() : string.Empty,
							ClientIdPix = !string.IsNullOrEmpty(parametrocc.ClientIdPix) ? parametrocc.ClientIdPix.Decrypt() : string.Empty,
							ClientSecretPix = !string.IsNullOrEmpty(parametrocc.ClientSecretPix) ? parametrocc.ClientSecretPix.Decrypt() : string.Empty,
							ClientApplicationPix = !string.IsNullOrEmpty(parametrocc.ClientApplicationPix) ? parametrocc.ClientApplicationPix.Decrypt() : string.Empty,
							Codigo = IdCC.ToString(),
							Conta = parametrocc.ContaCorrente.NumeroConta,
							DigitalCertificate = !string.IsNullOrEmpty(parametrocc.CertificadoDigitalPix) ? parametrocc.CertificadoDigitalPix.Split(',')[1] : string.Empty,
							DigitalCertificateExtension = !string.IsNullOrEmpty(parametrocc.CertificadoDigitalPixExtensao) ? parametrocc.CertificadoDigitalPixExtensao : string.Empty,
							DigitalCertificateSenha = !string.IsNullOrEmpty(parametrocc.CertificadoDigitalPixSenha) ? parametrocc.CertificadoDigitalPixSenha.Decrypt() : string.Empty,
							TipoChavePix = parametrocc.TipoChavePix,
							UrlWebHook = parametrocc.UrlWebHook,
						},
						IsCertificateRenew = false,
						Url = parametrocc.ContaCorrente.Banco.UrlPixRecebimento,
						UrlOAuth = parametrocc.ContaCorrente.Banco.UrlPix_OAuth
					};
					// An expired validity date on any account throws, and that aborts the whole
					// parameter build, not just this account.
					if (parametrocc.CertificadoDigitalPixValidade.HasValue && parametrocc.CertificadoDigitalPixValidade.Value < DateTime.Now)
					{
						throw new Exception("Certificado Vencido!");
					}
					// Certificate checks and generation run only for an explicitly requested
					// account, never while listing all accounts.
					if (hascc)
					{
						TratamentoBancoPix(ref carteira);
					}
					// TratamentoStep3 itself calls GenerateParameters with istratamentcertificate
					// false. Without that flag, generating a certificate would try to generate one
					// again, recursively.
					if (hascc && istratamentcertificate && carteira.IsGenerateCertificate)
					{
						// isdecrypt is true because parametrocc still holds the encrypted values
						// read from the account settings.
						TratamentoStep3(parametrocc, carteira.eBanco.Value, empresa, true, carteira.IsCertificateRenew);
					}
					carteiras.Add(carteira);
				}

				// The company certificate gets the same treatment: the text after the first comma
				// is Base64-decoded into bytes. idterminal only fills IdPdv.
				var parametro = new ProxyParametro
				{
					Empresa = new ProxyEmpresa
					{
						Id = empresa.Id,
						CNPJ = empresa.Codigo,
						Cidade = empresa.Cidade,
						CRT = empresa.CRT,
						DigitalCertificate = !string.IsNullOrEmpty(empresa.CertificadoDigital) ? Convert.FromBase64String(empresa.CertificadoDigital.Split(',')[1]) : null,
						DigitalCertificateSenha = !string.IsNullOrEmpty(empresa.CertificadoDigitalSenha) ? empresa.CertificadoDigitalSenha.Decrypt() : null,
						Email = empresa.Email.RemoveSpecialChars(),
						NumeroTelefone = empresa.Telefone.RemoveSpecialChars(),
						RazaoSocial = empresa.Nome,
						UF = empresa.UF,
						IdPdv = idterminal
					},
					IsHomologacao = ishomologacao,
					IsProxy = isproxy,
					TechPay = carteiras
				};


				return parametro;
			}
			catch (Exception ex)
			{
				// Callers that pass isthrowexception true get the original exception. Other
				// callers get null, and the public methods turn that null into "Falha ao obter os
				// parâmetros!".
				Logger.Error(ex);
				if (isthrowexception)
				{
					throw;
				}
				return null;
			}
		}

		/// <summary>
		/// Builds the bank-specific text that AssistenteCertificado places in the
		/// credential-request e-mail. It lists account and company data and decrypts the Pix key
		/// only when one is stored.
		/// </summary>
		private string GetHtmlBase(EntidadeSimplificada empresadados, BancosEnum ebanco, int contacorrenteid)
		{
			// The account parameters are loaded again here, independent of any copy the caller
			// holds.
			var paramcc = _contasCCRepos.GetParametrosConta(contacorrenteid);
			switch (ebanco)
			{
				case BancosEnum.Ita:
					return $@"Prezado(a),
Gostaria de solicitar as credenciais de integração da API Pix do Itaú para integrar no sistema da empresa Evnobex Tecnologia.
Por gentileza, considere as informações abaixo ao encaminhar essa demanda para o Gerente de Cash, segue dados da conta:

  <b>Agencia</b>: {paramcc.ContaCorrente.Agencia};
  <b>Conta</b>: {paramcc.ContaCorrente.NumeroConta};
  <b>Razão Social</b>: {empresadados.Nome};
  <b>CNPJ</b>: {empresadados.Codigo.ToCNPJ()};
  <b>E-mail</b>: {empresadados.Email};
  <b>Numero Telefone</b>: {empresadados.Telefone};
  <b>Chave Pix</b>: {(string.IsNullOrEmpty(paramcc.ChavePix) ? string.Empty : paramcc.ChavePix.Decrypt())};
  <b>Cidade</b>: {empresadados.Cidade};
  <b>Estado</b>: {empresadados.UF};
  <b>Certificado Publico</b>: EM ANEXO.


NÃO possuo o link JWKS.VOU utilizar o ""fluxo de autenticação 2: client credentials em TLS""Fico no aguardo do retorno do Client ID e Token temporário do Itaú para realizar a integração no SISTEMA.";

				case BancosEnum.Cef:
					return $@"Prezado(a),
Venho por meio deste, solicitar as chaves de integração (Client ID & Client Secret) da minha conta para utilizar o Pix de forma integrada com o meu SISTEMA.
Segue dados da conta:

  <b>Cooperativa</b>: {paramcc.ContaCorrente.Agencia};
  <b>Conta</b>: {paramcc.ContaCorrente.NumeroConta};
  <b>Razão Social</b>: {empresadados.Nome};
  <b>CNPJ</b>: {empresadados.Codigo.ToCNPJ()};
  <b>E-mail</b>: {empresadados.Email};
  <b>Numero Telefone</b>: {empresadados.Telefone};
  <b>Chave Pix</b>: {(string.IsNullOrEmpty(paramcc.ChavePix) ? string.Empty : paramcc.ChavePix.Decrypt())};
  <b>Cidade</b>: {empresadados.Cidade};
  <b>Estado</b>: {empresadados.UF};
  <b>Certificado Publico</b>: EM ANEXO.";

				// For Sic the text tells the user how to get the certificate signed in the bank's
				// own app or site and to return to the assistant afterwards, instead of asking for
				// credentials.
				case BancosEnum.Sic:
					return $@"Entrar na aplicação da SICREDI, seja por APP/SITE.Segue dados da conta:

  <b>Cooperativa</b>: {paramcc.ContaCorrente.Agencia};
  <b>Conta</b>: {paramcc.ContaCorrente.NumeroConta};
  <b>Razão Social</b>: {empresadados.Nome};
  <b>CNPJ</b>: {empresadados.Codigo.ToCNPJ()};
  <b>E-mail</b>: {empresadados.Email};
  <b>Numero Telefone</b>: {empresadados.Telefone};
  <b>Chave Pix</b>: {(string.IsNullOrEmpty(paramcc.ChavePix) ? string.Empty : paramcc.ChavePix.Decrypt())};
  <b>Cidade</b>: {empresadados.Cidade};
  <b>Estado</b>: {empresadados.UF};
  <b>Certificado Publico</b>: EM ANEXO.


<b>*** OBSERVAÇÃO ***</b>:    -> Faça o processo de envio do certificado;
   -> Aguarde alguns dias conforme é apresentado, para fazer DOWNLOAD do certificado assinado pelo banco;
   -> Volte ao assistente e finalize o processo para gerar certificado final.";


				case BancosEnum.Bradesco:
				case BancosEnum.Bra:
					return $@"Prezado(a),
Venho por meio deste, solicitar as chaves de integração (Client ID & Client Secret) da minha conta para utilizar o Pix de forma integrada com o meu SISTEMA.
Segue dados da conta:

  <b>Agencia</b>: {paramcc.ContaCorrente.Agencia};
  <b>Conta</b>: {paramcc.ContaCorrente.NumeroConta};
  <b>Razão Social</b>: {empresadados.Nome};
  <b>CNPJ</b>: {empresadados.Codigo.ToCNPJ()};
  <b>E-mail</b>: {empresadados.Email};
  <b>Numero Telefone</b>: {empresadados.Telefone};
  <b>Chave Pix</b>: {(string.IsNullOrEmpty(paramcc.ChavePix) ? string.Empty : paramcc.ChavePix.Decrypt())};
  <b>Cidade</b>: {empresadados.Cidade};
  <b>Estado</b>: {empresadados.UF};
  <b>Certificado Publico</b>: EM ANEXO.";

				// None, Cai and any bank without a case produce an empty body, so the e-mail
				// carries only the caller's text.
				case BancosEnum.None:
				case BancosEnum.Cai:
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Only OperadorasEnum.Pix, which is also the default when no operator is given, yields a
		/// wallet. Any other operator returns null, as does a Pix constructor that throws; that
		/// exception is logged.
		/// </summary>
		private IPay GetCarteira(ProxyParametro parametro, OperadorasEnum? eoperadora = null)
		{
			try
			{
				IPay carteira = null;
				switch (eoperadora ?? OperadorasEnum.Pix)
				{
					case OperadorasEnum.Pix:
						carteira = new Pix(parametro);
						break;
					default:
						break;
				}
				return carteira;
			}
			catch (Exception ex)
			{
				Logger.Error(ex);
				return null;
			}
		}


		/// <summary>
		/// Offers every operator except None whose wallet can be built and reports IsLiberado. The
		/// text is the enum description and the value is the numeric code as a string. A null
		/// parametro gives an empty list.
		/// </summary>
		private List<ProxyListItem> Listagem_Operadoras(ProxyParametro parametro)
		{
			var listitem = new List<ProxyListItem> { };
			if (parametro is object)
			{
				foreach (OperadorasEnum operadora in Enum.GetValues(typeof(OperadorasEnum)))
				{
					if (operadora != OperadorasEnum.None)
					{
						var Terminal = GetCarteira(parametro, operadora);
						if (Terminal is object && Terminal.IsLiberado())
						{
							listitem.Add(new ProxyListItem(EnumerationsExtensions.GetEnumDescription(operadora), ((int)operadora).ToString()));
						}
					}
				}
			}
			return listitem;
		}

		/// <summary>
		/// Itaú issues and renews its Pix certificate through its own API (BancoItau.GenerateCertificate,
		/// then TratamentoStep3): with no certificate yet, it is asked for once the bank has sent the
		/// client id and the temporary token; a stored one is renewed in its last
		/// DiasRenovacaoCertificadoPix days. The other banks use the certificate the user uploads.
		/// </summary>
		private void TratamentoBancoPix(ref ProxyCarteira carteira)
		{
			// Only BancosEnum.Itau goes through the certificate checks below; all other banks keep
			// IsGenerateCertificate as built.
			if (carteira.eBanco != BancosEnum.Itau)
			{
				return;
			}
			var conta = carteira.ContaCorrente;
			if (string.IsNullOrEmpty(conta.DigitalCertificate))
			{
				// With no stored certificate, generation is requested only after both the client
				// id and the client application value are present.
				carteira.IsGenerateCertificate = !string.IsNullOrEmpty(conta.ClientIdPix) && !string.IsNullOrEmpty(conta.ClientApplicationPix);
			}
			else
			{
				// The loaded X509Certificate2 is disposed right after its expiry is read.
				using (var certificado = conta.DigitalCertificate.ToX509Certificate2(conta.DigitalCertificateSenha))
				{
					// Example: a certificate that expires in 20 days has NotAfter <= now + 30
					// days, so it is renewed. One that expires in 45 days is kept.
					carteira.IsCertificateRenew = certificado.NotAfter <= DateTime.Now.AddDays(DiasRenovacaoCertificadoPix);
				}
				carteira.IsGenerateCertificate = carteira.IsCertificateRenew;
			}
		}

		/// <summary>
		/// Runs step 2 and step 3 of the certificate assistant for an account and saves the files
		/// from each step. For Ita, it also sends the signing request through the bank API between
		/// the two steps. This changes paramcc in place, so the caller sees the decrypted or new
		/// credentials afterwards.
		/// </summary>
		private void TratamentoStep3(ContaCorrenteParametro paramcc, BancosEnum ebanco, EntidadeSimplificada empresadados, bool isdecrypt = false, bool isrenew = false)
		{
			// The assistant receives the company CNPJ, the account id and every certificate
			// already stored for the account, and works from those.
			var certificados = new AutomationCertificates(empresadados.Codigo, paramcc.Id, _contasCCRepos.GetCertificadosAll(paramcc), ebanco);

			var chavePublicaIn64 = string.Empty;
			// When isdecrypt is set, the encrypted credentials are replaced by plain text on the
			// same object. Empty values become null instead of being decrypted.
			if (isdecrypt)
			{
				paramcc.ClientIdPix = string.IsNullOrEmpty(paramcc.ClientIdPix) ? null : paramcc.ClientIdPix.Decrypt();
				paramcc.ClientSecretPix = string.IsNullOrEmpty(paramcc.ClientSecretPix) ? null : paramcc.ClientSecretPix.Decrypt();
				paramcc.CertificadoDigitalPixSenha = string.IsNullOrEmpty(paramcc.CertificadoDigitalPixSenha) ? null : paramcc.CertificadoDigitalPixSenha.Decrypt();
			}

			// Step 2 returns the files to store and, through the ref argument, the public key or
			// request text that the later steps use.
			var fileList = certificados.GenerateCertificate_Step_2_Assistente(ebanco, empresadados.UF, empresadados.Cidade, ref chavePublicaIn64, paramcc.ClientIdPix, isrenew);
			paramcc.CertificadoDigitalPixTempBankStr = chavePublicaIn64;
			var senhaitau = string.Empty;
			// For Ita, a fresh parameter set is built without certificate handling. The signing
			// request is set on its first wallet, and the bank's GenerateCertificate fills
			// CertificateCrtReceive on that wallet, which replaces the temporary text.
			if (new[] { BancosEnum.Ita }.Contains(ebanco))
			{
				var par = GenerateParameters(empresadados.Id.ToString(), paramcc.Id, istratamentcertificate: false);
				var pixpoll = GetCarteira(par);
				var carteira = par?.TechPay?.FirstOrDefault();
				if (carteira is not null)
				{
					carteira.CertificateSignRequest = paramcc.CertificadoDigitalPixTempBankStr;
				}

				pixpoll?.Banco?.GenerateCertificate();
				paramcc.CertificadoDigitalPixTempBankStr = carteira?.CertificateCrtReceive;
				// The key taken from the bank's returned certificate is stored as ClientSecretPix
				// and is also saved with the step 2 files below.
				certificados.GetKeyItau(paramcc.CertificadoDigitalPixTempBankStr, out senhaitau);
				paramcc.ClientSecretPix = senhaitau;
			}
			// The step 2 files are saved before step 3 runs, so they stay stored even if step 3
			// fails.
			_contasCCRepos.AddCertificadoPix(paramcc, fileList, paramcc.ClientIdPix, senhaitau);

			var fileListFinal = certificados.GenerateCertificate_Step_3_Assistente(ebanco, paramcc.CertificadoDigitalPixTempBankStr);
			// When step 3 produces a P12 file, that file is protected by the assistant's default
			// password, so the account password is changed to match before the final save.
			if (fileListFinal?.Any(a => a.Key.ToUpper().EndsWith("P12")) ?? false)
			{
				paramcc.CertificadoDigitalPixSenha = certificados.SenhaPadraoCertificado;
			}
			_contasCCRepos.AddCertificadoPix(paramcc, fileListFinal);
		}

		/// <summary>
		/// Releases the three helper repositories before the base repository.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			_empresaRepos.Dispose();
			_centralMsgRepos.Dispose();
			_contasCCRepos.Dispose();
			base.Dispose(disposing);
		}
		#endregion

		#region Funçoes Chamadas por API

		/// <summary>
		/// Gerar Certificado Pix
		/// </summary>
		/// <param name="parametrocc"></param>
		/// <param name="empresaid"></param>
		/// <param name="tipogeracao"></param>
		/// <param name="bancoid"></param>
		/// <param name="emailsend"></param>
		/// <param name="corposend"></param>
		/// <returns></returns>
		public ContaCorrenteParametro AssistenteCertificado(ContaCorrenteParametro parametrocc, Guid empresaid, int tipogeracao, int bancoid, string emailsend, string corposend)
		{
			if (string.IsNullOrEmpty(empresaid.ToString()))
			{
				throw new Exception("Empresa inválida!");
			}

			// bancoid is cast straight to BancosEnum, so it must hold an existing bank code for
			// the right e-mail text and certificate flow.
			var eBanco = (BancosEnum)bancoid;
			var empresaDados = _empresaRepos.GetEntidadeSimplificada(empresaid) ?? throw new Exception("Empresa não localizada!");

			//1 - criar dados
			if (tipogeracao == 0)
			{
				// tipogeracao 0 saves the certificate the user supplied as one unnamed file; no
				// e-mail is sent and no bank call is made.
				_contasCCRepos.AddCertificadoPix(parametrocc, new List<KeyValuePair<string, string>>() { new KeyValuePair<string, string>(string.Empty, parametrocc.CertificadoDigitalPix) });
			}
			else if (tipogeracao == 1)
			{
				// tipogeracao 1 signs step 1 with the company's own digital certificate and
				// password, decoded the same way as in GenerateParameters.
				var certificadodigital = !string.IsNullOrEmpty(empresaDados.CertificadoDigital) ? Convert.FromBase64String(empresaDados.CertificadoDigital.Split(',')[1]) : null;
				var certificadodigitalsenha = !string.IsNullOrEmpty(empresaDados.CertificadoDigitalSenha) ? empresaDados.CertificadoDigitalSenha.Decrypt() : null;

				var certificados = new AutomationCertificates(empresaDados.Codigo, parametrocc.Id, _contasCCRepos.GetCertificadosAll(parametrocc), eBanco);
				var fileList = certificados.GenerateCertificate_Step_1_Assistente(eBanco, empresaDados.Email, certificadodigital, certificadodigitalsenha);

				var assunto = $@"Certificado para solicitação de PIX via API!";
				// The e-mail body combines the caller's text corposend with the bank-specific text
				// from GetHtmlBase.
				var mensagem = certificados.GetHtmlSendEmail(empresaDados.Codigo, empresaDados.Nome, empresaDados.NomeFantasia, corposend, GetHtmlBase(empresaDados, eBanco, parametrocc.Id));
				// The request goes to the company's own address with emailsend in copy and the
				// step 1 files attached, so the company can forward it to its bank.
				var email = new EnviarEmail
				{
					Assunto = assunto,
					Mensagem = mensagem,
					Anexos = fileList?.Select(a => new EmailAnexo
					{
						Filename = a.Key,
						Base64 = a.Value
					}).ToList(),
					Destinatario = empresaDados.Email,
					CopiaPara = emailsend,
					TipoEnvio = TipoEnvioEmail.Sistema.Value,
					EmpresaId = empresaid.ToString(),
					Prioridade = System.Net.Mail.MailPriority.High
				};

				// The e-mail is sent before the files are saved, so a failed save still leaves the
				// e-mail sent.
				_centralMsgRepos.SendMail(email);

				
				// A PFX from step 1 uses the company certificate password, which is then stored as
				// the account's Pix certificate password.
				if (fileList?.Any(a => a.Key.ToUpper().EndsWith("PFX")) ?? false)
				{
					parametrocc.CertificadoDigitalPixSenha = certificadodigitalsenha;
				}
				_contasCCRepos.AddCertificadoPix(parametrocc, fileList);
			}
			else if (tipogeracao == 2)
			{
				// tipogeracao 2 finishes the assistant without decrypting, so parametrocc must
				// already carry plain-text credentials.
				TratamentoStep3(parametrocc, eBanco, empresaDados);
			}
			// The same, possibly changed, object is returned; a tipogeracao other than 0, 1 or 2
			// returns it untouched.
			return parametrocc;

		}

		/// <summary>
		/// Cancelar Pix - Mesma função do Estornar
		/// </summary>
		/// <param name="idterminal"></param>
		/// <param name="empresaid"></param>
		/// <param name="contacorrenteid"></param>
		/// <param name="estatus"></param>
		/// <param name="nsu"></param>
		/// <param name="valor"></param>
		/// <param name="transacaoid"></param>
		/// <returns></returns>
		public ProxyTransacoes Cancelar(int idterminal, string empresaid, int contacorrenteid, int estatus, string nsu, decimal valor, string transacaoid)
		{
			// Passing isthrowexception true lets the real cause of a parameter failure reach the
			// caller; the null check covers any remaining null.
			var parametro = GenerateParameters(empresaid, contacorrenteid, 0, false, false, true, true) ?? throw new Exception("Falha ao obter os parâmetros!");
			var pix = GetCarteira(parametro);

			// The bank id is sent both as IDTransacao and as TransacaoId so the wallet can use
			// either one.
			var estorno = new ProxyTransacoes
			{
				IDTransacao = transacaoid,
				TransacaoId = transacaoid,
				eStatus = (StatusEnum)estatus,
				NSU = nsu,
				ValorBruto = valor
			};

			return pix.Cancelar(estorno);
		}

		/// <summary>
		/// Consultar Pix
		/// </summary>
		/// <param name="idterminal"></param>
		/// <param name="empresaid"></param>
		/// <param name="contacorrenteid"></param>
		/// <param name="estatus"></param>
		/// <param name="nsu"></param>
		/// <param name="transacaoid"></param>
		/// <returns></returns>
		public ProxyTransacoes Consultar(int idterminal, string empresaid, int contacorrenteid, int estatus, string nsu, string transacaoid)
		{
			var parametro = GenerateParameters(empresaid, contacorrenteid, 0, false, false, true, true) ?? throw new Exception("Falha ao obter os parâmetros!");
			var pix = GetCarteira(parametro);

			var transacao = new ProxyTransacoes
			{
				IDTransacao = transacaoid,
				TransacaoId = transacaoid,
				eStatus = (StatusEnum)estatus,
				NSU = nsu,
			};

			var consulta = pix.Consulta(transacao);

			// An empty or blank NSU means the bank returned no end-to-end id. The charge is then
			// treated as cancelled: the request and the response are logged and an exception is
			// thrown instead of returning the result.
			if (string.IsNullOrEmpty(consulta.NSU.Trim()))
			{
				Logger.Info($@"Transação Cancelada, não existe EndToEnd para transação => Req:{Json.SerializeJson(transacao, true)}
Resp:{Json.SerializeJson(consulta, true)}");
				throw new Exception("Transação CANCELADA, não foi possivel confirmar o recebimento!");
			}
			transacao.IDTransacao = transacaoid;
			return consulta;
		}

		/// <summary>
		/// Consultar Pix no Período Filtrado
		/// </summary>
		/// <param name="empresaid"></param>
		/// <param name="contacorrenteid"></param>
		/// <param name="datainicial"></param>
		/// <param name="datafinal"></param>
		/// <returns></returns>
		public List<ProxyTransacoes> ConsultarPeriodo(string empresaid, int contacorrenteid, string datainicial, string datafinal)
		{
			var parametro = GenerateParameters(empresaid, contacorrenteid, 0, false, false, true, true) ?? throw new Exception("Falha ao obter os parâmetros!");
			var pix = GetCarteira(parametro);

			// The dates are parsed with Convert.ToDateTime, so their format follows the server's
			// current culture.
			return pix.ConsultaPeriodo(Convert.ToDateTime(datainicial), Convert.ToDateTime(datafinal));
		}

		/// <summary>
		/// Cria uma cobrança Pix
		/// </summary>
		/// <param name="idterminal"></param>
		/// <param name="empresaid"></param>
		/// <param name="contacorrenteid"></param>
		/// <param name="valor"></param>
		/// <returns></returns>
		/// <exception cref="Exception"></exception>
		public ProxyTransacoes Criar(int idterminal, string empresaid, int contacorrenteid, decimal valor)
		{
			var parametro = GenerateParameters(empresaid, contacorrenteid, 0, false, false, true, true) ?? throw new Exception("Falha ao obter os parâmetros!");
			var pix = GetCarteira(parametro);
			// A null charge from the wallet becomes an exception, so callers never receive null.
			return pix.Criar(valor) ?? throw new Exception("Transação não realizada!");
		}

		/// <summary>
		/// Consultar Pix
		/// </summary>
		/// <param name="idterminal"></param>
		/// <param name="empresaid"></param>
		/// <param name="contacorrenteid"></param>
		/// <param name="estatus"></param>
		/// <param name="transacaoid"></param>
		/// <param name="isadministrator"></param>
		/// <returns></returns>
		/// <exception cref="Exception"></exception>
		public ProxyTransacoes GetStatus(int idterminal, string empresaid, int contacorrenteid, int estatus, string transacaoid, bool isadministrator)
		{
			// Checks the notifications the webhook has already saved first. When a row exists for
			// the transaction id, the status comes from that payload without calling the bank;
			// otherwise the wallet's Status call decides.
			var status = new ProxyTransacoes();

			var parametro = GenerateParameters(empresaid, contacorrenteid, 0, false, false, true, true) ?? throw new Exception("Falha ao obter os parâmetros!");

			var carteira = GetCarteira(parametro);

			var pixRecebendo = ModelContext.DVPayloadPix.FirstOrDefault(a => a.Id == transacaoid);
			if (pixRecebendo is object)
			{
				var payload = Json.Deserializejson<PixRecebido>(pixRecebendo.Payload);
				
				var cpfcnpjpagador = string.Empty;
				if (!string.IsNullOrEmpty(payload.pagador?.cpf))
				{
					// A 10-digit CPF or 13-digit CNPJ gets a leading zero restored, for example
					// "1234567890" becomes "01234567890"; other lengths are kept as received.
					cpfcnpjpagador = $@"{(payload.pagador?.cpf.Length == 10 ? "0" : string.Empty)}{payload.pagador?.cpf}";
				} else if (!string.IsNullOrEmpty(payload.pagador?.cnpj))
				{
					cpfcnpjpagador = $@"{(payload.pagador?.cnpj.Length == 13 ? "0" : string.Empty)}{payload.pagador?.cnpj}";
				}

				status = new ProxyTransacoes()
				{
					DataHora = pixRecebendo.DataHora,
					Documento = cpfcnpjpagador,
					eBanco = carteira.Banco.id,
					eIntegradora = IntegradoraEnum.Manual,
					eOperadora = OperadorasEnum.Pix,
					eStatus = payload.devolucoes.Any() ? StatusEnum.Estornado : StatusEnum.Ativo, 
					TransacaoId = transacaoid,
					IsCancelado = payload.devolucoes.Any(),
					NSU = payload.endToEndId,
					Pagador = payload.pagador?.nome,
					InformacaoAdicional = payload.infoPagador,
					ValorAdm = 0M,
					ValorBruto = payload.valor?.ToDecimal() ?? 0,
					ValorLiquido = payload.valor?.ToDecimal() ?? 0,
				};
			}
			else
			{
				status = new ProxyTransacoes()
				{
					TransacaoId = transacaoid,
					eStatus = (StatusEnum)estatus
				};
				status = carteira.Status(status, isadministrator);
			}
			status.IDTransacao = transacaoid;
			// An Ativo status with no end-to-end id is reported as Inativo, because payment is not
			// confirmed until the bank supplies that id.
			if (status.eStatus == StatusEnum.Ativo && string.IsNullOrEmpty(status.NSU.Trim()))
			{
				status.eStatus = StatusEnum.Inativo;
			}

			return status;
		}

		/// <summary>
		/// Obter Transação
		/// </summary>
		/// <param name="idterminal"></param>
		/// <param name="empresaid"></param>
		/// <param name="contacorrenteid"></param>
		/// <param name="estatus"></param>
		/// <param name="transacaoid"></param>
		/// <param name="nsu"></param>
		/// <returns></returns>
		/// <exception cref="Exception"></exception>
		public ProxyTransacoes GetTransacao(int idterminal, string empresaid, int contacorrenteid, int estatus, string transacaoid, string nsu)
		{
			var parametro = GenerateParameters(empresaid, contacorrenteid, 0, false, false, true, true) ?? throw new Exception("Falha ao obter os parâmetros!");
			// Unlike Consultar, an empty NSU is returned as is; only a null result throws.
			var transacao = GetCarteira(parametro).Consulta(new ProxyTransacoes()
			{
				IDTransacao = transacaoid,
				TransacaoId = transacaoid,
				eStatus = (StatusEnum)estatus,
				NSU = nsu,
			});
			if (transacao is null)
			{
				throw new Exception("Transação não realizada!");
			}
			return transacao;
		}

		/// <summary>
		/// Pega a lista de oepradoras
		/// </summary>
		/// <param name="empresaid"></param>
		/// <returns></returns>
		/// <exception cref="Exception"></exception>
		public List<ProxyListItem> GetListaOperadoras(string empresaid)
		{
			// No account id is passed, so every account with a Pix key is loaded, certificates are
			// left untouched, and errors become null, which then turns into the exception.
			var parametro = GenerateParameters(empresaid) ?? throw new Exception("Falha ao obter os parâmetros!");
			return Listagem_Operadoras(parametro);
		}

		/// <summary>
		/// Pega a lista de Bancos
		/// </summary>
		/// <param name="empresaid"></param>
		/// <returns></returns>
		/// <exception cref="Exception"></exception>
		public List<ProxyListItem> GetListaBancos(string empresaid)
		{
			var parametro = GenerateParameters(empresaid) ?? throw new Exception("Falha ao obter os parâmetros!");
			// The wallet lists the banks, with true passed to ListagemBancos.
			return GetCarteira(parametro).ListagemBancos(true);
		}

		/// <summary>
		/// Habilita Envio de Notificação para API
		/// </summary>
		/// <param name="empresaid"></param>
		/// <param name="urlCallback"></param>
		/// <returns></returns>
		/// <exception cref="Exception"></exception>
		public bool WebHookConfigura(string empresaid, int contacorrenteid, string urlCallback)
		{
			// The webhook is registered at the bank for the single account given, using its stored
			// credentials.
			var parametro = GenerateParameters(empresaid, contacorrenteid, 0, false, false, true, true) ?? throw new Exception("Falha ao obter os parâmetros!");

			return GetCarteira(parametro).WebHookCadastrar(urlCallback);
		}

		/// <summary>
		/// Consultar se existe WebHook para empresa
		/// </summary>
		/// <param name="empresaid"></param>
		/// <returns></returns>
		/// <exception cref="Exception"></exception>
		public string WebHookConsulta(string empresaid, int contacorrenteid)
		{
			var parametro = GenerateParameters(empresaid, contacorrenteid, 0, false, false, true, true) ?? throw new Exception("Falha ao obter os parâmetros!");

			return GetCarteira(parametro).WebHookConsultar();
		}

		/// <summary>
		/// Remove a Configuração de Envio de Notificação
		/// </summary>
		/// <param name="empresaid"></param>
		/// <returns></returns>
		/// <exception cref="Exception"></exception>
		public bool WebHookRemove(string empresaid, int contacorrenteid)
		{
			var parametro = GenerateParameters(empresaid, contacorrenteid, 0, false, false, true, true) ?? throw new Exception("Falha ao obter os parâmetros!");

			return GetCarteira(parametro).WebHookRemover();
		}

		/// <summary>
		/// Metodo que recebe a notificação do Pix da API
		/// </summary>
		/// <param name="json"></param>
		/// <returns></returns>
		public bool WebHook(JObject json)
		{
			// The raw notification is logged before parsing, so a payload that fails to
			// deserialize can still be inspected.
			Logger.Info($"Notificação Pix recebida: {(json).ToString()}");
			var request = json.ToObject<ConfigurarWebhookCallBack>();
			foreach (var itempix in request.pix)
			{
				var idCob = $@"{itempix.txid}";
				// The PDV id is read from characters 2 to 4 of the txid, so "A0071..." gives "007"
				// and PDV 7; a txid shorter than four characters makes Substring throw.
				var idPDV = $@"{idCob.Substring(1, 3)}";
				// A row is added only when no row has this txid yet, so repeated notifications for
				// the same charge are ignored.
				var pixs = ModelContext.QueryFirstOrDefault<DVPayloadPix>("SELECT a.dvs10_id AS Id FROM [dvs10_payloadpix] AS a WHERE (a.dvs10_id = @Id)", new { Id = itempix.txid });
				if (pixs is null)
				{
					var sqlPDVS = $@"SELECT a.cad05_id AS Id FROM [cad05_pdvs] AS a WHERE {$"(a.cad05_id = '{idPDV.ToInt()}')"}";
					// When no PDV matches, PDVId is stored as null and the notification is still
					// saved.
					var pdv = ModelContext.QueryFirstOrDefault<PDV>(sqlPDVS);

					var pix = new DVPayloadPix
					{
						Id = itempix.txid,
						Chave = itempix.chave,
						DataHora = TimeZoneInfo.ConvertTimeFromUtc(itempix.horario.DateTime, TimeZoneInfo.Local),
						EndToEndId = itempix.endToEndId,
						Payload = System.Text.Json.JsonSerializer.Serialize(itempix),
						PDVId = pdv?.Id,
						Valor = itempix.valor ?? 0,
					};
					ModelContext.DVPayloadPix.Add(pix);
					// Each item is saved on its own, so items stored before a failure stay stored.
					ModelContext.SaveChanges();
				}
			}
			// Returns true once every item is handled; any exception inside the loop propagates to
			// the caller instead.
			return true;
		}

		#endregion
	}
}
