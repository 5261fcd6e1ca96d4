/*
 * Builds and runs a two-level SQL query that totals outgoing invoice items by CFOP and PIS/COFINS
 * tax treatment, then rewrites each returned row's keys. The inner query produces one row per
 * invoice item with its tax expressions from GetFunction. The outer query merges items of the same
 * invoice that share CFOP, CSTs, rates, account and revenue-nature codes. Rows come back from
 * GetDataDapper as dynamic objects; Get_Pk builds a composite id and Get_Fk converts the parent
 * invoice reference. Shared values such as propParametroId, propRegistro and propEmpresaId come
 * from the instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FenteDex.Repository.Base;

namespace FenteDex.Repository.LivrosFiscais
{
    public partial class SpedRepositoryPisCofins : SpedRepositoryBase
    {
        /// <summary>
        /// Returns the dynamic rows as a plain object, so callers must rely on the column aliases
        /// written in the two queries below.
        /// </summary>
        private object GetRegistroC175()
        {
            StringBuilder SqlH = new StringBuilder();
            // Grouping by dfe03_id gives one row per invoice item, so the GetFunction expressions
            // not wrapped in SUM (CSTs, rates, revenue nature) stay single-valued on each row. The
            // company filter and the fragments from GetWhere_Tributacao, GetDataDF and GetOrigemDF
            // are concatenated back to back, so each fragment has to begin with its own connector,
            // or be empty, for the WHERE clause to parse.
            SqlH.Append(@"SELECT " + this.propParametroId + @" AS id
	                              ,din.dfe01_id AS fk_C100
	                              ,'" + this.propRegistro + "' AS reg " + @"
	                              ,dpr.dfe03_codigocfop AS cfop
	                              ,SUM(dpr.dfe03_totalbruto) AS vl_opr
	                              ,SUM(dpr.dfe03_valordesconto) AS vl_desc
	                              ," + GetFunction(SpedRepositoryBase.enum_Fn_IdSped.PisCofins, SpedRepositoryBase.enum_Fn_Retorno.Cst, SpedRepositoryBase.enum_Fn_Tributo.Pis, false, false, false) + " AS cst_pis " + @"
	                              ,SUM(" + GetFunction(SpedRepositoryBase.enum_Fn_IdSped.PisCofins, SpedRepositoryBase.enum_Fn_Retorno.BaseCalculo, SpedRepositoryBase.enum_Fn_Tributo.Pis, true, false, false) + ") AS vl_bc_pis " + @"
	                              ," + GetFunction(SpedRepositoryBase.enum_Fn_IdSped.PisCofins, SpedRepositoryBase.enum_Fn_Retorno.Aliquota, SpedRepositoryBase.enum_Fn_Tributo.Pis, true, false, false) + " AS aliq_pis " + @"
	                              ,NULL AS quant_bc_pis
	                              ,NULL AS aliq_pis_quant
	                              ,SUM(" + GetFunction(SpedRepositoryBase.enum_Fn_IdSped.PisCofins, SpedRepositoryBase.enum_Fn_Retorno.Valor, SpedRepositoryBase.enum_Fn_Tributo.Pis, true, false, false) + ") AS vl_pis " + @"
	                              ," + GetFunction(SpedRepositoryBase.enum_Fn_IdSped.PisCofins, SpedRepositoryBase.enum_Fn_Retorno.Cst, SpedRepositoryBase.enum_Fn_Tributo.Cofins, false, false, false) + " AS cst_cofins " + @"
	                              ,SUM(" + GetFunction(SpedRepositoryBase.enum_Fn_IdSped.PisCofins, SpedRepositoryBase.enum_Fn_Retorno.BaseCalculo, SpedRepositoryBase.enum_Fn_Tributo.Cofins, true, false, false) + ") AS vl_bc_cofins " + @"
	                              ," + GetFunction(SpedRepositoryBase.enum_Fn_IdSped.PisCofins, SpedRepositoryBase.enum_Fn_Retorno.Aliquota, SpedRepositoryBase.enum_Fn_Tributo.Cofins, true, false, false) + " AS aliq_cofins " + @"
	                              ,NULL AS quant_bc_cofins
	                              ,NULL AS aliq_cofins_quant
	                              ,SUM(" + GetFunction(SpedRepositoryBase.enum_Fn_IdSped.PisCofins, SpedRepositoryBase.enum_Fn_Retorno.Valor, SpedRepositoryBase.enum_Fn_Tributo.Cofins, true, false, false) + ") AS vl_cofins " + @"
	                              ,'" + this.GetCodigoCta(SpedRepositoryBase.enum_TipoContas.saida) + "' AS cod_cta " + @"
	                              ,din.dfe01_informacoesContribuinte AS info_compl
	                              ," + GetFunction(SpedRepositoryBase.enum_Fn_IdSped.PisCofins, SpedRepositoryBase.enum_Fn_Retorno.NatRec, SpedRepositoryBase.enum_Fn_Tributo.Pis, false, false, false) + " AS adt_nat_rec_pis " + @"
	                              ," + GetFunction(SpedRepositoryBase.enum_Fn_IdSped.PisCofins, SpedRepositoryBase.enum_Fn_Retorno.NatRec, SpedRepositoryBase.enum_Fn_Tributo.Cofins, false, false, false) + " AS adt_nat_rec_cofins " + @"
	                          FROM dbo.dfe01_informacoes din
	                          INNER JOIN dbo.dfe03_produtos dpr ON dpr.dfe01_id = din.dfe01_id
	                          WHERE " + String.Format("(din.ent01_empresaid = '{0}') ", this.propEmpresaId) + this.GetWhere_Tributacao(SpedRepositoryBase.enum_Fn_IdSped.PisCofins, SpedRepositoryBase.enum_Fn_Tributo.Nenhum) + @" " + this.GetDataDF(SpedRepositoryBase.enum_TipoDFe.saida, "'65'") + this.GetOrigemDF(SpedRepositoryBase.enum_TipoDFe.saida, "din.dfe01_id", true) + @"
	                          GROUP BY din.dfe01_id
		                          ,dpr.dfe03_id
		                          ,din.dfe01_informacoesContribuinte
		                          ,dpr.dfe03_codigocfop ");

            // The inner text is kept so it can be embedded as the derived table list in the outer
            // query.
            string sqlInterno = SqlH.ToString();
            SqlH = new StringBuilder();
            // Sums item values across rows sharing the grouping columns. Example: two items of one
            // invoice with equal CFOP, CSTs and rates and vl_opr 100.00 and 50.554 merge into one
            // row with vl_opr 150.554. The output adt_nat_rec columns come from GetCodigoCredito,
            // but grouping still uses the inner adt_nat_rec values, so items with different inner
            // codes stay on separate rows.
            SqlH.Append(@"SELECT list.id
                        ,list.fk_C100
                        ,list.reg
                        ,list.cfop
                        ,SUM(list.vl_opr) AS vl_opr
                        ,SUM(list.vl_desc) AS vl_desc
                        ,list.cst_pis
                        ,SUM(list.vl_bc_pis) AS vl_bc_pis
                        ,list.aliq_pis
                        ,NULL AS quant_bc_pis
                        ,NULL AS aliq_pis_quant
                        ,SUM(list.vl_pis) AS vl_pis
                        ,list.cst_cofins
                        ,SUM(list.vl_bc_cofins) AS vl_bc_cofins
                        ,list.aliq_cofins
                        ,NULL AS quant_bc_cofins
                        ,NULL AS aliq_cofins_quant
                        ,SUM(list.vl_cofins) AS vl_cofins
                        ,list.cod_cta
                        ,list.info_compl
                        ," + this.GetCodigoCredito("list", enum_Fn_Tipo.Cofins) + " AS adt_nat_rec_cofins " + @"
                        ," + this.GetCodigoCredito("list", enum_Fn_Tipo.Pis) + " AS adt_nat_rec_pis " + @"
                        FROM (" + sqlInterno + @") AS list
                        GROUP BY list.id
                        ,list.fk_C100
                        ,list.reg
                        ,list.cfop
                        ,list.cst_pis
                        ,list.aliq_pis
                        ,list.cst_cofins
                        ,list.aliq_cofins
                        ,list.cod_cta
                        ,list.info_compl
                        ,list.adt_nat_rec_pis
                        ,list.adt_nat_rec_cofins ");

            // Each returned row is a dynamic object whose members are the outer aliases, which the
            // loop below reads and overwrites.
            IEnumerable<dynamic> result = GetDataDapper(SqlH.ToString());
            result?.ToList().ForEach(x =>
            {
                // Key parts follow the outer grouping (invoice, CFOP, CST, rate and credit code per
                // tax), so rows that differ only by account pass the same values here.
                x.id = this.Get_Pk(x.fk_C100.ToString(), x.id.ToString(), x.cfop.ToString(), x.cst_pis.ToString(), x.aliq_pis.ToString(), x.adt_nat_rec_pis.ToString(), x.cst_cofins.ToString(), x.aliq_cofins.ToString(), x.adt_nat_rec_cofins.ToString());
                // Must stay after the Get_Pk call, which still needs the raw fk_C100 value before
                // it is converted here.
                x.fk_C100 = this.Get_Fk(x.fk_C100.ToString());
                // Only vl_opr is rounded to two decimals, so the 150.554 from the example above
                // becomes 150.55; the tax sums keep whatever precision the query returned.
                x.vl_opr = Math.Round(x.vl_opr, 2);
            });
            // Null when GetDataDapper returns null, since the null-conditional call then skips the
            // loop.
            return result;
        }


    }
}
