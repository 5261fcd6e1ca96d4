/*
 * Keeps commission campaigns and computes the per-sale commission rows stored in
 * dvs08_comissionamentos. Campaigns are read and edited through the Entity Framework context, and
 * SQL Server text is run through ExecuteSqlCommand and Query. CalcularComissionamentoCampanhas
 * runs the calculation for each campaign in a fixed order. GerarComissoesPelasVendas rebuilds the
 * period's rows from sales lines, GerarSaldos writes running balances per employee and product,
 * and GerarComissoes picks rates from the goal tiers and computes the values. AplicarCondicoes, or
 * a blanket release, then decides which rows stay retained. The other public methods read those
 * rows back as grouped dynamic lists for reports and charts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.Http.OData.Query;
using Dapper;
using FenteDex.BaseModels.Cadastros;
using FenteDex.BaseModels.Cadastros.Combos;
using FenteDex.BaseModels.Cadastros.Lists;
using FenteDex.BaseModels.DocumentosVendas;
using FenteDex.EFModel;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.Extensions;

namespace FenteDex.Repository.Cadastros
{
    /// <summary>
    /// Repository for CampanhaComissionamento entities. It also works directly on the commission
    /// rows (dvs08), the campaign-product tiers (rel19), the campaign-employee links (rel20) and
    /// the campaign conditions (rel21).
    /// </summary>
    public class CampanhasComissionamentoRepository : RepositoryBase<CampanhaComissionamento>
    {
        /// <summary>
        /// Passes null to the base constructor. Every member here reaches the database through the
        /// inherited ModelContext, ExecuteSqlCommand and Query.
        /// </summary>
        public CampanhasComissionamentoRepository() : base(null) { }

        /// <summary>
        /// Método para remover o registro da base de dados
        /// </summary>
        /// <param name="id">ID do registro</param>
        /// <returns></returns>
        public override bool Delete(string id)
        {
            // The commission rows and the campaign row are removed inside one transaction, so a
            // failure in either step rolls back both.
            using (var ts = ModelContext.Database.BeginTransaction())
            {
                try
                {
                    // Apaga os comissionamentos vinculados a campanha antes de apagar
                    var parametros = new DynamicParameters();
                    // The id is bound as the @Id parameter of the DELETE and is not concatenated
                    // into the text.
                    parametros.Add("@Id", id);
                    // The linked commission rows must go first, because they point at the campaign
                    // through cad10_id. Deleting the campaign first would leave them orphaned or
                    // be refused by the database.
                    this.ExecuteSqlCommand("DELETE FROM dvs08_comissionamentos WHERE cad10_id = @Id",
                        CommandType.Text, parametros);
                    // Apaga o registro
                    base.Delete(id);
                    // Finaliza a transação
                    ts.Commit();

                    // True is returned only when both deletes and the commit finished without
                    // throwing. Failures never return false; they surface as the exception below.
                    return true;
                }
                catch (Exception err)
                {
                    // Undoes the commission delete as well, so a failed campaign delete leaves
                    // both tables as they were.
                    ts.Rollback();
                    // Rethrows as a plain Exception whose message is built by FullMessageException
                    // from the caught error. The original exception object is not attached as
                    // InnerException.
                    throw new Exception(err.FullMessageException());
                }
            }
        }

        /// <summary>
        /// Loads one campaign with its products, employees and conditions as a single anonymous
        /// object for an edit screen. Only keyValues[0] is used, as the campaign id.
        /// </summary>
        public override object Search(Guid? empresaid, params object[] keyValues)
        {
            // The key is converted through its text form, so both a boxed int and a numeric string
            // work. Text that is not numeric throws a FormatException here, before any query runs.
            int campanhaId = Convert.ToInt32(keyValues[0].ToString());
            // The projection runs as one LINQ-to-Entities query. FirstOrDefault gives null when no
            // campaign has that id. Descriptive fields are derived inline: AplicaSobre "V" shows
            // "Venda" and any other value "Lucro"; TipoComissao "P" shows "%" and others "R$";
            // TipoMeta "Q" shows "Qtd" and others "R$"; condition Tipo "M" shows "Mensal" and
            // others "Diária". A product or condition row with GrupoProdutoId set is labelled
            // "Grupo" and takes the group's description; otherwise it is "Produto" with the
            // product's description.
            return this.ModelContext.CampanhasComissionamento
                .Where(x => x.Id == campanhaId)
                .Select(x => new
                {
                    x.Id,
                    CampanhasProdutos = x.CampanhasProdutos.Select(c => new
                    {
                        c.Id,
                        c.AplicaSobre,
                        AplicaSobreDescricao = c.AplicaSobre == "V" ? "Venda" : "Lucro",
                        c.CampanhaComissionamentoId,
                        Categoria = c.GrupoProdutoId.HasValue ? "Grupo" : "Produto",
                        Descricao = c.GrupoProdutoId.HasValue ? c.GrupoProduto.Descricao :
                        c.ProdutoId.HasValue ? c.Produto.Descricao : null,
                        c.GrupoProdutoId,
                        GrupoProdutoNome = c.GrupoProdutoId.HasValue ? c.GrupoProduto.Descricao : null,
                        c.ProdutoId,
                        ProdutoCodigo = c.ProdutoId.HasValue ? c.Produto.Codigo : null,
                        ProdutoNome = c.ProdutoId.HasValue ? c.Produto.Descricao : null,
                        c.Comissao,
                        c.Meta,
                        c.TipoComissao,
                        TipoComissaoDescricao = c.TipoComissao == "P" ? "%" : "R$",
                        c.TipoMeta,
                        TipoMetaDescricao = c.TipoMeta == "Q" ? "Qtd" : "R$",
                    }),
                    CampanhasFuncionarios = x.CampanhasFuncionarios.Select(c => new
                    {
                        c.FuncionarioId,
                        c.CampanhaComissionamentoId,
                        Codigo = c.Funcionario.Codigo,
                        Nome = c.Funcionario.Nome,
                        Cargo = c.Funcionario.Funcionario.Cargo.Nome,
                        Gerente = c.Funcionario.Funcionario.Cargo.Gerente,
                    }),
                    CampanhasCondicoes = x.CampanhasCondicoes.Select(c => new
                    {
                        c.Id,
                        c.CampanhaComissionamentoId,
                        Categoria = c.GrupoProdutoId.HasValue ? "Grupo" : "Produto",
                        Descricao = c.GrupoProdutoId.HasValue ? c.GrupoProduto.Descricao :
                        c.ProdutoId.HasValue ? c.Produto.Descricao : null,
                        c.GrupoProdutoId,
                        GrupoProdutoNome = c.GrupoProdutoId.HasValue ? c.GrupoProduto.Descricao : null,
                        c.ProdutoId,
                        ProdutoCodigo = c.ProdutoId.HasValue ? c.Produto.Codigo : null,
                        ProdutoNome = c.ProdutoId.HasValue ? c.Produto.Descricao : null,
                        c.Quantidade,
                        c.Tipo,
                        TipoDescricao = c.Tipo == "M" ? "Mensal" : "Diária",
                    }),
                    x.DataFinal,
                    x.DataInicial,
                    x.Descricao,
                    x.Desativado,
                    x.DesativarCondicoes,
                    x.EmpresaId,
                    x.Nome,
                    x.RetroagirMaiorTaxaComissao,
                    x.RetroagirVendasAnteriorPrimeiraMeta
                }).FirstOrDefault();
        }

        /// <summary>
        /// Método para calcular as comissões pelas condições das campanhas
        /// </summary>
        /// <param name="campanhas">Lista de campanhas</param>
        /// <param name="dataInicial">Data inicial do período</param>
        /// <param name="dataFinal">Data final do período</param>
        /// <returns></returns>
        public int CalcularComissionamentoCampanhas(List<CampanhaComissionamentoList> campanhas, DateTime dataInicial, DateTime dataFinal)
        {
            // Campaigns are processed one at a time, and each runs its own SQL steps. If a later
            // campaign fails a check, the earlier ones in the list have already been recalculated.
            foreach (var item in campanhas)
            {
                // Reloads the campaign through the context so its navigation collections and flags
                // come from the database, not from the list item passed in.
                var campanha = this.ModelContext.CampanhasComissionamento.FirstOrDefault(c => c.Id == item.Id);

                // Já tem que estar ok! Só por segurança msm...
                if (campanha == null)
                    return -1;

                // A campaign with no linked employees would produce no rows, because the sales
                // import inner-joins rel20. Processing stops with -2.
                if (campanha.CampanhasFuncionarios.Count == 0)
                    return -2;

                // Without product tiers nothing passes the allowed-products join and no rate can
                // be set, so -3 is returned. Any earlier return code leaves the remaining
                // campaigns untouched.
                if (campanha.CampanhasProdutos.Count == 0)
                    return -3;

                // Step 1 deletes this campaign's rows for the period and re-inserts one row per
                // qualifying sale line. Every new row starts retained, with zero rate and zero
                // commission.
                GerarComissoesPelasVendas(campanha.Id, dataInicial, dataFinal, campanha.EmpresaId.ToString());

                // Step 2 must follow the import, since it fills the running quantity and sales
                // balances that the goal tests in step 3 compare against.
                GerarSaldos(campanha.Id, dataInicial, dataFinal);

                // Step 3 applies the tier rates, using the balances from step 2, and computes
                // dvs08_valorcomissao. The two campaign flags control retroactive rates and
                // retroactive goals.
                GerarComissoes(campanha.Id, dataInicial, dataFinal, campanha.RetroagirMaiorTaxaComissao, campanha.RetroagirVendasAnteriorPrimeiraMeta);

                // Step 4 decides retention. Rows were inserted with dvs08_retida = 1, so a row is
                // released only when one of these branches sets it to 0.
                if (!campanha.DesativarCondicoes)
                {
                    // Checks the campaign's daily and monthly conditions and releases the period's
                    // rows, or part of them, when the conditions are met.
                    AplicarCondicoes(campanha.Id, dataInicial, dataFinal);
                }
                else
                {
                    // With conditions switched off, every row of this campaign in the period is
                    // released at once. The date test compares the style-103 text of
                    // dvs08_datahora with the two bounds written as dd/MM/yyyy, which is the same
                    // filter the other steps use.
                    string sqlDesativar = $"UPDATE dvs08_comissionamentos SET dvs08_retida = 0 WHERE {$"(cad10_id = {campanha.Id}) AND "}" +
                             $"(CONVERT(VARCHAR, dvs08_datahora, 103) BETWEEN '{dataInicial:dd/MM/yyyy}' AND '{dataFinal:dd/MM/yyyy}'); ";

                    // Runs with no parameters; the campaign id and the dates are already part of
                    // the text.
                    this.ExecuteSqlCommand(sqlDesativar, CommandType.Text, null);
                }
            }

            // 0 means every campaign in the list went through all four steps. An empty list also
            // returns 0.
            return 0;
        }

        /// <summary>
        /// Método para obter os comissioados por campanha e funcionário
        /// </summary>
        /// <param name="dataInicial">Data Inicial</param>
        /// <param name="dataFinal">Data Final</param>
        /// <param name="funcionarioId">ID do Funcionário</param>
        /// <returns></returns>
        public object CampanhasComissoesPorFuncionarioId(DateTime dataInicial, DateTime dataFinal, string funcionarioId = "")
        {
            // Builds a per-campaign, per-employee commission total. With no funcionarioId,
            // entities are joined and restricted to those having the 'FUN' type link in rel01, and
            // the output has one row per campaign and employee. With an id, dvs08_id is added to
            // the select list and the grouping, and the rows are filtered by @FuncionarioId. The
            // leading "0 AS Selecionado" gives each row an unchecked flag for a selection grid.
            string sqlComissoes = "SELECT 0 AS Selecionado " +
                (string.IsNullOrEmpty(funcionarioId) ? "" : ",dc.dvs08_id AS Id ") +
                ",dc.cad10_id AS CampanhaId " +
                ",UPPER(cp.cad10_nome) AS Campanha " +
                ",SUM(dc.dvs08_valorcomissao) AS Comissao " +
                ",dc.ent01_id AS FuncionarioId " +
                ",CONCAT(UPPER(en.ent01_nome), ' (', en.ent01_codigo ,')') AS Funcionario " +
                "FROM dvs08_comissionamentos dc " +
                "INNER JOIN cad10_campanhascomissionamento cp ON cp.cad10_id = dc.cad10_id "+
                (string.IsNullOrEmpty(funcionarioId) ? "INNER JOIN ent01_entidades en ON en.ent01_id = dc.ent01_id " : "")+
                (string.IsNullOrEmpty(funcionarioId) ? "INNER JOIN rel01_ent01xtip01 re ON re.ent01_id = en.ent01_id AND re.tip01_id = 'FUN' " :"" )+
                "WHERE " +
                (string.IsNullOrEmpty(funcionarioId) ? "" : "dc.ent01_id = @FuncionarioId AND ") +
                $" " +
                string.Format("CAST(dc.dvs08_datahora AS DATE) BETWEEN '{0:yyyy/MM/dd 00:00:00}' AND '{1:yyyy/MM/dd 23:59:59}' ", dataInicial, dataFinal) +
                ("GROUP BY "+ (string.IsNullOrEmpty(funcionarioId) ? "" : "dc.dvs08_id, ")+"dc.cad10_id ,cp.cad10_nome ,dc.ent01_id ,en.ent01_nome,en.ent01_codigo ");


            // funcionarioId is always passed as the @FuncionarioId parameter. When it is empty the
            // text never references it, so the extra parameter is ignored.
            return this.Query(sqlComissoes, new { FuncionarioId = funcionarioId }).ToList<dynamic>();
        }

        /// <summary>
        /// Método para verificar se já existe a campanha pelo nome e empresa
        /// </summary>
        /// <param name="nome">Nome da campanha</param>
        /// <param name="id">Id da campanha</param>
        /// <returns></returns>
        public bool CheckNameExists(string nome, int id)
        {
            // Excludes the record's own id, so saving an existing campaign under its current name
            // does not count as a duplicate. For a new record, any campaign with the same Nome
            // matches.
            return this.ModelContext.CampanhasComissionamento.Any(x => x.Id != id && x.Nome == nome);
        }

        /// <summary>
        /// Método para consulta  o comissionamento por funcionário
        /// </summary>
        /// <param name="dataInicial">Data Inicial</param>
        /// <param name="dataFinal">Data Final</param>
        /// <param name="tipoValor">Tipo de valor, Q = Quantidade, L = Lucro, B = Valor de Venda</param>
        /// <param name="tipoProduto">Tipo de produto caso T = Todos, C = Combustível, O = Outros</param>
        /// <param name="classificacao">Quantidade de itens</param>
        /// <param name="funcionarioId">ID do Funcionário caso deseje filtrar  apenas 1</param>
        /// <returns></returns>
        public object ConsultaComissionamentosPorFuncionario(DateTime dataInicial, DateTime dataFinal,
            string tipoValor = "Q", string tipoProduto = "T", int classificacao = 5, string funcionarioId = null)
        {
            // TOP takes the number of rows from classificacao, which is placed directly into the
            // text. The ORDER BY built below is ascending, so, for example, classificacao = 5 with
            // tipoValor = "B" returns the five employees with the smallest summed dvs08_valorvenda
            // in the period.
            string sqlQuery =
                "SELECT " +
                $"TOP {classificacao} " +
                "en.ent01_id AS Id " +
                ",dbo.FN_MaskCpfCnpj(en.ent01_codigo) AS Codigo " +
                ",UPPER(en.ent01_nome) AS Nome ";

            // tipoValor picks the measure shown in both the Tooltip and Valor columns. The same
            // switch is repeated later for the ORDER BY clause, so the two must stay in step.
            switch (tipoValor)
            {
                case "Q":
                    // "Q" sums sold quantity. IIF turns a zero or negative sum into 0, so Valor is
                    // never below zero; the Tooltip still shows the raw sum formatted as N2.
                    sqlQuery += ",CONCAT(UPPER(en.ent01_nome), ' - ', FORMAT(SUM(dv.dvs08_quantidade), 'N2')) AS Tooltip" +
                                ",IIF(SUM(dv.dvs08_quantidade) > 0, SUM(dv.dvs08_quantidade), 0) AS Valor " +
                                "";
                    break;
                case "B":
                    // "B" sums the gross sale value. Negative or zero totals are clamped to 0 the
                    // same way.
                    sqlQuery += ",CONCAT(UPPER(en.ent01_nome), ' - ', FORMAT(SUM(dv.dvs08_valorvenda), 'N2')) AS Tooltip" +
                                ",IIF(SUM(dv.dvs08_valorvenda) > 0, SUM(dv.dvs08_valorvenda), 0) AS Valor " +
                                "";
                    break;
                case "L":
                    // "L" uses summed sale value minus summed dvs08_valorlucro. Example: sales
                    // 1000 and stored lucro 300 give Valor 700. The clamp tests only the sales
                    // sum, so this difference itself can still be negative.
                    sqlQuery += ",CONCAT(UPPER(en.ent01_nome), ' - ', FORMAT(SUM(dv.dvs08_valorvenda) - SUM(dv.dvs08_valorlucro), 'N2')) AS Tooltip" +
                                ",IIF(SUM(dv.dvs08_valorvenda) > 0, SUM(dv.dvs08_valorvenda) - SUM(dv.dvs08_valorlucro), 0) AS Valor " +
                                "";
                    break;
            }

            // The product join is an inner join, so a commission row whose product no longer
            // exists is left out. The group join is a left join, so products without a group still
            // count when tipoProduto is "T".
            sqlQuery +=
                "FROM dvs08_comissionamentos dv " +
                "INNER JOIN ent01_entidades en ON en.ent01_id = dv.ent01_id " +
                "INNER JOIN prd01_produtos pr ON pr.prd01_id = dv.prd01_id " +
                "LEFT JOIN prd03_grupos gp ON gp.prd03_id = pr.prd03_id " +
                "WHERE " +
                string.Format("CAST(dv.dvs08_datahora AS DATE) BETWEEN '{0:yyyy/MM/dd 00:00:00}' AND '{1:yyyy/MM/dd 23:59:59}' ", dataInicial, dataFinal);

            // Any value other than "T" filters on the product group's tip04_id: "C" maps to 1 and
            // every other value to 2. Because the comparison is on gp, which comes from a left
            // join, products without a group drop out here.
            if (tipoProduto != "T")
            {
                sqlQuery +=
                    $"AND gp.tip04_id = {(tipoProduto == "C" ? 1 : 2)} ";
            }

            // The employee filter is a bound parameter and is added only when an id is given.
            if (!string.IsNullOrEmpty(funcionarioId))
                sqlQuery += "AND dv.ent01_id = @FuncionarioId ";

            // Groups by id, code and name together, so every selected non-aggregate column is
            // covered by the grouping.
            sqlQuery +=
                "GROUP BY " +
                "en.ent01_id " +
                ",en.ent01_codigo " +
                ",en.ent01_nome ORDER BY ";

            switch (tipoValor)
            {
                case "Q":
                    sqlQuery += "SUM(dv.dvs08_quantidade) ASC";
                    break;
                case "B":
                    sqlQuery += "SUM(dv.dvs08_valorvenda) ASC";
                    break;
                case "L":
                    sqlQuery += "(SUM(dv.dvs08_valorvenda) - SUM(dv.dvs08_valorlucro)) ASC";
                    break;
            }

            // @FuncionarioId is always supplied. It is unused by the SQL when no employee filter
            // was appended.
            return this.Query(sqlQuery, new { FuncionarioId = funcionarioId }).ToList<dynamic>();
        }

        /// <summary>
        /// Método para consulta  o comissionamento por Produto
        /// </summary>
        /// <param name="dataInicial">Data Inicial</param>
        /// <param name="dataFinal">Data Final</param>
        /// <param name="funcionarioId">ID do Funcionário caso precise de uma filtragem mais precisa</param>
        /// <param name="tipoValor">Tipo de valor, Q = Quantidade, L = Lucro, B = Valor de Venda</param>
        /// <param name="tipoProduto">Tipo de produto caso T = Todos, C = Combustível, O = Outros</param>
        /// <param name="agrupamento">Agrupamento, P = Produto, S = Sub Grupo, G = Grupo</param>
        /// <returns></returns>
        public object ConsultaComissionamentosPorProduto(DateTime dataInicial, DateTime dataFinal, string funcionarioId,
            string tipoValor = "Q", string tipoProduto = "T", string agrupamento = "P")
        {
            // agrupamento chooses the level: "S" groups by the product's own group (pr.prd03_id,
            // described through gp), "G" groups by that group's parent (sg, reached through
            // gp.prd03_grupoid), and any other value groups by product. The same three-way choice
            // is repeated in the Tooltip, GROUP BY and, implicitly, the Id column, so a new level
            // must be added in every place.
            string sqlQuery =
                "SELECT " +
                (agrupamento == "S" ? "pr.prd03_id AS Id " : (agrupamento == "G" ? "sg.prd03_id AS Id " : "dv.prd01_id AS Id ")) +
                " " +
                (agrupamento == "S" ? ",UPPER(gp.prd03_descricao) AS Nome " : (agrupamento == "G" ? ",UPPER(sg.prd03_descricao) AS Nome " : ",UPPER(pr.prd01_descricao) AS Nome ")) +
                " ";

            // Same measures as in ConsultaComissionamentosPorFuncionario. The Tooltip is prefixed
            // with the id or code of the chosen level, for example "12: LUBRIFICANTES - 35,00"
            // under "S" with quantity 35; the decimal separator follows the server's culture.
            switch (tipoValor)
            {
                case "Q":
                    sqlQuery += ",CONCAT(" +
                                (agrupamento == "S" ? "pr.prd03_id, ': ', UPPER(gp.prd03_descricao)," : (agrupamento == "G" ? "sg.prd03_id, ': ', UPPER(sg.prd03_descricao)," : "pr.prd01_codigo, ': ', UPPER(pr.prd01_descricao),")) +
                                "' - ', FORMAT(SUM(dv.dvs08_quantidade), 'N2')) AS Tooltip" +
                                ",IIF(SUM(dv.dvs08_quantidade) > 0, SUM(dv.dvs08_quantidade), 0) AS Valor " +
                                "";
                    break;
                case "B":
                    sqlQuery += ",CONCAT(" +
                                (agrupamento == "S" ? "pr.prd03_id, ': ', UPPER(gp.prd03_descricao)," : (agrupamento == "G" ? "sg.prd03_id, ': ', UPPER(sg.prd03_descricao)," : "pr.prd01_codigo, ': ', UPPER(pr.prd01_descricao),")) +
                                "' - ', FORMAT(SUM(dv.dvs08_valorvenda), 'N2')) AS Tooltip" +
                                ",IIF(SUM(dv.dvs08_valorvenda) > 0, SUM(dv.dvs08_valorvenda), 0) AS Valor " +
                                "";
                    break;
                case "L":
                    sqlQuery += ",CONCAT(" +
                                (agrupamento == "S" ? "pr.prd03_id, ': ', UPPER(gp.prd03_descricao)," : (agrupamento == "G" ? "sg.prd03_id, ': ', UPPER(sg.prd03_descricao)," : "pr.prd01_codigo, ': ', UPPER(pr.prd01_descricao),")) +
                                "' - ',  FORMAT(SUM(dv.dvs08_valorvenda) - SUM(dv.dvs08_valorlucro), 'N2')) AS Tooltip" +
                                ",IIF(SUM(dv.dvs08_valorvenda) > 0, SUM(dv.dvs08_valorvenda) - SUM(dv.dvs08_valorlucro), 0) AS Valor " +
                                "";
                    break;
            }

            // The group join is an inner join here, so products without a group are excluded at
            // every level. The parent join is a left join, so under "G" products whose group has
            // no parent form one bucket with a null Id.
            sqlQuery +=
                $"FROM dvs08_comissionamentos dv " +
                "INNER JOIN prd01_produtos pr ON pr.prd01_id = dv.prd01_id " +
                "INNER JOIN prd03_grupos gp ON gp.prd03_id = pr.prd03_id " +
                "LEFT JOIN prd03_grupos sg ON sg.prd03_id = gp.prd03_grupoid " +
                "WHERE " +
                string.Format("CAST(dv.dvs08_datahora AS DATE) BETWEEN '{0:yyyy/MM/dd 00:00:00}' AND '{1:yyyy/MM/dd 23:59:59}' AND ", dataInicial, dataFinal) + 
                "dv.ent01_id = @FuncionarioId ";

            // Same product-type mapping as the employee query: "C" gives tip04_id 1, anything else
            // except "T" gives 2.
            if (tipoProduto != "T")
            {
                sqlQuery +=
                    $"AND gp.tip04_id = {(tipoProduto == "C" ? 1 : 2)} ";
            }

            // Product level groups by both id and code, because the code is used in the Tooltip.
            // The other levels group by the id and description of the group in use.
            sqlQuery +=
                "GROUP BY " +
                (agrupamento == "S" ? "pr.prd03_id " : (agrupamento == "G" ? "sg.prd03_id " : "dv.prd01_id, pr.prd01_codigo ")) +
                " " +
                (agrupamento == "S" ? ",gp.prd03_descricao " : (agrupamento == "G" ? ",sg.prd03_descricao " : ",pr.prd01_descricao ")) +
                " ORDER BY ";
            // Ascending order puts the smallest totals first. There is no TOP here, so every group
            // is returned.
            switch (tipoValor)
            {
                case "Q":
                    sqlQuery += "SUM(dv.dvs08_quantidade) ASC";
                    break;
                case "B":
                    sqlQuery += "SUM(dv.dvs08_valorvenda) ASC";
                    break;
                case "L":
                    sqlQuery += "(SUM(dv.dvs08_valorvenda) - SUM(dv.dvs08_valorlucro)) ASC";
                    break;
            }
            // Unlike the employee ranking, this query always filters by @FuncionarioId. A null id
            // therefore yields no rows, since a comparison with NULL is never true.
            return this.Query(sqlQuery, new { FuncionarioId = funcionarioId }).ToList<dynamic>();
        }

        /// <summary>
        /// Método para consultar os detalhes do comissionamento
        /// </summary>
        /// <param name="campanhaId">Id da campanha</param>
        /// <param name="funcionarioId">ID do funcionário</param>
        /// <param name="agrupar">Se deseja agrupar por data</param>
        /// <returns></returns>
        public object DetalhamentoComissaoPorCampanhaId(int campanhaId, string funcionarioId, bool agrupar = false)
        {
            // Lists one campaign's commission rows for one employee. Without agrupar there is one
            // row per record; with it, rows are merged per day and product.
            string sqlQuery = string.Empty;
            if (!agrupar)
            {
                // In both branches sg is the product's direct group and gp its parent, so the
                // Grupo column shows the parent and SubGrupo the direct group. ValorUnitario is
                // sale value divided by quantity; for example, 50.00 over 10 gives 5.00. The
                // acréscimo is shown when positive, otherwise the desconto. ValorLiquido is sale
                // value minus dvs08_valorlucro. campanhaId is an int, so it is placed straight
                // into the text, while the employee is bound as a parameter.
                sqlQuery =
                    "SELECT " +
                    "dc.dvs08_id AS Id " +
                    ",CONVERT(VARCHAR, dc.dvs08_datahora, 103) AS DataMovimento " +
                    ",CONCAT(pr.prd01_codigo, ' - ', UPPER(pr.prd01_descricao)) AS Produto " +
                    ",UPPER(gp.prd03_descricao) AS Grupo " +
                    ",UPPER(sg.prd03_descricao) AS SubGrupo " +
                    ",(dc.dvs08_valorvenda / dc.dvs08_quantidade) AS ValorUnitario " +
                    ",dc.dvs08_quantidade AS Quantidade " +
                    ",dc.dvs08_valorvenda AS ValorBruto " +
                    ",CASE WHEN (dc.dvs08_valoracrescimo > 0) THEN dc.dvs08_valoracrescimo ELSE dc.dvs08_valordesconto END AS ValorAcrescimoDesconto " +
                    ",(dc.dvs08_valorvenda - dc.dvs08_valorlucro) AS ValorLiquido " +
                    ",dc.dvs08_valorcomissao AS ValorComissao " +
                    "FROM dvs08_comissionamentos dc " +
                    "INNER JOIN prd01_produtos pr ON pr.prd01_id = dc.prd01_id " +
                    "INNER JOIN prd03_grupos sg ON sg.prd03_id = pr.prd03_id " +
                    "LEFT JOIN prd03_grupos gp ON gp.prd03_id = sg.prd03_grupoid " +
                    "WHERE " +
                    $"dc.cad10_id = {campanhaId} AND " +
                    "dc.ent01_id = @FuncionarioId " +
                    "ORDER BY dc.dvs08_datahora";
            }
            else
            {
                // Groups on the style-103 date text, so all records of one calendar day and
                // product collapse into one row. dvs08_valoracrescimo is part of the grouping
                // because the CASE reads it outside an aggregate; as a result, one day can still
                // produce several rows when its acréscimo values differ. ValorUnitario here is the
                // sum of the per-row unit prices, not an average. Example: two rows at 5.00 give
                // 10.00. Ordering is by that dd/MM/yyyy text.
                sqlQuery =
                    "SELECT " +
                    "CONVERT (VARCHAR, dc.dvs08_datahora, 103) AS DataMovimento " +
                    ",CONCAT (pr.prd01_codigo, ' - ', UPPER (pr.prd01_descricao)) AS Produto " +
                    ",UPPER (gp.prd03_descricao) AS Grupo " +
                    ",UPPER (sg.prd03_descricao) AS SubGrupo " +
                    ",SUM (dc.dvs08_valorvenda / dc.dvs08_quantidade) AS ValorUnitario " +
                    ",SUM (dc.dvs08_quantidade) AS Quantidade " +
                    ",SUM (dc.dvs08_valorvenda) AS ValorBruto " +
                    ",CASE WHEN (dc.dvs08_valoracrescimo > 0) THEN SUM (dc.dvs08_valoracrescimo) ELSE SUM (dc.dvs08_valordesconto) END AS ValorAcrescimoDesconto " +
                    ",SUM (dc.dvs08_valorvenda - dc.dvs08_valorlucro) AS ValorLiquido " +
                    ",SUM (dc.dvs08_valorcomissao) AS ValorComissao " +
                    "FROM dvs08_comissionamentos dc " +
                    "INNER JOIN prd01_produtos pr ON pr.prd01_id = dc.prd01_id " +
                    "INNER JOIN prd03_grupos sg ON sg.prd03_id = pr.prd03_id " +
                    "LEFT JOIN prd03_grupos gp ON gp.prd03_id = sg.prd03_grupoid " +
                    "WHERE " +
                    $"dc.cad10_id = {campanhaId} AND " +
                    "dc.ent01_id = @FuncionarioId " +
                    "GROUP BY " +
                    "CONVERT (VARCHAR, dc.dvs08_datahora, 103) " +
                    ",pr.prd01_codigo " +
                    ",pr.prd01_descricao " +
                    ",gp.prd03_descricao " +
                    ",sg.prd03_descricao " +
                    ",dc.dvs08_valoracrescimo " +
                    "ORDER BY CONVERT (VARCHAR, dc.dvs08_datahora, 103);";
            }

            // Returns the rows as a List of dynamic objects whose members are named after the SQL
            // aliases.
            return this.Query(sqlQuery, new { FuncionarioId = funcionarioId }).ToList<dynamic>();
        }

        /// <summary>
        /// Método para expurgar os comissionamentos da listagem de campanhas
        /// </summary>
        /// <param name="campanhas">Lista de campanhas</param>
        /// <param name="dataInicial">Data Esxpurgo inicial</param>
        /// <param name="dataFinal">Data Esxpurgo final</param>
        /// <returns></returns>
        public int ExpurgarComissionamentoCampanhas(List<CampanhaComissionamentoList> campanhas, DateTime dataInicial, DateTime dataFinal)
        {
            // Widens the bounds to the first and last moments of their days, so the DataHora
            // filter below takes in whole days.
            dataInicial = dataInicial.SwitchToFirstTimeOfDay();
            // Together with the line above, this lets a caller pass plain dates; for example, 10
            // to 12 covers 10 at 00:00 through 12 at the last moment of the day.
            dataFinal = dataFinal.SwitchToLastTimeOfDay();

            // Each campaign is handled in turn. A missing campaign stops the loop with -1, after
            // earlier campaigns have already been processed.
            foreach (var item in campanhas)
            {
                // The existence check queries the database. The list item is trusted only for its
                // Id.
                var campanha = this.ModelContext.CampanhasComissionamento.FirstOrDefault(c => c.Id == item.Id);

                // Já tem que estar ok! Só por segurança msm...
                if (campanha == null)
                    return -1;

                // The query is deferred and runs when the foreach below enumerates it. It selects
                // this campaign's commission rows whose DataHora falls inside the widened bounds,
                // both ends inclusive.
                var comissionamentos = this.ModelContext.DVComissionamentos.Where(
                    c => c.CampanhaComissionamentoId == item.Id &&
                    c.DataHora >= dataInicial && c.DataHora <= dataFinal);

                // Passes each commission row's Id, as text, to the inherited Delete, while the
                // query above is still being enumerated.
                foreach (var comissao in comissionamentos)
                    base.Delete(comissao.Id.ToString());
            }
            // 0 is returned once every campaign in the list passed the existence check. An empty
            // list also returns 0.
            return 0;
        }

        /// <summary>
        /// Método para obter a lista de campanhas que estão ativas
        /// </summary>
        /// <param name="empresaId">ID da empresa</param>
        /// <returns></returns>
        public List<CampanhaComissionamentoList> GetCampanhas(string empresaId)
        {
            // Both null and "" are refused before parsing, with a message saying the company id
            // was not given.
            if (string.IsNullOrEmpty(empresaId))
                throw new Exception("ID da empresa não informado!");

            // Text that is not a valid Guid makes Guid.Parse throw a FormatException.
            Guid empresaGuid = Guid.Parse(empresaId);

            // Active means Desativado is false. The date range of the campaign is not tested here.
            var result = this.ModelContext.CampanhasComissionamento
                .Where(c => c.EmpresaId == empresaGuid && c.Desativado == false);

            // Any() runs a separate query, so the database is read twice when campaigns exist.
            if (result.Any())
            {
                // Each item starts with Selecionado = false so a selection grid opens unchecked.
                // Names are upper-cased in the projection.
                return result.Select(u => new CampanhaComissionamentoList()
                {
                    Id = u.Id,
                    DataInicial = u.DataInicial,
                    DataFinal = u.DataFinal,
                    DesativarCondicoes = u.DesativarCondicoes,
                    EmpresaId = u.EmpresaId,
                    Nome = u.Nome.ToUpper(),
                    RetroagirMaiorTaxaComissao = u.RetroagirMaiorTaxaComissao,
                    RetroagirVendasAnteriorPrimeiraMeta = u.RetroagirVendasAnteriorPrimeiraMeta,
                    Selecionado = false
                }).ToList();
            }
            // Callers get null rather than an empty list when the company has no active campaign,
            // and must check for it.
            return null;
        }

        /// <summary>
        /// Método para obter uma lista de campanhas
        /// </summary>
        /// <param name="empresaId">ID da empresa</param>
        /// <returns></returns>
        public List<CampanhaComissionamentoCombo> GetComboCampanhas(string empresaId)
        {
            // Same guard and parsing as GetCampanhas. Here disabled campaigns are included, since
            // the combo lists every campaign of the company.
            if (string.IsNullOrEmpty(empresaId))
                throw new Exception("ID da empresa não informado!");

            Guid empresaGuid = Guid.Parse(empresaId);

            var result = this.ModelContext.CampanhasComissionamento
                .Where(c => c.EmpresaId == empresaGuid);

            // As above, there is one query for Any and one for the list.
            if (result.Any())
            {
                // Only Id and the upper-cased Nome are loaded, which is all a combo needs.
                return result.Select(u => new CampanhaComissionamentoCombo() { Id = u.Id, Nome = u.Nome.ToUpper() }).ToList();
            }
            // No campaigns means null, not an empty list.
            return null;
        }

        /// <summary>
        /// Método para importar uma campanha já criada
        /// </summary>
        /// <param name="campanhaOrigemId">Id da campanha origem</param>
        /// <returns></returns>
        public bool NovaCampanhaImportando(int campanhaOrigemId)
        {
            //Nova instancia do Db Context
            using (ModelDb db = new ModelDb())
            {
                // A separate ModelDb is used, and AsNoTracking returns an entity that this context
                // does not track. Adding it afterwards makes the context treat it as a new
                // campaign rather than an update of the source.
                var campanha = db.CampanhasComissionamento
                    .AsNoTracking()
                    .FirstOrDefault(c => c.Id == campanhaOrigemId);

                // The message names the requested id. Nothing has been written at this point.
                if (campanha == null)
                    throw new Exception($"Campanha ID '{campanhaOrigemId}' não localizada!");

                // Appends an import note with the source id and the current local time in
                // dd/MM/yyyy HH:mm. An existing description gets " - " before it. Because of the
                // extra " " the note always follows a space; for example, an empty description
                // becomes " IMPORTAÇÃO DO REGISTRO ID 7 EM …".
                campanha.Descricao = (!string.IsNullOrEmpty(campanha.Descricao) ? campanha.Descricao + " - " : string.Empty) + " "+
                    $"IMPORTAÇÃO DO REGISTRO ID {campanhaOrigemId} EM {DateTime.Now:dd/MM/yyyy HH:mm}";

                // Para não ficar exatamente igual a anterioir, troca até o nome.
                campanha.Nome = GerarNomeCampanhaImportacao(campanha.Nome, campanha.EmpresaId);

                // The copy keeps EmpresaId, dates and flags from the source. Only Descricao and
                // Nome were changed above.
                db.CampanhasComissionamento.Add(campanha);
                // SaveChanges writes the new campaign through the separate context, independently
                // of this repository's ModelContext.
                db.SaveChanges();
            }
            // True comes back only after SaveChanges; every failure path throws instead.
            return true;
        }

        /// <summary>
        /// Método para obter a lista 
        /// </summary>
        /// <param name="options">Parâmetros</param>
        /// <param name="empresaId">ID da Empresa</param>
        /// <returns></returns>
        public ODataSource<CampanhaComissionamentoList> ODataList(ODataQueryOptions<CampanhaComissionamentoList> options, string empresaId)
        {
            // Each single quote in the company id is doubled, so the value stays inside the quoted
            // literal it is placed into. The null-conditional keeps a null id as null, and it then
            // becomes an empty literal.
            string empresaIdSeguro = empresaId?.Replace("'", "''");

            // Reads from the view with the same column names as CampanhaComissionamentoList, so
            // ToODataSource can map the rows to that type by name.
            string sqlQuery =
                "SELECT Id, DataInicial, DataFinal, Desativado, DesativarCondicoes, EmpresaId, Nome, RetroagirMaiorTaxaComissao, RetroagirVendasAnteriorPrimeiraMeta " +
                "FROM View_List_CampanhasComissionamento " + 
                $"WHERE EmpresaId = '{empresaIdSeguro}' ";

            // The OData options (filter, order, paging) are applied by ToODataSource on top of
            // this base query; the company filter is always part of it.
            return this.ToODataSource<CampanhaComissionamentoList>(sqlQuery, options);
        }

        /// <summary>
        /// Método para aplicar as condições
        /// </summary>
        /// <param name="campanhaId">ID da campanha</param>
        /// <param name="dataInicial">Data inicial do período</param>
        /// <param name="dataFinal">Data final do período</param>
        private void AplicarCondicoes(int campanhaId, DateTime dataInicial, DateTime dataFinal)
        {
            // Counts the campaign's daily conditions (rel21_tipo = 'D'). Together with the monthly
            // count below, it decides which blocks run.
            string sqlContaDiaria = $"SELECT COUNT(*) FROM rel21_cad10xcondicoes rel29 WHERE {$"(rel29.cad10_id = {campanhaId}) AND "}" +
                                    $"(rel29.rel21_tipo = 'D'); ";
            // Query<int> reads the single COUNT value; FirstOrDefault gives 0 if no row comes
            // back.
            int countCampanhasDiaria = this.Query<int>(sqlContaDiaria).FirstOrDefault();

            // Same count for the monthly conditions (rel21_tipo = 'M').
            string sqlContaMensal = $"SELECT COUNT(*) FROM rel21_cad10xcondicoes rel29 WHERE {$"(rel29.cad10_id = {campanhaId}) AND "}" +
                                    $"(rel29.rel21_tipo = 'M'); ";
            // Both counts are read before any update, so the later blocks do not affect which
            // branches run.
            int countCampanhasMensal = this.Query<int>(sqlContaMensal).FirstOrDefault();

            // Não tem nenhuma condição cadastrada
            if (countCampanhasDiaria == 0 && countCampanhasMensal == 0)
            {
                // With no conditions of either kind, every row of the campaign in the period is
                // released, just as when DesativarCondicoes is set.
                string sqlUpdate = $"UPDATE dvs08_comissionamentos SET dvs08_retida = 0 WHERE {$"(cad10_id = {campanhaId}) AND "}" +
                                $"(CONVERT(VARCHAR, dvs08_datahora, 103) BETWEEN '{dataInicial:dd/MM/yyyy}' AND '{dataFinal:dd/MM/yyyy}'); ";

                // The release runs as a single statement with no parameters.
                this.ExecuteSqlCommand(sqlUpdate, CommandType.Text, null);
                // Returns here so neither condition block runs when there are none.
                return;
            }

            // Monthly block: every monthly condition must be met over the whole period before any
            // row is released.
            if (countCampanhasMensal > 0)
            {
                // A cursor walks the monthly conditions. For a group condition it sums the
                // quantity of all of the campaign's rows in the period whose product belongs to
                // that group; for a product condition it sums that product's rows. The first
                // condition below its required quantity sets @IsCondicoesOK to 0 and leaves the
                // loop. Example: group 4 needs 100 and 80 were sold, so nothing is released and
                // every row keeps the dvs08_retida = 1 set at import. If all conditions pass,
                // every row of the period is released. The cursor is closed and deallocated after
                // the update in both cases.
                string sqlMensal =
                    "DECLARE @QtdNecessariaComissionar INTEGER, " +
                    "@GrupoId INTEGER, " + 
                    "@ProdutoId INTEGER, " +
                    "@IsCondicoesOK BIT = 1; " +
                    "" +
                    "DECLARE comissao_cursor CURSOR FOR " +
                    "SELECT " +
                    " r21.prd03_id, " +
                    " r21.prd01_id, " +
                    " r21.rel21_quantidade " +
                    " FROM " +
                    " rel21_cad10xcondicoes r21 " +
                    " WHERE " +
                    $" r21.cad10_id = {campanhaId} AND r21.rel21_tipo = 'M'; " +
                    " " +
                    "OPEN comissao_cursor; " +
                    "FETCH NEXT FROM comissao_cursor INTO @GrupoId, @ProdutoId, @QtdNecessariaComissionar; " +
                    "WHILE @@FETCH_STATUS = 0 " +
                    "BEGIN " +
                    " IF ((@GrupoId IS NOT NULL) AND " +
                    " ((SELECT " +
                    " ISNULL(SUM(dc.dvs08_quantidade), 0) " +
                    " FROM " +
                    " dvs08_comissionamentos dc " +
                    " INNER JOIN prd01_produtos pr ON dc.prd01_id = pr.prd01_id " +
                    " INNER JOIN prd03_grupos gp ON pr.prd03_id = gp.prd03_id " +
                    " WHERE " +
                    " (gp.prd03_id = @GrupoId) AND " +
                    $" (dc.cad10_id = {campanhaId}) AND " +
                    $" (CONVERT(VARCHAR, dc.dvs08_datahora, 103) BETWEEN '{dataInicial:dd/MM/yyyy}' AND '{dataFinal:dd/MM/yyyy}')) < @QtdNecessariaComissionar)) " +
                    " BEGIN " +
                    " SET @IsCondicoesOK = 0; " +
                    " BREAK; " +
                    " END " +
                    " ELSE IF ((@ProdutoId IS NOT NULL) AND " +
                    " ((SELECT " +
                    " ISNULL(SUM(dc.dvs08_quantidade), 0) " +
                    " FROM " +
                    " dvs08_comissionamentos dc " +
                    " INNER JOIN prd01_produtos pr ON dc.prd01_id = pr.prd01_id " +
                    " WHERE " +
                    " (pr.prd01_id = @ProdutoId) AND " +
                    $" (dc.cad10_id = {campanhaId}) AND " +
                    $" (CONVERT(VARCHAR, dc.dvs08_datahora, 103) BETWEEN '{dataInicial:dd/MM/yyyy}' AND '{dataFinal:dd/MM/yyyy}')) < @QtdNecessariaComissionar)) " +
                    " BEGIN " +
                    " SET @IsCondicoesOK = 0; " +
                    " BREAK; " +
                    " END " +
                    " FETCH NEXT FROM comissao_cursor INTO @GrupoId, @ProdutoId, @QtdNecessariaComissionar; " +
                    "END " +
                    "" +
                    "IF (@IsCondicoesOK = 1) " +
                    " UPDATE " +
                    " dvs08_comissionamentos " +
                    " SET " +
                    " dvs08_retida = 0 " +
                    " WHERE " +
                    $" (cad10_id = {campanhaId}) AND " +
                    $" (CONVERT(VARCHAR, dvs08_datahora, 103) BETWEEN '{dataInicial:dd/MM/yyyy}' AND '{dataFinal:dd/MM/yyyy}'); " +
                    " " +
                    "" +
                    "CLOSE comissao_cursor; " +
                    "DEALLOCATE comissao_cursor;"
                    ;

                // Runs the whole T-SQL batch at once, since the cursor and variables live only
                // inside it.
                this.ExecuteSqlCommand(sqlMensal, CommandType.Text, null);
            }

            // Daily block: judged per distinct dvs08_datahora value of the campaign's rows. It
            // runs after the monthly block when both kinds exist.
            if (countCampanhasDiaria > 0)
            {
                // Builds #CondDiaria with one row per distinct row timestamp and daily condition,
                // with QtdAtingida starting at 0. The two UPDATEs then fill QtdAtingida with the
                // quantity summed per timestamp, first for group conditions and then for product
                // conditions. All rows of the period are released, and rows whose timestamp has at
                // least one condition with QtdAtingida below QtdNecessaria are retained again.
                // Example: at one timestamp, product 9 needs 5 and 3 were sold, so all rows at
                // that timestamp stay retained. Because it starts by releasing the whole period,
                // this block replaces whatever the monthly block decided. The temporary table is
                // dropped at the start and at the end.
                string sqlDiario =
                    "IF OBJECT_ID('TempDB.dbo.#CondDiaria') IS NOT NULL " +
                    " DROP TABLE #CondDiaria; " +
                    "CREATE TABLE " +
                    " #CondDiaria " +
                    " (DataHora DATETIME, " +
                    " GrupoId INTEGER, " +
                    " ProdutoId INTEGER, " +
                    " QtdNecessaria INTEGER, " +
                    " QtdAtingida INTEGER); " +
                    "INSERT " +
                    " #CondDiaria " +
                    "SELECT " +
                    " dc.dvs08_datahora, " +
                    " r21.prd03_id, " +
                    " r21.prd01_id, " +
                    " r21.rel21_quantidade, " +
                    " 0 " +
                    " FROM " +
                    " dvs08_comissionamentos dc " +
                    " INNER JOIN rel21_cad10xcondicoes r21 ON dc.cad10_id = r21.cad10_id " +
                    " WHERE " +
                    $" (dc.cad10_id = {campanhaId}) AND " +
                    $" (CONVERT(VARCHAR, dc.dvs08_datahora, 103) BETWEEN '{dataInicial:dd/MM/yyyy}' AND '{dataFinal:dd/MM/yyyy}') AND " +
                    " (r21.rel21_tipo = 'D') " +
                    " GROUP BY " +
                    " dc.dvs08_datahora, " +
                    " r21.prd03_id, " +
                    " r21.prd01_id, " +
                    " r21.rel21_quantidade " +
                    " ORDER BY " +
                    " dc.dvs08_datahora ASC, " +
                    " r21.prd03_id ASC, " +
                    " r21.prd01_id ASC; " +
                    " " +
                    "UPDATE " +
                    "#CondDiaria " +
                    "SET " +
                    "QtdAtingida = lista.Qtde " +
                    "FROM " +
                    "(SELECT " +
                    "gp.prd03_id AS ID, " +
                    "dc.dvs08_datahora AS Data, " +
                    "SUM(dc.dvs08_quantidade) AS Qtde " +
                    "FROM " +
                    "dvs08_comissionamentos dc " +
                    "INNER JOIN prd01_produtos pr ON dc.prd01_id = pr.prd01_id " +
                    "INNER JOIN prd03_grupos gp ON pr.prd03_id = gp.prd03_id " +
                    "WHERE " +
                    $"(dc.cad10_id = {campanhaId}) AND " +
                    $"(CONVERT(VARCHAR, dc.dvs08_datahora, 103) BETWEEN '{dataInicial:dd/MM/yyyy}' AND '{dataFinal:dd/MM/yyyy}') AND " +
                    "(gp.prd03_id IN(" +
                    " SELECT " +
                    " r21.prd03_id " +
                    " FROM " +
                    " rel21_cad10xcondicoes r21 " +
                    " WHERE " +
                    " (r21.prd03_id IS NOT NULL) AND " +
                    $" (r21.cad10_id = {campanhaId}) AND " +
                    " (r21.rel21_tipo = 'D'))) " +
                    "GROUP BY " +
                    "gp.prd03_id, " +
                    "dc.dvs08_datahora) lista " +
                    "WHERE " +
                    "(GrupoId = lista.ID) AND " +
                    "(DataHora = lista.Data); " +
                    " " +

                    "UPDATE " +
                    "#CondDiaria " +
                    "SET " +
                    "QtdAtingida = lista.Qtde " +
                    "FROM " +
                    "(SELECT " +
                    "pr.prd01_id AS ID, " +
                    "dc.dvs08_datahora AS Data, " +
                    "SUM(dc.dvs08_quantidade) AS Qtde " +
                    "FROM " +
                    "dvs08_comissionamentos dc " +
                    "INNER JOIN prd01_produtos pr ON dc.prd01_id = pr.prd01_id " +
                    "WHERE " +
                    $"(dc.cad10_id = {campanhaId}) AND " +
                    $"(CONVERT(VARCHAR, dc.dvs08_datahora, 103) BETWEEN '{dataInicial:dd/MM/yyyy}' AND '{dataFinal:dd/MM/yyyy}') AND " +
                    "(pr.prd01_id IN(" +
                    " SELECT " +
                    " r21.prd01_id " +
                    " FROM " +
                    " rel21_cad10xcondicoes r21 " +
                    " WHERE " +
                    " (r21.prd01_id IS NOT NULL) AND " +
                    $" (r21.cad10_id = {campanhaId}) AND " +
                    " (r21.rel21_tipo = 'D'))) " +
                    "GROUP BY " +
                    "pr.prd01_id, " +
                    "dc.dvs08_datahora) lista " +
                    "WHERE " +
                    "(ProdutoId = lista.ID) AND " +
                    "(DataHora = lista.Data); " +
                    " " +
                    "UPDATE " +
                    "dvs08_comissionamentos " +
                    "SET " +
                    "dvs08_retida = 0 " +
                    "WHERE " +
                    $"(cad10_id = {campanhaId}) AND " +
                    $"(CONVERT(VARCHAR, dvs08_datahora, 103) BETWEEN '{dataInicial:dd/MM/yyyy}' AND '{dataFinal:dd/MM/yyyy}'); " +
                    " " +

                    "UPDATE " +
                    "dvs08_comissionamentos " +
                    "SET " +
                    "dvs08_retida = 1 " +
                    "FROM " +
                    "(SELECT " +
                    "c.DataHora " +
                    "FROM " +
                    "#CondDiaria c " +
                    "WHERE " +
                    "(c.QtdAtingida < c.QtdNecessaria) " +
                    "GROUP BY " +
                    "c.DataHora) lista " +
                    "WHERE " +
                    "(dvs08_datahora = lista.DataHora) AND " +
                    $"(cad10_id = {campanhaId}) AND " +
                    $"(CONVERT(VARCHAR, dvs08_datahora, 103) BETWEEN '{dataInicial:dd/MM/yyyy}' AND '{dataFinal:dd/MM/yyyy}'); " +
                    " " +

                    "IF OBJECT_ID('TempDB.dbo.#CondDiaria') IS NOT NULL " +
                    " DROP TABLE #CondDiaria; "
                    ;
                    // Executed as one batch, so #CondDiaria exists for every statement that reads
                    // it.
                    this.ExecuteSqlCommand(sqlDiario, CommandType.Text, null);
            }
        }

        /// <summary>
        /// Método para gerar as comissões pelas vendas
        /// </summary>
        /// <param name="campanhaId">Id da campanha</param>
        /// <param name="dataInicial">Data inicial do período</param>
        private void GerarComissoesPelasVendas(int campanhaId, DateTime dataInicial, DateTime dataFinal, string empresaId)
        {
            // Limpo os registros anteriores para este período de comissionamento
            string sql = $"DELETE FROM dvs08_comissionamentos WHERE {$"(cad10_id = {campanhaId}) AND "}" +
                        $"(CONVERT(VARCHAR, dvs08_datahora, 103) BETWEEN '{dataInicial:dd/MM/yyyy}' AND '{dataFinal:dd/MM/yyyy}'); ";

            // Deletes this campaign's rows in the period before re-importing, so running the
            // calculation again does not duplicate rows. The period is tested with the same
            // style-103 text comparison used by the other steps.
            this.ExecuteSqlCommand(sql, CommandType.Text, null);

            // Importo todas as vendas
            string sqlImport = "INSERT dvs08_comissionamentos (" +
                        "  cad10_id " +
                        ", cmb02_id " +
                        ", ent01_id " +
                        ", prd01_id " +
                        ", est01_id " +
                        ", dvs01_id " +
                        ", dvs08_datahora " +
                        ", dvs08_encerrante " +
                        ", dvs08_retida " +
                        ", dvs08_quantidade " +
                        ", dvs08_saldoquantidade " +
                        ", dvs08_saldovenda " +
                        ", dvs08_valorcusto " +
                        ", dvs08_valoracrescimo " +
                        ", dvs08_valordesconto " +
                        ", dvs08_valorlucro " +
                        ", dvs08_valorvenda " +
                        ", dvs08_valorcomissao " +
                        ", dvs08_taxa " +
                        ", dvs08_aplicarsobre " +
                        ", dvs08_tipocomissao) " +
                        "SELECT " +
                        string.Format("  {0} AS cad10_id ", campanhaId) +
                        ", NULL AS cmb02_id " +
                        ", di.ent01_vendedorid AS ent01_id " +
                        ", dp.prd01_id AS prd01_id " +
                        ", NULL AS est01_id " +
                        ", di.dvs01_id AS dvs01_id " +
                        ", di.dvs01_datahoramovimento AS dvs08_datahora " +
                        ", NULL AS dvs08_encerrante " +
                        ", 1 AS dvs08_retida " +
                        ", dp.dvs02_quantidade AS dvs08_quantidade " +
                        ", 0 AS dvs08_saldoquantidade " +
                        ", (dp.dvs02_valorunitario * dp.dvs02_quantidade) AS dvs08_saldovenda " +
                        ", custo.ValorCustoProduto AS dvs08_valorcusto " +
                        ", 0 AS dvs08_valoracrescimo " +
                        ", 0 AS dvs08_valordesconto " +
                        ", (dp.dvs02_valorunitario * dp.dvs02_quantidade) - custo.CustoTotal AS dvs08_valorlucro " +
                        ", (dp.dvs02_valorunitario * dp.dvs02_quantidade) AS dvs08_valorvenda " +
                        ", 0 AS dvs08_valorcomissao " +
                        ", 0 AS dvs08_taxa " +
                        ", config.rel19_aplicasobre AS dvs08_aplicarsobre " +
                        ", config.rel19_tipocomissao AS dvs08_tipocomissao " +
                        "FROM dvs01_informacoes di " +
                        "INNER JOIN dvs02_produtos dp ON dp.dvs01_id = di.dvs01_id " +
                        string.Format("INNER JOIN rel20_cad10xent01 rel20 ON rel20.ent01_id = di.ent01_vendedorid AND rel20.cad10_id = {0} ", campanhaId) +
                        "INNER JOIN ( " +
                        "    SELECT prd01_id " +
                        "    FROM rel19_cad10xprd01 " +
                        string.Format("    WHERE cad10_id = {0} ", campanhaId) +
                        "      AND prd01_id IS NOT NULL " +
                        "    UNION " +
                        "    SELECT prd.prd01_id " +
                        "    FROM rel19_cad10xprd01 rel19 " +
                        "    INNER JOIN prd01_produtos prd " +
                        "      ON rel19.prd03_id = prd.prd03_id " +
                        "    WHERE " +
                        string.Format("rel19.cad10_id = {0} ", campanhaId) +
                        "      AND rel19.prd03_id IS NOT NULL " +
                        ") AS ProdutosPermitidos " +
                        "  ON ProdutosPermitidos.prd01_id = dp.prd01_id " +
                        "CROSS APPLY ( " +
                        $"    SELECT dbo.FN_CustoAtualProduto('{empresaId}', dp.prd01_id, di.dvs01_datahoramovimento) AS ValorCustoProduto " +
                        ") AS custo_unitario " +      // chama FN_CustoAtualProduto apenas 1x
                        "CROSS APPLY ( " +
                        "    SELECT  " +
                        "      custo_unitario.ValorCustoProduto * dp.dvs02_quantidade AS CustoTotal,  " +
                        "      custo_unitario.ValorCustoProduto " +
                        ") AS custo " +               // reutiliza o valor em CustoTotal
                        "OUTER APPLY ( " +
                        "    SELECT TOP (1)  " +
                        "      rc.rel19_aplicasobre, " +
                        "      rc.rel19_tipocomissao " +
                        "    FROM dbo.rel19_cad10xprd01 rc " +
                        string.Format("    WHERE rc.cad10_id = {0} ", campanhaId) +
                        "      AND rc.prd01_id = dp.prd01_id " +
                        "    ORDER BY rc.rel19_id " +
                        ") AS config " +              // LEFT JOIN LATERAL equivalente
                        "WHERE (di.dvs01_situacao <> -2) " +
                        "  AND (di.dvs01_situacao <> -3) " +
                        $"  AND CAST(di.dvs01_datahoramovimento AS DATE) >= '{dataInicial:yyyy-MM-dd}' " +
                        $"  AND CAST(di.dvs01_datahoramovimento AS DATE) <= '{dataFinal:yyyy-MM-dd}' " +
                        "ORDER BY  " +
                        "  di.dvs01_datahoramovimento ASC, " +
                        "  dp.prd01_id ASC, " +
                        "  di.ent01_vendedorid ASC, " +
                        "  di.dvs01_id ASC;";

            // The INSERT creates one row per sale line: the seller must be linked to the campaign
            // in rel20, the product must be listed in rel19 directly or through its group (UNION
            // removes duplicates), and sales with situação -2 or -3 are skipped. Dates are
            // compared as DATE, both ends inclusive. The unit cost comes from FN_CustoAtualProduto
            // at the sale's timestamp, with empresaId quoted into the call. Example: unit price
            // 5.00, quantity 10, cost 3.20 gives venda 50.00, custo total 32.00, lucro 18.00.
            // aplicarsobre and tipocomissao come from the lowest rel19_id row linked directly to
            // the product; products included only through a group get NULL there.
            this.ExecuteSqlCommand(sqlImport, CommandType.Text, null);
        }
        /// <summary>
        /// Método para gerar os comissionamentos
        /// </summary>
        /// <param name="campanhaId">Id da campanha</param>
        /// <param name="dataInicial">Data inicial</param>
        /// <param name="dataFinal">Data final</param>
        /// <param name="retroagirMaiorTaxaComissao">Se deseja retroagir a maior taxa de comissão ao invés da menor. Ex: 1% e alcançou a 2% - R$</param>
        /// <param name="retroagirVendasAnteriorPrimeiraMeta">Se deseja retroagir as vendas. Ex: Meta 10 Lt de Gasolina e vendeu 2lt antes... fecha a meta 12 lt!</param>
        private void GerarComissoes(int campanhaId, DateTime dataInicial, DateTime dataFinal, bool retroagirMaiorTaxaComissao, bool retroagirVendasAnteriorPrimeiraMeta)
        {
            // The flags are turned into 1 or 0 and written into the SQL text, so the batch
            // branches on a constant.
            int maiorTaxa = retroagirMaiorTaxaComissao ? 1 : 0;
            // 1 enables the retroactive-goal branch of the cursor below, for campaigns with
            // RetroagirVendasAnteriorPrimeiraMeta set.
            int somaVendaAnterior = retroagirVendasAnteriorPrimeiraMeta ? 1 : 0;

            // Return da condições das comissões das campanhas
            string sqlCondicoes =
                    "DECLARE @TipoMeta CHAR(1), @TipoComissao CHAR(1),@Meta DECIMAL(12,3), @Comissao DECIMAL(12,3), @AplicarSobre VARCHAR(10), @ProdutoId INTEGER; " +
                    "DECLARE comissao_cursor CURSOR FOR " +
                    "SELECT prd.prd01_id, rel19.rel19_tipometa, rel19.rel19_tipocomissao, rel19.rel19_meta, rel19.rel19_comissao, rel19.rel19_aplicasobre " +
                    "FROM rel19_cad10xprd01 rel19 " +
                    "INNER JOIN prd01_produtos prd ON rel19.prd01_id = prd.prd01_id OR rel19.prd03_id = prd.prd03_id " +
                    "WHERE " +
                    $"(rel19.cad10_id = {campanhaId}) " +
                    "GROUP BY prd.prd01_id, rel19.rel19_tipometa,rel19.rel19_tipocomissao, rel19.rel19_meta, rel19.rel19_comissao, rel19.rel19_aplicasobre " +
                    "ORDER BY prd.prd01_id ASC, rel19.rel19_meta ASC; " +
                    "" +
                    "OPEN comissao_cursor; " +
                    "FETCH NEXT FROM comissao_cursor INTO @ProdutoId, @TipoMeta, @TipoComissao, @Meta, @Comissao, @AplicarSobre; " +
                    "" +
                    "WHILE @@FETCH_STATUS = 0 " +
                    "BEGIN " +
                    //Se deseja que retroaja o valor caso tenha atingido a meta
                    $"IF ({somaVendaAnterior} = 1) " +
                    "UPDATE dvs08_comissionamentos SET dvs08_taxa = @Comissao, dvs08_aplicarsobre = @AplicarSobre,dvs08_tipocomissao = @TipoComissao WHERE " +
                    $"(cad10_id = {campanhaId}) AND " +
                    $"(CONVERT(VARCHAR, dvs08_datahora, 103) BETWEEN '{dataInicial:dd/MM/yyyy}' AND '{dataFinal:dd/MM/yyyy}') AND " +
                    "(prd01_id = @ProdutoId) AND " +
                    "(prd01_id IN(" +
                    $"SELECT tc.prd01_id FROM dvs08_comissionamentos tc WHERE " +
                    $"(tc.cad10_id = {campanhaId}) AND " +
                    $"(CONVERT(VARCHAR, tc.dvs08_datahora, 103) BETWEEN '{dataInicial:dd/MM/yyyy}' AND '{dataFinal:dd/MM/yyyy}') AND " +
                    "(((@TipoMeta = 'Q') AND (dvs08_saldoquantidade >= @Meta)) OR ((@TipoMeta = 'R') AND (dvs08_saldovenda >= @Meta))) GROUP BY tc.prd01_id)) " +
                    "AND (ent01_id IN(" +
                    $"SELECT tc.ent01_id FROM dvs08_comissionamentos tc WHERE " +
                    $"(tc.cad10_id = {campanhaId}) AND " +
                    $"(CONVERT(VARCHAR, tc.dvs08_datahora, 103) BETWEEN '{dataInicial:dd/MM/yyyy}' AND '{dataFinal:dd/MM/yyyy}') AND " +
                    "(((@TipoMeta = 'Q') AND (dvs08_saldoquantidade >= @Meta)) OR ((@TipoMeta = 'R') AND (dvs08_saldovenda >= @Meta))) GROUP BY tc.ent01_id)) " +
                    $"ELSE " +
                     "UPDATE dvs08_comissionamentos SET dvs08_taxa = @Comissao, dvs08_aplicarsobre = @AplicarSobre,dvs08_tipocomissao = @TipoComissao WHERE " +
                    $"(cad10_id = {campanhaId}) AND " +
                    $"(CONVERT(VARCHAR, dvs08_datahora, 103) BETWEEN '{dataInicial:dd/MM/yyyy}' AND '{dataFinal:dd/MM/yyyy}') AND " +
                    "(prd01_id = @ProdutoId) AND " +
                    "(((@TipoMeta = 'Q') AND (dvs08_saldoquantidade >= @Meta)) OR ((@TipoMeta = 'R') AND (dvs08_saldovenda >= @Meta))) " +
                    // Fim da Condição de saldo da meta
                    "" +
                    "FETCH NEXT FROM comissao_cursor INTO @ProdutoId, @TipoMeta, @TipoComissao, @Meta, @Comissao, @AplicarSobre; " +
                    "" +
                    "END " +
                    "" +
                    "CLOSE comissao_cursor; " +
                    "DEALLOCATE comissao_cursor; " +
                    ""
                    ;

            // The cursor walks each product's tiers, with products included directly or through
            // their group, ordered by product and then by ascending meta. A later, higher tier
            // overwrites the rate set by a lower one, so the highest tier reached wins. Type 'Q'
            // tests dvs08_saldoquantidade and 'R' tests dvs08_saldovenda. Without the retro flag,
            // only rows whose own running balance reached the meta get the rate. With it, every
            // row of that product is updated, provided its product and its employee each appear
            // among rows that reached the meta. Example: tiers 10→1 and 20→2 with balances 4, 12,
            // 25 give rates 0, 1, 2 without the flag, and 2, 2, 2 with it.
            this.ExecuteSqlCommand(sqlCondicoes, CommandType.Text, null);

            // Se deseja que seja retroativo o valor das taxas....
            // Se o cara desceu uma taxa, vai retroagir a venda anterior, pois o código ali de parametros dava essa possiblidade..
            // Porém só dava até descer apenas uma vez.. Se tiver muita diferença, tem que puxar o maior valor do produto vendido...
            // Toda a venda aberta pelo funcionário....
            string sqlRetroativoTaxas = $"IF ({maiorTaxa} = 1) " +
                "UPDATE dvs08_comissionamentos SET dvs08_taxa = lista.Taxa FROM (" +
                "SELECT t.prd01_id AS ProdutoID, t.ent01_id AS FuncionarioID" +
                ", MAX(t.dvs08_taxa) AS Taxa " +
                "FROM dvs08_comissionamentos t WHERE " +
                $"(cad10_id = {campanhaId}) AND " +
                $"(CONVERT(VARCHAR, dvs08_datahora, 103) BETWEEN '{dataInicial:dd/MM/yyyy}' AND '{dataFinal:dd/MM/yyyy}') AND " +
                "(t.dvs08_aplicarsobre IN('L', 'V')) GROUP BY t.prd01_id, t.ent01_id) lista WHERE " +
                $"(cad10_id = {campanhaId}) AND " +
                $"(CONVERT(VARCHAR, dvs08_datahora, 103) BETWEEN '{dataInicial:dd/MM/yyyy}' AND '{dataFinal:dd/MM/yyyy}') AND " +
                "(prd01_id = lista.ProdutoID) AND " +
                "(ent01_id = lista.FuncionarioID) AND " +
                "(dvs08_aplicarsobre IN('L', 'V')); " +
                "" +
                "UPDATE dvs08_comissionamentos SET dvs08_valorcomissao = CASE " +
                "WHEN dvs08_aplicarsobre = 'L' THEN dvs08_valorlucro " +
                "WHEN dvs08_aplicarsobre = 'V' THEN IIF(dvs08_tipocomissao = 'R', dvs08_quantidade * dvs08_taxa, ((dvs08_valorvenda - dvs08_valordesconto) * dvs08_taxa) / 100) " +
                "ELSE (dvs08_quantidade * dvs08_taxa) END WHERE " +
                $"(cad10_id = {campanhaId}) AND " +
                $"(CONVERT(VARCHAR, dvs08_datahora, 103) BETWEEN '{dataInicial:dd/MM/yyyy}' AND '{dataFinal:dd/MM/yyyy}') "
                ;

            // First, when RetroagirMaiorTaxaComissao is set, each row whose aplicarsobre is 'L' or
            // 'V' gets the highest rate found for its product and employee in the period. The IF
            // covers only that statement, so the commission-value update after it always runs.
            // That update sets the value to dvs08_valorlucro for 'L'. For 'V' it is quantity ×
            // rate when tipocomissao is 'R', otherwise (venda − desconto) × rate / 100. Example:
            // 50.00 at 2 gives 1.00; 10 units at 0.05 with 'R' give 0.50. Any other aplicarsobre,
            // including NULL, uses quantity × rate.
            this.ExecuteSqlCommand(sqlRetroativoTaxas, CommandType.Text, null);
        }
        
        /// <summary>
        /// Método para gerar o nome da campanha importada
        /// </summary>
        /// <param name="campanhaOrigemNome">Nome da campanha origem</param>
        /// <param name="empresaId">Id da empresa</param>
        /// <returns></returns>
        private string GerarNomeCampanhaImportacao(string campanhaOrigemNome, Guid empresaId)
        {
            // The base name always gets the " *** IMPORTAÇÃO " marker, which is what the
            // existing-name search below looks for.
            string nomeImportacao = campanhaOrigemNome + " *** IMPORTAÇÃO ";

            // Counts the company's campaigns whose name contains the marker built from this same
            // source name, so imports of different sources are numbered separately.
            var campanhasComMesmoNome = this.ModelContext.CampanhasComissionamento
                .Where(c => c.Nome.Contains(nomeImportacao) && c.EmpresaId == empresaId);

            // Count() runs a query here and again in the return below.
            if (campanhasComMesmoNome.Count() == 0)
            {
                // First import: "NOME *** IMPORTAÇÃO  ***". There are two spaces, because the
                // marker already ends with a space.
                return nomeImportacao + " ***";
            }

            // Later imports add count + 1. Example: one earlier import of "PROMO" gives "PROMO ***
            // IMPORTAÇÃO  2 ***".
            return $"{nomeImportacao} {campanhasComMesmoNome.Count() + 1} ***";
        }

        /// <summary>
        /// Método para gerar os saldos dos comissionados
        /// </summary>
        /// <param name="campanhaId"></param>
        /// <param name="dataInicial">Data inicial do período</param>
        /// <param name="dataFinal">Data final do período</param>
        private void GerarSaldos(int campanhaId, DateTime dataInicial, DateTime dataFinal)
        {
            // Primeiro, crio os saldos acumulativos...
            string sqlSaldos = $"DECLARE @FuncionarioId VARCHAR(36), @ProdutoId INTEGER; " +
                "DECLARE comissao_cursor CURSOR FOR " +
                "SELECT dc.ent01_id, dc.prd01_id FROM dvs08_comissionamentos dc WHERE " +
                $"(dc.cad10_id = {campanhaId}) AND " +
                $"(CONVERT(VARCHAR, dc.dvs08_datahora, 103) BETWEEN '{dataInicial:dd/MM/yyyy}' AND '{dataFinal:dd/MM/yyyy}') " +
                "GROUP BY dc.ent01_id, dc.prd01_id ORDER BY dc.ent01_id ASC, dc.prd01_id ASC; " +
                "" +
                "OPEN comissao_cursor; " +
                "FETCH NEXT FROM comissao_cursor INTO @FuncionarioId, @ProdutoId; " +
                "" +
                "WHILE @@FETCH_STATUS = 0 " +
                "BEGIN " +
                "WITH CTE " +
                "AS " +
                "(SELECT lista.* FROM  (SELECT " +
                "dc.dvs08_id AS ID " +
                ",dc.dvs08_datahora AS Data " +
                ",dc.dvs08_quantidade AS Qtde " +
                ",dc.dvs01_id AS VendaId " +
                ",dc.dvs08_valorvenda AS VLVenda " +
                "FROM " +
                "dvs08_comissionamentos dc " +
                "WHERE " +
                $"(dc.cad10_id = {campanhaId}) AND " +
                $"(CONVERT(VARCHAR, dc.dvs08_datahora, 103) BETWEEN '{dataInicial:dd/MM/yyyy}' AND '{dataFinal:dd/MM/yyyy}') AND " +
                "(dc.ent01_id = @FuncionarioId) AND (dc.prd01_id = @ProdutoId)) lista " +
                ") " +
                "UPDATE dvs08_comissionamentos " +
                "SET " +
                "dvs08_saldoquantidade = lista.Sdo1 " +
                ", dvs08_saldovenda = lista.Sdo2 " +
                "FROM ( " +
                "   SELECT ID " +
                "      ,Sdo1 = (SELECT SUM(Qtde) FROM CTE WHERE ID <= c.ID) " +
                "      ,Sdo2 = (SELECT SUM(VLVenda) FROM CTE WHERE ID <= c.ID) " +
                "   FROM CTE AS c " +
                ") lista " +
                "WHERE(dvs08_id = lista.ID); " +
                "FETCH NEXT FROM comissao_cursor INTO @FuncionarioId, @ProdutoId;" +
                "END " +
                "CLOSE comissao_cursor; " +
                "DEALLOCATE comissao_cursor;";

            // A cursor takes each distinct employee and product among the campaign's rows in the
            // period. For each pair, the CTE holds its rows and the UPDATE sets each row's
            // dvs08_saldoquantidade and dvs08_saldovenda to the sums over that pair's rows with
            // dvs08_id up to its own, so the accumulation follows ascending dvs08_id. Example:
            // quantities 3, 5, 2 give balances 3, 8, 10. These balances are what GerarComissoes
            // compares with the tier metas, so this step must run after the import and before the
            // rates are set.
            this.ExecuteSqlCommand(sqlSaldos, CommandType.Text, null);
        }
    }
}
