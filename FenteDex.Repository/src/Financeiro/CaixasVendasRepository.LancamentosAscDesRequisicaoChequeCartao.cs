/*
 * Builds and runs SELECT statements that list one cash register's entries of a given kind:
 * additions and discounts, 'CC' payments, cheques and card payments. Each method assembles a
 * single statement as text from SELECT branches joined by UNION ALL: one branch per source (sale
 * rows, register entries and, when tipoCaixa is "T", title entries). It passes that text to Query
 * with the operator filter and turns a null result into an empty list. The branches project a
 * shared set of aliases so Dapper can map every row onto one model type. The methods share no
 * state and need no call order.
 */
using Dapper;
using FenteDex.BaseModels;
using FenteDex.BaseModels.Financeiro;
using FenteDex.BaseModels.Financeiro.Proxy;
using System.Collections.Generic;
using System.Linq;

namespace FenteDex.Repository.Financeiro
{
    public partial class CaixasVendasRepository : RepositoryBase<CaixaVenda>
    {
        /// <summary>
        /// Returns the addition or discount rows of register caixaid. tipoid picks the direction,
        /// operadorid is a LIKE pattern on the operator, and hidecheckedmov drops rows already
        /// marked as checked. When tipoCaixa is "T", title entries are added to the sale rows.
        /// </summary>
        public List<LancamentoAscDes> GetLancamentosAscDes(long caixaid, string operadorid, string tipoid, string tipoCaixa = "V", bool hidecheckedmov = false)
        {
            // First branch: one row per sale item negotiation in dvs09 that is joined to its
            // product line and to the sale totals. Checked is 1 only when both the conference date
            // and the conference user are set. Descricao falls back to 'CLIENTE NÃO IDENTIFICADO'
            // when no entity is linked. Tipo gets ' (IMPLICITO)' appended when dvs09_implicito is
            // not 0. Only sales with dvs01_situacao = -1 are kept. Any tipoid other than exactly
            // "ASC", null included, maps to operation 'D'. LIKE makes a pattern such as '%' match
            // every operator.
            var sql = $@"SELECT dn.dvs01_id Id,
													0 Abastecimento,
													0 AlteradoManutencaoCaixa,
                                dn.dvs02_id ItemId,
                                'NAD' TipoId,
                                1 AcaoCTXLevel,
                                IIF(dn.dvs09_conferenciadata IS NOT NULL AND dn.seg02_conferenciausuario IS NOT NULL, 1, 0) Checked,
                                dn.dvs02_id Controle, 
                                FORMAT(di.dvs01_datahoramovimento, 'dd/MM/yyyy') Data, 
                                FORMAT(di.dvs01_datahoramovimento, 'HH:mm') Hora, 
                                ISNULL(en.ent01_nome, 'CLIENTE NÃO IDENTIFICADO') Descricao,
                                ee.ent01_nome Funcionario,
                                dn.dvs09_conferenciadata ConferenciaData,
                                CAST(dn.seg02_conferenciausuario AS VARCHAR(38)) ConferenciaUsuario,
                                (tn.tip15_descricao + IIF(dn.dvs09_implicito = 0, '', ' (IMPLICITO)')) Tipo ,
                                di.sis06_id TransacaoId , 
                                ROUND(dm.dvs02_totalbruto ,
                                    2) ValorItem , 
                                ROUND(dn.dvs09_valor,
                                    2) Valor
                                FROM
                                    dbo.dvs01_informacoes di
                                        INNER JOIN dbo.dvs02_produtos dm ON dm.dvs01_id = di.dvs01_id
                                        INNER JOIN dbo.ent01_entidades ee ON ee.ent01_id = di.ent01_operadorid
                                        INNER JOIN dbo.dvs09_negociacoesad dn ON dn.dvs01_id = di.dvs01_id
                                        AND dn.dvs02_id = dm.dvs02_id
                                        INNER JOIN dbo.tip15_negociacaoad tn ON tn.tip15_id = dn.tip15_id
                                        INNER JOIN dbo.dvs06_totais dt ON dt.dvs01_id = di.dvs01_id
                                        LEFT JOIN dbo.ent01_entidades en ON en.ent01_id = dn.ent01_id
                                WHERE
                                    di.fin05_id = {caixaid}
                                        AND dn.dvs09_operacao = '{(tipoid == "ASC" ? "A" : "D")}'
                                        AND di.ent01_operadorid LIKE @operadorid
                                        AND dn.dvs02_id IS NOT NULL
                                        AND di.dvs01_situacao = -1 ";
            // Appended right after the first WHERE and before any UNION ALL, so it filters only
            // the sale branch. The titles branch gets its own copy below. The trailing space keeps
            // the next fragment from running into this one.
            if (hidecheckedmov)
                sql += "AND dn.dvs09_conferenciadata IS NULL AND dn.seg02_conferenciausuario IS NULL ";

            // Only register type "T" also lists title entries. Any other value, including the
            // default "V", returns sale rows alone.
            if (tipoCaixa == "T")
            {
                // Title branch: non-reversed fin04 entries of type DES, ACR or JUR. ACR and JUR
                // count as 'ASC' when matched against the tipoid parameter and are labelled 'JUR'
                // in Tipo; DES stays 'DES'. Unlike the sale branch, tipoid must equal 'ASC' or
                // 'DES' exactly to return rows. Valor is the absolute amount while ValorItem keeps
                // the sign. For example, fin04_valor -12.5 gives ValorItem -12.50 and Valor 12.5.
                // Controle is the constant 1 and Descricao is empty.
                sql += $@"UNION ALL
                                SELECT
                                    ftl.fin04_id Id , 0 Abastecimento , 0 AlteradoManutencaoCaixa , ftl.fin04_id ItemId , 'TIT' TipoId , 1 AcaoCTXLevel , IIF(ftl.fin04_dataconferencia IS NOT NULL AND ftl.seg02_conferenciaid IS NOT NULL, 1, 0)
                        Checked , 1 Controle , FORMAT(ftl.fin04_datamovimento, 'dd/MM/yyyy') Data , FORMAT(ftl.fin04_datamovimento, 'HH:mm') Hora , '' Descricao , ee.ent01_nome Funcionario , ftl.fin04_dataconferencia ConferenciaData , CAST(ftl.seg02_conferenciaid AS VARCHAR(38)) ConferenciaUsuario , IIF(ftl.tip06_id = 'ACR' OR ftl.tip06_id = 'JUR', 'JUR', 'DES') Tipo , ftl.sis06_id TransacaoId , ROUND(ftl.fin04_valor, 2) ValorItem , ABS(ftl.fin04_valor) Valor
                                FROM
                                    dbo.fin04_tituloslancamentos ftl
                                        INNER JOIN dbo.ent01_entidades ee ON ee.ent01_id = ftl.ent01_operadorcaixaid
                                WHERE
                                    ftl.fin05_id = {caixaid} AND ftl.fin04_estornado = 0 AND (ftl.tip06_id = 'DES' OR ftl.tip06_id = 'ACR' OR ftl.tip06_id = 'JUR') AND IIF(ftl.tip06_id = 'ACR' OR ftl.tip06_id = 'JUR', 'ASC', 'DES') = @tipoid AND ftl.ent01_operadorcaixaid LIKE @operadorid ";
                // Must follow the title WHERE clause and come before ORDER BY so that it narrows
                // only this branch. Here the check columns are fin04_dataconferencia and
                // seg02_conferenciaid.
                if (hidecheckedmov)
                    sql += "AND ftl.fin04_dataconferencia IS NULL AND ftl.seg02_conferenciaid IS NULL ";
            }

            // ORDER BY applies to the whole UNION result and sorts on the Id alias named in the
            // first branch. Sale rows (dvs01_id) and title rows (fin04_id) are therefore
            // interleaved by their raw ids, highest first.
            sql += "ORDER BY Id DESC";
            // Both operadorid and tipoid are sent as parameters. tipoid is used only by the title
            // branch, while the sale branch has its direction already written into the text.
            return Query<LancamentoAscDes>(sql, new { operadorid, tipoid })?.ToList() ?? new List<LancamentoAscDes>();
        }

