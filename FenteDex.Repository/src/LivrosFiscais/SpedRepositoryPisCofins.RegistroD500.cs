/*
 * Builds the SQL that reads the D500 rows of the PIS/COFINS SPED from entry fiscal documents of
 * the current company, one row per document with product values summed, and runs it through
 * GetDataDapper. Filters, participant code, document situation, information code and tax amounts
 * come from helper methods of the base class that return SQL fragments. Each returned row then has
 * its id, D010 key and document number rewritten before the rows are returned.
 */
using Dapper;
using System.Linq;
using static FenteDex.Repository.LivrosFiscais.SpedRepositoryBase;
using System.Dynamic;
using System.Web.Http;

namespace FenteDex.Repository.LivrosFiscais
{
    public partial class SpedRepositoryPisCofins : SpedRepositoryBase
    { 

        /// <summary>
        /// Returns the dynamic rows from GetDataDapper, or its null result unchanged.
        /// </summary>
        private object GetRegistroD500()
        {
            // ind_oper and ind_emit are complementary: tipooperacao 'S' gives 1 and 0, any other
            // value gives 0 and 1. OUTER APPLY TOP 1 takes a single address per entity without an
            // ORDER BY, and still keeps documents with no address row. Each non-aggregated select
            // expression is repeated in GROUP BY, so adding a column means adding it there too, or
            // the query fails. vl_serv and vl_serv_nt both sum totalbruto. The INNER JOIN drops
            // documents that have no product rows.
            string sqlRegD400 = "SELECT "
                                + "din.dfe01_id AS id , "
                                + "0 AS fk_d010, "
                                + $"'{propRegistro}' AS reg , "
                                + "(CASE WHEN (din.dfe01_tipooperacao = 'S') THEN 1 ELSE 0 END) AS ind_oper , "
                                + "(CASE WHEN (din.dfe01_tipooperacao = 'S') THEN 0 ELSE 1 END) AS ind_emit , "
                                + $"{GetCodPart("din", "en", "ende")} AS cod_part, "
                                + "din.dfe01_modelo AS cod_mod , "
                                + $"{GetSituacaoDF()} AS cod_sit , "
                                + "din.dfe01_serie AS ser , "
                                + "NULL AS sub , "
                                + "din.dfe01_numero AS num_doc , "
                                + "din.dfe01_datahoraemissao AS dt_doc , "
                                + "din.dfe01_datahorachegada AS dt_a_p , "
                                + "SUM(dpr.dfe03_totalliquido) AS vl_doc , "
                                + "SUM(dpr.dfe03_valordesconto) AS vl_desc , "
                                + "SUM(dpr.dfe03_totalbruto) AS vl_serv , "
                                + "SUM(dpr.dfe03_totalbruto) AS vl_serv_nt , "
                                + "NULL AS vl_terc , "
                                + "SUM(dpr.dfe03_valoroutras) AS vl_da , "
                                + $"SUM({GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.BaseCalculo, enum_Fn_Tributo.Icms, true, false, false)}) AS vl_bc_icms , "
                                + $"SUM({GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Valor, enum_Fn_Tributo.Icms, true, false, false)}) AS vl_icms , "
                                + $"{GetCodInf("din", false)} AS cod_inf , "
                                + $"SUM({GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Valor, enum_Fn_Tributo.Pis, true, false, false)}) AS vl_pis , "
                                + $"SUM({GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Valor, enum_Fn_Tributo.Cofins, true, false, false)}) AS vl_cofins  "
                                + "FROM dbo.dfe01_informacoes din "
                                + "INNER JOIN dbo.dfe03_produtos dpr ON dpr.dfe01_id = din.dfe01_id "
                                + "LEFT JOIN dbo.ent10_nominais AS en ON en.ent10_id = din.ent10_id "
                                + "OUTER APPLY (SELECT TOP 1 e12.* FROM dbo.ent12_nominaisenderecos e12 WHERE e12.ent10_id = en.ent10_id) AS ende "
                                + "WHERE "
                                + $"(din.ent01_empresaid = '{propEmpresaId}') "
                                + $"{GetWhere_Tributacao(enum_Fn_IdSped.PisCofins, enum_Fn_Tributo.Nenhum)} "
                                + $"{GetDataDF(enum_TipoDFe.entrada, "'21','22'")} "
                                + $"{GetOrigemDF(enum_TipoDFe.entrada, "", true)} "
                                + "GROUP BY din.dfe01_id "
                                + ",(CASE WHEN (din.dfe01_tipooperacao = 'S') THEN 1 ELSE 0 END),(CASE WHEN (din.dfe01_tipooperacao = 'S') THEN 0 ELSE 1 END) ,"
                                + $"{GetCodInf("din", false)} ,din.dfe01_modelo ,{GetSituacaoDF()}"
                                + ",din.dfe01_serie "
                                + ",din.dfe01_numero "
                                + ",din.dfe01_datahoraemissao "
                                + ",din.dfe01_datahorachegada "
                                + $",{GetCodPart("din", "en", "ende")} ";

            var Dado = GetDataDapper(sqlRegD400);
            var dados = Dado;
            // A null result skips the per-row rewriting.
            if (dados == null) return Dado;

            // The rewrite runs over a list built from the result, and Dado is still what gets
            // returned.
            dados.ToList().ForEach(item =>
            {

                // The key from the query is replaced by whatever Get_Pk builds from its string
                // form.
                item.id = Get_Pk(item.id.ToString());
                item.fk_D010 = Get_Fk();
                // ToString is called on num_doc, so this needs a non-null document number in every
                // row.
                item.num_doc = Get_RemoveSymbols(item.num_doc.ToString());
            });
            return Dado;
        }
    }
}
