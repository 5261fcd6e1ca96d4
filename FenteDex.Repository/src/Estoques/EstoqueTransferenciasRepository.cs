/*
 * Persists stock transfers between two stock locations, reads them back and lists them. Saving a
 * transfer records, for each product, an exit from the origin stock and an entry into the
 * destination stock. Both movements carry the transaction id "TFA-EST" and the transfer id as
 * their origin. The read, detail and invoice methods find a transfer's products again by that
 * pair, so the id and origin format written here must stay in step with their filters.
 */
using Dapper;
using System.Data.Entity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.Http.OData;
using System.Web.Http.OData.Query;
using FenteDex.BaseModels.Estoques;
using FenteDex.BaseModels.Estoques.Lists;
using FenteDex.BaseModels.Produtos.Lists;
using FenteDex.BaseModels.Sistema;
using FenteDex.Library.BaseObjects;
using FenteDex.Repository.DocumentosFiscais;
using FenteDex.Repository.Produtos;

namespace FenteDex.Repository.Estoques
{
    public class EstoqueTransferenciasRepository : RepositoryBase<TransferenciaEstoque>
    {
        public EstoqueTransferenciasRepository() : base(null)
        {
        }

        /// <summary>
        /// Saving the transfer and writing its stock movements run in one database transaction. The
        /// transaction is committed only at the end, so an exception leaves it uncommitted and
        /// disposing it rolls it back. If the base save returns null, nothing is committed and null
        /// is returned.
        /// </summary>
        public override object AddOrUpdate(TransferenciaEstoque entity)
        {
            using (var dbContextTransaction = ModelContext.Database.BeginTransaction())
            {
                var transf = base.AddOrUpdate(entity);
                if (transf != null)
                {
                    var origem = ModelContext.Estoques.FirstOrDefault(x => x.Id == entity.EstoqueOrigemId);
                    var destino = ModelContext.Estoques.FirstOrDefault(x => x.Id == entity.EstoqueDestinoId);

                    using (var repoEstq = new MovimentacoesEstoqueRepository(ModelContext))
                    {
                        // The "TFA-EST" transaction row must exist. It supplies the transaction id
                        // stamped on every movement and is the value that the reads below filter
                        // on.
                        var transacao = ModelContext.Transacoes.FirstOrDefault(x => x.Id == "TFA-EST");

                        if (transacao == null)
                            throw new Exception("A transação de AJUSTE DE ESTOQUE (TFA-EST) não foi encontrada!");

                        // Pending changes are flushed before the movements are written. The
                        // movements use entity.Id as their origin id.
                        ModelContext.SaveChanges();

                        // The same note text is attached to both movements of every product. It
                        // names both stocks, the current time, the user id and the transfer's own
                        // observation.
                        string obs = "TRANSFERÊNCIA DE ESTOQUE" +
                                        $"[ESTOQUE ORIGEM: {origem.Descricao} ({origem.Codigo}) - ESTOQUE DESTINO: {destino.Descricao} ({destino.Codigo})]" +
                                        $"DATA: {DateTime.Now} - " +
                                        $"USUÁRIO: {entity.UsuarioId}\n" +
                                        $"OBS.: {entity.Observacao}";

                        // Each product yields exactly two movements with the same quantity,
                        // converted from double to decimal. For example, 5 units of a product give
                        // an "S" movement of 5 at the origin stock and an "E" movement of 5 at the
                        // destination.
                        foreach (ProdutoEstoqueList item in entity.Produtos)
                        {
                            // The stock action is set just before each call and passed in, so the
                            // exit and entry calls differ only in this value and in the stock id.
                            transacao.AcaoEstoque = "S";

                            repoEstq.MovimentaEstoque(transacao.Id,
                                                    transacao.AcaoEstoque,
                                                    entity.Id.ToString(),
                                                    DateTime.Now,
                                                    obs,
                                                    item.ProdutoId,
                                                    (decimal)item.QuantidadeTransferencia,
                                                    false,
                                                    origem.Id.ToString(),
                                                    null,
                                                    true,
                                                    false);

                            transacao.AcaoEstoque = "E";

                            repoEstq.MovimentaEstoque(transacao.Id,
                                                    transacao.AcaoEstoque,
                                                    entity.Id.ToString(),
                                                    DateTime.Now,
                                                    obs,
                                                    item.ProdutoId,
                                                    (decimal)item.QuantidadeTransferencia,
                                                    false,
                                                    destino.Id.ToString(),
                                                    null,
                                                    true,
                                                    false);
                        }

                        ModelContext.SaveChanges();

                        // The commit happens only after the second SaveChanges has written all
                        // movements.
                        dbContextTransaction.Commit();
                    }

                    return entity.Id;
                }
            }

            return null;
        }

        public override object Search(Guid? empresaid, params object[] keyValues)
        {
            return SearchTyped(empresaid, keyValues);
        }

