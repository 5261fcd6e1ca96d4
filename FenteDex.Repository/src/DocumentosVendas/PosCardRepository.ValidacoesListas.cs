/*
 * Serves a point-of-sale terminal with validation checks and lookup lists for sales, fiscal
 * documents, payment options, customers, products and locations. Many methods first turn the
 * terminal id into a company id with Obtem_IdEmpresa, then query a repository filtered by that
 * company. Lookup results are mostly projected into anonymous objects of fixed shape, so the
 * terminal gets only the fields it needs. ObtemBufferDeMovProdutos is the one method that writes:
 * it appends a new sale item to the data passed in.
 */
using Hangfire;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Web.Http;
using System.Web.Http.Results;
using FenteDex.BaseModels.Auxiliares;
using FenteDex.BaseModels.Combustiveis;
using FenteDex.BaseModels.DocumentosFiscais;
using FenteDex.BaseModels.DocumentosFiscais.Enums;
using FenteDex.BaseModels.DocumentosVendas;
using FenteDex.BaseModels.DocumentosVendas.PosCard;
using FenteDex.BaseModels.DocumentosVendas.PosCard.Proxy;
using FenteDex.BaseModels.DocumentosVendas.PosCardData;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Financeiro;
using FenteDex.BaseModels.Produtos;
using FenteDex.BaseModels.Produtos.Lists;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.Library;
using FenteDex.Library.Extensions;
using FenteDex.Repository.Auxiliares;
using FenteDex.Repository.Combustiveis;
using FenteDex.Repository.DocumentosFiscais;
using FenteDex.Repository.Entidades;
using FenteDex.Repository.Financeiro;
using FenteDex.Repository.Produtos;

namespace FenteDex.Repository.DocumentosVendas
{
	public partial class PosCardRepository : RepositoryCommom
	{
		public bool IsValidaIdVenda(string idterminal, long idvenda)
		{
			using (var documentosVendasRepository = new DocumentosVendasRepository())
			{
				var idEmpresa = Obtem_IdEmpresa(idterminal);
				// True only when the sale exists and belongs to the company resolved from the
				// terminal, so an id from another company is rejected.
				return documentosVendasRepository.Any(a => a.Id == idvenda && a.EmpresaId == idEmpresa);
			}
		}
		
		public bool IsValidaNfRetorno(string idterminal, long idnf)
		{
			using (var documentosFiscaisRepository = new DocumentosFiscaisRepository())
			{
				var idEmpresa = Obtem_IdEmpresa(idterminal);
				// The document counts as valid only if it exists, is authorized, and has at least
				// one protocol; a null Protocolos list yields false.
				var documento = documentosFiscaisRepository.SearchTyped(idEmpresa, idnf);

				if (documento == null)
					return false;

				if (documento.Situacao != SituacaoDFe.Autorizado)
					return false;

				return documento.Protocolos?.Any() ?? false;
			}
		}

