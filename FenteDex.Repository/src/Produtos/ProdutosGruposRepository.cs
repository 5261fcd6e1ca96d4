/*
 * Stores and reads product groups in prd03_grupos, which form a two-level tree: a root group has a
 * null prd03_grupoid (GrupoId), and a subgroup holds its parent's id there. Writes and simple
 * reads go through ModelContext LINQ. Bulk updates and deletes use raw SQL through
 * ExecuteSqlCommand, and list and combo feeds use Query. Saving a group also copies a changed
 * GerarCargaBalanca flag onto the products of that group. Deleting a group first removes its
 * relation rows and its subgroups.
 */
using Dapper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Web.Http.OData.Query;
using FenteDex.BaseModels.Produtos;
using FenteDex.BaseModels.Produtos.Combos;
using FenteDex.BaseModels.Produtos.Lists;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.Enumerations;

namespace FenteDex.Repository.Produtos
{
    /// <summary>
    /// Repository for GrupoProduto; the tree is read from GrupoId and SubGrupos, with at most one
    /// level of subgroups shown by these queries.
    /// </summary>
    public class ProdutosGruposRepository : RepositoryBase<GrupoProduto>
    {
        public ProdutosGruposRepository() : base(null)
        {
        }

        /// <summary>
        /// Adicionar ou atualizar grupo de produtos
        /// </summary>
        public override object AddOrUpdate(GrupoProduto entity)
        {
            // EntitiesChanged is read only after this base save has run, so the loop below sees
            // the field changes made by this call.
            base.AddOrUpdate(entity);

            // One UPDATE runs for each changed GerarCargaBalanca entry, so saving a group whose
            // flag did not change touches no products.
            foreach (var row in EntitiesChanged.Where(x => x.Field == "GerarCargaBalanca"))
            {
                // The flag is written as 1 or 0 on every product whose prd03_id equals the group's
                // first key value. The cast throws if NewValue is null or not a bool.
                string sql = "UPDATE prd01_produtos SET " +
                             $"prd01_geracargabalanca = {((bool)row.NewValue ? 1 : 0)} " +
                             "WHERE " +
                             $"prd03_id = {row.KeyValues.FirstOrDefault()}";
                ExecuteSqlCommand(sql);
            }

            // The entity passed in is returned, not the base method's result.
            return entity;
        }

        /// <summary>
        /// Apagar grupo de produtos
        /// </summary>
        public override bool Delete(string id)
        {
            int grupoId = Convert.ToInt32(id);

            // Both checks throw the same message. They stop the delete while any product still
            // points at this group or at one of its subgroups. On a
            // non-numeric id, Convert.ToInt32 throws before either check runs.
            if (ModelContext.Produtos.Any(x => x.GrupoId == grupoId))
                throw new Exception("Não é possível excluir, existem produtos associados a este grupo!");

            if (ModelContext.Produtos.Any(x => x.Grupo.GrupoId == grupoId))
                throw new Exception("Não é possível excluir, existem produtos associados a este grupo!");

            // The deletes run in this order: relation rows, then subgroups (rows whose parent is
            // this id), then the group itself, so no subgroup row is left pointing at a removed
            // parent.
            ExecuteSqlCommand($"DELETE FROM rel15_cad06xprd03 WHERE prd03_id = {grupoId}");
            ExecuteSqlCommand($"DELETE FROM prd03_grupos WHERE prd03_grupoid = {grupoId}");

            ExecuteSqlCommand($"DELETE FROM prd03_grupos WHERE prd03_id = {grupoId}");

            // The method reaches this line only when no check threw, so a false result never comes
            // back from here.
            return true;
        }

