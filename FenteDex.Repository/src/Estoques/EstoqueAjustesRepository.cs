/*
 * Saves a stock adjustment and applies its effects, and lists or loads saved adjustments for a
 * company. AddOrUpdate stores the adjustment through the base repository and then, inside one
 * database transaction, posts cost movements, stock movements and sale price changes for each
 * item. After the commit it runs the accounting hook and sends loyalty program sync requests for
 * products whose price changed. Search returns one adjustment with its items as an anonymous
 * projection, and the two list methods build SQL text filtered by company and optionally by
 * adjustment type.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Validation;
using System.Linq;
using System.Web.Http.OData;
using System.Web.Http.OData.Query;
using FenteDex.BaseModels.Estoques;
using FenteDex.BaseModels.Estoques.Lists;
using FenteDex.BaseModels.Produtos;
using FenteDex.BaseModels.Produtos.Lists;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.BaseModels.Sistema;
using FenteDex.Library;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.Extensions;
using FenteDex.Repository.Produtos;
using FenteDex.Repository.Sistema;

namespace FenteDex.Repository.Estoques
{
    /// <summary>
    /// Repository for stock adjustments, which cover manual, loss, LMC and inventory adjustments.
    /// The writes share the inherited ModelContext with the cost and movement repositories it
    /// creates, so all of their changes are saved by a single SaveChanges call.
    /// </summary>
    public class EstoqueAjustesRepository : RepositoryBase<AjusteEstoque>
    {
        public EstoqueAjustesRepository() : base(null)
        {
        }

        /// <summary>
        /// Returns the adjustment Id when the base save yields a result and null otherwise. Any
        /// exception is rethrown as a plain Exception carrying the text built by
        /// FullMessageException, so the caller loses the original exception type.
        /// </summary>
        public override object AddOrUpdate(AjusteEstoque entity)
        {
            try
            {
                // Cost, stock and price writes are committed together at the end. If an exception
                // is thrown or the base save returns null, the transaction is disposed without
                // Commit, and EF rolls it back.
                using (var trans = ModelContext.Database.BeginTransaction())
                {
                // These lists collect product codes whose sale price changed. Codes are not
                // deduplicated, so a product appearing twice in the adjustment is listed twice.
                List<string> produtosSincronizaAtacado = new List<string>();
                List<string> produtosSincronizaVarejo = new List<string>();
                var ajuste = base.AddOrUpdate(entity);
                  if (ajuste != null)
                {

                    using (ProdutosCustosRepository custoRepository = new ProdutosCustosRepository(ModelContext))

                    {

                        using (MovimentacoesEstoqueRepository memoRepository = new MovimentacoesEstoqueRepository(ModelContext))

                        {

                            Transacao transacao = null;

                            var historico = string.Empty;

                            // Lmc is checked before Inventario, so an adjustment flagged as both
                            // uses LMC-PES. Only the manual branch (neither flag set) keeps a
                            // "{0}" placeholder in historico, and later steps replace it with
                            // CUSTO or ESTOQUE. Its date is formatted with the default DateTime
                            // format, while the other two branches use dd/MM/yyyy.
                            if (!entity.Inventario && !entity.Lmc)

                            {

                                // The transaction row must already exist in the database. If it is
                                // missing, the whole save aborts and rolls back.
                                transacao = ModelContext.Transacoes.FirstOrDefault(x => x.Id == "AJE-EST")

                                            ?? throw new Exception("A transação de AJUSTE DE ESTOQUE (AJE-EST) não foi encontrada!");

                                historico = "AJUSTE DE {0} MANUAL " +

                                            $"[ID: {entity.Id} - " +

                                            $"DATA: {entity.Data} - " +

                                            $"USUÁRIO: {entity.UsuarioId}\n" +

                                            $"JUSTIFICATIVA: {entity.Justificativa}]";

                            }

                            else if (entity.Lmc)

                            {

                                transacao = ModelContext.Transacoes.FirstOrDefault(x => x.Id == "LMC-PES")

                                            ?? throw new Exception("A transação de LMC PERDAS E SOBRAS (LMC-PES) não foi encontrada!");

                                historico = "LMC - PERDAS E SOBRAS " +

                                            $"[ID: {entity.Id} - " +

                                            $"DATA: {entity.Data:dd/MM/yyyy} - " +

                                            $"USUÁRIO: {entity.UsuarioId}\n" +

                                            $"JUSTIFICATIVA: {entity.Justificativa}]";

                            }

                            else

                            {

                                transacao = ModelContext.Transacoes.FirstOrDefault(x => x.Id == "INV-EST")

                                            ?? throw new Exception(

                                                "A transação de INVENTÁRIO DE ESTOQUE (INV-EST) não foi encontrada!");

                                historico = "INVENTÁRIO DE ESTOQUE " +

                                            $"[ID: {entity.Id} - " +

                                            $"DATA: {entity.Data:dd/MM/yyyy} - " +

                                            $"USUÁRIO: {entity.UsuarioId}\n" +

                                            $"JUSTIFICATIVA: {entity.Justificativa}]";

                            }

                            // Each item is processed in up to three independent steps: a cost
                            // change, one stock movement chosen by Tipo, and a sale price change.
                            // LMC adjustments skip both the cost and the price steps.
                            foreach (var item in entity.Produtos)

                            {

                                // Costs move only when the cost differs from the one before. For a
                                // manual adjustment the history reads "AJUSTE DE CUSTO MANUAL
                                // [...]", and for an inventory it reads "INVENTÁRIO DE ESTOQUE
                                // [...]". The Inventario flag is also passed on to MovimentaCusto.
                                if (item.CustoAnterior != item.Custo && !entity.Lmc)

                                {

                                    custoRepository.MovimentaCusto(new ProdutoCusto

                                    {

                                        CustoReal = item.Custo,

                                        DataMovimento = entity.Data.Date,

                                        EmpresaId = entity.EmpresaId,

                                        Historico = entity.Inventario ? historico : historico.Replace("{0}", "CUSTO"),

                                        Origem = transacao.Id,

                                        OrigemId = entity.Id.ToString(),

                                        ProdutoId = item.ProdutoId,

                                        Quantidade = item.Quantidade

                                    }, entity.Inventario);



                                }



                                // Tipo "N" posts every item, whether or not its quantity changed.
                                if (entity.Tipo == "N")

                                {

                                    // For an opening-balance ("Partida") adjustment where both the
                                    // old and new cost are 0, a cost movement is recorded using
                                    // the sale price as CustoReal. For example, if Custo and
                                    // CustoAnterior are both 0 and PrecoVenda is 12.50, the cost
                                    // is posted as 12.50.
                                    if (entity.Partida)

                                    {

                                        if (item.CustoAnterior == 0m && item.Custo == 0m)

                                        {

                                            custoRepository.MovimentaCusto(new ProdutoCusto

                                            {

                                                CustoReal = item.PrecoVenda,

                                                DataMovimento = entity.Data.Date,

                                                EmpresaId = entity.EmpresaId,

                                                Historico = historico,

                                                Origem = transacao.Id,

                                                OrigemId = entity.Id.ToString(),

                                                ProdutoId = item.ProdutoId,

                                                Quantidade = item.Quantidade

                                            }, entity.Inventario);

                                        }

                                    }

                                    var estoque = item.EstoqueId.ToString();

                                    var volume = item.VolumeId?.ToString();

                                    var observacao = $"AJUSTE DE MANUAL: {historico}";

                                    // The action is written to the tracked Transacao entity before
                                    // each call and also passed as an argument. Opening balances
                                    // use "N", and all other "N" adjustments use "E".
                                    transacao.AcaoEstoque = entity.Partida ? "N" : "E";

                                    memoRepository.MovimentaEstoque(transacao.Id,

                                                                    transacao.AcaoEstoque,

                                                                    entity.Id.ToString(),

                                                                    entity.Data,

                                                                    observacao,

                                                                    item.ProdutoId,

                                                                    item.Quantidade,

                                                                    false,

                                                                    estoque,

                                                                    volume);

                                }

                                else if (entity.Tipo == "P")

                                {

                                    // Loss adjustments always post an "S" movement with the item's
                                    // Quantidade. They also pass a trailing true flag, which the
                                    // manual "N" path does not pass.
                                    var estoque = item.EstoqueId.ToString();

                                    var volume = item.VolumeId?.ToString();

                                    var observacao = $"AJUSTE DE PERDA: {historico}";

                                    transacao.AcaoEstoque = "S";

                                    memoRepository.MovimentaEstoque(transacao.Id,

                                                                    transacao.AcaoEstoque,

                                                                    entity.Id.ToString(),

                                                                    entity.Data,

                                                                    observacao,

                                                                    item.ProdutoId,

                                                                    item.Quantidade,

                                                                    false,

                                                                    estoque,

                                                                    volume,

                                                                    true);

                                }

                                else if (item.QuantidadeAnterior != item.Quantidade)

                                {

                                    //AJUSTE OU INVENTÁRIO

                                    var estoque = item.EstoqueId.ToString();

                                    // This branch is reached only for Tipo values other than "N"
                                    // and "P", and only when the quantity changed. Items with an
                                    // unchanged quantity produce no movement.
                                    var volume = item.VolumeId?.ToString();

                                    var observacao = entity.Inventario ? historico : historico.Replace("{0}", "ESTOQUE");

                                    // The direction comes from comparing the new and old quantity.
                                    // For example, going from 10 to 7 gives "S", and going from 7
                                    // to 10 gives "E". The value passed is the item's Quantidade
                                    // as stored, not the difference.
                                    if (item.Quantidade > item.QuantidadeAnterior)

                                    {

                                        transacao.AcaoEstoque = "E";

                                    }

                                    else

                                    {

                                        transacao.AcaoEstoque = "S";

                                    }

                                    memoRepository.MovimentaEstoque(transacao.Id,

                                                                    transacao.AcaoEstoque,

                                                                    entity.Id.ToString(),

                                                                    entity.Data,

                                                                    observacao,

                                                                    item.ProdutoId,

                                                                    item.Quantidade,

                                                                    false,

                                                                    estoque,

                                                                    volume,

                                                                    true);

                                }

                                // The sale price is updated on the product's per-company link
                                // rather than on the product row itself. A product Id that is not
                                // found aborts the whole save.
                                if (item.PrecoVendaAnterior != item.PrecoVenda && !entity.Lmc)

                                {

                                    //Atualiza preço...

                                    var produto = ModelContext

                                                      .Produtos

                                                      .FirstOrDefault(x => x.Id == item.ProdutoId)

                                                  ?? throw new Exception(

                                                      $"Produto não encontrado! Id: {item.ProdutoId}");



                                    var relacionamento = produto

                                                         .Empresas

                                                         .FirstOrDefault(x => x.EmpresaId == entity.EmpresaId);



                                    // If the product has no link to this company, one is created
                                    // with zero commission and discount limits and the item's
                                    // margin and price. An existing link only gets a new
                                    // PrecoVenda, and its margin is left unchanged.
                                    if (relacionamento == null)

                                        produto.Empresas.Add(new REL09_PRD01XENT01

                                        {

                                            Desativado = false,

                                            EmpresaId = entity.EmpresaId,

                                            LimiteComissao = 0,

                                            LimiteDesconto = 0,

                                            MargemLucro = item.MargemLucro,

                                            PrecoVenda = item.PrecoVenda,

                                            ProdutoId = item.ProdutoId

                                        });

                                    else if (relacionamento.PrecoVenda != item.PrecoVenda)

                                        relacionamento.PrecoVenda = item.PrecoVenda;



                                    //Marca para sincronizar programas de fidelidade

                                    if (produto.Grupo?.TipoProduto?.TipoLancamentoCaixa == "CMB")

                                        produtosSincronizaVarejo.Add(produto.Codigo);

                                    else

                                        produtosSincronizaAtacado.Add(produto.Codigo);

                                }

                            }



                            // A single SaveChanges here persists the price edits, the added links
                            // and whatever the cost and movement repositories queued on the shared
                            // context. Commit must follow it, or the work is rolled back when the
                            // transaction is disposed.
                            ModelContext.SaveChanges();

                            trans.Commit();

                        }

                    }

                    // This step runs after the commit, so an exception here or during the loyalty
                    // sync reaches the caller as a failure even though the adjustment is already
                    // stored. It always uses "AJE-EST", even when the adjustment used LMC-PES or
                    // INV-EST.
                    if (SystemInfo.DTK_Modo != "S")

                    {

                        using (TransacoesRepository repository = new TransacoesRepository(ModelContext))

                        {

                            repository.HandleTransacaoPC("AJE-EST", entity.Id.ToString(), false);

                        }

                    }

                    // Products whose group type has TipoLancamentoCaixa "CMB" are sent with true,
                    // and all others with false. That includes products with no group or type,
                    // because the null-conditional chain makes the comparison false.
                    using (ProgramasFidelidadeRepository repository = new ProgramasFidelidadeRepository())

                    {

                        if (produtosSincronizaVarejo.Any())

                            repository.SendSincroniza(entity.EmpresaId, true, produtosSincronizaVarejo.ToArray());

                        if (produtosSincronizaAtacado.Any())

                            repository.SendSincroniza(entity.EmpresaId, false, produtosSincronizaAtacado.ToArray());

                    }

                    return entity.Id;

                }

                }

                return null;

            }

            catch (Exception ex)

            {

                throw new Exception(ex.FullMessageException());

            }

        }



        public override object Search(Guid? empresaid, params object[] keyValues)

        {
            // Only the first key is used and it must parse as an int; otherwise int.Parse throws.
            // The empresaid argument is not used in this query.
            var ajusteId = int.Parse(keyValues[0].ToString());
            #region Consulta Principal

            // The projection returns null when no adjustment has the given Id. EstoqueId is taken
            // from the adjustment's first item, GerarNfePerda is true only for Tipo "P", and an
            // item with a volume shows the volume's description instead of the product's.
            var consulta = base.ModelContext

                     .AjustesEstoque

                     .Where(x => x.Id == ajusteId)

                     .Select(x => new

                     {

                         x.Id,

                         x.Data,

                         x.DfeId,

                         x.EmpresaId,

                         GerarNfePerda = x.Tipo == "P",

                         x.Produtos.FirstOrDefault(z => z.AjusteId == x.Id).EstoqueId,

                         x.Justificativa,

                         Produtos = x.Produtos.Select(y => new

                         {

                             y.AjusteId,

                             y.ItemId,

                             y.CfopId,

                             y.Custo,

                             y.CustoAnterior,

                             y.EstoqueId,

                             y.Produto.EscalaQuantidade,

                             y.Produto.EscalaValorUnitario,

                             y.MargemLucro,

                             y.PrecoVenda,

                             y.PrecoVendaAnterior,

                             ProdutoCodigo = y.Produto.Codigo,

                             ProdutoDescricao = y.VolumeId != null ? y.Volume.Descricao : y.Produto.Descricao,

                             y.ProdutoId,

                             y.Produto.UnidadeMedidaId,

                             y.Quantidade,

                             y.QuantidadeAnterior,

                             y.VolumeId,

                         }),

                         x.Tipo,

                         x.UsuarioId

                     })

                     .FirstOrDefault();



            #endregion

            return consulta;
        }

        public List<AjusteEstoqueItensList> GetAjusteEstoquesItens(string empresaId, string tipo = "T")
        {

            var query =
            $@"SELECT

                    pa.est04_id Id
                    ,pa.est04_data Data
                    ,pad.prd01_id ProdutoId
                    ,pp.prd01_codigo ProdutoCodigo
                    ,UPPER (pp.prd01_descricao) ProdutoDescricao
                    ,pad.est05_quantidadeinicial QuantidadeInicial
                    ,pad.est05_quantidadeajuste QuantidadeAjuste
                FROM
                    est04_ajustes pa
                         INNER JOIN est05_ajustesdetalhes pad
                                      ON pad.est04_id = pa.est04_id
                         INNER JOIN prd01_produtos pp 
                                      ON pp.prd01_id = pad.prd01_id
                WHERE pa.ent01_empresaid = @empresaId ";



            // With the default "T", or any value other than "A" or "P", no type filter is added
            // and adjustments of every type are returned.
            if (tipo == "A" || tipo == "P")

            {

                query += $" AND pa.est04_tipo = '{tipo}' ";

            }



            return Query<AjusteEstoqueItensList>(query, new { empresaId }).ToList();
        }
        /// <summary>
        /// Builds the base SQL over the list view, and ToODataSource then applies the OData query
        /// options to it.
        /// </summary>
        public ODataSource<AjusteEstoqueList> ODataList(string empresaid, ODataQueryOptions<AjusteEstoqueList> options, string tipo = "T")
        {
           
            // The company Id is placed directly into the SQL literal, with each single quote
            // doubled so that it stays inside the quoted string.
            var query = $@"SELECT
                                     Id
                                    , Data
                                    , DfeId
                                    , Justificativa
                                    , Items
                                    , Situacao 
                                    , Tipo
                                    , Usuario 
                                FROM View_List_AjustesEstoque vlae
                                WHERE EmpresaId = '{empresaid?.Replace("'", "''")}' ";



            if (tipo == "A" || tipo == "P")

            {

                // The view exposes the type as text, so "A" is matched as "AJUSTE" and "P" as
                // "PERDA", while GetAjusteEstoquesItens compares the raw code.
                query += $" AND Tipo = '{(tipo == "A" ? "AJUSTE" : "PERDA")}' ";

            }



            return ToODataSource<AjusteEstoqueList>(query, options);
        }
    }
}
