/*
 * Exposes PosCard terminal endpoints under api/fuelmonitor/poscard, all open to anonymous callers,
 * that list pending Abastecimento records and Bicos, clear reserved records, return movement
 * buffers and build a report. Each action reads its parameters from request headers. It then
 * either calls the PosCardRepository typed into the base controller or opens an
 * AbastecimentosRepository or BicosRepository in a using block that disposes it when the block
 * ends. Rows are projected onto proxy types. Every action shares one error path: any exception is
 * logged and turned into the base controller's RespostaErro response.
 */
using Evnobex.FuelMonitor.Api.Controllers.Base;
using Evnobex.FuelMonitor.BaseModels;
using Evnobex.FuelMonitor.Repository;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Linq;
using FenteDex.Library.DataObjects.MQProxys.Monitor;
using FenteDex.Library.DataObjects.MQProxys.poscard;
using FenteDex.Library.DataObjects.MQProxys.poscard.Proxy;
using FenteDex.Library.Extensions;
using Evnobex.FuelMonitor.Helper;
using Microsoft.AspNetCore.Authorization;
namespace Evnobex.FuelMonitor.Api.controllers
{
	[ApiController]
	[Route("api/fuelmonitor/poscard")]
	public class PosCardController : CommomController<PosCardRepository>
	{
		public PosCardController(IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor)
		{
		}

		[AllowAnonymous]
		[HttpPost("IsAtualizaAbastecimento")]
		public ActionResult IsAtualizaAbastecimento()
		{
			try
			{
				// IdsAbs and IdVinculo pass through as raw header strings, and no splitting or
				// parsing happens here.
				var abs_ids = Request.Headers.TryGetValue<string>("IdsAbs");
				var id_vinculo = Request.Headers.TryGetValue<string>("IdVinculo");

				return Ok(Repository.IsAtualizaAbastecimento(abs_ids, id_vinculo));
			}
			catch (Exception ex)
			{
				Logger.Error(ex);
				return RespostaErro(ex);
			}
		}

		[AllowAnonymous]
		[HttpPost("IsLimpaAbastecimentoReservado")]
		public ActionResult IsLimpaAbastecimentoReservado()
		{
			try
			{
				var terminal = Request.Headers.TryGetValue<string>("idTerminal");
				var idAbs = Request.Headers.TryGetValue<long>("IDAbs");

				using (var repository = new AbastecimentosRepository())
				{
					// A positive IDAbs clears that single record. Zero or a negative value falls
					// back to clearing by terminal, so this one header chooses between the two
					// modes.
					if (idAbs > 0)
					{
						return Ok(repository.ClearAbastecimentosEmUsoById(idAbs));
					}
					else
					{
						// The second argument carries the two codes PRE and VND as a single
						// string, separated by ','.
						return Ok(repository.ClearAbastecimentosEmUsoClient(terminal, "PRE','VND"));
					}
				}


			}
			catch (Exception ex)
			{
				Logger.Error(ex);
				return RespostaErro(ex);
			}
		}

		[AllowAnonymous]
		[HttpGet("ListaAbastecimentosEmAberto")]
		public ActionResult ListaAbastecimentosEmAberto()
		{
			try
			{
				var idFuncionario = Request.Headers.TryGetValue<string>("idFuncionario");
				var idMonitor = Request.Headers.TryGetValue<string>("idMonitor");

				using (var repository = new AbastecimentosRepository())
				{
					// Both trailing arguments are null here, while
					// ListaAbastecimentosEmAbertoBicos passes a Bico filter in the fourth.
					var abastecimentos = repository.GetAbastecimentosPendentes(idMonitor, idFuncionario, null, null);

					// Id goes through long.Parse, so a non-numeric Id throws. QtdeEstoqueAtual is
					// fixed at 0 and IsUtilizado at false, and Quantidade and ValorTotal are cast
					// to decimal.
					return Ok(abastecimentos.Select(x => new ProxyAbastecimento
					{
						Codigo = long.Parse(x.Id),
						DataHora = x.DataMovimento,
						Bico = x.BicoNumero,
						IdProduto = x.ProdutoId.ToString(),
						Descricao = x.BicoDescricao,
						QtdeEstoqueAtual = 0M,
						IDFuncionario = x.IdentFid1,
						IsUtilizado = false,
						Qtde = (decimal)x.Quantidade,
						Valor = (decimal)x.ValorTotal
					}));
				}
			}
			catch (Exception ex)
			{
				Logger.Error(ex);
				return RespostaErro(ex);
			}
		}

