/*
 * Stores and reads identification cards (CartaoIdentFid), mixing Entity Framework queries on
 * ModelContext with raw SQL run through the Query and ExecuteSqlCommand helpers of RepositoryBase.
 * Read methods shape cards for a detail view, OData grids and a combo box, with Nivel and
 * Permissao texts rendered inside SQL by ToSqlCaseWhen. Delete refuses cards that have product
 * links or Abastecimentos records, then drops the card's monitor links before the card row.
 * GetSyncData builds a per-monitor card list for a company, and SetPosicaoMemoria writes each
 * card's memory position back onto its card-monitor link.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Web.Http.OData.Query;
using Dapper;
using FenteDex.BaseModels.Combustiveis;
using FenteDex.BaseModels.Combustiveis.Enums;
using FenteDex.BaseModels.Combustiveis.Lists;
using FenteDex.BaseModels.Combustiveis.Proxy;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.DataObjects.MQProxys.Monitor;
using FenteDex.Library.Extensions;


namespace FenteDex.Repository.Combustiveis
{
    public class CartoesIdentFidRepository : RepositoryBase<CartaoIdentFid>
    {
        public CartoesIdentFidRepository() : base(null)
        {
        }

        /// <summary>
        /// Ignores whatever the base call returns and hands back the same entity instance the
        /// caller passed in.
        /// </summary>
        public override object AddOrUpdate(CartaoIdentFid entity)
        {
            base.AddOrUpdate(entity);

            return entity;
        }

        public override bool Delete(string id)
        {
            // The transaction covers the checks and the link deletion only; it is committed before
            // base.Delete runs, so the card row removal happens outside it.
            using var cx = ModelContext.Database.BeginTransaction();

            // QueryFirstOrDefault<bool> yields false when no row comes back, so this is true only
            // if at least one product link exists in rel25.
            if (QueryFirstOrDefault<bool>("SELECT 1 FROM rel25_cmb03xprd13 WHERE cmb03_id = @id", new { id }))
                throw new Exception("Não é possível excluir o cartão identFid, existem produtos vinculados!");

            // A card id can appear on a refuelling either as the employee card or as the customer
            // card, so both columns are checked.
            if (ModelContext.Abastecimentos.Any(a => a.FuncionarioIdentFid == id || a.ClienteIdentFid == id))
                throw new Exception("Não é possível excluir o cartão identFid, existem movimentações registradas!");

            // Removes the card's monitor links (rel24) before base.Delete removes the card itself.
            ExecuteSqlCommand("DELETE FROM rel24_cmb03xcmb09 WHERE cmb03_id = @id", CommandType.Text, new DynamicParameters(new { id }));

            cx.Commit();


            return base.Delete(id);
        }

        public override object Search(Guid? empresaid, params object[] keyValues)
        {
            // Only the first key value is used, as the card id; empresaid plays no part in the
            // lookup.
            var cardId = keyValues[0].ToString();

            // Projects to an anonymous object, or returns null when no card has that id.
            return ModelContext.CartoesIdentFid.Where(e => e.Id == cardId)
                .Select(e => new
                {
                    e.Id,
                    e.Desativado,
                    FuncionarioCodigo = e.FuncionarioId != null ? e.Funcionario.Entidade.Codigo : null,
                    e.FuncionarioId,
                    FuncionarioNome = e.FuncionarioId != null ? e.Funcionario.Entidade.Nome : null,
                    Monitores = e.Monitores.Select(z => new 
                    {
                        z.CartaoId,
                        z.MonitorId,
                        z.Monitor.Descricao,
                        z.PosicaoMemoria
                    }).ToList(),
                    e.Nivel,
                    e.Permissao,
                    ProdutosValoresPersonalizados = e.ProdutosValoresPersonalizados.Select(a => new
                    {
                        a.CartaoIdentFidId,
                        a.ValorPersonalizadoId
                    }).ToList(),
                    e.QtdeAbastecimentoAberto,
                    e.SincronizarComTodosMonitores,
                }).FirstOrDefault();
        }

        /// <summary>
        /// Returns true when the id does NOT exist, meaning the value is not a valid card to search
        /// for.
        /// </summary>
        public bool CartaoIdentFidInvalidSearchValue(string id) => !ModelContext.CartoesIdentFid.Any(n => n.Id == id);

        public bool CheckValueExistsCartao(string numero)
        {
            var consulta = "SELECT * FROM  cmb03_cartoesidentfid cc WHERE cc.cmb03_id = @numero ";

            return Query(consulta, new { numero }).Any();
        }

        /// <summary>
        /// True when the employee already holds another active card (any id other than cardid) and
        /// is registered as a FUNCIONARIO under the empresaid parent, which lets callers enforce
        /// one active card per employee in a company.
        /// </summary>
        public bool CheckValueExistsFuncionarioParaEmpresa(string empresaid, string funcionarioid, string cardid)
        {
            var consulta = $"SELECT card.* FROM cmb03_cartoesidentfid card " +
                $" INNER JOIN ent07_funcionarios ef ON ef.ent01_id = card.ent01_funcionarioid " +
                $" INNER JOIN rel01_ent01xtip01 re ON re.ent01_id = ef.ent01_id AND re.tip01_id = '{EntidadeTipo.FUNCIONARIO.GetEnumStringValue()}' " +
                $" WHERE re.ent01_parentid = @empresaid AND card.ent01_funcionarioid = @funcionarioid " +
                $" AND card.cmb03_id <> @cardid AND card.cmb03_desativado = 0 ";

            return Query(consulta, new { empresaid, funcionarioid, cardid }).Any();
        }

        /// <summary>
        /// Removes one card–custom-value link and returns true even if no row matched; on error it
        /// rolls back and rethrows with the full message chain.
        /// </summary>
        public bool ExcluirProdutosCartaoIdentFid(string cardId, long produtoVlrPersId)
        {
            using var cx = ModelContext.Database.BeginTransaction();
            try
            {
                ExecuteSqlCommand("DELETE FROM rel25_cmb03xprd13 WHERE cmb03_id = @cardId AND prd13_id = @produtoVlrPersId;", CommandType.Text, new DynamicParameters(new { cardId, produtoVlrPersId }));

                cx.Commit();

                return true;
            }
            catch (Exception erro)
            {
                cx.Rollback();

                throw new Exception(erro.FullMessageException());
            }
        }

        public ODataSource<CartaoIdentFidSearchList> GetCartoesIdentFidSearch(ODataQueryOptions<CartaoIdentFidSearchList> options, string produto, string valorPersonalizado)
        {
            // Necessário fazer o tratamento, pois não é possível informar a clausula Where em filtros com dados que são adicionados no select
            var strWhere = string.Empty;
            // The exclusion applies only when both produto and valorPersonalizado are given; it
            // hides cards already linked to a custom value with that product and auxiliary id.
            // Single quotes are doubled because the values are inlined as SQL literals.
            if (!string.IsNullOrEmpty(produto) && !string.IsNullOrEmpty(valorPersonalizado))
                strWhere = $"(cm.cmb03_id NOT IN (SELECT rc1.cmb03_id FROM rel25_cmb03xprd13 AS rc1 INNER JOIN prd13_valorespersonalizados AS prd1 ON rc1.prd13_id = prd1.prd13_id " +
                    $"WHERE(prd1.prd01_id = '{produto.Replace("'", "''")}') AND (prd1.aux10_id = '{valorPersonalizado.Replace("'", "''")}')))";

            // Lists only active cards not linked to any monitor; ValorPersonalizadoId is a
            // constant 0 in every row.
            var consulta = $@"SELECT cm.cmb03_id AS CartaoIdentFidId 
                                    ,0 AS ValorPersonalizadoId 
                                    ,cm.cmb03_desativado AS Desativado 
                                    ,{Nivel.ToSqlCaseWhen("cm.cmb03_nivel")} AS NivelDescricao 
                                    ,{Permissao.ToSqlCaseWhen("cm.cmb03_permissao")} AS PermissaoDescricao 
                              FROM cmb03_cartoesidentfid cm
                              WHERE (cm.cmb03_desativado = 0)
                              AND (cm.cmb03_id NOT IN (SELECT rc1.cmb03_id FROM rel24_cmb03xcmb09 AS rc1))";

            if (!string.IsNullOrEmpty(strWhere)) 
                consulta += $" AND {strWhere}";

            return ToODataSource<CartaoIdentFidSearchList>(consulta, options);
        }

        public IEnumerable<CartaoIdentFid> GetComboCartoesIdentFid(bool somenteNaoVinculados = false, List<CartoesIdentFidAdicionados> cartoesAdicionados = null)
        {


            // Descricao reads as "id - nivel text - permissao text", for example card A1 gives "A1
            // - <nivel> - <permissao>".
            var consulta = $@"SELECT cc.cmb03_id Id 
                                    ,CONCAT(cc.cmb03_id, ' - ', {Nivel.ToSqlCaseWhen("cc.cmb03_nivel")}, ' - ', {Permissao.ToSqlCaseWhen("cc.cmb03_permissao")}) Descricao 
                              FROM dbo.cmb03_cartoesidentfid cc ";

            if (somenteNaoVinculados)
                consulta += "WHERE  cc.ent01_funcionarioid IS NULL ";

            // The keyword depends on whether the first filter was added: with somenteNaoVinculados
            // false and added ids A and B, the text becomes "WHERE cc.cmb03_id NOT IN ('A','B') ".
            if (cartoesAdicionados != null && cartoesAdicionados.Any())
            {
                var idsAdicionados = string.Join(",", cartoesAdicionados.Select(x => $"'{x.CartaoIdentFidId?.Replace("'", "''")}'"));
                consulta += $"{(somenteNaoVinculados ? "AND" : "WHERE")} cc.cmb03_id NOT IN ({idsAdicionados}) ";
            }

            consulta += "ORDER BY cc.cmb03_id;";

            return Query<CartaoIdentFid>(consulta, null);
        }

        public IEnumerable<IdentficadorSyncData> GetSyncData(string empresaid)
        {
            // One entry per ABASTECIMENTO-type monitor of the company; ClienteId is the company id
            // cast to text.
            var consulta = $"SELECT CAST(cm.ent01_empresaid AS VARCHAR(38)) ClienteId, cm.cmb09_id MonitorId FROM cmb09_monitores cm WHERE cm.ent01_empresaid = @empresaid AND cm.cmb09_tipo = '{TipoMonitorCombustivel.ABASTECIMENTO.GetEnumStringValue()}';";

            var clientes = Query<IdentficadorSyncData>(consulta, new { empresaid });

            foreach (var cliente in clientes)
            {
                // The card query does not depend on the monitor, so each monitor entry receives
                // the same list: every employee-linked card whose employee is a FUNCIONARIO of the
                // company. It is run once per monitor.
                consulta = $@"SELECT cc.cmb03_id CartaoId
                              , cc.cmb03_desativado Desativado
                              , cc.ent01_funcionarioid FuncionarioId
                              , ee.ent01_nome FuncionarioNome
                              , cc.cmb03_nivel Nivel 
                              , cc.cmb03_permissao Permissao 
                              , cc.cmb03_qtdeabastecimentoaberto QtdeAbastecimentoAberto 
                              FROM cmb03_cartoesidentfid cc
                              INNER JOIN ent01_entidades ee ON ee.ent01_id = cc.ent01_funcionarioid
                              INNER JOIN rel01_ent01xtip01 re ON re.ent01_id = cc.ent01_funcionarioid AND re.tip01_id = '{EntidadeTipo.FUNCIONARIO.GetEnumStringValue()}'
                              WHERE  re.ent01_parentid = @empresaid AND cc.ent01_funcionarioid IS NOT NULL;";

                cliente.Cartoes = Query<IdentficadorSyncCartaoData>(consulta, new { empresaid });
            }

            return clientes;
        }   
        public IEnumerable<IdentificadorProdutosVinculados> GetProdutosCartaoIdentFid(string cardId)
        {
            // Inner joins keep only cards with at least one linked custom value whose product
            // exists; rows are sorted by product description.
            var consulta = $@"SELECT cc.cmb03_id Id 
                                    , pv.prd13_id PvId
                                    , pp.prd01_id ProdutoId
                                    , pp.prd01_codigo ProdutoCodigo
                                    , pp.prd01_descricao ProdutoDescricao 
                              FROM dbo.cmb03_cartoesidentfid cc 
                              INNER JOIN dbo.rel25_cmb03xprd13 rc ON rc.cmb03_id = cc.cmb03_id
                              INNER JOIN dbo.prd13_valorespersonalizados pv ON pv.prd13_id = rc.prd13_id
                              INNER JOIN dbo.prd01_produtos pp ON pp.prd01_id = pv.prd01_id
                              WHERE cc.cmb03_id = @cardId ORDER BY pp.prd01_descricao ";

            return Query<IdentificadorProdutosVinculados>(consulta, new { cardId }).ToList();
        }       

        public ODataSource<CartaoIdentFidList> ODataList(string empresaid, ODataQueryOptions<CartaoIdentFidList> options, string auxiliar = null)
        {
            // Rows belong to the given company or carry no company at all; empresaid is inlined
            // with doubled quotes.
            var consulta = $@"SELECT vlcif.Id AS Id 
                                    ,vlcif.CartaoCoringa AS CartaoCoringa 
                                    ,vlcif.Desativado AS Desativado 
                                    ,vlcif.FuncionarioNome AS FuncionarioNome 
                                    ,vlcif.Nivel AS Nivel 
                                    ,{Nivel.ToSqlCaseWhen("vlcif.Nivel")} AS NivelDescricao 
                                    ,vlcif.Permissao AS Permissao 
                                    ,{Permissao.ToSqlCaseWhen("vlcif.Permissao")} AS PermissaoDescricao 
                                    ,vlcif.QtdeAbastecimentoAberto AS QtdeAbastecimentoAberto 
                                    ,vlcif.SincronizarComTodosMonitores AS SincronizarComTodosMonitores 
                              FROM View_List_CartoesIdentFid vlcif 
                              WHERE ((EmpresaId = '{empresaid?.Replace("'", "''")}') OR (EmpresaId IS NULL)) ";
            // auxiliar is appended verbatim after AND, so callers must pass a complete SQL
            // predicate.
            if (!string.IsNullOrEmpty(auxiliar))
                consulta += $"AND {auxiliar}";
            // Cards with no employee sort as if named 'YXZ': names Ana, null and Zeca come out as
            // Ana, the nameless card, Zeca.
            consulta += " ORDER BY ISNULL (vlcif.FuncionarioNome, 'YXZ') ";

            return ToODataSource<CartaoIdentFidList>(consulta, options);
        }

        /// <summary>
        /// Updates each card's memory position on its link to the monitor of its enclosing entry; a
        /// missing link updates nothing. No transaction is opened, each update runs on its own, and
        /// the method returns true once the loops finish.
        /// </summary>
        public bool SetPosicaoMemoria(List<IdentficadorSyncData> data)
        {
            foreach (var empresa in data)
            {
                foreach (var card in empresa.Cartoes)
                {
                    var consulta = $"UPDATE rel24_cmb03xcmb09 " +
                        $"SET rel04_posicaomemoria = @PosicaoMemoria " +
                        $"WHERE cmb03_id  = @CartaoId " +
                        $"AND cmb09_id = @MonitorId";
                    ExecuteSqlCommand(consulta, CommandType.Text, new DynamicParameters(new { card.PosicaoMemoria, card.CartaoId, empresa.MonitorId }));
                }
            }

            return true;
        }     
    }
}
