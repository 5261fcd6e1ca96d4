/*
 * Builds rows for several SPED PIS/COFINS registers from the fiscal documents of the company in
 * propEmpresaId. Each method gets a document query from GetDocumentosFiscais_TSQL, fills its
 * "{INNER JOIN}" placeholder, wraps it in a SELECT with extra filters and a GROUP BY, and runs it
 * with GetDataDapper. For 0190, 0200 and 0206, the ids found are then used to load units or
 * products from ModelContext. 0450 and A100 project the query rows directly. Each row carries a
 * key from Get_Pk, a parent key from Get_Fk and the current value of propRegistro, so that
 * property must hold the register being built when the rows are produced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data;

namespace FenteDex.Repository.LivrosFiscais
{
    public partial class SpedRepositoryPisCofins : SpedRepositoryBase
    {
        /// <summary>
        /// REGISTRO 0190: IDENTIFICAÇÃO DAS UNIDADES DE MEDIDA      
        /// </summary>
        private object GetRegistro0190()
        {
            //Monta os códigos unidade de medida usados
            List<string> Ids = new List<string>();

            // The fragment starts after FROM and ends inside a WHERE clause, so the "AND" filter
            // appended below adds to its conditions.
            string SQL = GetDocumentosFiscais_TSQL(propTributosPisCofins, propEmpresaId, SpedRepositoryBase.enum_TipoDFe.todas);
            // Units need no extra joins, so the placeholder is removed instead of being left in
            // the SQL text.
            SQL = SQL.Replace("{INNER JOIN}", string.Empty);
            // Documents of model '65' are left out, and GROUP BY returns each unit id once.
            SQL = @"
SELECT dp.cad01_id AS UnidadeMedidaId FROM " + SQL + @"AND (di.dfe01_modelo != '65') GROUP BY dp.cad01_id";

            // The SQL already groups, so this LINQ GroupBy removes duplicates a second time. Ids
            // then feeds the Contains filter, which keeps only the units used in the documents.
            Ids.AddRange(GetDataDapper<string>(SQL)?.GroupBy(a => a).Select(a => a.Key)?.ToList());
            //Montar retorno
            return (from a in (from a in base.ModelContext.UnidadesDeMedida where Ids.Contains(a.Id) select a).ToList()
                    select new
                    {
                        // The unit id is used both as the key and as COD_UNID.
                        Reg_Pk = Get_Pk(a.Id),
                        Reg_Fk = Get_Fk(),
                        Reg = propRegistro,
                        COD_UNID = a.Id,
                        DESCR = a.Descricao
                    }).ToList();
        }

        /// <summary>
        /// REGISTRO 0200: TABELA DE IDENTIFICAÇÃO DO ITEM (PRODUTOS E SERVIÇOS)
        /// </summary>
        private object GetRegistro0200()
        {
            //Carrega os códigos de produtos usados
            List<int> Ids = new List<int>();

            // This query has the same shape as the one in GetRegistro0190, but it selects the
            // product id instead of the unit.
            string SQL = GetDocumentosFiscais_TSQL(propTributosPisCofins, propEmpresaId, SpedRepositoryBase.enum_TipoDFe.todas);
            SQL = SQL.Replace("{INNER JOIN}", string.Empty);
            SQL = @"
SELECT dp.prd01_id AS ProdutoId FROM " + SQL + @"AND (di.dfe01_modelo != '65') GROUP BY dp.prd01_id";

            // Ids holds distinct product ids, and the query below groups them again before calling
            // Contains.
            Ids.AddRange(GetDataDapper<int>(SQL)?.GroupBy(a => a).Select(a => a.Key)?.ToList());

            //Montar retorno
            return (from a in (from a in base.ModelContext.Produtos where (from b in Ids group b by b into grp select grp.Key).ToList().Contains(a.Id) select a).ToList()
                    select new
                    {
                        // The product id as text is the key, and GetRegistro0206 passes the same
                        // text to Get_Fk. TIPO_ITEM falls back to "0" when TipoSped is null or
                        // empty. COD_BARRA is null when the product has no GTIN. ALIQ_ICMS is 0
                        // when there is no tax class, tax or rate.
                        Reg_Pk = Get_Pk(a.Id.ToString()),
                        Reg_Fk = Get_Fk(),
                        Reg = propRegistro,
                        COD_ITEM = a.Id.ToString(),
                        DESCR_ITEM = a.Descricao,
                        COD_BARRA = a.GTINs?.FirstOrDefault()?.Id,
                        COD_ANT_ITEM = string.Empty,
                        UNID_INV = a.UnidadeMedidaId,
                        TIPO_ITEM = string.IsNullOrEmpty(a.TipoSped) ? "0" : a.TipoSped,
                        COD_NCM = a.CodigoNCM,
                        EX_IPI = string.Empty,
                        COD_GEN = string.Empty,
                        COD_LST = string.Empty,
                        ALIQ_ICMS = a.ClassificacaoFiscal?.Tributos?.FirstOrDefault()?.Aliquota ?? 0,
                        CEST = a.CodigoCEST
                    }).ToList();
        }

        /// <summary>
        /// REGISTRO 0206: CÓDIGO DE PRODUTO CONFORME TABELA PUBLICADA PELA ANP
        /// </summary>
        private object GetRegistro0206()
        {
            //Monta os códigos de produtos usados
            List<int> Ids = new List<int>();

            // These joins keep only products whose group's product type has tip10_id 'CMB', so the
            // ids found are a subset of those used by GetRegistro0200.
            string SQL = GetDocumentosFiscais_TSQL(propTributosPisCofins, propEmpresaId, SpedRepositoryBase.enum_TipoDFe.todas).Replace("{INNER JOIN}", @"
                INNER JOIN prd01_produtos pr ON pr.prd01_id = dp.prd01_id 
                INNER JOIN prd03_grupos pg ON pg.prd03_id = pr.prd03_id 
                INNER JOIN tip04_produtos tp ON (tp.tip04_id = pg.tip04_id) AND (tp.tip10_id = 'CMB')");

            SQL = @"
SELECT dp.prd01_id AS ProdutoId FROM " + SQL + @"AND (di.dfe01_modelo != '65') GROUP BY dp.prd01_id";

            // The query below then drops products whose CodigoANP is null.
            Ids.AddRange(GetDataDapper<int>(SQL)?.GroupBy(a => a).Select(a => a.Key)?.ToList());
            //Montar retorno
            return (from a in (from a in base.ModelContext.Produtos where (from b in Ids group b by b into grp select grp.Key).ToList().Contains(a.Id) && !(a.CodigoANP == null) select a).ToList()

                           group a by new { a.CodigoANP, a.Id } into grp

                           select new
                           {
                               // Grouping by CodigoANP and Id gives one row per product, because
                               // Id is part of the key. Two products with the same ANP code give
                               // two rows that pass the same value to Get_Pk.
                               Reg_Pk = Get_Pk(grp.Key.CodigoANP),
                               Reg_Fk = Get_Fk(grp.Key.Id.ToString()),
                               Reg = propRegistro,
                               COD_PROD = grp.Key.CodigoANP
                           }).ToList();
        }
        /// <summary>
        /// REGISTRO 0450: TABELA DE INFORMAÇÃO COMPLEMENTAR DO DOCUMENTO FISCAL (CÓDIGO 01, 1B, 04 E 55)
        /// </summary>
        private object GetRegistro0450()
        {
            // The document id is written in hexadecimal with six digits, as in GetCodInf: id 123
            // becomes "00007B" and id 1234567 becomes "12D687".
            string SQL = $@"

SELECT RIGHT(FORMAT(di.dfe01_id, 'X6'),6) AS id,di.dfe01_tipooperacao AS tipo ,di.dfe01_informacoesContribuinte AS inf
FROM " + GetDocumentosFiscais_TSQL(propTributosPisCofins, propEmpresaId, SpedRepositoryBase.enum_TipoDFe.todas, false).Replace("{INNER JOIN}", string.Empty) + @"
AND " + GetCodInf("di", true) + @"
GROUP BY di.dfe01_id,di.dfe01_tipooperacao,di.dfe01_informacoesContribuinte";

            // The key combines operation type and padded id; CNT_NUM_DOC is the padded id alone,
            // the code C110 gives the document.
            var retorno = GetDataDapper<dynamic>(SQL).Select(a => new
            {
                Reg_Pk = Get_Pk(a.tipo, a.id),
                Reg_Fk = Get_Fk(),
                Reg = propRegistro,
                CNT_NUM_DOC = a.id,
                TEXTO = a.inf
            });
            // The Select is not materialized, so the projection runs only when the caller
            // enumerates the result. That includes the calls to Get_Pk and the read of
            // propRegistro.
            return retorno;
        }
        
        
        /// <summary>
        /// REGISTRO A100: DOCUMENTOS - NOTA FISCAL DE SERVIÇO (CÓDIGO 01), NOTA FISCAL DE SERVIÇO AVULSA (CÓDIGO 1B), NOTA FISCAL DE PRODUTOR (CÓDIGO 04) E NOTA FISCAL DE SERVIÇOS DE TELECOMUNICAÇÃO (CÓDIGO 21)       
        /// </summary>
        private object GetRegistroA100()
        {
            // Only outgoing (saida) documents are read here, and false is passed as the fourth
            // argument, as in GetRegistro0450.
            string SQL = GetDocumentosFiscais_TSQL(propTributosPisCofins, propEmpresaId, SpedRepositoryBase.enum_TipoDFe.saida, false);
            SQL = SQL.Replace("{INNER JOIN}", string.Empty);
            // Only model '99' documents are kept, with one row per document id.
            SQL = @"
SELECT di.dfe01_id AS id,di.dfe01_modelo AS modelo FROM " + SQL + @"AND (di.dfe01_modelo = '99') GROUP BY di.dfe01_id,di.dfe01_modelo";
            // Every field except Reg_Pk, Reg_Fk and Reg is an empty string, so each document
            // yields a row with blank values.
            return GetDataDapper<dynamic>(SQL).Select(a =>
                new
                {
                    Reg_Pk = Get_Pk(
                        a.id.ToString()
                    ),
                    Reg_Fk = Get_Fk(),
                    Reg = propRegistro,
                    IND_OPER = string.Empty,
                    IND_EMIT = string.Empty,
                    COD_PART = string.Empty,
                    COD_SIT = string.Empty,
                    SER = string.Empty,
                    NUM_DOC = string.Empty,
                    CHV_NFSE = string.Empty,
                    DT_DOC = string.Empty,
                    DT_EXE_SERV = string.Empty,
                    VL_DOC = string.Empty,
                    IND_PGTO = string.Empty,
                    VL_DESC = string.Empty,
                    VL_BC_PIS = string.Empty,
                    VL_PIS = string.Empty,
                    VL_BC_COFINS = string.Empty,
                    VL_COFINS = string.Empty,
                    VL_PIS_RET = string.Empty,
                    VL_COFINS_RET = string.Empty,
                    VL_ISS = string.Empty
                }
            ).ToList();
        }
    }
}
