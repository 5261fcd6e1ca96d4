/*
 * Serves a mobile client's requests against one company's data: it applies price, client and
 * per-client value adjustments, fills filter trees and dropdowns, and builds report datasets.
 * Almost every public method first turns a company code into an entity id through GetEmpresaId. It
 * then either runs SQL through the inherited Query, QueryFirstOrDefault and ExecuteSqlCommand
 * helpers, or calls other repositories that it creates and disposes inside the same call. Writes
 * end in ProdutosRepository.AjusteCustoPreco, ModelContext.SaveChanges or a DELETE, followed by a
 * log entry carrying the user id and caller IP. Report rows come back as dynamic or anonymous
 * objects, so SQL column aliases are the field names callers see.
 */
using Dapper;
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data.Entity;
using System.Data.Entity.Migrations;
using FenteDex.Library;
using FenteDex.Library.Converters;
using FenteDex.Library.Extensions;
using FenteDex.Library.DataObjects.MQProxys.Monitor;
using FenteDex.BaseModels.Sistema.Mobile;
using FenteDex.BaseModels.Entidades.Lists;
using FenteDex.Repository.Entidades;
using FenteDex.BaseModels.Produtos;
using FenteDex.BaseModels.Produtos.Proxy;
using FenteDex.Repository.Produtos;
using FenteDex.Repository.Estoques;
using FenteDex.Repository.Combustiveis;
using FenteDex.Repository.Auxiliares;
using FenteDex.BaseModels.Produtos.Lists;

namespace FenteDex.Repository.Sistema
{
    /// <summary>
    /// Relies on members inherited from RepositoryCommom: the Query, QueryFirstOrDefault and
    /// ExecuteSqlCommand helpers, ModelContext, Logger and UserId. Every write method reads
    /// UserId.Value for its log line, and it does so only after the change has been made.
    /// </summary>
    public class MobileRepository : RepositoryCommom
    {
        #region Constructor

        /// <summary>
        /// Parameterless, so callers can create the repository directly; the base constructor
        /// receives null.
        /// </summary>
        public MobileRepository() : base(null) { }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Finds the entity whose matricula equals the given code, with no company condition, and
        /// returns its id as text. QueryFirstOrDefault takes the first row if several entities
        /// share the code. No row gives a null Guid? and so an empty string. FilterClientes uses it
        /// to turn a client code into an entity id before listing.
        /// </summary>
        internal string GetEntidadeId(string matricula)
        {
            var sql = "SELECT en.ent01_id AS Id " +
                "FROM ent01_entidades en " +
                "WHERE (en.ent01_matricula = @matricula) ";

            // A found id comes back in the standard 36-character hyphenated Guid text form.
            return this.QueryFirstOrDefault<Guid?>(sql, new { matricula })?.ToString() ?? String.Empty;
        }

        /// <summary>
        /// Builds the payment-method dropdown as a two-level list: one entry per financial document
        /// for the company, and for the entries with id CT or TEF a child list of every card type.
        /// AjustesClientesValoresPersonalizado_Fill reuses this list to turn stored document and
        /// card ids back into descriptions. Its codes therefore have to match the aux10_id and
        /// tip16_id values saved with each custom value.
        /// </summary>
        internal List<CodeValueFilter> ValoresPersonalizados_MeiosPagamentos(string codigoEmpresa)
        {
            // An unknown company code gives an empty id, which is passed on to
            // GetDocumentosFinanceiros as is.
            var empresaId = GetEmpresaId(codigoEmpresa);

            // The auxiliary repository is opened and disposed within this call. Both lookups run
            // before the loop, so card types are read once however many documents there are.
            using (var repAux = new AuxiliaresRepository())
            {
                // The type string and the three flags go to GetDocumentosFinanceiros unchanged and
                // decide which documents it returns.
                var documentos = repAux.GetDocumentosFinanceiros(empresaId, "SAI", true, false, true);
                var tiposCartoes = repAux.GetCartaoTipos();

                var lstFormasPgto = new List<CodeValueFilter>();
                foreach (var item in documentos)
                {
                    var formPgto = new CodeValueFilter
                    {
                        Codigo = item.Id,
                        Descricao = item.Descricao,
                    };

                    // Only CT and TEF get children; every other entry keeps Children null. The
                    // Fill method relies on this: its card lookup uses ?. and falls back to an
                    // empty description.
                    if (new[] { "CT", "TEF" }.Contains(item.Id))
                    {
                        // Select and ToList build new child objects for each qualifying document,
                        // so CT and TEF do not share child instances; changing one entry's
                        // children leaves the other alone.
                        formPgto.Children = tiposCartoes.Select(a => new CodeValueFilter()
                        {
                            Codigo = a.Id,
                            Descricao = a.Nome,
                        }).ToList();
                    }

                    lstFormasPgto.Add(formPgto);
                }

                return lstFormasPgto;
            }
        }

        /// <summary>
        /// Returns the fixed list of value types. The codes are numeric strings because
        /// AjustesClientesValoresPersonalizado_Aplica stores CodigoTipo through ToInt as TipoValor,
        /// and Fill casts prd13_tipovalor back to VARCHAR to match it here. A stored 3 reads back
        /// as Valor A/D.
        /// </summary>
        internal List<CodeValueFilter> ValoresPersonalizados_TipoValores()
        {
            return new List<CodeValueFilter>
            {
                new CodeValueFilter { Codigo = "1", Descricao = "Taxa A/D" },
                new CodeValueFilter { Codigo = "2", Descricao = "Vl. Unitário" },
                new CodeValueFilter { Codigo = "3", Descricao = "Valor A/D" },
                new CodeValueFilter { Codigo = "4", Descricao = "Vl. Cadastro" },
            };
        }

        #endregion

        #region Ajustes Service

        #region Ajustes de Combustiveis

        /// <summary>
        /// Applies a new fuel sale price to the nozzles named in the request. It resolves the
        /// company, looks up the product, reads current cost, custom prices and current price, maps
        /// nozzle numbers to nozzle ids, and hands one ProdutoAjusteCustoPreco to
        /// ProdutosRepository.AjusteCustoPreco. The method has no false path; failures surface as
        /// exceptions.
        /// </summary>
        public bool AjustesCombustivel_Aplica(ParamsAdjustes updatePrice, string ipAddress)
        {
            var empresaId = GetEmpresaId(updatePrice.CodigoEmpresa);

            using (var repProduto = new ProdutosRepository())
            using (var repBico = new BicosRepository())
            {
                // The true flag is passed through to CheckProdutoByCodigo; a null result stops the
                // method here before anything is written.
                var produto = repProduto.CheckProdutoByCodigo(updatePrice.Product, true)
                    ?? throw new Exception("Produto não encontrado!");

                // A date earlier than now is moved to the current time; a later date is left as
                // sent.
                if (updatePrice.Date.CompareTo(DateTime.Now) < 0)
                {
                    updatePrice.Date = DateTime.Now;
                }

                // Cost here, and the current price inside the request below, are both read before
                // AjusteCustoPreco runs, so ValorAnterior records the price in force before this
                // change.
                var valorCusto = repProduto.GetCustoAtual(empresaId, (int)produto.Id);
                // Margin is the percent over current cost: cost 5.00 and new price 6.00 give 20. A
                // zero cost gives a margin of 0.
                var margemLucro = valorCusto == 0 ? 0 : ((updatePrice.NewValue - valorCusto) / valorCusto) * 100;
                // The company id fills both company arguments; the result is carried unchanged
                // into PrecosPersonalizados.
                var precoPersonalizado = repProduto.GetValoresPersonalizados(empresaId, empresaId, (int)produto.Id);

                // Loads the company's nozzles once; the false flag is passed through unchanged.
                var bicosCt = repBico.GetComboBicos(empresaId, false);
                // Nozzles is a comma-separated list of nozzle numbers, compared as exact strings
                // with NumeroBico; the matching nozzle ids are joined with commas. Example:
                // Nozzles "1,3" against nozzles numbered 1, 2 and 3 with ids 10, 11 and 12 gives
                // "10,12". An entry with a space such as " 3" matches nothing, and when nothing
                // matches, Bicos is an empty string.
                var bicoIds = String.Join(",", bicosCt.Where(a => updatePrice.Nozzles.Split(',').Contains(a.NumeroBico)).Select(a => a.Id).ToList());

                // The justification is the literal prefix TSM, the caller IP in brackets, a colon,
                // and the user's history text. Combustivel true and the nozzle id list are the
                // only fields that differ from the product version of this request.
                var request = new ProdutoAjusteCustoPreco
                {
                    Bicos = bicoIds,
                    Combustivel = true,
                    EscalaValor = produto.EscalaValorUnitario,
                    Empresas = empresaId,
                    Justificativa = $"TSM [{ipAddress}]: {updatePrice.History}",
                    Tipo = "change-preco",
                    MargemLucro = margemLucro,
                    Valor = updatePrice.NewValue,
                    ValorAnterior = repProduto.GetValorAtual(empresaId, (int)produto.Id),
                    ProdutoId = (int)produto.Id,
                    PrecosPersonalizados = precoPersonalizado
                };

                // Everything that changes stored data happens inside AjusteCustoPreco; this method
                // saves nothing itself.
                repProduto.AjusteCustoPreco(request);

                // Logged only after AjusteCustoPreco returns. Both the incoming and the applied
                // request are serialized, so the log shows the derived margin and nozzle ids next
                // to what was sent.
                this.Logger.Info($"TSM - Ajuste de preço combustivel aplicado\n" +
                    $" => User: {this.UserId.Value} [{ipAddress}], " +
                    $"Json Req: [{updatePrice.SerializeJson(true)}, " +
                    $"Json Apply: [{request.SerializeJson(true)}]");
                return true;
            }
        }

        /// <summary>
        /// Lists fuel price adjustment lines for the company and period. There is one row per est05
        /// detail with a positive new price, taken from headers whose tipo is A or null and
        /// products whose group type has tip10_id CMB. ID is the est05_id that the removal method
        /// deletes by; Origem is always the text PRODUTO and IsRemove always false. Dates are
        /// compared by day only, with both ends inclusive.
        /// </summary>
        public Object AjustesCombustivel_Fill(ReportFilter filter)
        {
            var empresaId = GetEmpresaId(filter.idEmpresa);

            var queryText = "SELECT b.est05_id AS ID, a.est04_data AS Data, c.prd01_codigo AS Codigo, " +
                "'PRODUTO' AS Origem, c.prd01_descricao AS Descricao, a.est04_justificativa AS Historico, d.seg02_login AS Usuario, " +
                "b.est05_precovendaoriginal AS ValorAnterior, b.est05_precovendanovo AS ValorNovo, CAST(0 AS BIT) AS IsRemove " +
                "FROM est04_ajustes AS a  INNER JOIN est05_ajustesdetalhes AS b ON a.est04_id = b.est04_id " +
                "INNER JOIN prd01_produtos AS c ON b.prd01_id = c.prd01_id INNER JOIN seg02_usuarios AS d ON a.seg02_id = d.seg02_id " +
                "INNER JOIN prd03_grupos AS e ON c.prd03_id = e.prd03_id INNER JOIN tip04_produtos AS f ON e.tip04_id = f.tip04_id " +
                "WHERE (a.est04_tipo = 'A' OR a.est04_tipo IS NULL) AND (b.est05_precovendanovo > 0) AND (f.tip10_id = 'CMB') " +
                $"AND (CAST(a.est04_data AS DATE) BETWEEN '{filter.startDate:yyyy/MM/dd}' AND '{filter.endDate:yyyy/MM/dd}') " +
                $"AND (a.ent01_empresaid = '{empresaId}')";

            return Query(queryText).ToList();
        }

