/*
 * Saves, deletes and reads gift records (Brinde) on top of the generic repository base, and
 * handles their association rows. Saving merges three typed association lists into the single
 * Associacoes collection and then calls the base save. Deleting clears two link tables by gift id
 * inside a transaction, then calls the base delete. Search builds a nested anonymous view of one
 * gift, with lookups into Entidades, Produtos and DocumentosFinanceiros. ODataList returns a
 * SQL-based listing only when the company has link rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.Http.OData.Query;
using Dapper;
using FenteDex.BaseModels.Produtos;
using FenteDex.BaseModels.Produtos.Lists;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.EFLibrary.Infrastructure.Repository;
using FenteDex.EFModel;
using FenteDex.Library.BaseObjects;

namespace FenteDex.Repository.Cadastros
{
    public class BrindesRepository : RepositoryBase<Brinde>
    {
        public BrindesRepository() : base(null)
        {
        }

        /// <summary>
        /// Associacoes is rebuilt from scratch, so anything already in it is dropped. Only the
        /// three typed lists are saved, in the order clients, payment forms, products. Each of the
        /// three lists must be non-null, because foreach over a null list throws
        /// NullReferenceException.
        /// </summary>
        public override object AddOrUpdate(Brinde entity)
        {
            // Junta as 3 listas para salvar

            entity.Associacoes = new List<REL14_PRD11XAssociacoes>();

            foreach (var ass in entity.AssociacoesClientes)
            {
                entity.Associacoes.Add(ass);
            }

            foreach (var ass in entity.AssociacoesFPagto)
            {
                entity.Associacoes.Add(ass);
            }

            foreach (var ass in entity.AssociacoesProdutos)
            {
                entity.Associacoes.Add(ass);
            }

            // The merged entity goes to the base save, and its return value is passed back
            // unchanged.
            return base.AddOrUpdate(entity);
        }

        public override bool Delete(string id)
        {
            // The two link-table deletes run before the base delete removes the gift row, and that
            // base delete happens after the commit, outside this transaction. If either command
            // throws, the transaction is disposed without Commit, so EF rolls it back.
            using (var dbContextTransaction = this.ModelContext.Database.BeginTransaction())
            {
                // One parameter set serves both statements, binding @id to the same gift id
                // string.
                var parametros = new DynamicParameters();
                parametros.Add("id", id);

                // rel13_prd11xent01 holds the gift-to-company links that ODataList reads by
                // ent01_empresaid.
                this.ExecuteSqlCommand("DELETE FROM rel13_prd11xent01 WHERE prd11_brindeid = @id", CommandType.Text, parametros);
                this.ExecuteSqlCommand("DELETE FROM rel14_prd11xassociacoes WHERE prd11_brindeid = @id", CommandType.Text, parametros);
                dbContextTransaction.Commit();
            }

            return base.Delete(id);
        }

        /// <summary>
        /// Two chained projections build the result. The first derives typed ids and descriptions
        /// from each association. The second splits associations by Tipo ("C", "F", "P") and adds
        /// code and name from Entidades or Produtos, using the derived ids. Each lookup is its own
        /// FirstOrDefault query per association, which means two queries for each client or product
        /// row.
        /// </summary>
        public override object Search(System.Guid? empresaid, params object[] keyValues)
        {
            // Only the first key is used. It must parse as an int, or int.Parse throws
            // FormatException; an empty keyValues throws IndexOutOfRangeException.
            int brindeId = int.Parse(keyValues[0].ToString());

            // ToList loads the matching gifts, and the rest runs in memory; the result is null
            // when no gift has this id. The association projections are lazy sequences, so their
            // parsing and per-row lookups on ModelContext run only when the caller enumerates
            // them, and the context must still be usable then. Example: Tipo "P" with TipoId "42"
            // gives IdProduto 42 and IdCliente Guid.Empty. TipoQtde 1 reads "Qtde Vendida" and any
            // other value "Valor Vendido". TipoBonificacao "1" and "2" have their own labels, and
            // anything else reads "Voucher".
            return this.ModelContext.Brindes
                .Where(e => e.Id == brindeId)
                .ToList()
                .Select(e => new
                {
                    e.Id,
                    Associacoes = e.Associacoes?.Select(x => new
                    {
                        x.AcimaDe,
                        x.BrindeId,
                        x.Negado,
                        x.Taxa,
                        x.Tipo,
                        IdProduto = x.Tipo == "P" ? int.Parse(x.TipoId) : 0,
                        IdCliente = x.Tipo == "C" ? Guid.Parse(x.TipoId) : Guid.Empty,
                        TipoId = x.TipoId,
                        NomeTipo = x.Tipo == "F" ? this.ModelContext.DocumentosFinanceiros.FirstOrDefault(a => a.Id == x.TipoId)?.Descricao : null,
                        x.TipoQtde,
                        NomeTipoQtde = x.TipoQtde == 1 ? "Qtde Vendida" : "Valor Vendido"
                    }),

                    Clientes = e.Associacoes?
                        .Where(x => x.Tipo == "C")
                        .Select(x => new
                        {
                            x.AcimaDe,
                            BrindeId = x.BrindeId,
                            x.Negado,
                            x.Taxa,
                            x.Tipo,
                            TipoIdGuid = Guid.Parse(x.TipoId),
                            x.TipoId,
                            x.TipoQtde,
                            NomeTipoQtde = x.TipoQtde == 1 ? "Qtde Vendida" : "Valor Vendido"
                        }),

                    FormasPagto = e.Associacoes?
                        .Where(a => a.Tipo == "F")
                        .Select(x => new
                        {
                            x.AcimaDe,
                            x.BrindeId,
                            x.Negado,
                            x.Taxa,
                            x.Tipo,
                            x.TipoId,
                            DescricaoForma = this.ModelContext.DocumentosFinanceiros.FirstOrDefault(a => a.Id == x.TipoId)?.Descricao,
                            x.TipoQtde,
                            NomeTipoQtde = x.TipoQtde == 1 ? "Qtde Vendida" : "Valor Vendido"
                        }),

                    Produtos = e.Associacoes?
                        .Where(a => a.Tipo == "P")
                        .Select(x => new
                        {

                            x.AcimaDe,
                            BrindeId = x.BrindeId,
                            x.Negado,
                            x.Taxa,
                            x.Tipo,
                            TipoIdInt = int.Parse(x.TipoId),
                            x.TipoId,
                            x.TipoQtde,
                            NomeTipoQtde = x.TipoQtde == 1 ? "Qtde Vendida" : "Valor Vendido"
                        }),

                    e.Descricao,
                    e.FornecedorId,
                    FornecedorCodigo = e.Fornecedor?.Codigo,
                    FornecedorNome = e.Fornecedor?.Nome,

                    ParametrosBrinde = e.ParametrosBrinde?
                        .Where(a => a.EmpresaId == empresaid)
                        .Select(p => new
                        {
                            p.Id,
                            p.BrindeId,
                            p.Desativado,
                            p.DistribuicaoPorMultiplo,
                            p.EmpresaId,
                            p.GeraFinanceiro,
                            p.PermiteDistribuicaoAvulsa,
                            p.PermitirUtilizarValidade,
                            p.SomenteCliente,
                            p.TipoBonificacao,
                            p.ValidadeEmDias,
                            p.Valor,
                            TipoBonificacaoDescricao = p.TipoBonificacao == "1" ? "Quantidade / Valor Vendido" :
                            p.TipoBonificacao == "2" ? "Pontuação" : "Voucher"
                        }),

                    e.ProdutoId,
                    ProdutoCodigo = e.Produto?.Codigo,
                    ProdutoNome = e.Produto?.Descricao
                })
                .Select(e => new
                {
                    e.Id,

                    Clientes = e.Associacoes?
                        .Where(a => a.Tipo == "C")
                        .Select(x => new
                        {
                            x.AcimaDe,
                            x.BrindeId,
                            codCliente = this.ModelContext.Entidades.FirstOrDefault(a => a.Id == x.IdCliente).Codigo,
                            nomeCliente = this.ModelContext.Entidades.FirstOrDefault(a => a.Id == x.IdCliente).Nome,
                            TipoIdGuid = Guid.Parse(x.TipoId),
                            x.Negado,
                            x.Taxa,
                            x.Tipo,
                            x.TipoId,
                            x.TipoQtde,
                            NomeTipoQtde = x.TipoQtde == 1 ? "Qtde Vendida" : "Valor Vendido"
                        }),

                    FormasPagto = e.Associacoes?
                        .Where(a => a.Tipo == "F")
                        .Select(x => new
                        {
                            x.AcimaDe,
                            x.BrindeId,
                            x.Negado,
                            x.Taxa,
                            x.Tipo,
                            x.TipoId,
                            DescricaoForma = this.ModelContext.DocumentosFinanceiros.FirstOrDefault(a => a.Id == x.TipoId)?.Descricao,
                            x.TipoQtde,
                            NomeTipoQtde = x.TipoQtde == 1 ? "Qtde Vendida" : "Valor Vendido"
                        }),

                    Produtos = e.Associacoes?
                        .Where(a => a.Tipo == "P")
                        .Select(x => new
                        {
                            x.AcimaDe,
                            x.BrindeId,
                            TipoIdInt = int.Parse(x.TipoId),
                            x.Negado,
                            CodigoProduto = this.ModelContext.Produtos.FirstOrDefault(a => a.Id == x.IdProduto).Codigo,
                            NomeProduto = this.ModelContext.Produtos.FirstOrDefault(a => a.Id == x.IdProduto).Descricao,
                            x.Taxa,
                            x.Tipo,
                            x.TipoId,
                            x.TipoQtde,
                            NomeTipoQtde = x.TipoQtde == 1 ? "Qtde Vendida" : "Valor Vendido"
                        }),

                    e.Descricao,
                    e.FornecedorId,
                    e.FornecedorCodigo,
                    e.FornecedorNome,
                    Parametros = e.ParametrosBrinde,
                    e.ProdutoId,
                    e.ProdutoCodigo,
                    e.ProdutoNome
                })
                .FirstOrDefault();
        }

        /// <summary>
        /// Returns null when the company has no rows in rel13_prd11xent01. Otherwise the listing
        /// SQL goes, together with the OData options, to ToODataSource.
        /// </summary>
        public ODataSource<BrindeList> ODataList(string empresaid, ODataQueryOptions<BrindeList> options)
        {
            string sqlEmpresa = $"SELECT  rp.prd11_brindeid  FROM  rel13_prd11xent01 rp " +
                            $" WHERE  rp.ent01_empresaid = @empresaid";

            // Each returned row is one link between a gift and this company, so lista.Count is the
            // number of such links.
            List<dynamic> lista = this.Query(sqlEmpresa, new { empresaid }).ToList();

            if (lista.Count > 0)
            {
                // The link count is written into the SQL text as a constant Parametros column, so
                // with 3 links every listed row carries 3. The INNER JOIN leaves out gifts whose
                // prd01_produtoid has no matching product. Produto is built as "code -
                // description".
                string sql = $"SELECT a.prd11_id AS Id " +
                                        $",a.prd11_descricao AS Descricao " +
                                        $",a.ent01_fornecedorid AS FornecedorId " +
                                        $",CONCAT(c.prd01_codigo, ' - ', c.prd01_descricao) Produto " +
                                        $",{lista.Count} Parametros " +
                                      $"FROM prd11_brindes a " +
                                      "INNER JOIN prd01_produtos c ON a.prd01_produtoid = c.prd01_id ";

                return ToODataSource<BrindeList>(sql, options);
            }

            return null;
        }
    }
}
