/*
 * Builds SQL for two Sped Pis Cofins records from the fiscal document header and item tables, runs
 * it through GetDataDapper, then rewrites each row's id and foreign key with Get_Pk and Get_Fk.
 * C185 aggregates outgoing items filtered by GetDataDF with the codes '55','65'. C190 aggregates
 * incoming and returned items per product and NCM. Both methods read the shared propEmpresaId and
 * propRegistro fields and return the query result as is, which may be null.
 */
using System;
using System.Linq;

namespace FenteDex.Repository.LivrosFiscais
{
    /// <summary>
    /// Classe de repositório para o Sped Pis COfins inclui os registros C185, C190, D190, C195, C380, C381, C385, C395, C400, C405, C481, C485, C491, C495, C500, C507, C555, C581, C585, C615, C780, C785, D300, D301, D305, D310, D360, D365, D390, D400, D401, D410, D411, D500, D501, D505, D510, D530, D531, D535, D590, E116, F110, F120, F129, F130, F139, F150, F200, F205, F210, F211, F550, F560, F570, F600, F700, F800
    /// </summary>
    public partial class SpedRepositoryPisCofins : SpedRepositoryBase
    {
        #region Registro C185

        /// <summary>
        /// Groups outgoing items by Cofins CST, product and CFOP, so one product sold under two
        /// CFOPs yields two rows; amounts are summed while the rate is averaged.
        /// </summary>
        private object GetRegistroC185()
        {
            // The CST expression from GetFunction appears in the select list and again in GROUP BY
            // and must stay identical in both places, or the database rejects it as an ungrouped
            // column; CFOPs 5929 and 6929 are left out.
            string sql = $@"SELECT
                {GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Cst, enum_Fn_Tributo.Cofins)} as id
                ,CAST(dpr.prd01_id AS VARCHAR(60)) as fk_C180
                ,'{propRegistro}' as reg
                ,{GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Cst, enum_Fn_Tributo.Cofins)} as cst_cofins
                ,dpr.dfe03_codigocfop as cfop
                ,SUM(dpr.dfe03_totalbruto) as vl_item 
                ,SUM(dpr.dfe03_valordesconto) as vl_desc 
                ,SUM({GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.BaseCalculo, enum_Fn_Tributo.Cofins, true)}) as vl_bc_cofins
                ,AVG({GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Aliquota, enum_Fn_Tributo.Cofins, true)}) as aliq_cofins
                ,null as quant_bc_pis
                ,null as aliq_pis_quant
                ,SUM({GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Valor, enum_Fn_Tributo.Cofins, true)}) as vl_cofins
                ,'{GetCodigoCta(enum_TipoContas.saida)}' as cod_cta
                FROM dbo.dfe01_informacoes din
                JOIN dbo.dfe03_produtos dpr ON dpr.dfe01_id = din.dfe01_id                 
                WHERE {$@"(din.ent01_empresaid = '{propEmpresaId}') AND "}(dpr.dfe03_codigocfop NOT IN ('5929', '6929')) {GetDataDF(enum_TipoDFe.saida, "'55','65'")}
                {GetOrigemDF(enum_TipoDFe.saida, "", true)}
                GROUP BY 
                    {GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Cst, enum_Fn_Tributo.Cofins)}
                    ,dpr.prd01_id
                    ,dpr.dfe03_codigocfop";
            var lstRegC185 = GetDataDapper(sql);
            // When the query returns null the loop is skipped and null is returned.
            lstRegC185?.ToList().ForEach(x =>
            {
                // The key is built from the raw product id and CST before fk_C180 is overwritten,
                // so swapping these two statements would build it from the converted foreign key
                // instead.
                x.id = Get_Pk((x.fk_C180).ToString(), (x.id).ToString());
                x.fk_C180 = Get_Fk((x.fk_C180).ToString());
            });
            return lstRegC185;
        }

        #endregion

        #region Registro C190

        private object GetRegistroC190()
        {
            // The doubled braces leave literal {dataDf} and {origemDf} placeholders in the text,
            // which are filled once per document direction below.
            string sql = $@"SELECT 
                    CAST(dpr.prd01_id AS VARCHAR(60)) as id
                    ,0 as fk_C010
                    ,'{propRegistro}' as reg
                    ,'55' as cod_mod
                    ,MIN(din.dfe01_datahoraemissao) as dt_ref_ini
                    ,MAX(din.dfe01_datahoraemissao) as dt_ref_fin
                    ,CAST(dpr.prd01_id AS VARCHAR(60)) as cod_item
                    ,dpr.dfe03_codigoncm as cod_ncm
                    ,null as ex_ipi
                    ,SUM(dpr.dfe03_totalliquido) as vl_tot_item
                FROM dbo.dfe01_informacoes din
                INNER JOIN dbo.dfe03_produtos dpr ON dpr.dfe01_id = din.dfe01_id                
                WHERE {$@"(din.ent01_empresaid = '{propEmpresaId}') "}{GetWhere_Tributacao(enum_Fn_IdSped.PisCofins, enum_Fn_Tributo.Nenhum)} {{dataDf}}
                {{origemDf}}
                GROUP BY 
                    dpr.prd01_id 
                    ,dpr.dfe03_codigoncm";

            var sqlEntrada = sql.Replace("{dataDf}", GetDataDF(enum_TipoDFe.entrada, "'55'")).Replace("{origemDf}", GetOrigemDF(enum_TipoDFe.entrada, "", true));

            // UNION ALL keeps both halves, so a product found in both incoming and returned
            // documents gives two rows with the same id.
            sqlEntrada += "\n UNION ALL " + sql.Replace("{dataDf}", GetDataDF(enum_TipoDFe.devolucao, "'55'")).Replace("{origemDf}", GetOrigemDF(enum_TipoDFe.devolucao, "", true));
            var lstRegC190 = GetDataDapper(sqlEntrada);
            lstRegC190?.ToList().ForEach(x =>
            {
                x.id = Get_Pk((x.id).ToString());
                // Get_Fk takes no argument here and replaces the constant 0 selected as fk_C010.
                x.fk_C010 = Get_Fk();
            });
            return lstRegC190;
        }

        #endregion
    }
}