        /// <summary>
        /// Deletes one adjustment detail row by est05_id and leaves the est04 header row in place.
        /// It returns true only when at least one row was deleted and only then writes a warning
        /// log; an unknown id returns false without logging.
        /// </summary>
        public Boolean AjustesCombustivel_Remove(string id, string ipAddress)
        {
            var queryText = "DELETE FROM est05_ajustesdetalhes WHERE est05_id = " +
                "@id ";

            var parametros = new DynamicParameters();
            // The id is sent as a parameter rather than spliced into the SQL text.
            parametros.Add("id", id);

            var executado = base.ExecuteSqlCommand(queryText, CommandType.Text, parametros) > 0;
            if (executado)
            {
                this.Logger.Warn($"TSM - Ajuste de preço combustivel removido\n" +
                    $" => ID:{id}, User: {this.UserId.Value} [{ipAddress}]");
            }

            return executado;
        }

        #endregion

        #region Ajustes de Produtos

        /// <summary>
        /// Same flow as AjustesCombustivel_Aplica without the nozzle step: the request has
        /// Combustivel false and no Bicos, and the log text names a product instead of fuel.
        /// </summary>
        public bool AjustesProdutos_Aplica(ParamsAdjustes updatePrice, string ipAddress)
        {
            var empresaId = GetEmpresaId(updatePrice.CodigoEmpresa);

            using (var repProduto = new ProdutosRepository())
            {
                var produto = repProduto.CheckProdutoByCodigo(updatePrice.Product, true)
                    ?? throw new Exception("Produto não encontrado!");

                if (updatePrice.Date.CompareTo(DateTime.Now) < 0)
                {
                    updatePrice.Date = DateTime.Now;
                }

                // Read before the adjustment, as in the fuel version, so the request captures the
                // state before AjusteCustoPreco runs.
                var valorCusto = repProduto.GetCustoAtual(empresaId, (int)produto.Id);
                // Same margin rule as for fuel: the percent over current cost, 0 when the cost is
                // zero.
                var margemLucro = valorCusto == 0 ? 0 : ((updatePrice.NewValue - valorCusto) / valorCusto) * 100;
                var precoPersonalizado = repProduto.GetValoresPersonalizados(empresaId, empresaId, (int)produto.Id);

                var request = new ProdutoAjusteCustoPreco
                {
                    Combustivel = false,
                    EscalaValor = produto.EscalaValorUnitario,
                    Empresas = empresaId,
                    Justificativa = $"TSM [{ipAddress}]: {updatePrice.History}",
                    Tipo = "change-preco",
                    MargemLucro = margemLucro,
                    Valor = updatePrice.NewValue,
                    ValorAnterior = repProduto.GetValorAtual(empresaId, (int)produto.Id),
                    ProdutoId = (int)produto.Id,
                    PrecosPersonalizados = precoPersonalizado
                };

                repProduto.AjusteCustoPreco(request);

                this.Logger.Info($"TSM - Ajuste de preço produto aplicado\n" +
                    $" => User: {this.UserId.Value} [{ipAddress}], " +
                    $"Json Req: [{updatePrice.SerializeJson(true)}, " +
                    $"Json Apply: [{request.SerializeJson(true)}]");
                return true;
            }
        }

        /// <summary>
        /// Same listing as AjustesCombustivel_Fill, but for products whose group type has tip10_id
        /// PRD. ID is again the est05_id that AjustesCombustivel_Remove deletes by.
        /// </summary>
        public Object AjustesProdutos_Fill(ReportFilter filter)
        {
            var empresaId = GetEmpresaId(filter.idEmpresa);

            var queryText = "SELECT b.est05_id AS ID, a.est04_data AS Data, c.prd01_codigo AS Codigo, " +
                "'PRODUTO' AS Origem, c.prd01_descricao AS Descricao, a.est04_justificativa AS Historico, d.seg02_login AS Usuario, " +
                "b.est05_precovendaoriginal AS ValorAnterior, b.est05_precovendanovo AS ValorNovo, CAST(0 AS BIT) AS IsRemove " +
                "FROM est04_ajustes AS a  INNER JOIN est05_ajustesdetalhes AS b ON a.est04_id = b.est04_id " +
                "INNER JOIN prd01_produtos AS c ON b.prd01_id = c.prd01_id INNER JOIN seg02_usuarios AS d ON a.seg02_id = d.seg02_id " +
                "INNER JOIN prd03_grupos AS e ON c.prd03_id = e.prd03_id INNER JOIN tip04_produtos AS f ON e.tip04_id = f.tip04_id " +
                "WHERE (a.est04_tipo = 'A' OR a.est04_tipo IS NULL) AND (b.est05_precovendanovo > 0) AND (f.tip10_id = 'PRD') " +
                $"AND (CAST(a.est04_data AS DATE) BETWEEN '{filter.startDate:yyyy/MM/dd}' AND '{filter.endDate:yyyy/MM/dd}') " +
                $"AND (a.ent01_empresaid = '{empresaId}')";

            return Query(queryText).ToList();
        }

        #endregion

        #region Ajustes de Clientes

        /// <summary>
        /// Updates a client found by matricula in ModelContext. The special-client flag is always
        /// set; when the client has a current account of type CLI, that account's limit and its
        /// cheque and requisition permissions are set too. A missing client throws before any
        /// change, and a client without a CLI account still gets the flag saved.
        /// </summary>
        public Boolean AjustesClientes_Aplica(ParamsCliente cliente, string ipAddress)
        {
            var empresaId = GetEmpresaId(cliente.CodigoEmpresa);

            // The lookup has no company condition; the first entity with this matricula is the one
            // changed.
            var entidade = ModelContext.Entidades.Where(a => a.Matricula == cliente.Codigo).FirstOrDefault();
            if (entidade == null)
            {
                throw new Exception("Cliente não encontrado!");
            }

            entidade.ClienteEspecial = cliente.IsClienteEspecial;

            // Only the first account of type CLI is updated; the client's other accounts are left
            // as they are.
            var contaCorrente = entidade.ContasCorrentes
                .FirstOrDefault(a => a.Tipo == "CLI");
            if (contaCorrente != null)
            {
                contaCorrente.Limite = (Decimal)cliente.Limite;
                contaCorrente.Parametros.PermiteCheque = cliente.IsCheque;
                contaCorrente.Parametros.PermiteRequisicao = cliente.IsRequisicao;
            }

            // Commits the flag and any account changes together; the log line runs only if
            // SaveChanges returns without throwing.
            ModelContext.SaveChanges();
            this.Logger.Info($"TSM - Ajuste propriedades de clientes aplicado\n" +
                $" => User: {this.UserId.Value} [{ipAddress}], " +
                $"Json Req: [{cliente.SerializeJson(true)}");
            return true;
        }

        #endregion

        #region Ajustes de Clientes de Valores Personalizados

        /// <summary>
        /// Inserts or updates one per-client custom value for a product. Product and client are
        /// looked up by code, and either one missing throws before anything is written; the row is
        /// then built from the request, saved with AddOrUpdate and logged. No company id is
        /// resolved or stored here.
        /// </summary>
        public Boolean AjustesClientesValoresPersonalizado_Aplica(ParamsClienteValorPersonalizado clienteVP, string ipAddress)
        {
            using (var repCliente = new ClientesRepository())
            using (var repProduto = new ProdutosRepository())
            {
                var produto = repProduto.CheckProdutoByCodigo(clienteVP.CodigoProduto, true)
                    ?? throw new Exception("Produto não encontrado!");

                var entidade = repCliente.FirstOrDefault(a => a.Matricula == clienteVP.CodigoCliente)
                    ?? throw new Exception("Cliente não encontrado!");

                // Codigo converted with ToInt becomes the row id, and CodigoTipo becomes the
                // numeric TipoValor matched against ValoresPersonalizados_TipoValores. An empty
                // card code is stored as null, which the Fill query's ISNULL reads back as an
                // empty string.
                var valorPersonalizado = new BaseModels.Produtos.ProdutoValorPersonalizado
                {
                    Id = clienteVP.Codigo.ToInt(),
                    CartaoTipo = String.IsNullOrEmpty(clienteVP.CodigoFormaPgtoCartao) ? null : clienteVP.CodigoFormaPgtoCartao,
                    DocumentoFinanceiroId = clienteVP.CodigoFormaPgto,
                    EntidadeId = entidade.Id,
                    ProdutoId = (int)produto.Id,
                    TipoValor = clienteVP.CodigoTipo.ToInt(),
                    Valor = (decimal)clienteVP.ValorAD,
                };

                // Entity Framework's migrations AddOrUpdate chooses between insert and update from
                // the entity's key values; SaveChanges then commits it.
                ModelContext.ProdutoValoresPersonalizados.AddOrUpdate(valorPersonalizado);
                ModelContext.SaveChanges();

                this.Logger.Info($"TSM - Ajuste valores personalizado de clientes aplicado\n" +
                    $" => User: {this.UserId.Value} [{ipAddress}], " +
                    $"Json Req: [{clienteVP.SerializeJson(true)}, " +
                    $"Json Apply: [{valorPersonalizado.SerializeJson(true)}]");
                return true;
            }
        }