        /// <summary>
        /// Lists the payments of register caixaid whose document type is 'CC', for operators
        /// matching the LIKE pattern operadorid. The sale part returns either only removed payments
        /// or only kept ones, depending on showdeleted, never both.
        /// </summary>
        public List<LancamentoRequisicao> GetLancamentosCC(long caixaid, string operadorid, bool showdeleted)
        {
            // Sale branch: 'CC' payment lines of sales with dvs01_situacao = -1. Abastecimento is
            // 1 when at least one cmb06 row references the sale, else 0, because ISNULL turns the
            // empty TOP (1) result into 0. Account code and name come through the payment's fin10
            // document. The fin09 movement is matched on the text origin id built as
            // 'sale-payment', e.g. sale 15 payment 2 gives '15-2'. Movements in situation 'ETO' or
            // removed from the register are ignored, and Fatura reads 'NÃO FATURADO' when no
            // movement matches.
            var sql = $@"SELECT
                            dp.dvs01_id Id,
							di.dvs01_alteradomanutencaocaixa AlteradoManutencaoCaixa,
							ISNULL((SELECT TOP (1) 1 from cmb06_abastecimentos ca WHERE ca.dvs01_id = di.dvs01_id), 0) Abastecimento,
                            fdfi.fin10_assinaturadigital AssinaturaDigital,
                            dp.dvs03_id ItemId,
                            'DFE' TipoId,
                            1 AcaoCTXLevel,
                            FORMAT(di.dvs01_datahoramovimento, 'dd/MM/yyyy') Data,
                            FORMAT(di.dvs01_datahoramovimento, 'HH:mm') Hora,
                            dp.aux10_id DocFId,
                            fcc.fin07_codigo Conta,
                            fcc.fin07_descricao Nome,
                            ROUND(dp.dvs03_valor, 2) Valor,
                            dp.dvs03_conferenciadata ConferenciaData,
                            CAST(dp.seg02_conferenciausuario AS VARCHAR(38)) ConferenciaUsuario,
                            IIF(dp.dvs03_conferenciadata IS NOT NULL AND dp.seg02_conferenciausuario IS NOT NULL,1,0) Checked,
                            ee.ent01_nome Funcionario ,
                            ISNULL(fm.fin09_fatura, 'NÃO FATURADO') Fatura ,
                            di.sis06_id TransacaoId
                            FROM
                                dvs01_informacoes di
                                    INNER JOIN ent01_entidades ee ON ee.ent01_id = di.ent01_operadorid
                                    INNER JOIN dvs03_pagamentos dp ON dp.dvs01_id = di.dvs01_id
                                    LEFT JOIN fin10_documentofinanceiroinfo fdfi ON fdfi.fin10_id = dp.fin10_id
                                    LEFT JOIN fin07_contascorrentes fcc ON fcc.fin07_id = fdfi.fin07_id
                                    LEFT JOIN fin09_movimentacoescc fm ON fm.fin09_origemid = CONCAT(dp.dvs01_id,
                                                                                                     '-',
                                                                                                     dp.dvs03_id)
                                    AND fm.aux10_id = 'CC'
                                    AND fm.fin09_situacao <> 'ETO'
                                    AND fm.fin09_removidocaixa = 0
                            WHERE
                                dp.aux10_id = 'CC'
                                AND di.fin05_id = {caixaid} 
                                AND di.ent01_operadorid LIKE @operadorid
                                AND di.dvs01_situacao = -1
                                AND dp.dvs03_removidocaixa = {(showdeleted ? "1" : "0")} ";

            // Register branch: register entries of type DFE or REC that rel29 links to a 'CC'
            // negotiation in fin19. The INNER JOIN to fin07 after the LEFT JOIN to fin10 drops
            // entries that have no document or no account. The fin09 movement is matched here by
            // fin25_id directly, and this branch has no removed-from-register filter of its own.
            sql += $@"UNION ALL
							                    SELECT
								                    fcl.fin25_id Id ,
								                    0 Abastecimento,
								                    0 AlteradoManutencaoCaixa,
                                    fdfi.fin10_assinaturadigital AssinaturaDigital,
                                    fcl.fin25_id ItemId ,
                                    'DFE' TipoId,
                                    1 AcaoCTXLevel,
                                    FORMAT(fcl.fin25_data, 'dd/MM/yyyy') Data,
                                    FORMAT(fcl.fin25_data, 'HH:mm') Hora,
                                    fn.aux10_id DocFId ,
                                    fcc.fin07_codigo Conta,
                                    fcc.fin07_descricao Nome,
                                    ROUND (fcl.fin25_valor, 2) Valor ,
                                    CAST(fcl.fin25_conferenciadata AS DATETIME) ConferenciaData ,
                                    CAST(fcl.seg02_conferenciausuario AS VARCHAR(38)) ConferenciaUsuario ,
                                    CASE   WHEN fcl.fin25_conferenciadata IS NOT NULL    AND fcl.seg02_conferenciausuario IS NOT NULL THEN 1   ELSE 0 END Checked ,
                                    ee.ent01_nome Funcionario ,
                                    ISNULL(fm.fin09_fatura, 'NÃO FATURADO') Fatura ,
                                    fcl.sis06_id TransacaoId

							                    FROM [fin25_caixas-lancamentos] fcl
								                    INNER JOIN rel29_fin25xfin19 rf ON rf.fin25_id = fcl.fin25_id
								                    INNER JOIN fin19_negociacoes fn ON fn.fin19_id = rf.fin19_id
								                    INNER JOIN ent01_entidades ee ON ee.ent01_id = fcl.ent01_operadorid
                                                    LEFT JOIN fin10_documentofinanceiroinfo fdfi ON fdfi.fin10_id = fn.fin10_id
                                    INNER JOIN fin07_contascorrentes fcc ON fcc.fin07_id = fdfi.fin07_id
                                    LEFT JOIN fin09_movimentacoescc fm ON fm.fin25_id = fcl.fin25_id AND fm.fin09_situacao <> 'ETO' AND fm.fin09_removidocaixa = 0
							                    WHERE
								                    fcl.fin05_id = {caixaid}
								                    AND fn.aux10_id = 'CC'
								                    AND fcl.ent01_operadorid LIKE @operadorid
								                    AND fcl.tip10_id IN
								                    ('DFE', 'REC')";

            // No ORDER BY is appended in this method, so row order is whatever the database
            // returns. Only operadorid is parameterised.
            return Query<LancamentoRequisicao>(sql, new { operadorid })?.ToList() ?? new List<LancamentoRequisicao>();
        }

