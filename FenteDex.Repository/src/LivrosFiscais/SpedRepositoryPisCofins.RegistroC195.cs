/*
 * Builds and runs the SQL that fills a SPED PIS/COFINS register, with one row per COFINS CST,
 * participant, product and CFOP taken from DF-e items. The same query text is built with
 * placeholders, filled once for entry documents and once for returns, and the two parts are joined
 * with UNION ALL. Each returned row then gets new key values from Get_Pk and Get_Fk.
 */
using System;
using System.Linq;

namespace FenteDex.Repository.LivrosFiscais
{
    public partial class SpedRepositoryPisCofins : SpedRepositoryBase
    {
        private object GetRegistroC195()
        {
            // Single quotes are doubled so the company id can sit inside the quoted literal in the
            // WHERE clause. A null propEmpresaId leaves a null string, which interpolates as
            // empty.
            string empresaId = Convert.ToString((object)propEmpresaId)?.Replace("'", "''");

            // The CST expression is used twice, as the row id and as cst_cofins, and must match
            // the first GROUP BY item. The aggregated calls pass true as the fourth argument,
            // while the grouped ones pass false.
            string qPisCofins = (@"SELECT " + GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Cst, enum_Fn_Tributo.Cofins, false, false, false) + @" AS id 
                                ,CAST(dpr.prd01_id AS VARCHAR(60)) AS fk_C190
                                ,'" + propRegistro + @"' AS reg 
                                ,(CASE WHEN din.dfe01_tipooperacao = 'E' THEN ent.ent10_codigo ELSE emp.ent01_codigo END) AS cnpj_cpf_part 
                                ," + GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Cst, enum_Fn_Tributo.Cofins, false, false, false) + @" AS cst_cofins 
                                ,dpr.dfe03_codigocfop AS cfop 
                                ,SUM(dpr.dfe03_totalbruto) AS vl_item 
                                ,SUM(dpr.dfe03_valordesconto) AS vl_desc 
                                ,SUM(" + GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.BaseCalculo, enum_Fn_Tributo.Cofins, true, false, false) + @") AS vl_bc_cofins 
                                ,AVG(" + GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Aliquota, enum_Fn_Tributo.Cofins, true, false, false) + @") AS aliq_cofins 
                                ,NULL AS quant_bc_cofins 
                                ,NULL AS aliq_cofins_quant 
                                ,SUM(" + GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Valor, enum_Fn_Tributo.Cofins, true, false, false) + @") AS vl_cofins
                                ,'" + GetCodigoCta(enum_TipoContas.entrada) + @"' AS cod_cta");
            qPisCofins +=
                       $@" FROM dbo.dfe01_informacoes din
                                INNER JOIN dbo.ent01_entidades emp 
                                    ON emp.ent01_id = din.ent01_empresaid
                                INNER JOIN dbo.dfe03_produtos dpr 
                                    ON dpr.dfe01_id = din.dfe01_id
                                INNER JOIN dbo.aux03_cfop cfop
                                    ON cfop.aux03_id = dpr.dfe03_codigocfop
                                LEFT JOIN dbo.ent10_nominais ent 
                                    ON ent.ent10_id = din.ent10_id ";

            // The doubled braces in these interpolated strings produce the literal placeholders
            // {dataDf} and {origemDf}, which are filled in further down.
            qPisCofins +=
                       $@" WHERE " +
                          $@"(din.ent01_empresaid = '{empresaId}') " +
                          $@"{GetWhere_Tributacao(enum_Fn_IdSped.PisCofins, enum_Fn_Tributo.Cofins)}
                              {{dataDf}}
                              {{origemDf}}";
            // Every selected column that is not aggregated must appear here: the CST, the
            // participant CASE, prd01_id (selected as fk_C190) and the CFOP.
            qPisCofins +=
                        $@" GROUP BY
                                    {GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Cst, enum_Fn_Tributo.Cofins, false, false, false)}
                                    ,(CASE WHEN din.dfe01_tipooperacao = 'E' THEN ent.ent10_codigo ELSE emp.ent01_codigo END)
                                    ,dpr.prd01_id
                                    ,dpr.dfe03_codigocfop";

            // The same template is filled with entrada filters and "'55'" here, then with
            // devolucao filters below.
            string querySped = qPisCofins.Replace("{dataDf}", GetDataDF(enum_TipoDFe.entrada, "'55'"))
                                        .Replace("{origemDf}", GetOrigemDF(enum_TipoDFe.entrada, "", true));
            // UNION ALL keeps rows that appear in both halves, which the column order of the
            // shared template allows.
            querySped += "\n UNION ALL " + qPisCofins.Replace("{dataDf}", GetDataDF(enum_TipoDFe.devolucao, "'55'"))
                            .Replace("{origemDf}", GetOrigemDF(enum_TipoDFe.devolucao, "", true));

            var lstResult = this.GetDataDapper(querySped);
            lstResult?.ToList()
                .ForEach(_ =>
                {
                    // Get_Pk reads fk_C190 before the next line overwrites it, so these two lines
                    // cannot be swapped.
                    _.id = Get_Pk(_.fk_C190.ToString(), _.id.ToString());
                    _.fk_C190 = Get_Fk(_.fk_C190.ToString());
                });

            // If GetDataDapper returned null, the null-conditional call skips the loop and null is
            // returned.
            return lstResult;
        }
    }
}
