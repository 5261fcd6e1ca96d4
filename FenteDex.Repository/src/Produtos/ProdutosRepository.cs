/*
 * Reads and writes product records and their per-company sales settings. It uses an Entity
 * Framework context (ModelContext) to load and save entities, and raw SQL sent through query
 * helpers inherited from the repository base, with Dapper's DynamicParameters for named values.
 * Point-of-sale lookups turn a typed code, a GTIN or a scale barcode of 13 or more characters into
 * one product, then add packaging, quantity tier, stock, cost and complementary prices on top.
 * Maintenance methods copy settings between companies, adjust costs and prices, and either stamp a
 * product as excluded for one company or remove it entirely when it has never been used. Most list
 * and combo queries join the product table to the rel09 product-company relation, so their results
 * reflect one company's price and active flag.
 */
using Dapper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.Http.OData.Query;
using FenteDex.BaseModels.Combustiveis;
using FenteDex.BaseModels.Combustiveis.Enums;
using FenteDex.BaseModels.DocumentosFiscais;
using FenteDex.BaseModels.DocumentosVendas;
using FenteDex.BaseModels.Estoques;
using FenteDex.BaseModels.Produtos;
using FenteDex.BaseModels.Produtos.Combos;
using FenteDex.BaseModels.Produtos.Enums;
using FenteDex.BaseModels.Produtos.Lists;
using FenteDex.BaseModels.Produtos.Proxy;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.BaseModels.Sistema;
using FenteDex.EFLibrary.BaseObjects;
using FenteDex.EFModel;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.Enumerations;
using FenteDex.Library.Extensions;
using FenteDex.ProgramaFidelidade;
using FenteDex.Repository.Estoques;
using FenteDex.Repository.LivroFiscal;

namespace FenteDex.Repository.Produtos
{
    /// <summary>
    /// Repository for the product entity. It overrides the base save and the single-record search,
    /// and every other method works on the same ModelContext and SQL helpers of this instance.
    /// </summary>
    public class ProdutosRepository : RepositoryBase<BaseModels.Produtos.Produto>
    {
        #region constructors

        public ProdutosRepository() : base(null) { }

        /// <summary>
        /// A call with no arguments binds to the parameterless constructor above. This one is used
        /// when a context is passed in.
        /// </summary>
        public ProdutosRepository(ModelDb modelcontext = null) : base(modelcontext) { }

        #endregion

        #region Methods

        /// <summary>
        /// Normalises the code, puts the entity's Empresa into its company list, hands the entity
        /// to the base save and returns the same instance.
        /// </summary>
        public override object AddOrUpdate(BaseModels.Produtos.Produto entity)
        {
            // A null or empty code takes the next sequential code from GetNextCode.
            if (string.IsNullOrEmpty(entity.Codigo))
            {
                entity.Codigo = GetNextCode();
            }
            // Every code is stored as fourteen zero-padded digits, so "123" becomes
            // "00000000000123". A code that isn't a whole number within long's range makes
            // long.Parse throw before anything is saved.
            entity.Codigo = long.Parse(entity.Codigo).ToString("00000000000000");

            //adicionar empresa logada por padrão no cadastro do produto.
            if (entity.Empresa != null)
            {
                // Looks for an entry of the same company already in the collection, matched on
                // EmpresaId only.
                var empresaexists = entity.Empresas.FirstOrDefault(x => x.EmpresaId == entity.Empresa.EmpresaId);
                if (empresaexists == null)
                {
                    entity.Empresas.Add(entity.Empresa);
                }
                else
                {
                    // The existing entry is swapped for entity.Empresa rather than updated in
                    // place. The settings carried on entity.Empresa therefore replace whatever the
                    // collection held for that company.
                    entity.Empresas.Remove(empresaexists);
                    entity.Empresas.Add(entity.Empresa);
                }
            }
            // The base save runs only after the code and the company list are settled, so both are
            // part of what it saves.
            base.AddOrUpdate(entity);

            return entity;
        }

        /// <summary>
        /// Returns an anonymous object graph for a single product id. It holds the product fields,
        /// the requested company's settings under Empresa, every company's settings under Empresas,
        /// and the GTINs, unit conversions and custom values. In each custom value, Tipo is "PP"
        /// when the rule's entity is the requested company, otherwise "G" for group rules and "P"
        /// for product rules. ValorVenda falls back to 0 when the company has no settings.
        /// </summary>
        public override object Search(Guid? empresaid, params object[] keyValues)
        {
            // The key is read through its string form. If it doesn't parse as an int, produtoId
            // stays 0 and the query looks for id 0.
            int.TryParse(keyValues[0].ToString(), out var produtoId);

            // ToList() loads the product before the projection, so the projection runs in memory
            // and can call C# methods such as GetCustoAtual and the Nivel and Permissao ToCaseWhen
            // helpers. Empresa carries PrecoCusto as the current cost, and is null when the
            // product has no settings for the company. Price tiers take their scale and unit
            // fields from the product, not from the tier. The final FirstOrDefault yields null
            // when no product has the id.
            return ModelContext.Produtos.Where(x => x.Id == produtoId).ToList().Select(x => new
            {
                x.Id,
                x.Alias,
                x.Aplicacao,
                x.ClassificacaoFiscalId,
                x.Codigo,
                x.CodigoANP,
                x.CodigoCEST,
                x.CodigoLegado,
                x.CodigoNCM,
                CodigosReferencia = x.CodigosReferencia.Select(y => new { y.Codigo, y.CodigoFornecedor, y.ProdutoId }),
                x.Composto,
                x.DataAlteracao,
                x.DataCadastro,
                x.Descricao,
                x.DescricaoBalanca,
                x.DescricaoReduzida,
                Empresa = x.Empresas.Where(y => y.EmpresaId == empresaid).Select(z => new
                {
                    z.EmpresaId,
                    z.ProdutoId,
                    z.ConverterUnidadeTributavelVenda,
                    PrecoCusto = GetCustoAtual(empresaid.ToString(), produtoId),
                    z.DataExclusao,
                    z.Desativado,
                    z.Empresa.Nome,
                    FaixasDePrecos = z.FaixasDePrecos.Select(w => new { w.EmpresaId, w.ValorUnitario, x.EscalaQuantidade, x.EscalaValorUnitario, w.ProdutoId, w.Quantidade, x.UnidadeMedidaId }),
                    z.LimiteComissao,
                    z.LimiteDesconto,
                    z.MargemLucro,
                    z.PermiteComissao,
                    z.PermiteDesconto,
                    z.PermiteBonificacao,
                    z.PontoBonificacao,
                    z.PrecoVenda,
                    PrecosGTIN = z.PrecosGTIN.Select(w => new { w.EmpresaId, w.ProdutoId, w.GTINId, w.GTIN.Descricao, w.GTIN.QuantidadeEmbalagem, w.PrecoVenda }),
                    z.QuantidadeMaxima,
                    z.QuantidadeMinima,
                    z.TipoBonificacao,
                    z.TipoVendaComplementar,
                    z.UnidadeTributavelId,
                    z.UnidadeTributavelEquivale,
                    z.UsuarioExclusaoId,
                    z.UtilizaArredondamentoVenda,
                    z.ValorBonificacao,
                    z.ValorVendaComplementar
                }).FirstOrDefault(),
                Empresas = x.Empresas.Select(y => new
                {
                    y.ConverterUnidadeTributavelVenda,
                    y.DataExclusao,
                    y.Desativado,
                    y.EmpresaId,
                    y.Empresa.Nome,
                    FaixasDePrecos = y.FaixasDePrecos.Select(w => new { w.EmpresaId, w.ValorUnitario, x.EscalaQuantidade, x.EscalaValorUnitario, w.ProdutoId, w.Quantidade, x.UnidadeMedidaId }),
                    y.LimiteComissao,
                    y.LimiteDesconto,
                    y.MargemLucro,
                    y.PermiteComissao,
                    y.PermiteDesconto,
                    y.PermiteBonificacao,
                    y.ProdutoId,
                    PrecosGTIN = y.PrecosGTIN.Select(w => new { w.EmpresaId, w.ProdutoId, w.GTINId, w.GTIN.Descricao, w.GTIN.QuantidadeEmbalagem, w.PrecoVenda }),
                    y.PrecoVenda,
                    y.PontoBonificacao,
                    y.QuantidadeMaxima,
                    y.QuantidadeMinima,
                    y.TipoBonificacao,
                    y.TipoVendaComplementar,
                    y.UtilizaArredondamentoVenda,
                    y.UnidadeTributavelId,
                    y.UnidadeTributavelEquivale,
                    y.UsuarioExclusaoId,
                    y.ValorBonificacao,
                    y.ValorVendaComplementar
                }),
                x.EscalaQuantidade,
                x.EscalaValorUnitario,
                x.FichaTecnicaId,
                x.ForcarVendaCodigoBarras,
                x.GerarCargaBalanca,
                x.GrupoId,
                x.GrupoTicketCarSmartId,
                GTINs = x.GTINs.Select(y => new
                {
                    y.ProdutoId,
                    y.Id,
                    y.Descricao,
                    QuantidadeProduto = x.EscalaQuantidade,
                    y.QuantidadeEmbalagem,
                    y.SelecaoEtiqueta
                }),
                x.Marca,
                x.Observacao,
                x.ObterPesoBalanca,
                x.PermiteInformarTotalNaVenda,
                x.PermiteVendaSemCusto,
                x.PermiteAlterarPrecoNF,
                x.PossuiFichaTecnica,
                x.PossuiGrade,
                ProdutosValoresPersonalizados = x.ProdutosValoresPersonalizados.Select(p => new
                {
                    p.Id,
                    GrupoPersonalizado = p.GrupoProdutoId != null ? "GRUPO" : "PRODUTO",
                    CartoesIdentFid = p.CartoesIdentFid.Select(a => new { a.CartaoIdentFidId, a.ValorPersonalizadoId, Nome = a.CartaoIdentFidId + " - " + Nivel.ToCaseWhen(a.CartaoIdentFid.Nivel) + " - " + Permissao.ToCaseWhen(a.CartaoIdentFid.Permissao) }).ToList(),
                    Descricao = p.GrupoProdutoId != null ? p.GrupoProduto.Descricao.ToUpper() : p.Produto.Descricao.ToUpper(),
                    DocumentoFinanceiroId = p.DocumentoFinanceiroId,
                    DocumentoFinanceiroNome = p.TipoCartao != null ? p.DocumentoFinanceiro.Descricao.ToUpper() + " (" + p.TipoCartao.Nome.ToUpper() + ")" : p.DocumentoFinanceiro.Descricao.ToUpper(),
                    EntidadeId = p.EntidadeId,
                    EscalaValorUnitario = p.GrupoProdutoId != null ? 2 : x.EscalaValorUnitario,
                    GrupoProdutoId = p.GrupoProdutoId,
                    GrupoProdutoNome = p.GrupoProdutoId != null ? p.GrupoProduto.Descricao.ToUpper() : null,
                    ProdutoId = p.ProdutoId,
                    ProdutoCodigo = p.ProdutoId != null ? p.Produto.Codigo : null,
                    ProdutoNome = p.ProdutoId != null ? p.Produto.Descricao : null,
                    Tipo = p.EntidadeId == empresaid ? "PP" : p.GrupoProdutoId != null ? "G" : "P",
                    TipoCartao = p.TipoCartao,
                    TipoNome = p.GrupoProdutoId != null ? "Grupo" : "Produto",
                    TipoValor = p.TipoValor,
                    TipoValorNome = p.TipoValor == (byte)TipoValorPersonalizado.APagar ? "Taxa A/D" : p.TipoValor == (byte)TipoValorPersonalizado.ValorColuna ? "Valor Unit." : p.TipoValor == (byte)TipoValorPersonalizado.ValorAPagar ? "Valor A/D" : "Valor Cadastro",
                    p.Valor,
                    ValorVenda = x.Empresas.FirstOrDefault(y => y.EmpresaId == empresaid)?.PrecoVenda ?? 0
                }).ToList(),
                x.QuantidadeCasasCodigoBarras,
                x.Sistema,
                Tipo = x.Grupo.TipoProdutoId.Value,
                TipoNome = x.Grupo.TipoProduto.Nome,
                x.TipoSped,
                x.UnidadeMedidaId,
                UnidadesConversao = x.UnidadesConversao.Select(y => new { y.FatorEquivalencia, Descricao = y.Operacao == "D" ? "Divide" : "Multiplica", y.Operacao, y.ProdutoId, y.UnidadeCompra, x.UnidadeMedidaId }),
                x.UsuarioCadastroId,
                x.UsuarioAlteracaoId,
                x.ValidadeDias,
                x.ValorPauta,
                x.ValorPautaTaxa,
            }).FirstOrDefault();
        }

