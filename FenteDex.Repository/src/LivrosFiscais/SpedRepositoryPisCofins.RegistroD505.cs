/*
 * Builds the rows of the COFINS D505 record for entry documents and checks whether any fiscal
 * movement exists. GetRegistroD505 nests an aggregate query inside a second one, runs it through
 * GetDataDapper, then rewrites each row's keys so that it points at its parent D500 document. The
 * outer query relies on GetCodigoCredito to fill an empty nature-of-revenue code. The COFINS rate
 * and the account code are placed into the SQL as literals, so the queries depend on the
 * repository's current company and tax settings.
 */
using System;
using System.Linq;
using System.Web;
using FenteDex.EFLibrary;
using FenteDex.BaseModels;
using FenteDex.BaseModels.LivrosFiscais;
using FenteDex.BaseModels.Entidades;
using FenteDex.Library.Helpers;
using FenteDex.BaseModels.Produtos;
using System.Web.Http;
using Dapper;
using System.Data.SqlClient;
using FenteDex.Library.Extensions;
using FenteDex.Repository.Cadastros;
using FenteDex.BaseModels.Cadastros;
using static FenteDex.Repository.LivrosFiscais.SpedRepositoryPisCofins;

namespace FenteDex.Repository.LivrosFiscais
{
    /// <summary>
    /// Exposes methods to manipulate SpedRepositoryPisCofins
    /// </summary>
    /// <description>
    /// <para> 
    /// Expoe os métodos para a interface com o banco de dados referente a 
    /// SpedRepositoryPisCofins
    /// </para>
    /// </description>
    public partial class SpedRepositoryPisCofins : SpedRepositoryBase
    {
        #region Métodos Privados

        private object GetRegistroD505()
        {
            // The inner query makes one row per document, nature-of-credit base, revenue nature
            // and CST, summing the product values and averaging the rate. Model '06' maps
            // nat_bc_cred to '04' and any other model to '13'. It keeps only this company's entry
            // documents that pass the tax, date and origin filters; the date filter is given the
            // codes '21' and '22'.
            string sql = "SELECT " +
                            $"{GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Cst, enum_Fn_Tributo.Cofins)} AS id " +
                            $",din.dfe01_id AS fk_D500" +
                            $",'{propRegistro}' AS reg " +
                            $",{GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Cst, enum_Fn_Tributo.Cofins)} AS cst_cofins " +
                            $",SUM(dpr.dfe03_totalliquido) AS vl_item " +
                            $",(CASE WHEN (din.dfe01_modelo = '06') THEN '04' ELSE '13' END) AS nat_bc_cred " +
                            $",SUM({GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.BaseCalculo, enum_Fn_Tributo.Cofins, true)}) AS vl_bc_cofins " +
                            $",AVG({GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Aliquota, enum_Fn_Tributo.Cofins, true)}) AS aliq_cofins " +
                            $",SUM({GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Valor, enum_Fn_Tributo.Cofins, true)}) AS vl_cofins " +
                            $",'{GetCodigoCta(eTipo: enum_TipoContas.entrada)}' AS cod_cta " +
                            $",{GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.NatRec, enum_Fn_Tributo.Cofins)} AS adt_nat_rec_cofins " +
                        "FROM dbo.dfe01_informacoes din " +
                            "INNER JOIN dbo.dfe03_produtos dpr ON dpr.dfe01_id = din.dfe01_id " +
                        $"WHERE (din.ent01_empresaid = '{propEmpresaId}') {GetWhere_Tributacao(enum_Fn_IdSped.PisCofins, enum_Fn_Tributo.Cofins)} {GetDataDF(enum_TipoDFe.entrada, "'21','22'")} {GetOrigemDF(enum_TipoDFe.entrada)} " +
                        $"GROUP BY din.dfe01_id,(CASE WHEN (din.dfe01_modelo = '06') THEN '04' ELSE '13' END),{GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.NatRec, enum_Fn_Tributo.Cofins)},{GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Cst, enum_Fn_Tributo.Cofins)} ";

            // The outer query regroups the inner rows and sums their values again. Because
            // aliq_cofins is a grouping key, rows for the same document and CST whose averaged
            // rates differ stay separate. The raw revenue-nature code is replaced by
            // GetCodigoCredito's fallback.
            sql = "SELECT list.id" +
                            ",list.fk_D500" +
                            ",list.reg " +
                            ",list.cst_cofins " +
                            ",SUM(list.vl_item) AS vl_item " +
                            ",list.nat_bc_cred " +
                            ",SUM(list.vl_bc_cofins) AS vl_bc_cofins " +
                            ",list.aliq_cofins " +
                            ",SUM(list.vl_cofins) AS vl_cofins " +
                            ",list.cod_cta " +
                            $",{GetCodigoCredito("list", enum_Fn_Tipo.Cofins)} AS adt_nat_rec_cofins " +
                        $"FROM ({sql}) AS list GROUP BY list.id,list.fk_D500,list.reg ,list.cst_cofins ,list.nat_bc_cred ,list.aliq_cofins ,list.adt_nat_rec_cofins,list.cod_cta ";

            var list = GetDataDapper(sql);
            // A null result is skipped, and the method then returns null.
            list?.ToList().ForEach(x =>
            {
                // The primary key must be built before fk_D500 is overwritten, because Get_Pk
                // needs the original document id.
                x.id = Get_Pk(x.fk_D500.ToString(), x.id.ToString());
                x.fk_D500 = Get_Fk(x.fk_D500.ToString());
            });

            return list;
        }

        private bool IsExistMovimento(string modelo = null)
        {
            // TOP(1) COUNT yields a single count row. When modelo is given, documents of that
            // model are excluded. Single quotes are doubled so the value stays a valid SQL
            // literal.
            string sql = $"SELECT TOP(1) COUNT(di.dfe01_id) AS Contador " +
                            $"FROM {GetDocumentosFiscais_TSQL(propTributosPisCofins, propEmpresaId).Replace("{INNER JOIN}", String.Empty)} " +
                            $"{(String.IsNullOrEmpty(modelo) ? String.Empty : $"AND (di.dfe01_modelo != '{modelo.Replace("'", "''")}') ")}";

            var list = GetDataDapper<long>(sql);
            // The method returns false when the query gives no result or the count is zero.
            return list == null ? false : list.Any(x => x > 0);
        }

        private string GetCodigoCredito(string alias, enum_Fn_Tipo tipo)
        {
            var nome = tipo == enum_Fn_Tipo.Pis ? "pis" : "cofins";
            // The configured rate is formatted with two decimals so it can be compared as a SQL
            // numeric literal.
            var aliquota = (tipo == enum_Fn_Tipo.Pis ? propAliquotaPis : propAliquotaCofins).FormatValue(2);

            // An existing code is kept. An empty code becomes '101' when the rate equals the
            // configured one or is above zero, and otherwise stays empty. For example, with a rate
            // of 7.60 and an empty code the result is '101'; with a rate of 0 it is ''.
            return $"(CASE WHEN ({alias}.adt_nat_rec_{nome} = '') THEN (CASE WHEN ({alias}.aliq_{nome} = {aliquota}) THEN '101' WHEN ({alias}.aliq_{nome} > 0) THEN '101' ELSE '' END) ELSE {alias}.adt_nat_rec_{nome} END)";
        }

        #endregion
    }
}