        /// <summary>
        /// Pesquisar produtos
        /// </summary>
        public override object Search(Guid? empresaid, params object[] keyValues)
        {
            int grupoId;
            // A non-numeric key leaves grupoId at 0, so the lookup below then matches by
            // description only. A null keyValues[0] throws on ToString.
            int.TryParse(keyValues[0].ToString(), out grupoId);

            var descricao = keyValues[0].ToString();
            // This finds the first group matched by id or description and reads its parent id. A
            // root group yields null, and grupoId stays unchanged.
            var parentId = ModelContext.ProdutosGrupos.
                FirstOrDefault(g => g.Id == grupoId || g.Descricao == descricao)?.GrupoId;

            // For a subgroup, the search moves to its parent. For example, searching subgroup 12
            // whose GrupoId is 5 returns group 5 with all its subgroups, 12 included.
            if (parentId != null)
                grupoId = parentId.Value;

            // The description match is kept here as well, so a search by a top-level group's
            // description still returns it. The row matching grupoId is taken first.
            return ModelContext.ProdutosGrupos
                .Where(x => x.Id == grupoId || x.Descricao == descricao)
                .OrderBy(x => x.Id == grupoId ? 0 : 1)
                .Select(x => new
                {
                    x.Id,
                    CodigoDepartamento = x.CodigoDepartamento,
                    x.Descricao,
                    GerarCargaBalanca = x.GerarCargaBalanca,
                    x.Insumo,
                    x.MovimentaInventario,
                    x.Sistema,
                    x.TicketCozinha,
                    x.TipoProdutoId,
                    x.TipoSped,
                    x.UsoConsumo,
                    UtilizarPlanoContasGrupo = x.UtilizarPlanoContasGrupo,
                    SubGrupos = x.SubGrupos.Select(y => new
                    {
                        y.Id,
                        CodigoDepartamento = y.CodigoDepartamento,
                        y.Descricao,
                        GerarCargaBalanca = y.GerarCargaBalanca,
                        y.GrupoId,
                        y.Insumo,
                        y.MovimentaInventario,
                        y.Sistema,
                        y.TicketCozinha,
                        y.TipoProdutoId,
                        y.TipoSped,
                        y.UsoConsumo,
                        y.UtilizarPlanoContasGrupo
                    })
                })
                .FirstOrDefault();
        }

        /// <summary>
        /// Obtem a lista de grupos de produtos
        /// </summary>
        public object GetGrupos(string grupoid = "", bool venda = false)
        {
            // An empty grupoid lists root groups. Otherwise it lists the direct children of the
            // given parent, with @grupoid bound from the parameter object below. In the root case
            // the parameter is passed but not referenced.
            string strGrupoId = string.IsNullOrEmpty(grupoid) ? "IS NULL" : "= @grupoid";

            // The LEFT JOIN yields one row per child, and DISTINCT folds them back into one. For
            // example, a group with three subgroups gives three joined rows that collapse to one
            // row with HasChildren 1, and a group with no subgroups gives one row with HasChildren
            // 0.
            string sql = "SELECT DISTINCT " +
                         "pg.prd03_id Codigo " +
                         ",pg.tip04_id TipoProdutoId " +
                         ",UPPER(pg.prd03_descricao) Descricao " +
                         ",CASE WHEN pgG.prd03_id IS NULL THEN 0 ELSE 1 END HasChildren " +
                         ",0 ToSalle " +
                         ",pg.prd03_grupoid ParentId " +
                         "FROM prd03_grupos pg " +
                         "LEFT JOIN prd03_grupos pgG ON pgG.prd03_grupoid = pg.prd03_id " +
                         $"WHERE pg.prd03_grupoid {strGrupoId} AND pg.tip04_id = 2 ";

            if (venda)
            {
                // Sales mode drops groups flagged as usoconsumo or insumo. The clause is appended
                // after the trailing space of the WHERE line.
                sql += "AND pg.prd03_usoconsumo = 0 AND pg.prd03_insumo = 0";
            }
        
            return Query<object>(sql, new { grupoid });
        }

