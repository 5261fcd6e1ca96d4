/*
 * Builds the two PIS/COFINS registers for outgoing documents of models 55 and 65 by grouping the
 * company's document items into totals, excluding CFOPs 5929 and 6929. GetRegistroC180 groups by
 * model, product and NCM. GetRegistroC181 groups by PIS CST, product and CFOP. Both run their SQL
 * through GetDataDapper and then replace each row's keys with Get_Pk and Get_Fk. C181 rows point
 * to C180 rows through the product id text.
 */
using System.Linq;
using FenteDex.Library;
using FenteDex.EFLibrary;
namespace FenteDex.Repository.LivrosFiscais
{
    /// <summary>
    /// Sped - Contribuições
    /// </summary> 
    public partial class SpedRepositoryPisCofins : SpedRepositoryBase
    {
        private dynamic GetRegistroC180()
        {
            // Each row is one model, product and NCM combination. MIN and MAX of the emission time
            // give the first and last document dates in that group. The product id doubles as the
            // row id and cod_item.
            string SQL = "SELECT CAST(dpr.prd01_id AS VARCHAR(60)) AS id " +
                ",0 AS fk_C010 " +
                ",'" + this.propRegistro + "' AS reg " +
                ",din.dfe01_modelo AS cod_mod " +
                ",MIN(din.dfe01_datahoraemissao) AS dt_doc_ini " +
                ",MAX(din.dfe01_datahoraemissao) AS dt_doc_fin " +
                ",CAST(dpr.prd01_id AS VARCHAR(60)) AS cod_item " +
                ",dpr.dfe03_codigoncm AS cod_ncm " +
                ",NULL AS ex_ipi " +
                ",SUM(dpr.dfe03_totalliquido) AS vl_tot_item " +

                "FROM dbo.dfe01_informacoes din " +
                "INNER JOIN dbo.dfe03_produtos dpr ON dpr.dfe01_id = din.dfe01_id " +
                "WHERE " +
                "(din.ent01_empresaid = '" + this.propEmpresaId + "') AND " +//EMPRESA
                "(dpr.dfe03_codigocfop NOT IN ('5929', '6929')) " + //FILTRO PADRAO
                this.GetDataDF(enum_TipoDFe.saida, "'55','65'") +//DATA
                this.GetOrigemDF(enum_TipoDFe.saida, "", true) +//ORIGEM DF
                " GROUP BY din.dfe01_modelo " +
                ",dpr.prd01_id " +
                ",dpr.dfe03_codigoncm ";

            // fk_C010 arrives as 0 and is overwritten for every row below.
            var source = GetDataDapper(SQL);

            // A null result skips key assignment and is returned as null.
            source?.ToList().ForEach(a =>
            {
                // The raw product id is read before being overwritten, so Get_Pk receives the
                // product id text.
                a.id = Get_Pk(a.id.ToString());
                a.fk_C010 = Get_Fk();
            });

            return source;
        }

        private dynamic GetRegistroC181()
        {
            // The same CST expression is the id, cst_pis and the first GROUP BY term. Base and
            // value are summed and the rate is averaged, so two items with bases 100 and 50 give
            // vl_bc_pis 150.
            string SQL = "SELECT " + this.GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Cst, enum_Fn_Tributo.Pis, false) + " AS id " +
                ",CAST(dpr.prd01_id AS VARCHAR(60)) AS fk_C180 " +
                ",'" + this.propRegistro + "' AS reg " +
                "," + this.GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Cst, enum_Fn_Tributo.Pis, false) + " AS cst_pis " +
                ",dpr.dfe03_codigocfop AS cfop " +
                ",SUM(dpr.dfe03_totalbruto) AS vl_item " +
                ",SUM(dpr.dfe03_valordesconto) AS vl_desc " +
                ",SUM(" + this.GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.BaseCalculo, enum_Fn_Tributo.Pis, true) + ") AS vl_bc_pis " +
                ",AVG(" + this.GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Aliquota, enum_Fn_Tributo.Pis, true) + ") AS aliq_pis " +
                ",NULL AS quant_bc_pis " +
                ",NULL AS aliq_pis_quant " +
                ",SUM(" + this.GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Valor, enum_Fn_Tributo.Pis, true) + ") AS vl_pis " +
                ",'" + this.GetCodigoCta(enum_TipoContas.saida) + "' AS cod_cta " +

                "FROM dbo.dfe01_informacoes din " +
                "INNER JOIN dbo.dfe03_produtos dpr ON dpr.dfe01_id = din.dfe01_id " +
                "WHERE " +
                "(din.ent01_empresaid = '" + this.propEmpresaId + "') AND " +//EMPRESA
                "(dpr.dfe03_codigocfop NOT IN ('5929', '6929')) " + //FILTRO PADRAO
                this.GetDataDF(enum_TipoDFe.saida, "'55','65'") +//DATA
                this.GetOrigemDF(enum_TipoDFe.saida, "", true) +//ORIGEM DF
                " GROUP BY " + this.GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Cst, enum_Fn_Tributo.Pis, false) +
                ",dpr.prd01_id" +
                ",dpr.dfe03_codigocfop";

            var source = GetDataDapper(SQL);

            source?.ToList().ForEach(a =>
            {
                // Both raw values are read here before fk_C180 is replaced next. Swapping these
                // lines would pass the transformed key to Get_Pk.
                a.id = Get_Pk(a.fk_C180.ToString(), a.id.ToString());
                a.fk_C180 = Get_Fk(a.fk_C180.ToString());
            });

            return source;
        }
    }
}