		[AllowAnonymous]
		[HttpPost("ListaAbastecimentosEmAbertoBicos")]
		public ActionResult ListaAbastecimentosEmAbertoBicos([FromBody] List<ProxyBombas> bicoslist)
		{
			try
			{
				var idFuncionario = Request.Headers.TryGetValue<string>("idFuncionario");
				var idMonitor = Request.Headers.TryGetValue<string>("idMonitor");

				using (var repository = new AbastecimentosRepository())
				{

					// bicosIn stays empty when there is no body or the list is empty. Otherwise
					// each Codigo is zero-padded to three digits and single-quoted, so codes 5 and
					// 12 give '005','012'.
					var bicosIn = string.Empty;
					if (bicoslist != null) { bicosIn = string.Join(",", bicoslist != null ? bicoslist.Select(x => $"'{x.Codigo:000}'") : null); }

					var abastecimentos = repository.GetAbastecimentosPendentes(idMonitor, idFuncionario, null, bicosIn);

					return Ok(abastecimentos.Select(x => new ProxyAbastecimento
					{
						Codigo = long.Parse(x.Id),
						DataHora = x.DataMovimento,
						Bico = x.BicoNumero,
						IdProduto = x.ProdutoId.ToString(),
						Descricao = x.BicoDescricao,
						QtdeEstoqueAtual = 0M,
						IDFuncionario = x.IdentFid1,
						IsUtilizado = false,
						Qtde = (decimal)x.Quantidade,
						Valor = (decimal)x.ValorTotal
					}));
				}
			}
			catch (Exception ex)
			{
				Logger.Error(ex);
				return RespostaErro(ex);
			}
		}

		[AllowAnonymous]
		[HttpGet("ListaBicos")]
		public ActionResult ListaBicos()
		{
			try
			{
				var idMonitor = Request.Headers.TryGetValue<string>("idMonitor");

				using (var repository = new BicosRepository())
				{
					var objs = repository.GetBicos(idMonitor.ToGuid(), "");
					// ToList materializes the projection before the using block disposes the
					// repository. IsAbastecendo is true only when Status is exactly -1, and Valor
					// comes from ValorLitro_Nivel0 converted to double.
					return Ok(objs.Select(x => new ProxyBico
					{
						Codigo = x.Numero,
						Valor = (double)x.ValorLitro_Nivel0,
						IdProduto = x.ProdutoId.ToString(),
						Descricao = x.Descricao,
						Qtde = 0,
						IsAbastecendo = (x.Status is -1)
					}).ToList());
				}
			}
			catch (Exception ex)
			{
				Logger.Error(ex);
				return RespostaErro(ex);
			}
		}

		
		/// <summary>
		/// Método que serve para obter mensagens de terminais que estão usando o PosCard.
		/// </summary>
		[AllowAnonymous]
		[HttpPost("ObtemBufferDeMovAbastecimento")]
		public ActionResult ObtemBufferDeMovAbastecimento([FromBody] PosCardData entradas)
		{
			try
			{
				// The idTerminal and idAbastecimento headers go to the repository together with
				// the PosCardData body, unchanged.
				var idTerminal = Request.Headers.TryGetValue<string>("idTerminal");
				var idAbastecimento = Request.Headers.TryGetValue<long>("idAbastecimento");
				return Ok(Repository.Obtem_BufferDeMovAbastecimento(idTerminal, entradas, idAbastecimento));
			}
			catch (Exception ex)
			{
				Logger.Error(ex);
				return RespostaErro(ex);
			}
		}

		/// <summary>
		/// Método que serve para obter dados para os relatórios de Abastecimentos Em Aberto
		/// </summary>
		[AllowAnonymous]
		[HttpGet("ObtemRelatorio")]
		public ActionResult ObtemRelatorio()
		{
			try
			{
				var idTerminal = Request.Headers.TryGetValue<string>("idTerminal");
				// report is read as an int and cast to enum_Pos_Reports. A number that matches no
				// member still passes the cast and matches no case in the switch.
				var report = Request.Headers.TryGetValue<int>("report");
				var codigoCV = Request.Headers.TryGetValue<int>("codigoCV");
				var idFuncionario = Request.Headers.TryGetValue<string>("idFuncionario");
				var tamanhoLinha = Request.Headers.TryGetValue<int>("tamanhoLinha");

				// Ret stays null unless report is pos_RelAbastecimentos_Emaberto, the only case
				// that calls the repository, so every other value returns Ok with a null body.
				object Ret = null;
				switch ((enum_Pos_Reports)report)
				{
					case enum_Pos_Reports.pos_RelCartoes_Vendas:
						break;
					case enum_Pos_Reports.pos_RelCartoes_Rechargas:
						break;
					case enum_Pos_Reports.pos_RelCartoes_Consultas_Saldo:
						break;
					case enum_Pos_Reports.pos_RelCartoes_Reimpressoes:
						break;
					case enum_Pos_Reports.pos_RelCartoes_ImpCancelCarga:
						break;
					case enum_Pos_Reports.pos_RelCartoes:
						break;
					case enum_Pos_Reports.pos_RelAbastecimentos_Emaberto:
						Ret = Repository.Relatorio_Pos_AbastecimentosEmAberto(idTerminal, idFuncionario, tamanhoLinha);
						break;
					case enum_Pos_Reports.pos_Rel_ImprimirTexto:
						break;
					case enum_Pos_Reports.pos_RelCartoes_Consulta_Abastecimento:
						break;
				}
				return Ok(Ret);
			}
			catch (Exception ex)
			{
				Logger.Error(ex);
				return RespostaErro(ex);
			}
		}
	}
}