        /// <summary>
        /// Reports whether the product appears in any of nine related sets. The checks run one
        /// after another and stop at the first set that contains the product, returning true. The
        /// Descarregamentos check decides the answer only when the first eight are all clear.
        /// Delete uses this to choose between stamping an exclusion and removing the product.
        /// </summary>
        bool ThereIsMovement(long produtoid)
        {
            if (!ModelContext.DFProdutos.Any(x => x.ProdutoId == produtoid))
            {
                if (!ModelContext.DVProdutos.Any(x => x.ProdutoId == produtoid))
                {
                    if (!ModelContext.ProdutosMovimentacoes.Any(x => x.ProdutoId == produtoid))
                    {
                        // Adjustments hold their products in a child collection, so the match
                        // looks inside each adjustment's Produtos.
                        if (!ModelContext.AjustesEstoque.Any(x => x.Produtos.Any(y => y.ProdutoId == produtoid)))
                        {
                            if (!ModelContext.Brindes.Any(x => x.ProdutoId == produtoid))
                            {
                                if (!ModelContext.ConciliacoesEstoqueItens.Any(x => x.ProdutoId == produtoid))
                                {
                                    if (!ModelContext.Abastecimentos.Any(x => x.ProdutoId == produtoid))
                                    {
                                        // Measurements and unloadings reach the product only
                                        // through Volume.Estoque, so they match on that stock's
                                        // product id.
                                        if (!ModelContext.Medicoes.Any(x => x.Volume.Estoque.ProdutoId == produtoid))
                                        {
                                            return ModelContext.Descarregamentos.Any(x => x.Volume.Estoque.ProdutoId == produtoid);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Copies the origin company's relation rows for the listed products into each destination
        /// company, replacing what the destinations had. produtosIds must already be a
        /// comma-separated list of numbers, because it is spliced into the SQL text as is.
        /// </summary>
        void AlteracaoMassaCompleta(string empresaOrigemId, string empresasDestinoIds, string produtosIds, bool valoresZerados = false)
        {
            // empresasDestinoIds is a comma-separated list of GUIDs.
            var empresasIds = empresasDestinoIds.Split(',');

            // Each id goes through Guid.Parse, so a malformed id throws before any SQL runs. Each
            // one is then written back in canonical form inside single quotes, ready for an IN
            // list.
            var _empresasIds = string.Join(",", empresasIds.Select(x => $"'{Guid.Parse(x)}'").ToList());

            var parameters = new DynamicParameters();
            parameters.Add("@EmpresaOrigemId", empresaOrigemId);

            // The batch first deletes the destination companies' rows for these products, leaving
            // the origin's rows in place because they are the source of the copy. It then inserts
            // fresh copies, so the new rows don't sit next to old ones. The CROSS JOIN pairs each
            // origin row with each listed entity that has a tip01_id 'EMP' relation, so two
            // products and three destinations give six inserted rows. With valoresZerados, margin
            // and sale price are written as 0 while every other listed column is copied.
            var sSql = $"DELETE FROM rel09_prd01xent01 WHERE ent01_empresaid <> @EmpresaOrigemId " +
                $"AND ent01_empresaid IN ({_empresasIds}) " +
                $"AND prd01_id IN ({produtosIds}); " +
                "INSERT INTO rel09_prd01xent01 (prd01_id " +
                ",ent01_empresaid " +
                ",rel09_converterunidadetributavelvenda " +
                ",rel09_desativado " +
                ",rel09_limitecomissao " +
                ",rel09_limitedesconto " +
                ",rel09_margemlucro " +
                ",rel09_precovenda " +
                ",rel09_permitecomissao " +
                ",rel09_permitedesconto " +
                ",rel09_permitebonificacao " +
                ",rel09_pontobonificacao " +
                ",rel09_tipobonificacao " +
                ",rel09_utilizaarredondamentovenda " +
                ",rel09_unidadetributavelid " +
                ",rel09_unidadetributavelequivale " +
                ",rel09_valorbonificacao " +
                ",rel09_quantidademaxima " +
                ",rel09_quantidademinima) " +
                "SELECT rpx.prd01_id " +
                ",rex.ent01_id " +
                ",rpx.rel09_converterunidadetributavelvenda " +
                ",rpx.rel09_desativado " +
                ",rpx.rel09_limitecomissao " +
                ",rpx.rel09_limitedesconto " +
                $",{(valoresZerados ? "0" : "rpx.rel09_margemlucro")} " +
                $",{(valoresZerados ? "0" : "rpx.rel09_precovenda")} " +
                ",rpx.rel09_permitecomissao " +
                ",rpx.rel09_permitedesconto " +
                ",rpx.rel09_permitebonificacao " +
                ",rpx.rel09_pontobonificacao " +
                ",rpx.rel09_tipobonificacao " +
                ",rpx.rel09_utilizaarredondamentovenda " +
                ",rpx.rel09_unidadetributavelid " +
                ",rpx.rel09_unidadetributavelequivale " +
                ",rpx.rel09_valorbonificacao " +
                ",rpx.rel09_quantidademaxima " +
                ",rpx.rel09_quantidademinima FROM rel09_prd01xent01 rpx " +
                "CROSS JOIN rel01_ent01xtip01 rex " +
                $"WHERE rpx.ent01_empresaid = @EmpresaOrigemId " +
                "AND rex.tip01_id = 'EMP' " +
                $"AND rex.ent01_id IN ({_empresasIds}) " +
                $"AND rpx.prd01_id IN ({produtosIds}); ";

            // Both statements travel in one command text, so the delete runs before the insert.
            ExecuteSqlCommand(sSql, CommandType.Text, parameters);
        }

        /// <summary>
        /// Same delete-then-copy as AlteracaoMassaCompleta, except that only the origin's sale
        /// price is copied. The other eleven listed settings (deactivation flag, limits, margin,
        /// permissions, bonus points, minimum and maximum quantities and the two unit flags) are
        /// written as 0. Columns left out of the list, such as bonus type, bonus value or tax unit,
        /// take whatever the table assigns by default.
        /// </summary>
        void AlteracaoMassaSomentePrecos(string empresaOrigemId, string empresasDestinoIds, string produtosIds)
        {
            var empresasIds = empresasDestinoIds.Split(',');

            var _empresasIds = string.Join(",", empresasIds.Select(x => $"'{Guid.Parse(x)}'").ToList());

            var parameters = new DynamicParameters();
            parameters.Add("@EmpresaOrigemId", empresaOrigemId);

            var sSql = $"DELETE FROM rel09_prd01xent01 WHERE ent01_empresaid <> @EmpresaOrigemId " +
                $"AND ent01_empresaid IN ({_empresasIds}) " +
                $"AND prd01_id IN ({produtosIds}); " +
                "INSERT INTO rel09_prd01xent01 (prd01_id " +
                ",ent01_empresaid " +
                ",rel09_desativado " +
                ",rel09_limitecomissao " +
                ",rel09_limitedesconto " +
                ",rel09_margemlucro " +
                ",rel09_precovenda " +
                ",rel09_permitecomissao " +
                ",rel09_permitedesconto " +
                ",rel09_permitebonificacao" +
                ",rel09_pontobonificacao " +
                ",rel09_quantidademaxima " +
                ",rel09_quantidademinima " +
                ",rel09_converterunidadetributavelvenda " +
                ",rel09_utilizaarredondamentovenda) " +
                "SELECT rpx.prd01_id " +
                ",rex.ent01_id " +
                ",0 " +
                ",0 " +
                ",0 " +
                ",0 " +
                ",rpx.rel09_precovenda " +
                ",0 " +
                ",0 " +
                ",0 " +
                ",0 " +
                ",0 " +
                ",0 " +
                ",0 " +
                ",0 FROM rel09_prd01xent01 rpx " +
                "CROSS JOIN rel01_ent01xtip01 rex " +
                $"WHERE rpx.ent01_empresaid = @EmpresaOrigemId " +
                "AND rex.tip01_id = 'EMP' " +
                $"AND rex.ent01_id IN ({_empresasIds}) " +
                $"AND rpx.prd01_id IN ({produtosIds}); ";

            ExecuteSqlCommand(sSql, CommandType.Text, parameters);
        }

        /// <summary>
        /// Removes a product outright inside one transaction: relation rows, GTINs, costs, price
        /// tiers, custom values, GTIN prices and finally the product row. The relation, GTIN and
        /// cost deletes match the product alone. The price tier, custom value and GTIN price
        /// deletes are also limited to the given company.
        /// </summary>
        void DeleteProductAndDependencies(long produtoid, Guid empresaid)
        {
            using (var transaction = ModelContext.Database.BeginTransaction())
            {
                /*Relacionamentos*/
                ExecuteSqlCommand($"DELETE FROM rel09_prd01xent01 WHERE prd01_id = {produtoid}", CommandType.Text, null);
                ExecuteSqlCommand($"DELETE FROM rel05_prd01xest01 WHERE prd01_id = {produtoid}", CommandType.Text, null);

                /*Relacionamentos que iniciam com "prd"*/
                ExecuteSqlCommand($"DELETE FROM prd02_gtin WHERE prd01_id = {produtoid}", CommandType.Text, null);
                ExecuteSqlCommand($"DELETE FROM prd05_custos WHERE prd01_id = {produtoid}", CommandType.Text, null);
                ExecuteSqlCommand($"DELETE FROM prd09_faixadeprecos WHERE prd01_id = {produtoid} AND ent01_empresaid = '{empresaid}'", CommandType.Text, null);
                ExecuteSqlCommand($"DELETE FROM prd13_valorespersonalizados WHERE prd01_id = {produtoid} AND ent01_id = '{empresaid}'", CommandType.Text, null);
                ExecuteSqlCommand($"DELETE FROM prd12_precosgtin WHERE prd01_id = {produtoid} AND ent01_empresaid = '{empresaid}'", CommandType.Text, null);

                /*Registro principal*/
                ExecuteSqlCommand($"DELETE FROM prd01_produtos WHERE prd01_id =  {produtoid}", CommandType.Text, null);
                // If any statement throws, Commit is never reached, and disposing the uncommitted
                // transaction rolls it back.
                transaction.Commit();
            }
        }

        /// <summary>
        /// Records a cost or price adjustment for each company in the semicolon-separated
        /// ajusteinfo.Empresas list, then applies it. Cost changes rewrite stored costs per
        /// company, price changes can update the listed bicos, and custom prices are updated by
        /// their ids. Returns true, or lets the exception through.
        /// </summary>
        public bool AjusteCustoPreco(ProdutoAjusteCustoPreco ajusteinfo)
        {
            try
            {
                string cSql;
                // Each entry must parse as a Guid, or Guid.Parse throws. Each company gets its own
                // adjustment record before its cost update.
                foreach (var empresaid in ajusteinfo.Empresas.Split(';'))
                {
                    // A separate EstoqueAjustesRepository is created and disposed for every
                    // company, and the adjustment is saved through it.
                    using (var estoquerepository = new EstoqueAjustesRepository())
                    {
                        //salvar registro de ajuste
                        var ajuste = new AjusteEstoque
                        {
                            Data = DateTime.Now,
                            EmpresaId = Guid.Parse(empresaid),
                            Justificativa = ajusteinfo.Justificativa,
                            Produtos = new List<AjusteEstoqueProduto>
                            {
                                new AjusteEstoqueProduto
                                {
                                    // Tipo is matched by substring. "change-custo" fills the cost
                                    // pair and leaves the price pair at 0, and "change-preco" does
                                    // the reverse. MargemLucro is copied in both cases, and UserId
                                    // must have a value or .Value throws.
                                    Custo = ajusteinfo.Tipo.Contains("custo") ? ajusteinfo.Valor : 0,
                                    CustoAnterior = ajusteinfo.Tipo.Contains("custo") ? ajusteinfo.ValorAnterior : 0,
                                    MargemLucro = ajusteinfo.MargemLucro,
                                    PrecoVenda = ajusteinfo.Tipo.Contains("preco") ? ajusteinfo.Valor : 0,
                                    PrecoVendaAnterior = ajusteinfo.Tipo.Contains("preco") ? ajusteinfo.ValorAnterior : 0,
                                    ProdutoId = ajusteinfo.ProdutoId
                                }
                            },
                            UsuarioId = UserId.Value,
                        };

                        estoquerepository.AddOrUpdate(ajuste);
                    }

                    // Only the exact Tipo "change-custo" touches prd05_custos. Every cost row of
                    // the product for this company dated on or after DataCusto gets the new final
                    // cost, formatted with FormatValueDFe at the product's value scale.
                    if (ajusteinfo.Tipo == "change-custo")
                    {
                        //obter o valor em formato americano
                        cSql = "UPDATE prd05_custos SET prd05_custofinal = " + ajusteinfo.Valor.FormatValueDFe(ajusteinfo.EscalaValor) +
                        "WHERE " + $"prd01_id = {ajusteinfo.ProdutoId} AND " +
                        $"ent01_empresaid = '{Guid.Parse(empresaid)}' AND " +
                        $"CAST(prd05_datamovimento AS DATE) >= '{ajusteinfo.DataCusto.Date.ToString("yyyy-MM-dd")}' ";
                        ExecuteSqlCommand(cSql, CommandType.Text, null);
                    }
                }

                // This update runs once after the loop rather than per company, and only for
                // "change-preco" with a non-empty list. ToIdList keeps the ids numeric before they
                // reach the IN clause. The status of the updated rows is set to 'AJS-VPL-PEND'.
                if (ajusteinfo.Tipo == "change-preco" && !string.IsNullOrEmpty(ajusteinfo.Bicos))
                {
                    cSql = "UPDATE cmb02_bicos SET cmb02_valorlitro_nivel0 = " + ajusteinfo.Valor.FormatValueDFe(ajusteinfo.EscalaValor) + ", cmb02_status = 'AJS-VPL-PEND' " +
                            $"WHERE cmb02_id IN ({ToIdList(ajusteinfo.Bicos)})";
                    ExecuteSqlCommand(cSql, CommandType.Text, null);
                }

                // Custom price rows are addressed by their own id, so they are updated whatever
                // company or Tipo was chosen.
                if (ajusteinfo.PrecosPersonalizados != null)
                {
                    foreach (var aux in ajusteinfo.PrecosPersonalizados)
                    {
                        cSql = "UPDATE prd13_valorespersonalizados SET prd13_valor = " + aux.Valor.FormatValueDFe(ajusteinfo.EscalaValor) +
                        " WHERE " +
                        $"prd13_id = {aux.Id}";

                        ExecuteSqlCommand(cSql, CommandType.Text, null);
                    }
                }

                return true;
            }
            catch
            {
                // The catch rethrows the same exception unchanged. This method opens no
                // transaction, so adjustments already saved for earlier companies are not undone
                // here.
                throw;
            }
        }

        /// <summary>
        /// Aplica alteração em massa nos dados de produtos
        /// </summary>
        /// <param name="produtos">Dados dos produtos selecionados</param>
        /// <param name="empresaDestinoIds">Empresa de destino que os produtos serão afetados</param>
        /// <param name="empresaOrigemId">Empresa de origem dos dados dos produtos</param>
        /// <param name="tipoAlteracao">Tipo de alteração que deverá ser realizado</param>
        public bool AplicarAlteracaoEmMassa(List<ProdutoList> produtos, string empresaDestinoIds, string empresaOrigemId, int tipoAlteracao)
        {
            // The int is cast without a range check. Any value outside the three handled cases
            // reaches the default branch and throws.
            ProdutoAlteracaoEmMassaTipo tipo = (ProdutoAlteracaoEmMassaTipo)tipoAlteracao;

            switch (tipo)
            {
                case ProdutoAlteracaoEmMassaTipo.SomentePrecos:
                    // Product ids are joined into a plain list for the SQL builders' IN clauses;
                    // ids 4, 9 and 15 give "4,9,15".
                    var ids = string.Join(",", produtos.Select(i => i.Id).ToList());
                    AlteracaoMassaSomentePrecos(empresaOrigemId, empresaDestinoIds, ids);
                    break;
                case ProdutoAlteracaoEmMassaTipo.Completo:
                    AlteracaoMassaCompleta(empresaOrigemId, empresaDestinoIds, string.Join(",", produtos.Select(i => i.Id).ToList()));
                    break;
                // SemValores reuses the complete copy with valoresZerados set, so margin and sale
                // price arrive as 0 in the destinations.
                case ProdutoAlteracaoEmMassaTipo.SemValores:
                    AlteracaoMassaCompleta(empresaOrigemId, empresaDestinoIds, string.Join(",", produtos.Select(i => i.Id).ToList()), true);
                    break;
                default:
                    throw new Exception("Tipo de alteração não implementado!");
            }

            return true;
        }

        /// <summary>
        /// Looks a product up by its stored code only, not by GTIN. The input is trimmed and
        /// padded, so " 123 " becomes "00000000000123". When nothing matches, it throws or returns
        /// null depending on throwexception, and the error message shows the code as typed.
        /// </summary>
        public ProdutoList CheckProdutoByCodigo(string codigoproduto, bool throwexception = true)
        {
            var codigo = codigoproduto.Trim().PadLeft(14, '0');
            var produto = ModelContext.Produtos.FirstOrDefault(p => p.Codigo == codigo);
            if (produto == null)
            {
                if (throwexception)
                {
                    throw new Exception("Produto com o código " + codigoproduto + " não foi encontrado!");
                }
                return null;
            }
            return new ProdutoList
            {
                Codigo = produto.Codigo,
                CodigoCEST = produto.CodigoCEST,
                CodigoNCM = produto.CodigoNCM,
                Descricao = produto.Descricao,
                EscalaQuantidade = produto.EscalaQuantidade,
                EscalaValorUnitario = produto.EscalaValorUnitario,
                GrupoDescricao = produto.Grupo.Descricao,
                GrupoId = produto.GrupoId,
                Id = produto.Id,
                Insumo = produto.Grupo.Insumo,
                ObterPesoBalanca = produto.ObterPesoBalanca,
                PermiteInformarTotalNaVenda = produto.PermiteInformarTotalNaVenda,
                PermiteVendaSemCusto = produto.PermiteVendaSemCusto,
                PossuiFichaTecnica = produto.PossuiFichaTecnica,
                UnidadeMedidaId = produto.UnidadeMedidaId
            };
        }

        /// <summary>
        /// Turns what an operator typed or scanned into a sale line for the given company: product,
        /// code to show, description, unit price, packaging quantity, and for scale barcodes a
        /// quantity derived from the amount printed in the barcode. With tipooperacao "S", GTIN
        /// prices and quantity tiers are used. Other operations only use the company's registered
        /// price.
        /// </summary>
        public ProdutoList CheckProdutoByCodigo(string empresaid, string codigoproduto, string tipooperacao, decimal quantidade = 1)
        {
            // Null or empty input returns null instead of throwing.
            if (string.IsNullOrEmpty(codigoproduto))
            {
                return null;
            }
            codigoproduto = codigoproduto.Trim();
            string codigoGTIN = null, descricao = null;
            var codigo = codigoproduto.PadLeft(14, '0');
            var empresaId = Guid.Parse(empresaid);
            var valor = decimal.Zero;
            // valor2 holds the amount read from a scale barcode. It stays zero for any other
            // input, and later decides whether a sale quantity is computed.
            decimal valor2 = decimal.Zero;

            var quantidadeembalagem = decimal.One;
            decimal quantidadevenda = decimal.Zero;

            // The first lookup accepts either the padded product code or a GTIN equal to the raw
            // input, so "15" matches code "00000000000015" and a full barcode can match a
            // registered GTIN.
            var produto = ModelContext.Produtos.FirstOrDefault(p => p.Codigo == codigo || p.GTINs.Any(x => x.Id == codigoproduto));
            if (produto == null)
            {
                // An input of 13 or more characters that matched nothing is read by position:
                // characters 2 to 6 give the product code and characters 8 to 12 the amount. For
                // "2000150012500" the code becomes "00000000000015" and the amount text "01250"
                // becomes "012,50".
                if (codigoproduto.Length >= 13)
                {
                    //é código de barra
                    codigo = codigoproduto.Substring(1, 5).PadLeft(14, '0');
                    produto = ModelContext.Produtos.FirstOrDefault(p => p.Codigo == codigo || p.GTINs.Any(x => x.Id == codigoproduto));
                    if (produto == null)
                    {
                        throw new Exception("Produto com o código " + codigo + " não foi encontrado!");
                    }
                    // The comma goes after the third digit and the text is parsed with the current
                    // culture, so where the comma is the decimal separator "012,50" reads as
                    // 12.50. A failed parse throws and shows the text it tried.
                    if (!decimal.TryParse(codigoproduto.Substring(7, 5).Insert(3, ","), out valor2))
                    {
                        throw new Exception("Erro ao obter o valor do produto! (" + codigoproduto.Substring(7, 5).Insert(3, ",") + ")");
                    }
                }
                else
                {
                    throw new Exception("Produto com o código " + codigo + " não foi encontrado!");
                }
            }

            // The company's sales settings for this product. They may be null here and are checked
            // later, or right below for "S".
            var parametrovenda = produto.Empresas.FirstOrDefault(e => e.EmpresaId == empresaId);

            //obter o custo
            var valorcusto = GetCustoAtual(empresaid, produto.Id);

            // Sale operations need company settings before GTIN and tier pricing, because both
            // read from them.
            if (tipooperacao == "S")
            {
                if (parametrovenda == null)
                {
                    throw new Exception("O produto " + produto.Codigo + "-" + produto.Descricao + " não possui informações de venda para a empresa ativa!");
                }

                //verifica se é gtin
                var _gtin = produto.GTINs.FirstOrDefault(x => x.Id == codigoproduto);
                // A GTIN hit is only possible when the raw input equals a GTIN id. It brings its
                // own packaging quantity and, when set, its own description.
                if (_gtin != null)
                {
                    codigoGTIN = _gtin.Id;
                    descricao = !string.IsNullOrEmpty(_gtin.Descricao) ? _gtin.Descricao : null;
                    quantidadeembalagem = _gtin.QuantidadeEmbalagem;

                    // If this GTIN has a price for this company, the GTIN becomes the returned
                    // code and its price the unit price. Without one, the product code is returned
                    // and pricing falls through to tiers or the company price.
                    var _gtinpreco = parametrovenda.PrecosGTIN.FirstOrDefault(x => x.GTINId == codigoGTIN);
                    if (_gtinpreco != null)
                    {
                        codigo = _gtin.Id;
                        valor = _gtinpreco?.PrecoVenda ?? 0;
                    }
                    else
                    {
                        codigo = produto.Codigo; //fica com o código do produto
                    }
                }

                // Tiers are consulted only when no GTIN price was found and more than one unit is
                // requested.
                if (valor == decimal.Zero && quantidade > 1)
                {
                    //verificar faixa de quantidade
                    if (parametrovenda.FaixasDePrecos.Any())
                    {
                        // Picks the tier with the largest threshold not above the quantity. With
                        // tiers at 5 and 10 units, a quantity of 7 takes the 5-unit price and 12
                        // takes the 10-unit price; below 5, no tier applies.
                        var faixaencontrada = parametrovenda.FaixasDePrecos.Where(x => x.Quantidade <= quantidade).OrderByDescending(x => x.Quantidade).FirstOrDefault();
                        if (faixaencontrada != null)
                        {
                            valor = faixaencontrada.ValorUnitario;
                        }
                    }
                }
            }

            //validar descrição do produto
            if (string.IsNullOrEmpty(descricao))
            {
                // Descriptions longer than 60 characters are replaced by the reduced description,
                // which is used as stored.
                descricao = produto.Descricao.Length > 60 ? produto.DescricaoReduzida : produto.Descricao;
            }

            //obter o preço de venda cadastrado na empresa
            if (valor == decimal.Zero)
            {
                // Falls back to the company's sale price, or 0 when the product has no settings
                // for the company.
                valor = parametrovenda?.PrecoVenda ?? decimal.Zero;
            }

            // For non-sale operations, missing company settings are rejected here; sale operations
            // were already checked above.
            if (parametrovenda == null)
            {
                throw new Exception("O produto " + produto.Codigo + "-" + produto.Descricao + " não possui informações de venda para a empresa ativa!");
            }

            //calcular quantidade na venda
            if (valor2 > 0)
            {
                // The sale quantity is the amount divided by the unit price, rounded to the
                // product's quantity scale, so 12.50 at 25.00 with scale 3 gives 0.500. A unit
                // price of 0 makes the decimal division throw DivideByZeroException.
                quantidadevenda = Math.Round(valor2 / valor, produto.EscalaQuantidade);
            }

            // parametrovenda is non-null by this point, so MargemLucro can be read directly.
            // ValorCustoInicial is the cost returned by GetCustoAtual at the current time.
            return new ProdutoList
            {
                Codigo = codigo,
                CodigoCEST = produto.CodigoCEST,
                CodigoGTIN = codigoGTIN,
                CodigoNCM = produto.CodigoNCM,
                Descricao = descricao,
                EscalaQuantidade = produto.EscalaQuantidade,
                EscalaValorUnitario = produto.EscalaValorUnitario,
                GrupoDescricao = produto.Grupo.Descricao,
                Id = produto.Id,
                Insumo = produto.Grupo.Insumo,
                MargemLucro = (double)parametrovenda.MargemLucro,
                ObterPesoBalanca = produto.ObterPesoBalanca && valor2 == decimal.Zero, //verifica pelo obt peso balança e se o código foi diretamente no campo de leitura
                PermiteInformarTotalNaVenda = produto.PermiteInformarTotalNaVenda,
                PermiteVendaSemCusto = produto.PermiteVendaSemCusto,
                PrecoVenda = (double)valor,
                PossuiFichaTecnica = produto.PossuiFichaTecnica,
                QuantidadeEmbalagem = (double)quantidadeembalagem,
                QuantidadeVenda = (double)quantidadevenda,
                UnidadeMedidaId = produto.UnidadeMedidaId,
                ValorCustoInicial = (double)valorcusto
            };
        }

        /// <summary>
        /// Returns true only when the product, matched on its exact stored code with no padding,
        /// has a relation row for the company marked desativado = 1. Any other case returns no row
        /// and so yields false.
        /// </summary>
        public bool CheckProdutoDesativado(string codigoProduto, string empresaId)
        {
            var sSql = "SELECT " +
                "re.rel09_desativado Desativado " +
                "FROM prd01_produtos pp " +
                "INNER JOIN rel09_prd01xent01 re ON re.prd01_id = pp.prd01_id " +
                "AND re.ent01_empresaid = @EmpresaId " +
                "WHERE pp.prd01_codigo = @CodigoProduto " +
                "AND re.rel09_desativado = 1 ";

            return QueryFirstOrDefault<bool>(sSql, new { EmpresaId = empresaId, CodigoProduto = codigoProduto });
        }

        /// <summary>
        /// Runs the SP_Correcao_Custos stored procedure from the given date, either for one company
        /// or for every company relation that is neither deactivated nor blocked.
        /// </summary>
        public bool CorrecaoCustos(string empresaId, DateTime data, bool todasEmpresas = false)
        {
            try
            {
                var parameters = new DynamicParameters();
                // The date is sent as yyyy-MM-dd text, so any time of day in data is dropped.
                parameters.Add("@Data", string.Format("{0:yyyy-MM-dd}", data));
                if (todasEmpresas)
                {
                    var sSqlEmpresas = "SELECT en.ent01_id " +
                                        "FROM dbo.ent01_entidades en " +
                                        "INNER JOIN rel01_ent01xtip01 re ON re.ent01_id = en.ent01_id AND re.tip01_id = 'EMP' " +
                                        "WHERE re.rel01_desativado = 0 " +
                                        "AND re.rel01_bloqueado = 0";

                    // Companies are the entities whose relation has tip01_id 'EMP'. The procedure
                    // is then called once for each company returned.
                    var empresas = Query<Guid>(sSqlEmpresas);
                    foreach (var empresa in empresas)
                    {
                        // DynamicParameters.Add replaces a parameter of the same name, so each
                        // call sends the current company alongside the shared date.
                        parameters.Add("@EmpresaId", empresa);
                        ExecuteSqlCommand("SP_Correcao_Custos", CommandType.StoredProcedure, parameters);
                    }
                }
                else
                {
                    parameters.Add("@EmpresaId", empresaId);
                    ExecuteSqlCommand("SP_Correcao_Custos", CommandType.StoredProcedure, parameters);
                }

                return true;
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a new plain Exception carrying the message chain from
                // FullMessageException, without the original as its inner exception.
                throw new Exception(ex.FullMessageException());
            }
        }

        /// <summary>
        /// Removes a product for a company. When ThereIsMovement finds any use of it, only that
        /// company's relation row is stamped with the exclusion date and user, and the product
        /// stays in place. Otherwise the product and its dependencies are deleted through
        /// DeleteProductAndDependencies. Throws when the id doesn't exist, and returns true
        /// otherwise.
        /// </summary>
        public bool Delete(long produtoid, Guid empresaid)
        {
            var produto = ModelContext.Produtos.FirstOrDefault(e => e.Id == produtoid);

            if (produto == null)
            {
                throw new Exception($"Produto não encontrado! (id: {produtoid})");
            }

            if (ThereIsMovement(produtoid))
            {
                // GETDATE() takes the database server's clock. RestoreProduto clears these same
                // two columns.
                var sSql = "UPDATE rel09_prd01xent01 SET rel09_dataexclusao = GETDATE()" +
                                $", seg02_usuarioexclusaoid = '{UserId}' " +
                                "WHERE " +
                                $"prd01_id = {produtoid} " +
                                $"AND ent01_empresaid = '{empresaid}'";

                ExecuteSqlCommand(sSql, CommandType.Text, null);
            }
            else
            {
                DeleteProductAndDependencies(produtoid, empresaid);
            }

            return true;
        }

        /// <summary>
        /// Builds the scale load for a company: every product flagged prd01_geracargabalanca = 1
        /// that has a relation row for the company, with its group's department code and its
        /// validity days. TipoArquivo is always "MGV6".
        /// </summary>
        public CargaBalancaInfo GetCargaBalancaInfo(string empresaid)
        {

            // The code is cast to an integer, which drops the padding, so "00000000000123" gives
            // 123. The description falls back to prd01_descricao when the scale description is
            // NULL. pvu is the price at two decimals with the point removed, so 12.5 gives "1250".
            var sSql = "SELECT CAST(pp.prd01_codigo AS INTEGER) Codigo " +
                        ",pg.prd03_codigodepartamento CodigoDepartamento " +
                        ",ISNULL(pp.prd01_descricaoBalanca, pp.prd01_descricao) Descricao " +
                        ",REPLACE (CAST(CAST(rpx.rel09_precovenda AS NUMERIC(15, 2)) AS VARCHAR(20)), '.', '') pvu " +
                        ",pp.prd01_validadedias ValidadeDias " +
                        "FROM prd01_produtos pp " +
                        "INNER JOIN rel09_prd01xent01 rpx ON rpx.prd01_id = pp.prd01_id" +
                        "\tAND rpx.ent01_empresaid = @EmpresaId " +
                        "INNER JOIN prd03_grupos pg ON pg.prd03_id = pp.prd03_id " +
                        "WHERE pp.prd01_geracargabalanca = 1;";

            var produtos = Query<CargaBalancaProduto>(sSql, new { EmpresaId = empresaid });

            return new CargaBalancaInfo { Produtos = produtos, TipoArquivo = "MGV6" };
        }

        /// <summary>
        /// Lists a company's active products for a combo, ordered by code, with optional filters
        /// appended as extra AND clauses. CapacidadeMaxima sums the maximum allowed quantity of the
        /// company's stock volumes for each product, and is NULL when there are none.
        /// </summary>
        public object GetComboProduto(string empresaId, string grupoId = "", bool isCombustivel = false, string idProdutoSelecionadoEstoque = "", string purgeIds = "")
        {
            var sSql = $"SELECT prod.prd01_id AS Id " +
                $",prod.prd01_codigo AS Codigo " +
                $",prod.prd01_descricao AS Nome " +
                $",UPPER(CONCAT(prod.prd01_codigo, ' - ', prod.prd01_descricao)) AS Descricao " +
                $",prod.prd01_escalaquantidade AS EscalaQuantidade " +
                $",prod.prd01_escalavalorunitario AS EscalaValorUnitario " +
                $",re.rel09_precovenda AS PrecoVenda " +
                $",(SELECT SUM (ev.est09_quantidademaximapermitida) FROM est01_estoques ee " +
                $"INNER JOIN est09_volumes ev ON ev.est01_id = ee.est01_id " +
                $"WHERE ee.prd01_id = prod.prd01_id AND ee.ent01_empresaid = @EmpresaId) CapacidadeMaxima " +
                $"FROM prd01_produtos prod " +
                $"INNER JOIN prd03_grupos grp ON grp.prd03_id = prod.prd03_id " +
                $"INNER JOIN rel09_prd01xent01 re ON (re.prd01_id = prod.prd01_id AND re.ent01_empresaid = @EmpresaId) " +
                $"WHERE re.ent01_empresaid = @EmpresaId " +
                $"AND re.rel09_desativado = 0 ";

            // isCombustivel keeps only groups whose type equals TipoProduto.Combustivel.
            if (isCombustivel) { sSql += $" AND grp.tip04_id = {(int)TipoProduto.Combustivel} "; }
            if (!string.IsNullOrEmpty(grupoId)) { sSql += " AND prod.prd03_id = @GrupoId "; }
            // Excludes products that already have a stock in this company, except the id passed
            // in, which stays in the list.
            if (!string.IsNullOrEmpty(idProdutoSelecionadoEstoque)) { sSql += " AND prod.prd01_id NOT IN (SELECT est.prd01_id FROM est01_estoques est WHERE (est.ent01_empresaid = @EmpresaId) AND (est.prd01_id <> @IdProdutoSelecionadoEstoque))"; }
            // purgeIds goes through ToIdList, so every id must be a whole number. Those products
            // are removed from the result.
            if (!string.IsNullOrEmpty(purgeIds)) { sSql += $" AND prod.prd01_id NOT IN ({ToIdList(purgeIds)}) "; }
            sSql += " ORDER BY prod.prd01_codigo ";

            return Query<object>(sSql, new { EmpresaId = empresaId, GrupoId = grupoId, IdProdutoSelecionadoEstoque = idProdutoSelecionadoEstoque }).ToList();
        }

        /// <summary>
        /// Lists a product's GTINs as id, packaging quantity and "id - DESCRIPTION".
        /// quantidademaiorqueum keeps only packagings of more than one unit. somentegtinsemprecos
        /// keeps GTINs with no prd12_precosgtin row, detected by the LEFT JOIN's NULL. Without that
        /// filter, a GTIN appears once for each matching price row.
        /// </summary>
        public List<ComboProdutoGTIN> GetComboProdutoGTINs(int produtoid, bool quantidademaiorqueum = false, bool somentegtinsemprecos = false)
        {

            var sSql = "SELECT pg.prd02_id Id " +
                        ",pg.prd02_quantidadeembalagem Quantidade " +
                        ",pg.prd02_id  + ' - ' + UPPER(pg.prd02_descricao) Descricao " +
                        "FROM prd02_gtin pg " +
                        "LEFT JOIN prd12_precosgtin ppg ON ppg.prd02_id = pg.prd02_id " +
                        $"WHERE pg.prd01_id = {produtoid}";

            if (quantidademaiorqueum) { sSql += " AND pg.prd02_quantidadeembalagem > 1"; }
            if (somentegtinsemprecos) { sSql += " AND ppg.prd02_id IS NULL"; }

            return Query<ComboProdutoGTIN>(sSql).ToList();
        }

        /// <summary>
        /// Obtém dados de correspondência do produto do DFe
        /// </summary>
        /// <param name="codigogtin">Código de barra comercial</param>
        /// <param name="codigogtintrib">Código de barra tributável</param>
        /// <param name="codigo">Código na nota fiscal</param>
        /// <param name="fornecedorreferencia">Fornecedor/Referência para busca dos códigos de referência cadastrado do produto</param>
        public object GetCorrespondenciaDFe(string codigogtin, string codigogtintrib, string codigo, string fornecedorreferencia)
        {
            if (!string.IsNullOrEmpty(fornecedorreferencia))
            {
                var sSql = $"SELECT pp.prd01_codigo Codigo, pp.prd01_descricao Descricao, pp.prd01_id Id, pp.cad01_id UnidadeMedidaId FROM prd01_produtos pp " +
                    $"LEFT JOIN prd02_gtin pg ON pg.prd01_id = pp.prd01_id " +
                    $"LEFT JOIN prd10_codigosreferencia pcr ON pcr.prd01_id = pp.prd01_id " +
                    "WHERE pg.prd02_id = @CodigoGtin OR pg.prd02_id = @CodigoGtinTrib OR (pcr.prd10_codigo = @Codigo AND pcr.prd10_codigoFornecedor = @FornecedorReferencia)";
                return QueryFirstOrDefault<object>(sSql, new { CodigoGtin = codigogtin, CodigoGtinTrib = codigogtintrib, Codigo = codigo, FornecedorReferencia = fornecedorreferencia });
            }
            else
            {
                var sSql = $"SELECT pp.prd01_codigo Codigo, pp.prd01_descricao Descricao, pp.prd01_id Id, pp.cad01_id UnidadeMedidaId FROM prd01_produtos pp " +
                    "WHERE (pp.prd01_codigo = @Codigo)";
                return QueryFirstOrDefault<object>(sSql, new { Codigo = codigo });
            }
        }

        /// <summary>
        /// Fills product matches into each item of a fiscal document in place. Items are numbered
        /// 1, 2, 3 and so on in list order. Each item is matched first on description and code
        /// together, and failing that on description, ANP code or GTIN, any one of which is enough.
        /// A match overwrites the item's id, code, ANP code and description with the registered
        /// values; no match sets ProdutoId to null.
        /// </summary>
        public void GetProdutosXmlSistema(ref DFInformacao df)
        {
            var x = 0;
            foreach (var item in df.Produtos)
            {
                // Ids are reassigned from 1 on every call, whatever the items carried before.
                item.Id = ++x;

                var sSql = $"SELECT pp.prd01_id Id " +
                            ",pp.prd01_codigo Codigo " +
                            ",pp.prd01_codigoANP CodigoANP " +
                            ",pp.prd01_descricao Descricao " +
                            "FROM prd01_produtos pp WHERE pp.prd01_descricao = @ProdutoDescricao AND pp.prd01_codigo = @ProdutoCodigo";

                var produto = QueryFirstOrDefault<BaseModels.Produtos.Produto>(sSql, new { item.ProdutoDescricao, item.ProdutoCodigo });
                if (produto == null)
                {
                    sSql = $"SELECT pp.prd01_id Id " +
                            ",pp.prd01_codigo Codigo " +
                            ",pp.prd01_codigoANP CodigoANP " +
                            ",pp.prd01_descricao Descricao " +
                            "FROM prd01_produtos pp LEFT JOIN prd02_gtin gt ON gt.prd01_id = pp.prd01_id WHERE pp.prd01_descricao = @ProdutoDescricao OR pp.prd01_codigoANP = @CodigoANP OR gt.prd02_id = @CodigoGTIN ";

                    // The looser query can hit several products; the first row returned is taken.
                    produto = QueryFirstOrDefault<BaseModels.Produtos.Produto>(sSql, new { item.ProdutoDescricao, item.CodigoANP, item.CodigoGTIN });
                }

                if (produto != null)
                {
                    item.ProdutoId = produto.Id;
                    item.ProdutoCodigo = produto.Codigo;
                    item.CodigoANP = produto.CodigoANP;
                    item.ProdutoDescricao = produto.Descricao;
                }
                else
                {
                    item.ProdutoId = null;
                }
            }
        }

        /// <summary>
        /// Cost as of dataCusto, or now when it is omitted, computed by the database function
        /// FN_CustoAtualProduto. GetFunctionCall builds the call text around the three named
        /// parameters.
        /// </summary>
        public decimal GetCustoAtual(string empresaid, int produtoid, DateTime? dataCusto = null)
        {
            if (!dataCusto.HasValue)
            {
                dataCusto = DateTime.Now;
            }
            var f = ModelContext.GetFunctionCall("FN_CustoAtualProduto", "@EmpresaId, @ProdutoId, @Data");
            return QueryFirstOrDefault<decimal>(f, new { EmpresaId = empresaid, ProdutoId = produtoid, Data = dataCusto });
        }

        /// <summary>
        /// Products with available quantity above zero in one stock, exposed for OData paging and
        /// filtering through ToODataSource.
        /// </summary>
        public ODataSource<ProdutoEstoqueList> GetEstoqueProdutos(Guid estoqueid, ODataQueryOptions<ProdutoEstoqueList> options)
        {
            var sSql = "SELECT pp.prd01_codigo AS ProdutoCodigo,UPPER (pp.prd01_descricao) AS ProdutoDescricao,pp.prd01_id AS ProdutoId " +
                $",rpx.rel05_quantidadedisponivel AS QuantidadeDisponivel FROM prd01_produtos pp INNER JOIN rel05_prd01xest01 rpx ON rpx.prd01_id = pp.prd01_id " +
                $"WHERE rpx.rel05_quantidadedisponivel > 0 " +
                $"AND rpx.est01_id = '{estoqueid}'";

            return ToODataSource<ProdutoEstoqueList>(sSql, options);
        }

        /// <summary>
        /// Carrega lista apenas dos insumos para seleção
        /// </summary>
        /// <param name="grupoid">Código do grupo que deverão ser carregados os insumos</param>
        public IEnumerable<ProdutoList> GetInsumosList(int grupoid)
        {
            // Group 0 returns an empty sequence without touching the database. Otherwise the query
            // lists products whose group has grupoid as its parent (prd03_grupoid) and is marked
            // prd03_insumo = 1, not products placed directly in grupoid.
            if (grupoid == 0) return Enumerable.Empty<ProdutoList>();
            var sSql = "SELECT pp.prd01_id AS Id" +
                $",pp.prd01_codigo AS Codigo " +
                $",pp.prd01_descricao AS Descricao " +
                $",pg.prd03_descricao AS GrupoDescricao " +
                $",pp.cad01_id AS UnidadeMedida " +
                $"FROM prd01_produtos pp " +
                $"INNER JOIN prd03_grupos pg " +
                $"ON pg.prd03_id = pp.prd03_id WHERE pg.prd03_grupoid = {grupoid} " +
                $"AND pg.prd03_insumo = 1";

            return Query<ProdutoList>(sSql);
        }

        /// <summary>
        /// Returns the conversion rule between a purchase unit and the product, as factor and
        /// operation. GetProdutoSearchData calls it when an invoice unit differs from the product's
        /// unit, and Search labels operation "D" as Divide and any other as Multiplica.
        /// </summary>
        public ProdutoFatorEquivalencia GetFatorEquivalencia(int produtoid, string unidadecompra)
        {
            var sSql = "SELECT puc.prd06_fatorequivalencia Fator " +
                        ",puc.prd06_operacao Operacao " +
                        "FROM prd06_unidadesconversoes puc " +
                        $"WHERE puc.prd01_id = {produtoid} " +
                        "AND puc.prd06_unidadecompra = @UnidadeCompra";

            return QueryFirstOrDefault<ProdutoFatorEquivalencia>(sSql, new { UnidadeCompra = unidadecompra });
        }

        /// <summary>
        /// Products offered to the loyalty program for a company: priced above zero, not in a
        /// use-and-consumption group, and either only group type 1 (combustivel true) or every
        /// other type. idsprodutos, when given, passes through ToIdList to restrict the ids. The
        /// INNER JOIN to rel05 leaves out products without a stock relation, and Qtde sums
        /// quantidadedisponivel over the joined rel05 rows.
        /// </summary>
        public List<ProdutosAD> GetListaProgramaFidelidade(Guid empresaid, bool combustivel, string[] idsprodutos)
        {
            var sSql = "SELECT pp.prd01_codigo ProdutoCodigo" +
                        ",pp.prd01_id ProdutoId" +
                        ",pp.prd01_descricao ProdutoNome" +
                        ",rp.rel09_precovenda ValorUnitario" +
                        ",IIF(rp.rel09_desativado = 0, 1, 0) IsAtivo" +
                        ",pp.prd01_codigoANP ProdutoANP" +
                        ",(SELECT TOP(1) pg.prd02_id FROM dbo.prd02_gtin pg " +
                        "WHERE pg.prd01_id = pp.prd01_id " +
                        "ORDER BY pg.prd01_id) ProdutoBarCode" +
                        ",pp.aux04_id ProdutoNCM" +
                        ",IIF(pgs.tip04_id = 1, 1, 0) IsCombustivel" +
                        ", SUM (rpe.rel05_quantidadedisponivel) Qtde " +

                        "FROM dbo.prd01_produtos pp" +
                        " INNER JOIN dbo.prd03_grupos pgs ON pgs.prd03_id = pp.prd03_id" +
                        " INNER JOIN dbo.rel09_prd01xent01 rp ON rp.prd01_id = pp.prd01_id" +
                        " INNER JOIN dbo.rel05_prd01xest01 rpe ON rpe.prd01_id = pp.prd01_id" +

                        $" WHERE rp.ent01_empresaid = '{empresaid}'" +
                        "AND pgs.prd03_usoconsumo = 0" +
                        " AND rp.rel09_precovenda > 0" +
                        $" AND pgs.tip04_id {(combustivel ? "=" : "<>")} 1 " +
                        (idsprodutos != null ? $"AND pp.prd01_id IN ({ToIdList(string.Join(",", idsprodutos))}) " : " ") +
                        "GROUP BY pp.prd01_id, pp.prd01_codigo, pp.prd01_descricao, rp.rel09_desativado, rp.rel09_precovenda, " +
                        "pp.prd01_codigoANP, pp.aux04_id, pgs.tip04_id;";

            var lista = Query<ProdutosAD>(sSql);

            if (lista == null)
            {
                return null;
            }

            return lista.ToList();
        }

        /// <summary>
        /// Complementary sale price for a product in a company. A missing relation row throws, and
        /// an empty type or zero value gives 0. Type "P" adds a percentage over the current cost:
        /// cost 10.00 with value 25 gives 10.00 + 2.50 = 12.50, and a zero cost throws. Type "V"
        /// returns the value itself, and any other type gives 0.
        /// </summary>
        public decimal GetPrecoComplementar(string empresaid, int produtoid)
        {
            var sSql = "SELECT rp.rel09_tipovendacomplementar TipoVendaComplementar" +
                        ", rp.rel09_valorvendacomplementar ValorVendaComplementar " +
                        "FROM rel09_prd01xent01 rp "
                        + "WHERE rp.ent01_empresaid = @EmpresaId "
                        + $"AND rp.prd01_id = {produtoid}";
            var relprodutoempresa = QueryFirstOrDefault<REL09_PRD01XENT01>(sSql, new { EmpresaId = empresaid }) ?? throw new Exception($"Parâmetros de venda do produto não encontrados para a empresa atual! (Id: {produtoid})");
            if (string.IsNullOrEmpty(relprodutoempresa.TipoVendaComplementar) || relprodutoempresa.ValorVendaComplementar == 0)
            {
                return 0;
            }

            decimal custo;
            switch (relprodutoempresa.TipoVendaComplementar)
            {
                case "P":
                    custo = GetCustoAtual(empresaid, produtoid);
                    if (custo == 0) { throw new Exception($"Produto sem valor de custo válido! (Id: {produtoid})"); }
                    return custo + (custo * (relprodutoempresa.ValorVendaComplementar / 100));
                case "V":
                    return relprodutoempresa.ValorVendaComplementar;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Every distinct non-null brand across all products, regardless of company.
        /// </summary>
        public List<string> GetMarcas()
        {
            var sSql = "SELECT DISTINCT pp.prd01_marca Descricao FROM prd01_produtos pp WHERE pp.prd01_marca IS NOT NULL;";

            return Query<string>(sSql).ToList();
        }

        /// <summary>
        /// Brand choices for a company: a '%' / 'TODAS' row plus the distinct upper-cased brands of
        /// linked products, with null and empty brands left out.
        /// </summary>
        public List<SimpleCombo<string>> GetMarcas(string empresaid)
        {
            var sSql = "SELECT '%' Id " +
                ",'TODAS' Descricao " +
                "UNION ALL " +
                "SELECT DISTINCT UPPER(pp.prd01_marca) Id, UPPER (pp.prd01_marca) Descricao " +
                "FROM prd01_produtos pp " +
                "INNER JOIN rel09_prd01xent01 rpx ON rpx.prd01_id = pp.prd01_id " +
                "WHERE rpx.ent01_empresaid = @EmpresaId " +
                "AND pp.prd01_marca IS NOT NULL AND pp.prd01_marca <> '';";

            return Query<SimpleCombo<string>>(sSql, new { EmpresaId = empresaid }).ToList();
        }

        /// <summary>
        /// Exact code match, so callers must pass the fourteen-digit stored form. Returns the first
        /// row, or null.
        /// </summary>
        public object GetProdutoDataByCodigo(string codigo)
        {
            var sSql = "SELECT pp.prd01_codigo Codigo ,UPPER(pp.prd01_descricao) Descricao, pp.prd01_id Id FROM prd01_produtos pp WHERE pp.prd01_codigo = @Codigo ";

            return Query<object>(sSql, new { Codigo = codigo }).FirstOrDefault();
        }

        /// <summary>
        /// Obtém produtos de um grupo para composição de cardápio de autoatendimento
        /// </summary>
        /// <param name="empresaid">Empresa</param>
        /// <param name="grupoid">Grupo</param>
        /// <param name="descricao">Descrição do produto</param>
        public object GetProdutosByGrupo(Guid empresaid, int grupoid, string descricao = "")
        {
            // Lists products placed directly in grupoid that have a relation row for the company,
            // with reduced description, price and a constant ToSalle of 1.
            var sSql = $"SELECT pp.prd01_codigo Codigo " +
                    ",UPPER(pp.prd01_descricaoReduzida)  Descricao " +
                    ",pp.prd01_escalaquantidade EscalaQuantidade " +
                    ",pp.prd01_obterpesobalanca ObterPesoBalanca " +
                    ",pp.prd03_id ParentId " +
                    ",1 ToSalle " +
                    ",rel09_precovenda ValorUnitario " +
                    "FROM prd01_produtos pp " +
                    $"INNER JOIN rel09_prd01xent01 rpx ON rpx.prd01_id = pp.prd01_id WHERE rpx.ent01_empresaid = '{empresaid}' " +
                    $"AND pp.prd03_id = {grupoid} ";

            if (!string.IsNullOrEmpty(descricao))
            {
                // descricao filters by substring of the reduced description and is sent as a
                // parameter.
                sSql += "AND pp.prd01_descricaoReduzida LIKE '%' + @Descricao + '%'";
            }

            return Query<object>(sSql, new { Descricao = descricao });
        }

        public IEnumerable<SimpleCombo<int>> GetProdutosDualList(string empresaid, string grupos, string tipos)
        {
            // Active products of a company as id and "code - DESCRIPTION". Although rel09 is LEFT
            // JOINed, the WHERE on rel09_desativado drops products without a row for the company,
            // because that column is NULL for them.
            var sSql = $"SELECT pp.prd01_id Id,CONCAT(pp.prd01_codigo, ' - ', UPPER(pp.prd01_descricao)) Descricao " +
                       $"FROM prd01_produtos pp " +
                       $"LEFT JOIN rel09_prd01xent01 rpx ON rpx.prd01_id = pp.prd01_id " +
                       " AND rpx.ent01_empresaid = @EmpresaId " +
                       $"INNER JOIN prd03_grupos pg ON pg.prd03_id = pp.prd03_id " +
                       $"WHERE rpx.rel09_desativado = 0 ";

            // '%' or empty means no filter. Otherwise the comma-separated ids go through ToIdList
            // and must be numeric.
            if (!string.IsNullOrEmpty(grupos) && grupos != "%" && grupos != "%") { sSql += $" AND pp.prd03_id IN ({ToIdList(grupos)})"; }
            if (!string.IsNullOrEmpty(tipos) && tipos != "%" && tipos != "%") { sSql += $" AND pg.tip04_id IN ({ToIdList(tipos)})"; }

            return Query<SimpleCombo<int>>(sSql, new { EmpresaId = empresaid });
        }

        public IEnumerable<ProdutoList> GetProdutosList(string empresaid, TipoProduto tipo)
        {
            // Active products of the company with margin, price and complementary price. Only
            // products with a relation row remain, for the same reason as in GetProdutosDualList.
            var sSql = "SELECT pp.prd01_id AS Id" +
                $",pp.prd01_codigo AS Codigo " +
                $",pp.prd01_descricao AS Descricao " +
                $",pg.prd03_descricao AS GrupoDescricao " +
                $",rpx.rel09_margemlucro MargemLucro " +
                $",rpx.rel09_precovenda PrecoVenda " +
                $",rpx.rel09_valorvendacomplementar PrecoVendaComplementar " +
                $",pp.cad01_id AS UnidadeMedida " +
                $"FROM prd01_produtos pp " +
                $"INNER JOIN prd03_grupos pg ON pg.prd03_id = pp.prd03_id " +
                "LEFT JOIN rel09_prd01xent01 rpx ON rpx.prd01_id = pp.prd01_id AND rpx.ent01_empresaid = @EmpresaId " +
                $"WHERE rpx.rel09_desativado = 0 ";

            // Combustivel requires a technical sheet and a non-input group, Insumo requires a
            // grade and an input group, and Industrializacao only an input group. Any other type
            // adds no filter.
            switch (tipo)
            {
                case TipoProduto.Combustivel:
                    sSql += $" AND pp.prd01_possuifichatecnica = 1 AND pg.prd03_insumo = 0";
                    break;
                case TipoProduto.Insumo:
                    sSql += $" AND pp.prd01_possuigrade = 1 AND pg.prd03_insumo = 1";
                    break;
                case TipoProduto.Industrializacao:
                    sSql += $" AND pg.prd03_insumo = 1";
                    break;
            }

            return Query<ProdutoList>(sSql, new { EmpresaId = empresaid });
        }

        public IEnumerable<ProdutoList> GetProdutosList(string empresaid, int grupoid = 0, string searchvalue = "", bool venda = false, int tipoProdutoId = 0)
        {
            // Returns at most 200 rows. tipoProdutoId filters on the group type. grupoid and
            // searchvalue only apply when venda is true. Without venda, products with no relation
            // row for the company are kept, with NULL price fields.
            var sSql = $"SELECT TOP(200) " +
                $"pp.prd01_codigo Codigo " +
                $",CONCAT(pp.prd01_codigo, ' - ', UPPER(pp.prd01_descricao)) CodigoDescricao " +
                $",pp.prd01_descricao Descricao " +
                $",pp.prd01_descricaoReduzida DescricaoReduzida " +
                $",pp.prd07_id FichaTecnicaId " +
                $",pg.prd03_descricao GrupoDescricao " +
                $",pp.cad01_id UnidadeMedidaId " +
                $",pp.prd01_id Id " +
                $",CASE WHEN pft.prd07_permitecustomizar IS NOT NULL THEN pft.prd07_permitecustomizar ELSE 0 END PermiteCustomizar " +
                $",rpx.rel09_margemlucro MargemLucro " +
                $",rpx.rel09_precovenda PrecoVenda " +
                $",rpx.rel09_valorvendacomplementar PrecoVendaComplementar " +
                $",pp.prd01_obterpesobalanca ObterPesoBalanca " +
                $",pp.prd01_escalaquantidade EscalaQuantidade " +
                $"FROM prd01_produtos pp " +
                $"LEFT JOIN rel09_prd01xent01 rpx ON rpx.prd01_id = pp.prd01_id " +
                " AND rpx.ent01_empresaid = @EmpresaId " +
                $"INNER JOIN prd03_grupos pg ON pg.prd03_id = pp.prd03_id " +
                $"LEFT JOIN prd07_fichastecnicas pft ON pp.prd07_id = pft.prd07_id ";

            if (tipoProdutoId != 0)
            {
                sSql += $"WHERE " +
                $"pg.tip04_id = {tipoProdutoId} ";
            }

            if (venda)
            {
                // The first condition opens WHERE and later ones join with AND. The check looks
                // for "WHERE" anywhere in the text built so far.
                sSql += !sSql.Contains("WHERE") ? "WHERE " : " AND ";
                sSql += "rpx.rel09_desativado = 0 ";
                if (grupoid > 0)
                {
                    sSql += $" AND pp.prd03_id = {grupoid}";
                }
                if (!string.IsNullOrEmpty(searchvalue))
                {
                    // Matches code, description or reduced description by substring, or a GTIN by
                    // exact value.
                    sSql += " AND (pp.prd01_codigo LIKE '%' + @SearchValue + '%' " +
                        " OR pp.prd01_descricao LIKE '%' + @SearchValue + '%' " +
                        " OR pp.prd01_descricaoReduzida LIKE '%' + @SearchValue + '%'" +
                        " OR pp.prd01_id IN (SELECT g.prd01_id FROM prd02_gtin g WHERE g.prd02_id = @SearchValue)) ";
                }
                // Sale lists also leave out input and use-and-consumption groups.
                sSql += " AND pg.prd03_insumo = 0 AND pg.prd03_usoconsumo = 0 ";
            }

            return Query<ProdutoList>(sSql, new { EmpresaId = empresaid, SearchValue = searchvalue });
        }

        /// <summary>
        /// Builds a grouped query on View_Search_Produtos for a company and hands it to
        /// ToODataSource. venda picks Estoque_Saida instead of Estoque_Entrada as the Estoque
        /// column and adds the sale filters. Extra conditions are collected in lstWhere and placed
        /// in the {0} slot.
        /// </summary>
        public ODataSource<ProdutoList> GetProdutosSearch(string empresaid, ODataQueryOptions<ProdutoList> options, bool venda = false, string produtoGrupoId = "", string tipoProdutoId = "", string queryfilter = "")
        {
            var lstWhere = new List<string>();
            var estoqueId = "";

            // A queryfilter mentioning EstoqueId is split on '=' and the second piece, trimmed, is
            // kept. That filter is not added to the WHERE list below.
            if (queryfilter != null && queryfilter.Contains("EstoqueId"))
            {
                estoqueId = queryfilter.Split('=')[1].Trim();
            }

            var sSql = "SELECT EmpresaId, Id, Codigo, Descricao, Insumo, GrupoDescricao, ProdutoGrupoId, PrecoVenda, " +
                        (venda ? "Estoque_Saida" : "Estoque_Entrada") + " AS Estoque, Estoque_Entrada, Estoque_Saida, Estoque_Intermediario, " +
                        " TipoProdutoId, UnidadeMedidaId, PossuiFichaTecnica " +
                        ", PermiteDesconto, LimiteDesconto, PermiteComissao, LimiteComissao " +
                        "FROM View_Search_Produtos ";

            // The doubled braces leave a literal {0} in the text, which string.Format fills later
            // with the extra conditions or with nothing. Guid.Parse both checks empresaid and
            // writes it in canonical form.
            sSql += $"WHERE EmpresaId = '{Guid.Parse(empresaid)}' {{0}} " +
                $"GROUP BY EmpresaId, " +
                $"Id, " +
                $"Codigo, " +
                $"Descricao, " +
                $"Estoque_Entrada, " +
                $"Estoque_Saida, " +
                $"Estoque_Intermediario, " +
                $"Insumo, " +
                $"GrupoDescricao, " +
                $"ProdutoGrupoId, " +
                $"PrecoVenda, " +
                $"TipoProdutoId, " +
                $"UnidadeMedidaId, " +
                $"PossuiFichaTecnica " +
                $", PermiteDesconto" +
                $", LimiteDesconto" +
                $", PermiteComissao" +
                $", LimiteComissao ";

            if (!string.IsNullOrEmpty(tipoProdutoId))
            {
                // int.Parse keeps this id numeric; a non-numeric value throws FormatException.
                lstWhere.Add($"TipoProdutoId = {int.Parse(tipoProdutoId)} ");
            }

            if (venda)
            {
                // Sale searches keep active products outside input and use-and-consumption groups
                // that either allow entering a total or have a price above zero.
                lstWhere.Add($"Desativado = 0 AND Insumo = 0 AND UsoConsumo = 0 AND ((PermiteInformarTotalNaVenda = 1) OR (PermiteInformarTotalNaVenda = 0 AND PrecoVenda > 0))");
            }
            if (!string.IsNullOrEmpty(produtoGrupoId))
            {
                lstWhere.Add($"ProdutoGrupoId = {int.Parse(produtoGrupoId)} ");
            }

            if (!string.IsNullOrEmpty(queryfilter) && !queryfilter.Contains("EstoqueId"))
            {
                // Any other queryfilter is appended verbatim as one more condition.
                lstWhere.Add(queryfilter ?? "");
            }

            if (lstWhere.Any())
            {
                // For example, tipoProdutoId "2" with venda false gives "WHERE EmpresaId = '…' AND
                // TipoProdutoId = 2 GROUP BY …".
                sSql = string.Format(sSql, "AND " + string.Join(" AND ", lstWhere));
            }
            else
            {
                sSql = string.Format(sSql, string.Empty);
            }

            return ToODataSource<ProdutoList>(sSql, options);
        }

        /// <summary>
        /// Sale-time lookup returning a ProdutoData. It resolves the product id from a code, GTIN
        /// or scale barcode and loads the product as JSON. For sale operations ("S") it adds stock,
        /// a tier price or a barcode-derived quantity, cost and complementary price. For every
        /// operation it adds the LMC flag and the unit conversion factor. args.ProdutoId and
        /// args.Quantidade are written back into args.
        /// </summary>
        public ProdutoData GetProdutoSearchData(ProdutoSearchParams args)
        {
            var contador = 0;
            var empresaid = args.Empresaid;

            var codigoproduto = args.ProdutoCodigo;
            decimal valor2 = 0;
            string codigo = null;

            // The movement date defaults to now and is used for the stock, cost and LMC lookups.
            var dataMovimento = args.DataMovimento ?? DateTime.Now;

            string sSql;

            // When the caller supplies ProdutoId, the code search is skipped and the given code
            // later replaces the loaded one.
            if (args.ProdutoId == null)
            {
                if (string.IsNullOrEmpty(args.ProdutoCodigo))
                {
                    return null;
                }
                var codigoPesquisa = args.ProdutoCodigo.PadLeft(14, '0');

                // Makes at most two passes. Pass 0 looks up the padded input. If that fails and
                // the input has 13 or more characters, pass 1 looks up the code taken from
                // characters 2 to 6. Shorter inputs repeat the same search on pass 1.
                while (contador < 2)
                {
                    sSql = "SELECT " +
                                $"pp.prd01_id " +
                                "FROM " +
                                "prd01_produtos pp " +
                                "INNER JOIN prd03_grupos pg ON pg.prd03_id = pp.prd03_id " +
                                "LEFT JOIN prd02_gtin pgtin ON pgtin.prd01_id = pp.prd01_id " +
                                "WHERE (pp.prd01_codigo = @Codigo OR pgtin.prd02_id = @ProdutoCodigo) ";

                    if (args.TipoId != null)
                    {
                        sSql += $"AND pg.tip04_id = {args.TipoId}";
                    }

                    // The GTIN comparison always uses the raw input, so a registered GTIN can
                    // match on either pass.
                    args.ProdutoId = QueryFirstOrDefault<int?>(sSql, new { Codigo = codigoPesquisa, args.ProdutoCodigo });
                    if (args.ProdutoId != null)
                    {
                        // A hit on pass 0 ends the search with no amount. A hit on pass 1 means
                        // the input was a scale barcode, and its amount must parse.
                        if (contador != 1)
                        {
                            break;
                        }
                        // Same layout as in CheckProdutoByCodigo: "2000150012500" gives "012,50",
                        // read as 12.50 on a culture where the comma is the decimal separator.
                        var valorQtdeStr = args.ProdutoCodigo.Substring(7, 5).Insert(3, ",");
                        if (decimal.TryParse(valorQtdeStr, out valor2))
                            break;
                        else
                            throw new Exception($"Erro ao obter o valor do produto! ({valorQtdeStr})");
                    }
                    if (args.ProdutoCodigo.Length >= 13)
                    {
                        // Characters 2 to 6 are padded to the stored form, so "2000150012500"
                        // searches for "00000000000015".
                        codigoPesquisa = args.ProdutoCodigo.Substring(1, 5).PadLeft(14, '0');
                    }
                    contador++;
                }
            }
            else
            {
                codigo = args.ProdutoCodigo;
            }

            if (args.ProdutoId == null)
            {
                throw new Exception($"Produto com o código {args.ProdutoCodigo} não foi encontrado!");
            }

            // ProdutoData.GetSqlQuery supplies the select, built from the company id and the code.
            // FOR JSON PATH, WITHOUT_ARRAY_WRAPPER makes SQL Server return one JSON object instead
            // of an array, which JsonQuery turns into ProdutoData.
            sSql = ProdutoData.GetSqlQuery(empresaid, codigoproduto) +
                $" WHERE pp.prd01_id = {args.ProdutoId} " +
                $"FOR JSON PATH, WITHOUT_ARRAY_WRAPPER;";

            // No JSON result throws, with the code as the caller gave it.
            var produtoData = JsonQuery<ProdutoData>(sSql) ?? throw new Exception($"Produto com o código {args.ProdutoCodigo} não foi encontrado!");
            // When the loaded data carries no EmpresaId, the requested company is used so the
            // queries that follow have one.
            if (string.IsNullOrEmpty(produtoData.EmpresaId))
            {
                produtoData.EmpresaId = empresaid;
            }

            if (args.TipoOperacao == "S")
            {
                // Because of the fallback just above, this throws only when args.Empresaid was
                // itself null or empty.
                if (string.IsNullOrEmpty(produtoData.EmpresaId))
                {
                    throw new Exception($"O produto {produtoData.Codigo}-{produtoData.Descricao} não possui informações de venda para a empresa ativa!");
                }

                #region Obter Saldo em Estoque

                // Stock lookup for the product in the company and the optional EstoqueId. No row
                // counts as zero stock at the movement date.
                sSql = ProdutoEstoqueInfo.GetSqlQuery(produtoData.Id, produtoData.EmpresaId, args.TipoOperacao, args.EstoqueId);
                produtoData.EstoqueInfo = QueryFirstOrDefault<ProdutoEstoqueInfo>(sSql);
                if (produtoData.EstoqueInfo == null)
                {
                    produtoData.EstoqueInfo = new ProdutoEstoqueInfo
                    {
                        Data = dataMovimento,
                        Quantidade = decimal.Zero,
                    };
                }

                // With BloquearVendaSemEstoque set, zero or negative stock blocks the sale.
                if (args.BloquearVendaSemEstoque && produtoData.EstoqueInfo.Quantidade <= decimal.Zero)
                {
                    throw new Exception($"Produto com o código {args.ProdutoCodigo} está SEM ESTOQUE disponível para venda!");
                }

                #endregion

                #region Validar se o preço <> 0 e quantidade > 1

                // For more than one unit, the highest tier not above the quantity replaces the
                // price, as in CheckProdutoByCodigo. No tier yields 0 and leaves the price
                // unchanged.
                if (args.Quantidade > 1)
                {
                    sSql = "SELECT pf.prd09_valorunitario FROM prd09_faixadeprecos pf " +
                    $"WHERE pf.prd01_id = {produtoData.Id} " +
                    "AND pf.ent01_empresaid = @EmpresaId " +
                    "AND pf.prd09_quantidade <= @Quantidade " +
                    "ORDER BY pf.prd09_quantidade DESC;";

                    var _faixav = QueryFirstOrDefault<decimal>(sSql, new { produtoData.EmpresaId, args.Quantidade });
                    if (_faixav > decimal.Zero)
                    {
                        produtoData.PrecoVenda = _faixav;
                    }
                }
                else
                {
                    // For one unit or less, a scale-barcode amount becomes the quantity: 12.50 at
                    // a price of 25.00 with scale 3 gives 0.500. A zero price makes the division
                    // throw. Barcode amounts are ignored when more than one unit was requested.
                    if (valor2 > decimal.Zero)
                    {
                        args.Quantidade = Math.Round(valor2 / produtoData.PrecoVenda, produtoData.EscalaQuantidade);
                    }
                }
                #endregion

                #region Obter Custo

                // Cost is read for the movement date, origin and transaction ids. No row means a
                // cost of 0 at that date.
                sSql = ProdutoCustoInfo.GetSqlQuery(produtoData.Id, produtoData.EmpresaId, dataMovimento, args.OrigemId, args.TransacaoId);
                produtoData.CustoInfo = QueryFirstOrDefault<ProdutoCustoInfo>(sSql);
                if (produtoData.CustoInfo == null)
                {
                    produtoData.CustoInfo = new ProdutoCustoInfo
                    {
                        Data = dataMovimento,
                        Valor = decimal.Zero
                    };
                }

                #endregion

                #region Obter Preço Complementar

                // Same rule as GetPrecoComplementar, but applied to the cost just loaded. "P"
                // applies only when that cost is positive, missing rows and other types leave
                // PrecoVendaComplementar as loaded, and nothing throws.
                sSql = "SELECT rp.rel09_tipovendacomplementar TipoVendaComplementar" +
                "\n, rp.rel09_valorvendacomplementar ValorVendaComplementar " +
                "FROM rel09_prd01xent01 rp "
                + "WHERE rp.ent01_empresaid = @EmpresaId "
                + $"AND rp.prd01_id = {produtoData.Id}";
                var relprodutoempresa = QueryFirstOrDefault<REL09_PRD01XENT01>(sSql, new { produtoData.EmpresaId });
                if (relprodutoempresa != null)
                {
                    switch (relprodutoempresa.TipoVendaComplementar)
                    {
                        case "P":
                            if (produtoData.CustoInfo.Valor > decimal.Zero)
                            {
                                produtoData.PrecoVendaComplementar = produtoData.CustoInfo.Valor + (produtoData.CustoInfo.Valor * (relprodutoempresa.ValorVendaComplementar / 100));
                            }
                            break;
                        case "V":
                            produtoData.PrecoVendaComplementar = relprodutoempresa.ValorVendaComplementar;
                            break;
                    }
                }

                #endregion
            }

            #region Obter Dados do LMC

            // The LMC check runs for every operation type, after EmpresaId has been settled.
            using (var lmc = new LMCRepository())
            {
                produtoData.LmcExiste = lmc.IsExisteLMC(produtoData.EmpresaId, produtoData.Id, dataMovimento);
            }

            #endregion

            #region Obter Fator Equivalencia

            // A factor is loaded only when an XML unit is given and differs from the product's
            // unit.
            if (!string.IsNullOrEmpty(args.UnidadeMedidaXml) && produtoData.UnidadeMedidaId != args.UnidadeMedidaXml)
            {
                produtoData.FatorEquivalencia = GetFatorEquivalencia(produtoData.Id, args.UnidadeMedidaXml);
            }

            #endregion

            if (!string.IsNullOrEmpty(codigo))
            {
                produtoData.Codigo = codigo;
            }


            // QuantidadeVenda echoes args.Quantidade, which may have been derived from a barcode
            // amount above.
            produtoData.QuantidadeVenda = args.Quantidade;

            return produtoData;
        }

        /// <summary>
        /// Carrega produtos que ainda não cadastrados na empresa
        /// </summary>
        /// <param name="empresaId">Empresa ativa</param>
        /// <param name="todosProdutos">Se todos os produtos devem ser selecionados por padrão</param>
        public object GetProdutosSemRelacionamentoComEmpresa(string empresaId, bool todosProdutos)
        {

            // Lists products for selection with Selecionado always 0. gp is the product's group
            // and sg that group's parent. When a parent exists, SubGrupoNome takes the product's
            // own group and GrupoNome the parent's. Otherwise GrupoNome takes the product's group
            // and SubGrupoNome is NULL.
            var sSql = "SELECT 0 AS Selecionado" +
                " ,prd.prd01_id AS Id" +
                " ,prd.prd01_codigo AS Codigo" +
                " ,UPPER(prd.prd01_descricao) AS Descricao" +
                " ,sg.prd03_grupoid AS SubGrupoId" +
                " ,CASE WHEN sg.prd03_id IS NOT NULL" +
                " THEN UPPER(gp.prd03_descricao) " +
                "ELSE UPPER(sg.prd03_descricao) " +
                "END AS SubGrupoNome" +
                " ,gp.prd03_grupoid AS GrupoId" +
                " ,CASE WHEN sg.prd03_id IS NOT NULL" +
                " THEN UPPER(sg.prd03_descricao) " +
                "ELSE UPPER(gp.prd03_descricao) " +
                "END AS GrupoNome" +

                " FROM dbo.prd01_produtos prd" +
                " INNER JOIN dbo.prd03_grupos gp ON gp.prd03_id = prd.prd03_id" +
                " LEFT JOIN dbo.prd03_grupos sg ON sg.prd03_id = gp.prd03_grupoid " +
                " ";

            if (!todosProdutos)
                sSql += $"WHERE prd.prd01_id NOT IN (" +
                $" SELECT rel13.prd01_id" +
                $" FROM rel09_prd01xent01 rel13" +
                " WHERE rel13.ent01_empresaid = @EmpresaId " +
                $") " +
                $" ";

            return Query(sSql, new { EmpresaId = empresaId });
        }

        /// <summary>
        /// Takes the next product code from the NextCode_Produto select. A result of 0 becomes 1,
        /// and the number is padded to fourteen digits, so 57 gives "00000000000057". AddOrUpdate
        /// uses this when a product arrives without a code.
        /// </summary>
        public string GetNextCode()
        {
            var f = ModelContext.GetSelect("NextCode_Produto");
            var nextCode = QueryFirstOrDefault<int>(f);
            if (nextCode == 0) { nextCode += 1; }
            return nextCode.ToString("00000000000000");
        }

        public List<SimpleCombo<string>> GetTiposProduto(bool exibirCombustivel = true)
        {
            var sSql = "SELECT '%' Id ,'TODOS' Descricao UNION ALL SELECT CAST(tp.tip04_id AS VARCHAR(2)) Id, UPPER(tp.tip04_nome) Descricao FROM tip04_produtos tp ";
            // exibirCombustivel false drops the type with id 1.
            if (!exibirCombustivel) { sSql += "WHERE tp.tip04_id != 1 "; }
            return Query<SimpleCombo<string>>(sSql).ToList();
        }

        /// <summary>
        /// Obtém os produtos mais vendidos
        /// </summary>
        /// <param name="empresaid">Identificador da empresa atual</param>
        /// <param name="top">Quantidade de itens listados</param>
        /// <param name="exibirCombustivel">Se deve exibir combustíveis</param>
        public object GetTopProdutos(Guid empresaid, int top = 10, bool exibirCombustivel = false)
        {
            // Ranks products by how many sale item rows they have in the company's documents with
            // dvs01_situacao = -1, and returns the top N with the average of the joined rel09 sale
            // prices. top is an int spliced into TOP ().
            var sSql = $"SELECT TOP ({top}) " +
                $"pp.prd01_codigo Codigo " +
                $",UPPER(pp.prd01_descricaoReduzida) Descricao " +
                $",pp.prd01_escalaquantidade EscalaQuantidade " +
                $",pp.prd01_obterpesobalanca ObterPesoBalanca " +
                $",1 ToSalle " +
                $",AVG(rpx.rel09_precovenda) ValorUnitario " +
                "FROM dvs01_informacoes di " +
                "INNER JOIN dvs02_produtos dp ON dp.dvs01_id = di.dvs01_id " +
                "INNER JOIN prd01_produtos pp ON pp.prd01_id = dp.prd01_id " +
                "INNER JOIN prd03_grupos gr ON gr.prd03_id = pp.prd03_id " +
                $"INNER JOIN rel09_prd01xent01 rpx ON rpx.prd01_id = pp.prd01_id " +
                $"WHERE di.ent01_empresaid = '{empresaid}' " +
                $"AND di.dvs01_situacao = -1 " +
                $"AND (gr.tip04_id = {(int)TipoProduto.Produto} ";

            if (exibirCombustivel)
            {
                sSql += $" OR gr.tip04_id = {(int)TipoProduto.Combustivel} ";
            }

            // Closes the type parenthesis opened in the base text, so the optional OR stays
            // grouped and can't bypass the company and situation conditions.
            sSql += ") GROUP BY pp.prd01_codigo " +
                ",pp.prd01_descricaoReduzida " +
                ",pp.prd01_escalaquantidade " +
                ",pp.prd01_obterpesobalanca " +
                "ORDER BY COUNT (pp.prd01_codigo) DESC;";

            return Query<object>(sSql);
        }

        public decimal GetValorAtual(string empresaid, int produtoid)
        {
            // Current sale price from the FN_ValorVendaProduto database function.
            var f = ModelContext.GetFunctionCall("FN_ValorVendaProduto", "@EmpresaId, @ProdutoId");
            return QueryFirstOrDefault<decimal>(f, new { EmpresaId = empresaid, ProdutoId = produtoid });
        }

        public ProdutoValorPersonalizado GetValorPersonalizado(string empresaid, string entidadeid, int produtoid)
        {
            // The first row comes back, or null. The query has no ORDER BY, so when several rules
            // apply the database decides which row comes first.
            var eventual = GetValoresPersonalizados(empresaid, entidadeid, produtoid);
            if (eventual == null)
            {
                return null;
            }
            return eventual.FirstOrDefault();
        }

        public IEnumerable<ProdutoValorPersonalizado> GetValoresPersonalizados(string empresaid, string entidadeid, int produtoid)
        {
            // Custom values that apply to an entity for a product. Rules can be set on the entity
            // itself or on its group (ent01_grupoid), and either on the product or on the parent
            // group of the product's group. Rows are grouped so that STRING_AGG can join the
            // linked cmb03 ids into IdentFid. Because rel09 is INNER JOINed for the company, a
            // product without a relation row for it returns no rows.
            var sSql = "SELECT DISTINCT " +
                "pv.prd13_id Id " +
                ",pv.tip16_id AS CartaoTipo " +
                ",IIF(pv.prd01_id IS NOT NULL, CONCAT (pp.prd01_codigo, ' - ', UPPER (pp.prd01_descricao)), UPPER (pg.prd03_descricao)) AS Descricao " +
                ",ad.aux10_id DocumentoFinanceiroId " +
                ",ad.aux10_descricao DocumentoFinanceiroNome " +
                ",pv.ent01_id EntidadeId " +
                ",pp.prd01_escalavalorunitario EscalaValorUnitario " +
                ",pv.prd03_id GrupoProdutoId " +
                ",pg.prd03_descricao GrupoProdutoNome " +
                ",STRING_AGG (rc.cmb03_id, ',') IdentFid " +
                ",ISNULL (ee.ent01_clienteespecialnaousoadvenda, 0) NaoUtilizaADVenda " +
                ",pp.prd01_codigo ProdutoCodigo " +
                ",pv.prd01_id ProdutoId " +
                ",pp.prd01_descricao ProdutoNome " +
                ",IIF(pv.prd01_id IS NOT NULL, 'P', 'G') AS Tipo " +
                ",tc.tip16_nome AS TipoCartaoNome " +
                ",IIF(pv.prd01_id IS NOT NULL, 'Produto', 'Grupo') AS TipoNome " +
                ",pv.prd13_tipovalor TipoValor " +
                ",CASE WHEN pv.prd13_tipovalor = 1 THEN 'Taxa A/D' WHEN pv.prd13_tipovalor = 2 THEN 'Valor Unit.' WHEN pv.prd13_tipovalor = 3 THEN 'Valor A/D' ELSE 'Valor Cadastro' END AS TipoValorNome " +
                ",pv.prd13_valor Valor " +
                ",ISNULL(rp.rel09_precovenda, 0) ValorVenda " +
                ",IIF(re.tip01_id = 'GRP', 'GRUPO', 'CLIENTE') Origem " +

                "FROM prd13_valorespersonalizados pv " +
                "INNER JOIN aux10_documentosfinanceiros ad ON ad.aux10_id = pv.aux10_id " +
                "INNER JOIN ent01_entidades ee ON ee.ent01_id = pv.ent01_id " +
                "INNER JOIN rel01_ent01xtip01 re ON re.ent01_id = ee.ent01_id " +
                $"INNER JOIN prd01_produtos pp ON pp.prd01_id = {produtoid} " +
                "INNER JOIN prd03_grupos pg ON pg.prd03_id = pp.prd03_id " +
                "INNER JOIN rel09_prd01xent01 rp ON rp.prd01_id = pp.prd01_id AND rp.ent01_empresaid = @EmpresaId " +
                "LEFT JOIN tip16_cartoes tc ON tc.tip16_id = pv.tip16_id " +
                "LEFT JOIN rel25_cmb03xprd13 rc ON rc.prd13_id = pv.prd13_id " +
                "WHERE (pv.ent01_id = @EntidadeId OR pv.ent01_id = (SELECT TOP(1) eeG.ent01_grupoid FROM ent01_entidades eeG WHERE eeG.ent01_id = @EntidadeId))" +
                $"AND (pv.prd01_id = {produtoid} " +
                "OR pv.prd03_id = " +
                    "(SELECT  " +
                    "pg2.prd03_grupoid " +
                    " FROM " +
                    " prd01_produtos pps " +
                     " INNER JOIN prd03_grupos pg2 ON pg2.prd03_id = pps.prd03_id " +
                    $" WHERE " +
                    $" pps.prd01_id = {produtoid})) " +
                "GROUP BY " +
                "pv.prd13_id" +
                ",ad.aux10_id" +
                ",ad.aux10_descricao" +
                ",pv.ent01_id" +
                ",pp.prd01_escalavalorunitario" +
                ",pv.prd03_id" +
                ",pg.prd03_descricao" +
                ",ee.ent01_clienteespecialnaousoadvenda" +
                ",pp.prd01_codigo" +
                ",pv.prd01_id" +
                ",pp.prd01_descricao" +
                ",pv.prd01_id" +
                ",pv.tip16_id" +
                ",tc.tip16_nome" +
                ",pv.prd13_tipovalor" +
                ",pv.prd13_valor" +
                ",rp.rel09_precovenda" +
                ",re.tip01_id;";

            return Query<ProdutoValorPersonalizado>(sSql, new { EmpresaId = empresaid, EntidadeId = entidadeid });
        }

        /// <summary>
        /// Carrega produtos a partir de formato odata
        /// </summary>
        /// <param name="empresaid">Empresa ativa</param>
        /// <param name="options">Opções odata</param>
        public ODataSource<ProdutoList> ODataList(string empresaid, ODataQueryOptions<ProdutoList> options, string auxiliar = null)
        {
            // Guid.Parse rejects anything that isn't a GUID and yields the canonical text, which
            // is concatenated into the query three times.
            empresaid = Guid.Parse(empresaid).ToString();
            // Saldo takes Estoque_Saida for type 1 products and FN_SaldoEstoque at the current
            // time for all others. CustoAtual is computed per row by FN_CustoAtualProduto.
            var sSql =
"SELECT " +
"Id, " +
"Codigo," +
"dbo.FN_CustoAtualProduto ('" + empresaid + "', Id, GETDATE ()) AS CustoAtual, " +
"DataExclusao , " +
"Descricao, " +
"GrupoDescricao, " +
"UnidadeMedidaId, " +
"PrecoVenda, " +
"Estoque_Entrada, " +
"Estoque_Saida, " +
"QuantidadeMaxima, " +
"QuantidadeMinima, " +
"Registrado, " +
"IIF(TipoProdutoId = 1, Estoque_Saida, dbo.FN_SaldoEstoque('" + empresaid + "', Id, GETDATE(), 0)) Saldo, " +
"Sistema, " +
"TipoProdutoId " +
"FROM View_List_Produtos " +
"WHERE EmpresaId = '" + empresaid + "' ";

            if (!string.IsNullOrEmpty(auxiliar))
            {
                // auxiliar is appended as raw SQL after AND.
                sSql += "AND " + auxiliar;
            }
            return ToODataSource<ProdutoList>(sSql, options);
        }

        /// <summary>
        /// Carrega produtos para impressão de etiqueta no web
        /// </summary>
        /// <param name="impressaoId">Identificador da impressão</param>
        /// <param name="grupoid">Grupo de produtos para filtro</param>
        /// <param name="options">Após uso OData</param>
        public ODataSource<ProdutoEtiquetaList> ODataProdutosEtiquetaList(int impressaoId, int grupoid, ODataQueryOptions<ProdutoEtiquetaList> options)
        {
            // Selecionado is 1 when the product is linked to impressaoId in rel12. Keeping the
            // impressaoId condition inside the LEFT JOIN's ON lets unlinked products still appear,
            // with 0.
            var sSql = $"SELECT vlps.ProdutoId AS ProdutoId " +
                        $",vlps.Codigo AS Codigo " +
                        $" ,vlps.Descricao AS Descricao " +
                        $" ,CASE WHEN rsx.sis10_id IS NOT NULL " +
                        $" THEN 1 ELSE 0 END AS Selecionado " +
                        $" FROM View_List_ProdutosSelecao vlps " +
                        $"LEFT JOIN rel12_sis10xprd01 rsx ON rsx.prd01_id = vlps.ProdutoId " +
                        $"AND rsx.sis10_id = {impressaoId} ";

            if (grupoid > 0)
            {
                sSql += $"WHERE " +
                    $"vlps.GrupoId = {grupoid}";
            }

            return ToODataSource<ProdutoEtiquetaList>(sSql, options);
        }

        /// <summary>
        /// Listar produtos
        /// </summary>
        /// <param name="empresaid">Identificador da empresa logada no momento</param>
        /// <param name="criterio">Argumento que será utilizado na consulta</param>
        public IEnumerable<ProdutoPesquisa> Pesquisa(string empresaid, string criterio)
        {
            // Searches View_Search_Produtos for a company's active products. Codigo matches only
            // as a suffix ('%' + criterio), while description and group match anywhere. A null
            // criterio becomes empty and so matches every non-null code. The GROUP BY merges rows
            // that are equal in all the listed columns.
            var sSql = $"SELECT EmpresaId" +
                        $",Id" +
                        $",Codigo" +
                        ",dbo.FN_CustoAtualProduto (@EmpresaId, Id, GETDATE ()) AS CustoAtual" +
                        ",Descricao " +
                        ",GrupoDescricao " +
                        ",Insumo " +
                        ",MargemLucro," +
                        "ProdutoGrupoId" +
                        ",PrecoVenda" +
                        ",Estoque_Saida AS QuantidadeEstoque" +
                        ",TipoProdutoId" +
                        ",UnidadeMedidaId" +
                        ",PossuiFichaTecnica" +
                        " FROM View_Search_Produtos" +
                        " WHERE EmpresaId = @EmpresaId " +
                        "AND (Codigo LIKE '%' + @Criterio OR Descricao LIKE '%' + @Criterio + '%' OR GrupoDescricao LIKE '%' + @Criterio + '%')" +
                        "AND Desativado = 0 " +
                        "GROUP BY EmpresaId," +
                        "Id," +
                        "Codigo," +
                        "Descricao," +
                        "Estoque_Saida," +
                        "Insumo," +
                        "MargemLucro," +
                        "GrupoDescricao," +
                        "ProdutoGrupoId," +
                        "PrecoVenda," +
                        "TipoProdutoId," +
                        "UnidadeMedidaId," +
                        "PossuiFichaTecnica " +
                        "";
            return Query<ProdutoPesquisa>(sSql, new { EmpresaId = empresaid, Criterio = criterio ?? string.Empty });
        }

        /// <summary>
        /// Verifica se o produto é categorizado como combustível
        /// </summary>
        /// <param name="produtoId">Identificador do produto</param>
        public bool ProdutoCombustivel(int produtoId)
        {
            var produto = ModelContext.Produtos.FirstOrDefault(p => p.Id == produtoId);
            // A missing product, or one without a group, gives false; otherwise the group's type
            // is compared with TipoProduto.Combustivel.
            return produto == null ? false : produto.Grupo?.TipoProdutoId == (int)TipoProduto.Combustivel;
        }

        /// <summary>
        /// Undoes the exclusion stamped by Delete for one company by clearing the date and user,
        /// inside a transaction that commits right after. With no relation row for the company
        /// nothing changes, and the method still returns true.
        /// </summary>
        public bool RestoreProduto(int produtoId, string empresaId)
        {
            using (var transaction = ModelContext.Database.BeginTransaction())
            {
                var parameters = new DynamicParameters();
                parameters.Add("@EmpresaId", empresaId);
                var sSql = $"UPDATE rel09_prd01xent01 SET rel09_dataexclusao = NULL, seg02_usuarioexclusaoid = NULL WHERE prd01_id = {produtoId} AND ent01_empresaid = @EmpresaId";
                ExecuteSqlCommand(sSql, CommandType.Text, parameters);
                transaction.Commit();

                return true;
            }
        }

        /// <summary>
        /// Saves a unit conversion through AddOrUpdate and returns the instance it was given.
        /// </summary>
        public object SaveUnidadeConversao(UnidadeConversao unidadeconversao)
        {
            AddOrUpdate(unidadeconversao);
            return unidadeconversao;
        }

        /// <summary>
        /// Turns a comma-separated id list into numbers before it goes into an IN clause. Each
        /// piece passes through long.Parse, which accepts surrounding spaces, so "1, 2,3" becomes
        /// "1,2,3". An empty piece or non-numeric text throws FormatException.
        /// </summary>
        private static string ToIdList(string ids)
        {
            return string.Join(",", ids.Split(',').Select(x => long.Parse(x)));
        }

        #endregion
    }
}