		/// <summary>
		/// **Situação da VENNDA. \n * Com '*' são campos de validação". 
		/// </summary>
		public bool IsValidaVendas(string idterminal, int idcaixa, List<ProxyVendas> vendas)
		{
			try
			{
				var erro = new StringBuilder();

				// An empty sale list or a non-positive cashier id skips every check and records
				// the cleanup message instead.
				if (vendas.Any() && idcaixa>0)
				{
					// Only a cashier with a closing date matches, so finding one means the sales
					// would go into an already closed cashier.
					var caixaval = new CaixasVendasRepository().FirstOrDefault(a => a.Id == idcaixa && a.DataFechamento.HasValue);
					if(caixaval != null)
					{
						erro.AppendLine("* Caixa \n  " +
                            $"-> Id: {caixaval.Id} " +
                            $"Turno: {caixaval.Turno} " +
                            $"Data: {caixaval.DataAbertura:dd/MM/yy HH:mm} a {caixaval.DataFechamento:dd/MM/yy HH:mm}, já encontra-se fechado!");
                    }
					//Verifica os abastecimentos
					var IdsCodigoMovAut = vendas.Where(a => a.Tipo == "C").OrderBy(o => o.Codigo_Item).Select(a => (long?)a.IdAbastecimento).ToList();
					// Fuel items (Tipo "C") are matched to dispensings by id, cast to long? to
					// compare with AbastecimentoId; a dispensing with TipoUso "VND" has already
					// been used by a sale.
					var caixa_abs = base.ModelContext.Abastecimentos.Where(a => IdsCodigoMovAut.Contains(a.AbastecimentoId) && a.TipoUso == "VND").ToList();
					if (!caixa_abs.Any())
					{
						// When no dispensing matched by id, the check falls back to matching the
						// full dispensing string, again counting only dispensings marked with
						// TipoUso "VND" as already used.
						var IdsStrs = vendas.Where(a => !string.IsNullOrEmpty(a.strAbastecimento)).Select(a => a.strAbastecimento).ToList();
						caixa_abs = base.ModelContext.Abastecimentos.Where(a => IdsStrs.Contains(a.StrFull) && a.TipoUso == "VND").ToList();
					}

					if (caixa_abs != null && caixa_abs.Any())
					{
						var abastecimentosUtilizados = new StringBuilder();
						foreach (var m in caixa_abs)
						{
							// Each used dispensing adds one line with its sale id, nozzle and
							// meter readings, so the operator can see which sale consumed it.
							abastecimentosUtilizados.AppendLine("  " +

								$"-> Id Abs: {m.AbastecimentoId} " +
								$"IDVenda: {m.DocumentoVendaId} " +
								"Bico: " + m.Bomba + " " +
								$"Encerrantes: {m.EncerranteInicial} a {m.EncerranteFinal}");
						}
						if(!string.IsNullOrEmpty(abastecimentosUtilizados.ToString()))
							erro.AppendLine($"* Abastecimentos \n{abastecimentosUtilizados}, já foram utilizados!");
					};
				}
				else
				{
					erro.AppendLine("* Remover abastecimento, na ultima operação ficou LIXO!");
				}

				// All problems are gathered first and thrown as one message, so a closed cashier
				// and used dispensings are reported together.
				if (!string.IsNullOrEmpty(erro.ToString()))
					throw new InvalidOperationException(erro.ToString());

				return true;
			}
			catch (InvalidOperationException)
			{
				// The validation exception is rethrown unchanged so its message reaches the caller
				// intact; any other failure, including a null list, is wrapped with its full
				// message chain below.
				throw;
			}
			catch (Exception e)
			{
				throw new Exception(e.FullMessageException());
			}
		}

		public object ListaCarteirasDigital(string idterminal)
		{
			using (var contaCorrenteRepository = new ContasCorrentesRepository())
			{
				var idEmpresa = Obtem_IdEmpresa(idterminal);
				// Wallet accounts use the same shape as cards below, with Tipo 2, operation "TECH
				// PAY" and the account id as NumRec, so the terminal can show both as payment
				// options.
				return contaCorrenteRepository.
					Get(a => (!a.Desativado && a.EmpresaId == idEmpresa))?
					.OrderBy(a => a.Descricao)?
					.ToList()?
					.Select(a => new
					{
						a.Id,
						a.Desativado,
						a.Descricao,
						Tipo = 2,
						TipoInt = false,
						Qtde = 1,
						QtdeInt = false,
						Parcelas = 0,
						Operacao = "TECH PAY",
						Others = new { NumRec = a.Id.ToString(), a.BancoId, a.Parametros.ClientIdPix }
					});
			}
		}

		public object ListaCartoes(string idterminal)
		{
			using (var cartaoRepository = new CartoesRepository())
			{
				var idEmpresa = Obtem_IdEmpresa(idterminal);
				// Active cards of the company, typed as electronic payment, with an empty NumRec
				// and the card's reconciler id.
				return cartaoRepository.
					Get(a => !a.Desativado && a.EmpresaId == idEmpresa)
					.OrderBy(a => a.Nome)
					.ToList()
					.Select(a => new
					{
						a.Id,
						a.Desativado,
						a.Nome,
						Tipo = TipoFormaPagamento.Eletronico.Value,
						TipoInt = false,
						Qtde = 1,
						QtdeInt = false,
						Parcelas = 0,
						Operacao = "GetNFCeCreditCards",
						Others = new { ConciliadorId = a.ConciliadoraCartaoId, NumRec = string.Empty }
					});
			}
		}

