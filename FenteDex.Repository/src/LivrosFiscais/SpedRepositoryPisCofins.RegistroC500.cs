/*
 * Builds and runs one SQL query that returns one row per incoming fiscal document of models '06',
 * '28' or '29' for the current company, with its net total, ICMS, PIS and COFINS summed over the
 * document's product lines. GetRegistroC500 composes the SQL from the helper methods on
 * SpedRepositoryBase and runs it with GetDataDapper. It then rewrites each row's id, fk_C010 and
 * num_doc before returning the rows.
 */
using System;
using System.Data.Entity;
using System.Linq;
using FenteDex.EFLibrary;
using FenteDex.Library;
using FenteDex.Repository.LivrosFiscais;

namespace FenteDex.Repository.LivrosFiscais
{
    public partial class SpedRepositoryPisCofins: SpedRepositoryBase
    {
        #region Registro C500  - PIS/COFINS
        /// <summary>
        /// Returns dynamic rows, or null when GetDataDapper yields null.
        /// </summary>
        private dynamic GetRegistroC500()
        {
            // Single quotes in the record code and company id are doubled so each value stays
            // inside one SQL string literal. OUTER APPLY with TOP 1 joins at most one address per
            // party, so product rows are not repeated and the sums are not inflated. Every
            // non-aggregated SELECT expression is repeated in GROUP BY, so the two lists must
            // change together.
            string query =
                "SELECT din.dfe01_id AS id " +
                ",0 AS fk_C010" +
                ",'" + Convert.ToString(this.propRegistro).Replace("'", "''") + "' AS reg " +
                "," + this.GetCodPart("din", "en", "ende", "") + " AS cod_part" +
                ",din.dfe01_modelo AS cod_mod " +
                "," + this.GetSituacaoDF("") + " AS cod_sit " +
                ",din.dfe01_serie AS ser " +
                ",NULL AS sub " +
                ",din.dfe01_numero AS num_doc " +
                ",din.dfe01_datahoraemissao AS dt_doc " +
                ",din.dfe01_datahorachegada AS dt_ent " +
                ",SUM(dpr.dfe03_totalliquido) AS vl_doc " +
                ",SUM(" + this.GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Valor, enum_Fn_Tributo.Icms, true, false, false) + ") AS vl_icms " +
                "," + this.GetCodInf("din", false) + " AS cod_inf " +
                ",SUM(" + this.GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Valor, enum_Fn_Tributo.Pis, true, false, false) + ") AS vl_pis " +
                ",SUM(" + this.GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Valor, enum_Fn_Tributo.Cofins, true, false, false) + ") AS vl_cofins " +
                ",din.dfe01_chaveacesso AS chv_doce " +
                "FROM dbo.dfe01_informacoes din " +
                "INNER JOIN dbo.dfe03_produtos dpr ON dpr.dfe01_id = din.dfe01_id " +
                "LEFT JOIN dbo.ent10_nominais AS en ON en.ent10_id = din.ent10_id " +
                "OUTER APPLY (SELECT TOP 1 * FROM dbo.ent12_nominaisenderecos e12 WHERE e12.ent10_id = en.ent10_id) ende " +
                "WHERE " + string.Format("(din.ent01_empresaid = '{0}') ", Convert.ToString(this.propEmpresaId).Replace("'", "''")) +
                    this.GetWhere_Tributacao(enum_Fn_IdSped.PisCofins, enum_Fn_Tributo.Nenhum) +
                    " " + this.GetDataDF(enum_TipoDFe.entrada, "'06','28','29'") +
                    this.GetOrigemDF(enum_TipoDFe.entrada, "", true) +
                    " GROUP BY din.dfe01_id " +
                    ",din.dfe01_datahoraemissao " +
                    ",din.dfe01_datahorachegada " +
                    "," + this.GetCodInf("din", false) +
                    ",din.dfe01_modelo," + this.GetSituacaoDF("") +
                    ",din.dfe01_serie " +
                    ",din.dfe01_numero " +
                    ",din.dfe01_chaveacesso " +
                    "," + this.GetCodPart("din", "en", "ende", "") + " ";

            // The rows' field names come from the SQL column aliases.
            var resultado = GetDataDapper(query);
            // The null-conditional skips the rewrite when there are no results.
            resultado?.ToList().ForEach(x =>
            {
                x.id = this.Get_Pk(x.id.ToString());
                x.fk_C010 = this.Get_Fk();
                // Document numbers are passed through Get_RemoveSymbols as strings.
                x.num_doc = this.Get_RemoveSymbols(x.num_doc.ToString());
            });
            return resultado;
        }
        #endregion
    }
}
