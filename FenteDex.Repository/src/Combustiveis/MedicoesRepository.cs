/*
 * Stores and reads tank measurements (cmb07_medicoes) for a company. Sync input is inserted only
 * when no stored row shares its measurement string and volume. The read methods return detail
 * lists, the opening stock used for the LMC, or each tank's latest measurement. They join
 * measurement to volume, stock and product, so the company filter comes from the stock's
 * ent01_empresaid. ODataList first collects the latest measurement id per tank and then loads
 * those rows.
 */
using Dapper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http.OData.Query;
using FenteDex.BaseModels.Combustiveis;
using FenteDex.BaseModels.Combustiveis.Lists;
using FenteDex.BaseModels.LivrosFiscais;
using FenteDex.Library.BaseObjects;

namespace FenteDex.Repository.Combustiveis
{
    public class MedicoesRepository : RepositoryBase<Medicao>
    {
        public MedicoesRepository() : base(null)
        {
        }

        /// <summary>
        ///     Adiciona ou atualiza comandos SyncData (Medicoes)
        /// </summary>
        /// <param name="syncdata"></param>
        public void AddOrUpdate_Sync(List<Medicao> syncdata)
        {
            // Items found with the same StringMedicao and VolumeId are skipped, so stored
            // measurements are never updated by this method.
            foreach (var medicao in syncdata)
            {
                string sql = "SELECT cm.cmb07_id "+
                            "FROM dbo.cmb07_medicoes cm "+
                             "WHERE cm.cmb07_stringmedicao = @stringMedicao "+
                             "AND cm.est09_id = @volumeId";
                int medId = QueryFirstOrDefault<int>(sql, new { stringMedicao = medicao.StringMedicao, volumeId = medicao.VolumeId });
                // QueryFirstOrDefault<int> yields 0 when nothing matches, which marks the item as
                // not stored yet.
                if (medId == 0)
                {
                    AddOrUpdate(medicao);
                }
            }
        }

        /// <summary>
        ///     Busca as medicoes detalhadas
        /// </summary>
        /// <param name="auxiliar">
        ///     dtInicio|dtFim|hrinicio|hrFim|empresaId
        /// </param>
        /// <returns></returns>
        public List<MedicaoList> GetMedicoesDetalhes(string auxiliar)
        {
            // Requires five segments, dtIni|dtFim|hrIni|hrFim|empresaid, all non-empty; fewer
            // segments make the indexing throw IndexOutOfRangeException.
            var auxs = auxiliar.Split('|');
            var dtIni = auxs[0];
            var dtFim = auxs[1];
            var hrIni = auxs[2];
            var hrFim = auxs[3];
            var empresaid = auxs[4];
            if (string.IsNullOrEmpty(dtIni) || string.IsNullOrEmpty(dtFim) || string.IsNullOrEmpty(empresaid) || string.IsNullOrEmpty(hrIni) || string.IsNullOrEmpty(hrFim))
                throw new Exception("Parâmetros não informados corretamente!");

            // Id is the tank number as three digits, with 7 becoming '007'; the newest
            // measurements come first.
            var sql = "SELECT " +
                        " FORMAT(CAST(est9.est09_tanquenumero AS BIGINT),'000') AS Id " +
                        ",cmd7.cmb07_isrequeridopdv AS IsRequeridoPdv" +
                        ",cmd7.cmb07_datahora_movimento AS DataHora_Movimento" +
                        ",cmd7.cmb07_temperatura AS Temperatura" +
                        ",cmd7.cmb07_volume_atual AS Volume_Atual" +
                        ",cmd7.cmb07_volume_20c AS Volume_20C" +
                        ",cmd7.cmb07_volume_complementar AS Volume_Complementar" +
                        ",cmd7.cmb07_volume_agua AS Volume_Agua" +
                        ",cmd7.cmb07_altura_produto AS Altura_Produto" +
                        ",cmd7.cmb07_altura_agua AS Altura_Agua" +
                        " FROM [cmb07_medicoes] AS cmd7" +
                        " INNER JOIN [est09_volumes] AS est9 ON cmd7.est09_id = est9.est09_id" +
                        " INNER JOIN [est01_estoques] AS est1 ON est1.est01_id = est9.est01_id" +
                        " INNER JOIN [prd01_produtos] AS prd1 ON prd1.prd01_id = est1.prd01_id" +
                        " WHERE est1.ent01_empresaid = @empresaid AND cmd7.cmb07_datahora_movimento" +
                        " BETWEEN @inicio AND @fim ORDER BY cmd7.cmb07_datahora_movimento DESC";

            // Unlike the fuelling views, date and time join into one continuous range. 08:00 on
            // the first day through 18:00 on the last includes the nights in between.
            return Query<MedicaoList>(sql, new { empresaid, inicio = dtIni + " " + hrIni, fim = dtFim + " " + hrFim }).ToList();
        }

