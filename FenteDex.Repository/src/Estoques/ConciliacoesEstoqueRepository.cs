/*
 * Keeps stock reconciliation counts and their item lines. AddOrUpdate fills in the opening and
 * closing data and each item's difference from the quantity currently available. When the count is
 * consolidated, it also posts one stock movement per item through MovimentacoesEstoqueRepository
 * on the same ModelContext, and only then hands the entity to the base save. Delete removes items
 * before the header inside one transaction. The remaining methods read data: one count with its
 * items, products eligible for a new count (built as SQL text), checks for open counts by stock or
 * product, and an OData list from a view.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.Data.Entity.Infrastructure;
using FenteDex.Library.Extensions;
using Dapper;
using System.Linq;
using System.Web.Http.OData.Query;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.Enumerations;
using FenteDex.BaseModels.Estoques;
using FenteDex.BaseModels.Estoques.Lists;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.BaseModels.Tipos;
using FenteDex.BaseModels.Produtos;
using FenteDex.Repository.Produtos;

namespace FenteDex.Repository.Estoques
{
    public class ConciliacoesEstoqueRepository : RepositoryBase<ConciliacaoEstoque>
    {
        public ConciliacoesEstoqueRepository() : base(null)
        {
        }

        /// <summary>
        /// Salvar Conciliação de Estoque
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public override object AddOrUpdate(ConciliacaoEstoque entity)
        {
            // The company comes from the count's stock. A missing stock yields Guid.Empty and
            // stops the save before any item is touched, because the company is needed below to
            // pick the product-company row.
            var empresaId = ModelContext.Estoques.FirstOrDefault(p => p.Id == entity.EstoqueId)?.EmpresaId ?? Guid.Empty;
            if (empresaId == Guid.Empty)
            {
                throw new Exception("Empresa não localizada!");

            }

            // The opening time and user are set on the first save and kept from the stored count
            // on later saves.
            var aberturaExistente = ModelContext.ConciliacoesEstoque.Where(x => x.Id == entity.Id)
                .Select(x => new { x.DataHoraAbertura, x.UsuarioAberturaId }).FirstOrDefault();
            entity.DataHoraAbertura = aberturaExistente != null ? aberturaExistente.DataHoraAbertura : DateTime.Now;
            entity.UsuarioAberturaId = aberturaExistente != null ? aberturaExistente.UsuarioAberturaId : UserId.Value;

            // "CON-EST" is the default transaction code, and it is passed to every stock movement
            // posted for this count.
            if (string.IsNullOrEmpty(entity.TransacaoId))
            {
                entity.TransacaoId = "CON-EST";
            }

            // These fields must be set before the item loop, because each movement uses
            // DataHoraFechamento.Value as its date.
            if (entity.Consolidar)
            {
                entity.DataHoraFechamento = DateTime.Now;
                entity.UsuarioFechamentoId = UserId.Value;
            }

            // Items saved with Index 0 get their 1-based position in the list: the third item gets
            // 3. A nonzero Index is kept as sent.
            int index = 1;
            foreach (var item in entity.ConciliacaoEstoqueItens)
            {
                var produto = ModelContext.Produtos.FirstOrDefault(p => p.Id == item.ProdutoId)
                           ?? throw new Exception($"Produto (Id: {item.ProdutoId}) ${item.ProdutoDescricao} não localizado no banco de dados!");

                // The physical quantity is the product's QuantidadeDisponivel in this count's
                // stock, or 0 when the product has no entry there.
                var estoque = produto.Estoques.FirstOrDefault(x => x.Estoque.Id == entity.EstoqueId);
                decimal quantidadeFisica = estoque != null ? estoque.QuantidadeDisponivel : 0;

                var valorCusto = produto.Empresas.FirstOrDefault(p => p.ProdutoId == item.ProdutoId && p.EmpresaId == empresaId);

                item.ConciliacaoEstoqueId = entity.Id;
                item.Index = item.Index == 0 ? index : item.Index;
                item.ProdutoId = item.ProdutoId;
                // A nonzero initial quantity from an earlier save is kept. A zero is replaced with
                // the current available quantity on each save.
                item.QuantidadeInicial = item.QuantidadeInicial == 0 ? quantidadeFisica : item.QuantidadeInicial;
                // The difference is measured against the available quantity now, not against
                // QuantidadeInicial. A final count of 8 with 10 available gives -2.
                item.QuantidadeDiferenca = item.QuantidadeFinal - quantidadeFisica;

                if (entity.Consolidar)
                {
                    // A negative difference posts an "S" movement and any other difference posts
                    // an "E" movement, each with the absolute value. So -2 posts "S" for 2, and a
                    // zero difference posts "E" for 0.
                    var tipo = item.QuantidadeDiferenca < 0 ? "S" : "E";


                    string volumeId = null;
                    // Only fuel products carry a volume id: the first EstoqueVolume row of this
                    // stock, or null when the stock has none.
                    if (produto.Grupo.TipoProdutoId == (int)TipoProduto.Combustivel)
                    {
                        var volume = ModelContext.EstoqueVolume.FirstOrDefault(e => e.EstoqueId == entity.EstoqueId);
                        if (volume != null)
                        {
                            volumeId = volume.Id.ToString();
                        }
                    }


                    // The movement repository receives the same ModelContext, so its work runs
                    // against the context this save uses. A new instance is created and disposed
                    // for each item.
                    using (var movEstoque = new MovimentacoesEstoqueRepository(ModelContext))
                    {
                        movEstoque.MovimentaEstoque(entity.TransacaoId, tipo, entity.Id.ToString(),
                            entity.DataHoraFechamento.Value, entity.Observacao, item.ProdutoId,
                            Math.Abs(item.QuantidadeDiferenca), false, entity.EstoqueId.ToString(), volumeId, true, false);
                    }
                }


                if (item.DataHoraInicio.HasValue)
                {
                    item.DataHoraInicio = item.DataHoraInicio.Value;
                }

                // When consolidating, an item without a start time gets the current time.
                // Otherwise the start time stays as sent, including null.
                if (!item.DataHoraInicio.HasValue && entity.Consolidar)
                {
                    item.DataHoraInicio = DateTime.Now;
                }

                index++;
            }

            // The header and its adjusted items are persisted by the base class, and its result is
            // returned unchanged.
            return base.AddOrUpdate(entity);

        }

        /// <summary>
        /// Deletar ConciliacoesEstoque
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public override bool Delete(string id)
        {
            // Both DELETE statements and SaveChanges run in one transaction, so any failure rolls
            // back the whole removal.
            using (DbContextTransaction transaction = ModelContext.Database.BeginTransaction())
            {
                try
                {
                    var parameters = new DynamicParameters();
                    parameters.Add("@id", id);

                    // Items are deleted first, so no item row is left pointing at a removed
                    // header. The same @id parameter serves both statements.
                    ExecuteSqlCommand("DELETE FROM est08_conciliacoesestoqueitens WHERE est07_conciliacoesid = @id", CommandType.Text, parameters);
                    ExecuteSqlCommand("DELETE FROM est07_conciliacoesestoque WHERE est07_id = @id", CommandType.Text, parameters);

                    // SaveChanges flushes any tracked changes pending on the context before the
                    // commit.
                    ModelContext.SaveChanges();
                    transaction.Commit();
                    return true;
                }
                catch (DbEntityValidationException ex)
                {
                    // Each failure path rolls back, logs, and rethrows as a plain Exception. For
                    // validation errors, the message is every validation message joined by
                    // newlines.
                    transaction.Rollback();
                    var msg = string.Join("\n", ex.EntityValidationErrors.SelectMany(x => x.ValidationErrors).Select(x => x.ErrorMessage));
                    Logger.Error(msg);
                    throw new Exception(msg);
                }
                catch (DbUpdateException ex)
                {
                    transaction.Rollback();
                    Logger.Error(ex);
                    throw new Exception(ex.FullMessageException());
                }
                catch (Exception ex)
                {
                    transaction.Rollback();
                    Logger.Error(ex);
                    throw new Exception(ex.FullMessageException());
                }
            }
        }

        /// <summary>
        /// Retorna os dados da Conciliaçao, com seus itens e informaçoes adicionais.
        /// </summary>
        /// <param name="empresaid"></param>
        /// <param name="keyValues"></param>
        /// <returns></returns>
        public override object Search(Guid? empresaid, params object[] keyValues)
        {
            // A key that is not numeric parses to 0. keyValues must hold at least one element, or
            // indexing it throws.
            int.TryParse(keyValues[0].ToString(), out int conciliacaoId);
            // The projection returns one anonymous object, or null when no count has that Id.
            // UsuarioFechamentoNome is empty while the count is not closed, and each item starts
            // with Alterado false.
            var conciliacaoEstoque = ModelContext.ConciliacoesEstoque.Where(x => x.Id == conciliacaoId)
                .Select(x => new
                {
                    x.Id,
                    x.Balancete,
                    x.DataHoraAbertura,
                    x.DataHoraFechamento,
                    x.EstoqueId,
                    EstoqueNome = x.Estoque.Descricao,
                    x.Observacao,
                    x.TransacaoId,
                    x.UsuarioAberturaId,
                    UsuarioAberturaNome = x.UsuarioAbertura.Login.ToUpper(),
                    x.UsuarioFechamentoId,
                    UsuarioFechamentoNome = x.UsuarioFechamentoId.HasValue ? x.UsuarioFechamento.Login.ToUpper() : string.Empty,
                    ConciliacaoEstoqueItens = x.ConciliacaoEstoqueItens.Select(z => new
                    {
                        Alterado = false,
                        z.Id,
                        z.ConciliacaoEstoqueId,
                        z.DataHoraInicio,
                        z.Index,
                        z.ProdutoId,
                        ProdutoDescricao = z.Produto.Codigo + " - " + z.Produto.Descricao,
                        z.QuantidadeDiferenca,
                        z.QuantidadeFinal,
                        z.QuantidadeInicial,
                        z.ValorCusto,
                    })
                }).FirstOrDefault();
            return conciliacaoEstoque;
        }

        /// <summary>
        /// Lista os produtos para Conciliação
        /// </summary>
        /// <param name="companyId"></param>
        /// <param name="estoqueId"></param>
        /// <param name="grupoId"></param>
        /// <returns></returns>
        public List<ConciliacaoEstoqueItem> ListaProdutosParaConciliacao(Guid companyId, Guid estoqueId, int? grupoId = null, string tipo = "T", bool somenteComEstoque = true)
        {
            // Candidates are products linked to the company that are not in any open count (no
            // closing time) on this stock. They must also be non-composite, belong to a subgroup
            // of type 2, and have no technical sheet.
            string sql = $@"SELECT  
	                        pp.prd01_id ProdutoId, CONCAT(pp.prd01_codigo, ' - ', pp.prd01_descricao) ProdutoDescricao
                        FROM dbo.prd01_produtos AS pp 
                        INNER JOIN dbo.rel09_prd01xent01 AS re ON re.prd01_id = pp.prd01_id AND re.ent01_empresaid = '{companyId}' 
                        INNER JOIN dbo.prd03_grupos AS pgpSub ON pgpSub.prd03_id = pp.prd03_id 
                        LEFT JOIN dbo.prd03_grupos AS pgp ON pgp.prd03_id = pgpSub.prd03_grupoid 
                        WHERE NOT EXISTS (
	                            SELECT 1
	                            FROM dbo.est08_conciliacoesestoqueitens AS ci
	                            INNER JOIN dbo.est07_conciliacoesestoque AS ce ON ce.est07_id = ci.est07_conciliacoesid
	                            WHERE ci.prd01_produtoid = pp.prd01_id
	                            AND ce.est07_datahorafechamento IS NULL
	                            AND ce.est01_id = '{estoqueId}'
                            ) 
                        AND pp.prd01_composto = 0 
                        AND pgpSub.tip04_id = 2 
                        AND pp.prd01_possuifichatecnica = 0 ";

            // "T" applies no status filter. "A" keeps rows with rel09_desativado = 0, and any
            // other value keeps rows with rel09_desativado = 1.
            if (tipo != "T")
            {
                var ativo = tipo == "A" ? 0 : 1;
                sql += $" AND re.rel09_desativado = {ativo} ";
            }

            // The group filter is skipped when grupoId is null or not positive.
            if (grupoId.HasValue && grupoId.Value > 0)
            {
                sql += $" AND pp.prd03_id = {Convert.ToInt32(grupoId)} ";
            }

            if (somenteComEstoque)
            {
                // The subquery takes the newest positive balance row for the product in this
                // stock. A product passes when any positive balance exists, even if a later
                // balance is zero.
                sql += $@"AND (SELECT TOP (1) es.est03_saldofinal 
                            FROM est03_saldos es 
                            WHERE es.prd01_id = pp.prd01_id 
                            AND es.est01_id = '{estoqueId}' 
                            AND es.est03_saldofinal > 0 
                            ORDER BY es.est03_data DESC) > 0 ";
            }

            sql += " ORDER BY pp.prd01_codigo ";

            // Only ProdutoId and ProdutoDescricao are selected, so the other item fields keep
            // their defaults.
            return Query<ConciliacaoEstoqueItem>(sql, null).ToList();
        }

        /// <summary>
        /// Método para Verificar se o estoque possui uma Conciliação em Aberto.
        /// </summary>
        /// <param name="estoqueId"></param>
        /// <returns></returns>
        public bool VerificaEstoqueConciliado(Guid estoqueId)
        {
            // A row exists only when the stock has an open count with at least one item. With no
            // row, the bool result is false.
            string sql = @"SELECT TOP 1
	                        ci.est08_id 
                        FROM dbo.est08_conciliacoesestoqueitens AS ci
                        INNER JOIN dbo.est07_conciliacoesestoque AS ce ON ce.est07_id = ci.est07_conciliacoesid
                        WHERE ce.est07_datahorafechamento IS NULL
                        AND ce.est01_id = '{0}'";

            return QueryFirstOrDefault<bool>(string.Format(sql, estoqueId), null);
        }

        /// <summary>
        /// Método para Verificar se o produto possui uma Conciliação em Aberto.
        /// </summary>
        /// <param name="estoqueId"></param>
        /// <param name="produtoId"></param>
        /// <returns></returns>
        public bool VerificaProdutoConciliado(Guid estoqueId, int produtoId)
        {
            // The result is true when this product appears as an item of a count on this stock
            // that has no closing time.
            var result = ModelContext.ConciliacoesEstoqueItens
                .Join(ModelContext.ConciliacoesEstoque, ci => ci.ConciliacaoEstoqueId, ce => ce.Id, (ci, ce) => new { ci, ce })
                .Where(h => h.ce.EstoqueId == estoqueId && h.ci.ProdutoId == produtoId && h.ce.DataHoraFechamento == null)
                .Select(h => h.ci).FirstOrDefault();

            return result != null;
        }

        public ODataSource<ConciliacaoEstoqueList> ODataList(ODataQueryOptions<ConciliacaoEstoqueList> options)
        {
            // The view's columns and the OData options are passed to ToODataSource, which builds
            // the returned source.
            string sql = @"SELECT Id ,Balancete ,DataHoraAbertura ,DataHoraFechamento ,EstoqueId ,EstoqueNome ,QtdProduto FROM View_List_ConciliacoesEstoque ";
            return ToODataSource<ConciliacaoEstoqueList>(sql, options);
        }
    }
}