        /// <summary>
        /// Lists a client's custom values, selected by the matricula in id, for products present in
        /// View_List_Produtos for the company. The query returns ids with empty description
        /// columns. The loop then fills those descriptions from the payment list and the fixed
        /// value-type list, leaving an empty string wherever no code matches.
        /// </summary>
        public Object AjustesClientesValoresPersonalizado_Fill(string codigoEmpresa, string id)
        {
            var empresaId = GetEmpresaId(codigoEmpresa);

            // ValorVenda is the view's sale price for PRD products, or 0 when that is null. For
            // other product types it is the newest est05 new price for the product, newest meaning
            // highest est05_id among all adjustment details of that product.
            var queryText = "SELECT " +
                "CAST(a.prd13_id AS VARCHAR) AS Codigo, " +
                "b.ent01_matricula AS CodigoCliente, " +
                "c.prd01_codigo AS CodigoProduto, " +
                "c.prd01_descricao AS Descricao, " +
                "IIF(g.tip10_id = 'PRD', ISNULL(d.PrecoVenda, 0), " +
                "(SELECT TOP(1) i.est05_precovendanovo FROM est05_ajustesdetalhes AS i WHERE i.prd01_id = a.prd01_id ORDER BY i.est05_id DESC)) AS ValorVenda, " +
                "a.aux10_id AS IdTipoFormaPgto, " +
                "'' AS TipoFormaPgto, " +
                "ISNULL(a.tip16_id, '') AS IdTipoFormaPgtoCartao, " +
                "'' AS TipoFormaPgtoCartao, " +
                "CAST(a.prd13_tipovalor AS VARCHAR) AS IdTipoDocumento, " +
                "'' AS TipoDocumento, " +
                "a.prd13_valor AS ValorParametrizado " +
                "FROM prd13_valorespersonalizados AS a " +
                " INNER JOIN ent01_entidades AS b ON a.ent01_id = b.ent01_id " +
                " INNER JOIN prd01_produtos AS c ON a.prd01_id = c.prd01_id" +
                " INNER JOIN prd03_grupos AS f ON c.prd03_id = f.prd03_id " +
                " INNER JOIN tip04_produtos AS g ON g.tip04_id = f.tip04_id " +
                $" INNER JOIN View_List_Produtos AS d ON d.Id = a.prd01_id AND d.EmpresaId = '{empresaId}'" +
                " WHERE b.ent01_matricula = @id";

            // The client code is a parameter and the company id is embedded in the join text. The
            // rows are dynamic, so the loop below can assign their description fields.
            var lstValores = Query(queryText, new { id }).ToList();
            // Payment methods and value types are loaded once and matched in memory for every row.
            var lstMeiosPgto = ValoresPersonalizados_MeiosPagamentos(codigoEmpresa);
            var lstTipoValor = ValoresPersonalizados_TipoValores();

            foreach (var item in lstValores)
            {
                // The variable cartao holds the payment document entry. Its Children exist only
                // for CT and TEF, so a card description can be found only under those two.
                var cartao = lstMeiosPgto.FirstOrDefault(a => a.Codigo == item.IdTipoFormaPgto.ToString());
                item.TipoFormaPgto = cartao?.Descricao ?? String.Empty;

                // Card ids are compared as text with the child codes; a row without a card has
                // IdTipoFormaPgtoCartao empty from ISNULL and gets an empty description.
                item.TipoFormaPgtoCartao = cartao?.Children?.FirstOrDefault(a => a.Codigo == item.IdTipoFormaPgtoCartao.ToString())?.Descricao ?? String.Empty;
                // prd13_tipovalor was cast to VARCHAR in SQL, so a stored 2 is compared as "2" and
                // becomes Vl. Unitário.
                item.TipoDocumento = lstTipoValor.FirstOrDefault(a => a.Codigo == item.IdTipoDocumento.ToString())?.Descricao ?? String.Empty;
            }

            return lstValores;
        }

        /// <summary>
        /// Exposes the same payment-method list that Fill uses for its descriptions.
        /// </summary>
        public List<CodeValueFilter> AjustesClientesValoresPersonalizado_FillDropDown_MeiosPgto(string codigoEmpresa)
        {
            return ValoresPersonalizados_MeiosPagamentos(codigoEmpresa);
        }

        /// <summary>
        /// Exposes the fixed value-type list whose codes AjustesClientesValoresPersonalizado_Aplica
        /// stores.
        /// </summary>
        public List<CodeValueFilter> AjustesClientesValoresPersonalizado_FillDropDown_TipoValor()
        {
            return ValoresPersonalizados_TipoValores();
        }

        /// <summary>
        /// Deletes one custom value by prd13_id, passed as a parameter. It returns true and logs a
        /// warning only when a row was removed.
        /// </summary>
        public Boolean AjustesClientesValoresPersonalizado_Remove(string id, string ipAddress)
        {
            var queryText = "DELETE FROM prd13_valorespersonalizados WHERE prd13_id = " +
                "@id ";

            var parametros = new DynamicParameters();
            parametros.Add("id", id);

            var executado = base.ExecuteSqlCommand(queryText, CommandType.Text, parametros) > 0;
            if (executado)
            {
                this.Logger.Warn($"TSM - Valor personalizado de cliente removido\n" +
                    $" => ID:{id}, User: {this.UserId.Value} - [{ipAddress}]");
            }

            return executado;
        }

        #endregion

        #region Filtros

        /// <summary>
        /// Lists the company's clients, optionally narrowed to one client code. A non-empty code is
        /// first turned into an entity id; a code with no match becomes an empty string, the same
        /// as an empty-string input, and that goes to GetClienteList. Fields are renamed for the
        /// client: Codigo carries the matricula and CodigoNumerico the numeric code.
        /// </summary>
        public Object FilterClientes(string codigoEmpresa, string idCliente)
        {
            var empresaId = GetEmpresaId(codigoEmpresa);
            if (!String.IsNullOrEmpty(idCliente))
            {
                idCliente = GetEntidadeId(idCliente);
            }

            using (var repCliente = new ClientesRepository())
            {
                // ToList runs the repository query before repCliente is disposed. The Select after
                // it is deferred, but it only reads that in-memory list, so enumerating the result
                // later does not touch the disposed repository.
                return repCliente.GetClienteList(empresaId, idCliente).ToList()
                    .Select(a => new
                    {
                        Codigo = a.Matricula,
                        Nome = a.Nome,
                        NomeFantasia = a.NomeFantasia,
                        CodigoNumerico = a.Codigo,
                        Limite = a.Limite,
                        IsClienteEspecial = a.ClienteEspecial,
                        IsClienteRequisicao = a.Requisicao,
                        IsClienteChq = a.Cheque
                    });
            }
        }

        /// <summary>
        /// Builds a three-level tree. Fuel products sorted by description form level 0; each
        /// product's tanks form level 1 with the product's sale price copied down; each tank's
        /// nozzles form level 2 with their own price and no children. It issues one tank query per
        /// product and one nozzle query per tank.
        /// </summary>
        public List<CodeValueFilter> FilterCombustiveis_Tree(string codigoEmpresa)
        {
            var empresaId = GetEmpresaId(codigoEmpresa);

            using (var repBico = new BicosRepository())
            using (var repEstoque = new EstoquesRepository())
            using (var repProduto = new ProdutosRepository())
            {
                // The 0, empty string, true and 1 arguments go unchanged to GetProdutosList and
                // decide which products form the top level.
                var combustiveis = repProduto.GetProdutosList(empresaId, 0, "", true, 1)
                    ?.OrderBy(a => a.Descricao)
                    .Select(a => new CodeValueFilter
                    {
                        Codigo = a.Codigo,
                        Descricao = a.Descricao,
                        Valor = a.PrecoVenda,
                        Level = 0,
                    }).ToList();

                foreach (var comb in combustiveis)
                {
                    // Tanks are fetched by the product code. Each tank node's Codigo is its tank
                    // number, which is what the nozzle lookup below receives.
                    comb.Children = repEstoque.GetTanquesByProdutoId(empresaId, comb.Codigo)
                        ?.Select(a => new CodeValueFilter
                        {
                            Codigo = a.TanqueNumero,
                            Descricao = $"Tanque",
                            Valor = comb.Valor,
                            Level = 1,
                        }).ToList();

                    foreach (var tanque in comb.Children)
                    {
                        // Nozzle prices come from the nozzle record cast to double, so a nozzle
                        // can show a different price from its tank and product.
                        tanque.Children = repBico.GetBicosByTanqueId(empresaId, tanque.Codigo)
                            ?.Select(a => new CodeValueFilter
                            {
                                Codigo = a.BicoNumero,
                                Descricao = $"Bico",
                                Valor = (double)a.PrecoVenda,
                                Level = 2,
                                Children = null
                            }).ToList();
                    }
                }

                return combustiveis;
            }
        }

        /// <summary>
        /// Builds a product-group tree from one SQL template with LEVEL, CONDITION and FILTER
        /// placeholders. Top groups have no parent group. Under each, its subgroups are listed at
        /// level 1, plus a copy of the top group itself when it has products of its own, all sorted
        /// by description. Each level-1 node then gets its products at level 2. Example: top group
        /// 5 with subgroup 9 and its own products gets children 5 and 9, each holding its own
        /// products.
        /// </summary>
        public List<CodeValueFilter> FilterGruposProdutos_Tree(string codigoEmpresa)
        {
            var empresaId = GetEmpresaId(codigoEmpresa);

            using (var repProduto = new ProdutosRepository())
            {
                // In this interpolated string, {{LEVEL}} yields the literal {LEVEL}, and CONDITION
                // and FILTER sit in plain strings, so all three survive as text for Replace. Only
                // groups with tip04_id 1 or 2 and prd03_usoconsumo 0 are listed.
                var queryText = $"SELECT b.prd03_descricao AS Descricao, CAST(b.prd03_id AS VARCHAR) AS Codigo, {{LEVEL}} AS Level " +
                    "FROM prd03_grupos b " +
                    "INNER JOIN tip04_produtos c ON b.tip04_id = c.tip04_id " +
                    "WHERE b.tip04_id IN (1,2) AND b.prd03_grupoid IS {CONDITION} NULL AND b.prd03_usoconsumo = 0 {FILTER}" +
                    "GROUP BY b.prd03_descricao, b.prd03_id " +
                    "ORDER BY b.prd03_descricao ASC";

                // An empty CONDITION gives IS NULL and level 0: only groups without a parent
                // group.
                var grupos = this.Query<CodeValueFilter>(queryText.Replace("{CONDITION}", String.Empty).Replace("{LEVEL}", "0").Replace("{FILTER}", String.Empty)).ToList();
                foreach (var grupo in grupos)
                {
                    // NOT gives IS NOT NULL, and FILTER restricts the result to groups whose
                    // parent is this group. The code is inserted unquoted, as it was cast from the
                    // numeric prd03_id.
                    var grupoPais = this.Query<CodeValueFilter>(queryText
                        .Replace("{CONDITION}", "NOT")
                        .Replace("{LEVEL}", "1")
                        .Replace("{FILTER}", $"AND b.prd03_grupoid = {grupo.Codigo}")).ToList();

                    // Products attached directly to the top group would otherwise have no level-1
                    // node to sit under, so the group is added as its own child when it has any.
                    var produtosGrupoPais = repProduto.GetProdutosList(empresaId, grupo.Codigo.ToInt(), "", true, 0);
                    if (produtosGrupoPais.Any())
                    {
                        grupoPais.Add(new CodeValueFilter
                        {
                            Codigo = grupo.Codigo,
                            Descricao = grupo.Descricao,
                            Level = 1,
                        });
                    }

                    // Sorting after the copy is added places the top group among its subgroups by
                    // description.
                    grupo.Children = grupoPais.OrderBy(a => a.Descricao).ToList();
                    foreach (var grupoFilho in grupo.Children)
                    {
                        // Each level-1 node's products are loaded by that node's numeric code,
                        // sorted by description, with the sale price as Valor.
                        grupoFilho.Children = repProduto.GetProdutosList(empresaId, grupoFilho.Codigo.ToInt(), "", true, 0)
                            ?.OrderBy(a => a.Descricao)
                            .Select(a => new CodeValueFilter
                            {
                                Codigo = a.Codigo,
                                Descricao = a.Descricao,
                                Level = 2,
                                Valor = a.PrecoVenda,
                                Children = null,
                            }).ToList();
                    }
                }

                return grupos;
            }
        }

