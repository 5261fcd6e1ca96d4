/*
 * Stores and reads technical sheets (FichaTecnica) on top of RepositoryBase, and keeps the
 * prd07_id column of prd01_produtos in step with them. Saving a sheet points its product at it
 * after the base save. Deleting a sheet first clears every product reference to it and then
 * removes the sheet. Single sheets, their inputs and combo lists are read through ModelContext
 * LINQ. The available-input lookup and the OData listing use raw SQL instead.
 */
using Dapper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http.OData.Query;
using FenteDex.BaseModels.Produtos;
using FenteDex.BaseModels.Produtos.Combos;
using FenteDex.BaseModels.Produtos.Lists;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.Library.BaseObjects;

namespace FenteDex.Repository.Produtos
{
    public class FichasTecnicasRepository : RepositoryBase<FichaTecnica>
    {
        public FichasTecnicasRepository() : base(null)
        {
        }

        /// <summary>
        /// The base save runs first so that entity.Id holds the sheet's key before it is written
        /// into prd07_id of the product named by ProdutoId. The result of the base save is returned
        /// unchanged.
        /// </summary>
        public override object AddOrUpdate(FichaTecnica entity)
        {
            object result = base.AddOrUpdate(entity);
            string sql = "UPDATE prd01_produtos SET " +
                  $"prd07_id = {entity.Id} " +
                  "WHERE " +
                  $"prd01_id = {entity.ProdutoId}";
            this.ExecuteSqlCommand(sql, System.Data.CommandType.Text);
            return result;
        }

        public override bool Delete(string id)
        {
            // Product references are cleared before the base delete, so no row in prd01_produtos
            // still points at the sheet's id once it is removed.
            string sql = "UPDATE prd01_produtos SET prd07_id = NULL WHERE prd07_id = @id";
            var parameters = new DynamicParameters();
            parameters.Add("id", id);
            this.ExecuteSqlCommand(sql, System.Data.CommandType.Text, parameters);
            return base.Delete(id);
        }

        public override object Search(Guid? empresaid = null, params object[] keyValues)
        {
            // keyValues[0] is read as the sheet id. If it does not parse, fichaId stays 0, so only
            // a sheet with Id 0 could match.
            int.TryParse(keyValues[0].ToString(), out int fichaId);
            // Yields one anonymous object shaped for the caller, with the sheet's inputs nested
            // inside it, or null when no sheet matches.
            return (from f in this.ModelContext.ProdutosFichasTecnias
                    where f.Id == fichaId
                    select new
                    {
                        Id = f.Id,
                        Descricao = f.Descricao,
                        Insumos = (from i in f.Insumos
                                   select new
                                   {
                                       FichaTecnicaId = i.FichaTecnicaId,
                                       ProdutoCodigo = i.Produto.Codigo,
                                       ProdutoDescricao = i.Produto.Descricao,
                                       ProdutoId = i.ProdutoId,
                                       ProdutoUnidadeMedidaId = i.Produto.UnidadeMedidaId,
                                       Quantidade = i.Quantidade,
                                       ValorUnitario = i.Produto.Empresas.FirstOrDefault(e => e.EmpresaId == empresaid).PrecoVenda
                                   }),
                        PermiteCustomizar = f.PermiteCustomizar,
                        ProdutoCodigo = f.Produto.Codigo,
                        ProdutoDescricao = f.Produto.Descricao,
                        ProdutoGrupoId = f.Produto.GrupoId,
                        ProdutoId = f.ProdutoId,
                        ProdutoUnidadeMedidaId = f.Produto.UnidadeMedidaId,
                        Rendimento = f.Rendimento,
                        RendimentoVariavel = f.RendimentoVariavel
                    }).FirstOrDefault();
            
        }

        /// <summary>
        /// empresaid is only checked for presence and plays no part in the lookup. The result is
        /// the Insumos of the sheet whose Id is listaid, or an empty sequence when no such sheet
        /// exists.
        /// </summary>
        public IEnumerable<FichaTecnicaInsumo> GetFichaById(string empresaid, int listaid)
        {
            if(string.IsNullOrEmpty(empresaid))
            {
                throw new Exception("Nenhuma empresa selecionada");
            }
            var ficha = this.ModelContext.ProdutosFichasTecnias.FirstOrDefault(f => f.Id == listaid);
            if(ficha == null)
            {
                return Enumerable.Empty<FichaTecnicaInsumo>();
            }
            return ficha.Insumos;
        }

        public List<ComboFichaTecnica> GetFichasTecnicas(int produtoid)
        {
            // Each sheet of the product becomes a combo item that carries only its id and
            // description.
            return this.ModelContext.ProdutosFichasTecnias.Where(x => x.ProdutoId == produtoid).Select(g => new ComboFichaTecnica() { Id = g.Id, Descricao = g.Descricao }).ToList();
        }

        public IEnumerable<ProdutoList> GetInsumosDisponveis(string empresaid, int listaid)
        {
            // A listaid of 0 returns an empty result without querying.
            if (listaid == 0)
            {
                return Enumerable.Empty<ProdutoList>();
            }
            // Selects products that have a price row for the company and whose group is among the
            // groups of the inputs already on sheet listaid. For example, if that sheet's inputs
            // fall in groups 3 and 5, every priced product in group 3 or 5 is returned, including
            // products already on the sheet.
            string sql = "SELECT pp.prd01_id AS Id," +
                    "pp.prd01_codigo AS Codigo ," +
                    "pp.prd01_descricao AS Descricao ," +
                    "pg.prd03_descricao AS GrupoDescricao ," +
                    "pp.cad01_id AS UnidadeMedida ," +
                    "rpx.rel09_precovenda AS PrecoVenda " +
                    "FROM prd01_produtos pp " +
                    "INNER JOIN prd03_grupos pg ON pg.prd03_id = pp.prd03_id " +
                    "INNER JOIN rel09_prd01xent01 rpx ON rpx.prd01_id = pp.prd01_id " +
                    "WHERE rpx.ent01_empresaid = @empresaid " +
                    $"AND pp.prd03_id IN(SELECT DISTINCT pp.prd03_id FROM [prd08_FichasTecnicas-Inusmos] pfti " +
                    "INNER JOIN prd01_produtos pp ON pp.prd01_id = pfti.prd01_id " +
                    "WHERE " +
                    $"pfti.prd07_id = {listaid})";

            return this.Query<ProdutoList>(sql, new { empresaid }).ToList();
        }

        public ODataSource<FichaTecnicaList> ODataList(ODataQueryOptions<FichaTecnicaList> options)
        {
            // Joins each sheet to its product, and CONCAT builds ProdutoDescricao from the
            // product's code and description, so "10" and "Bolo" give "10-Bolo". The query and the
            // OData options are then handed to ToODataSource together.
            string sql = "SELECT pft.prd07_id AS Id " +
                ",pft.prd07_descricao AS Descricao" +
                ",CONCAT(pp.prd01_codigo,'-',pp.prd01_descricao) AS ProdutoDescricao" +
                ",pft.prd07_permitecustomizar AS Customizavel" +
                ",pft.prd07_rendimento AS Rendimento" +
                ",pft.prd07_rendimentoVariavel AS RendimentoVariavel " +
                "FROM prd07_fichastecnicas pft " +
                "INNER JOIN prd01_produtos pp ON pp.prd01_id = pft.prd01_id";

            return this.ToODataSource<FichaTecnicaList>(sql, options);
        }
    }
}
