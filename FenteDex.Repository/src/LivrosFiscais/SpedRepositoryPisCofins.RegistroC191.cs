/*
 * Builds the PIS C191 rows for entry documents and returns: one SQL template, grouped by CST,
 * participant, product and CFOP, is filled in twice with different date and origin filters and
 * joined with UNION ALL. The combined query runs through GetDataDapper, then each row's id and
 * fk_C190 are turned into keys with Get_Pk and Get_Fk.
 */
namespace FenteDex.Repository.LivrosFiscais
{
    using System;
    using System.Linq;

    public partial class SpedRepositoryPisCofins : SpedRepositoryBase
    {
        #region C191 PIS/Cofins
        private object GetRegistroC191()
        {
            // The CST expression is used for id, cst_pis and the GROUP BY, so all three must stay
            // the same or the grouping fails. The base and tax amounts are summed, while the rate
            // is averaged over the grouped items. The {dataDf} and {origemDf} markers sit in a
            // verbatim string that is not interpolated, so they stay as literal text for the later
            // Replace calls.
            string query = $@"SELECT {this.GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Cst, enum_Fn_Tributo.Pis, false, false, false)} AS id
                            ,CAST(dpr.prd01_id AS VARCHAR(60)) AS fk_C190
                            ,'{propRegistro}' AS reg
                            ,(CASE WHEN din.dfe01_tipooperacao = 'E' THEN ent.ent10_codigo ELSE emp.ent01_codigo END) AS cnpj_cpf_part
                            ,{this.GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Cst, enum_Fn_Tributo.Pis, false, false, false)} AS cst_pis
                            ,dpr.dfe03_codigocfop AS cfop
                            ,SUM(dpr.dfe03_totalbruto) AS vl_item
                            ,SUM(dpr.dfe03_valordesconto) AS vl_desc
                            ,SUM({this.GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.BaseCalculo, enum_Fn_Tributo.Pis, true, false, false)}) AS vl_bc_pis
                            ,AVG({this.GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Aliquota, enum_Fn_Tributo.Pis, true, false, false)}) AS aliq_pis
                            ,NULL AS quant_bc_pis
                            ,NULL AS aliq_pis_quant
                            ,SUM({this.GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Valor, enum_Fn_Tributo.Pis, true, false, false)}) AS vl_pis
                            ,'{GetCodigoCta(enum_TipoContas.entrada)}' AS cod_cta
                            FROM dbo.dfe01_informacoes din
                            INNER JOIN dbo.ent01_entidades emp ON emp.ent01_id = din.ent01_empresaid
                            INNER JOIN dbo.dfe03_produtos dpr on dpr.dfe01_id = din.dfe01_id
                            INNER JOIN dbo.aux03_cfop cfop ON cfop.aux03_id = dpr.dfe03_codigocfop 
                            LEFT JOIN dbo.ent10_nominais ent ON ent.ent10_id = din.ent10_id
                            WHERE " +
                            $"(din.ent01_empresaid = '{propEmpresaId}') "+
                            this.GetWhere_Tributacao(enum_Fn_IdSped.PisCofins, enum_Fn_Tributo.Pis) + 
                            @" {dataDf} {origemDf}
                            GROUP BY " + this.GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Cst, enum_Fn_Tributo.Pis, false, false, false) + 
                            @" ,(CASE WHEN din.dfe01_tipooperacao = 'E' THEN ent.ent10_codigo ELSE emp.ent01_codigo END)
                            ,dpr.prd01_id
                            ,dpr.dfe03_codigocfop";

            // The first half of the query uses the entry filters for model '55'.
            var sql = query.Replace("{dataDf}", GetDataDF(enum_TipoDFe.entrada, "'55'")).Replace("{origemDf}", GetOrigemDF(enum_TipoDFe.entrada, "", true));
            // The second half reuses the same template with the return filters; UNION ALL keeps
            // rows that match both halves.
            sql = $"{sql}\n UNION ALL {query.Replace("{dataDf}", GetDataDF(enum_TipoDFe.devolucao, "'55'")).Replace("{origemDf}", GetOrigemDF(enum_TipoDFe.devolucao, "", true))}";
            var list = GetDataDapper(sql);
            // If GetDataDapper returns null, the loop is skipped and null is returned.
            list?.ToList().ForEach(p =>
            {
                // The id is built while fk_C190 still holds the raw product id, so this line must
                // run before fk_C190 is overwritten on the next line.
                p.id = Get_Pk(p.fk_C190.ToString(), p.id.ToString());
                p.fk_C190 = Get_Fk(p.fk_C190.ToString());
            });

            return list;
        }
        #endregion
    }
}