		public object ListaClientes(string idterminal, string documento)
		{
			var entidades = Obtem_Cliente(enum_TipoEntidade.All, documento, "");
			var entidadeColaborador = Obtem_Cliente(enum_TipoEntidade.Colaborador, documento, "");
			// Matches by document across all entity types and collaborators; Union drops elements
			// equal under the element type's default equality.
			return entidades.Union(entidadeColaborador);
		}

		public object ListaClientesEspecial(string idterminal)
		{
			// SQL fragment passed to Obtem_Cliente, using its table aliases e and c to keep only
			// special customers.
			var condicao = "AND e.ent01_clienteespecial = 1 AND c.cad02_principal = 1";
			return Obtem_Cliente(enum_TipoEntidade.Cliente, "", condicao);
		}

		public object ListaClientesRequisicao(string idterminal)
		{
			// Same lookup as above, but for customers flagged with a credit limit.
			var condicao = "AND (e.ent01_possuilimitecredito = 1) AND c.cad02_principal = 1";
			return Obtem_Cliente(enum_TipoEntidade.ClienteRequisicao, "", condicao);
		}

		public object ListaGrupos()
		{
			using (var groupRepository = new ProdutosGruposRepository())
			{
				// Groups whose description starts with "COMB" are left out; Icone is always empty.
				return groupRepository.
					Get(a => !a.Descricao.StartsWith("COMB"))
					.OrderBy(a => a.Descricao)
					.ToList()
					.Select(x => new
					{
						x.Id,
						x.Descricao,
						Icone = string.Empty
					});
			}
		}
		
		public object ListaDwBancos(string idterminal)
		{
			var idEmpresa = Obtem_IdEmpresa(idterminal);
			// The company id is passed as a string.
			return new PixRepository().GetListaBancos(idEmpresa.ToString());
		}

		public object ListaDwOperadoras(string idterminal)
		{
			var idEmpresa = Obtem_IdEmpresa(idterminal);
			return new PixRepository().GetListaOperadoras(idEmpresa.ToString());
		}

		public object ListaMunicipios(string uf)
		{
			using (var auxiliaresRepository = new AuxiliaresRepository())
			{
				// Cities of the given state, ordered by name, sent as id and name only.
				return auxiliaresRepository.
					GetCidades(uf)
					.OrderBy(a => a.Nome)
					.ToList()
					.Select(a => new
					{
						a.Id,
						a.Nome
					}).ToList();
			}
		}

		public object ListaProdutos(string idterminal)
		{
			using (var produtoRepository = new ProdutosRepository())
			{
				var idEmpresa = Obtem_IdEmpresa(idterminal);

				// The view restricts rows to TipoProdutoId 2, active, not inputs, not for internal
				// use, and priced above zero; the company id is passed as a parameter.
				var sql = "SELECT Id, Codigo, Descricao, UnidadeMedidaId, PrecoVenda, Estoque_Saida, Estoque_Intermediario, TipoProdutoId " +
							"FROM View_Search_Produtos " +
							"WHERE (EmpresaId = @EmpresaId) " +
							$"AND (TipoProdutoId = 2) " +
							$"AND (Desativado = 0) " +
							$"AND (Insumo = 0) " +
							$"AND (UsoConsumo = 0) " +
							$"AND (PrecoVenda > 0)";

				var listProdutos = Query<ProdutoList>(sql, new { EmpresaId = idEmpresa });

				// The first join keeps only products present in both the repository query and the
				// view, adding price and stock; the second joins groups by TipoProdutoId to get
				// the icon, giving one row per matching group.
				return produtoRepository
					.Get(a => !a.Grupo.UsoConsumo && a.Empresas.Any(e => e.EmpresaId == idEmpresa && !e.Desativado))
					.Join(listProdutos, p => p.Id, pp => pp.Id, (p, pp) => new { p, pp })
					.Join(base.ModelContext.ProdutosGrupos, p => p.pp.TipoProdutoId, g => g.TipoProdutoId, (p, g) => new { p, g })
					.OrderBy(o => o.p.p.Descricao)
					.ToList()
					.Select(x => new
					{
						x.p.p.Codigo,
						x.p.p.Descricao,
						x.p.p.UnidadeMedidaId,
						x.p.pp.PrecoVenda,
						x.p.pp.Estoque_Saida,
						x.p.pp.Estoque_Intermediario,
						Icon = x.g.Icone,
						Desconto = x.p.p.Empresa?.PermiteDesconto ?? false,
						//Fiscal
						NCM = x.p.p.CodigoNCM,
						CSOSN = "102",
						OrigemProduto = "0",
						CFOPVendaEst = "5102",
						CFOPVendaForaEst = "6102",
						PISSTAliqProduto = 0,
						PISSTValorProduto = 0,
						COFINSSTValorProduto = 0,
						COFINSSTAliqProduto = 0,
						BaseCalculoPISCOFINSST = 0,
						BaseCalculoPISCOFINSSTOutras = 0,
						AliqRedBC_ICMS = 0,
						AliqICMS = 0
					}).ToList();
			}
		}

