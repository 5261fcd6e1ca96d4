/*
 * Manages ContaCorrente accounts and their movement rows in fin09_movimentacoescc. It mixes Entity
 * Framework work through ModelContext with raw SQL, stored procedures and JSON queries run through
 * the base class helpers. Account saves encrypt the Pix secrets, and GetContaInfoById decrypts the
 * same fields on read. Movements enter through AddOrUpdateMovimento, which either inserts (with a
 * mirrored transfer row, pre-paid ticket rows and TransacoesRepository handling) or updates and
 * then regenerates balances with AtualizaSaldo. Derived rows point back to their source through
 * fin09_origemid, and the update, delete and lookup methods follow that link. The rest builds
 * combos, OData lists, balance summaries, chart data, invoicing data and OFX statement imports.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Web.Http.OData.Query;
using Dapper;
using OFXHelper;
using OFXHelper.Core;
using HeyRed.Mime;
using FenteDex.BaseModels.Auxiliares;
using FenteDex.BaseModels.Cadastros.Lists;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Financeiro;
using FenteDex.BaseModels.Financeiro.Combos;
using FenteDex.BaseModels.Financeiro.Proxy;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.BaseModels.Sistema;
using FenteDex.BaseModels.Sistema.Proxy;
using FenteDex.EFLibrary.BaseObjects;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.Converters;
using FenteDex.Library.Extensions;
using FenteDex.Repository.Cadastros;
using FenteDex.Repository.DocumentosFiscais;
using FenteDex.Repository.Sistema;

namespace FenteDex.Repository.Financeiro
{
	/// <summary>
	/// Repository for ContaCorrente built on RepositoryBase; ModelContext, UserId, Logger and the
	/// Query/ExecuteSqlCommand helpers used throughout come from that base class.
	/// </summary>
	public class ContasCorrentesRepository : RepositoryBase<ContaCorrente>
	{
		/// <summary>
		/// Passes null to the base constructor; how the base treats a null context is decided
		/// there.
		/// </summary>
		public ContasCorrentesRepository() : base(null)
		{
		}

		/// <summary>
		/// Takes an existing context so that this repository and the ones it creates with
		/// ModelContext (TransacoesRepository, TitulosFinanceirosRepository and others) work on the
		/// same unit of work and transaction.
		/// </summary>
		public ContasCorrentesRepository(EFModel.ModelDb modelcontext = null) : base(modelcontext)
		{
		}

		/// <summary>
		/// Normalises the account, encrypts its Pix secrets and, for a new account with a positive
		/// balance, attaches an opening movement before handing the entity to the base save; it
		/// returns the same entity instance.
		/// </summary>
		public override object AddOrUpdate(ContaCorrente entity)
		{
			if (string.IsNullOrEmpty(entity.BancoId)) entity.BancoId = null;

			// The account code is stored without special characters, so later lookups by code have
			// to compare against the cleaned form.
			entity.Codigo = entity.Codigo.RemoveSpecialChars();

			if (entity.Parametros != null)
			{
				// Without a certificate the password has no purpose, so it is cleared before the
				// encryption step below would run on it.
				if (string.IsNullOrEmpty(entity.Parametros.CertificadoDigitalPix))
				{
					entity.Parametros.CertificadoDigitalPixSenha = null;
				}

				// Each secret is encrypted only when it holds a value; GetContaInfoById decrypts
				// exactly these fields, so a field added here must be added there too.
				if (!string.IsNullOrEmpty(entity.Parametros.CertificadoDigitalPixSenha))
				{
					entity.Parametros.CertificadoDigitalPixSenha = entity.Parametros.CertificadoDigitalPixSenha.Encrypt();
				}

				if (!string.IsNullOrEmpty(entity.Parametros.ChavePix))
				{
					entity.Parametros.ChavePix = entity.Parametros.ChavePix.Encrypt();
				}

				if (!string.IsNullOrEmpty(entity.Parametros.ClientApplicationPix))
				{
					entity.Parametros.ClientApplicationPix = entity.Parametros.ClientApplicationPix.Encrypt();
				}

				if (!string.IsNullOrEmpty(entity.Parametros.ClientIdPix))
				{
					entity.Parametros.ClientIdPix = entity.Parametros.ClientIdPix.Encrypt();
				}

				if (!string.IsNullOrEmpty(entity.Parametros.ClientSecretPix))
				{
					entity.Parametros.ClientSecretPix = entity.Parametros.ClientSecretPix.Encrypt();
				}

				try
				{
					if (entity.Parametros.CertificadoDigitalPixExtensao != null)
					{
						// A four-character value such as ".pfx" is kept as an extension; anything
						// else is treated as a MIME type and turned into a dotted extension
						// through MimeTypesMap.
						entity.Parametros.CertificadoDigitalPixExtensao =
							entity.Parametros.CertificadoDigitalPixExtensao?.Length == 4
								? entity.Parametros.CertificadoDigitalPixExtensao
								: "." + MimeTypesMap.GetExtension(entity.Parametros.CertificadoDigitalPixExtensao);
					}
				}
				catch (ArgumentNullException)
				{
					// When the lookup throws ArgumentNullException the extension becomes empty; an
					// ArgumentException is swallowed and leaves the value unchanged.
					entity.Parametros.CertificadoDigitalPixExtensao = string.Empty;
				}
				catch (ArgumentException)
				{
				}
			}

			// Only a new account (Id 0) with SaldoAtual above zero gets an opening entry; a zero
			// or negative starting balance creates no movement.
			if (entity.Id == 0 && entity.SaldoAtual > 0)
			{
				var movimentacaoInicial = new MovimentacaoCC
				{
					ContaCorrenteId = entity.Id,
					Data = DateTime.Now,
					DataCompensacao = DateTime.Now,
					DocumentoFinanceiroId = "DH",
					EmpresaId = entity.EmpresaId,
					Historico = "SALDO DE ABERTURA DE CONTA CORRENTE",
					Tipo = "E",
					Valor = entity.SaldoAtual,
					Situacao = "CMP"
				};
				// The opening entry carries ContaCorrenteId 0 because the account has no Id yet;
				// it is placed in MovimentacoesCC so it goes into base.AddOrUpdate together with
				// the account.
				entity.MovimentacoesCC = new List<MovimentacaoCC> { movimentacaoInicial };
			}

			base.AddOrUpdate(entity);
			return entity;
		}

		/// <summary>
		/// Refuses deletion with an exception when the account has movements, is linked to an
		/// entity (unless its type is BCO or PRE) or is referenced by a card; an id that is not
		/// found goes straight to base.Delete.
		/// </summary>
		public override bool Delete(string id)
		{
			var conta = Find(id);
			if (conta != null)
			{
				if (conta.MovimentacoesCC.Any()) throw new Exception("Não é possível excluir conta com movimentação!");
				if (conta.Entidade != null && conta.Tipo != "BCO" && conta.Tipo != "PRE") throw new Exception("Não é possível excluir conta vinculada com entidade!");
				if (ModelContext.Cartoes.Any(c => c.ContaCorrenteId == conta.Id)) throw new Exception("Não é possível excluir conta vinculada com cartão!");
			}

			return base.Delete(id);
		}

		public override object Search(Guid? empresaid, params object[] keyValues)
		{
			return SearchTyped(empresaid, keyValues);
		}

		/// <summary>
		/// Reads the account through GetContaInfoById, including deactivated accounts and using the
		/// current time as the reference date; the company argument is not used.
		/// </summary>
		public override ContaCorrente SearchTyped(Guid? empresaid, params object[] keyValues)
		{
			// A key that does not parse leaves contaId at 0, and the lookup then finds no row.
			int.TryParse(keyValues[0].ToString(), out var contaId);
			return GetContaInfoById(contaId, true, DateTime.Now, null);
		}

		/// <summary>
		/// Inserts a new movement and runs its side effects in this order: destination and entity
		/// checks, save, mirrored transfer row, pre-paid ticket processing and transaction
		/// handling; it returns the new movement Id.
		/// </summary>
		private long AddOrUpdateMovimentacao(MovimentacaoCC movimento)
		{
			// When the context already has a transaction, this method joins it and leaves commit
			// and rollback to its owner; otherwise it opens one and commits or rolls it back
			// itself.
			var jaEmTransacao = ModelContext.CurrentTransaction != null;
			var tran = ModelContext.CurrentTransaction ?? ModelContext.Database.BeginTransaction().UnderlyingTransaction;
			try
			{
				#region Validações

				// A destination of type PRE without an Id is first looked up or created through
				// AddContaPrePago, so the movement always carries a destination Id from here on.
				if (movimento.ContaDestinoTipo == "PRE")
				{
					if (!movimento.ContaDestinoId.HasValue)
					{
						var conta = new ContaCreditoEmHaver
						{
							Codigo = movimento.ContaDestinoCodigo,
							Descricao = movimento.ContaDestinoDescricao,
							Tipo = movimento.ContaDestinoTipo
						};

						var contaAdicionada = AddContaPrePago(conta);
						movimento.ContaDestinoId = contaAdicionada.Id;
					}
				}

				if (movimento.EntidadeId != null)
				{
					// A non-null but empty Guid is rejected; a null EntidadeId simply skips the
					// document info.
					if (movimento.EntidadeId == Guid.Empty) throw new Exception("ID da entidade é inválido!");

					movimento.DocumentoFinanceiroInfo = new FinanceiroDocumentoInfo
					{
						ContaCorrenteId = movimento.ContaCorrenteId,
						DocumentoFinanceiroId = movimento.DocumentoFinanceiroId,
						EntidadeId = movimento.EntidadeId.Value,
						Historico = movimento.Historico,
						Numero = movimento.NumeroDocumento,
						NumeroParcela = 1,
						Tipo = movimento.Tipo
					};
				}

				if (movimento.ContaDestinoId.HasValue)
				{
					// The destination account's code and description are read to prefix the
					// history text; an unknown destination stops the insert with an exception.
					var queryDesc = $"SELECT CONCAT('Conta Destino: ', fc.fin07_codigo, ' - ', fc.fin07_descricao) ContaDestinoInfo FROM fin07_contascorrentes fc " +
									$"WHERE fc.fin07_id = {movimento.ContaDestinoId};";
					var descContaDestino = QueryFirstOrDefault<string>(queryDesc) ??
						throw new Exception($"Conta destino desconhecida associado ao movimento! - {movimento.ContaDestinoId}");

					// Example: destination "00012 - CAIXA", document "55" and history "PAGTO" give
					// "Conta Destino: 00012 - CAIXA (Doc. 55).PAGTO".
					movimento.Historico = $"{descContaDestino} (Doc. {movimento.NumeroDocumento})." + movimento.Historico;
				}

				#endregion

				AddOrUpdate(movimento);
				// Saving here assigns movement.Id, which the mirrored transfer row, the ticket
				// rows and the transaction handler all use as their origin reference.
				ModelContext.SaveChanges();

				// Only documents PRE and TFA produce the mirrored entry in the destination
				// account.
				switch (movimento.DocumentoFinanceiroId)
				{
					case "PRE":
					case "TFA":
						TransferenciaEntreContas(movimento);
						break;
				}

				// Every new movement is wrapped as a REC launch whose single copy has document
				// PRE, so ProcessarLancamentoPrePago examines it; tickets are created only if the
				// movement has ValoresDivisao or the account is flagged for pre-paid tickets.
				var lancamentoManual = new CaixaVendaLancamento
				{
					TipoId = "REC",
					MovimentacoesCCs = new List<MovimentacaoCC> { new MovimentacaoCC {
						Id = movimento.Id,
						ContaCorrenteId = movimento.ContaCorrenteId,
						Valor = movimento.Valor,
						Data = movimento.Data,
						DocumentoFinanceiroId = "PRE",
						EmpresaId = movimento.EmpresaId,
						Historico = $"Lanc. Manual | {movimento.Historico}",
						NumeroDocumento = movimento.NumeroDocumento,
						Origem = movimento.Origem,
						OrigemId = movimento.Id.ToString(),
						PlanoDeContasId = movimento.PlanoDeContasId,
						ValoresDivisao = movimento.ValoresDivisao
					}
					}
				};

				ProcessarLancamentoPrePago(lancamentoManual);

				// Shares the current context, so whatever the transaction handler writes falls
				// inside the same transaction.
				using (var transRepo = new TransacoesRepository(ModelContext))
				{
					transRepo.HandleTransacao(movimento.Origem, movimento.Id.ToString(), UserId.ToString());
				}
				
				if (!jaEmTransacao && tran != null)
				{
					tran.Commit();
				}

				return movimento.Id;
			}
			catch (Exception ex)
			{
				// Rolls back only a transaction this method opened, then logs and rethrows with
				// the full message chain of the original exception.
				if (!jaEmTransacao && tran != null)
				{
					tran.Rollback();
				}

				Logger.Error(ex);
				throw new Exception(ex.FullMessageException());
			}
		}

		/// <summary>
		/// Overwrites an existing movement with the new values, rebuilds its document info and
		/// mirrored transfer row, saves, and regenerates balances from the movement date up to now.
		/// </summary>
		private long AtualizarMovimentacao(MovimentacaoCC novoMovimento)
		{
			#region Validações

			// Checks in sequence that the movement, its financial document and its account exist,
			// throwing at the first one that is missing.
			var movimentoExistente = ModelContext.MovimentacoesCCs.FirstOrDefault(x => x.Id == novoMovimento.Id) ??
				throw new Exception($"Movimentação da conta não localizado! ID: {novoMovimento.Id}");

			if (ModelContext.DocumentosFinanceiros.FirstOrDefault(x => x.Id == novoMovimento.DocumentoFinanceiroId) == null)
			{
				throw new Exception("Documento financeiro desconhecido associado ao movimento! ID: " + novoMovimento.DocumentoFinanceiroId);
			}

			if (ModelContext.ContasCorrentes.FirstOrDefault(x => x.Id == novoMovimento.ContaCorrenteId) == null)
			{
				throw new Exception($"Conta corrente desconhecida associado ao movimento! ID: {novoMovimento.ContaCorrenteId}");
			}

			#endregion

			// When the document type changes, the old document info row is removed and the link
			// cleared, because it described the previous document.
			if (movimentoExistente.DocumentoFinanceiroId != novoMovimento.DocumentoFinanceiroId && movimentoExistente.DocumentoFinanceiroInfoId.HasValue)
			{
				ModelContext.FinanceiroDocumentosInfo.Remove(movimentoExistente.DocumentoFinanceiroInfo);
				movimentoExistente.DocumentoFinanceiroInfoId = default;
			}

			// An existing TFA movement has a mirror row whose OrigemId is this movement's Id; it
			// is removed so TransferenciaEntreContas below can write a fresh one from the new
			// values.
			if (movimentoExistente.DocumentoFinanceiroId == "TFA")
			{
				var movDestino = ModelContext.MovimentacoesCCs.FirstOrDefault(x => x.OrigemId == movimentoExistente.Id.ToString())
					?? throw new Exception("Transferência não localizada no movimento de destino! Origem ID: " + novoMovimento.OrigemId);
				ModelContext.MovimentacoesCCs.Remove(movDestino);
			}

			movimentoExistente.CaixaId = novoMovimento.CaixaId;
			movimentoExistente.ContaCorrenteId = novoMovimento.ContaCorrenteId;
			movimentoExistente.ContaDestinoId = novoMovimento.ContaDestinoId;
			movimentoExistente.EmpresaDestinoId = novoMovimento.EmpresaDestinoId;
			movimentoExistente.Data = novoMovimento.Data;
			// Compensation and reconciliation data are reset on every update, so an edited
			// movement has to be compensated and reconciled again.
			movimentoExistente.DataCompensacao = default;
			movimentoExistente.DataConciliacao = default;
			movimentoExistente.DocumentoConciliacaoId = default;
			movimentoExistente.DocumentoFinanceiroId = novoMovimento.DocumentoFinanceiroId;
			movimentoExistente.EmpresaId = novoMovimento.EmpresaId;
			movimentoExistente.Historico = novoMovimento.Historico;
			movimentoExistente.NumeroDocumento = novoMovimento.NumeroDocumento;
			movimentoExistente.Origem = novoMovimento.Origem;
			movimentoExistente.OrigemId = novoMovimento.OrigemId;
			movimentoExistente.PlanoDeContasId = novoMovimento.PlanoDeContasId;
			movimentoExistente.Situacao = novoMovimento.Situacao;
			movimentoExistente.Tipo = novoMovimento.Tipo;
			movimentoExistente.UsuarioConciliacaoId = default;
			movimentoExistente.Valor = novoMovimento.Valor;

			if (novoMovimento.EntidadeId != null)
			{
				if (novoMovimento.EntidadeId == Guid.Empty) throw new Exception("ID da entidade é inválido!");

				// Unlike the insert path, Numero here is filled from OrigemId rather than
				// NumeroDocumento.
				movimentoExistente.DocumentoFinanceiroInfo = new FinanceiroDocumentoInfo
				{
					ContaCorrenteId = novoMovimento.ContaCorrenteId,
					DocumentoFinanceiroId = novoMovimento.DocumentoFinanceiroId,
					EntidadeId = novoMovimento.EntidadeId.Value,
					Historico = novoMovimento.Historico,
					Numero = novoMovimento.OrigemId,
					NumeroParcela = 1,
					Tipo = novoMovimento.Tipo
				};
			}

			ModelContext.Entry(movimentoExistente).State = EntityState.Modified;

			// The mirror row is written with raw SQL before SaveChanges; it returns early without
			// writing unless the document is TFA or PRE and the origin is MCC-AVS.
			TransferenciaEntreContas(movimentoExistente);
			ModelContext.SaveChanges();
			// Balances are regenerated for the movement's account from its (new) date up to the
			// current moment.
			AtualizaSaldo(movimentoExistente.ContaCorrenteId, movimentoExistente.Data, DateTime.Now);

			return novoMovimento.Id;
		}

		/// <summary>
		/// Inserts one pre-paid ticket row (document CCR, situation PDE, type S) for part of a
		/// movement, unless a row with the same root, number and origin already exists, so a
		/// repeated call for the same number adds nothing.
		/// </summary>
		private void CriarNovoMovimentoPrePago(MovimentacaoCC movimentoOriginal, decimal valor, string numeroDocumento)
		{
			// The root is the text before the first hyphen: "77-2" gives "77", and "77" stays
			// "77".
			var numeroDocumentoRaiz = numeroDocumento.Split(new char[] { '-' })[0];
			var existe = QueryFirstOrDefault<bool>(
				$"SELECT 1 " +
				$"FROM fin09_movimentacoescc fm " +
				$"WHERE fm.fin09_origemid = @NumeroDocumentoRaiz " +
					$"AND fm.fin09_numerodocumento = @NumeroDocumento " +
					$"AND aux10_id = 'CCR' " +
					$"AND sis06_id = @Origem",
				new
				{
					NumeroDocumentoRaiz = numeroDocumentoRaiz,
					NumeroDocumento = numeroDocumento,
					Origem = movimentoOriginal.Origem ?? string.Empty
				});

			if (existe)
			{
				return;
			}

			// The ticket code is "PRE" followed by an 8-digit key from GenerateDigitKey.
			var codigoTicket = $"PRE{StringExtensions.GenerateDigitKey(8)}";

			if (string.IsNullOrEmpty(codigoTicket))
			{
				throw new InvalidOperationException("Erro ao gerar a numeração do ticket de crédito pré-pago.");
			}

			// OrigemId is the movement Id, or its OrigemId when the movement is not yet saved (Id
			// 0), matching the root used in the existence check above.
			ExecuteSqlCommand(
				$"INSERT INTO fin09_movimentacoescc (" +
				$"fin07_id, " +
				$"fin09_data, " +
				$"aux10_id, " +
				$"ent01_empresaid, " +
				$"fin09_historico, " +
				$"fin09_numerodocumento, " +
				$"sis06_id, " +
				$"fin09_origemid, " +
				$"fin01_planodecontasid, " +
				$"fin09_situacao, " +
				$"fin09_ticket, " +
				$"fin09_tipo, " +
				$"fin09_valor" +
				$") VALUES (" +
				$"{movimentoOriginal.ContaCorrenteId}, " +
				$"'{movimentoOriginal.Data.ToSqlDateString()}', " +
				$"'CCR', " +
				$"'{movimentoOriginal.EmpresaId}', " +
				$"@Historico, " +
				$"@NumeroDocumento, " +
				$"@Origem, " +
				$"@OrigemId, " +
				$"@PlanoDeContasId, " +
				$"'PDE', " +
				$"@Ticket, " +
				$"'S', " +
				$"{valor.ToSql()})",
				CommandType.Text,
				new DynamicParameters(new
				{
					Historico = movimentoOriginal.Historico ?? string.Empty,
					NumeroDocumento = numeroDocumento,
					Origem = movimentoOriginal.Origem ?? string.Empty,
					OrigemId = (movimentoOriginal.Id == 0 ? movimentoOriginal.OrigemId : movimentoOriginal.Id.ToString()) ?? string.Empty,
					PlanoDeContasId = movimentoOriginal.PlanoDeContasId ?? string.Empty,
					Ticket = codigoTicket
				}));
		}
		
		/// <summary>
		/// Returns the balance row of the account for the movement's calendar day; with
		/// getSaldoAnterior set and no row on that day, falls back to the latest row on or before
		/// it, and returns null when neither exists.
		/// </summary>
		private ContaCorrenteSaldo GetSaldosContaCorrente(int contaId, DateTime dataMovimento, bool getSaldoAnterior = false)
		{
			var sql =
				"SELECT cs.fin07_id AS ContaCorrenteId " +
					",cs.fin24_data AS Data " +
					",cs.fin24_totalentradas AS TotalEntradas " +
					",cs.fin24_totalsaidas AS TotalSaidas " +
					",cs.fin24_saldoinicial AS SaldoInicial " +
					",cs.fin24_saldofinal AS SaldoFinal " +
				"FROM dbo.[fin24_contascorrentes-saldos] cs " +
				$"WHERE cs.fin07_id = {contaId} " +
				$"AND CAST(cs.fin24_data AS DATE) = '{dataMovimento:yyyy-MM-dd}'";

			var saldos = QueryFirstOrDefault<ContaCorrenteSaldo>(sql);

			if (saldos is null && getSaldoAnterior)
            {
				sql = "SELECT  TOP 1 cs.fin07_id AS ContaCorrenteId " +
						",cs.fin24_data AS Data	" +
						",cs.fin24_totalentradas AS TotalEntradas " +
						",cs.fin24_totalsaidas AS TotalSaidas " +
						",cs.fin24_saldoinicial AS SaldoInicial " +
						",cs.fin24_saldofinal AS SaldoFinal " +
					"FROM " +
						"dbo.[fin24_contascorrentes-saldos] cs " +
					"WHERE " +
						$"cs.fin07_id = {contaId} " +
					"AND " +
						$"CAST(cs.fin24_data AS DATE) <= '{dataMovimento:yyyy-MM-dd}' " +
					"ORDER BY cs.fin24_data DESC";

				saldos = QueryFirstOrDefault<ContaCorrenteSaldo>(sql);
			}

			return saldos;
		}

		/// <summary>
		/// Runs the movements chart procedure with the range widened to the first moment of the
		/// start day and the last moment of the end day.
		/// </summary>
		private object MovimentacoesPeriodoGraficoPorConta(int contaId, DateTime dataInicial, DateTime dataFinal)
		{
			var query = $"EXEC [dbo].[SP_Graficos_Movimentacoes_ContaCorrente_PorPeriodo] " +
						$" @DataInicial = '{dataInicial.SwitchToFirstTimeOfDay()}', " +
						$" @DataFinal = '{dataFinal.SwitchToLastTimeOfDay()}', " +
						$" @ContaId = {contaId} ";

			return Query(query).ToList();
		}

		/// <summary>
		/// Same pattern as the other chart helpers, but passes the account id as a quoted value.
		/// </summary>
		private object ProjecaoPeriodoGraficoPorConta(int contaId, DateTime dataInicial, DateTime dataFinal)
		{
			var query = $"EXEC [dbo].[SP_Graficos_Projecoes_ContaCorrente_PorPeriodo] " +
						$" @DataInicial = '{dataInicial.SwitchToFirstTimeOfDay()}', " +
						$" @DataFinal = '{dataFinal.SwitchToLastTimeOfDay()}', " +
						$" @ContaId = '{contaId}' ";

			return Query(query).ToList();
		}

		/// <summary>
		/// Runs the balances chart procedure over the widened day range.
		/// </summary>
		private object SaldosPeriodoGraficoPorConta(int contaId, DateTime dataInicial, DateTime dataFinal)
		{
			var query = $"EXEC [dbo].[SP_Graficos_Saldos_ContaCorrente_PorPeriodo] " +
						$" @DataInicial = '{dataInicial.SwitchToFirstTimeOfDay()}', " +
						$" @DataFinal = '{dataFinal.SwitchToLastTimeOfDay()}', " +
						$" @ContaId = {contaId} ";

			return Query(query).ToList();
		}

		private object TotalCreditoDebitoPeriodoGraficoPorConta(int contaId, DateTime dataInicial, DateTime dataFinal)
		{
			var query = $"EXEC [dbo].[SP_Graficos_TotalCreditoDebito_ContaCorrente_PorPeriodo] " +
						$" @DataInicial = '{dataInicial.SwitchToFirstTimeOfDay()}', " +
						$" @DataFinal = '{dataFinal.SwitchToLastTimeOfDay()}', " +
						$" @Conta = '{contaId}' ";

			return Query(query).ToList();
		}

		/// <summary>
		/// Writes the counterpart row of a TFA or PRE movement into the destination account, linked
		/// back to the source through fin09_origemid; invalid document type or missing destination
		/// only logs and returns.
		/// </summary>
		private void TransferenciaEntreContas(MovimentacaoCC movimento)
		{
			if (movimento.DocumentoFinanceiroId != "TFA" && movimento.DocumentoFinanceiroId != "PRE")
			{
				Logger.Error("Transferêrncia entre contas só pode ser utilizada para documentos financeiros do tipo TFA ou PRE!");
				return;
			}

			if (movimento.ContaDestinoId is null)
			{
				Logger.Error("Conta de Destino não informada!");
				return;
			}

			var sqlConfigEntidade =
				"SELECT ra.rel08_acaocontacorrente " +
				"FROM rel08_aux10xent01xsis06 ra " +
				"WHERE ra.sis06_id = @Origem " +
					"AND ra.aux10_id = @DocumentoFinanceiroId";

			// The entry type comes from the rel08 configuration for the movement's origin and
			// document; a missing configuration throws even for origins that the next check would
			// skip.
			var tipoMovimentoOrigem = QueryFirstOrDefault<string>(sqlConfigEntidade, new
				{
					Origem = movimento.Origem ?? string.Empty,
					DocumentoFinanceiroId = movimento.DocumentoFinanceiroId
				}) ??
				throw new Exception("Documento financeiro não possui configuração parametrização com a transação informada!");

			// Only origin MCC-AVS gets a mirror row; any other origin logs and returns after the
			// configuration lookup.
			if (movimento.Origem != "MCC-AVS")
			{
				Logger.Error("Transferêrncia entre contas só pode ser utilizada em transações MCC-AVS!");
				return;
			}

			var contaOrigem = ModelContext.ContasCorrentes.FirstOrDefault(x => x.Id == movimento.ContaCorrenteId) ??
				throw new Exception($"Conta origem desconhecida associado ao movimento! - {movimento.ContaCorrenteId}");

			if (ModelContext.ContasCorrentes.FirstOrDefault(x => x.Id == movimento.ContaDestinoId) == null)
			{
				throw new Exception($"Conta destino desconhecida associado ao movimento! - {movimento.ContaDestinoId}");
			}

			if (movimento.DocumentoFinanceiroId == "TFA")
			{
				// For TFA the configured type is inverted (E becomes S, anything else becomes E)
				// so the destination moves the opposite way from the source; PRE keeps the
				// configured type.
				tipoMovimentoOrigem = tipoMovimentoOrigem == "E" ? "S" : "E";
			}

			var descConta = $"Conta Origem: {contaOrigem.Codigo} - {contaOrigem.Descricao} (Doc. {movimento.NumeroDocumento}).";
			// When the movement names a destination company different from its own, the history
			// also receives that company's code and trade name.
			if (movimento.EmpresaDestinoId != null && movimento.EmpresaId != movimento.EmpresaDestinoId)
			{
				var queryDesc = "SELECT CONCAT('Empresa Origem: ', ee.ent01_codigo, ' - ', ee.ent01_nomeFantasia) DestinoInfo FROM ent01_entidades ee " +
								$"WHERE ee.ent01_id = '{movimento.EmpresaDestinoId}'";
				var empresaOrigem = QueryFirstOrDefault<string>(queryDesc);
				descConta = $"{descConta} EMPRESA ORIGEM: {empresaOrigem}.";
			}

			// The row goes to the destination account with situation CMP, removidocaixa 0, the
			// destination company (or the movement's company when none is given) and the source Id
			// as origin, which is how updates, deletes and GetMovimentacaoById find it.
			sqlConfigEntidade = "INSERT INTO fin09_movimentacoescc (fin07_id" +
											", fin09_data" +
											", aux10_id" +
											", ent01_empresaid" +
											", fin09_historico" +
											", fin09_numerodocumento" +
											", sis06_id" +
											", fin09_origemid" +
											", fin01_planodecontasid" +
											", fin09_removidocaixa" +
											", fin09_situacao" +
											", fin09_tipo" +
											", fin09_valor" +
										") VALUES (" +
										$"{movimento.ContaDestinoId.Value}" +
										", '" + movimento.Data.ToSqlDateString() + "'" +
										", @DocumentoFinanceiroId" +
										$", '{(movimento.EmpresaDestinoId ?? movimento.EmpresaId)}'" +
										", @Historico" +
										", @NumeroDocumento" +
										", @Origem" +
										$", '{movimento.Id}'" +
										", @PlanoDeContasId" +
										", 0" +
										", 'CMP'" +
										", @Tipo" +
										", " + movimento.Valor.ToSql() +
										")";

			ExecuteSqlCommand(sqlConfigEntidade, CommandType.Text, new DynamicParameters(new
			{
				DocumentoFinanceiroId = movimento.DocumentoFinanceiroId,
				Historico = descConta,
				NumeroDocumento = movimento.NumeroDocumento ?? string.Empty,
				Origem = movimento.Origem,
				PlanoDeContasId = movimento.PlanoDeContasId ?? string.Empty,
				Tipo = tipoMovimentoOrigem
			}));
		}

		/// <summary>
		/// Método responsável por realizar a importação dos dados do arquivo OFX de extrato bancário
		/// </summary>
		/// <param name="extratoBancario"></param>
		/// <param name="fileNameOfx"></param>
		public void GerarExtratoBancario(ref ExtratoBancario extratoBancario, string fileNameOfx, string contaCorrenteId)
		{
			// Parses the OFX file with default settings and fills the statement header, totals and
			// the items not yet reconciled.
			var extracts = Parser.GenerateExtract(fileNameOfx, new ParserSettings());

			var extratoAgencia = extratoBancario.Agencia = extracts.BankAccount.AgencyCode;
			// Bank codes are left-padded to three digits, so code 1 becomes "001", to match how
			// accounts store BancoId.
			var extratoBancoId = extratoBancario.BancoId = extracts.BankAccount.Bank.Code.ToString().PadLeft(3, '0');
			var extratoConta = extratoBancario.Conta = extracts.BankAccount.AccountCode;

			// Stored agency and account numbers are compared with hyphens removed, while the OFX
			// values are used as they come.
			var conta = ModelContext.ContasCorrentes.Where(c => c.BancoId == extratoBancoId && c.Agencia.Replace("-", "") == extratoAgencia && c.NumeroConta.Replace("-", "") == extratoConta).FirstOrDefault();

			if (conta is null)
            {
				throw new Exception("Conta não cadastrada!");
			}

			// The OFX account must be the one the caller selected; contaCorrenteId has to be
			// numeric for Convert.ToInt32.
			if (conta.Id != Convert.ToInt32(contaCorrenteId))
			{
				throw new Exception("Arquivo OFX não pertence a conta corrente selecionada!");
			}

			extratoBancario.BancoNome = conta != null ? conta.Banco.Nome : extracts.BankAccount.Bank.Name;
			extratoBancario.ContaId = conta != null ? conta.Id : 0;
			extratoBancario.DataInicial = extracts.InitialDate;
			extratoBancario.DataFinal = extracts.FinalDate;
			// Opening balance is the final balance minus the net of all transactions: final 1000
			// with credits 300 and debits -100 gives 1000 - 200 = 800.
			extratoBancario.SaldoInicial = extracts.FinalBalance - (extracts.Transactions.Where(w => w.TransactionValue < 0).Sum(s => s.TransactionValue) +
															extracts.Transactions.Where(w => w.TransactionValue > 0).Sum(s => s.TransactionValue));
			extratoBancario.SaldoFinal = extracts.FinalBalance;
			extratoBancario.TotalCredito = extracts.Transactions.Where(w => w.TransactionValue > 0).Sum(t => t.TransactionValue);
			extratoBancario.TotalDebito = extracts.Transactions.Where(w => w.TransactionValue < 0).Sum(t => t.TransactionValue);
			extratoBancario.Erros = extracts.ImportingErrors.ToList();

			foreach (var transaction in extracts.Transactions)
			{
				if (extratoBancario.Transacoes == null)
				{
					extratoBancario.Transacoes = new List<ExtratoBancarioItem>();
				}

				// Builds the same reconciliation key format that is stored in
				// DocumentoConciliacaoId: date as yyyyMMdd, the value without special characters
				// padded to 12, the check number and a trailing semicolon.
				var docConciliadoId = $"{transaction.Date:yyyyMMdd}{transaction.TransactionValue.ToString().RemoveSpecialChars().PadLeft(12, '0')}{transaction.Checknum};";
				// A transaction whose key is contained in any movement's DocumentoConciliacaoId is
				// already reconciled and is left out of Transacoes.
				if (ModelContext.MovimentacoesCCs.Any(p => p.DocumentoConciliacaoId.Contains(docConciliadoId)))
				{
					continue;
				}

				extratoBancario.Transacoes.Add(new ExtratoBancarioItem
				{
					Id = transaction.Id,
					Credito = transaction.TransactionValue > 0,
					DataHora = transaction.Date,
					DataConciliacao = null,
					Debito = transaction.TransactionValue < 0,
					Descricao = transaction.Description,
					Documento = transaction.Checknum,
					DocumentoConciliacaoId = null,
					Tipo = transaction.Type,
					Selecionado = false,
					UsuarioConciliacaoId = null,
					Valor = transaction.TransactionValue
				});
			}
		}

		/// <summary>
		/// Creates pre-paid ticket rows for PRE movements of a REC launch; any other launch type, a
		/// null launch or a null movement list does nothing.
		/// </summary>
		public void ProcessarLancamentoPrePago(CaixaVendaLancamento lancamento)
		{
			if (lancamento is null || lancamento.TipoId != "REC" || lancamento.MovimentacoesCCs == null)
			{
				return;
			}

			var movimentosPre = lancamento.MovimentacoesCCs.Where(c => c.DocumentoFinanceiroId == "PRE");

			foreach (var movimento in movimentosPre)
			{
				if (!string.IsNullOrEmpty(movimento.ValoresDivisao))
				{
					// A split list produces one ticket per part, numbered "<id>-1", "<id>-2" and
					// so on; "10;5" on movement 77 gives tickets "77-1" and "77-2" with the parts
					// converted by ForceToBrazilFormat.
					var valoresDivisao = movimento.ValoresDivisao.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
					var contadorDivisao = 1;
					foreach (var valorDivisao in valoresDivisao)
					{
						var valorDividido = valorDivisao.ForceToBrazilFormat();
						// The id part is the movement Id, or OrigemId when the movement has not
						// been saved yet.
						CriarNovoMovimentoPrePago(movimento, valorDividido, $"{(movimento.Id == 0 ? movimento.OrigemId : movimento.Id.ToString())}-{contadorDivisao++}");
					}
				}
				else
				{
					// Without a split, a single ticket for the full value is created only when the
					// account's fin07_somenteticketprepago flag is true.
					var query = $"SELECT fin07_somenteticketprepago FROM fin07_contascorrentes cc WHERE cc.fin07_id = {movimento.ContaCorrenteId} ";
					if (QueryFirstOrDefault<bool>(query))
					{
						CriarNovoMovimentoPrePago(movimento, movimento.Valor, movimento.Id.ToString());
					}
				}
			}
		}

		/// <summary>
		/// Records the last boleto and remittance numbers in the account's parameter row; no row is
		/// touched when the account has none.
		/// </summary>
		public void UpdateBoletoInfo(int contaid, string numeroboleto, string numerremessa)
		{
			var sql = "UPDATE [fin12_contascorrentes-parametros] " +
					 "SET fin12_ultimonumeroboleto = @NumeroBoleto" +
					 ", fin12_ultimonumeroremessa = @NumeroRemessa " +
					 $"WHERE fin07_id = {contaid};";

			ExecuteSqlCommand(sql, CommandType.Text, new DynamicParameters(new { NumeroBoleto = numeroboleto, NumeroRemessa = numerremessa }));
		}

		/// <summary>
		/// Returns the pre-paid account with the given code and type, creating it first when no
		/// account matches; a null input returns null.
		/// </summary>
		public ContaCorrente AddContaPrePago(ContaCreditoEmHaver conta)
		{
			if (conta is null)
            {
				return null;
            }

			var query = "SELECT fc.fin07_id Id" +
					   ",fc.fin07_saldoatual SaldoAtual " +
					   "FROM fin07_contascorrentes fc " +
					   "WHERE fc.fin07_codigo = @Codigo " +
						"AND fc.fin07_tipo = @Tipo;";

			// The lookup pads the code to five digits, the same form used when the account is
			// created below.
			var contaAdicionada = QueryFirstOrDefault<(int? Id, decimal? SaldoAtual)>(query, new
			{
				Codigo = conta.Codigo?.PadLeft(5, '0') ?? string.Empty,
				Tipo = conta.Tipo ?? string.Empty
			});

			// Only a missing Id leads to creation; a found account is returned as it is.
			if (contaAdicionada.Id == null)
			{
				var criaConta = new ContaCorrente
				{
					Codigo = conta.Codigo.PadLeft(5, '0'),
					Descricao = conta.Descricao,
					Tipo = conta.Tipo,
				};

				AddOrUpdate(criaConta);
			}

			// The final read goes through GetContaInfo, which pads the code by type and excludes
			// deactivated accounts, so it can return null.
			return GetContaInfo(conta.Codigo, conta.Tipo);
		}

		/// <summary>
		/// Stores uploaded Pix certificate parts on the account's parameter row, chosen by the file
		/// name's suffix, plus optional encrypted client id and secret; returns true even when no
		/// parameter row matches paramCert.Id.
		/// </summary>
		public bool AddCertificadoPix(ContaCorrenteParametro paramCert, List<KeyValuePair<string, string>> certificados, string clientId = "", string clientSecret = "")
		{
			try
			{
				var conta = ModelContext.ContaCorrenteParametros.FirstOrDefault(a => a.Id == paramCert.Id);

				if (conta != null)
				{
					foreach (var item in certificados)
					{
						// Suffixes are compared in upper case, so ".cer" and ".CER" both match;
						// the keys produced by GetCertificadosAll (".CER" to ".P12") match these
						// same branches.
						if (item.Key.ToUpper().EndsWith("CER"))
						{
							paramCert.CertificadoDigitalPixTempCer = item.Value;
							conta.CertificadoDigitalPixTempCer = paramCert.CertificadoDigitalPixTempCer;
						}
						else if (item.Key.ToUpper().EndsWith("CSR"))
						{
							paramCert.CertificadoDigitalPixTempCsr = item.Value;
							conta.CertificadoDigitalPixTempCsr = paramCert.CertificadoDigitalPixTempCsr;
						}
						else if (item.Key.ToUpper().EndsWith("CRT"))
						{
							paramCert.CertificadoDigitalPixTempCrt = item.Value;
							conta.CertificadoDigitalPixTempCrt = paramCert.CertificadoDigitalPixTempCrt;
						}
						else if (item.Key.ToUpper().EndsWith("KEY"))
						{
							paramCert.CertificadoDigitalPixTempKey = item.Value;
							conta.CertificadoDigitalPixTempKey = paramCert.CertificadoDigitalPixTempKey;
						}
						else if (item.Key.ToUpper().EndsWith("PEM"))
						{
							paramCert.CertificadoDigitalPixTempPem = item.Value;
							conta.CertificadoDigitalPixTempPem = paramCert.CertificadoDigitalPixTempPem;
						}
						else if (item.Key.ToUpper().EndsWith("PFX") || item.Key.ToUpper().EndsWith("P12"))
						{
							// A PFX or P12 file becomes the main certificate: its last four key
							// characters become the extension, its validity is read from the
							// Base64 content with the given password, and the password is stored
							// encrypted.
							paramCert.CertificadoDigitalPix = item.Value;
							paramCert.CertificadoDigitalPixExtensao = item.Key.Right(4);
							paramCert.CertificadoDigitalPixValidade = item.Value.ValidateFromBase64String(string.Empty, paramCert.CertificadoDigitalPixSenha);

							conta.CertificadoDigitalPix = paramCert.CertificadoDigitalPix;
							conta.CertificadoDigitalPixExtensao = paramCert.CertificadoDigitalPixExtensao;
							conta.CertificadoDigitalPixValidade = paramCert.CertificadoDigitalPixValidade;
							conta.CertificadoDigitalPixSenha = paramCert.CertificadoDigitalPixSenha.Encrypt();
						}
						else if (string.IsNullOrEmpty(item.Key) && !string.IsNullOrEmpty(item.Value))
						{
							// An entry with no name but with content re-normalises the extension
							// already on paramCert (kept at four characters, otherwise mapped from
							// a MIME type) and copies the main certificate fields.
							paramCert.CertificadoDigitalPixExtensao = paramCert.CertificadoDigitalPixExtensao.Length == 4
								? paramCert.CertificadoDigitalPixExtensao
								: "." + MimeTypesMap.GetExtension(paramCert.CertificadoDigitalPixExtensao);

							conta.CertificadoDigitalPix = paramCert.CertificadoDigitalPix;
							conta.CertificadoDigitalPixExtensao = paramCert.CertificadoDigitalPixExtensao;
							conta.CertificadoDigitalPixValidade = paramCert.CertificadoDigitalPixValidade;
							conta.CertificadoDigitalPixSenha = paramCert.CertificadoDigitalPixSenha.Encrypt();
						}
					}

					// Client id and secret are encrypted only when supplied, so an empty argument
					// keeps the stored values.
					if (!string.IsNullOrEmpty(clientId))
					{
						conta.ClientIdPix = clientId.Encrypt();
					}

					if (!string.IsNullOrEmpty(clientSecret))
					{
						conta.ClientSecretPix = clientSecret.Encrypt();
					}

					if (!string.IsNullOrEmpty(paramCert.CertificadoDigitalPixTempBankStr))
					{
						conta.CertificadoDigitalPixTempBankStr = paramCert.CertificadoDigitalPixTempBankStr;
					}

					ModelContext.SaveChanges();
				}

				return true;
			}
			catch (System.Data.Entity.Validation.DbEntityValidationException ex)
			{
				// Validation failures are joined one per line into a single exception message.
				var err = ex.EntityValidationErrors.SelectMany(x => x.ValidationErrors).Select(x => x.ErrorMessage);
				throw new Exception(string.Join("\n", err));
			}
			catch (System.Data.Entity.Infrastructure.DbUpdateException ex)
			{
				throw new Exception(ex.FullMessageException());
			}
		}

		/// <summary>
		/// Stamps origemid on each movement and saves the context; it returns false for a null or
		/// empty list, and only movements already tracked by ModelContext are persisted.
		/// </summary>
		public bool AdicionarListaMovimentacoes(List<MovimentacaoCC> movimentacoes, string origemid)
		{
			try
			{
				if (movimentacoes == null) return false;

				if (!movimentacoes.Any()) return false;
				foreach (var movimento in movimentacoes)
				{
					movimento.OrigemId = origemid;
				}

				ModelContext.SaveChanges();
				return true;
			}
			catch (System.Data.Entity.Validation.DbEntityValidationException ex)
			{
				var err = ex.EntityValidationErrors.SelectMany(x => x.ValidationErrors).Select(x => x.ErrorMessage);
				throw new Exception(string.Join("\n", err));
			}
			catch (System.Data.Entity.Infrastructure.DbUpdateException ex)
			{
				throw new Exception(ex.FullMessageException());
			}
		}

		/// <summary>
		/// Método responsável por inserr ou atualizar um movimento na conta corrente
		/// </summary>
		/// <param name="movimento">Os dados do movimento que será inserido ou atualizado</param>
		/// <returns></returns>
		public long AddOrUpdateMovimento(MovimentacaoCC movimento)
		{
			// nova movimentação
			if (movimento.Id == 0)
			{
				return AddOrUpdateMovimentacao(movimento);
			}

			// atualizar
			return AtualizarMovimentacao(movimento);
		}

		/// <summary>
		/// Regenerates the account's daily balances through SP_CC_GeraSaldos for the given range
		/// and rethrows failures with the full message chain.
		/// </summary>
		public bool AtualizaSaldo(long contaCorrenteId, DateTime? datainicial = null, DateTime? datafinal = null)
		{
			try
			{
				var param = new DynamicParameters();
				param.Add("@CCId", contaCorrenteId);
				// Dates go as yyyy-MM-dd strings; a null date formats to an empty string, and the
				// procedure decides what that means.
				param.Add("@DataInicial", $"{datainicial:yyyy-MM-dd}");
				param.Add("@DataFinal", $"{datafinal:yyyy-MM-dd}");

				ExecuteSqlCommand("SP_CC_GeraSaldos", CommandType.StoredProcedure, param);

				return true;
			}
			catch (Exception ex)
			{
				throw new Exception(ex.FullMessageException());
			}
		}

		/// <summary>
		/// Atualiza o VALORSALDO da tabela rel37_ent01xfin07, a partir do Compartilhamento de CC para a empresa que realiza uma movimentação
		/// </summary>
		/// <param name="contaId">ID da Conta</param>
		/// <param name="empresaId">ID da Empresa</param>
		/// <param name="tipo">Tipo de movimentação E ou S</param>
		/// <param name="valor">Valor do movimento</param>
		/// <returns></returns>
		public bool AtualizaSaldoCompartilhado(int contaId, Guid empresaId, string tipo, decimal valor)
		{
			try
			{
				var compartilhamentoCC = ModelContext.rel37_ENT01XFIN07
					.FirstOrDefault(r => r.EmpresaId == empresaId && r.ContaId == contaId);

				if (compartilhamentoCC == null)
				{
					return false;
				}

				// Type E adds to the shared balance and any other type subtracts: balance 100 with
				// an S movement of 30 stores 70; with no sharing row the method returns false.
				var saldo = tipo == "E" ?
					compartilhamentoCC.Saldo + valor :
					compartilhamentoCC.Saldo - valor;

				// The new balance is written with SQL, so the rel37 entity loaded above keeps its
				// old value in the context.
				ExecuteSqlCommand($@"UPDATE rel37_ent01xfin07 SET rel37_valorsaldo = {saldo.ToSql()} WHERE fin07_id = {contaId} AND ent01_empresaid = '{empresaId}'");

				return true;
			}
			catch (Exception ex)
			{
				throw new Exception(ex.FullMessageException());
			}
		}

		/// <summary>
		/// Reads the bank and boleto parameters of one account; the inner join returns null when
		/// the account has no parameter row.
		/// </summary>
		public CCBoletoInfo BoletoInfo(long ccid)
		{
			var sql =
				"SELECT fc.fin07_agencia Agencia, fc.aux09_id BancoId, fcp.fin12_carencia, fcp.fin12_carteira Carteira, fcp.fin12_cnab Cnab, fc.fin07_id ContaId, fc.fin07_numeroconta ContaNumero, fcp.fin12_contrato Contrato, fcp.fin12_convenio Convenio, fcp.fin12_converterpercentualemvalor ConverterPercentualEmValor, fcp.fin12_jurostaxa JurosTaxa, fcp.fin12_multataxa MultaTaxa, fcp.fin12_tipojuros TipoJuros, fcp.fin12_ultimonumeroboleto UltimoNumeroBoleto, fcp.fin12_ultimonumeroremessa UltimoNumeroRemessa " +
				"FROM fin07_contascorrentes fc " +
				"INNER JOIN [fin12_contascorrentes-parametros] fcp ON fcp.fin07_id = fc.fin07_id " +
				$"WHERE fc.fin07_id = {ccid}";

			return QueryFirstOrDefault<CCBoletoInfo>(sql, null);
		}

		/// <summary>
		/// Links, creates or unlinks the control account of an entity for one entity type; vincular
		/// links an existing account, criar creates one when missing, and both false clears the
		/// link.
		/// </summary>
		public bool CriarContaEntidade(Entidade entidade, string tipoEntidade, string tipoConta, bool criar = true, bool vincular = false)
		{
			var parametrosTipo = new DynamicParameters(new { TipoConta = tipoConta ?? string.Empty, TipoEntidade = tipoEntidade ?? string.Empty });

			// When the entity type already references an account, that account is given to the
			// entity only if its type matches tipoConta, and the method returns at once; without a
			// reference it continues to the criar step.
			if (vincular)
			{
				if (entidade.TipoEntidade.ContaCorrenteId != null)
				{
					var conta = ModelContext.ContasCorrentes.FirstOrDefault(c => c.Id == entidade.TipoEntidade.ContaCorrenteId && c.Tipo == tipoConta);
					if (conta != null)
					{
						ExecuteSqlCommand($"UPDATE dbo.fin07_contascorrentes SET ent01_id = '{entidade.Id}' WHERE fin07_id = {conta.Id} AND fin07_tipo = @TipoConta ", CommandType.Text, parametrosTipo);
					}

					return true;
				}
			}

			if (criar)
			{
				// Expects a TiposEntidade entry for tipoEntidade on the entity; nothing is done
				// when that entry already has an account.
				if (entidade.TiposEntidade.FirstOrDefault(e => e.TipoId == tipoEntidade && e.EntidadeId == entidade.Id).ContaCorrenteId == null)
				{
					var contaJaCriada = ModelContext.ContasCorrentes.FirstOrDefault(c => c.EntidadeId == entidade.Id && c.Tipo == tipoConta);
					if (contaJaCriada is null)
					{
						// The new account's code sequence is scoped to the company that owns the
						// entity's link, and a missing link aborts with an exception.
						var empresaIdDaUnidadeNegocio = ModelContext.REL01_ENT01XTIP01.FirstOrDefault(e => e.EntidadeId == entidade.Id && e.TipoId == tipoEntidade)?.EntidadeParentId ?? throw new Exception("Vinculo com a empresa não localizado!");
						var empresaId = empresaIdDaUnidadeNegocio;
						var codigo = GetNextCode(tipoConta, empresaId.ToString());

						// Description is the entity code without diacritics, " - " and the
						// upper-cased name, for example "123 - MARIA".
						AddOrUpdate(new ContaCorrente()
						{
							Codigo = codigo,
							Descricao = string.Concat(entidade.Codigo.RemoveDiacritics(), " - ", entidade.Nome.ToUpper()),
							EntidadeId = entidade.Id,
							Favorita = true,
							Limite = 0,
							Tipo = tipoConta
						});

						// The new account is read back by code, entity and type to get its Id,
						// which is then stored as the entity type's control account.
						var contaId = (ModelContext.ContasCorrentes.FirstOrDefault(c => c.Codigo == codigo && c.EntidadeId == entidade.Id && c.Tipo == tipoConta) ??
									  throw new Exception("Conta não localizada não localizada!")).Id;
						ExecuteSqlCommand($"UPDATE dbo.rel01_ent01xtip01 SET fin07_controleid = {contaId} WHERE ent01_id = '{entidade.Id}' AND tip01_id = @TipoEntidade ", CommandType.Text, parametrosTipo);
					}
					else
					{
						ExecuteSqlCommand($"UPDATE dbo.rel01_ent01xtip01 SET fin07_controleid = {contaJaCriada.Id} WHERE ent01_id = '{entidade.Id}' AND tip01_id = @TipoEntidade ", CommandType.Text, parametrosTipo);
					}
				}
			}

			// With both flags false the entity type's control account link is set to NULL.
			if (!criar && !vincular)
			{
				ExecuteSqlCommand($"UPDATE dbo.rel01_ent01xtip01 SET fin07_controleid = NULL WHERE ent01_id = '{entidade.Id}' AND tip01_id = @TipoEntidade ", CommandType.Text, parametrosTipo);
			}

			return true;
		}

		/// <summary>
		/// Clears the favourite mark of one account, throwing when the account does not exist.
		/// </summary>
		public bool DesmarcarContaCorrenteFavorita(int contaId)
		{
			var conta = ModelContext.ContasCorrentes.FirstOrDefault(c => c.Id == contaId);
			if (conta is null)
			{
				throw new Exception($"Conta ID {contaId} não localizada!");
			}

			conta.Favorita = false;
			ModelContext.SaveChanges();
			return true;
		}
		
		/// <summary>
		/// Deletes persisted movements in its own transaction: first the transaction handler runs
		/// in removal mode, then negotiation links and negotiations, then the movement together
		/// with rows whose origin is its Id.
		/// </summary>
		public bool ExcluirMovimentacao(List<MovimentacaoCC> movimentacoes)
		{
			using (var tran = ModelContext.Database.BeginTransaction())
			{
				try
				{
					if (movimentacoes == null) return false;

					if (!movimentacoes.Any()) return false;

					foreach (var movimento in movimentacoes)
					{
						// verificar se é novo movimento
						if (movimento.Id != 0)
						{
							// Movements with Id 0 were never saved and are skipped.
							using (var transRepo = new TransacoesRepository(ModelContext))
							{
								transRepo.HandleTransacao(movimento.Origem, movimento.Id.ToString(), UserId.ToString(), true);
							}

							// Negotiation ids are read before their link rows are deleted, since
							// the link table is the only way to find them.
							var registrosNegociacao = Query<long>(@$"SELECT rf.fin19_id FROM rel38_fin09xfin19 rf WHERE rf.fin09_id = {movimento.Id}");
							ExecuteSqlCommand(@$"DELETE FROM rel38_fin09xfin19 WHERE fin09_id = {movimento.Id}");
							if (registrosNegociacao.Any())
								ExecuteSqlCommand($"DELETE FROM fin19_negociacoes WHERE fin19_id IN ({string.Join(",", registrosNegociacao)})");

							// The delete covers the movement and rows that name it as origin, such
							// as the TFA mirror, but only those with the same origin and document
							// type.
							ExecuteSqlCommand("DELETE FROM fin09_movimentacoescc " +
												"WHERE sis06_id = @Origem " +
													"AND aux10_id = @DocumentoFinanceiroId " +
													$"AND (fin09_id = {movimento.Id} OR fin09_origemid = '{movimento.Id}')",
											  CommandType.Text,
											  new DynamicParameters(new
											  {
												  Origem = movimento.Origem ?? string.Empty,
												  DocumentoFinanceiroId = movimento.DocumentoFinanceiroId ?? string.Empty
											  })
											 );
						}
					}

					ModelContext.SaveChanges();
					tran.Commit();
					return true;
				}
				catch (System.Data.Entity.Validation.DbEntityValidationException ex)
				{
					// Only these two exception types roll back explicitly; any other exception
					// leaves through the using block, which disposes the uncommitted transaction.
					tran.Rollback();
					var err = ex.EntityValidationErrors.SelectMany(x => x.ValidationErrors).Select(x => x.ErrorMessage);
					throw new Exception(string.Join("\n", err));
				}
				catch (System.Data.Entity.Infrastructure.DbUpdateException ex)
				{
					tran.Rollback();
					throw new Exception(ex.FullMessageException());
				}
			}
		}

		/// <summary>
		/// Returns a favourite account as a new object holding only Id and Codigo; CTL and BCO look
		/// in the company's own accounts, other types take the first favourite of that type.
		/// </summary>
		public ContaCorrente ExisteContaCorrenteFavorita(Guid empresaId, string tipoConta)
		{
			if (tipoConta.Equals("CTL") || tipoConta.Equals("BCO"))
			{
				var contaCorrente = ModelContext.ContasCorrentes.FirstOrDefault(c => c.Tipo == tipoConta && c.EntidadeId == empresaId && c.Favorita);
				if (contaCorrente is null)
				{
					return null;
				}

				return new ContaCorrente
				{
					Id = contaCorrente.Id,
					Codigo = contaCorrente.Codigo
				};
			}

			var contaCorrenteFavorita = ModelContext.ContasCorrentes.FirstOrDefault(c => c.Tipo == tipoConta && c.Favorita);
			if (contaCorrenteFavorita is null)
			{
				return null;
			}

			return new ContaCorrente
			{
				Id = contaCorrenteFavorita.Id,
				Codigo = contaCorrenteFavorita.Codigo
			};
		}

		/// <summary>
		/// Invoices client movements in one transaction: for each item it runs the financial
		/// transaction, marks its source movements as compensated with the invoice number, settles
		/// the FAT title and optionally issues the invoice document, then commits once.
		/// </summary>
		public List<string> FaturaMovimentos(string transacaoid, List<TrsFinanceiroInfo> movimentos)
		{
			using (var tran = ModelContext.Database.BeginTransaction())
			{
				try
				{
					var faturas = new List<string>();
					using (var dfrepo = new DocumentosFiscaisRepository(ModelContext))
					{
						using (var tfrepo = new TitulosFinanceirosRepository(ModelContext))
						{
							using (var transacoesRepo = new TransacoesRepository(ModelContext))
							{
								var trsData = transacoesRepo.GetTransacaoById(transacaoid) ??
									throw new Exception($"Tipo de transação de origem desconhecida: {transacaoid}");

								foreach (var movimento in movimentos)
								{

									movimento.TransacaoId = transacaoid;
									// Each item needs a payment with document FAT; its due date is
									// taken from the item before the financial transaction runs.
									var documentoPagamento = movimento.Pagamentos.FirstOrDefault(x => x.DocumentoFinanceiroId == "FAT");
									documentoPagamento.DocumentoFinanceiroInfo.DataVencimento = movimento.DataVencimento;

									transacoesRepo.HandleTransacaoFinanceira(trsData, movimento.Id, false, movimento, false);

									// movimento.Origem goes inside IN (...), so it must hold a
									// comma-separated list of movement ids.
									var queryBaixar = "UPDATE fin09_movimentacoescc " +
													"SET fin09_datacompensacao = GETDATE(), fin09_fatura = @Fatura " +
													$"WHERE fin09_id IN ({movimento.Origem})";
									ExecuteSqlCommand(queryBaixar, CommandType.Text, new DynamicParameters(new
									{
										Fatura = movimento.Pagamentos.FirstOrDefault(x => x.DocumentoFinanceiroId == "FAT").Numero ?? string.Empty
									}));
									ModelContext.SaveChanges();

									#region Baixar os Títulos

									if (movimento.Lancamentos != null)
									{
										// The title is found by company, number and document FAT
										// among rows not removed from the cashier; no match aborts
										// the whole batch.
										var queryFat = "SELECT ft.fin03_id FROM fin03_titulos ft WHERE " +
															$"ft.ent01_empresaid = '{movimento.EmpresaId}' " +
														"AND " +
															"ft.fin03_numero = @Numero AND ft.fin03_removidocaixa = 0 AND ft.aux10_id = 'FAT';";
										var faturaId = QueryFirstOrDefault<long>(queryFat, new { Numero = documentoPagamento.Numero ?? string.Empty });

										if (faturaId == 0)
										{
											throw new Exception($"Título não localizado para a fatura {documentoPagamento.Numero}.");
										}

										// Each launch settles the found FAT title for its own
										// value.
										foreach (var lancamento in movimento.Lancamentos)
										{
											tfrepo.AddLancamento(new TituloFinanceiroLancamento
											{
												DataLancamento = lancamento.DataLancamento,
												DataPagamento = lancamento.DataMovimento,
												DataMovimento = lancamento.DataMovimento,
												EmpresaId = lancamento.EmpresaId,
												Estornado = lancamento.Estornado,
												Negociacao = lancamento.Negociacao,
												Taxa = lancamento.Taxa,
												TipoLancamentoFinanceiroId = lancamento.TipoLancamentoId,
												Titulos = new List<REL17_FIN03XFIN04>() { new REL17_FIN03XFIN04 { TituloId = faturaId, Valor = lancamento.Valor } },
												TransacaoId = lancamento.TransacaoId,
												UsuarioId = movimento.UsuarioId,
												Valor = lancamento.Valor
											});
										}
									}

									#endregion

									if (movimento.GerarNF)
									{
										dfrepo.GerarNFFatura(documentoPagamento.Numero);
									}

									faturas.Add(documentoPagamento.Numero);
								}

								// Commit happens only after every item is processed, so a failure
								// in any item leaves all of them uncommitted.
								tran.Commit();
							}
						}
					}

					return faturas;
				}
				catch (System.Data.Entity.Validation.DbEntityValidationException ex)
				{
					var err = ex.EntityValidationErrors.SelectMany(x => x.ValidationErrors).Select(x => x.ErrorMessage);
					throw new Exception(string.Join("\n", err));
				}
				catch (System.Data.Entity.Infrastructure.DbUpdateException ex)
				{
					throw new Exception(ex.FullMessageException());
				}
			}
		}

		/// <summary>
		/// Método responsável por forçar o recalculo dos saldos da conta corrente a partir de uma data
		/// </summary>
		/// <param name="empresaId"></param>
		/// <param name="tipoConta"></param>
		/// <param name="dataInicial"></param>
		/// <returns></returns>
		[Description("Método responsável por forçar o recalculo dos saldos da conta corrente a partir de uma data")]
		public bool ForcarRecalculoSaldosContas(string empresaId, string tipoConta, DateTime dataInicial)
		{
			// Executa o SQL
			var sql = $@"DECLARE @CCId INT
							,@EmpresaId AS VARCHAR(38) = @EmpresaIdParametro
							,@DataMov AS DATE = '{dataInicial:yyyy-MM-dd}';
						
						DECLARE csr_mov CURSOR
						
						FOR
						SELECT fm.fin07_id
						FROM fin09_movimentacoescc fm
						INNER JOIN fin07_contascorrentes cc ON cc.fin07_id = fm.fin07_id
						WHERE cc.fin07_tipo = @TipoConta
						GROUP BY fm.fin07_id

						-- LIMPA OS SALDOS
						DELETE FROM [fin24_contascorrentes-saldos] WHERE fin24_data >= @DataMov;

						-- INICIALIZA CURSOR
						OPEN csr_mov;

						-- PREENCHE O CURSOR
						FETCH NEXT
						FROM csr_mov
						INTO @CCId;

						-- PERCORRE OS REGISTROS ENCONTRADOS
						WHILE @@FETCH_STATUS = 0
						BEGIN
							INSERT INTO fin09_movimentacoescc (fin07_id
																,fin09_data
																,fin09_datacompensacao
																,aux10_id
																,ent01_empresaid
																,fin09_historico
																,sis06_id
																,fin09_situacao
																,fin09_tipo
																,fin09_valor)
							VALUES (@CCId
									,@DataMov
									,@DataMov
									,'DH'             
									,@EmpresaId
									,'AJUSTE FORCADO'
									,'MCC-AVS'
									,'CMP'
									,'N'
									,0);

							-- PREENCHE O CURSOR
							FETCH NEXT
							FROM csr_mov
							INTO @CCId;
						END;

						CLOSE csr_mov;
						DEALLOCATE csr_mov;

						DELETE fin09_movimentacoescc WHERE fin09_historico = 'AJUSTE FORCADO'
						DELETE [fin24_contascorrentes-saldos] WHERE fin24_data = @DataMov";

			// The SQL deletes saldo rows from dataInicial on for every account, inserts one
			// zero-valued 'AJUSTE FORCADO' row dated dataInicial for each account of tipoConta
			// that has movements, then deletes all 'AJUSTE FORCADO' rows and the saldo rows of
			// that date, so no such row remains.
			ExecuteSqlCommand(sql, CommandType.Text, new DynamicParameters(new
			{
				EmpresaIdParametro = empresaId ?? string.Empty,
				TipoConta = tipoConta ?? string.Empty
			}));

			return true;
		}

		/// <summary>
		/// Lists the distinct years with movements for the account, newest first, skipping ETO
		/// rows, rows removed from the cashier and origins ending in ETO; a month of 0 or null
		/// means every month.
		/// </summary>
		public object GetAnosComMovimentacaoById(Guid empresaId, int id, int? mes = default)
		{
			var query = $"SELECT DISTINCT YEAR(mov.fin09_data) AS Id, YEAR(mov.fin09_data) AS Descricao " +
						$"FROM dbo.fin09_movimentacoescc mov " +
						$"WHERE mov.fin07_id = {id} " +
						$"AND mov.fin09_situacao <> 'ETO' AND mov.fin09_removidocaixa = 0 AND mov.sis06_id NOT LIKE '%ETO' ";

			// An account with sharing rows in rel37 only counts movements of the given company.
			var idEmpresa = QueryFirstOrDefault<int?>($"SELECT fin07_id FROM rel37_ent01xfin07 WHERE fin07_id = {id} ");
			if (idEmpresa.HasValue)
			{
				query += $"AND mov.ent01_empresaid = '{empresaId}' ";
			}

			if (mes.HasValue && mes.Value != 0)
			{
				query += $" AND MONTH(mov.fin09_data) = {mes} ";
			}

			query += "ORDER BY Id DESC";

			return Query(query);
		}

		/// <summary>
		/// Returns the bank id and name and the certificate expiry as dd/MM/yyyy HH:mm; the inner
		/// joins give null when the bank or parameter row is missing.
		/// </summary>
		public object GetBancoByContaCorrenteId(int contaCorrenteid)
		{
			var query = "SELECT bb.aux09_id AS Id " +
							",bb.aux09_nome AS Nome " +
							",FORMAT(cp.fin12_certificadodigitalpixvalidade, 'dd/MM/yyyy HH:mm') AS dtVectoCertificado " +
						$"FROM dbo.fin07_contascorrentes cc " +
						$"INNER JOIN dbo.aux09_bancos bb ON bb.aux09_id = cc.aux09_id " +
						$"INNER JOIN dbo.[fin12_contascorrentes-parametros] cp ON cp.fin07_id = cc.fin07_id " +
						$"WHERE cc.fin07_id = {contaCorrenteid} ";

			return Query(query).FirstOrDefault();
		}

		/// <summary>
		/// Lists the stored certificate parts with the suffix keys that AddCertificadoPix
		/// recognises; the main certificate is always reported as ".P12".
		/// </summary>
		public List<KeyValuePair<string, string>> GetCertificadosAll(ContaCorrenteParametro param)
		{
			var certificadoTemp = new List<KeyValuePair<string, string>>();

			if (param != null)
			{
				if (!string.IsNullOrEmpty(param.CertificadoDigitalPixTempCer)) certificadoTemp.Add(new KeyValuePair<string, string>(".CER", param.CertificadoDigitalPixTempCer));
				if (!string.IsNullOrEmpty(param.CertificadoDigitalPixTempCsr)) certificadoTemp.Add(new KeyValuePair<string, string>(".CSR", param.CertificadoDigitalPixTempCsr));
				if (!string.IsNullOrEmpty(param.CertificadoDigitalPixTempCrt)) certificadoTemp.Add(new KeyValuePair<string, string>(".CRT", param.CertificadoDigitalPixTempCrt));
				if (!string.IsNullOrEmpty(param.CertificadoDigitalPixTempKey)) certificadoTemp.Add(new KeyValuePair<string, string>(".KEY", param.CertificadoDigitalPixTempKey));
				if (!string.IsNullOrEmpty(param.CertificadoDigitalPixTempPem)) certificadoTemp.Add(new KeyValuePair<string, string>(".PEM", param.CertificadoDigitalPixTempPem));
				if (!string.IsNullOrEmpty(param.CertificadoDigitalPix)) certificadoTemp.Add(new KeyValuePair<string, string>(".P12", param.CertificadoDigitalPix));
			}

			return certificadoTemp;
		}

		/// <summary>
		/// Builds the combo of active accounts of one type, optionally only Pix-enabled ones or
		/// those with carteira, CNAB, contrato and convenio all filled.
		/// </summary>
		public List<ContaCorrenteCombo> GetComboContasCorrentes(Guid empresaid, string tipocc, string tipoentidade, bool somentepix = false, bool somenteboleto = false, string entidadeid = null)
		{
			var sql = "SELECT cc.fin07_id AS Id " +
							", cc.fin07_codigo AS Codigo" +
							", CONCAT(cc.fin07_codigo, ' - ', cc.fin07_descricao) AS Descricao " +
							", cp.fin12_tipochavepix TipoChavePix " +
							", cp.fin12_permiteinformarnsuautorizacaopix PermiteInformarNsuAutorizacaoPix " +
						"FROM dbo.fin07_contascorrentes cc " +
						"LEFT JOIN dbo.ent01_entidades ee ON ee.ent01_id = cc.ent01_id " +
						"LEFT JOIN dbo.rel01_ent01xtip01 re ON re.fin07_controleid = cc.fin07_id AND re.ent01_id = ee.ent01_id " +
						"LEFT JOIN dbo.[fin12_contascorrentes-parametros] cp ON cc.fin07_id = cp.fin07_id " +
						"WHERE cc.fin07_tipo = @TipoCC AND cc.fin07_desativado = 0 ";

			if (somentepix) sql += " AND cp.fin12_habilitadopix = 1 ";

			if (somenteboleto)
			{
				sql += " AND (ISNULL(cp.fin12_carteira, '') <> '') " +
					   " AND (ISNULL(cp.fin12_cnab, '') <> '') " +
					   " AND (ISNULL(cp.fin12_contrato, '') <> '') " +
					   " AND (ISNULL(cp.fin12_convenio, '') <> '')";
			}

			// CTL with EMP keeps the company's accounts linked as EMP or not linked; CTL with FUN
			// also adds accounts of FUN entities under the company; BCO keeps the company's
			// accounts; CLI filters by entity only when one is given.
			switch (tipocc)
			{
				case "CTL":
					switch (tipoentidade)
					{
						case "EMP":
							sql += $"AND cc.ent01_id = '{empresaid}' " +
								   $"AND (re.tip01_id = 'EMP' OR re.tip01_id IS NULL) ";
							break;

						case "FUN":
							sql +=
								$"AND (cc.ent01_id = '{empresaid}' " +
							    $"OR (re.ent01_parentid = '{empresaid}' AND re.tip01_id = 'FUN')) ";
							break;
					}

					break;

				case "BCO":
					sql += $"AND cc.ent01_id = '{empresaid}' ";

					break;

				case "CLI":
					if (!string.IsNullOrEmpty(entidadeid))
					{
						sql += "AND cc.ent01_id = @EntidadeId ";
					}
					break;
			}

			return Query<ContaCorrenteCombo>(sql, new { TipoCC = tipocc ?? string.Empty, EntidadeId = entidadeid }).ToList();
		}

		/// <summary>
		/// Older combo query: with an entity id it filters by that entity, and without one it
		/// applies company scoping and the Pix filter.
		/// </summary>
		public List<ContaCorrenteCombo> GetComboContasCorrentesOld(Guid empresaid,
																 string tipocc,
																 bool isPix = false,
																 string entidadeid = null,
																 string nome = "")
		{
			var sql = "SELECT cc.fin07_id AS Id , cc.fin07_codigo AS Codigo" +
						", CONCAT(cc.fin07_codigo, ' - ', cc.fin07_descricao) AS Descricao " +
						", cp.fin12_tipochavepix TipoChavePix " +
						"FROM dbo.fin07_contascorrentes cc " +
						"LEFT JOIN dbo.ent01_entidades ee ON ee.ent01_id = cc.ent01_id " +
						"LEFT JOIN dbo.rel01_ent01xtip01 re ON re.fin07_controleid = cc.fin07_id AND re.ent01_id = ee.ent01_id " +
						"LEFT JOIN dbo.[fin12_contascorrentes-parametros] cp ON cc.fin07_id = cp.fin07_id " +
						"WHERE cc.fin07_tipo = @TipoCC AND cc.fin07_desativado = 0 ";

			if (!String.IsNullOrEmpty(nome) && tipocc == "CLI")
			{
				sql += " AND cc.fin07_descricao = @Nome ";
			}
			if (!string.IsNullOrEmpty(entidadeid))
			{
				// The entity id is parsed as a Guid only to compare it with the company; a value
				// that is not a Guid throws FormatException.
				var entidade = new Guid(entidadeid);
				sql += " AND cc.ent01_id = @EntidadeId ";
				if (tipocc == "CTL" && entidade == empresaid)
				{
					sql += $"AND re.tip01_id = 'EMP'";
				}
			}
			else
			{
				if (tipocc == "BCO")
				{
					sql += $"AND cc.ent01_id = '{empresaid}' ";
				}
				else if (tipocc == "CTL")
				{
					sql += $"AND (cc.ent01_id = '{empresaid}' " +
						   $"OR (re.ent01_parentid = '{empresaid}' AND re.tip01_id = 'FUN')) ";
				}

				if (isPix)
				{
					sql += " AND cp.fin12_habilitadopix = 1 ";
				}
			}

			return Query<ContaCorrenteCombo>(sql, new { TipoCC = tipocc ?? string.Empty, Nome = nome, EntidadeId = entidadeid }).ToList();
		}

		/// <summary>
		/// Lists the sharing rows of an account; rateio P shows the percentage as money: limit 1000
		/// and ValorLimite 25 give "Percentual (R$ 250.00)", based on SaldoAtual for PRE accounts
		/// and on Limite for the rest.
		/// </summary>
		public List<CompartilhamentoLimite> GetCompartilhamentoLimite(int contaId)
		{
			var sql = $@"SELECT re.fin07_id ContaId 
							,ee.ent01_id EmpresaId
							,CONCAT (ee.ent01_alias, ' (', dbo.FN_MaskCpfCnpj (ee.ent01_codigo), ')') EmpresaNome
							,re.rel37_tiporateio TipoRateio
							,CASE WHEN fc.fin07_tipo = 'PRE'
								THEN IIF(re.rel37_tiporateio = 'P',
										CONCAT ('Percentual (R$ ', ROUND (CAST((re.rel37_valorlimite * fc.fin07_saldoatual) / 100 AS DECIMAL(15, 2)), 2), ')')
										,'Valor')
								ELSE IIF(re.rel37_tiporateio = 'P',
										CONCAT ('Percentual (R$ ', ROUND (CAST((re.rel37_valorlimite * fc.fin07_limite) / 100 AS DECIMAL(15, 2)), 2), ')')
										,'Valor')
							END TipoRateioNome
							,re.rel37_valorlimite ValorLimite
						FROM rel37_ent01xfin07 re
						INNER JOIN ent01_entidades ee ON ee.ent01_id = re.ent01_empresaid
						INNER JOIN fin07_contascorrentes fc ON fc.fin07_id = re.fin07_id
						WHERE re.fin07_id = {contaId}";

			return Query<CompartilhamentoLimite>(sql).ToList();
		}

		/// <summary>
		/// Returns the code of the first favourite account of the type, or null.
		/// </summary>
		public string GetContaFavoritaPorTipo(string tipoConta) => ModelContext.ContasCorrentes.FirstOrDefault(x => x.Tipo == tipoConta && x.Favorita)?.Codigo; 

		/// <summary>
		/// Finds an account by code and type and loads it through GetContaInfoById; returns null
		/// when nothing matches.
		/// </summary>
		public ContaCorrente GetContaInfo(string codigo,
										  string tipo,
										  bool incluirdesativados = false,
										  DateTime? database = default,
										  string empresaativaid = "")
		{
			if (database is null) database = DateTime.Now;

			// Codes are padded by type: "12" becomes "012" for BCO and "00012" for other types,
			// and the query compares against the digits of the stored code.
			codigo = codigo.RemoveDiacritics().PadLeft(tipo == "BCO" ? 3 : 5, '0');

			var sqlConta =
				"SELECT fc.fin07_id FROM dbo.fin07_contascorrentes fc " +
				"LEFT JOIN dbo.rel01_ent01xtip01 re ON re.fin07_controleid = fc.fin07_id AND re.ent01_id = fc.ent01_id " +
				"WHERE dbo.FN_OnlyNumbers(fc.fin07_codigo) = @Codigo ";

			// Type PRE also accepts CLI accounts whose FN_GetSaldo_PRE_CC is positive.
			if (tipo == "PRE")
			{
				sqlConta += "AND (fc.fin07_tipo = 'PRE' OR (fc.fin07_tipo = 'CLI' AND dbo.FN_GetSaldo_PRE_CC (fc.fin07_id) > 0)) ";
			}
			else
			{
				sqlConta += "AND fc.fin07_tipo = @Tipo ";
			}

			if (!incluirdesativados) sqlConta += "AND fc.fin07_desativado = 0 ";

            // With an active company, BCO must belong to it and CTL must be either a FUN account
            // under it or its own EMP account.
            if (!string.IsNullOrEmpty(empresaativaid))
            {
				if(tipo == "BCO")
                {
					sqlConta += " AND fc.ent01_id = @EmpresaAtivaId";
                }
                else if (tipo == "CTL")
                {
					sqlConta += " AND ((re.ent01_parentid = @EmpresaAtivaId AND re.tip01_id = 'FUN') OR "
								+ " (re.ent01_id = @EmpresaAtivaId AND re.tip01_id = 'EMP')) ";
				}
			} 

			var parametros = new
			{
				Codigo = codigo,
				Tipo = tipo ?? string.Empty,
				EmpresaAtivaId = empresaativaid ?? string.Empty,
				CodigoCaixa = codigo.PadLeft(5, '0')
			};

			var id = QueryFirstOrDefault<int>(sqlConta, parametros);

			// se o código não for encontrado como contas de Caixa, verificar se existe o mesmo código como conta de Banco
			// se for encontrado, então deve substituir o código MESMO sendo inválido como código de banco, pois não existe
			// nenhuma outra conta de caixa cadastrado com esse código
			if (id == 0 && int.TryParse(codigo, out _) && tipo == "CTL")
			{
				// For a numeric CTL code not found above, everything after the first "WHERE " is
				// replaced by an exact match on the five-digit code within the active company,
				// which also drops the deactivated filter.
				sqlConta = sqlConta.Substring(0, sqlConta.IndexOf("WHERE ") + 6) +
						   "fc.fin07_codigo = @CodigoCaixa AND fc.fin07_tipo = 'CTL' AND fc.ent01_id = @EmpresaAtivaId";
				id = QueryFirstOrDefault<int>(sqlConta, parametros);
			}

			if (id > 0)
			{
				return GetContaInfoById(id, incluirdesativados, database.Value, empresaativaid);
			}

			return null;
		}

		/// <summary>
		/// Same as GetContaInfo but compares the code exactly as given, without padding or removing
		/// characters.
		/// </summary>
		public ContaCorrente GetContaInfoByCodigo(string codigo, string tipoConta, bool incluirdesativados = false, DateTime? database = default, string empresaativaid = "")
		{
			if (database is null) database = DateTime.Now;

			var sqlConta =
				"SELECT fc.fin07_id FROM dbo.fin07_contascorrentes fc WHERE fc.fin07_codigo = @Codigo AND fc.fin07_tipo = @TipoConta ";

			if (!incluirdesativados) sqlConta += "AND fc.fin07_desativado = 0 ";

			var id = QueryFirstOrDefault<int>(sqlConta, new { Codigo = codigo ?? string.Empty, TipoConta = tipoConta ?? string.Empty });

			if (id > 0)
			{
				return GetContaInfoById(id, incluirdesativados, database.Value, empresaativaid);
			}

			return null;
		}

		/// <summary>
		/// Loads the full account through a JSON query and enriches it with computed values;
		/// returns null when the Id does not exist.
		/// </summary>
		public ContaCorrente GetContaInfoById(int id,
											  bool incluirdesativados,
											  DateTime database,
											  string empresaativaid)
		{
			var sql = ContaCorrente.GetSqlQuery() +
					 $" WHERE fc.fin07_id = {id} " +
					  "FOR JSON PATH, WITHOUT_ARRAY_WRAPPER;";

			var contaCorrenteInfo = JsonQuery<ContaCorrente>(sql);

			if (contaCorrenteInfo == null)
			{
				return null;
			}

			// A deactivated account throws instead of returning null unless incluirdesativados is
			// set.
			if (contaCorrenteInfo.Desativado && !incluirdesativados)
				throw new Exception("A conta informada está desativada!");

            // Restricted accounts read with an active company get their balance from the company's
            // share through FN_GetSaldoCompartilhamentoCCs, replacing both SaldoAtual and
            // SaldoLiquido.
            if (!string.IsNullOrEmpty(contaCorrenteInfo.RestritoAOrigem) && !string.IsNullOrEmpty(empresaativaid))
            {
				// Calcular saldo então
				var sql1 = $"SELECT dbo.FN_GetSaldoCompartilhamentoCCs ({contaCorrenteInfo.Id}, @EmpresaAtivaId, '{DateTime.MinValue}') ";
				contaCorrenteInfo.SaldoLiquido = contaCorrenteInfo.SaldoAtual = QueryFirstOrDefault<decimal>(sql1, new { EmpresaAtivaId = empresaativaid });
            }

			// Latest S value and latest DEP value by highest movement Id, each 0 when no row
			// exists.
			var query = "SELECT TOP(1) fmc.fin09_valor FROM fin09_movimentacoescc fmc " +
						$"WHERE fmc.fin07_id = '{contaCorrenteInfo.Id}' AND fmc.fin09_tipo = 'S' ORDER BY fmc.fin09_id DESC;";
			contaCorrenteInfo.UltimaCompra = QueryFirstOrDefault<decimal>(query);

			query = "SELECT TOP(1) fmc.fin09_valor FROM fin09_movimentacoescc fmc " +
					$"WHERE fmc.fin07_id = '{contaCorrenteInfo.Id}' AND fmc.aux10_id = 'DEP' ORDER BY fmc.fin09_id DESC;";
			contaCorrenteInfo.UltimoDeposito = QueryFirstOrDefault<decimal>(query);

			// Groups by value and type, then sums on the client: E 10, E 10 and S 5 give groups 20
			// and 0, so TotalCredito is 20.
			query = "SELECT CASE WHEN fmc.fin09_tipo = 'E' THEN SUM(fmc.fin09_valor) ELSE 0 END AS TotalCredito FROM fin09_movimentacoescc fmc " +
					$"WHERE fmc.fin07_id ='{contaCorrenteInfo.Id}' GROUP BY fmc.fin09_valor, fmc.fin09_tipo";
			contaCorrenteInfo.TotalCredito = Query<decimal>(query).Sum();

			query = "SELECT CASE WHEN fmc.fin09_tipo = 'S' THEN SUM(fmc.fin09_valor) ELSE 0 END AS TotalDebito FROM fin09_movimentacoescc fmc " +
					$"WHERE fmc.fin07_id ='{contaCorrenteInfo.Id}' GROUP BY fmc.fin09_valor, fmc.fin09_tipo";
			contaCorrenteInfo.TotalDebito = Query<decimal>(query).Sum();

			// A group account is loaded recursively with the same options.
			if (contaCorrenteInfo.ContaIdGrupo.HasValue)
			{
				contaCorrenteInfo.CCGrupoInfo = GetContaInfoById(contaCorrenteInfo.ContaIdGrupo.Value, incluirdesativados, database, empresaativaid);
			}

			if (contaCorrenteInfo.Parametros != null)
			{
				var feriadofp = new FeriadosRepository();
				string[] feriados;
				using (feriadofp)
				{
					feriados = feriadofp.GetFeriadosList();
				}

				// Due date comes from the configured due and closing days relative to database,
				// moved to the next business day past the holidays.
				var dataCalculada = database.CalculaVencimento(contaCorrenteInfo.Parametros.DiaVencimento, contaCorrenteInfo.Parametros.DiaFechamentoFatura);
				contaCorrenteInfo.DataVencimento = dataCalculada.ToNextBusinessDay(feriados);

				// Decrypts the secrets that AddOrUpdate encrypted, so the returned object holds
				// plain values.
				if (!string.IsNullOrEmpty(contaCorrenteInfo.Parametros.CertificadoDigitalPixSenha))
				{
					contaCorrenteInfo.Parametros.CertificadoDigitalPixSenha = contaCorrenteInfo.Parametros.CertificadoDigitalPixSenha.Decrypt();
				}

				if (!string.IsNullOrEmpty(contaCorrenteInfo.Parametros.ChavePix))
				{
					contaCorrenteInfo.Parametros.ChavePix = contaCorrenteInfo.Parametros.ChavePix.Decrypt();
				}

				if (!string.IsNullOrEmpty(contaCorrenteInfo.Parametros.ClientApplicationPix))
				{
					contaCorrenteInfo.Parametros.ClientApplicationPix = contaCorrenteInfo.Parametros.ClientApplicationPix.Decrypt();
				}

				if (!string.IsNullOrEmpty(contaCorrenteInfo.Parametros.ClientIdPix))
				{
					contaCorrenteInfo.Parametros.ClientIdPix = contaCorrenteInfo.Parametros.ClientIdPix.Decrypt();
				}

				if (!string.IsNullOrEmpty(contaCorrenteInfo.Parametros.ClientSecretPix))
				{
					contaCorrenteInfo.Parametros.ClientSecretPix = contaCorrenteInfo.Parametros.ClientSecretPix.Decrypt();
				}
			}

			// Uses the id argument, which equals the loaded account's Id.
			contaCorrenteInfo.SaldoCredito = GetCreditoConta(id);

			return contaCorrenteInfo;
		}

		/// <summary>
		/// Loads the first account of the entity with the given type; the query does not filter
		/// deactivated accounts, so GetContaInfoById throws for one unless incluirdesativados is
		/// set.
		/// </summary>
		public ContaCorrente GetContaInfoByEntidade(Guid entidadeId,
													string tipoConta,
													bool incluirdesativados = false,
													DateTime? database = default,
													string empresaativaid = "")
		{
			if (database is null) database = DateTime.Now;

			var sqlConta =
				"SELECT fc.fin07_id Id " +
				"FROM dbo.fin07_contascorrentes fc " +
				$"WHERE fc.ent01_id = '{entidadeId}' " +
					"AND fc.fin07_tipo = @TipoConta; ";

			var id = QueryFirstOrDefault<int>(sqlConta, new { TipoConta = tipoConta ?? string.Empty });

			if (id > 0)
			{
				return GetContaInfoById(id, incluirdesativados, database.Value, empresaativaid);
			}

			return null;
		}

		/// <summary>
		/// SaldoDisponivel is limit minus balance: limit 500 and balance 120 give 380.
		/// </summary>
		public object GetContasClienteAtivas()
		{
			var sql = @"SELECT fcc.fin07_codigo Codigo
							,fcc.fin07_limite Limite
							,ee.ent01_nome Nome
							,fcc.fin07_saldoatual SaldoAtual
							,(fcc.fin07_limite - fcc.fin07_saldoatual) SaldoDisponivel
						FROM fin07_contascorrentes fcc
						INNER JOIN ent01_entidades ee ON ee.ent01_id = fcc.ent01_id
						WHERE fcc.fin07_desativado = 0
							AND fcc.fin07_tipo = 'CLI'";

			return Query(sql);
		}

		/// <summary>
		/// Without an entity id only accounts with no entity are listed; the code filter applies
		/// when a code is given.
		/// </summary>
		public List<ContaCorrenteCombo> GetContaPorCodigo(string tipo, string codigo = "", string entidadeId = "")
		{
			var sql =
				"SELECT fcc.fin07_id Id " +
					 ",fcc.fin07_codigo Codigo " +
					 ",CONCAT(fcc.fin07_codigo, ' - ', fcc.fin07_descricao) Descricao " +
				"FROM fin07_contascorrentes fcc " +
				"WHERE fcc.fin07_desativado = 0 AND fcc.fin07_tipo = @Tipo ";

			if (!string.IsNullOrEmpty(entidadeId))
			{
				sql += " AND fcc.ent01_id = @EntidadeId ";
			}
			else
			{
				sql += $" AND fcc.ent01_id IS NULL ";
			}

			if (!string.IsNullOrEmpty(codigo))
			{
				sql += " AND fcc.fin07_codigo = @Codigo ";
			}

			return Query<ContaCorrenteCombo>(sql, new { Tipo = tipo ?? string.Empty, EntidadeId = entidadeId, Codigo = codigo }).ToList();
		}

		/// <summary>
		/// Computes the remaining pre-paid credit: entries (type E, document PRE or DEP) minus
		/// later outflows, with 0 when nothing was received or the result is negative.
		/// </summary>
		public decimal GetCreditoConta(int contaId)
		{
			var sql = "SELECT " +
							" SUM(ISNULL(fm.fin09_valor, 0)) TotalEntradas" +
						" ,fm.fin09_data " +
					  " FROM " +
						" dbo.fin09_movimentacoescc fm " +
					  "WHERE " +
						$" fm.fin07_id = {contaId} " +
						" AND fm.fin09_tipo = 'E' AND fm.fin09_valor > 0 AND (fm.aux10_id = 'PRE' OR fm.aux10_id = 'DEP') " +
					  "GROUP BY " +
						" fm.fin09_data;";

			// The query yields one row per date group and only the first row returned is used,
			// both for the total and for the date.
			var recebido = QueryFirstOrDefault<(decimal totalEntradas, DateTime data)>(sql);

			sql = "SELECT " +
						" SUM(ISNULL(fm.fin09_valor, 0)) TotalEntradas" +
						" ,fm.fin09_data" +
					" FROM dbo.fin09_movimentacoescc fm " +
					"WHERE " +
						$"fm.fin07_id = {contaId} " +
						" AND fm.fin09_tipo = 'S' " +
						" AND fm.fin09_valor > 0 " +
						$" AND fm.fin09_data >= '{recebido.data.Date:yyyy-MM-dd HH:mm}' " +
					"GROUP BY " +
						" fm.fin09_data;";

			var pago = QueryFirstOrDefault<decimal>(sql);

			// Received 100 and paid 30 give 70; received 100 and paid 130 give -30, which ends as
			// 0.
			var salvoemconta = recebido.totalEntradas - pago;

			if (recebido.totalEntradas > 0)
			{
				if (salvoemconta >= 0)
				{
					return salvoemconta;
				}
			}

			return 0;
		}

		/// <summary>
		/// Returns the movement whose origin or cashier launch equals id as a JSON object, with its
		/// negotiation and split ticket rows, plus company info.
		/// </summary>
		public MovimentoCCInfo GetMovimentoCCInfo(string id, string docfinid = null)
		{
			var sql = $"SELECT fm.fin09_id Id \r\n\t, fcl.ent01_operadorid AtendenteId\r\n\t, ee.ent01_nome AtendenteNome\r\n\t, eeC.ent01_codigo ClienteCodigo\r\n\t, eeC.ent01_nome ClienteNome\r\n\t, fc.fin07_codigo ContaCodigo\r\n\t, fc.fin07_descricao ContaDescricao\r\n\t, fm.fin09_saldoanterior ContaSaldoAnterior\r\n\t, fc.fin07_limite ContaLimite\r\n\t, fm.fin09_data Data\r\n\t, fm.ent01_empresaid EmpresaId \r\n\t, fc.ent01_id EntidadeId \r\n\t, fm.fin09_historico Historico \r\n\t, JSON_QUERY(({FinanceiroNegociacao.GetSqlQuery("fin25", false)} WHERE rf.fin25_id = fm.fin25_id FOR JSON PATH)) Negociacao\r\n\t, fm.fin09_valor Valor \r\n\t, JSON_QUERY((SELECT fmDiv.fin09_id Id						\r\n\t\t, fmDiv.fin09_ticket Ticket \r\n\t\t, fmDiv.fin09_valor Valor\r\n FROM dbo.fin09_movimentacoescc fmDiv \r\nWHERE fmDiv.fin09_origemid = CAST(fm.fin09_id AS VARCHAR(68)) FOR JSON PATH)) ValoresDivisao\r\n\t, fm.fin09_ticket Ticket \r\nFROM fin09_movimentacoescc fm \r\nINNER JOIN fin07_contascorrentes fc ON fc.fin07_id = fm.fin07_id\r\nLEFT JOIN dbo.rel01_ent01xtip01 re ON re.fin07_controleid = fc.fin07_id\r\nLEFT JOIN ent01_entidades eeC ON eeC.ent01_id = re.ent01_id\r\nINNER JOIN aux10_documentosfinanceiros ad ON ad.aux10_id = fm.aux10_id\r\nLEFT JOIN [fin25_caixas-lancamentos] fcl ON fcl.fin25_id = fm.fin25_id\r\nLEFT JOIN ent01_entidades ee ON ee.ent01_id = fcl.ent01_operadorid\r\nWHERE (fm.fin09_origemid = @Id OR fm.fin25_id = @Id) ";

			if (!string.IsNullOrEmpty(docfinid))
			{
				// DEP widens the filter to both DEP and PRE documents.
				if (docfinid == "DEP")
				{
					sql += "AND fm.aux10_id IN ('DEP', 'PRE') ";
				}
				else
				{
					sql += "AND fm.aux10_id = @DocFinId ";
				}
			}

			sql += "FOR JSON PATH, WITHOUT_ARRAY_WRAPPER;";

			// FOR JSON output can come back in several string rows, so they are joined before
			// deserialising.
			var result = Query<string>(sql, new { Id = id ?? string.Empty, DocFinId = docfinid });

			if (result != null)
			{

				var movimentoInfo = Json.Deserializejson<MovimentoCCInfo>(string.Join("", result));

				if (movimentoInfo != null)
				{
					movimentoInfo.EmpresaInfo = GetEmpresaInfo(movimentoInfo.EmpresaId.ToString(), true);
					return movimentoInfo;
				}
			}

			return null;
		}

		/// <summary>
		/// Returns every movement matching id as a list with company info; with trocoPre it instead
		/// lists pending CCR tickets whose origin is "PRE" plus id, for example "PRE15" for id
		/// "15".
		/// </summary>
		public IEnumerable<MovimentoCCInfo> GetMovimentosCCInfo(string id, string docfinid = null, bool trocoPre = false)
		{
			var sql = $"SELECT fm.fin09_id Id \r\n\t, fcl.ent01_operadorid AtendenteId\r\n\t, ee.ent01_nome AtendenteNome\r\n\t, eeC.ent01_codigo ClienteCodigo\r\n\t, eeC.ent01_nome ClienteNome\r\n\t, fc.fin07_codigo ContaCodigo\r\n\t, fc.fin07_descricao ContaDescricao\r\n\t, fc.fin07_saldoatual ContaSaldoAtual\r\n\t, fc.fin07_limite ContaLimite\r\n\t, fm.fin09_data Data\r\n\t, fm.ent01_empresaid EmpresaId \r\n\t, fc.ent01_id EntidadeId \r\n\t, fm.fin09_historico Historico \r\n\t, JSON_QUERY(({FinanceiroNegociacao.GetSqlQuery("fin25", false)} WHERE rf.fin25_id = fm.fin25_id FOR JSON PATH)) Negociacao\r\n\t, fm.fin09_ticket Ticket \r\n\t, fm.fin09_valor Valor \r\nFROM fin09_movimentacoescc fm \r\nINNER JOIN fin07_contascorrentes fc ON fc.fin07_id = fm.fin07_id\r\nLEFT JOIN ent01_entidades eeC ON eeC.ent01_id = fc.ent01_id\r\nINNER JOIN aux10_documentosfinanceiros ad ON ad.aux10_id = fm.aux10_id\r\nLEFT JOIN [fin25_caixas-lancamentos] fcl ON fcl.fin25_id = fm.fin25_id\r\nLEFT JOIN ent01_entidades ee ON ee.ent01_id = fcl.ent01_operadorid\r\nWHERE " +
					(trocoPre ? "fm.fin09_origemid = @TrocoId " : " (fm.fin09_origemid = @Id OR fm.fin25_id = @Id) ");

			if (trocoPre)
			{
				sql += " AND fm.fin09_situacao = 'PDE' AND fm.aux10_id = 'CCR' ";
			}

			if (!string.IsNullOrEmpty(docfinid))
			{
				sql += "AND fm.aux10_id = @DocFinId ";
			}

			sql += "FOR JSON PATH;";

			var result = Query<string>(sql, new { Id = id ?? string.Empty, TrocoId = $"PRE{id}", DocFinId = docfinid });

			if (result != null)
			{

				var movimentos = Json.Deserializejson<IEnumerable<MovimentoCCInfo>>(string.Join("", result));
				foreach (var movimento in movimentos)
				{
					movimento.EmpresaInfo = GetEmpresaInfo(movimento.EmpresaId.ToString(), true);
				}
				return movimentos;
			}

			return null;
		}

		public object GetDetalhamentoSaldo(int contaId, string tipo = "", string codigo = "", int topFilter = 10)
		{
			// A topFilter of 0 means the default of 10 rows.
			if (topFilter == 0)
			{
				topFilter = 10;
			}

			// Movements are summed per date, type, document and history, and reversed rows (with
			// an estorno user) are left out.
			var sqlMovimentoCC =
				"SELECT " +
					$"TOP({topFilter}) " +
					"fm.fin07_id ContaId " +
					",FORMAT(fm.fin09_data, 'dd/MM/yyyy') Data" +
					",fm.aux10_id DocumentoId " +
					",ad.aux10_descricao DocumentoNome " +
					",fm.fin09_historico Historico " +
					",SUM (fm.fin09_valor) Valor " +
					",fm.fin09_tipo Tipo" +
				" FROM " +
					" fin09_movimentacoescc fm " +
				"INNER JOIN aux10_documentosfinanceiros ad ON ad.aux10_id = fm.aux10_id " +
				"INNER JOIN fin07_contascorrentes fc ON fc.fin07_id = fm.fin07_id " +
				$"WHERE fm.fin07_id = {contaId} " +
				"AND fm.seg02_usuarioestornoid IS NULL " +
				"GROUP BY " +
					"fm.fin07_id" +
					",fm.fin09_data" +
					",fm.fin09_tipo" +
					",fm.aux10_id" +
					",fm.fin09_historico" +
					",ad.aux10_descricao " +
				"ORDER BY " +
					"ad.aux10_descricao ";

			return Query(sqlMovimentoCC).ToList();
		}

		/// <summary>
		/// Lists the non-reversed movements of one document in date order; the Fatura column is
		/// added only for document CC.
		/// </summary>
		public object GetDetalhamentoSaldoPorDocumento(int contaId, string documentoId, string tipo)
		{
			var query =
				"SELECT " +
					"fm.fin09_id Id " +
					",FORMAT (fm.fin09_data, 'dd/MM/yyyy') DataLancamento " +
					",FORMAT (fm.fin09_datacompensacao, 'dd/MM/yyyy') DataCompensacao " +
					$" {(documentoId == "CC" ? ",fm.fin09_fatura Fatura" : "")} " +
					",fm.fin09_historico Historico " +
					",fm.fin09_origemid Origem " +
					",fm.fin09_valor Valor " +
				"FROM dbo.fin09_movimentacoescc fm " +
				"INNER JOIN fin07_contascorrentes fc ON fc.fin07_id = fm.fin07_id " +
				$"WHERE fm.fin07_id = {contaId} " +
					"AND fm.aux10_id = @DocumentoId ";

			query += "AND fm.seg02_usuarioestornoid IS NULL " +
					 "ORDER BY fm.fin09_data;";

			return Query(query, new { DocumentoId = documentoId ?? string.Empty }).ToList();
		}

		/// <summary>
		/// Same filters as GetAnosComMovimentacaoById, returning month numbers with pt-br month
		/// names; a year of 0 or null means every year.
		/// </summary>
		public object GetMesesComMovimentacaoById(Guid empresaId, int id, int? ano = default)
		{
			var query = $"SELECT DISTINCT MONTH(mov.fin09_data) AS Id, dbo.FN_CapitalizeFirstLetter(FORMAT(mov.fin09_data, 'MMMM', 'pt-br')) AS Descricao " +
						   $"FROM dbo.fin09_movimentacoescc mov " +
						   $"WHERE mov.fin07_id = {id}" +
						   $"AND mov.fin09_situacao <> 'ETO' AND mov.fin09_removidocaixa = 0 AND mov.sis06_id NOT LIKE '%ETO' ";

			var idEmpresa = QueryFirstOrDefault<int?>($"SELECT fin07_id FROM rel37_ent01xfin07 WHERE fin07_id = {id} ");
			if (idEmpresa.HasValue)
			{
				query += $"AND mov.ent01_empresaid = '{empresaId}' ";
			}

			if (ano.HasValue && ano.Value != 0)
			{
				query += $" AND YEAR(mov.fin09_data) = {ano} ";
			}

			query += "ORDER BY Id DESC";

			return Query(query);
		}

		/// <summary>
		/// Returns one movement as an anonymous object, adding the other account for TFA and the
		/// entity for REC; throws when the movement or the REC document info is missing.
		/// </summary>
		public object GetMovimentacaoById(int id)
		{
			var movQry = ModelContext.MovimentacoesCCs.FirstOrDefault(x => x.Id == id) ??
				throw new Exception("Movimentação não localizada!");

			ContaCorrente contaDestino = null;
			Entidade entidadeOrigem = null;

			if (movQry.DocumentoFinanceiroId == "TFA")
			{
				// The TFA counterpart is a row whose OrigemId is this Id (this is the source) or,
				// failing that, the row whose Id is this OrigemId (this is the mirror); OrigemId
				// must be numeric or null.
				var origemInt = Convert.ToInt32(movQry.OrigemId ?? "0");
				var movimentoOrigem = ModelContext.MovimentacoesCCs.FirstOrDefault(x => x.OrigemId == movQry.Id.ToString())
					?? ModelContext.MovimentacoesCCs.FirstOrDefault(x => x.Id == origemInt) ??
						throw new Exception("Movimentação de transferência não localizada!");

				contaDestino = movimentoOrigem.ContaCorrente;
			}
			else if (movQry.DocumentoFinanceiroId == "REC")
			{
				var financeiroDocInfo = ModelContext.FinanceiroDocumentosInfo.FirstOrDefault(x => x.Id == movQry.DocumentoFinanceiroInfoId) ??
					throw new Exception("Informações do documento não localizado!");

				entidadeOrigem = financeiroDocInfo.Entidade;
			}

			// EmpresaDestinoId repeats EmpresaId, since the movement row itself does not hold the
			// destination company here.
			return new
			{
				movQry.Id,
				movQry.CaixaId,
				movQry.ContaCorrenteId,
				movQry.ContaCodigo,
				ContaDestinoId = contaDestino != null ? contaDestino.Id.ToString() : null,
				ContaDestinoCodigo = contaDestino?.Codigo,
				ContaDestinoDescricao = contaDestino != null ? contaDestino?.Descricao + " - [BANCO: " + contaDestino.BancoId + " / AG: " + contaDestino.Agencia + " / C.C.: " + contaDestino.NumeroConta + "]" : null,
				movQry.Data,
				movQry.DataCompensacao,
				movQry.DataConciliacao,
				movQry.DocumentoConciliacaoId,
				movQry.DocumentoFinanceiroId,
				movQry.DocumentoFinanceiroInfoId,
				movQry.EmpresaId,
				EmpresaDestinoId = movQry.EmpresaId,
				EntidadeId = entidadeOrigem != null ? entidadeOrigem.Id.ToString() : null,
				EntidadeCodigo = entidadeOrigem?.Codigo,
				EntidadeNome = entidadeOrigem?.Nome,
				movQry.Historico,
				movQry.NumeroDocumento,
				movQry.Origem,
				movQry.OrigemId,
				movQry.Saldo,
				movQry.Tipo,
				ContaDestinoTipo = contaDestino?.Tipo,
				movQry.UsuarioConciliacaoId,
				movQry.Valor
			};
		}

		/// <summary>
		/// Returns an account's statement lines for a date range or a year and month, newest first;
		/// Id 0 returns null and a missing account throws.
		/// </summary>
		public List<MovimentacaoCCList> GetMovimentacaoContaCorrenteById(MovimentacaoContaCorrente dados)
		{
			if (dados.Id == 0)
			{
				return null;
			}

			var cc = ModelContext.ContasCorrentes.FirstOrDefault(c => c.Id == dados.Id) ??
				throw new Exception("Contas corrente não localizada");

			// S values are negated and reversed rows are shown as type S; CartaoId and the sale
			// DfeId come from parts of the origin id, and the DfeId join exists only for CLI
			// accounts.
			var query = "SELECT 0 Selecionado, fmc.fin09_id AS Id" +
						", IIF(fmc.aux10_id = 'CT', dbo.FN_GetOrigemPart(fmc.fin09_origemid, 2), NULL) AS CartaoId " +
						", fmc.fin07_id AS ContaCorrenteId " +
						", fmc.fin09_data AS Data" +
						", fmc.fin09_datacompensacao AS DataCompensacao" +
						", fmc.fin09_dataconciliacao AS DataConciliacao" +
						", ax.aux10_detalharmovimento AS DetalhaMovimento " +
						", fmc.aux10_id DocumentoFinanceiroId " +
						", UPPER(ax.aux10_descricao) AS DocumentoFinanceiroNome " +
						", UPPER (fmc.fin09_historico) AS Historico " +
						", fmc.sis06_id AS Origem" +
						", fmc.fin09_origemid AS OrigemId " +
						", fmc.fin09_situacao AS Situacao " +
						", IIF(fmc.seg02_usuarioestornoid IS NULL, fmc.fin09_tipo, 'S') AS Tipo " +
						", (fmc.fin09_valor * IIF(fmc.fin09_tipo = 'S', -1, 1)) AS Valor " +
						", fmc.seg02_usuarioestornoid UsuarioEstornoId " +
						", CASE WHEN fmc.aux10_id = 'CC' THEN fmc.fin09_fatura WHEN fmc.aux10_id = 'FAT' THEN fmc.fin09_origemid ELSE '' END Fatura" +
						", IIF(fmc.aux10_id = 'PIX', fd.fin10_nsu, '') NSU" +
						$"{(cc.Tipo == "CLI" ? ",di.dfe01_id DfeId " : "")} " +
						", fmc.fin09_ticket Ticket " +
						", fmc.fin09_valoresdivisao ValoresDivisao " +
					  "FROM dbo.fin09_movimentacoescc fmc " +
					  "INNER JOIN dbo.aux10_documentosfinanceiros ax ON ax.aux10_id = fmc.aux10_id " +
					  "LEFT JOIN fin10_documentofinanceiroinfo fd ON fd.fin10_id = fmc.fin10_id " +
					  $"{(cc.Tipo == "CLI" ? "LEFT JOIN dbo.dvs01_informacoes di ON di.dvs01_id = CAST(dbo.FN_GetOrigemPart(fmc.fin09_origemid, 1) AS BIGINT) " : "")} " +
					 $"WHERE fmc.fin07_id = {dados.Id} " +
						"AND fmc.fin09_situacao NOT IN ('ETO', 'PDE') AND fmc.fin09_removidocaixa = 0 AND fmc.sis06_id NOT LIKE '%ETO' ";

			// An account with sharing rows only shows movements of the requesting company.
			var idEmpresa = QueryFirstOrDefault<int?>($"SELECT fin07_id FROM rel37_ent01xfin07 WHERE fin07_id = {dados.Id} ");
			if (idEmpresa.HasValue)
			{
				query += $" AND fmc.ent01_empresaid = '{dados.EmpresaId}' ";
			}

			// A full date range takes priority; otherwise both year and month are required, and
			// neither case throws.
			if (dados.DataInicial.HasValue && dados.DataFinal.HasValue)
			{
				query += $" AND CAST(fmc.fin09_data AS DATE) BETWEEN '{dados.DataInicial.Value:yyyy/MM/dd}' AND '{dados.DataFinal.Value:yyyy/MM/dd}' ";
			}
			else if (!string.IsNullOrEmpty(dados.Ano) && !string.IsNullOrEmpty(dados.Mes))
			{
				query += " AND YEAR(fmc.fin09_data) = @Ano " +
						 " AND MONTH(fmc.fin09_data) = @Mes ";
			}
			else
			{
				throw new Exception("Informado parâmetro de pesquisa inválido!");
			}

			query += "ORDER BY fmc.fin09_data ";

			// The final order is applied in memory, by date and then Id, both descending.
			return Query<MovimentacaoCCList>(query, new { Ano = dados.Ano, Mes = dados.Mes }).ToList()
					.OrderByDescending(x => x.Data)
					.ThenByDescending(x => x.Id)
					.ToList();
		}

		/// <summary>
		/// Reads an account's movements for a day-bounded period with signed values; tipoMovimento
		/// "T" keeps all, "C" keeps E and any other value keeps S.
		/// </summary>
		public List<MovimentacaoCC> GetMovimentacaoContaCorrentePeriodoById(int id, string dataInicial, string dataFinal, string tipoMovimento = "T")
		{
			dataInicial = Convert.ToDateTime(dataInicial).SwitchToFirstTimeOfDay().ToString("yyyy/MM/dd HH:mm:ss");
			dataFinal = Convert.ToDateTime(dataFinal).SwitchToLastTimeOfDay().ToString("yyyy/MM/dd HH:mm:ss");

			var query =
				"SELECT " +
				"fmc.fin09_id AS Id" +
				",fmc.fin07_id AS ContaCorrenteId" +
				",fmc.fin09_data AS Data " +
				",fmc.fin09_datacompensacao AS DataCompensacao " +
				",fmc.fin09_dataconciliacao AS DataConciliacao " +
				",fmc.fin09_documentoconciliacaoid AS DocumentoConciliacaoId " +
				",fmc.fin09_historico AS Historico " +
				",fmc.sis06_id AS Origem " +
				",fmc.fin09_origemid AS OrigemId " +
				",fmc.fin09_tipo AS Tipo " +
				",fmc.seg02_usuarioconciliacaoid AS UsuarioConciliacaoId " +
				",CASE WHEN fmc.fin09_tipo = 'E' THEN SUM(fmc.fin09_valor) ELSE 0 END AS ValorCredito" +
				",CASE WHEN fmc.fin09_tipo = 'S' THEN SUM(fmc.fin09_valor) ELSE 0 END AS ValorDebito" +
				",CASE WHEN fmc.fin09_tipo = 'E' THEN fmc.fin09_valor ELSE fmc.fin09_valor *-1 END AS Valor " +
				"FROM " +
				"fin09_movimentacoescc fmc " +
				"WHERE " +
				$"fmc.fin07_id = '{id}' AND " +
				$"CAST(fmc.fin09_data AS DATE) BETWEEN '{dataInicial:yyyy/MM/dd}' AND '{dataFinal:yyyy/MM/dd}' ";

			if (!tipoMovimento.Equals("T"))
			{
				query += $" AND fmc.fin09_tipo = {(tipoMovimento.Equals("C") ? "'E'" : "'S'")} ";
			}

			query += "GROUP BY " +
					 "fmc.fin09_id" +
					 ",fmc.fin07_id" +
					 ",fmc.fin09_data" +
					 ",fmc.fin09_datacompensacao" +
					 ",fmc.fin09_dataconciliacao" +
					 ",fmc.fin09_historico" +
					 ",fmc.fin09_documentoconciliacaoid" +
					 ",fmc.seg02_usuarioconciliacaoid" +
					 ",fmc.sis06_id" +
					 ",fmc.fin09_origemid" +
					 ",fmc.fin09_valor" +
					 ",fmc.fin09_tipo " +
					 "ORDER BY fmc.fin09_data; ";

			return Query<MovimentacaoCC>(query).ToList();
		}

		/// <summary>
		/// Builds invoicing candidates per client account: open ABO movements with no compensation
		/// date, not removed from the cashier, on CLI accounts of the company.
		/// </summary>
		public IEnumerable<TrsFinanceiroInfo> GetMovimentacaoFatura(string empresaid, int? contacorrenteid)
		{
			// Each account gets one FAT payment whose OrigemId lists only movements already due
			// and whose Valor sums them: 101 due (50) and 102 not due (30) give OrigemId "101",
			// Valor 50 and ValorTotal 80.
			var sql = "WITH Movimentos AS " +
							"(SELECT ee.ent01_codigo ClienteCodigo" +
								", fc.fin07_codigo ContaCorrenteCodigo" +
								", fc.fin07_descricao ContaCorrenteDescricao" +
								", fm.fin07_id ContaCorrenteId" +
								", fdfi.fin10_datavencimento DataVencimento" +
								", fm.ent01_empresaid EmpresaId" +
								", fc.ent01_id EntidadeId" +
								", fm.fin09_id Origem" +
								", fm.fin09_valor Valor " +
							"FROM fin09_movimentacoescc fm " +
							"INNER JOIN fin07_contascorrentes fc ON fc.fin07_id = fm.fin07_id " +
							"INNER JOIN fin10_documentofinanceiroinfo fdfi ON fdfi.fin10_id = fm.fin10_id " +
							"INNER JOIN ent01_entidades ee ON ee.ent01_id = fc.ent01_id " +
							"WHERE fm.ent01_empresaid = @EmpresaId " +
								$"{(contacorrenteid.HasValue ? $"AND fm.fin07_id = {contacorrenteid} " : "")}" +
								$"AND fc.fin07_tipo = 'CLI' " +
								"AND fm.fin09_datacompensacao IS NULL " +
								"AND fm.fin09_situacao = 'ABO'" +
								"AND fm.fin09_removidocaixa = 0)" +
					  "SELECT m.ClienteCodigo" +
						", m.ContaCorrenteCodigo" +
						", m.ContaCorrenteDescricao" +
						", m.ContaCorrenteId" +
						", GETDATE () DataHoraMovimento" +
						", GETDATE () DataVencimento" +
						", m.EmpresaId" +
						", m.EntidadeId" +
						", 'BAIXA DE DOCUMENTOS POR FATURAMENTO' Historico" +
						", (SELECT ROW_NUMBER () OVER (ORDER BY mp.ContaCorrenteId ASC) Id" +
								", 'FAT' DocumentoFinanceiroId" +
							",JSON_QUERY ((SELECT md.ContaCorrenteCodigo" +
										", md.ContaCorrenteDescricao" +
										", md.ContaCorrenteId" +
										", GETDATE () DataVencimento" +
										", 'FAT' DocumentoFinanceiroId" +
										", md.EntidadeId" +
										", 'BAIXA DE DOCUMENTOS POR FATURAMENTO' Historico " +
									"FROM Movimentos md " +
									"WHERE md.ContaCorrenteId = m.ContaCorrenteId " +
									"GROUP BY md.ContaCorrenteCodigo" +
											", md.ContaCorrenteDescricao" +
											", md.ContaCorrenteId" +
											", md.EntidadeId " +
									"FOR JSON PATH, WITHOUT_ARRAY_WRAPPER)) DocumentoFinanceiroInfo" +
								",ISNULL (STRING_AGG (IIF(mp.DataVencimento <= GETDATE (), CAST(mp.Origem AS VARCHAR(MAX)), NULL), ','), '') OrigemId" +
								", CONCAT (FORMAT (GETDATE (), 'yyyyMMddTHHmmss'), mp.ContaCorrenteId) Numero" +
								", 'REC-FAT' Origem" +
								", SUM (IIF(mp.DataVencimento <= GETDATE(), mp.Valor, 0)) Valor " +
						  "FROM Movimentos mp " +
						  "WHERE mp.ContaCorrenteId = m.ContaCorrenteId " +
						  "GROUP BY mp.ContaCorrenteId FOR JSON PATH) Pagamentos" +
						", '' Origem" +
						", 0 Selecionado" +
						$", '{UserId}' UsuarioId" +
						", 0 Valor " +
						", SUM (m.Valor) ValorTotal " +
					  "FROM Movimentos m " +
					  "GROUP BY m.ClienteCodigo" +
							", m.ContaCorrenteCodigo" +
							", m.ContaCorrenteDescricao" +
							", m.ContaCorrenteId" +
							", m.EmpresaId" +
							", m.EntidadeId " +
					  "FOR JSON PATH;";

			var result = Query<string>(sql, new { EmpresaId = empresaid ?? string.Empty });

			if (result != null)
			{
				return Json.Deserializejson<IEnumerable<TrsFinanceiroInfo>>(string.Join("", result));
			}

			return null;
		}

		/// <summary>
		/// Lists the open ABO movements of one client account with their due dates; VendaId is the
		/// sale's dtkid up to the first colon, or its numeric id when dtkid is empty.
		/// </summary>
		public IEnumerable<TrsFinanceiroInfo> GetMovimentacaoFaturaDetalhe(string empresaid, int contacorrenteid)
		{
			var sql = "SELECT fm.fin09_id Id" +
						", fm.fin09_data DataHoraMovimento" +
						", fdfi.fin10_datavencimento DataVencimento" +
						", fm.fin09_historico Historico" +
						", fm.fin09_origemid Origem" +
						", fm.sis06_id TransacaoId" +
						", 0 Selecionado" +
						", fm.fin09_valor Valor" +
						", IIF(di.dvs01_dtkid IS NULL, CAST (di.dvs01_id AS VARCHAR(100)), SUBSTRING (di.dvs01_dtkid, 0, CHARINDEX (':', di.dvs01_dtkid))) VendaId " +
					"FROM fin09_movimentacoescc fm " +
					"INNER JOIN fin10_documentofinanceiroinfo fdfi ON fdfi.fin10_id = fm.fin10_id " +
					"LEFT JOIN dbo.dvs01_informacoes di ON di.dvs01_id = CAST(dbo.FN_GetOrigemPart(fm.fin09_origemid, 1) AS BIGINT) " +
					"WHERE fm.ent01_empresaid = @EmpresaId " +
						$"AND fm.fin07_id = {contacorrenteid} " +
						"AND fm.fin09_datacompensacao IS NULL " +
						"AND fm.fin09_situacao = 'ABO'" +
						"AND fm.fin09_removidocaixa = 0";

			return Query<TrsFinanceiroInfo>(sql, new { EmpresaId = empresaid ?? string.Empty });
		}

		/// <summary>
		/// Interval "A" covers the whole month of ano and mes, using DaysInMonth so a leap-year
		/// February ends on day 29; any other interval uses the given dates, which then must not be
		/// null.
		/// </summary>
		public object GetMovimentacoesGraficoPorConta(int contaId, string tipoIntervalo, int ano, int mes, DateTime? dataInicial, DateTime? DataFinal)
		{
			if (tipoIntervalo.Equals("A"))
			{
				var dataMesInicial = new DateTime(ano, mes, 1);
				var dataInicio = dataMesInicial.SwitchToFirstTimeOfDay();

				var dataMesFinal = new DateTime(ano, mes, DateTime.DaysInMonth(ano, mes));
				var dataFinal = dataMesFinal.SwitchToLastTimeOfDay();

				return MovimentacoesPeriodoGraficoPorConta(contaId, dataInicio, dataFinal);
			}

			return MovimentacoesPeriodoGraficoPorConta(contaId, dataInicial.Value, DataFinal.Value);
		}

		/// <summary>
		/// Returns the next account code formatted as three digits for BCO and five for other
		/// types: 7 becomes "007" or "00007", and a query result of 0 becomes 1.
		/// </summary>
		public string GetNextCode(string tipo, string entidadeid = null)
		{
			var where = "";
			if (!string.IsNullOrEmpty(entidadeid))
			{
				if (tipo == "BCO")
					where = $" AND cc.ent01_id = '{entidadeid}' ";
				else if (tipo == "CTL")
					where = $" AND re.ent01_parentid = '{entidadeid}' ";
			}

			var query = ModelContext.GetSelect("NextCode_ContaCorrente");
			// The stored query text receives the type and an extra WHERE by text replacement: BCO
			// is scoped by the entity itself and CTL by the parent in rel01.
			query = query.Replace("@Tipo", $"'{tipo}'").Replace("@CustomWHERE", where);

			var code = QueryFirstOrDefault<long>(query);
			if (code == 0) code++;

			return code.ToString(tipo == "BCO" ? "000" : "00000");
		}

		/// <summary>
		/// Returns the parameter object of the account, or null when the account is not found.
		/// </summary>
		public ContaCorrenteParametro GetParametrosConta(int contaCorrenteId)
		{
			var conta = ModelContext.ContasCorrentes.FirstOrDefault(a => a.Id == contaCorrenteId);

			return conta?.Parametros;
		}

		/// <summary>
		/// Lists pending reconciliation items; type C becomes a credit and type D a debit with a
		/// negated value.
		/// </summary>
		public List<ExtratoBancarioItem> GetPendenciasConciliacao(int contaCorrenteId)
		{
			var query =
				"SELECT " +
					"ped.fin17_id As Id " +
					",ped.fin07_contacorrenteid As ContaCorrenteId " +
					",ped.fin17_data AS DataHora " +
					",ped.fin17_descricao AS Descricao " +
					",ped.fin17_documento AS Documento " +
					",ped.fin17_tipo AS Tipo " +
					",ped.fin17_documentoconciliacaoid AS DocumentoConciliacaoId " +
					",IIF(ped.fin17_tipo = 'C', 1, 0) AS Credito" +
					",IIF(ped.fin17_tipo = 'D', 1, 0) AS Debito" +
					",(ped.fin17_valor * IIF(ped.fin17_tipo = 'D', -1, 1)) AS Valor " +
				"FROM dbo.[fin17_pendenciasconciliacao-contacorrente] ped " +
				$"WHERE ped.fin07_contacorrenteid = {contaCorrenteId} ";

			return Query<ExtratoBancarioItem>(query).ToList();
		}

		/// <summary>
		/// Same interval rule as GetMovimentacoesGraficoPorConta, for the projection chart.
		/// </summary>
		public object GetProjecaoPeriodoGraficoPorConta(int contaId, string tipoIntervalo, int ano, int mes, DateTime? dataInicial, DateTime? DataFinal)
		{
			if (tipoIntervalo.Equals("A"))
			{
				var dataMesInicial = new DateTime(ano, mes, 1);
				var dataInicio = dataMesInicial.SwitchToFirstTimeOfDay();

				var dataMesFinal = new DateTime(ano, mes, DateTime.DaysInMonth(ano, mes));
				var dataFinal = dataMesFinal.SwitchToLastTimeOfDay();

				return ProjecaoPeriodoGraficoPorConta(contaId, dataInicio, dataFinal);
			}

			return ProjecaoPeriodoGraficoPorConta(contaId, dataInicial.Value, DataFinal.Value);
		}

		/// <summary>
		/// Returns the current balance, 0 when it is null or the account does not exist.
		/// </summary>
		public decimal GetSaldoContaId(int contaId)
		{
			var query = "SELECT ISNULL(cc.fin07_saldoatual, 0) " +
						"FROM fin07_contascorrentes cc " +
						$"WHERE cc.fin07_id = {contaId} ";

			return QueryFirstOrDefault<decimal>(query);
		}

		/// <summary>
		/// Same interval rule as GetMovimentacoesGraficoPorConta, for the balances chart.
		/// </summary>
		public object GetSaldosGraficoPorConta(int contaId, string tipoIntervalo, int ano, int mes, DateTime? dataInicial, DateTime? DataFinal)
		{
			if (tipoIntervalo.Equals("A"))
			{
				var dataMesInicial = new DateTime(ano, mes, 1);
				var dataInicio = dataMesInicial.SwitchToFirstTimeOfDay();

				var dataMesFinal = new DateTime(ano, mes, DateTime.DaysInMonth(ano, mes));
				var dataFinal = dataMesFinal.SwitchToLastTimeOfDay();

				return SaldosPeriodoGraficoPorConta(contaId, dataInicio, dataFinal);
			}

			return SaldosPeriodoGraficoPorConta(contaId, dataInicial.Value, DataFinal.Value);
		}

		/// <summary>
		/// OData account list for one type and company; restricted accounts get their balances from
		/// the sharing functions and blocked accounts or deactivated entities are left out.
		/// </summary>
		public ODataSource<ContaCorrenteList> GetSearchList(ODataQueryOptions<ContaCorrenteList> options, string empresaid, string tipo, string situacao, int ignorarContaId = 0, string tipooperacao = "", bool somenteCtlEmpresa = false)
		{
			// Quotes are doubled before the values are placed in the SQL text, and situacao must
			// be an integer.
			empresaid = SqlLiteral(empresaid);
			var tipoSql = SqlLiteral(tipo);
			var ativo = ParseSituacao(situacao);

			var sql = "SELECT vlcc.Ativo" +
							",vlcc.CidadeUF" +
							",vlcc.Codigo" +
							",vlcc.Descricao" +
							",vlcc.EntidadeId" +
							",vlcc.Id" +
							",vlcc.Limite" +
							$",CASE WHEN (vlcc.RestritoAOrigemIds IS NOT NULL) THEN dbo.FN_GetLimiteCompartilhamentoCCs(Id, '{empresaid}', '{tipoSql}') ELSE vlcc.SaldoAtual END SaldoAtual " +
							$", CASE WHEN (vlcc.RestritoAOrigemIds IS NOT NULL) THEN dbo.FN_GetLimiteCompartilhamentoCCs(Id, '{empresaid}', '{tipoSql}') + Limite ELSE SaldoDisponivel END SaldoDisponivel " +
							$",ISNULL(CASE WHEN (vlcc.RestritoAOrigemIds IS NOT NULL) THEN dbo.FN_GetSaldoCompartilhamentoCCs (Id, '{empresaid}', CAST(r37.rel37_datacompartilhamento AS DATE)) ELSE vlcc.SaldoLiquido END, vlcc.SaldoAtual) SaldoLiquido " +
							",vlcc.Tipo " +
							",ISNULL (re36.rel36_ativo, 1) ExcecaoAtivada " +
							",vlcc.RestritoAOrigem " +
							",vlcc.RestritoAOrigemIds " +
					  "FROM View_List_ContasCorrentes vlcc " +
					  $"LEFT JOIN rel36_ent01xexcecoesrelacionamentos re36 ON re36.ent01_id = vlcc.EntidadeId AND re36.ent01_empresaid = '{empresaid}' " +
					  $"LEFT JOIN dbo.rel37_ent01xfin07 r37 ON r37.fin07_id = vlcc.Id AND r37.ent01_empresaid = '{empresaid}' " +
					  $"WHERE vlcc.Ativo = {ativo} " +
						"AND (vlcc.Bloqueado = 0 OR vlcc.Bloqueado IS NULL) " +
						"AND (vlcc.EntidadeDesativado = 0 OR vlcc.EntidadeDesativado IS NULL) ";

			// BCO, CTL, FUN, PRE and CLI each add their own scope; CTL includes FUN accounts under
			// the company unless somenteCtlEmpresa is set.
			switch (tipo)
			{
				case "BCO":
					sql += $"AND vlcc.EntidadeId = '{empresaid}' ";
					break;
				case "CTL":
					sql += $"AND ((vlcc.TipoEntidadeId = 'EMP' AND vlcc.EntidadeId = '{empresaid}') " +
						  $"{(!somenteCtlEmpresa ? $" OR (vlcc.TipoEntidadeId = 'FUN' AND vlcc.ParentId = '{empresaid}')" : "")}) ";
					break;
				case "FUN":
					sql += $"AND vlcc.ParentId = '{empresaid}' ";
					break;
				case "PRE":
					sql += $"AND (vlcc.RestritoAOrigemIds IS NULL OR vlcc.RestritoAOrigemIds LIKE ('%{empresaid}%')) ";
					break;
				case "CLI":
					sql += "AND (re36.rel36_ativo = 1 OR re36.rel36_ativo IS NULL) " +
						  "AND (vlcc.EntidadeDesativado = 0 OR vlcc.EntidadeDesativado IS NULL) ";
					break;
			}

			if (ignorarContaId != 0)
			{
				sql += $" AND vlcc.Id != {ignorarContaId} ";
			}

			// Operation PRE lists CLI accounts with positive balance or PRE accounts; VCL requires
			// vale-cliente permission and an entity; any other operation filters by the type
			// itself.
			switch (tipooperacao)
			{
				case "PRE":
					switch (tipo)
					{
						case "CLI":
							sql += "AND (vlcc.TipoId = 'CLI' AND vlcc.SaldoAtual > 0) ";
							break;
						case "PRE":
							sql += "AND (vlcc.TipoId = 'PRE') ";
							break;
					}
					break;
				case "VCL":
					sql += $"AND vlcc.TipoId = '{tipoSql}' AND vlcc.PermiteValeCliente = 1 AND vlcc.EntidadeId IS NOT NULL ";
					break;
				default:
					sql += $" AND vlcc.TipoId = '{tipoSql}' ";
					break;
			}

			sql += " ORDER BY vlcc.Descricao ";

			return ToODataSource(sql, options);
		}

		/// <summary>
		/// Looks up a CCR ticket by code and returns its row value as SaldoAtual; throws when the
		/// ticket is not found or its situation is neither PDE nor ABO.
		/// </summary>
		public CreditoPreInfo GetTicketDadosPrePago(string codigoTicket)
		{
			var query =
				"SELECT " +
				   " fm.fin07_id Id " +
				  ", fm.fin09_ticket Codigo" +
				  ", fm.fin07_id ContaCorrenteId" +
				  ", CONCAT(fc.fin07_codigo, ' - ', fc.fin07_descricao) Descricao " +
				  ", fm.ent01_empresaid EntidadeId " +
				  ", fm.fin09_situacao Situacao " +
				  ", fm.fin09_valor SaldoAtual" +
				  ", 'PRE' Tipo " +
				"FROM dbo.fin09_movimentacoescc fm " +
				"INNER JOIN dbo.fin07_contascorrentes fc ON fc.fin07_id = fm.fin07_id " +
				"WHERE fm.fin09_ticket = @CodigoTicket AND fm.aux10_id = 'CCR' ";

			var ccPre = QueryFirstOrDefault<CreditoPreInfo>(query, new { CodigoTicket = codigoTicket ?? string.Empty }) ?? throw new Exception("Crédito pré-pago não localizado!");
			if (ccPre.Situacao != "PDE" && ccPre.Situacao != "ABO")
			{
				throw new Exception("Crédito não está mais disponível para uso!");
			}

			return ccPre;
		}

		/// <summary>
		/// Sums CC movements into receivable (open, not yet due), received (compensated) and
		/// overdue (open, past due), each 0 when nothing matches.
		/// </summary>
		public FaturamentoTotais GetTotaisFaturamento()
		{
			return new FaturamentoTotais
			{
				AReceber = QueryFirstOrDefault<decimal>(
					@"SELECT ISNULL(SUM (fmc.fin09_valor), 0) FROM fin09_movimentacoescc fmc 
					INNER JOIN fin10_documentofinanceiroinfo fdfi ON fdfi.fin10_id = fmc.fin10_id
					WHERE fmc.fin09_datacompensacao IS NULL AND fmc.aux10_id = 'CC' AND fdfi.fin10_datavencimento >= GETDATE ();"),

				Recebido = QueryFirstOrDefault<decimal>(
					@"SELECT ISNULL(SUM (fmc.fin09_valor), 0) FROM fin09_movimentacoescc fmc 
					INNER JOIN fin10_documentofinanceiroinfo fdfi ON fdfi.fin10_id = fmc.fin10_id
					WHERE fmc.fin09_datacompensacao IS NOT NULL AND fmc.aux10_id = 'CC'"),
				
				Vencido = QueryFirstOrDefault<decimal>(
					@"SELECT ISNULL(SUM (fmc.fin09_valor), 0) FROM fin09_movimentacoescc fmc 
					INNER JOIN fin10_documentofinanceiroinfo fdfi ON fdfi.fin10_id = fmc.fin10_id
					WHERE fmc.fin09_datacompensacao IS NULL AND fmc.aux10_id = 'CC' AND fdfi.fin10_datavencimento < GETDATE ();")
			};
		}

		/// <summary>
		/// Same interval rule as GetMovimentacoesGraficoPorConta, for the credit and debit totals
		/// chart.
		/// </summary>
		public object GetTotalCreditoDebitoGraficoPorConta(int contaId, string tipoIntervalo, int ano, int mes, DateTime? dataInicial, DateTime? DataFinal)
		{
			if (tipoIntervalo.Equals("A"))
			{
				var dataMesInicial = new DateTime(ano, mes, 1);
				var dataInicio = dataMesInicial.SwitchToFirstTimeOfDay();

				var dataMesFinal = new DateTime(ano, mes, DateTime.DaysInMonth(ano, mes));
				var dataFinal = dataMesFinal.SwitchToLastTimeOfDay();

				return TotalCreditoDebitoPeriodoGraficoPorConta(contaId, dataInicio, dataFinal);
			}

			return TotalCreditoDebitoPeriodoGraficoPorConta(contaId, dataInicial.Value, DataFinal.Value);
		}

		/// <summary>
		/// Resumo de saldos da conta passando a data filtro opcional.
		/// </summary>
		/// <param name="ccid"></param>
		/// <param name="datainicial"></param>
		/// <param name="datafinal"></param>
		/// <returns></returns>
		public ContaCorrenteSaldo GetSaldosContaCorrentePorPeriodo(int ccid, string datainicial = "", string datafinal = "")
		{
			// Unparseable dates fall back to the earliest DateTime and to the end of today.
			if (!DateTime.TryParse(datainicial, out var datainicio))
			{
				datainicio = DateTime.MinValue.SwitchToFirstTimeOfDay();
			}

			if (!DateTime.TryParse(datafinal, out var datafim))
			{
				datafim = DateTime.Now.SwitchToLastTimeOfDay();
			}

			// Aggregates the daily rows of the period as the minimum SaldoInicial, maximum
			// SaldoFinal and summed totals; returns null when the period has no rows.
			var query =
				"SELECT " +
					"fcs.fin07_id ContaCorrenteId " +
					",MIN(fcs.fin24_saldoinicial) SaldoInicial" +
					",MAX(fcs.fin24_saldofinal) SaldoFinal" +
					",SUM(fcs.fin24_totalentradas) TotalEntradas" +
					",SUM(fcs.fin24_totalsaidas) TotalSaidas " +
				"FROM [fin24_contascorrentes-saldos] fcs " +
				$"WHERE fcs.fin07_id = {ccid} " +
				$"AND fcs.fin24_data BETWEEN '{DateTimeExtensions.ToSqlDateString(datainicio)}' " +
					$"AND '{DateTimeExtensions.ToSqlDateString(datafim)}' " +
				"GROUP BY fcs.fin07_id;";

			return QueryFirstOrDefault<ContaCorrenteSaldo>(query);
		}

		/// <summary>
		/// Returns the daily balance rows of the period without aggregating them, using the same
		/// date fallbacks.
		/// </summary>
		public List<ContaCorrenteSaldo> GetListSaldosContaCorrentePorPeriodo(int ccid, string datainicial = "", string datafinal = "")
		{
			if (!DateTime.TryParse(datainicial, out var datainicio))
			{
				datainicio = DateTime.MinValue.SwitchToFirstTimeOfDay();
			}

			if (!DateTime.TryParse(datafinal, out var datafim))
			{
				datafim = DateTime.Now.SwitchToLastTimeOfDay();
			}

			var query =
				"SELECT " +
					"fcs.fin07_id ContaCorrenteId " +
					",fcs.fin24_data Data " +
					",fcs.fin24_saldoinicial SaldoInicial" +
					",fcs.fin24_saldofinal SaldoFinal" +
					",fcs.fin24_totalentradas TotalEntradas" +
					",fcs.fin24_totalsaidas TotalSaidas " +
				"FROM [fin24_contascorrentes-saldos] fcs " +
				$"WHERE fcs.fin07_id = {ccid} " +
				$"AND fcs.fin24_data BETWEEN '{DateTimeExtensions.ToSqlDateString(datainicio)}' " +
					$"AND '{DateTimeExtensions.ToSqlDateString(datafim)}' ";

			return Query<ContaCorrenteSaldo>(query).ToList();
		}

		/// <summary>
		/// OData account list driven by filtro "tipo;situacao;subtipo", for example "CTL;1;FUN";
		/// the third part is read only for CTL and must then be present.
		/// </summary>
		public ODataSource<ContaCorrenteList> ODataList(ODataQueryOptions<ContaCorrenteList> options, string empresaid, string filtro)
		{
			var filtros = filtro.Split(';');
			var tipo = filtros[0];
			var tipoFiltroEmp = tipo == "CTL" ? filtros[2] : "";
			var situacao = ParseSituacao(filtros[1]);
			var tipoSql = SqlLiteral(tipo);
			empresaid = SqlLiteral(empresaid);

			var sql = $"SELECT Ativo" +
							",Codigo" +
							",Descricao" +
							",Id" +
							",Limite" +
							$",CASE WHEN (RestritoAOrigemIds IS NOT NULL) THEN dbo.FN_GetSaldoCompartilhamentoCCs (Id, '{empresaid}', CAST(r37.rel37_datacompartilhamento AS DATE)) ELSE SaldoAtual END SaldoAtual " +
							$",CASE WHEN (RestritoAOrigemIds IS NOT NULL) THEN dbo.FN_GetSaldoCompartilhamentoCCs (Id, '{empresaid}', CAST(r37.rel37_datacompartilhamento AS DATE)) ELSE SaldoDisponivel END SaldoDisponivel " +
							",Tipo" +
							",PixConfigurado" +
							",RestritoAOrigem" +
							",RestritoAOrigemIds " +
					  "FROM View_List_ContasCorrentes " +
					  $"LEFT JOIN dbo.rel37_ent01xfin07 r37 ON r37.fin07_id = Id AND r37.ent01_empresaid = '{empresaid}' " +
					  $"WHERE TipoId = '{tipoSql}' AND Ativo = {situacao} ";


			// BCO and CTL with EMP keep the company's accounts, CTL with FUN keeps FUN accounts
			// under the company, and PRE keeps accounts open to all or listing the company.
			if (tipo == "BCO" || (tipo == "CTL" && tipoFiltroEmp == "EMP"))
			{
				sql += $"AND EntidadeId = '{empresaid}' {(tipo == "BCO" ? "" : " AND (TipoEntidadeId = 'EMP' OR TipoEntidadeId IS NULL)")}";
			}
			else if (tipo == "CTL" && tipoFiltroEmp == "FUN")
			{
				sql += $" AND ParentId = '{empresaid}' AND TipoEntidadeId = 'FUN' ";
			}
			else if (tipo == "PRE")
			{
				sql += $" AND (RestritoAOrigemIds IS NULL OR RestritoAOrigemIds LIKE ('%{empresaid}%')) ";
			}

			sql += " ORDER BY Descricao, Codigo ";

			return ToODataSource(sql, options);
		}

		/// <summary>
		/// Realizar a conciliação bancária
		/// </summary>
		/// <param name="conciliacao">Objeto que contem as transações que serão gravadas no movimento como CONCILIADO</param>
		/// <returns>TRUE para sucesso na conciliação FALSE caso tenha algum erro</returns>
		public bool RealizarConciliacaoBancaria(ConciliacaoBancaria conciliacao)
		{
			return true;
		}

		/// <summary>
		/// Doubles single quotes so the value can sit inside a SQL string literal: "d'agua" becomes
		/// "d''agua"; null stays null.
		/// </summary>
		private static string SqlLiteral(string value)
		{
			return value?.Replace("'", "''");
		}

		/// <summary>
		/// Turns the situation text into the integer used in the Ativo filter: "1" gives 1, and
		/// text that is not an integer throws ArgumentException.
		/// </summary>
		private static int ParseSituacao(string situacao)
		{
			if (!int.TryParse(situacao, out var ativo))
			{
				throw new ArgumentException("Situação informada é inválida!", nameof(situacao));
			}

			return ativo;
		}

		/// <summary>
		/// Replaces the account's sharing rows in one transaction: all rows for contaId are
		/// deleted, then each item is inserted, and any failure rolls back both steps.
		/// </summary>
		public bool SalvarCompartilhamentosLimite(List<CompartilhamentoLimite> compartilhamentos, long contaId)
		{
			using (var tran = ModelContext.Database.BeginTransaction())
			{
				try
				{
					ExecuteSqlCommand($@"DELETE FROM rel37_ent01xfin07 WHERE fin07_id = {contaId}");
					foreach (var item in compartilhamentos)
					{
						// Rows take their account from item.ContaId, while the delete uses
						// contaId, and only the date part of DataCompartilhamento is stored.
						ExecuteSqlCommand(
							$"INSERT INTO rel37_ent01xfin07 (ent01_empresaid ,fin07_id ,rel37_datacompartilhamento ,rel37_valorlimite ,rel37_valorsaldo ,rel37_tiporateio) VALUES " +
								$"('{item.EmpresaId}' " +
								$",{item.ContaId} " +
								$",'{item.DataCompartilhamento.Date.ToSqlDateString()}' " +
								$",{item.ValorLimite.ToSql()} " +
								$",{item.ValorSaldo.ToSql()} " +
								",@TipoRateio )",
							CommandType.Text,
							new DynamicParameters(new { TipoRateio = item.TipoRateio ?? string.Empty })
						);
					}

					tran.Commit();
					return true;
				}
				catch (Exception ex)
				{
					tran.Rollback();
					throw new Exception(ex.FullMessageException());
				}
			}
		}
	}
}