        /// <summary>
        /// Lists the cheque payments of register caixaid for operators matching operadorid, from
        /// sales and from register receipts. When tipoCaixa is "T" it also includes title
        /// settlements. showdeleted switches the sale and receipt parts between removed rows and
        /// kept rows.
        /// </summary>
        public List<LancamentoCheque> GetLancamentosCHQ(long caixaid, string operadorid, string tipoCaixa = "V", bool showdeleted = false)
        {
            // Sale branch: 'CHQ' payment lines of sales with dvs01_situacao = -1. DadosBancarios
            // is built only when bank, branch and account are all present; otherwise it reads 'NÃO
            // INFORMADOS'. Emitente has four cases. With both code and name it reads 'masked code
            // - name'. With only the name it shows the name, with only the code it shows the
            // masked code, and with neither it reads 'SEM INFO. CHEQUE'. The masking is done by
            // dbo.FN_MaskCpfCnpj.
            var sql = $@"SELECT
                                dp.dvs01_id Id,
						di.dvs01_alteradomanutencaocaixa AlteradoManutencaoCaixa,
						ISNULL((SELECT TOP (1) 1 from cmb06_abastecimentos ca WHERE ca.dvs01_id = di.dvs01_id), 0) Abastecimento,
                        dp.dvs03_id ItemId,
                        'DFE' TipoId,
                        1 AcaoCTXLevel,
                        FORMAT(di.dvs01_datahoramovimento, 'dd/MM/yyyy') Data,
                        FORMAT(di.dvs01_datahoramovimento, 'HH:mm') Hora,
                        dp.aux10_id DocFId,
                        ROUND (dp.dvs03_valor, 2) Valor,
                        dp.dvs03_conferenciadata ConferenciaData,
                        CAST(dp.seg02_conferenciausuario AS VARCHAR(38)) ConferenciaUsuario,
                        IIF(dp.dvs03_conferenciadata IS NOT NULL AND dp.seg02_conferenciausuario IS NOT NULL, 1,0) Checked,
                        ee.ent01_nome Funcionario,
                        fdfi.fin10_id DocFinId,
                        CASE WHEN fdfi.fin10_banco IS NOT NULL AND fdfi.fin10_agencia IS NOT NULL AND fdfi.fin10_conta IS NOT NULL 
                        THEN CONCAT('[BANCO: ',fdfi.fin10_banco, ', AG.: ', fdfi.fin10_agencia, ', C.C: ', fdfi.fin10_conta,']')
                        ELSE 'NÃO INFORMADOS'
                        END DadosBancarios ,
                        fdfi.fin10_numero NumeroCheque ,
                        CASE
                            WHEN fdfi.fin10_emitentenome IS NOT NULL AND fdfi.fin10_emitentecodigo IS NOT NULL THEN CONCAT(dbo.FN_MaskCpfCnpj(fdfi.fin10_emitentecodigo), ' - ' ,fdfi.fin10_emitentenome)
                            WHEN fdfi.fin10_emitentenome IS NOT NULL AND fdfi.fin10_emitentecodigo IS NULL THEN fdfi.fin10_emitentenome
                            WHEN fdfi.fin10_emitentenome IS NULL AND fdfi.fin10_emitentecodigo IS NOT NULL THEN dbo.FN_MaskCpfCnpj(fdfi.fin10_emitentecodigo)
                            ELSE 'SEM INFO. CHEQUE'
                        END Emitente ,
                        fdfi.fin10_datavencimento Vencimento ,
                        di.sis06_id TransacaoId
                        FROM dvs01_informacoes di 
                            INNER JOIN ent01_entidades ee ON ee.ent01_id = di.ent01_operadorid 
                            INNER JOIN dvs03_pagamentos dp ON dp.dvs01_id = di.dvs01_id 
                            LEFT JOIN fin10_documentofinanceiroinfo fdfi ON fdfi.fin10_id = dp.fin10_id
                        WHERE dp.aux10_id = 'CHQ'
                            AND di.fin05_id = {caixaid}
                            AND di.ent01_operadorid LIKE @operadorid
                            AND di.dvs01_situacao = -1
                            AND dp.dvs03_removidocaixa = {(showdeleted ? "1" : "0")} ";

            // Receipt branch: register entries with sis06_id 'CXA-REC' and tip10_id 'REC', matched
            // to fin09 movements whose origin id starts with the entry id and a hyphen. Entry 40
            // matches '40-1' and '40-2' but not '400-1', so one entry yields one row per cheque
            // movement. DocFinId is fixed at 0 here, and cheque details come from the movement's
            // fin10 document. UNION ALL pairs columns by position, not by alias, so the order of
            // the select list matters.
            sql += $@"UNION ALL

                            SELECT fcl.fin25_id Id , 0 AlteradoManutencaoCaixa , 0 Abastecimento , fcl.fin25_id ItemId , 'DFE' TipoId , 1 AcaoCTXLevel , FORMAT(fcl.fin25_data, 'dd/MM/yyyy') Data, FORMAT(fcl.fin25_data, 'HH:mm') Hora, fm.aux10_id DocFId , ROUND(fcl.fin25_valor, 2) Valor , CAST(fcl.fin25_conferenciadata AS DATETIME) ConferenciaData , CAST(fcl.seg02_conferenciausuario AS VARCHAR(38)) ConferenciaUsuario , CASE
                                WHEN fcl.fin25_conferenciadata IS NOT NULL
                                AND fcl.seg02_conferenciausuario IS NOT NULL THEN
                                    1
                                ELSE
                                    0
                            END Checked , ee.ent01_nome Funcionario , 0 DocFinId , CASE
                                WHEN fd.fin10_banco IS NOT NULL
                                AND fd.fin10_agencia IS NOT NULL
                                AND fd.fin10_conta IS NOT NULL THEN
                                    CONCAT('[BANCO: ', fd.fin10_banco, ', AG.: ', fd.fin10_agencia, ', C.C: ', fd.fin10_conta, ']')
                                ELSE
                                    'NÃO INFORMADOS'
                            END DadosBancarios , fd.fin10_numero NumeroCheque , CASE
                                WHEN fd.fin10_emitentenome IS NOT NULL
                                AND fd.fin10_emitentecodigo IS NOT NULL THEN
                                    CONCAT(dbo.FN_MaskCpfCnpj(fd.fin10_emitentecodigo), ' - ', fd.fin10_emitentenome)
                                WHEN fd.fin10_emitentenome IS NOT NULL
                                AND fd.fin10_emitentecodigo IS NULL THEN
                                    fd.fin10_emitentenome
                                WHEN fd.fin10_emitentenome IS NULL
                                AND fd.fin10_emitentecodigo IS NOT NULL THEN
                                    dbo.FN_MaskCpfCnpj(fd.fin10_emitentecodigo)
                                ELSE
                                    'SEM INFO. CHEQUE'
                            END Emitente ,
                            fd.fin10_datavencimento Vencimento ,
                            fcl.sis06_id TransacaoId
                            FROM [fin25_caixas-lancamentos] fcl
                                INNER JOIN fin09_movimentacoescc fm ON fm.fin09_origemid LIKE CONCAT(fcl.fin25_id, '-%')

                                LEFT JOIN fin10_documentofinanceiroinfo fd ON fd.fin10_id = fm.fin10_id
                                INNER JOIN fin07_contascorrentes fc ON fc.fin07_id = fm.fin07_id 
                                INNER JOIN ent01_entidades ee ON ee.ent01_id = fcl.ent01_operadorid
                            WHERE
                                fcl.fin05_id = {caixaid}
                                AND fcl.sis06_id = 'CXA-REC'
                                AND fcl.tip10_id = 'REC'
                                AND fm.aux10_id = 'CHQ'
                                AND fcl.ent01_operadorid LIKE @operadorid
                                AND fm.fin09_removidocaixa = {(showdeleted ? "1" : "0")} ";

            // Register type "T" adds cheques received while settling titles. Other types skip this
            // branch.
            if (tipoCaixa == "T")
            {
                // Title branch: non-reversed title entries of type CMP, BXT or BXP whose fin16
                // negotiation is a 'CHQ' document, with one row per negotiation line. DISTINCT
                // removes rows that repeat exactly. Id here is the register id, so every title row
                // has the same Id and ORDER BY leaves their relative order open. Valor is the
                // negotiation amount, not the entry total. The INNER JOIN to fin10 drops
                // negotiation lines with no document.
                sql += $@"UNION ALL
                                SELECT   DISTINCT
                                ftl.fin05_id Id,
                                0 AlteradoManutencaoCaixa,
                                0 Abastecimento,
                                ftl.fin04_id ItemId,
                                'TIT' TipoId,
                                1 AcaoCTXLevel,
                                FORMAT(ftl.fin04_datamovimento, 'dd/MM/yyyy') Data,
                                FORMAT(ftl.fin04_datamovimento, 'HH:mm') Hora,
                                ftn.aux10_id DocFId,
                                ROUND(ftn.fin16_valor, 2) Valor,
                                CAST(ftl.fin04_dataconferencia AS DATETIME) ConferenciaData,
                                CAST(ftl.seg02_conferenciaid AS VARCHAR(38)) ConferenciaUsuario,
                                IIF(ftl.fin04_dataconferencia IS NOT NULL AND ftl.seg02_conferenciaid IS NOT NULL, 1, 0) Checked,
                                ee.ent01_nome Funcionario,
                                ftn.fin10_id DocFinId,
                                IIF(fd.fin10_banco IS NOT NULL AND fd.fin10_agencia IS NOT NULL AND fd.fin10_conta IS NOT NULL, CONCAT('[BANCO: ', fd.fin10_banco, ', AG.: ', fd.fin10_agencia, ', C.C: ', fd.fin10_conta, ']'), 'NÃO INFORMADOS') DadosBancarios,
                                    fd.fin10_numero NumeroCheque ,
                                    CASE WHEN fd.fin10_emitentenome IS NOT NULL AND fd.fin10_emitentecodigo IS NOT NULL THEN CONCAT(dbo.FN_MaskCpfCnpj(fd.fin10_emitentecodigo), ' - ', fd.fin10_emitentenome)
                                    WHEN fd.fin10_emitentenome IS NOT NULL
                                AND fd.fin10_emitentecodigo IS NULL THEN
                                        fd.fin10_emitentenome
                                WHEN fd.fin10_emitentenome IS NULL
                                AND fd.fin10_emitentecodigo IS NOT NULL THEN
                                        dbo.FN_MaskCpfCnpj(fd.fin10_emitentecodigo)
                                ELSE
                                    'SEM INFO. CHEQUE'
                            END Emitente ,
                            fd.fin10_datavencimento Vencimento ,
                            ftl.sis06_id TransacaoId
                                FROM fin04_tituloslancamentos ftl
                                INNER JOIN [fin16_tituloslancamentos-negociacao] ftn ON ftn.fin04_id = ftl.fin04_id

                                INNER JOIN ent01_entidades ee ON ee.ent01_id = ftl.ent01_operadorcaixaid
                                INNER JOIN fin10_documentofinanceiroinfo fd ON fd.fin10_id = ftn.fin10_id

                                WHERE
                                       ftl.fin05_id = {caixaid}
                                AND ftl.tip06_id IN ( 'CMP', 'BXT', 'BXP' )
                                AND ftl.fin04_estornado = 0
                                AND ftl.ent01_operadorcaixaid LIKE @operadorid
                                AND ftn.aux10_id = 'CHQ' ";
            }

            // Sorts the combined result on the first branch's Id alias, descending.
            sql += "ORDER BY Id DESC";
            // Only operadorid is bound as a parameter. caixaid and the showdeleted flag are
            // already written into the text.
            return Query<LancamentoCheque>(sql, new { operadorid })?.ToList() ?? new List<LancamentoCheque>();
        }