		public object ListaTurnos(List<ProxyGrupos> dynamicgroups, string idterminal)
		{

			// Always returns an empty list, whatever groups or terminal are passed.
			return new List<dynamic>();
		}

		/// <summary>
		/// Listar todas as combo de estados.
		/// </summary>
		public object ListaUFs()
		{
			using (var auxiliaresRepository = new AuxiliaresRepository())
			{
				// States sorted by name, sent as id and abbreviation.
				return auxiliaresRepository.
					GetEstados(false)
					.OrderBy(a => a.Nome)
					.ToList()
					.Select(a => new
					{
						a.Id,
						a.Sigla
					}).ToList();
			}
		}

		public object ObtemBufferDeMovProdutos(string idterminal, PosCardData entradas, decimal qtde, string idproduto, string idbomba)
		{
			//Maior código de Item
			var codigo_item = 0;

			var idEmpresa = Obtem_IdEmpresa(idterminal);

			// The new item code is one above the highest existing one, e.g. items 1, 2 and 5 give
			// 6; an empty list gives 1.
			if (entradas.Armaz_Vendas.Any())
				codigo_item = entradas.Armaz_Vendas.Max(m => m.Codigo_Item.Value);
			codigo_item++;

			var produtosRepository = new ProdutosRepository();
			var bicoCombustivelRepository = new BicosRepository();
			// The product is found by its code and the pump by its number, with no company filter
			// on either lookup.
			var produto = produtosRepository.FirstOrDefault(a => a.Codigo == idproduto);

			var bico = bicoCombustivelRepository.FirstOrDefault(a => a.Numero == idbomba);

			var empresaProduto = produto.Empresas.FirstOrDefault(a => a.EmpresaId == idEmpresa);
			// Price comes from the product's link to this company, or 0 when there is no link,
			// which makes the item's total 0.
			var precovenda = empresaProduto?.PrecoVenda ?? 0M;

			// Total rounded to two places, e.g. 5.799 × 10.5 = 60.8895 becomes 60.89.
			var valorven = Math.Round(precovenda * qtde, 2);

			// Tipo "C" marks fuel when the group's TipoProdutoId is 1, which is what
			// IsValidaVendas filters on; products of group 1 carry the pump number as
			// Codigo_Produto.
			entradas.Armaz_Vendas.Add(new ProxyVendas
			{
				Codigo = produto.Id,
				Codigo_Produto = produto.GrupoId == 1 ? bico.Numero : produto.Codigo,
				IDProduto = produto.Codigo,
				Valor_Desconto = 0.00,
				Valor_Acrescimo = 0.00,
				Tipo = (produto.Grupo.TipoProdutoId ?? 0) == 1 ? "C" : "P",
				Codigo_Item = codigo_item,
				Qtde = Math.Round((double)qtde, 3),
				Valor_Venda = Math.Round((double)valorven, 2),
				Valor_Unitario = precovenda,
				Descricao = produto.Descricao,
				Unidade = produto.UnidadeMedidaId,
				Desconto = produto.Empresa?.PermiteDesconto ?? false,
				Percentual_Desconto = (double)(empresaProduto?.LimiteDesconto ?? 0)
            });

			// The same object passed in is returned, now holding the appended item.
			return entradas;
		}
	}
}