        /// <summary>
        /// Returns one flat level-0 list sorted by description. It merges, with Union, two
        /// GetProdutosList calls that differ only in their last argument, 1 and 2; Union drops only
        /// items that the item type's equality treats as equal.
        /// </summary>
        public List<CodeValueFilter> FilterProdutos(string codigoEmpresa)
        {
            var empresaId = GetEmpresaId(codigoEmpresa);

            using (var repProduto = new ProdutosRepository())
            {
                var combustiveis = repProduto.GetProdutosList(empresaId, 0, "", true, 1);
                var produtos = repProduto.GetProdutosList(empresaId, 0, "", true, 2);

                return combustiveis.Union(produtos)
                    ?.OrderBy(a => a.Descricao).Select(a => new CodeValueFilter
                    {
                        Codigo = a.Codigo,
                        Descricao = a.Descricao,
                        Valor = a.PrecoVenda,
                        Level = 0,
                    }).ToList();
            }
        }

        /// <summary>
        /// Returns only the list for last argument 2, as a flat level-0 list sorted by description
        /// with the sale price as Valor.
        /// </summary>
        public List<CodeValueFilter> FilterProdutos_Tree(string codigoEmpresa)
        {
            var empresaId = GetEmpresaId(codigoEmpresa);

            using (var repProduto = new ProdutosRepository())
            {
                return repProduto.GetProdutosList(empresaId, 0, "", true, 2)
                    .OrderBy(a => a.Descricao).Select(a => new CodeValueFilter
                    {
                        Codigo = a.Codigo,
                        Descricao = a.Descricao,
                        Valor = a.PrecoVenda,
                        Level = 0,
                    }).ToList();
            }
        }

        /// <summary>
        /// Lists the distinct shift numbers of the company's cash registers in ascending order.
        /// Each is formatted by SQL FORMAT with '000', so shift 7 becomes "007", and every entry
        /// gets the same fixed description text.
        /// </summary>
        public List<CodeValueFilter> FilterTurnos_Tree(string codigoEmpresa)
        {
            var empresaId = GetEmpresaId(codigoEmpresa);

            var queryText = "SELECT FORMAT(fcv.fin05_turno, '000') " +
                "FROM fin05_caixas fcv " +
                $"WHERE fcv.ent01_empresaid = '{empresaId}' " +
                "GROUP BY fcv.fin05_turno " +
                "ORDER BY fcv.fin05_turno ASC";

            // Query<String> maps the single unnamed column of each row to a string.
            return this.Query<String>(queryText).ToList()
                .Select(a => new CodeValueFilter
                {
                    Codigo = a,
                    Descricao = $"00:00 as 00:00",
                    Level = 0
                }).ToList();
        }

        #endregion

        #region Relatorios

        /// <summary>
        /// Builds the automation report by nozzle from the supplied fuelings when there are any,
        /// and otherwise by product from cmb06_abastecimentos in SQL. The in-memory rows use the
        /// supplied list as is, with no use-type or date filter; the SQL rows exclude AFR use and
        /// apply the filter's date and time range. Only the SQL rows carry IDBico and
        /// TotalVendas_Taxa.
        /// </summary>
        public Object ReportAutomacao(ReportFilter filter, List<AbastecimentoList> abastecimentos)
        {
            var empresaId = GetEmpresaId(filter.idEmpresa);

            if (abastecimentos.Any())
            {
                // The litre share is the group's quantity over the whole list's quantity, times
                // 100: nozzles with 60 and 40 litres give 60 and 40. Ticket values divide by the
                // group's count, which is at least 1 inside a group; TicketMedio_Valor2 holds the
                // same value as TicketMedio_Valor.
                return abastecimentos.GroupBy(g => new { Descricao = g.BicoDescricao })
                    .Select(s => new
                    {
                        Descricao = s.Key.Descricao,
                        QtdeTotal_Litros = Math.Round(s.Sum(c => (float)c.Quantidade), 3),
                        QtdeTotal_Taxa = Math.Round(((s.Sum(c => (float)c.Quantidade) * 100) / abastecimentos.Sum(a => (float)a.Quantidade)), 3),
                        TotalVendas_Moeda = Math.Round(s.Sum(c => (float)c.ValorTotal), 2),
                        Abastecimentos_Qtde = (decimal)s.Count(),
                        Abastecimentos_Taxa = 0m,
                        TicketMedio_Litros = Math.Round(s.Sum(c => c.Quantidade) / s.Count(), 3),
                        TicketMedio_Valor = Math.Round(s.Sum(c => (float)c.ValorTotal) / s.Count(), 2),
                        TicketMedio_Valor2 = Math.Round(s.Sum(c => (float)c.ValorTotal) / s.Count(), 2),
                    }).ToList();
            }

            // Consulta sums quantity, value and count per product. Totalizacao holds the overall
            // quantity and is cross-joined to every row to give each product's percentage. NULLIF
            // turns a zero count into NULL, so the ticket averages become NULL instead of dividing
            // by zero. BETWEEN includes both the start and the end time.
            var queryText = "WITH Consulta AS (" +
                "SELECT SUM(a.cmb06_quantidade) AS Qtde,SUM(a.cmb06_valortotal) as ValorTotal," +
                "COUNT(a.cmb06_id) AS QtdeAtend,c.prd01_descricao AS Produto " +
                "FROM cmb06_abastecimentos a " +
                "INNER JOIN fin05_caixas AS b ON a.fin05_id = b.fin05_id " +
                "INNER JOIN prd01_produtos AS c ON a.prd01_id = c.prd01_id " +
                "WHERE (a.cmb06_tipouso != 'AFR') " +
                $"AND (a.cmb06_datahoramovimento BETWEEN '{filter.startDate:yyyy/MM/dd HH:mm:ss}' AND '{filter.endDate:yyyy/MM/dd HH:mm:ss}') " +
                $"AND (b.ent01_empresaid = '{empresaId}') " +
                "GROUP BY c.prd01_descricao)," +
                Environment.NewLine +
                "Totalizacao AS (" +
                "SELECT SUM(Qtde) AS QtdeTotal FROM Consulta)" +
                Environment.NewLine +
                "SELECT NULL AS IDBico," +
                "d.Produto AS Descricao," +
                "ROUND(CAST(d.Qtde AS FLOAT), 3) AS QtdeTotal_Litros," +
                "ROUND((CAST(d.Qtde AS FLOAT) * 100) / CAST(t.QtdeTotal AS FLOAT), 3) AS QtdeTotal_Taxa," +
                "ROUND(d.ValorTotal, 2) AS TotalVendas_Moeda," +
                "CAST(0 AS DECIMAL) AS TotalVendas_Taxa," +
                "CAST(d.QtdeAtend AS DECIMAL) AS Abastecimentos_Qtde," +
                "CAST(0 AS DECIMAL) AS Abastecimentos_Taxa," +
                "ROUND(CAST(d.Qtde AS FLOAT) / NULLIF(d.QtdeAtend, 0), 3) AS TicketMedio_Litros," +
                "ROUND(CAST(d.ValorTotal AS FLOAT) / NULLIF(d.QtdeAtend, 0), 2) AS TicketMedio_Valor " +
                "FROM  Consulta d CROSS JOIN Totalizacao t ORDER BY d.Produto ASC;";

            return this.Query(queryText).ToList();
        }

        /// <summary>
        /// Builds a result statement from fin14 movements for the company and period, grouped per
        /// account under three account-code prefixes, then derives totals and two percentages in
        /// memory. The first two lists are plain sums ordered by value descending; the third merges
        /// two prefixes with different sign rules. The returned object carries the three lists, the
        /// two percentages as Tree, the three totals, and IsPV false.
        /// </summary>
        public Object ReportDre(ReportFilter filter)
        {
            var empresaId = GetEmpresaId(filter.idEmpresa);

            // A template: {VALOR} is replaced with the value expression, and {{PLANO}} yields the
            // literal {PLANO} for the account prefix. The prefix is matched with LIKE, so every
            // account beginning with it is included.
            var queryBase = "SELECT fp.fin01_descricao Descricao , fm.fin01_id IDPC, {VALOR} Valor " +
                "FROM dbo.fin14_movimentacoespc AS fm  " +
                "INNER JOIN dbo.fin01_planodecontas AS fp ON fp.fin01_id = fm.fin01_id " +
                "WHERE " +
                $"CAST(fm.fin14_datahoramovimento AS DATE) BETWEEN '{filter.startDate:yyyy/MM/dd}' AND '{filter.endDate:yyyy/MM/dd}' " +
                $"AND fm.ent01_empresaid = '{empresaId}' AND fm.fin01_id LIKE '{{PLANO}}%' " +
                "GROUP BY fp.fin01_descricao , fm.fin01_id , fm.fin01_id ";

            var queryOrder = "ORDER BY {VALOR}\u00A0DESC";

            // The prefixes are used as given; each query groups by account and returns Descricao,
            // IDPC and Valor.
            var faturamento = this.Query((queryBase + queryOrder).Replace("{PLANO}", "400.001").Replace("{VALOR}", "SUM(fm.fin14_valor)")).ToList();
            var despesasOper = this.Query((queryBase + queryOrder).Replace("{PLANO}", "300.001").Replace("{VALOR}", "SUM(fm.fin14_valor)")).ToList();
            // Wraps two template copies in UNION ALL and orders the combined rows by Valor. The
            // first prefix's sums are negated. The second adds type C movements and subtracts all
            // others, so credits of 500 and debits of 200 give 300.
            var tributos = this.Query($"SELECT lst.* FROM ({queryBase.Replace("{PLANO}", "310.001").Replace("{VALOR}", "(SUM(fm.fin14_valor) *(-1))")} " +
                $"UNION ALL {queryBase.Replace("{PLANO}", "402.001").Replace("{VALOR}", "SUM(fm.fin14_valor * IIF((fm.fin14_tipo = 'C'), 1, -1))")}) AS lst " +
                $"{queryOrder.Replace("{VALOR}", "lst.Valor")}").ToList();

            // The three totals are summed as float.
            var receitaBruta = faturamento != null ? faturamento.Sum(a => (float)a.Valor) : 0;
            var impostos = despesasOper != null ? despesasOper.Sum(a => (float)a.Valor) : 0;
            var deducoes = tributos != null ? tributos.Sum(a => (float)a.Valor) : 0;

            // With receitaBruta 1000, impostos 600 and deducoes 100, receitaLiquida is 400 and
            // lucroBruto 300, giving 40 and 30 percent below. impostos holds the second list's
            // total.
            var receitaLiquida = receitaBruta - impostos;
            var lucroBruto = receitaBruta - impostos - deducoes;
            var previa = new List<object>
            {
                new
                {
                    // Each percentage is 0 whenever its numerator is zero or negative, so losses
                    // show as 0 rather than as a negative ratio.
                    Descricao = "Lucro/Prejuízo Bruto em Relação à Receita Líquida (( A - B ) / A )",
                    Valor = (float)(receitaLiquida <= 0 ? 0 : ((receitaLiquida / receitaBruta) * 100))
                },
                new
                {
                    Descricao = "Lucro/Prejuízo do Exercício em Relação à Receita Líquida (( A - B - C ) / A )",
                    Valor = (float)(lucroBruto <= 0 ? 0 : ((lucroBruto / receitaBruta) * 100))
                },
            };

            return new
            {
                Faturamento = faturamento,
                DespesasOper = despesasOper,
                Tributos = tributos,

                Tree = previa,

                Totalizador = new
                {
                    Faturamento = receitaBruta,
                    DespesasOper = impostos,
                    Tributos = deducoes
                },

                IsPV = false
            };
        }

