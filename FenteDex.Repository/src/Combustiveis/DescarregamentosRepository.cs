/*
 * Records fuel unloadings per tank volume and reads them back for reports. AddOrUpdate_Sync
 * inserts incoming rows only when no row with the same unload string and volume exists yet.
 * GetDescarregamentosDetalhes and ODataList both take one pipe-separated string holding start
 * date, end date, start time, end time and empresa id. Both join each unloading to its volume,
 * stock and product to filter by empresa, and both compute the unloaded volume as end volume minus
 * start volume. ODataList first picks one unloading per tank, then loads those rows and hands them
 * to the base class OData handling.
 */
using Dapper;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Linq.Expressions;
using System.Linq.Dynamic;
using FenteDex.BaseModels.Combustiveis;
using FenteDex.BaseModels.Combustiveis.Lists;

namespace FenteDex.Repository.Combustiveis
{
    public class DescarregamentosRepository : RepositoryBase<Descarregamento>
    {
        public DescarregamentosRepository() : base(null)
        {

        }

        /// <summary>
        /// Runs one existence query per item, keyed on unload string plus volume id. Rows that
        /// already exist are left unchanged, not updated.
        /// </summary>
        public void AddOrUpdate_Sync(List<Descarregamento> syncdata)
        {
            //Start the loop!
            foreach (var data in syncdata)
            {
                //Verify if the Descarregamento register already exists
                string sql_validation = "SELECT cd.cmb08_id FROM dbo.cmb08_descarregamentos cd WHERE "
                                         + "ISNULL(cd.cmb08_stringdescarga, '') = @StringDescarga "
                                         + "AND cd.est09_id = @VolumeId";

                // A null StringDescarga is sent as an empty string so that it matches the
                // ISNULL(..., '') on the stored column. QueryFirstOrDefault<int> yields 0 when no
                // row is found, which is why 0 means "not there yet".
                if (this.QueryFirstOrDefault<int>(sql_validation, new { StringDescarga = data.StringDescarga ?? string.Empty, data.VolumeId }) == 0)
                {                
                    //Data not exists yet, so add it...
                    AddOrUpdate(data);
                }
            }
        }
        public List<DescarregamentoList> GetDescarregamentosDetalhes(string auxiliar)
        {
            //auxiliar[0]:  {2019-11-04} -------- DATAINI --------- 
            //auxiliar[1]:  {2019-11-29} -------- DATAFIN --------- 
            //auxiliar[2]:  {09:44:14}   -------- HORAINI ---------
            //auxiliar[3]:  {11:14:22}   -------- HORAFIN ---------
            //auxiliar[4]:  -------- EMPRESAID ---------
            string DATAINI = auxiliar.Split('|')[0];
            // A string with fewer than five '|' parts throws IndexOutOfRangeException here, before
            // the validation below runs. A null auxiliar throws NullReferenceException on the
            // first Split.
            string DATAFIN = auxiliar.Split('|')[1];
            string HORAINI = auxiliar.Split('|')[2];
            string HORAFIN = auxiliar.Split('|')[3];
            string EMPRESAID = auxiliar.Split('|')[4];

            //Validação dos parâmetros
            if (string.IsNullOrEmpty(DATAINI) || string.IsNullOrEmpty(DATAFIN) || string.IsNullOrEmpty(EMPRESAID)
               ||  string.IsNullOrEmpty(HORAINI) || string.IsNullOrEmpty(HORAFIN))
            {
                // Parts that are present but empty, as in "a||c|d|e", reach this throw.
                throw new Exception("Parâmetros não informados corretamente!");
            }

            // Id is the tank number padded by FORMAT to three digits, so tank 7 becomes "007". For
            // the start and end volumes 10570.399 and 10668.569, Volume_Descarregado is 98.170.
            // Rows are filtered on the unloading start time, and the most recently finished come
            // first.
            string sql = "SELECT FORMAT(CAST(est9.est09_tanquenumero AS BIGINT),'000') AS Id,"
            + "cmd8.cmb08_datahora_inicio AS DataHora_Inicio,"
            + "cmd8.cmb08_temperatura_inicio AS Temperatura_Inicio,"
            + "cmd8.cmb08_volume_atual_inicio AS Volume_Atual_Inicio,"
            + "cmd8.cmb08_volume_20c_inicio AS Volume_20C_Inicio,"
            + "cmd8.cmb08_volume_agua_inicio AS Volume_Agua_Inicio,"
            + "cmd8.cmb08_altura_produto_inicio AS Altura_Produto_Inicio,"
            + "cmd8.cmb08_datahora_fim AS DataHora_Fim,"
            + "cmd8.cmb08_temperatura_fim AS Temperatura_Fim,"
            + "cmd8.cmb08_volume_atual_fim AS Volume_Atual_Fim,"
            + "cmd8.cmb08_volume_20c_fim AS Volume_20C_Fim,"
            + "cmd8.cmb08_volume_agua_fim AS Volume_Agua_Fim,"
            + "cmd8.cmb08_altura_produto_fim AS Altura_Produto_Fim "
            + ",(cmd8.cmb08_volume_atual_fim - cmd8.cmb08_volume_atual_inicio) AS Volume_Descarregado "
            + "FROM [cmb08_descarregamentos] AS cmd8 "
            + "INNER JOIN [est09_volumes] AS est9 ON cmd8.est09_id = est9.est09_id "
            + "INNER JOIN [est01_estoques] AS est1 ON est1.est01_id = est9.est01_id "
            + "INNER JOIN [prd01_produtos] AS prd1 ON prd1.prd01_id = est1.prd01_id "
            + "WHERE est1.ent01_empresaid = @empresaId "
            + "AND cmd8.cmb08_datahora_inicio BETWEEN @dataHoraIni AND @dataHoraFin "
            + "ORDER BY cmd8.cmb08_datahora_fim DESC";

            // Date and time are joined with a space, so "D1" and "T1" give "D1 T1". SQL Server
            // converts that text for the BETWEEN, which includes both ends.
            return this.Query<DescarregamentoList>(sql, new { empresaId = EMPRESAID, dataHoraIni = DATAINI + " " + HORAINI, dataHoraFin = DATAFIN + " " + HORAFIN }).ToList();
        }

