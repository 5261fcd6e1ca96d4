/*
 * Builds a two-level SQL query and runs it to produce COFINS detail rows for entry invoices of
 * models 06, 28 and 29, then rewrites each row's keys. The inner query totals item value, tax base
 * and tax per invoice and takes the average rate. The outer query regroups those rows and replaces
 * the revenue-nature column with a credit code. Helper methods supply the SQL fragments, the query
 * execution and the key values.
 */
using System.Linq;
using System.Web;
using FenteDex.Library;
using System.Net.Mail;
using System.Data.SqlClient;

namespace FenteDex.Repository.LivrosFiscais
{
    public partial class SpedRepositoryPisCofins : SpedRepositoryBase
    {
        /// <summary>
        /// Returns whatever GetDataDapper produced, with id and fk_C500 reassigned on each row; a
        /// null result is passed back unchanged.
        /// </summary>
        private dynamic GetRegistroC505()
        {
            // The CST expression is both the id column and a GROUP BY term, so one invoice yields
            // a separate row for each CST, credit-base nature and revenue nature. The credit-base
            // nature is 04 for model 06 and 13 for the others. The company id is formatted
            // directly into the WHERE clause.
            string sql = @"SELECT " + GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Cst, enum_Fn_Tributo.Cofins, false) + @" AS id 
                                    ,din.dfe01_id AS fk_c500
                                    ,'" + propRegistro + @"' AS reg
                                    ," + GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Cst, enum_Fn_Tributo.Cofins, false) + @" AS cst_cofins
                                    ,SUM(dpr.dfe03_totalliquido) AS vl_item
                                    ,(CASE WHEN (din.dfe01_modelo = '06') THEN '04' ELSE '13' END) AS nat_bc_cred
                                    ,SUM(" + GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.BaseCalculo, enum_Fn_Tributo.Cofins) + @") AS vl_bc_cofins
                                    ,AVG(" + GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Aliquota, enum_Fn_Tributo.Cofins) + @") AS aliq_cofins                                    
                                    ,SUM(" + GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Valor, enum_Fn_Tributo.Cofins) + @") AS vl_cofins
                                    ,'" + GetCodigoCta(enum_TipoContas.entrada) + @"' AS cod_cta
                                    ," + GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.NatRec, enum_Fn_Tributo.Cofins, false) + @" AS adt_nat_rec_cofins
                                    FROM dbo.dfe01_informacoes din
                                    INNER JOIN dbo.dfe03_produtos dpr ON dpr.dfe01_id = din.dfe01_id 
                                    WHERE " + string.Format("(din.ent01_empresaid = '{0}') ", propEmpresaId) + @"
                                    " + GetWhere_Tributacao(enum_Fn_IdSped.PisCofins, enum_Fn_Tributo.Cofins) + @" 
                                    " + GetDataDF(enum_TipoDFe.entrada, "'06','28','29'") + @"
                                    " + GetOrigemDF(enum_TipoDFe.entrada) + @"
                                    GROUP BY 
                                    din.dfe01_id
                                    ,(CASE WHEN (din.dfe01_modelo = '06') THEN '04' ELSE '13' END),"
                                    + GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.NatRec, enum_Fn_Tributo.Cofins, false) + @"
                                    ," + GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Cst, enum_Fn_Tributo.Cofins, false);

            // The outer query groups on the inner revenue nature but outputs GetCodigoCredito
            // under the same alias. This changes what adt_nat_rec_cofins holds when the loop below
            // reads it.
            sql = @"SELECT list.id
                        ,list.fk_c500
                        ,list.reg
                        ,list.cst_cofins
                        ,SUM(list.vl_item) AS vl_item
                        ,list.nat_bc_cred
                        ,SUM(list.vl_bc_cofins) AS vl_bc_cofins
                        ,list.aliq_cofins
                        ,SUM(list.vl_cofins) AS vl_cofins
                        ,list.cod_cta
                        ," + GetCodigoCredito("list", enum_Fn_Tipo.Cofins) + @" AS adt_nat_rec_cofins
                        FROM (" + sql + @") AS list 
                        GROUP BY 
                        list.id
                        ,list.fk_c500
                        ,list.reg
                        ,list.cst_cofins
                        ,list.nat_bc_cred
                        ,list.aliq_cofins
                        ,list.adt_nat_rec_cofins,list.cod_cta ";

            var resultado = GetDataDapper(sql);
            resultado?.ToList().ForEach(list =>
            {
                // The key combines the invoice id with the CST held in id and the revenue nature.
                // The same CST under another invoice gets a different key.
                list.id = Get_Pk(list.fk_c500.ToString(), list.id.ToString() + list.adt_nat_rec_cofins);
                // Writes fk_C500 from the invoice id; fk_c500 itself is left as read.
                list.fk_C500 = Get_Fk(list.fk_c500.ToString());
                return;
            });

            return resultado;
        }
    }
}
