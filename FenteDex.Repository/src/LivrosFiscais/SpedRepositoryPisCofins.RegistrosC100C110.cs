/*
 * Builds the C100 and C110 registers of the PIS/COFINS SPED file by running SQL over the fiscal
 * document tables through GetDataDapper. C100 sums each document's product lines into one header
 * row per document and operation filter. C110 lists each document's contributor notes. After each
 * query, the code rewrites the row keys in place with Get_Pk and Get_Fk. C100 calls Get_Fk with no
 * argument, while C110 passes it the document id.
 */
using System;
using System.Linq;
using FenteDex.EFLibrary;
using Dapper;
using System.Data.SqlClient;
using FenteDex.Library;
using System.Data.Entity;

namespace FenteDex.Repository.LivrosFiscais
{
    public partial class SpedRepositoryPisCofins : SpedRepositoryBase
    {
        #region Registro C100

        private object GetRegistroC100()
        {
            // The doubled braces leave literal {dataDf} and {origemDf} markers in the text, which
            // are filled in later. Operation 'E' gives ind_oper 0, ind_emit 1, ind_pgto 2 and
            // takes the arrival date as dt_e_s. On 'E', ind_frt is 0 when the freight sum, with
            // nulls counted as 0, equals 0, and 1 otherwise. Other operations get ind_frt 9. CFOPs
            // 5929 and 6929 are left out. The GetSituacaoDF and GetCodPart expressions are
            // repeated in GROUP BY because they are selected without aggregation.
            string sql = 
$@"SELECT din.dfe01_id AS id 
,0 AS fk_C010
,'{this.propRegistro}' AS reg 
,(CASE WHEN (din.dfe01_tipooperacao = 'E') THEN 0 ELSE 1 END) AS ind_oper 
,(CASE WHEN (din.dfe01_tipooperacao = 'E') THEN 1 ELSE 0 END) AS ind_emit 
,{GetCodPart("din","en","ende")} AS cod_part
,din.dfe01_modelo AS cod_mod 
,{GetSituacaoDF()} AS cod_sit 
,din.dfe01_serie AS ser 
,din.dfe01_numero AS num_doc 
,din.dfe01_chaveacesso AS chv_nfe 
,din.dfe01_datahoraemissao AS dt_doc 
,(CASE WHEN (din.dfe01_tipooperacao = 'E') THEN din.dfe01_datahorachegada ELSE din.dfe01_datahoraemissao END) AS dt_e_s 
,SUM(dpr.dfe03_totalliquido) AS vl_doc 
,(CASE WHEN (din.dfe01_tipooperacao = 'E') THEN 2 ELSE 0 END) AS ind_pgto 
,SUM(dpr.dfe03_valordesconto) AS vl_desc 
,0 AS vl_abat_nt 
,SUM(dpr.dfe03_totalbruto) AS vl_merc 
,(CASE WHEN (din.dfe01_tipooperacao = 'E') THEN (CASE WHEN(SUM(ISNULL(dpr.dfe03_valorfrete, 0)) = 0) THEN 0 ELSE 1 END) ELSE 9 END) AS ind_frt 
,SUM(dpr.dfe03_valorfrete) AS vl_frt 
,SUM(dpr.dfe03_valorseguro) AS vl_seg 
,SUM(dpr.dfe03_valoroutras) AS vl_out_da 
,SUM({GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.BaseCalculo, enum_Fn_Tributo.Icms)}) AS vl_bc_icms 
,SUM({GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Valor, enum_Fn_Tributo.Icms)}) AS vl_icms 
,SUM({GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.BaseCalculo, enum_Fn_Tributo.IcmsSt)}) AS vl_bc_icms_st 
,SUM({GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Valor, enum_Fn_Tributo.IcmsSt)}) AS vl_icms_st 
,SUM({GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Valor, enum_Fn_Tributo.Ipi)}) AS vl_ipi 
,SUM({GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Valor, enum_Fn_Tributo.Pis)}) AS vl_pis 
,SUM({GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Valor, enum_Fn_Tributo.Cofins)}) AS vl_cofins 
,SUM({GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Valor, enum_Fn_Tributo.PisSt)}) AS vl_pis_st 
,SUM({GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Valor, enum_Fn_Tributo.CofinsSt)}) AS vl_cofins_st 
FROM dbo.dfe01_informacoes din
INNER JOIN dbo.dfe03_produtos dpr ON dpr.dfe01_id = din.dfe01_id 
LEFT JOIN dbo.ent10_nominais AS en ON en.ent10_id = din.ent10_id
OUTER APPLY (SELECT TOP 1 e12.* FROM dbo.ent12_nominaisenderecos e12 WHERE e12.ent10_id = en.ent10_id) AS ende
WHERE {String.Format("(din.ent01_empresaid = '{0}') AND ", Convert.ToString(propEmpresaId)?.Replace("'", "''"))}
(dpr.dfe03_codigocfop NOT IN ('5929', '6929')) {GetWhere_Tributacao(enum_Fn_IdSped.PisCofins)} {{dataDf}} {{origemDf}}
GROUP BY din.dfe01_id,din.dfe01_modelo 
,{GetSituacaoDF()} 
,din.dfe01_serie 
,din.dfe01_numero 
,din.dfe01_chaveacesso,din.dfe01_datahoraemissao 
,din.dfe01_datahorachegada 
,din.dfe01_tipooperacao 
,{GetCodPart("din","en","ende")} 
";

            // The same template is filled three times, once each for entrada, saida and devolucao,
            // restricted to models '01','04','55','65','1B'. The copies are joined with UNION ALL,
            // which keeps duplicate rows.
            string script = sql.Replace("{dataDf}", GetDataDF(enum_TipoDFe.entrada, "'01','04','55','65','1B'")).Replace("{origemDf}", GetOrigemDF(enum_TipoDFe.entrada, "din.dfe01_id", true));
            script += $"\n UNION ALL " + sql.Replace("{dataDf}", GetDataDF(enum_TipoDFe.saida, "'01','04','55','65','1B'")).Replace("{origemDf}", GetOrigemDF(enum_TipoDFe.saida, "din.dfe01_id", true));
            script += $"\n UNION ALL " + sql.Replace("{dataDf}", GetDataDF(enum_TipoDFe.devolucao, "'01','04','55','65','1B'")).Replace("{origemDf}", GetOrigemDF(enum_TipoDFe.devolucao, "din.dfe01_id", true));

            var lstRet = base.GetDataDapper(script);
            // The ?. operator skips the loop when GetDataDapper returns null.
            lstRet?.ToList().ForEach(h =>
            {
                // The raw dfe01_id is replaced by the key from Get_Pk, fk_C010 comes from
                // Get_Fk(), and symbols are stripped from num_doc.
                h.id = this.Get_Pk(h.id.ToString());
                h.fk_C010 = this.Get_Fk();
                h.num_doc = this.Get_RemoveSymbols(h.num_doc.ToString());
            });

            return lstRet;
        }

        #endregion

        #region Registro C110

        private object GetRegistroC110()
        {

            // The inner query groups product lines so that each document with non-empty
            // contributor text yields one row per cod_inf value. Only model '55' of every DFe type
            // is read, and CFOPs 5929 and 6929 are excluded. The outer WHERE drops rows where
            // GetCodInf produced NULL.
            string sql =
$@"SELECT * FROM (SELECT din.dfe01_id AS id 
,din.dfe01_id AS fk_C100
,'{ this.propRegistro}' AS reg 
,{GetCodInf("din")} AS cod_inf 
,din.dfe01_informacoesContribuinte AS txt_compl 
FROM dbo.dfe01_informacoes din
INNER JOIN dbo.dfe03_produtos dpr ON dpr.dfe01_id = din.dfe01_id
WHERE (dpr.dfe03_codigocfop NOT IN ('5929', '6929')) AND (ISNULL(din.dfe01_informacoesContribuinte,'') <> '') AND {String.Format("(din.ent01_empresaid = '{0}') ", Convert.ToString(propEmpresaId)?.Replace("'", "''"))} {GetDataDF(enum_TipoDFe.todas, "'55'")} {GetOrigemDF(enum_TipoDFe.todas, "", true)}
GROUP BY din.dfe01_id,din.dfe01_tipooperacao,din.dfe01_informacoesContribuinte,{GetCodInf("din")}
) AS lst WHERE (lst.cod_inf IS NOT NULL)";

            var lstRet = base.GetDataDapper(sql);
            lstRet?.ToList().ForEach(h =>
            {
                h.id = this.Get_Pk(h.id.ToString());
                // fk_C100 holds the same dfe01_id as id before mapping, so it passes the document
                // id to Get_Fk to point the row at its C100 parent.
                h.fk_C100 = this.Get_Fk(h.fk_C100.ToString());
            });

            return lstRet;
        }

        #endregion
    }
}