        /// <summary>
        /// Lists the card payments of register caixaid, covering document types 'CT' and 'TEF', for
        /// operators matching operadorid. tipoCaixa picks the branches. "V" starts with sale
        /// payments, "T" adds title settlements, and any value includes the register-entry branch.
        /// Origem reads 'POS' for 'CT' and 'TEF' otherwise.
        /// </summary>
        public List<LancamentoCartao> GetLancamentosCT(long caixaid, string operadorid, string documentoid, string tipoCaixa = "V", bool showdeleted = false)
        {
            // The text starts empty because the first branch is conditional. The register branch
            // must read as a valid first SELECT when the sale branch is left out.
            var sql = string.Empty;

            // Only type "V" includes sale payments. With "T" or any other value the query begins
            // at the register-entry branch.
            if (tipoCaixa == "V")
            {
                // Sale branch: 'CT' and 'TEF' payment lines of sales with dvs01_situacao = -1.
                // Cartao is the upper-cased brand name plus card type name when a fin08 card is
                // linked. Otherwise it is the fin10 card name, or 'SEM INFO. CARTÃO' when that is
                // null too. Tipo and TipoDescricao fall back to 'GNC' and 'Genérico'. Data and
                // Hora come from the linked fin03 title, not from the sale, so they are null when
                // no title matches. Conciliacao is always 0 here.
                sql += $@"SELECT
                            dp.dvs01_id Id,
							di.dvs01_alteradomanutencaocaixa AlteradoManutencaoCaixa,
							ISNULL((SELECT TOP (1) 1 from cmb06_abastecimentos ca WHERE ca.dvs01_id = di.dvs01_id), 0) Abastecimento ,
                            dp.dvs03_id ItemId,
                            'DFE' TipoId,
                            1 AcaoCTXLevel,
                            dp.aux10_id DocFId,
                            IIF(fc.fin08_nome IS NOT NULL, UPPER(CONCAT(fc.fin08_nome, ' ', ft.tip16_nome)), ISNULL(fdfi.fin10_cartaonome, 'SEM INFO. CARTÃO')) Cartao,
                            ISNULL(fdfi.fin10_autorizacao, '') Autorizacao,
                            ISNULL(fdfi.fin10_nsu, '') NSU,
                            ISNULL(ft.tip16_id, 'GNC') Tipo,
                            ISNULL(ft.tip16_nome, 'Genérico') TipoDescricao,
                            ROUND(dp.dvs03_valor, 2) Valor,
                            dp.dvs03_conferenciadata ConferenciaData,
                            CAST(dp.seg02_conferenciausuario AS VARCHAR(38)) ConferenciaUsuario,
                            IIF(dp.dvs03_conferenciadata IS NOT NULL AND dp.seg02_conferenciausuario IS NOT NULL, 1, 0) Checked,
                            ee.ent01_nome Funcionario,
                            FORMAT(tt.fin03_datalancamento, 'dd/MM/yyyy') Data,
                            FORMAT(tt.fin03_datalancamento, 'HH:mm') Hora,
                            0 Conciliacao,
                            di.sis06_id TransacaoId ,
                            IIF(dp.aux10_id = 'CT', 'POS', 'TEF') Origem
                            FROM
                                dvs01_informacoes di
                                    INNER JOIN ent01_entidades ee ON ee.ent01_id = di.ent01_operadorid
                                    INNER JOIN dvs03_pagamentos dp ON dp.dvs01_id = di.dvs01_id
                                    LEFT JOIN fin10_documentofinanceiroinfo fdfi ON fdfi.fin10_id = dp.fin10_id
                                    LEFT JOIN tip16_cartoes ft ON fdfi.tip16_id = ft.tip16_id
                                    LEFT JOIN fin08_cartoes fc ON fc.fin08_id = fdfi.fin08_id
                                    LEFT JOIN fin03_titulos tt ON tt.fin10_id = fdfi.fin10_id
                            WHERE
                                dp.aux10_id IN ('CT', 'TEF')
                                AND di.fin05_id = {caixaid}
                                AND di.ent01_operadorid LIKE @operadorid
                                AND di.dvs01_situacao = -1
                                AND dp.dvs03_removidocaixa = {(showdeleted ? "1" : "0")} ";
                // Joins this branch to the register branch that follows. It is appended only
                // together with the sale branch so the statement never starts with UNION ALL.
                sql += "UNION ALL ";
            }

            // Register branch: DFE and REC entries that rel29 links to a 'CT' or 'TEF'
            // negotiation. Card details and the fin03 title are reached through the negotiation's
            // fin10 document. Unlike the sale branch, Autorizacao and NSU stay null when missing
            // and TipoDescricao falls back to 'GENÉRICO' in capitals. This branch has no removal
            // filter, so showdeleted does not affect it.
            sql += $@"SELECT
								                    fcl.fin25_id Id,
                                    0 Abastecimento,
                                    0 AlteradoManutencaoCaixa,
                                    fcl.fin25_id ItemId,
                                    'DFE' TipoId,
                                    1 AcaoCTXLevel,
                                    fn.aux10_id DocFId,
                                    IIF(fc.fin08_nome IS NOT NULL, UPPER(CONCAT(fc.fin08_nome, ' ', ft.tip16_nome)), ISNULL(fdfi.fin10_cartaonome, 'SEM INFO. CARTÃO')) Cartao,
                                    fdfi.fin10_autorizacao Autorizacao,
                                    fdfi.fin10_nsu NSU,
                                    ISNULL(ft.tip16_id, 'GNC') Tipo,
                                    ISNULL(ft.tip16_nome, 'GENÉRICO') TipoDescricao,
                                    ROUND (fcl.fin25_valor, 2) Valor,
                                    fcl.fin25_conferenciadata ConferenciaData,
                                    CAST(fcl.seg02_conferenciausuario AS VARCHAR(38)) ConferenciaUsuario,
                                    IIF(fcl.fin25_conferenciadata IS NOT NULL AND fcl.seg02_conferenciausuario IS NOT NULL,
                                    1, 0) Checked,
                                    ee.ent01_nome Funcionario,
                                    FORMAT(tt.fin03_datalancamento, 'dd/MM/yyyy') Data,
                                    FORMAT(tt.fin03_datalancamento, 'HH:mm') Hora,
                                    0 Conciliacao,
                                    fcl.sis06_id TransacaoId ,
                                    IIF(fn.aux10_id = 'CT', 'POS', 'TEF') Origem
							                    FROM [fin25_caixas-lancamentos] fcl
								                    INNER JOIN rel29_fin25xfin19 rf ON rf.fin25_id = fcl.fin25_id
								                    INNER JOIN fin19_negociacoes fn ON fn.fin19_id = rf.fin19_id
								                    INNER JOIN ent01_entidades ee ON ee.ent01_id = fcl.ent01_operadorid
                                                    LEFT JOIN fin10_documentofinanceiroinfo fdfi ON fdfi.fin10_id = fn.fin10_id
                                    LEFT JOIN tip16_cartoes ft ON ft.tip16_id = fdfi.tip16_id
                                    LEFT JOIN fin08_cartoes fc ON fc.fin08_id = fdfi.fin08_id
                                    LEFT JOIN fin03_titulos tt ON tt.fin10_id = fn.fin10_id
							WHERE fcl.fin05_id = {caixaid}
								AND fn.aux10_id IN ('CT', 'TEF')
								AND fcl.ent01_operadorid LIKE @operadorid
								AND fcl.tip10_id IN
								('REC', 'DFE') ";

            // Register type "T" adds card payments received while settling titles.
            if (tipoCaixa == "T")
            {
                // Title branch: non-reversed CMP, BXT or BXP entries with a 'CT' or 'TEF'
                // negotiation line, one row per line and valued at fin16_valor. The inner joins to
                // tip16 and fin03 keep only lines whose document has a card type and a title.
                // Conciliacao is 1 when that title has a reconciliation date. Id is the register
                // id, as in the cheque title branch.
                sql += $@"UNION ALL
                                SELECT  
                                ftl.fin05_id Id ,
                                0 Abastecimento,
                                0 AlteradoManutencaoCaixa,
                                ftl.fin04_id ItemId,
                                'TIT' TipoId,
                                1 AcaoCTXLevel,
                                ftn.aux10_id DocFId,
                                fd.fin10_cartaonome Cartao,
                                fd.fin10_autorizacao Autorizacao,
                                fd.fin10_nsu NSU,
                                ISNULL(tc.tip16_id, 'GNC') Tipo  ,
                                ISNULL(tc.tip16_nome, 'Genérico') TipoDescricao,
                                ROUND(ftn.fin16_valor, 2) Valor,
                                CAST(ftl.fin04_dataconferencia AS DATETIME) ConferenciaData , 
                                CAST(ftl.seg02_conferenciaid AS VARCHAR(38)) ConferenciaUsuario,
                                IIF(ftl.fin04_dataconferencia IS NOT NULL AND ftl.seg02_conferenciaid IS NOT NULL, 1, 0) Checked,
                                ee.ent01_nome Funcionario,
                                FORMAT(ftl.fin04_datamovimento, 'dd/MM/yyyy') Data,
                                FORMAT(ftl.fin04_datamovimento, 'HH:mm') Hora,
                                IIF(ft.fin03_dataconciliacao IS NULL, 0, 1) Conciliacao,
                                ftl.sis06_id TransacaoId,
                                IIF(ftn.aux10_id = 'CT', 'POS', 'TEF') Origem
                                FROM fin04_tituloslancamentos ftl
                                INNER JOIN [fin16_tituloslancamentos-negociacao] ftn ON ftn.fin04_id = ftl.fin04_id
                                INNER JOIN aux10_documentosfinanceiros ad ON ad.aux10_id = ftn.aux10_id
                                INNER JOIN aux10_documentosfinanceiros adt ON adt.aux10_id = ftn.aux10_id
                                INNER JOIN ent01_entidades ee ON ee.ent01_id = ftl.ent01_operadorcaixaid
                                INNER JOIN fin10_documentofinanceiroinfo fd ON fd.fin10_id = ftn.fin10_id
                                INNER JOIN dbo.tip16_cartoes tc ON tc.tip16_id = fd.tip16_id
                                INNER JOIN fin03_titulos ft ON ft.fin10_id = ftn.fin10_id

                                WHERE ftl.fin05_id = {caixaid}
                                AND ftn.aux10_id IN ( 'CT', 'TEF' )
                                AND ftl.tip06_id IN ( 'CMP', 'BXT', 'BXP' )
                                AND ftl.fin04_estornado = 0
                                AND ftl.ent01_operadorcaixaid LIKE @operadorid ";

                // Groups on every projected expression, so rows that the joins repeat with
                // identical values, such as the two aux10 joins, collapse into one. Any column
                // added to this SELECT must also be added here, or SQL Server rejects the
                // statement. It sits before ORDER BY because GROUP BY belongs to this last branch
                // only.
                sql += @"GROUP BY   ftl.fin05_id , ftl.fin04_id , ftn.aux10_id , fd.fin10_cartaonome , fd.fin10_autorizacao , fd.fin10_nsu , ISNULL(tc.tip16_id, 'GNC') , ISNULL(tc.tip16_nome, 'Genérico') , ftl.sis06_id , ft.fin03_dataconciliacao , ftn.fin16_valor , ftl.fin04_dataconferencia , ftl.seg02_conferenciaid , ftl.fin04_dataconferencia , ftl.seg02_conferenciaid , ee.ent01_nome , ftl.fin04_datamovimento , ftl.fin04_datamovimento , IIF(ftn.aux10_id = 'CT', 'POS', 'TEF') ";
            }

            // Sorts the combined result by the first branch's Id alias, descending. Which branch
            // comes first depends on tipoCaixa.
            sql += "ORDER BY Id DESC";
            // Only operadorid is bound. caixaid and the showdeleted flag are written into the
            // text, and a null result from Query becomes an empty list.
            return Query<LancamentoCartao>(sql, new { operadorid })?.ToList() ?? new List<LancamentoCartao>();
        }
    }
}