        /// <summary>
        ///     Busca as informações dos estoques em uma determinada data, para ler no LMC
        /// </summary>
        /// <param name="empresaid"></param>
        /// <param name="produtoid"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public List<LMCEstoqueFechamento> GetMedicaoLMC(string empresaid, int produtoid, DateTime data)
        {
            // The window is the whole day after data: for data at 14:30 on some day, it runs from
            // 00:00:00 to 23:59:59 of the next day. TOP(1) with the ascending order then takes
            // that day's earliest measurement of the product.
            var datahoraInicial = data.Date.AddDays(1);
            var datahoraFinal = data.Date.AddDays(1).AddHours(23).AddMinutes(59).AddSeconds(59);

            var sql = "SELECT TOP(1) RIGHT('00' + est9.est09_tanquenumero, 2) AS Tanque " +
                           ",ROUND(cmd7.cmb07_volume_atual,0) AS Estoque " +
                           "FROM [cmb07_medicoes] AS cmd7 " +
                           "INNER JOIN [est09_volumes] AS est9 ON cmd7.est09_id = est9.est09_id " +
                           "INNER JOIN [est01_estoques] AS est1 ON est1.est01_id = est9.est01_id " +
                           "INNER JOIN [prd01_produtos] AS prd1 ON prd1.prd01_id = est1.prd01_id " +
                           "WHERE est1.ent01_empresaid = @empresaid " +
                            $"AND est1.prd01_id = '{produtoid}' " +
                            $"AND cmd7.cmb07_datahora_movimento BETWEEN '{datahoraInicial:yyyy/MM/dd HH:mm:ss}' AND '{datahoraFinal:yyyy/MM/dd HH:mm:ss}' " +
                            "ORDER BY cmd7.cmb07_datahora_movimento ASC;";

            // The list holds at most one row and is empty when that day has no measurement.
            return Query<LMCEstoqueFechamento>(sql, new { empresaid }).ToList();
        }

        public ODataSource<MedicaoList> ODataList(ODataQueryOptions<MedicaoList> options, string auxiliar)
        {
            var auxs = auxiliar.Split('|');
            var dtIni = auxs[0];
            var dtFim = auxs[1];
            var hrIni = auxs[2];
            var hrFim = auxs[3];
            var empresaid = auxs[4];

            // TOP (1) WITH TIES over ROW_NUMBER keeps every row numbered 1, giving the id of the
            // newest measurement of each tank in the range.
            var sqlMax = "SELECT TOP (1) WITH TIES cmd7.cmb07_id AS Id " +
            "FROM [cmb07_medicoes] AS cmd7 " +
            "INNER JOIN [est09_volumes] AS est9 ON cmd7.est09_id = est9.est09_id " +
            "INNER JOIN [est01_estoques] AS est1 ON est1.est01_id = est9.est01_id " +
            "INNER JOIN [prd01_produtos] AS prd1 ON prd1.prd01_id = est1.prd01_id " +
                         "WHERE est1.ent01_empresaid = @empresaid" +
                            " AND cmd7.cmb07_datahora_movimento BETWEEN @inicio AND @fim " +
                            "ORDER BY ROW_NUMBER() OVER (PARTITION BY FORMAT (CAST (est9.est09_tanquenumero AS BIGINT), '000')" +
                            " ORDER BY cmd7.cmb07_datahora_movimento DESC)";

            var retMaxId = Query<int>(sqlMax, new { empresaid, inicio = dtIni + " " + hrIni, fim = dtFim + " " + hrFim }).ToList();

            // Adding 0 keeps the IN list below from being empty, since 'IN ()' is not valid SQL.
            if (!retMaxId.Any())
                retMaxId.Add(0);

            // The integer ids are joined with commas into the IN list, and rows sort by the padded
            // tank number, so '007' comes before '012'.
            var sql = "SELECT FORMAT(CAST(est9.est09_tanquenumero AS BIGINT),'000') AS Id" +
                ",prd1.prd01_descricao AS ProdutoNome" +
                ",prd1.prd01_codigo AS ProdutoCodigo" +
                ",cmd7.cmb07_datahora_movimento AS DataHora_Movimento" +
                ",cmd7.cmb07_volume_atual AS Volume_Atual" +
                ",cmd7.cmb07_volume_complementar AS Volume_Complementar" +
                " FROM [cmb07_medicoes] AS cmd7" +
                " INNER JOIN [est09_volumes] AS est9 ON cmd7.est09_id = est9.est09_id" +
                " INNER JOIN [est01_estoques] AS est1 ON est1.est01_id = est9.est01_id" +
                " INNER JOIN [prd01_produtos] AS prd1 ON prd1.prd01_id = est1.prd01_id" +
                $" WHERE cmd7.cmb07_id IN ({string.Join(",", retMaxId)}) ORDER BY FORMAT(CAST(est9.est09_tanquenumero AS BIGINT),'000') ASC";

            return ToODataSource<MedicaoList>(sql, options);
        }
    }
}