        public override TransferenciaEstoque SearchTyped(Guid? empresaid, params object[] keyValues)
        {
            // The first key is parsed as an int, and its string form is matched against the
            // movements' OrigemId. Transfer 42 is therefore found through movements whose OrigemId
            // is "42".
            int transfId = int.Parse(keyValues[0].ToString());
            string transacaoId = transfId.ToString();
            var movimentacoes = ModelContext.ProdutosMovimentacoes.Where(y => y.Origem == "TFA-EST" && y.OrigemId == transacaoId);
            
            // AsEnumerable moves the projection into memory, so the string concatenations and the
            // nested movement query run client-side. The movement query is only executed by the
            // ToList inside the projection.
            return ModelContext.TransferenciasDeEstoques.Where(x => x.Id == transfId).AsEnumerable().Select(x =>
                   new TransferenciaEstoque()
                   {
                       Id = x.Id,
                       Data = x.Data,
                       DescricaoDestino = x.EstoqueDestino.Descricao + " - [" + x.EstoqueDestino.Empresa.Nome + " - " + x.EstoqueDestino.Empresa.Codigo + "]",
                       DescricaoOrigem = x.EstoqueOrigem.Descricao + " - [" + x.EstoqueOrigem.Empresa.Nome + " - " + x.EstoqueOrigem.Empresa.Codigo + "]",
                       EmpresaDestinoId = x.EstoqueDestino.EmpresaId,
                       EmpresaOrigemId = x.EstoqueOrigem.EmpresaId,
                       EstoqueDestinoId = x.EstoqueDestinoId,
                       EstoqueOrigemId = x.EstoqueOrigemId,
                       GerarNFe = x.EstoqueDestino.EmpresaId != x.EstoqueOrigem.EmpresaId,
                       Observacao = x.Observacao,
                       Produtos = movimentacoes.Select(y => new ProdutoEstoqueList()
                       {
                           Id = y.OrigemId,
                           EscalaQuantidade = y.Produto.EscalaQuantidade,
                           ProdutoCodigo = y.Produto.Codigo,
                           ProdutoDescricao = y.Produto.Descricao,
                           ProdutoId = y.ProdutoId,
                           UnidadeMedidaId = y.Produto.UnidadeMedidaId,
                           QuantidadeTransferencia = (double)y.Quantidade,
                           Tipo = y.Tipo
                       }).ToList(),
                       UsuarioId = x.UsuarioId
                   }).FirstOrDefault();
        }

        /// <summary>
        /// Loads the transfer, asks the fiscal documents repository to generate its invoice, and
        /// stores the returned document id on the transfer row. Returns null when no transfer has
        /// that id. The long id is later parsed as an int, so a value outside the int range makes
        /// int.Parse throw.
        /// </summary>
        public long? GeraNFTransferenciaById(long id)
        {
            try
            {
                TransferenciaEstoque entity;

                using (var repoDocFiscal = new DocumentosFiscaisRepository(ModelContext))
                {
                    entity = SearchTyped(null, id);

                    if (entity == null)
                        return null;

                    // The fiscal documents repository shares this repository's ModelContext.
                    entity.NFeId = repoDocFiscal.GeraNFTransferencia(entity);

                    ExecuteSqlCommand($"UPDATE est06_transferencias SET dfe01_id = ${entity.NFeId} WHERE est06_id = {entity.Id}", System.Data.CommandType.Text);
                }

                return entity?.NFeId;
            }
            catch
            {
                throw;
            }
        }

        public object GetDetalhesTransferencias(string empresaid)
        {
            // The query lists product and quantity per transfer for stocks of the given company,
            // excluding reversed movements. Grouping by transfer, product and quantity merges
            // identical rows. For example, when both stocks of a transfer belong to the company,
            // the exit and entry rows of 5 units collapse into one row.
            string sql = "SELECT " +
                            " trf.est06_id AS Id " +
                            " ,CONCAT(prd.prd01_codigo, ' - ', UPPER(prd.prd01_descricao)) AS Produto " +
                            " ,mov.est02_quantidade AS Quantidade " +
                            " FROM dbo.est06_transferencias trf" +
                            " INNER JOIN dbo.est02_movimentacoes mov" +
                            " ON trf.est06_id = mov.est02_origemid " +
                            " INNER JOIN dbo.est01_estoques est" +
                            "       ON est.est01_id = mov.est01_id" +
                            " INNER JOIN dbo.prd01_produtos prd" +
                            " ON prd.prd01_id = mov.prd01_id" +
                            " WHERE est.ent01_empresaid = @empresaid " +
                            " AND mov.sis06_id = 'TFA-EST'" +
                            " AND mov.est02_estornado = 0" +
                            " GROUP BY " +
                            "  trf.est06_id " +
                            "  ,prd.prd01_codigo " +
                            "  ,prd.prd01_descricao " +
                            "  ,mov.est02_quantidade;";

            // The company id is passed as the @empresaid parameter rather than spliced into the
            // SQL text.
            return ((IEnumerable<object>)Query(sql, new { empresaid })).ToList();
        }

        public ODataSource<TransferenciaEstoqueList> ODataList(string empresaid, ODataQueryOptions<TransferenciaEstoqueList> options)
        {
            // The company filter is concatenated into the SQL with single quotes doubled, so a
            // quote in the value stays inside the string literal. Paging, ordering and filtering
            // come from the OData options applied by ToODataSource.
            string sql = "SELECT " +
                            "[Id]" +
                            ",[EmpresaId]" +
                            ",[EmpresaDestinoId]" +
                            ",[Data]" +
                            ",[DfeId]" +
                            ",[EstoqueOrigem]" +
                            ",[EstoqueDestino]" +
                            ",[Items]" +
                            " FROM View_List_TransferenciasEstoque vlae " +
                            " WHERE EmpresaId = '" + empresaid?.Replace("'", "''") + "'";

            return ToODataSource<TransferenciaEstoqueList>(sql, options);
        }
    }
}