        /// <summary>
        /// Retornar a lista de grupos para o DualListBox
        /// </summary>
        public IEnumerable<ComboProdutoGrupo> GetGruposDualList(string tipos)
        {
            // Each filter in this list is joined with AND into a WHERE clause that fills the {0}
            // slot of the SQL.
            List<string> filters = new List<string>();
            string[] tiposLista = new string[0];

            // The CTE unions root groups, keeping their own description, with subgroup rows whose
            // description is "PARENT\CHILD" in upper case. Subgroup rows take the parent's
            // TipoProdutoId. UNION also removes duplicate rows.
            string sql = @"
                            WITH Grupos AS (
                            SELECT
                            pg.prd03_id Id,
                            pg.tip04_id TipoProdutoId,
                            pg.prd03_descricao Descricao,
                            IIF(pg.prd03_id IS NULL, 0, 1) HasChildren,
                            pg.prd03_grupoid ParentId
                            FROM prd03_grupos pg
                            WHERE pg.prd03_grupoid IS NULL

                            UNION

                            SELECT 
                            pgG.prd03_id Id,
                            pg.tip04_id TipoProdutoId,
                            UPPER (CONCAT(pg.prd03_descricao, '\', pgG.prd03_descricao)) Descricao,
                            IIF(pg.prd03_id IS NULL, 0, 1) HasChildren,
                            pg.prd03_grupoid ParentId
                            FROM prd03_grupos pg
                            LEFT JOIN prd03_grupos pgG ON pgG.prd03_grupoid = pg.prd03_id
                            WHERE pgG.prd03_grupoid IS NOT NULL
                            )
                            SELECT
                            g.Id,
                            g.TipoProdutoId,
                            g.Descricao,
                            g.HasChildren,
                            g.ParentId
                            FROM Grupos g
                            {0}ORDER BY g.Descricao ";

            // An empty value or "%" means no type filter. For example, "'1', '3'" is split and
            // trimmed of spaces and quotes into ["1","3"], and Dapper expands that array into the
            // IN list.
            if (!string.IsNullOrEmpty(tipos) && tipos != "%")
            {
                tiposLista = tipos.Split(',').Select(t => t.Trim().Trim('\'')).ToArray();
                filters.Add("g.TipoProdutoId IN @tipos");
            }

            // string.Format has no other braces to clash with in this SQL. With no filter, {0}
            // becomes empty and ORDER BY follows FROM directly.
            sql = string.Format(sql, filters.Any() ? $"WHERE {string.Join(" AND ", filters)} " : "");
            return Query<ComboProdutoGrupo>(sql, new { tipos = tiposLista });
        }


        /// <summary>
        /// Without the flag this returns root groups, where Id is the group's own id. With the flag
        /// it returns subgroups, where Id is the parent's id and Codigo is the subgroup's own id.
        /// </summary>
        public object GetGruposOuSubgrupos(bool somenteSubGrupos = false)
        {
            var sql = $"SELECT {(somenteSubGrupos ? "pg.prd03_grupoid AS Id " : "pg.prd03_id AS Id ")} " +
                             $",pg.prd03_descricao AS Descricao " +
                             $"{(somenteSubGrupos ? ",pg.prd03_id AS Codigo " : "")}" +
                             $",tp.tip04_nome AS Tipo " +
                             $",pg.prd03_sistema AS Sistema " +
                             $",pg.prd03_grupoid AS GrupoId " +
                             $"FROM prd03_grupos pg " +
                             $"INNER JOIN tip04_produtos tp ON tp.tip04_id = pg.tip04_id " +
                             $"WHERE {(!somenteSubGrupos ? "pg.prd03_grupoid IS NULL" : "pg.prd03_grupoid IS NOT NULL")}";

            // ToList runs the query here, so the caller gets a filled list rather than a deferred
            // sequence.
            return Query<object>(sql).ToList();
        }

        /// <summary>
        /// Builds a flat combo list in which each root group is followed by its subgroups. Only
        /// root groups are loaded, and subgroups come from their SubGrupos collection.
        /// </summary>
        public List<ComboProdutoGrupo> GetProdutoGrupos(bool? exibirCombustivel = null)
        {
            List<GrupoProduto> grupos = ModelContext.ProdutosGrupos
                .Where(g => g.GrupoId == null).ToList();

            // Only an explicit false removes fuel groups. Both null and true keep them.
            if (exibirCombustivel.HasValue && !exibirCombustivel.Value)
            {
                // A root group with no TipoProdutoId is kept.
                grupos = grupos.Where(g => g.TipoProdutoId != (int)TipoProduto.Combustivel).ToList();
            }

            List<ComboProdutoGrupo> gruposCombo = new List<ComboProdutoGrupo>();

            foreach (GrupoProduto grupo in grupos)
            {
                gruposCombo.Add(new ComboProdutoGrupo()
                {
                    Descricao = grupo.Descricao,
                    DescricaoGrupo = grupo.Descricao,
                    GerarCargaBalanca = grupo.GerarCargaBalanca,
                    TipoProdutoId = grupo.TipoProdutoId,
                    Id = grupo.Id,
                    Insumo = grupo.Insumo
                });

                if (grupo.SubGrupos.Any())
                {
                    foreach (var subgrupo in grupo.SubGrupos)
                    {
                        // A subgroup row gets the path "Parent\Sub", its own Id and Insumo, and
                        // the parent's GerarCargaBalanca and TipoProdutoId. For example, root
                        // "BEBIDAS" with subgroup "SUCOS" yields Descricao "BEBIDAS\SUCOS" and
                        // DescricaoGrupo "BEBIDAS".
                        gruposCombo.Add(new ComboProdutoGrupo()
                        {
                            Descricao = $"{grupo.Descricao}\\{subgrupo.Descricao}",
                            DescricaoGrupo = grupo.Descricao,
                            DescricaoSubGrupo = subgrupo.Descricao,
                            GerarCargaBalanca = grupo.GerarCargaBalanca,
                            TipoProdutoId = grupo.TipoProdutoId,
                            Id = subgrupo.Id,
                            Insumo = subgrupo.Insumo
                        });
                    }
                }

            }

            return gruposCombo;
        }

        public ODataSource<ProdutoGrupoList> GetProdutoGrupoSearch(ODataQueryOptions<ProdutoGrupoList> options)
        {

            // Lists every group, roots and subgroups alike, with an upper-cased description and
            // the numeric type id as Tipo. The OData options are applied by ToODataSource on top
            // of this SQL.
            string sql = "SELECT gr.prd03_id AS Id " +
                         ",UPPER(gr.prd03_descricao) AS Descricao " +
                         ",tp.tip04_id AS Tipo " +
                         "FROM dbo.prd03_grupos gr " +
                         "INNER JOIN dbo.tip04_produtos tp ON tp.tip04_id = gr.tip04_id " +
                         "ORDER BY gr.prd03_descricao ";

            return ToODataSource<ProdutoGrupoList>(sql, options);
        }

        /// <summary>
        /// Retornar o resultado da busca com ODataQueryOptions
        /// </summary>
        public ODataSource<ProdutoGrupoList> ODataList(ODataQueryOptions<ProdutoGrupoList> options)
        {
            // Unlike the search above, this lists root groups only, uses the type name as Tipo,
            // keeps the description's original case and adds the Sistema flag.
            string sql = "SELECT pg.prd03_id AS Id " +
                         ",pg.prd03_descricao AS Descricao " +
                         ",tp.tip04_nome AS Tipo " +
                         ",pg.prd03_sistema AS Sistema " +
                         "FROM prd03_grupos pg " +
                         "INNER JOIN tip04_produtos tp ON tp.tip04_id = pg.tip04_id " +
                         "WHERE pg.prd03_grupoid IS NULL";

            return ToODataSource<ProdutoGrupoList>(sql, options);
        }
    }
}