        /// <summary>
        /// Sums payments per financial document for the company and period, excluding sales with
        /// situacao -2, and gives each line its share of the total. Payments with a fin10 info row
        /// get the card name appended in parentheses, so one document can split into one line per
        /// card.
        /// </summary>
        public Object ReportFormaPgto(ReportFilter filter)
        {
            var empresaId = GetEmpresaId(filter.idEmpresa);

            // If a fin10 row has no matching card, ' (' + NULL + ')' is NULL under SQL Server's
            // default null concatenation, and the final IIF turns that back into an empty suffix.
            // Percentual is the value times 100 over the total: 250 of 1000 gives 25.000.
            var queryText = "WITH Consulta AS (" +
                Environment.NewLine +
                "SELECT SUM(b.dvs03_valor) AS Valor," +
                "c.aux10_descricao AS FormaPgto," +
                "IIF(d.fin10_id IS NULL, '', ' (' + e.tip16_nome + ')') AS AuxFormaPgto " +
                "FROM dvs01_informacoes a" +
                " INNER JOIN dvs03_pagamentos b ON a.dvs01_id = b.dvs01_id" +
                " INNER JOIN aux10_documentosfinanceiros c ON b.aux10_id = c.aux10_id" +
                " LEFT JOIN fin10_documentofinanceiroinfo d ON b.fin10_id = d.fin10_id" +
                " LEFT JOIN tip16_cartoes e ON d.tip16_id = e.tip16_id" +
                " WHERE (a.dvs01_situacao NOT IN (-2))" +
                $" AND (a.ent01_empresaid = '{empresaId}') " +
                $"AND (CAST(a.dvs01_datahoramovimento AS DATE) BETWEEN '{filter.startDate:yyyy/MM/dd HH:mm:ss}' AND '{filter.endDate:yyyy/MM/dd HH:mm:ss}') " +
                "GROUP BY " +
                " c.aux10_descricao, IIF(d.fin10_id IS NULL, '', ' (' + e.tip16_nome + ')')" +
                ")," +
                Environment.NewLine +
                "Totalizacao AS (" +
                "SELECT SUM(Valor) AS ValorTotal FROM Consulta" +
                ")" +
                Environment.NewLine +
                "SELECT d.FormaPgto + IIF(d.AuxFormaPgto IS NULL, '' , d.AuxFormaPgto) AS Forma_PG," +
                "ROUND((CAST(d.Valor AS FLOAT) * 100) / CAST(t.ValorTotal AS FLOAT), 3) AS Percentual," +
                "d.Valor " +
                "FROM Consulta d " +
                "CROSS JOIN Totalizacao t " +
                "ORDER BY d.FormaPgto + IIF(d.AuxFormaPgto IS NULL, '' , d.AuxFormaPgto) ASC";

            return this.Query(queryText).ToList();
        }

        /// <summary>
        /// Summarizes sales by fuel product and by product group, with optional filters on type,
        /// product codes, groups and shifts. Each filter is a WHERE fragment ending in AND, placed
        /// ahead of the fixed situation condition so any subset can be combined; lists go in as
        /// Dapper parameters. origem true filters the period by sale date; false or null filters it
        /// by cash opening date.
        /// </summary>
        public Object ReportGrupoProduto(ReportFilter filter)
        {
            var empresaId = GetEmpresaId(filter.idEmpresa);

            var tipoProdutos = String.Empty;
            var produtos = String.Empty;
            var grupos = String.Empty;
            var caixaTurno = String.Empty;
            var parametros = new DynamicParameters();

            // Both type flags give "e.tip10_id IN ('CMB','PRD') AND "; neither flag gives no type
            // filter at all.
            if (filter.tipoCombustiveis.GetValueOrDefault())
            {
                tipoProdutos += $"'CMB'";
            }

            if (filter.tipoProdutos.GetValueOrDefault())
            {
                tipoProdutos += $"{(String.IsNullOrEmpty(tipoProdutos) ? "" : ",")}'PRD'";
            }

            if (!String.IsNullOrEmpty(tipoProdutos))
            {
                tipoProdutos = $"e.tip10_id IN ({tipoProdutos}) AND ";
            }

            // Dapper expands IN @produtos into one parameter per list item. GroupBy on Codigo
            // followed by Key gives distinct codes in ascending order.
            if (filter.products.Any())
            {
                produtos = "c.prd01_codigo IN @produtos AND ";
                parametros.Add("produtos", filter.products.GroupBy(a => a.Codigo).OrderBy(a => a.Key).Select(a => a.Key).ToList());
            }

            if (filter.groups.Any() || filter.subGroups.Any())
            {
                // Groups and subgroups go into one list, so the filter matches products whose
                // group is any selected group or subgroup code.
                var codesGrps = filter.groups.Union(filter.subGroups);

                grupos = "c.prd03_id IN @grupos AND ";
                parametros.Add("grupos", codesGrps.GroupBy(a => a.Codigo).OrderBy(a => a.Key).Select(a => a.Key).ToList());
            }

            // Shift codes are deduplicated and sorted the same way before being compared with
            // fin05_turno.
            if (filter.shifts.Any())
            {
                caixaTurno = "g.fin05_turno IN @turnos AND ";
                parametros.Add("turnos", filter.shifts.GroupBy(a => a.Codigo).OrderBy(a => a.Key).Select(a => a.Key).ToList());
            }

            // The inner query groups by product and movement time, so FN_CustoAtualProduto gets
            // the cost at each sale moment. Fuel rows are named by product and other rows by
            // group, so the outer query merges all products of a group into one line, Tipo C or P.
            // pmVenda is sale minus discount minus complementary discount plus addition, and
            // vlLucro subtracts pmCusto: 100, 5, 2 and 1 with cost 70 give 94 and 24.
            // ignoraDescontos zeroes the complementary discount.
            var queryText = "WITH Consulta AS (" +
                Environment.NewLine +
                "SELECT lst.Tipo, lst.Descricao," +
                "SUM(lst.qtde) AS qtde," +
                "SUM(lst.qtde * lst.precoCusto) As pmCusto," +
                "SUM(lst.valorAcrescimo) AS valorAcrescimo," +
                "SUM(lst.valorDesconto) AS valorDesconto," +
                "SUM(lst.valorDescontoComplementar) AS valorDescontoComplementar," +
                "SUM(lst.valorVenda) AS valorVenda " +
                "FROM ( " +
                "SELECT IIF(e.tip10_id = 'CMB', 'C', 'P') AS Tipo," +
                "b.prd01_id AS IDProduto," +
                "IIF(e.tip10_id = 'CMB', c.prd01_descricao, d.prd03_descricao) AS Descricao," +
                "SUM(b.dvs02_quantidade) AS qtde," +
                "dbo.FN_CustoAtualProduto(a.ent01_empresaid, b.prd01_id, a.dvs01_datahoramovimento) AS precoCusto," +
                "SUM(IIF(f.dvs09_operacao = 'A', ISNULL(f.dvs09_valor, 0), 0)) AS valorAcrescimo," +
                "SUM(IIF(f.dvs09_operacao = 'D', ISNULL(f.dvs09_valor, 0), 0)) AS valorDesconto," +
                "SUM(IIF(f.dvs09_operacao = 'D' AND f.tip15_id = 'CMP', " +
                $"{(filter.ignoraDescontos.GetValueOrDefault() ? "0" : "ISNULL(f.dvs09_valor, 0)")}, 0)) AS valorDescontoComplementar," +
                "SUM(b.dvs02_valortotal) AS valorVenda " +
                "FROM dvs01_informacoes a" +
                " INNER JOIN dvs02_produtos b ON a.dvs01_id = b.dvs01_id" +
                " INNER JOIN prd01_produtos c ON b.prd01_id = c.prd01_id" +
                " INNER JOIN prd03_grupos d ON d.prd03_id = c.prd03_id AND d.prd03_usoconsumo = 0" +
                " INNER JOIN tip04_produtos e ON d.tip04_id = e.tip04_id" +
                " INNER JOIN fin05_caixas g ON g.fin05_id = a.fin05_id" +
                " LEFT JOIN dvs09_negociacoesad f ON f.dvs01_id = a.dvs01_id AND f.dvs02_id = b.dvs02_id" +
                $" WHERE {tipoProdutos} {produtos} {grupos} {caixaTurno} (a.dvs01_situacao NOT IN (-2)) " +
                $"AND a.ent01_empresaid = '{empresaId}' " +
                $"{(filter.origem.GetValueOrDefault() ?
                $"AND CAST(a.dvs01_datahoramovimento AS DATE) BETWEEN '{filter.startDate:yyyy/MM/dd}' AND '{filter.endDate:yyyy/MM/dd}' " :
                $"AND CAST(g.fin05_datahoraabertura AS DATE) BETWEEN '{filter.startDate:yyyy/MM/dd}' AND '{filter.endDate:yyyy/MM/dd}' ")}" +
                $"GROUP BY " +
                $"IIF(e.tip10_id = 'CMB', c.prd01_descricao, d.prd03_descricao) " +
                $",a.dvs01_datahoramovimento" +
                $",a.ent01_empresaid" +
                $",b.prd01_id" +
                $",e.tip10_id " +
                $") as lst GROUP BY lst.Tipo, lst.Descricao" +
                ")" +
                Environment.NewLine +
                $"SELECT d.Tipo" +
                $",d.Descricao " +
                $",ROUND(d.qtde, 3) AS qtde" +
                $",ROUND(d.valorAcrescimo, 2) AS valorAcrescimo" +
                $",ROUND(d.valorDesconto, 2) AS valorDesconto" +
                $",ROUND(d.valorVenda, 2) AS valorVenda" +
                $",ROUND((d.valorVenda - d.valorDesconto - d.valorDescontoComplementar + d.valorAcrescimo), 2) AS pmVenda" +
                $",ROUND(d.pmCusto, 2) AS pmCusto" +
                $",ROUND((d.valorVenda - d.valorDesconto - d.valorDescontoComplementar + d.valorAcrescimo), 2) - d.pmCusto AS vlLucro " +
                $"FROM Consulta d " +
                $"ORDER BY d.Tipo, d.Descricao ASC";

