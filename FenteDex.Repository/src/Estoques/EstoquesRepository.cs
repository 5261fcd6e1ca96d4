/*
 * Reads and writes stock records (Estoque) together with their volumes (tanks) and nozzles. It
 * mixes Entity Framework queries on ModelContext with raw SQL run through the inherited Query,
 * QueryFirstOrDefault and ExecuteSqlCommand helpers. The overrides give new entities a key, block
 * deletion of stocks that still have linked product rows, and project one stock with its nested
 * volumes for display. The combo and list methods feed selection lists and grids. Balances are
 * rebuilt by stored procedures, and SetSaldoFinalVolumeCombustivel posts one adjustment movement
 * per tank before running the cost recalculation procedure.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Web.Http.OData.Query;
using FenteDex.BaseModels;
using FenteDex.BaseModels.Combustiveis;
using FenteDex.BaseModels.Estoques;
using FenteDex.BaseModels.Estoques.Combos;
using FenteDex.BaseModels.Estoques.Lists;
using FenteDex.BaseModels.LivrosFiscais;
using FenteDex.BaseModels.Produtos;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.Converters;
using FenteDex.Library.DataObjects.MQProxys.Monitor;
using FenteDex.Library.Extensions;
using FenteDex.Repository.Produtos;

namespace FenteDex.Repository.Estoques
{
    /// <summary>
    /// Every data access goes through members this class inherits from
    /// RepositoryBase&lt;Estoque&gt;: ModelContext, Query, QueryFirstOrDefault, ExecuteSqlCommand,
    /// ToODataSource, UserId and RootId.
    /// </summary>
    public class EstoquesRepository : RepositoryBase<Estoque>
    {
        #region Contructors

        public EstoquesRepository() : base()
        {
        }

        /// <summary>
        /// A call with no arguments binds to the parameterless constructor, not to this one. An
        /// explicit null is passed through to the base unchanged.
        /// </summary>
        public EstoquesRepository(EFModel.ModelDb modelcontext = null) : base(modelcontext)
        {
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Guid.Empty marks an entity that has not been saved yet. It gets a fresh Guid before the
        /// base save, so the base always receives a key. A non-empty Id is kept as it is, so the
        /// base can treat the record as an existing row.
        /// </summary>
        public override object AddOrUpdate(Estoque entity)
        {
            //Garante o ID
            if (entity.Id.Equals(Guid.Empty))
            {
                entity.Id = Guid.NewGuid();
            }
            return base.AddOrUpdate(entity);
        }
        public override bool CheckValueExists<T>(string query, params object[] args)
        {
            return base.CheckValueExists<T>(query, args);
        }
        /// <summary>
        /// QueryFirstOrDefault&lt;bool&gt; yields false when no row comes back and true when the
        /// SELECT returns 1. If any row in rel05_prd01xest01 references the stock, the method
        /// throws before base.Delete runs, so nothing is removed.
        /// </summary>
        public override bool Delete(string id)
        {
            //Verifica se existe produto vinculado
            bool exists = QueryFirstOrDefault<bool>("SELECT 1 FROM rel05_prd01xest01 WHERE est01_id = @id", new { id });
            if (exists)
                throw new Exception("Não é possível excluir o estoque, existem movimentações de produto!");

            return base.Delete(id);
        }
        /// <summary>
        /// keyValues[0] must convert to a valid Guid string. Guid.Parse throws FormatException
        /// otherwise, and an empty keyValues array throws IndexOutOfRangeException before any query
        /// runs.
        /// </summary>
        public override object Search(Guid? empresaid, params object[] keyValues)
        {

            var Id = Guid.Parse(keyValues[0].ToString());

            // Projects into an anonymous type that Entity Framework turns into one SQL query.
            // FirstOrDefault returns null when the Id does not exist. For SaldoTotal, the cast to
            // decimal? lets Sum return null for a stock with no volumes, and ?? 0 then turns it
            // into 0. Without the cast, an empty SQL SUM would fail to materialize into a
            // non-nullable decimal. Example: volumes holding 1000 and 250.5 give 1250.5.
            var query = (from x in ModelContext.Estoques.Where(x => x.Id == Id)
                         select new
                         {
                             // Each volume carries its nozzles (Bicos). BombaNumero and
                             // MonitorDescricao are read through the nozzle's BombaCombustivel.
                             // MonitorDescricao stays null when the pump has no monitor.
                             x.Id,
                             x.Codigo,
                             x.Combustivel,
                             x.Desativado,
                             x.Descricao,
                             x.EmpresaId,
                             x.PadraoEntrada,
                             x.PadraoSaida,
                             x.ProdutoId,
                             x.Observacao,
                             Volumes = x.Volumes.Select(y => new
                             {
                                 y.Id,
                                 Bicos = y.Bicos.Select(z => new
                                 {
                                     z.Id,
                                     z.BombaId,
                                     BombaNumero = z.BombaCombustivel.Numero,
                                     z.CodigoMonitor,
                                     z.ControleEncerrante,
                                     z.Desativado,
                                     z.EscalaQuantidade,
                                     z.EscalaValorUnitario,
                                     MonitorDescricao = z.BombaCombustivel.Monitor != null ? z.BombaCombustivel.Monitor.Descricao : null,
                                     z.Local,
                                     z.Numero,
                                     z.QuantidadeAfericao,
                                     z.TanqueId,
                                     z.UltimoEncerrante,
                                     z.ValorAbertura,
                                     z.ValorFechamento,
                                     z.ValorLitro_Nivel0,
                                     z.ValorLitro_Nivel1,
                                     z.ValorLitro_Nivel2
                                 }),
                                 y.Descricao,
                                 y.EstoqueId,
                                 y.CodigoMedidorAutomacao,
                                 y.MonitorId,
                                 y.QuantidadeMaximaPermitida,
                                 y.ReguaMedicaoId,
                                 y.TanqueNumero,
                                 y.VolumeMedido,
                                 y.QuantidadeDisponivel
                             }),
                             SaldoTotal = x.Volumes.Sum(s => (decimal?)s.QuantidadeDisponivel) ?? 0
                         }).FirstOrDefault();

            // The result is an anonymous object typed as object. Callers can only serialize it or
            // read it by reflection, not cast it to a model class.
            return query;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Atualiza o saldo do estoque
        /// </summary>
        /// <param name="estoqueid"></param>
        /// <param name="produtoid"></param>
        /// <param name="datainicial"></param>
        /// <param name="datafinal"></param>
        /// <param name="volumeid"></param>
        /// <returns></returns>
        public bool AtualizaSaldo(Guid estoqueid, int produtoid, DateTime datainicial, DateTime datafinal, Guid? volumeid = null)
        {
            // Runs the stock-level balance procedure first. The volume-level procedure runs only
            // when volumeid is given. The method returns true after both succeed and never returns
            // false. Any exception is rethrown as a plain Exception carrying the text from
            // FullMessageException.
            try
            {
                // chama a procedure
                var param = new Dapper.DynamicParameters();
                param.Add("@EstoqueId", estoqueid);
                param.Add("@ProdutoId", produtoid);
                param.Add("@DataInicial", datainicial);
                param.Add("@DataFinal", datafinal);

                base.ExecuteSqlCommand("SP_EST_GeraSaldos", CommandType.StoredProcedure, param);

                if (volumeid.HasValue)
                {
                    // A new parameter set is built because the volume procedure takes only
                    // VolumeId and the date range, not EstoqueId or ProdutoId.
                    param = new Dapper.DynamicParameters();
                    param.Add("@VolumeId", volumeid);
                    param.Add("@DataInicial", datainicial);
                    param.Add("@DataFinal", datafinal);

                    base.ExecuteSqlCommand("SP_EST_Volumes_GeraSaldos", CommandType.StoredProcedure, param);

                }

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.FullMessageException());
            }
        }

        /// <summary>
        /// Retorna a lista de estoques ativos
        /// </summary>
        /// <param name="empresaid"></param>
        /// <param name="tipoEstoque"></param>
        /// <param name="tipoMovimentacao"></param>
        /// <returns></returns>
        public List<EstoqueCombo> GetComboEstoquesAtivos(string empresaid, int tipoEstoque = 0, string tipoMovimentacao = "A")
        {
            // Returns one JSON document listing active stocks. Descricao combines code,
            // description, company name and masked document number. Volumes is a nested JSON array
            // built by a correlated FOR JSON subquery. Each filter added below starts with AND, so
            // it relies on this base WHERE clause.
            string Query = "SELECT ees.est01_id Id ,CONCAT (ees.est01_codigo, '-', ees.est01_descricao, ' - [', ee.ent01_nome, ' - ', dbo.FN_MaskCpfCnpj(ee.ent01_codigo), ']') Descricao ,ees.est01_descricao DescricaoResumida ,CONCAT (ee.ent01_nome, ' - ', dbo.FN_MaskCpfCnpj(ee.ent01_codigo)) Empresa ,ees.ent01_empresaid EmpresaId ,ees.est01_entrada PadraoEntrada ,ees.est01_saida PadraoSaida ,ees.prd01_id ProdutoId ,(SELECT ev.est09_id Id ,CONCAT ('TNQ: ', ev.est09_tanquenumero, ' - ', ev.est09_descricao) Descricao FROM dbo.est09_volumes ev WHERE ev.est01_id = ees.est01_id FOR JSON PATH) Volumes FROM dbo.est01_estoques ees INNER JOIN dbo.ent01_entidades ee ON ee.ent01_id = ees.ent01_empresaid WHERE ees.est01_desativado = 0 ";


            // An explicit empresaid limits results to that company. Without one, a non-root user
            // sees only companies linked to their UserId in rel11_seg01xseg02xent01, and the root
            // user gets no company filter at all.
            if (!string.IsNullOrEmpty(empresaid))
            {
                Query += "AND ees.ent01_empresaid = @empresaid ";
            }
            else
            {
                if (UserId != RootId)
                {
                    Query += "AND ees.ent01_empresaid IN (SELECT rs.ent01_empresaid FROM dbo.rel11_seg01xseg02xent01 rs WHERE " +
                        $@"rs.seg02_id = '{ UserId }' " +
                        "GROUP BY rs.ent01_empresaid)";
                }
            }

            // tipoEstoque 1 keeps only fuel stocks and 2 keeps only product stocks. Any other
            // value, including the default 0, adds no filter.
            switch (tipoEstoque)
            {
                case 1:
                    //Combustivel
                    Query += "AND ees.est01_combustivel = 1 ";
                    break;
                case 2:
                    //Produto
                    Query += "AND ees.est01_combustivel = 0 ";
                    break;
                default:
                    break;
            }

            // "E" keeps stocks flagged as default for entry and "S" keeps those flagged as default
            // for exit. The default "A", or any other value, adds no filter.
            switch (tipoMovimentacao)
            {
                case "E":
                    Query += "AND ees.est01_entrada = 1 ";
                    break;
                case "S":
                    Query += "AND ees.est01_saida = 1 ";
                    break;
            }

            // The ORDER BY must come before FOR JSON PATH, and it must be the last fragment
            // appended.
            Query += "ORDER BY ees.est01_codigo FOR JSON PATH";


            // SQL Server splits a long FOR JSON result across several rows. The rows come back as
            // separate strings and are joined below before deserializing.
            var result = this.Query<string>(Query, new { empresaid });

            // Concatenates the JSON chunks in order and deserializes them into EstoqueCombo items.
            // A null result gives null rather than an empty list.
            return (result != null) ? string.Join("", result).Deserializejson<List<EstoqueCombo>>() : null;

        }

        /// <summary>
        /// Retorna a lista de estoques de combustivel ativos
        /// </summary>
        /// <param name="empresaid"></param>
        /// <param name="produtoid"></param>
        /// <returns></returns>
        public List<EstoqueCombo> GetComboEstoquesCombustivelAtivos(Guid empresaid, int produtoid)
        {
            // Filters active fuel stocks for one company and product, then materializes them with
            // ToList. The Select below runs in memory over the loaded entities and their Produto
            // and Volumes. Example Descricao: stock "Tanque A" with product 10 "Gasolina" gives
            // "Tanque A - [10-Gasolina] ". A missing product gives "Tanque A - [-] ".
            var estoques = ModelContext.Estoques.Where(p => p.EmpresaId == empresaid && p.ProdutoId == produtoid && !p.Desativado && p.Combustivel)
                .ToList();

            if (estoques.Any())
            {
                return estoques.Select(e => new EstoqueCombo
                {
                    Id = e.Id,
                    Descricao = e.Descricao + " - [" + e.Produto?.Codigo + "-" + e.Produto?.Descricao + "] ",
                    DescricaoResumida = e.Descricao,
                    PadraoEntrada = e.PadraoEntrada,
                    PadraoSaida = e.PadraoSaida,
                    Volumes = e.Volumes.Select(a => new VolumeCombo
                    {
                        Id = a.Id,
                        Descricao = "TNQ: " + a.TanqueNumero + " - " + a.Descricao
                    }).ToList()

                }).ToList();

            }

            // No matching stocks gives null, not an empty list, so callers must check for null.
            return null;
        }

        /// <summary>
        /// Retorna a lista de estoques de produto ativos
        /// </summary>
        /// <returns></returns>
        public List<EstoqueCombo> GetComboEstoquesProdutoAtivos(Guid empresaid)
        {
            // Same pattern for non-fuel stocks of the company, without volumes and with the plain
            // description. No match again gives null.
            var estoques = ModelContext.Estoques.Where(p => p.EmpresaId == empresaid && !p.Desativado && !p.Combustivel)
                .ToList();

            if (estoques.Any())
            {
                return estoques.Select(e => new EstoqueCombo
                {
                    Id = e.Id,
                    Descricao = e.Descricao,
                    DescricaoResumida = e.Descricao,
                    PadraoEntrada = e.PadraoEntrada,
                    PadraoSaida = e.PadraoSaida
                }).ToList();

            }

            return null;
        }

        /// <summary>
        /// Retorna a lista de estoques de volume de combustivel ativos
        /// </summary>
        /// <param name="empresaid"></param>
        /// <returns></returns>
        public IEnumerable<VolumeCombo> GetComboEstoquesVolumes(Guid empresaid)
        {
            // Reads from View_List_EstoquesVolumes filtered only by company. The Guid is written
            // into the SQL text in its default hyphenated format.
            string query = "SELECT Id, Descricao, DescricaoProduto, ProdutoEscalaQuantidade, ProdutoEscalaValorUnitario, ProdutoId, ProdutoPrecoVenda, VolumeMaximo FROM View_List_EstoquesVolumes WHERE " +
                $"EmpresaId = '{empresaid}'";

            return Query<VolumeCombo>(query);
        }

        /// <summary>
        /// Retorna a lista de estoques de volume de combustivel ativos
        /// </summary>
        /// <param name="empresaid"></param>
        /// <param name="produtoid"></param>
        /// <returns></returns>
        public IEnumerable<EstoqueCombo> GetComboVolumesAtivos(Guid empresaid, int produtoid)
        {
            // Returns one row per volume of each active fuel stock for the company and product. Id
            // holds the stock id and VolumeId holds the volume id, so rows from the same stock
            // share an Id. Descricao follows the pattern "TNQ: <tank number> - <volume
            // description>".
            string query = "SELECT ee.est01_id Id , 'TNQ: ' + ev.est09_tanquenumero + ' - ' + ev.est09_descricao Descricao , ee.est01_descricao DescricaoResumida , ee.est01_entrada PadraoEntrada , ee.est01_saida PadraoSaida , ev.est09_id VolumeId FROM est01_estoques ee INNER JOIN est09_volumes ev ON ev.est01_id = ee.est01_id WHERE ee.est01_desativado = 0 " +
                $"AND ee.ent01_empresaid = '{empresaid}' " +
                $"AND ee.prd01_id = {produtoid} " +
                "AND ee.est01_combustivel = 1";

            return Query<EstoqueCombo>(query);
        }

        /// <summary>
        /// Retorna a lista de estoques em detalhes
        /// </summary>
        /// <param name="empresaId"></param>
        /// <returns></returns>
        public List<EstoqueDetalheList> GetDetalhesEstoques(string empresaId)
        {
            // Lists every volume of every stock of the company, with no filter on deactivated
            // stocks. Both ids are cast to VARCHAR(36) so they arrive as strings. Capacidade and
            // EstoqueAtual come straight from the volume row.
            string query = "SELECT CAST(ev.est09_id AS VARCHAR(36)) VolumeId , CAST(ev.est01_id AS VARCHAR(36)) Id , ev.est09_tanquenumero Numero , ev.est09_descricao Tanque , ev.est09_quantidademaximapermitida Capacidade , ev.est09_quantidadedisponivel EstoqueAtual FROM est09_volumes ev INNER JOIN est01_estoques ee ON ee.est01_id = ev.est01_id " +
                "WHERE ee.ent01_empresaid = @empresaId ";

            return Query<EstoqueDetalheList>(query, new { empresaId }).ToList();
        }

        /// <summary>
        /// Retorna a movimentação do estoque em determinada data
        /// </summary>
        /// <param name="estoqueid"></param>
        /// <param name="produtoid"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public decimal GetEstoqueProduto(Guid estoqueid, int produtoid, DateTime data, Guid? volumeid = null)
        {
            // With no volume, or Guid.Empty, the method reads the stock-and-product balance table
            // est03. With a volume it reads the volume table est10, and estoqueid and produtoid
            // are then not used. Either branch takes the latest final balance dated on or before
            // the given day. Example: balances on the 1st and the 5th, queried for the 3rd, return
            // the one from the 1st.
            string query = (volumeid == null || volumeid == Guid.Empty) ?
                "SELECT TOP(1) es.est03_saldofinal FROM est03_saldos es WHERE " +
                $"es.prd01_id = {produtoid} " +
                $"AND es.est01_id = '{estoqueid}' " +
                $"AND es.est03_data <= '{data:yyyy/MM/dd}' " +
                "ORDER BY es.est03_data DESC;"
                :
                "SELECT TOP(1) es.est10_saldofinal FROM est10_saldosvolumes es WHERE " +
                $"es.est10_data <= '{data:yyyy/MM/dd}' " +
                $"AND es.est09_id = '{volumeid}' " +
                "ORDER BY es.est10_data DESC;";


            // QueryFirstOrDefault<decimal> returns 0 when no balance row exists at or before the
            // date.
            return QueryFirstOrDefault<decimal>(query);
        }

        /// <summary>
        /// Retorna o próximo do código
        /// </summary>
        /// <param name="empresaid"></param>
        /// <returns></returns>
        public string GetNextCode(Guid empresaid)
        {
            // The SQL text is looked up by the name "NextCode_Estoque" through
            // ModelContext.GetSelect and run with the company id.
            string query = ModelContext.GetSelect("NextCode_Estoque");

            int cod = QueryFirstOrDefault<int>(query, new { empresaid });
            // A result of 0, from no row or a zero value, becomes 1. The number is then padded to
            // three digits: 7 gives "007", and 1234 stays "1234".
            if (cod == 0)
                cod++;

            return cod.ToString("000");
        }

        /// <summary>
        /// Retorna os dados de TanqueSync de determinada empresa
        /// </summary>
        /// <param name="empresaid"></param>
        /// <param name="idTanque"></param>
        /// <returns></returns>
        public TanquesSync GetTanquesByEmpresaId(string empresaid, string idTanque = null)
        {
            // Looks up the company's monitor of type 'TNQ'. Only the first row is used if there
            // are several.
            string query = "SELECT " +
                "CAST(cm.ent01_empresaid AS VARCHAR(38)) ClienteId , cm.cmb09_id MonitorId " +
                "FROM cmb09_monitores cm " +
                "WHERE cm.ent01_empresaid = @empresaid  " +
                "AND (cm.cmb09_tipo = 'TNQ'); ";

            TanquesSync model = QueryFirstOrDefault<TanquesSync>(query, new { empresaid });

            // If the company has no TNQ monitor, null is returned and the tank query is skipped.
            // Otherwise the query lists volumes of active fuel stocks. The LEFT JOIN keeps volumes
            // that have no monitor.
            if (model != null)
            {
                query = "SELECT " +
                        "ev.est09_id Id , " +
                        "ee.est01_desativado Desativado , " +
                        "ee.est01_descricao Descricao , " +
                        "ev.est09_codigomedidorautomacao CodigoMonitor , " +
                        "ev.est09_tanquenumero NumeroTanque " +
                        "FROM est01_estoques ee " +
                        "INNER JOIN est09_volumes ev ON ev.est01_id = ee.est01_id " +
                        "LEFT JOIN cmb09_monitores cm ON cm.cmb09_id = ev.cmb09_id " +
                        "WHERE ee.est01_desativado = 0 AND ee.ent01_empresaid = @empresaid AND ee.est01_combustivel = 1 ";

                // The idTanque filter compares against est01_id, the stock id, not the volume id.
                // Every volume of that stock is still returned.
                if (!string.IsNullOrEmpty(idTanque))
                    query += "AND ee.est01_id = @idTanque";

                model.Tanques = Query<TanquesSyncData>(query, new { empresaid, idTanque });

            }
            return model;
        }

        /// <summary>
        /// Retorna os dados de TanqueSync de determinada empresa pelo código do produto
        /// </summary>
        /// <param name="empresaid"></param>
        /// <param name="codigoProduto"></param>
        /// <returns></returns>
        public IEnumerable<EstoqueVolume> GetTanquesByProdutoId(string empresaid, string codigoProduto)
        {

            // Despite the column alias EstoqueId, the value returned is the volume id (est09_id).
            // Only active fuel stocks whose product code matches are included, ordered by tank
            // number.
            string query = "SELECT " +
                        "ev.est09_id EstoqueId , " +
                        "ee.est01_descricao Descricao , " +
                        "ev.est09_tanquenumero TanqueNumero " +
                        "FROM est01_estoques ee " +
                        "INNER JOIN est09_volumes ev ON ev.est01_id = ee.est01_id " +
                        "INNER JOIN prd01_produtos p ON ee.prd01_id = p.prd01_id " +
                        "WHERE ee.est01_desativado = 0 AND ee.est01_combustivel = 1 AND ee.ent01_empresaid = @empresaid AND p.prd01_codigo = @codigoProduto " +
                        "ORDER BY ev.est09_tanquenumero ASC";

            return Query<EstoqueVolume>(query, new { empresaid, codigoProduto });

        }

        /// <summary>
        /// Verifica se o estoque  é de combustivel
        /// </summary>
        /// <param name="estoqueId"></param>
        public bool IsTanqueCombustivel(Guid estoqueId)
        {
            string query = "SELECT ee.est01_combustivel FROM est01_estoques ee WHERE " +
                $"ee.est01_id = '{estoqueId}' ";

            // QueryFirstOrDefault<bool> gives false both for non-fuel stocks and for ids that do
            // not exist.
            return QueryFirstOrDefault<bool>(query);
        }

        /// <summary>
        /// Retorna a fonte de dados OData de Estoques
        /// </summary>
        /// <param name="empresaid"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        public ODataSource<EstoqueList> ODataList(string empresaid, ODataQueryOptions<EstoqueList> options)
        {
            // Doubles single quotes inside empresaid before placing it in the text. A null
            // empresaid produces EmpresaId = '', which matches nothing. ToODataSource then applies
            // the OData options to this base query.
            string query = "SELECT Id,Codigo,Desativado,Descricao,Empresa,EmpresaId,PadraoEntrada,PadraoSaida,Combustivel FROM View_List_Estoques " +
                $"WHERE EmpresaId = '{empresaid?.Replace("'", "''")}'";

            return ToODataSource<EstoqueList>(query, options);
        }

        /// <summary>
        ///  Seta o Saldo Final no Volume quando Combustivel
        /// </summary>
        /// <param name="empresaid"></param>
        /// <param name="produtoid"></param>
        /// <param name="data"></param>
        /// <param name="lmcid"></param>
        /// <param name="lmcfechamento"></param>
        public void SetSaldoFinalVolumeCombustivel(Guid empresaid, int produtoid, DateTime data, int lmcid, List<LMCEstoqueFechamento> lmcfechamento)
        {
            //Busca os dados de todos os tanques
            string query = $"SELECT CAST(ev.est01_id AS VARCHAR(40)), CAST(ev.est09_id AS VARCHAR(40)), RIGHT('00' + ev.est09_tanquenumero, 2) , ISNULL(SUM(es.est10_saldofinal), 0) " +
                "FROM est10_saldosvolumes es " +
                "INNER JOIN est09_volumes ev ON ev.est09_id = es.est09_id " +
                "INNER JOIN est01_estoques ee ON ee.est01_id = ev.est01_id " +
                $"WHERE ee.ent01_empresaid = '{empresaid}' " +
                $"AND ee.prd01_id = {produtoid} " +
                "AND ee.est01_combustivel = 1 " +
                $"AND CAST(es.est10_data AS DATE) = '{data:yyyy/MM/dd}' " +
                "GROUP BY CAST(ev.est01_id AS VARCHAR(40)), CAST(ev.est09_id AS VARCHAR(40)), RIGHT('00' + ev.est09_tanquenumero, 2);";

            // Each tuple holds the stock id, the volume id, the tank number left-padded to two
            // characters (RIGHT('00' + '3', 2) gives "03"), and the summed final volume balance
            // for that day. The filter casts est10_data to DATE, so every record of that calendar
            // day is included.
            foreach (var tanque in Query<(string, string, string, decimal)>(query))
            {
                //Verifica a movimentação entre o LMC e o movimentado
                var estoqueLMC = lmcfechamento.FirstOrDefault(f => f.LMCId == lmcid && f.Tanque == tanque.Item3)?.Estoque ?? 0;

                // The adjustment is the LMC closing stock minus the system balance. It matches on
                // LMCId and on the padded tank string, so LMC Tanque values must use the same
                // two-character form. Example: LMC 1000 and system 1020 give -20, a 20-unit exit.
                // A tank with no LMC row counts as 0, so its whole balance is moved out.
                var estoqueAjuste = estoqueLMC - tanque.Item4;

                // Movimenta o Estoque testando entrada ou saida
                using (var _movEstRepository = new MovimentacoesEstoqueRepository())
                {
                    // The sign of the adjustment picks "S" for negative and "E" otherwise, and
                    // Math.Abs sends the magnitude. A zero difference is posted as an entry of 0.
                    // A new MovimentacoesEstoqueRepository is created and disposed for each tank.
                    _movEstRepository.MovimentaEstoque("LMC-PES", estoqueAjuste < 0 ? "S" : "E", lmcid.ToString(), data, "AJUSTE DE PERDAS/SOBRAS PELO LMC (TANQUE " + tanque.Item3 + " - VOLUME : " + tanque.Item2 + ")", produtoid, Math.Abs(estoqueAjuste), false, tanque.Item1, tanque.Item2, true, false);
                }
            }

            //Recalcula os registros dos produtos
            query = "sp_recalculo_custo";
            // The cost recalculation procedure runs once, after every tank adjustment has been
            // posted, so it works on the adjusted movements for that product, company and date.
            var param = new Dapper.DynamicParameters();
            param.Add("@ProdutoId", produtoid);
            param.Add("@EmpresaId", empresaid);
            param.Add("@Data", data);

            base.ExecuteSqlCommand(query, CommandType.StoredProcedure, param);
        }

        #endregion
    }
}