        /// <summary>
        /// Unlike GetDescarregamentosDetalhes, this filters on cmb08_datahora_captura rather than
        /// the start time, and it keeps only one unloading per tank.
        /// </summary>
        public Library.BaseObjects.ODataSource<DescarregamentoList> ODataList(System.Web.Http.OData.Query.ODataQueryOptions<DescarregamentoList> options, string auxiliar)
        {
            //auxiliar[0]:  {2019-11-04} -------- DATAINI --------- 
            //auxiliar[1]:  {2019-11-29} -------- DATAFIN --------- 
            //auxiliar[2]:  {09:44:14}   -------- HORAINI ---------
            //auxiliar[3]:  {11:14:22}   -------- HORAFIN ---------
            //auxiliar[4]:  -------- EMPRESAID ---------
            string DATAINI = auxiliar.Split('|')[0];
            string DATAFIN = auxiliar.Split('|')[1];
            string HORAINI = auxiliar.Split('|')[2];
            string HORAFIN = auxiliar.Split('|')[3];
            string EMPRESAID = auxiliar.Split('|')[4];

            /*Como agora enviamos Descarregamentos na captura, pode ocorrer do tanque registrar mais do que 1 Descarregamento.
             * Como essa consulta é para a página Relatórios->Descarregamentos Detalhados, precisamos capturar o maior
             * Id do descarregamento para cada num do tanque. Para isto, iremos rankear o Id dos Descarregamentos,
             * pegando o MAX para cada num do tanque.
             * 
             * Exemplo:  TANQUE COM NRO 1, TEM 5 DESCARREGAMENTOS ASSOCIADOS(ID'S DE DESCARREGAMENTOS: 10,12,15,18,22)
             * 
             * +---------+-----------------+-------------------------+-------------------------+---------------------+
             * | ProdId  |  Volume_Inicial |      DataHora Início    |      DataHora Fim       |  Volume_Final       |
             * +---------+-----------------+-------------------------+-------------------------+---------------------+
             * |      10 |       10570.399 | 2020-09-02 15:54:24.000 | 2020-09-02 17:20:17.000 |           10668.569 |
             * |      12 |       10668.369 | 2020-09-02 21:26:20.000 | 2020-09-02 22:45:50.000 |           10766.839 |
             * |      15 |       10666.750 | 2020-09-03 15:29:20.000 | 2020-09-03 16:32:13.000 |           15666.888 |
             * |      18 |       10161.791 | 2020-09-04 08:39:12.000 | 2020-09-04 09:24:20.000 |           10225.960 |
             * |      22 |       13810.325 | 2020-09-04 14:07:23.000 | 2020-09-04 15:43:23.000 |           13935.325 |
             * +---------+-----------------+-------------------------+-------------------------+---------------------+
             * 
             * DESCARREGAMENTOS COM O MAIOR ID: 22
             * 
             *  O Descarregamento efetivo é o que possui maior ID, a "rankeagem" deve ocorrer na consulta abaixo. 
             * Gerando o maior ID para cada tanque. 
             */
            string ids = "";
            // ROW_NUMBER restarts at 1 for each padded tank number, counting from the latest
            // datahora_fim. TOP (1) WITH TIES then keeps every row tied at 1, which is exactly one
            // row per tank: the one with the latest end time.
            List<int> ids_descarregamentos = this.Query<int>(
                    "SELECT TOP (1) WITH TIES cmd8.cmb08_id AS Id " +
                    "FROM [cmb08_descarregamentos] AS cmd8 " +
                    "INNER JOIN [est09_volumes] AS est9 ON cmd8.est09_id = est9.est09_id " +
                    "INNER JOIN [est01_estoques] AS est1 ON est1.est01_id = est9.est01_id " +
                    "INNER JOIN [prd01_produtos] AS prd1 ON prd1.prd01_id = est1.prd01_id " +
                    "WHERE est1.ent01_empresaid = @empresaId " +
                    "AND cmd8.cmb08_datahora_captura BETWEEN @dataHoraIni AND @dataHoraFin " +
                    "ORDER BY " +
                    "ROW_NUMBER() OVER (PARTITION BY FORMAT (CAST (est9.est09_tanquenumero AS BIGINT), '000') " +
                    "ORDER BY cmd8.cmb08_datahora_fim DESC)",
              new { empresaId = EMPRESAID, dataHoraIni = DATAINI + " " + HORAINI, dataHoraFin = DATAFIN + " " + HORAFIN }
              ).ToList();

            /* Caso não tenha descarregamentos no período, criamos um descarregamento Default com o Id 0.
             * Após esta operação ser executada, o SqlServer devolve uma consulta VAZIA.
             */
            if (ids_descarregamentos.Any() == false)
                ids_descarregamentos.Add(0);

            // Without the 0 added above, string.Join would produce "IN ()", which SQL Server
            // rejects. The ids are ints, so the joined list holds only digits and commas. Sorting
            // on the padded text keeps "002" ahead of "010".
            string sql = "SELECT FORMAT(CAST(est9.est09_tanquenumero AS BIGINT),'000') AS Id," +
                                "prd1.prd01_descricao AS ProdutoNome," +
                                "prd1.prd01_codigo AS ProdutoCodigo," +
                                "cmd8.cmb08_datahora_inicio AS DataHora_Inicio," +
                                "cmd8.cmb08_volume_atual_inicio AS Volume_Atual_Inicio," +
                                "cmd8.cmb08_datahora_fim AS DataHora_Fim," +
                                "cmd8.cmb08_volume_atual_fim AS Volume_Atual_Fim," +
                                "(cmd8.cmb08_volume_atual_fim - cmd8.cmb08_volume_atual_inicio) AS Volume_Descarregado " +
                        "FROM [cmb08_descarregamentos] AS cmd8 " +
                        "INNER JOIN [est09_volumes] AS est9 ON cmd8.est09_id = est9.est09_id " +
                        "INNER JOIN [est01_estoques] AS est1 ON est1.est01_id = est9.est01_id " +
                        "INNER JOIN [prd01_produtos] AS prd1 ON prd1.prd01_id = est1.prd01_id " +
                        "WHERE cmd8.cmb08_id IN ("+ string.Join(",",ids_descarregamentos) + ") " +
                        "ORDER BY " +
                        "FORMAT(CAST(est9.est09_tanquenumero AS BIGINT),'000') ASC";

            // The finished SQL and the caller's OData options go to ToODataSource from
            // RepositoryBase, which produces the result.
            return ToODataSource<DescarregamentoList>(sql, options);
        }

    }
}
