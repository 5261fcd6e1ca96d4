/*
 * Builds and runs the SQL for the PIS rows of record D501, taken from inbound documents of this
 * company. An inner query totals each document's products per CST and credit-nature expressions.
 * An outer query totals those rows again. Each returned row then gets its id and fk_D500 rewritten
 * into keys.
 */
using System.Linq;

namespace FenteDex.Repository.LivrosFiscais
{
    public partial class SpedRepositoryPisCofins : SpedRepositoryBase
    {
        private object GetRegistroD501()
        {
            // The inner query groups by document id, credit nature and the NatRec and CST
            // expressions. Value and base are summed, and the rate is averaged. For example, a
            // document of model '06' gets nat_bc_cred '04', and any other model gets '13'. The
            // same CASE is repeated in GROUP BY because SQL cannot group by the select alias.
            string sqlRaiz = " SELECT "
                     + GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Cst, enum_Fn_Tributo.Pis) + " AS id "
                     + ",din.dfe01_id AS fk_D500"
                     + ",'" + propRegistro + "' AS reg "
                     + "," + GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Cst, enum_Fn_Tributo.Pis) + " AS cst_pis "
                     + ",SUM(dpr.dfe03_totalliquido) AS vl_item "
                     + ",(CASE WHEN (din.dfe01_modelo = '06') THEN '04' ELSE '13' END) AS nat_bc_cred "
                     + ",SUM(" + GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.BaseCalculo, enum_Fn_Tributo.Pis, true) + ") AS vl_bc_pis "
                     + ",AVG(" + GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Aliquota, enum_Fn_Tributo.Pis, true) + ") AS aliq_pis "
                     + ",SUM(" + GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Valor, enum_Fn_Tributo.Pis, true) + ") AS vl_pis "
                     + ",'" + GetCodigoCta(enum_TipoContas.entrada) + "' AS cod_cta "
                     + "," + GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.NatRec, enum_Fn_Tributo.Pis) + " AS adt_nat_rec_pis "
                     + " FROM dbo.dfe01_informacoes din "
                     + " INNER JOIN dbo.dfe03_produtos dpr ON dpr.dfe01_id = din.dfe01_id "
                     + " WHERE " + string.Format("(din.ent01_empresaid = '{0}') ", propEmpresaId)
                     + GetWhere_Tributacao(enum_Fn_IdSped.PisCofins, enum_Fn_Tributo.Pis) + " "
                     + GetDataDF(enum_TipoDFe.entrada, "'21','22'")
                     + GetOrigemDF(enum_TipoDFe.entrada, "", true)
                     + " GROUP BY din.dfe01_id,(CASE WHEN (din.dfe01_modelo = '06') THEN '04' ELSE '13' END)"
                     + "," + GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.NatRec, enum_Fn_Tributo.Pis) + "," + GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Cst, enum_Fn_Tributo.Pis) + " ";

            // Modificação abaixo para somar os mesmos itens de mesma natureza de crédito de digitada

            sqlRaiz = " SELECT list.id "
                     + " ,list.fk_D500"
                     + " ,list.reg "
                     + " ,list.cst_pis "
                     + " ,SUM(list.vl_item) AS vl_item "
                     + " ,list.nat_bc_cred "
                     + " ,SUM(list.vl_bc_pis) AS vl_bc_pis "
                     + " ,list.aliq_pis "
                     + " ,SUM(list.vl_pis) AS vl_pis "
                     + " ,list.cod_cta "
                     + "," + GetCodigoCredito("list", enum_Fn_Tipo.Pis) + " AS adt_nat_rec_pis "
                     + " FROM (" + sqlRaiz + ") AS list "
                     + " GROUP BY list.id "
                     + " ,list.fk_D500"
                     + " ,list.reg "
                     + " ,list.cst_pis "
                     + " ,list.nat_bc_cred "
                     + " ,list.aliq_pis "
                     + " ,list.adt_nat_rec_pis,list.cod_cta ";

            // The query sent here is the outer query. It sums vl_item, vl_bc_pis and vl_pis, but
            // keeps aliq_pis as a grouping key, so rows whose averaged rates differ are not
            // merged.
            var listaTodos = GetDataDapper(sqlRaiz);
            // The null-conditional skips the key rewrite when no result set came back.
            listaTodos?.ToList().ForEach(f =>
            {
                // The id is built from the raw document id, so it must run before the next line
                // replaces fk_D500.
                f.id = Get_Pk(f.fk_D500.ToString(), f.id.ToString());
                f.fk_D500 = Get_Fk(f.fk_D500.ToString());
            });

            // The result may be null if GetDataDapper returned nothing.
            return listaTodos;

        }
    }
}
