/*
 * Builds and runs the SQL for the PIS/COFINS SPED item records (C170), one row per fiscal document
 * item. A base query reads document headers joined to their items and the CFOP table, with tax
 * columns produced by the shared GetFunction helpers. It is instantiated twice, once for incoming
 * and once for outgoing documents, and the two branches are joined with UNION ALL. An outer query
 * sums the monetary columns over that union, and each result row then gets a composite primary key
 * and a parent key computed by Get_Pk and Get_Fk.
 */
using System;
using System.Data.Entity;
using System.Data.Entity.Core;
using System.Linq;

namespace FenteDex.Repository.LivrosFiscais
{
    public partial class SpedRepositoryPisCofins : SpedRepositoryBase
    {
        #region == REGISTRO 'C170' - ITENS DO DOCUMENTO FISCAL ==
        /// <summary>
        /// Returns the rows from GetDataDapper with id and fk_C100 rewritten, or null when
        /// GetDataDapper returns null. It relies on propRegistro and propEmpresaId already being
        /// set on the instance, since both are concatenated into the SQL text.
        /// </summary>
        private object GetRegistroC170()
        {
            // Template for one direction. The GROUP BY includes dpr.dfe03_id, so each group is a
            // single item line and num_item repeats that id. SUM(qtd) therefore only totals the
            // rows the joins produce for that item. Items with CFOP '5929' or '6929' are always
            // excluded. The tokens {contaCta}, {dataDf} and {origemDf} sit in non-interpolated
            // string pieces, so C# leaves them as literal text for the Replace calls below. Only
            // propEmpresaId is substituted directly. '{contaCta}' is wrapped in SQL quotes, so
            // whatever GetCodigoCta returns ends up inside a string literal.
            // adt_is_nao_gerar_tributacao is 1 only when the joined CFOP flag equals 1, and 0
            // otherwise, including when the LEFT JOIN finds no CFOP row.
            string sSql_Base = "" +
               "SELECT" +
               "   dpr.dfe03_id AS id" +
               " ," +
               "   din.dfe01_id AS fk_C100" +
               " ," +
               "   '" + this.propRegistro + "' AS reg" +
               " ," +
               "   dpr.dfe03_id AS num_item" +
               " ," +
               "   CAST(dpr.prd01_id AS VARCHAR(60)) AS cod_item" +
               " ," +
               "   dpr.dfe03_produtodescricao AS descr_compl" +
               " ," +
               "   SUM(dpr.dfe03_quantidade) AS qtd" +
               " ," +
               "   dpr.cad01_id AS unid" +
               " ," +
               "   dpr.dfe03_totalbruto AS vl_item" +
               " ," +
               "   dpr.dfe03_valordesconto AS vl_desc" +
               " ," +
               "   0 AS ind_mov" +
               " ," +
               "   " + GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Cst, enum_Fn_Tributo.Icms) + " AS cst_icms" +
               " ," +
               "   dpr.dfe03_codigocfop AS cfop" +
               " ," +
               "   '' AS cod_nat" +
               " ," +
               "   " + GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.BaseCalculo, enum_Fn_Tributo.Icms, true) + " AS vl_bc_icms" +
               " ," +
               "   " + GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Aliquota, enum_Fn_Tributo.Icms, true) + " AS aliq_icms" +
               " ," +
               "   " + GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Valor, enum_Fn_Tributo.Icms, true) + " AS vl_icms" +
               " ," +
               "   " + GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.BaseCalculo, enum_Fn_Tributo.IcmsSt, true) + " AS vl_bc_icms_st" +
               " ," +
               "   " + GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Aliquota, enum_Fn_Tributo.IcmsSt, true) + " AS aliq_st" +
               " ," +
               "   " + GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Valor, enum_Fn_Tributo.IcmsSt, true) + " AS vl_icms_st" +
               " ," +
               "   NULL AS ind_apur" +
               " ," +
               "   " + GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Cst, enum_Fn_Tributo.Ipi) + " AS cst_ipi" +
               " ," +
               "   NULL AS cod_enq" +
               " ," +
               "   " + GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.BaseCalculo, enum_Fn_Tributo.Ipi, true) + " AS vl_bc_ipi" +
               " ," +
               "   " + GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Aliquota, enum_Fn_Tributo.Ipi, true) + " AS aliq_ipi" +
               " ," +
               "   " + GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Valor, enum_Fn_Tributo.Ipi, true) + " AS vl_ipi" +
               " ," +
               "   " + GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Cst, enum_Fn_Tributo.Pis) + " AS cst_pis" +
               " ," +
               "   " + GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.BaseCalculo, enum_Fn_Tributo.Pis, true) + " AS vl_bc_pis" +
               " ," +
               "   " + GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Aliquota, enum_Fn_Tributo.Pis, true) + " AS aliq_pis" +
               " ," +
               "   NULL AS quant_bc_pis" +
               " ," +
               "   NULL AS aliq_pis_quant" +
               " ," +
               "   " + GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Valor, enum_Fn_Tributo.Pis, true) + " AS vl_pis" +
               " ," +
               "   " + GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Cst, enum_Fn_Tributo.Cofins) + " AS cst_cofins" +
               " ," +
               "   " + GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.BaseCalculo, enum_Fn_Tributo.Cofins, true) + " AS vl_bc_cofins" +
               " ," +
               "   " + GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Aliquota, enum_Fn_Tributo.Cofins, true) + " AS aliq_cofins" +
               " ," +
               "   NULL AS quant_bc_cofins" +
               " ," +
               "   NULL AS aliq_cofins_quant" +
               " ," +
               "   " + GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.Valor, enum_Fn_Tributo.Cofins, true) + " AS vl_cofins" +
               " ," +
               "   '{contaCta}' AS cod_cta" +
               " ," +
               "   " + GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.NatRec, enum_Fn_Tributo.Pis) + " AS adt_nat_rec_pis" +
               " ," +
               "   " + GetFunction(enum_Fn_IdSped.PisCofins, enum_Fn_Retorno.NatRec, enum_Fn_Tributo.Cofins) + " AS adt_nat_rec_cofins" +
               " ," +
               "   (CASE WHEN (cfop.aux03_naogeracreditopiscofins = 1) THEN 1 ELSE 0 END) AS adt_is_nao_gerar_tributacao" +
               " FROM" +
               "   dbo.dfe01_informacoes din" +
               " INNER JOIN" +
               "   dbo.dfe03_produtos dpr ON" +
               "     dpr.dfe01_id = din.dfe01_id" +
               " LEFT JOIN" +
               "   dbo.aux03_cfop cfop ON" +
               "     cfop.aux03_id = dpr.dfe03_codigocfop" +
               $" WHERE (din.ent01_empresaid = '{this.propEmpresaId}') AND (dpr.dfe03_codigocfop NOT IN ('5929', '6929')) " + GetWhere_Tributacao(enum_Fn_IdSped.PisCofins, enum_Fn_Tributo.Nenhum) + " {dataDf} {origemDf}" +
               " GROUP BY" +
               "   din.dfe01_id" +
               " ," +
               "   dpr.dfe03_id" +
               " ," +
               "   dpr.prd01_id" +
               " ," +
               "   dpr.dfe03_produtodescricao" +
               " ," +
               "   dpr.cad01_id" +
               " ," +
               "   dpr.dfe03_totalbruto" +
               " ," +
               "   dpr.dfe03_valordesconto" +
               " ," +
               "   dpr.dfe03_codigocfop," +
               "	 cfop.aux03_naogeracreditopiscofins";
            // Fills the three tokens twice from the same template. The incoming branch filters
            // document models '01','04','55','1B'. The outgoing branch filters '01','04','55' and
            // uses the outgoing account code. Both branches pass IsConsolidado: true to
            // GetOrigemDF. UNION ALL keeps duplicate rows, so identical rows from the two branches
            // both reach the outer query. There they can only merge through its GROUP BY.
            string sSql_union = $"{sSql_Base.Replace("{contaCta}", GetCodigoCta(enum_TipoContas.entrada)).Replace("{dataDf}", GetDataDF(enum_TipoDFe.entrada, "'01','04','55','1B'")).Replace("{origemDf}", GetOrigemDF(enum_TipoDFe.entrada, IsConsolidado: true))}" +
                                $"\n UNION ALL " +
                                $"{sSql_Base.Replace("{contaCta}", GetCodigoCta(enum_TipoContas.saida)).Replace("{dataDf}", GetDataDF(enum_TipoDFe.saida, "'01','04','55'")).Replace("{origemDf}", GetOrigemDF(enum_TipoDFe.saida, IsConsolidado: true))}";

            // Aggregates the union. Value, base and tax amounts are summed, while codes and rates
            // are grouped keys. For example, two union rows that agree on every grouped column,
            // with qtd 2 and 3, come out as one row with qtd 5. Rows that differ in any rate, CST
            // or cod_cta stay separate. The quantity-based PIS/COFINS columns are forced to NULL
            // again. adt_nat_rec_cofins and adt_nat_rec_pis are recomputed by GetCodigoCredito
            // over the "list" alias, and the cofins column is emitted before the pis one. The
            // GROUP BY still lists the inner list.adt_nat_rec_* columns, so the GetCodigoCredito
            // expressions must be valid against those grouped values.
            string sSql = "" +
               "SELECT" +
               " " +
               "    list.id" +
               "  ," +
               "    list.fk_C100" +
               "  ," +
               "    list.reg" +
               "  ," +
               "    list.num_item" +
               "  ," +
               "    list.cod_item" +
               "  ," +
               "    list.descr_compl" +
               "  ," +
               "    SUM(list.qtd) AS qtd" +
               "  ," +
               "    list.unid" +
               "  ," +
               "    SUM(list.vl_item) AS vl_item" +
               "  ," +
               "    SUM(list.vl_desc) AS vl_desc" +
               "  ," +
               "    list.ind_mov" +
               "  ," +
               "    list.cst_icms" +
               "  ," +
               "    list.cfop" +
               "  ," +
               "    list.cod_nat" +
               "  ," +
               "    SUM(list.vl_bc_icms) AS vl_bc_icms" +
               "  ," +
               "    list.aliq_icms" +
               "  ," +
               "    SUM(list.vl_icms) AS vl_icms" +
               "  ," +
               "    SUM(list.vl_bc_icms_st) AS vl_bc_icms_st" +
               "  ," +
               "    list.aliq_st" +
               "  ," +
               "    SUM(list.vl_icms_st) AS vl_icms_st" +
               "  ," +
               "    list.ind_apur" +
               "  ," +
               "    list.cst_ipi" +
               "  ," +
               "    list.cod_enq" +
               "  ," +
               "    SUM(list.vl_bc_ipi) AS vl_bc_ipi" +
               "  ," +
               "    list.aliq_ipi" +
               "  ," +
               "    SUM(list.vl_ipi) AS vl_ipi" +
               "  ," +
               "    list.cst_pis" +
               "  ," +
               "    SUM(list.vl_bc_pis) AS vl_bc_pis" +
               "  ," +
               "    list.aliq_pis" +
               "  ," +
               "    NULL AS quant_bc_pis" +
               "  ," +
               "    NULL AS aliq_pis_quant" +
               "  ," +
               "    SUM(list.vl_pis) AS vl_pis" +
               "  ," +
               "    list.cst_cofins" +
               "  ," +
               "    SUM(list.vl_bc_cofins) AS vl_bc_cofins" +
               "  ," +
               "    list.aliq_cofins" +
               "  ," +
               "    NULL AS quant_bc_cofins" +
               "  ," +
               "    NULL AS aliq_cofins_quant" +
               "  ," +
               "    SUM(list.vl_cofins) AS vl_cofins" +
               "  ," +
               "    list.cod_cta" +
               "  ," +
               "    " + GetCodigoCredito("list", enum_Fn_Tipo.Cofins) + " AS adt_nat_rec_cofins" +
               "  ," +
               "    " + GetCodigoCredito("list", enum_Fn_Tipo.Pis) + " AS adt_nat_rec_pis" +
               "  ," +
               "    list.adt_is_nao_gerar_tributacao" +
               " FROM" +
               "   ( " + sSql_union + " ) AS list" +
               " GROUP BY" +
               "   list.id" +
               "  ," +
               "   list.fk_C100" +
               "  ," +
               "   list.reg" +
               "  ," +
               "   list.num_item" +
               "  ," +
               "   list.cod_item" +
               "  ," +
               "   list.descr_compl" +
               "  ," +
               "   list.unid" +
               "  ," +
               "   list.ind_mov" +
               "  ," +
               "   list.cst_icms" +
               "  ," +
               "   list.cfop" +
               "  ," +
               "   list.cod_nat" +
               "  ," +
               "   list.aliq_icms" +
               "  ," +
               "   list.aliq_st" +
               "  ," +
               "   list.ind_apur" +
               "  ," +
               "   list.cst_ipi" +
               "  ," +
               "   list.cod_enq" +
               "  ," +
               "   list.aliq_ipi" +
               "  ," +
               "   list.cst_pis" +
               "  ," +
               "   list.aliq_pis" +
               "  ," +
               "   list.cst_cofins" +
               "  ," +
               "   list.aliq_cofins" +
               "  ," +
               "   list.cod_cta" +
               "  ," +
               "   list.adt_nat_rec_pis" +
               "  ," +
               "   list.adt_nat_rec_cofins," +
               "   list.adt_is_nao_gerar_tributacao";

            // Runs the composed statement through the Dapper helper. The lambda below reads
            // members such as x.fk_C100 and x.cfop by the SQL aliases, so renaming a column alias
            // requires changing that code too.
            var list = this.GetDataDapper(sSql);

            // The null-conditional skips the whole step when no result object exists, and the
            // method then returns null. ToList materialises the sequence so each row can be
            // updated in place.
            list?.ToList().ForEach(
                x =>
                {
                    // Builds the record key from the parent document id, the item id, the CFOP,
                    // and the PIS and COFINS CST and revenue-nature codes. This keeps rows apart
                    // when the outer grouping splits one item by tax treatment. This line must run
                    // before the next one, because it reads the raw fk_C100 and the original id
                    // before either is overwritten. Every listed value is converted with ToString,
                    // so each must be non-null at this point.
                    x.id = this.Get_Pk(x.fk_C100.ToString(), x.id.ToString(), x.cfop.ToString(), x.cst_pis.ToString(), x.adt_nat_rec_pis.ToString(), x.cst_cofins.ToString(), x.adt_nat_rec_cofins.ToString());     // Gera e aplica Pk do registro
                    // Replaces the raw document id with the parent key from Get_Fk, so each C170
                    // row can be linked to its C100 record.
                    x.fk_C100 = this.Get_Fk(x.fk_C100.ToString());
                });
            // Returns the same object GetDataDapper produced, typed as object. The updated keys
            // appear in it as long as enumerating it again yields the row objects modified above.
            return list;
        }
        #endregion
    }
}