            return this.Query(queryText, parametros).ToList();
        }

        /// <summary>
        /// Builds a day-by-day break-even series for a month-long window from selDate. Each day
        /// carries its actual profit, or the average of earlier positive days when its profit is 0.
        /// A running profit total is compared with the month's expenses, or with filter.valor when
        /// that is non-zero. filter.startDate and endDate are overwritten on the caller's object.
        /// </summary>
        public Object ReportPontoEquilibrio(ReportFilter filter)
        {
            var empresaId = GetEmpresaId(filter.idEmpresa);

            // selDate must have a value. The window runs from its date to one month later minus a
            // day, so the first of a month covers that whole month.
            filter.startDate = filter.selDate.Value.Date;
            filter.endDate = filter.selDate.Value.Date.AddMonths(1).AddDays(-1);

            // Consulta unions three per-day sources: sales profit, one zero row per calendar day
            // so days without sales still appear, and expenses from accounts under two prefixes.
            // The calendar rows are numbered from sys.columns, which therefore needs at least as
            // many rows as days in the window. When today lies in the window and is not the first
            // day, profit from today onward is set to 0 so the average fills it. Media averages
            // the positive days before today.
            var queryText = "WITH Consulta AS (" +
                "SELECT lst.DataMov, SUM(lst.qtde) AS qtde, " +
                $"IIF((CAST(GETDATE() AS DATE) BETWEEN '{filter.startDate:yyyy/MM/dd}' AND '{filter.endDate:yyyy/MM/dd}') AND ((DAY(GETDATE()) - 1) > 0) AND (DAY(lst.DataMov) >= DAY(GETDATE())) " +
                $", 0 , ROUND(SUM(lst.valorVenda - lst.valorDesconto - lst.valorDescontoComplementar + lst.valorAcrescimo - (lst.qtde * lst.precoCusto)), 2)) AS VlLucroDia, " +
                "SUM(lst.valorDespesa) AS valorDespesa " +
                "FROM (" +
                "SELECT CAST(a.dvs01_datahoramovimento AS DATE) AS DataMov, SUM(b.dvs02_quantidade) AS qtde, " +
                "dbo.FN_CustoAtualProduto(a.ent01_empresaid, b.prd01_id, a.dvs01_datahoramovimento) AS precoCusto, " +
                "SUM(IIF(f.dvs09_operacao = 'A', ISNULL(f.dvs09_valor, 0), 0)) AS valorAcrescimo, " +
                "SUM(IIF(f.dvs09_operacao = 'D', ISNULL(f.dvs09_valor, 0), 0)) AS valorDesconto, " +
                "SUM(IIF(f.dvs09_operacao = 'D' AND f.tip15_id = 'CMP', 0, 0)) AS valorDescontoComplementar, " +
                "SUM(b.dvs02_valortotal) AS valorVenda, " +
                "0 AS valorDespesa " +
                "FROM dvs01_informacoes a " +
                "INNER JOIN dvs02_produtos b ON a.dvs01_id = b.dvs01_id " +
                "INNER JOIN prd01_produtos c ON b.prd01_id = c.prd01_id " +
                "INNER JOIN prd03_grupos d ON d.prd03_id = c.prd03_id AND d.prd03_usoconsumo = 0 " +
                "INNER JOIN tip04_produtos e ON d.tip04_id = e.tip04_id " +
                "INNER JOIN fin05_caixas g ON g.fin05_id = a.fin05_id " +
                "LEFT JOIN dvs09_negociacoesad f ON f.dvs01_id = a.dvs01_id AND f.dvs02_id = b.dvs02_id " +
                "WHERE (a.dvs01_situacao NOT IN (-2)) " +
                $"AND (a.ent01_empresaid = '{empresaId}') " +
                $"AND CAST(g.fin05_datahoraabertura AS DATE) BETWEEN '{filter.startDate:yyyy/MM/dd}' AND '{filter.endDate:yyyy/MM/dd}' " +
                $"GROUP BY a.dvs01_datahoramovimento, a.ent01_empresaid, b.prd01_id, e.tip10_id " +
                "UNION ALL " +
                $"SELECT DATEADD(DAY, nbr - 1, '{filter.startDate:yyyy/MM/dd}') AS DataMov, " +
                "0 AS qtde, 0 AS precoCusto, 0 AS valorAcrescimo, 0 AS valorDesconto, 0 AS valorDescontoComplementar, 0 AS valorVenda, 0 AS valorDespesa " +
                "FROM (SELECT ROW_NUMBER() OVER (ORDER BY c.object_id) AS Nbr FROM sys.columns c) nbrs " +
                $"WHERE ((nbr - 1) <= DATEDIFF(DAY, '{filter.startDate:yyyy/MM/dd}', '{filter.endDate:yyyy/MM/dd}')) " +
                $"UNION ALL " +
                "SELECT CAST(fm.fin14_datahoramovimento AS DATE) AS DataMov, 0 AS qtde, 0 AS precoCusto, 0 AS valorAcrescimo, 0 AS valorDesconto, 0 AS valorDescontoComplementar, 0 AS valorVenda, SUM(fm.fin14_valor) AS valorDespesa " +
                "FROM  dbo.fin14_movimentacoespc AS fm " +
                "INNER JOIN dbo.fin01_planodecontas AS fp ON fp.fin01_id = fm.fin01_id " +
                "WHERE " +
                $"CAST(fm.fin14_datahoramovimento AS DATE) BETWEEN '{filter.startDate:yyyy/MM/dd}' AND '{filter.endDate:yyyy/MM/dd}' " +
                $"AND fm.ent01_empresaid = '{empresaId}' AND ((fm.fin01_id LIKE '310.001%') OR (fm.fin01_id LIKE '402.001%')) " +
                "GROUP BY fm.fin14_datahoramovimento " +
                ") as lst  " +
                "GROUP BY lst.DataMov " +
                ")," +
                Environment.NewLine +
                "Totalizacao AS (" +
                $"SELECT IIF(CAST({filter.valor.ToSql()} AS FLOAT) != 0, " +
                $"CAST({filter.valor.ToSql()} AS FLOAT), " +
                "SUM(valorDespesa)) AS vlDespesaTotal " +
                "FROM  Consulta" +
                ")," +
                Environment.NewLine +
                "Media AS (SELECT AVG(VlLucroDia) AS Media FROM Consulta WHERE (DataMov < CAST(GETDATE() AS DATE)) AND (VlLucroDia > 0)) " +
                Environment.NewLine +
                "SELECT lst.DataMovimento, " +
                "ROUND(((lst.VlLucroMes / NULLIF(lst.VlDespesa, 0)) * 100),3) AS TxDespesa, " +
                "lst.VlLucroDia, " +
                "lst.VlLucroMes, " +
                "lst.VlDespesa," +
                "CAST(IIF(ROUND(((lst.VlLucroMes / NULLIF(lst.VlDespesa, 0)) * 100),3) >= 100, 1 , 0) AS BIT) AS IsPE," +
                "CAST(lst.IsPrevisao AS BIT) AS IsPrevisao " +
                "FROM (" +
                "SELECT " +
                "d.DataMov AS DataMovimento, " +
                "ROUND(SUM(IIF((d.VlLucroDia = 0) AND (m.Media > 0), ROUND(m.Media, 2),  d.VlLucroDia)) OVER (ORDER BY d.DataMov ROWS BETWEEN UNBOUNDED PRECEDING AND CURRENT ROW), 2) AS VlLucroMes," +
                "IIF((d.VlLucroDia = 0) AND (m.Media > 0), ROUND(m.Media, 2),  ROUND(d.VlLucroDia, 2)) AS VlLucroDia, " +
                "ROUND(t.vlDespesaTotal, 2) AS VlDespesa," +
                "IIF((d.VlLucroDia = 0) AND (m.Media > 0), 1, 0) IsPrevisao " +
                "FROM Consulta d " +
                "CROSS JOIN Totalizacao t " +
                "CROSS JOIN Media m " +
                ") AS lst " +
                "ORDER BY lst.DataMovimento ASC ";

            // Each row holds DataMovimento, daily profit, running profit VlLucroMes, VlDespesa,
            // TxDespesa and the two flags. TxDespesa is VlLucroMes over VlDespesa times 100, NULL
            // when expenses are 0. IsPE is set from the day it reaches 100, and IsPrevisao marks
            // days filled with the average: expenses of 3000 reached by the running profit on day
            // 12 give 100 and IsPE from day 12.
            return Query(queryText).ToList();
        }

        /// <summary>
        /// Reports tank position per description. It reads the tank volumes of active fuel stocks
        /// for the company, optionally overrides them with supplied readings, and then sums per
        /// Description. tipo 0 labels each volume by product code; any other tipo labels it by its
        /// tank number in three digits, so tank 2 gives "002" after the description and a dash.
        /// </summary>
        public Object ReportPosicaoTanque(ReportFilter filter, List<MedicaoProxy> medicoes)
        {
            var empresaId = GetEmpresaId(filter.idEmpresa);

            // QuantityFisico is the available quantity only for volumes with no cmb09 monitor, and
            // 0 otherwise. QuantityEscriturado is always the available quantity, and Size is the
            // maximum allowed.
            var queryText = "SELECT ev.est09_id AS Id, ev.est09_descricao + ' - ' + " +
                $"{(filter.tipo == 0 ? "p.prd01_codigo " : "FORMAT(CAST(ev.est09_tanquenumero AS INT), '000') ")}" +
                $"AS Description , CAST(IIF(ev.cmb09_id IS NULL, SUM(ev.est09_quantidadedisponivel), 0) AS FLOAT) AS QuantityFisico , " +
                $"CAST(SUM(ev.est09_quantidadedisponivel) AS FLOAT) AS QuantityEscriturado , " +
                $"SUM(ev.est09_quantidademaximapermitida) AS Size " +
                $"FROM est01_estoques ee " +
                $"INNER JOIN est09_volumes ev ON ev.est01_id = ee.est01_id " +
                $"INNER JOIN prd01_produtos p ON ee.prd01_id = p.prd01_id " +
                $"WHERE ee.est01_desativado = 0 AND ee.est01_combustivel = 1 AND ee.ent01_empresaid = '{empresaId}' " +
                $"GROUP BY ev.est09_descricao,ev.est09_id ," +
                $"{(filter.tipo == 0 ? "p.prd01_codigo " : "ev.est09_tanquenumero ")}" +
                $", ev.cmb09_id " +
                $"ORDER BY {(filter.tipo == 0 ? "ev.est09_descricao " : "ev.est09_tanquenumero ")}ASC";

            var estoqueLst = Query(queryText);

            // When readings are supplied, physical stock becomes the sum of the readings for each
            // volume that has readings; other volumes keep the query value.
            if (medicoes != null && medicoes.Any())
            {
                foreach (var item in estoqueLst)
                {
                    var leituras = medicoes
                        .Where(a => a.VolumeId == item.Id)
                        .ToList();
                    if (leituras.Any())
                    {
                        // Example: a monitored volume reads 0 from SQL, and readings of 1200.5 and
                        // 300 for its id make it 1500.5.
                        item.QuantityFisico = leituras.Sum(a => (float)a.Volume_Atual);
                    }
                }
            }

            // Volumes sharing a Description are merged, so two tanks with the same label become
            // one line with summed quantities and sizes.
            return estoqueLst.GroupBy(a => a.Description)
                .Select(s => new
                {
                    Description = s.Key,
                    QuantityFisico = s.Sum(a => (float)a.QuantityFisico),
                    QuantityEscriturado = s.Sum(a => (float)a.QuantityEscriturado),
                    Size = s.Sum(a => (float)a.Size)
                }).ToList();
        }

        /// <summary>
        /// Produces one row per cash opening day for the company, optionally limited to shifts,
        /// pivoting cash totals into named columns by fin06_id or tip10_id code. Columns cast from
        /// 0 are always zero.
        /// </summary>
        public Object ReportResumoCaixa(ReportFilter filter)
        {
            var empresaId = GetEmpresaId(filter.idEmpresa);

            var whereTurno = String.Empty;
            var parametros = new DynamicParameters();

            if (filter.shifts.Any())
            {
                whereTurno = "a.fin05_turno IN @turnos AND ";
                parametros.Add("turnos", filter.shifts.GroupBy(a => a.Codigo).OrderBy(a => a.Key).Select(a => a.Key).ToList());
            }

            // ROW_NUMBER numbers each register's total rows, and header amounts such as the
            // balances and entry and exit totals are added only where rn is 1. A register with
            // five total rows and a saldo of 100 therefore contributes 100, not 500. The inner
            // join keeps only totals whose tip10_id exists in tip10_lancamentoscaixa, and the day
            // sums add all registers opened that day.
            var queryText = "SELECT " +
                "CAST(a.fin05_datahoraabertura AS DATE) AS DataAbertura," +
                "CAST(0 AS FLOAT) AS Abastecimento_de_terceiros," +
                "SUM(IIF(b.fin06_id IN ('CT', 'TEF'), b.fin06_valor, 0)) AS CartaoCreditoDebito," +
                "SUM(IIF(b.fin06_id IN ('CHQ'), b.fin06_valor, 0)) AS ChequesAPrazo," +
                "SUM(IIF(b.fin06_id IN ('CHQV'), b.fin06_valor, 0)) AS ChequesAVista," +
                "SUM(IIF(b.tip10_id IN ('DES'), b.fin06_valor, 0)) AS Desconto," +
                "SUM(IIF(b.tip10_id IN ('DESR'), b.fin06_valor, 0)) AS DescontoNosRecebimentos," +
                "SUM(IIF(b.tip10_id IN ('DESV'), b.fin06_valor, 0)) AS NasVendasClientes," +
                "SUM(IIF(b.tip10_id IN ('DESF'), b.fin06_valor, 0)) AS NasVendasFuncionarios," +
                "SUM(IIF(b.tip10_id IN ('DESC'), b.fin06_valor, 0)) AS NoCupomComplementar," +
                "SUM(IIF(b.tip10_id IN ('DESE'), b.fin06_valor, 0)) AS NosClientesEspeciais," +
                "SUM(IIF(b.fin06_id IN ('DES'), b.fin06_valor, 0)) AS Despesas," +
                "SUM(IIF(b.fin06_id IN ('DH'), b.fin06_valor, 0)) AS Dinheiro," +
                "CAST(0 AS FLOAT) AS DiferencaAbastecimentoDeTerceiros," +
                "SUM(IIF(b.fin06_id IN ('PRE'), b.fin06_valor, 0)) AS PagamentoComCreditos," +
                "SUM(IIF(b.fin06_id IN ('DEP'), b.fin06_valor, 0)) AS PagamentoComDepositos," +
                "SUM(IIF(b.fin06_id IN ('CC'), b.fin06_valor, 0)) AS Requisicoes," +
                "SUM(IIF(b.rn = 1, a.fin05_saldocaixa, 0)) AS SaldoParaOProximoCaixa," +
                "SUM(IIF(b.tip10_id IN ('SGC'), b.fin06_valor, 0)) AS SangriaCheque," +
                "SUM(IIF(b.tip10_id IN ('SGD'), b.fin06_valor, 0)) AS SangriaDinheiro," +
                "CAST(0 AS FLOAT) AS SangriaCofre," +
                "CAST(0 AS FLOAT) AS Tickets," +
                "CAST(0 AS FLOAT) AS TicketsAbastecimento," +
                "CAST(0 AS FLOAT) AS TicketsAlimentacao," +
                "CAST(0 AS FLOAT) AS Transferencia," +
                "CAST(0 AS FLOAT) AS VendasComCreditos," +
                "SUM(IIF(b.tip10_id IN ('VCL'), b.fin06_valor, 0)) AS ValesCliente," +
                "CAST(0 AS FLOAT) AS ValesFretes," +
                "SUM(IIF(b.rn = 1, a.fin05_totalentradas, 0)) AS TotalDeEntradas," +
                "SUM(IIF(b.tip10_id IN ('ASC'), b.fin06_valor, 0)) AS Acrescimos," +
                "SUM(IIF(b.tip10_id IN ('ASCR'), b.fin06_valor, 0)) AS AcrescimosNosRecebimentos," +
                "SUM(IIF(b.tip10_id IN ('ASCV'), b.fin06_valor, 0)) AS AcrescimosNasVendas," +
                "SUM(IIF(b.tip10_id IN ('ASCE'), b.fin06_valor, 0)) AS AcrescimosNosClientesEspeciais," +
                "CAST(0 AS FLOAT) AS ChequeTroco," +
                "SUM(IIF(b.tip10_id IN ('CMB'), b.fin06_valor, 0)) AS Combustiveis," +
                "CAST(0 AS FLOAT) AS CreditosRecebidos," +
                "SUM(IIF(b.tip10_id IN ('PRD'), b.fin06_valor, 0)) AS Produtos," +
                "SUM(IIF(b.tip10_id IN ('REC'), b.fin06_valor, 0)) AS Recebimentos," +
                "CAST(0 AS FLOAT) AS ReforcoDeCaixa," +
                "SUM(IIF(b.rn = 1, a.fin05_saldoabertura, 0)) AS SaldoDeCaixaAnterior," +
                "SUM(IIF(b.rn = 1, a.fin05_saldocaixa, 0)) AS SaldoDeCaixaSeguinte," +
                "SUM(IIF(b.rn = 1, a.fin05_totalsaidas, 0)) AS TotalDeSaidas " +
                "FROM fin05_caixas a " +
                "INNER JOIN (SELECT t.*, ROW_NUMBER() OVER (PARTITION BY t.fin05_id ORDER BY (SELECT NULL)) AS rn FROM [fin06_caixas-totais] t) b ON a.fin05_id = b.fin05_id " +
                "INNER JOIN tip10_lancamentoscaixa c ON b.tip10_id = c.tip10_id " +
                "WHERE " +
                $"{whereTurno}" +
                $"(a.ent01_empresaid = '{empresaId}') " +
                $"AND CAST(a.fin05_datahoraabertura AS DATE) BETWEEN '{filter.startDate:yyyy/MM/dd}' AND '{filter.endDate:yyyy/MM/dd}' " +
                "GROUP BY " +
                "CAST(a.fin05_datahoraabertura AS DATE) " +
                "ORDER BY " +
                "CAST(a.fin05_datahoraabertura AS DATE) ASC";

            return this.Query(queryText, parametros).ToList();
        }

        /// <summary>
        /// Groups the company's titles not in situacao D, E or Q by P for PAG operations or R for
        /// any other, and by financial document, splitting value by days until due counted from
        /// today. The filter supplies only the company; no date range applies.
        /// </summary>
        public Object ReportSaldoCarteiraContabil(ReportFilter filter)
        {
            var empresaId = GetEmpresaId(filter.idEmpresa);

            // DATEDIFF runs from today to the due date: negative is overdue, 0 is due today, and 1
            // to 15 and over 15 are the two term buckets, so a title due in 10 days counts in
            // PrazoAte15. The liquid total uses the gross value where valorliquido is 0.
            var queryText = "SELECT " +
                "(CASE WHEN (a.fin03_tipooperacao = 'PAG') THEN 'P' ELSE 'R' END) AS Tipo," +
                "UPPER(b.aux10_descricao) AS Descricao," +
                "SUM(IIF(DATEDIFF(dd,GETDATE(),a.fin03_datavencimento) < 0, a.fin03_valor, 0)) AS Vencido," +
                "SUM(IIF(DATEDIFF(dd,GETDATE(),a.fin03_datavencimento) = 0, a.fin03_valor, 0)) AS Vista," +
                "SUM(IIF(DATEDIFF(dd,GETDATE(),a.fin03_datavencimento) BETWEEN 1 AND 15, a.fin03_valor, 0)) AS PrazoAte15," +
                "SUM(IIF(DATEDIFF(dd,GETDATE(),a.fin03_datavencimento) > 15, a.fin03_valor, 0)) AS PrazoMais15," +
                "SUM(a.fin03_valor) AS ValorBrutoTotal," +
                "SUM(IIF(a.fin03_valorliquido = 0, a.fin03_valor, a.fin03_valorliquido)) AS ValorLiquidoTotal " +
                "FROM fin03_titulos a " +
                "INNER JOIN aux10_documentosfinanceiros b ON a.aux10_id = b.aux10_id " +
                "WHERE " +
                $"(a.ent01_empresaid = '{empresaId}') AND a.fin03_situacao NOT IN ('D', 'E', 'Q') " +
                "GROUP BY " +
                "(CASE WHEN (a.fin03_tipooperacao = 'PAG') THEN 'P' ELSE 'R' END), " +
                "b.aux10_descricao, " +
                "b.aux10_id " +
                "ORDER BY " +
                "(CASE WHEN (a.fin03_tipooperacao = 'PAG') THEN 'P' ELSE 'R' END) ASC," +
                "b.aux10_descricao ASC";

            return this.Query(queryText).ToList();
        }

        /// <summary>
        /// Counts fuel sale items and sums volume per product and unit for the company and period,
        /// excluding situacao -2, then divides volume by count: 50 items totalling 1500 give
        /// 30.000. Every group holds at least one item, so the count in the division is never zero.
        /// </summary>
        public Object ReportTicketMedio(ReportFilter filter)
        {
            var empresaId = GetEmpresaId(filter.idEmpresa);

            var queryText = "WITH Consulta AS (" +
                Environment.NewLine +
                "SELECT " +
                "c.prd01_descricao AS Combustivel," +
                "COUNT(b.dvs02_id) AS QtdeAbastecimentos, " +
                "SUM(b.dvs02_quantidade) AS Volume, " +
                "c.cad01_id AS UnidadeMedida " +
                "FROM dvs01_informacoes a " +
                "INNER JOIN dvs02_produtos b ON a.dvs01_id = b.dvs01_id " +
                "INNER JOIN prd01_produtos c ON b.prd01_id = c.prd01_id " +
                "INNER JOIN prd03_grupos d ON d.prd03_id = c.prd03_id " +
                "INNER JOIN tip04_produtos e ON d.tip04_id = e.tip04_id " +
                "WHERE " +
                "(a.dvs01_situacao NOT IN (-2)) AND e.tip10_id = 'CMB' AND a.ent01_empresaid = " +
                $"'{empresaId}' " +
                $"AND CAST(a.dvs01_datahoramovimento AS DATE) BETWEEN '{filter.startDate:yyyy/MM/dd}' AND '{filter.endDate:yyyy/MM/dd}' " +
                "GROUP BY " +
                "c.prd01_descricao," +
                "c.cad01_id " +
                ")," +
                Environment.NewLine +
                "Totalizacao AS (" +
                "SELECT SUM(Volume) AS ValorTotal FROM Consulta" +
                ")" +
                Environment.NewLine +
                "SELECT d.Combustivel, d.QtdeAbastecimentos, ROUND(d.Volume, 3) AS Volume, " +
                "ROUND(CAST(d.Volume AS FLOAT) / CAST(d.QtdeAbastecimentos AS FLOAT), 3) AS TicketMedio, d.UnidadeMedida " +
                "FROM Consulta d " +
                "CROSS JOIN Totalizacao t " +
                "ORDER BY d.Combustivel ASC";

            return this.Query(queryText).ToList();
        }

        /// <summary>
        /// Gives a sales breakdown by weekday, hour or date, chosen by filter.tipo 1, 2 or any
        /// other value. It first overwrites the filter dates with the month window from selDate, as
        /// ReportPontoEquilibrio does. When fuelings are supplied they are grouped in memory;
        /// otherwise the same grouping runs in SQL over cmb06_abastecimentos within the window,
        /// excluding AFR.
        /// </summary>
        public Object ReportVenda(ReportFilter filter, List<AbastecimentoList> abastecimentos)
        {
            var empresaId = GetEmpresaId(filter.idEmpresa);

            filter.startDate = filter.selDate.Value.Date;
            filter.endDate = filter.selDate.Value.Date.AddMonths(1).AddDays(-1);

            // The weekday, hour and per-day groupings below all drop AFR uses.
            var tmpAbast = abastecimentos != null ? abastecimentos.Where(a => a.TipoUso != "AFR") : null;

            // The in-memory branches use the supplied list without the window set above.
            if (abastecimentos.Any())
            {
                if (filter.tipo == 1)
                {
                    // Grouping and ordering by DayOfWeek lists Sunday first, since DayOfWeek
                    // numbers Sunday 0. TicketMedio is volume over count within each group.
                    return tmpAbast
                        .GroupBy(g => new { diaDaSemana = g.DataMovimento.DayOfWeek })
                        .OrderBy(a => a.Key.diaDaSemana)
                        .Select(s => new
                        {
                            Texto = s.Key.diaDaSemana == DayOfWeek.Sunday ? "Domingo" : s.Key.diaDaSemana == DayOfWeek.Monday ? "Segunda" :
                                    s.Key.diaDaSemana == DayOfWeek.Tuesday ? "Terça" : s.Key.diaDaSemana == DayOfWeek.Wednesday ? "Quarta" :
                                    s.Key.diaDaSemana == DayOfWeek.Thursday ? "Quinta" : s.Key.diaDaSemana == DayOfWeek.Friday ? "Sexta" : "Sábado",

                            Valor = s.Key.diaDaSemana - 1,
                            QuantidadeAtendimento = s.Count(),
                            Volume = s.Sum(c => c.Quantidade),
                            TicketMedio = s.Sum(c => c.Quantidade) / s.Count(),
                            UnidadeMedida = "LT"
                        }).ToList();
                }
                else if (filter.tipo == 2)
                {
                    // One group per hour of the movement time, 0 to 23, labelled as in "14 Horas".
                    return tmpAbast
                        .GroupBy(g => new { Hora = g.DataMovimento.Hour })
                        .OrderBy(a => a.Key.Hora)
                        .Select(s => new
                        {
                            Texto = $"{s.Key.Hora} Horas",

                            Valor = s.Key.Hora,
                            QuantidadeAtendimento = s.Count(),
                            Volume = s.Sum(c => c.Quantidade),
                            TicketMedio = s.Sum(c => c.Quantidade) / s.Count(),
                            UnidadeMedida = "LT"
                        }).ToList();
                }
                else
                {
                    // Groups by calendar date, with the weekday and its name in the key. With no
                    // OrderBy, groups come out in the order their first fueling appears in the
                    // list, which LINQ GroupBy preserves.
                    return tmpAbast
                        .GroupBy(g => new { diaDaSemana = g.DataMovimento.DayOfWeek, diaDaSemanaDescricao = g.DataMovimento.DayOfWeek == DayOfWeek.Sunday ? "Domingo" : g.DataMovimento.DayOfWeek == DayOfWeek.Monday ? "Segunda" :
                                g.DataMovimento.DayOfWeek == DayOfWeek.Tuesday ? "Terça" : g.DataMovimento.DayOfWeek == DayOfWeek.Wednesday ? "Quarta" :
                                g.DataMovimento.DayOfWeek == DayOfWeek.Thursday ? "Quinta" : g.DataMovimento.DayOfWeek == DayOfWeek.Friday ? "Sexta" : "Sábado", data = g.DataMovimento.Date })
                        .Select(s => new
                        {
                            Texto = s.Key.data.ToString("dd/MM/yyyy") + " (" + s.Key.diaDaSemanaDescricao + ")",

                            Valor = s.Key.diaDaSemana - 1,
                            QuantidadeAtendimento = s.Count(),
                            Volume = s.Sum(c => c.Quantidade),
                            TicketMedio = s.Sum(c => c.Quantidade) / s.Count(),
                            UnidadeMedida = "LT"
                        }).ToList();
                }
            }

            // Template: {REPLACE_1} is the grouping expression used in both SELECT and GROUP BY,
            // {FIELD_1} the label, {FIELD_2} the value and {ORDER} the sort. Grouping also by unit
            // c.cad01_id means one weekday, hour or date can produce several rows when products
            // differ in unit.
            var queryText = "WITH Consulta AS (" +
                Environment.NewLine +
                "SELECT " +
                "SUM(a.cmb06_quantidade) AS Qtde, SUM(a.cmb06_valortotal) as ValorTotal," +
                "COUNT(a.cmb06_id) AS QtdeAtend, " +
                "c.cad01_id AS Unidade, " +
                "{REPLACE_1} AS ValorRef " +
                "FROM " +
                "cmb06_abastecimentos a " +
                "INNER JOIN fin05_caixas AS b ON a.fin05_id = b.fin05_id " +
                "INNER JOIN prd01_produtos AS c ON a.prd01_id = c.prd01_id " +
                $"WHERE " +
                $"(a.cmb06_tipouso != 'AFR') " +
                $"AND (CAST(a.cmb06_datahoramovimento AS DATE) BETWEEN '{filter.startDate:yyyy/MM/dd}' AND '{filter.endDate:yyyy/MM/dd}') " +
                $"AND (b.ent01_empresaid = '{empresaId}') " +
                "GROUP BY " +
                "c.cad01_id, " +
                "{REPLACE_1} " +
                ")," +
                Environment.NewLine +
                "Totalizacao AS (" +
                "SELECT SUM(Qtde) AS QtdeTotal FROM Consulta) " +
                Environment.NewLine +
                "SELECT " +
                "{FIELD_1} AS texto," +
                "{FIELD_2} AS valor," +
                "d.QtdeAtend AS QtdeAtendimentos," +
                "ROUND(CAST(d.Qtde AS FLOAT), 3) AS Volume," +
                "ROUND(CAST(d.Qtde AS FLOAT) / NULLIF(d.QtdeAtend, 0), 3) AS TicketMedio, " +
                "d.Unidade AS UnidadeMedida " +
                "FROM " +
                "Consulta d " +
                "CROSS JOIN Totalizacao t " +
                "ORDER BY " +
                "{ORDER} ASC";

            if (filter.tipo == 1)
            {
                // DATEPART(WEEKDAY) depends on the session's DATEFIRST. The CASE treats ValorRef
                // minus 1 equal to 0 as Domingo, which holds when Sunday is day 1.
                queryText = queryText.Replace("{REPLACE_1}", "DATEPART(WEEKDAY, a.cmb06_datahoramovimento)")
                    .Replace("{FIELD_1}", "(CASE (d.ValorRef - 1) WHEN 0 THEN 'Domingo' WHEN 1 THEN 'Segunda' WHEN 2 THEN 'Terça' WHEN 3 THEN 'Quarta' WHEN 4 THEN 'Quinta' WHEN 5 THEN 'Sexta' ELSE 'Sábado' END)")
                    .Replace("{FIELD_2}", "(d.ValorRef - 1)")
                    .Replace("{ORDER}", "(d.ValorRef - 1)");
            }
            else if (filter.tipo == 2)
            {
                // Hour of movement, 0 to 23, labelled as in "9 Horas".
                queryText = queryText.Replace("{REPLACE_1}", "DATEPART(HOUR, a.cmb06_datahoramovimento)")
                    .Replace("{FIELD_1}", "CAST(d.ValorRef AS VARCHAR) + ' Horas'")
                    .Replace("{FIELD_2}", "d.ValorRef")
                    .Replace("{ORDER}", "d.ValorRef");
            }
            else
            {
                // Groups by date. The label is the date with a two-digit year followed by the
                // weekday name, and the value is the weekday number under the same DATEFIRST rule.
                queryText = queryText.Replace("{REPLACE_1}", "CAST(a.cmb06_datahoramovimento AS DATE)")
                    .Replace("{FIELD_1}", "FORMAT(d.ValorRef, 'dd/MM/yy') + ' (' + (CASE (DATEPART(WEEKDAY, d.ValorRef) - 1) WHEN 0 THEN 'Domingo' WHEN 1 THEN 'Segunda' WHEN 2 THEN 'Terça' WHEN 3 THEN 'Quarta' WHEN 4 THEN 'Quinta' WHEN 5 THEN 'Sexta' ELSE 'Sábado' END) + ')'")
                    .Replace("{FIELD_2}", "(DATEPART(WEEKDAY, d.ValorRef) - 1)")
                    .Replace("{ORDER}", "d.ValorRef");
            }

            return this.Query(queryText).ToList();
        }

        #endregion

        #region Forms

        /// <summary>
        /// Resolves a company code to the id of the entity whose ent01_codigo equals it and which
        /// has an active EMP relation. It returns the Guid as text, or an empty string when no
        /// active company matches; callers pass that value on unchanged into SQL text or other
        /// repositories.
        /// </summary>
        public string GetEmpresaId(string empresaCnpj)
        {
            var sql = "SELECT en.ent01_id AS Id " +
                "FROM ent01_entidades en " +
                "INNER JOIN rel01_ent01xtip01 re ON re.ENT01_ID = en.ENT01_ID AND re.TIP01_ID = 'EMP' " +
                "WHERE (re.rel01_desativado = 0) " +
                "AND (en.ent01_codigo = @empresaCnpj) ";

            return this.QueryFirstOrDefault<Guid?>(sql, new { empresaCnpj })?.ToString() ?? String.Empty;
        }

        /// <summary>
        /// Returns the ids of the company's monitors of the given type, with both values passed as
        /// parameters; no match gives an empty list.
        /// </summary>
        public List<Guid> GetMonitoresIds(string empresaId, string tipo)
        {
            var queryText = "SELECT a.cmb09_id AS Id FROM cmb09_monitores a " +
                "WHERE (a.cmb09_tipo = @tipo) " +
                "AND (a.ent01_empresaid = @empresaId) ";

            return this.Query<Guid>(queryText, new { tipo, empresaId }).ToList();
        }

        #endregion

        #endregion
    }
}
