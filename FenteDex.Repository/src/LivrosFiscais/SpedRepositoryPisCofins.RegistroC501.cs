/*
 * Builds and runs the query for the C501 PIS lines linked to C500 documents. An inner query totals
 * each entry document's items per CST, nature of receipt and credit base code. An outer query
 * re-totals those rows. Each returned row's id and fk_C500 are then rewritten through Get_Pk and
 * Get_Fk.
 */
using Dapper;
using System.Linq;

namespace FenteDex.Repository.LivrosFiscais
{
    public partial class SpedRepositoryPisCofins : SpedRepositoryBase
    {
        #region Registro C500 Nota Fiscal (exceto modelo 21 e 22)
        #region Registro C501 Pis
        private dynamic GetRegistroC501()
        {
            
            // Restricted to the company, PIS taxation, entry documents of models '06', '28' and
            // '29', and the origin filter. Model '06' maps nat_bc_cred to '04' and other models to
            // '13'. The rate is averaged, not summed: a group with item rates 1.65 and 0.65 yields
            // aliq_pis 1.15.
            string strSQL =
            "SELECT " +
                   GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Cst, enum_Fn_Tributo.Pis) + " AS id " +
                  ",din.dfe01_id AS fk_c500" +
                  ",'" + propRegistro + "' AS reg " +
                  "," + GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Cst, enum_Fn_Tributo.Pis) + " AS cst_pis " +
                  ",SUM(dpr.dfe03_totalliquido) AS vl_item " +                   
                  ",(CASE WHEN (din.dfe01_modelo = '06') THEN '04' ELSE '13' END) AS nat_bc_cred " +
                  ",SUM(" + GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.BaseCalculo, enum_Fn_Tributo.Pis, true) + ") AS vl_bc_pis " +
                  ",AVG(" + GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Aliquota, enum_Fn_Tributo.Pis, true) + ") AS aliq_pis " +
                  ",SUM(" + GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Valor, enum_Fn_Tributo.Pis, true) + ") AS vl_pis " +
                  ",'"+GetCodigoCta(enum_TipoContas.entrada)+"' AS cod_cta "+
                  "," + GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.NatRec, enum_Fn_Tributo.Pis) + " AS adt_nat_rec_pis " +
             "FROM dbo.dfe01_informacoes din " +
             "INNER JOIN dbo.dfe03_produtos dpr ON dpr.dfe01_id = din.dfe01_id " +
            "WHERE " + $"(din.ent01_empresaid = '{propEmpresaId}') " + 
                  GetWhere_Tributacao(enum_Fn_IdSped.PisCofins, enum_Fn_Tributo.Pis) + " " +
                  GetDataDF(enum_TipoDFe.entrada, "'06','28','29'") +
                  GetOrigemDF(enum_TipoDFe.entrada, "", true) +

            " GROUP BY din.dfe01_id" +
                    " ,(CASE WHEN (din.dfe01_modelo = '06') THEN '04' ELSE '13' END)" +
                    ","+ GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.NatRec, enum_Fn_Tributo.Pis) +
                    ","+ GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Cst, enum_Fn_Tributo.Pis) + "";
            
            // Wraps the inner query and merges rows sharing every grouped column, including the
            // averaged rate, summing only the amounts. adt_nat_rec_pis is grouped on its inner
            // value but output through GetCodigoCredito.
            strSQL =
             "SELECT list.id " +
            ",list.fk_c500" +
            ",list.reg " +
            ",list.cst_pis " +
            ",SUM(list.vl_item) AS vl_item " +
            ",list.nat_bc_cred " +
            ",SUM(list.vl_bc_pis) AS vl_bc_pis " +
            ",list.aliq_pis " +
            ",SUM(list.vl_pis) AS vl_pis " +
            ",list.cod_cta "+
            "," + GetCodigoCredito("list", enum_Fn_Tipo.Pis) + " AS adt_nat_rec_pis " +
          "FROM (" + strSQL + ") AS list " +
           "GROUP BY " +
             "list.id " +
            ",list.fk_c500" +
            ",list.reg " +
            ",list.cst_pis " +
            ",list.nat_bc_cred " +
            ",list.aliq_pis " +
            ",list.adt_nat_rec_pis" +
            ",list.cod_cta ";

            var listSpedRegistroC500PIS = GetDataDapper(strSQL);            
            // On a null result, no rows are touched and null is returned.
            listSpedRegistroC500PIS?.ToList().ForEach(a =>
            {
                // The key is composed from document id, CST and nature code, so it must run before
                // fk_C500 and id are replaced.
                a.id = Get_Pk(a.fk_c500.ToString(), a.id.ToString(), a.adt_nat_rec_pis.ToString());
                a.fk_C500 = Get_Fk(a.fk_c500.ToString());
            });

            return listSpedRegistroC500PIS;
        }
        #endregion Registro C501 Pis
        #endregion Registro C500 Nota Fiscal (exceto modelo 21 e 22)
    }
}
