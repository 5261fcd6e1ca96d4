using System;
using System.Linq;
using FenteDex.Library.Extensions;
using FenteDex.Repository.Estoques;

namespace FenteDex.Repository.LivrosFiscais
{
    /// <summary>
    /// EFD ICMS/IPI: como o SpedRepositoryPisCofins, uma instância serve um registro num período;
    /// cada ListaBloco devolve as linhas do registro escolhido, ou null quando ele não tem origem de
    /// dados (não é emitido).
    /// </summary>
    public class SpedRepositoryIcms : SpedRepositoryBase
    {
        public SpedRepositoryIcms(Guid empresaId, string registro, DateTime dtInicial, DateTime dtFinal, string parametroId)
        {
            propEmpresaId = empresaId;
            propRegistro = registro;
            propDtInicial = dtInicial;
            propDtFinal = dtFinal;
            propParametroId = parametroId;
        }

        public object ListaBloco0(int codigoFinalidade, string indicePerfil, bool isInventario, bool isInventarioManual, int motivoInventario, int tipoPeriodoInventario, DateTime dataInventario, bool isCartoes, bool isExportarValoresNfSubstItens)
        {
            switch (propRegistro)
            {
                case "0000":
                    return ModelContext.Entidades.Where(a => a.Id == propEmpresaId).ToList().Select(a =>
                    {
                        return new
                        {
                            fk_0001 = propParametroId,
                            reg = propRegistro,
                            cod_ver = 0,
                            cod_fin = codigoFinalidade,
                            dt_ini = propDtInicial,
                            dt_fin = propDtFinal,
                            nome = a.Nome,
                            cnpj = a.Codigo.IsCnpj() ? a.Codigo : string.Empty,
                            cpf = a.Codigo.IsCpf() ? a.Codigo : string.Empty,
                            uf = a.Endereco.Cidade.Estado.Sigla,
                            ie = Get_RemoveSymbols(a.Endereco.InscricaoEstadual),
                            cod_mun = a.Endereco.CidadeId,
                            im = a.Endereco.InscricaoMunicipal ?? string.Empty,
                            suframa = string.Empty,
                            ind_perfil = indicePerfil,
                            ind_ativ = 1
                        };
                    }).ToList();
                case "0005":
                    return ModelContext.Entidades.Where(a => a.Id == propEmpresaId).ToList().Select(a =>
                    {
                        return new
                        {
                            id = Get_Fk(),
                            fk_0001 = propParametroId,
                            reg = propRegistro,
                            fantasia = a.NomeFantasia,
                            cep = a.Endereco.Cep,
                            end = a.Endereco.Logradouro,
                            num = a.Endereco.Numero,
                            compl = a.Endereco.Complemento,
                            bairro = a.Endereco.Bairro,
                            fone = a.Telefones?.OrderByDescending(b => b.Principal)?.FirstOrDefault()?.Numero,
                            fax = string.Empty,
                            email = a.Emails?.OrderByDescending(b => b.Principal)?.FirstOrDefault()?.Endereco
                        };
                    }).ToList();
                // Contador, participantes, unidades, itens e informações complementares têm o mesmo
                // leiaute nas duas escriturações: vêm do SpedRepositoryPisCofins.
                case "0100":
                case "0150":
                case "0190":
                case "0200":
                case "0450":
                    using (var piscofins = new SpedRepositoryPisCofins(propEmpresaId, propEmpresaId, propRegistro, propDtInicial, propDtFinal, propParametroId))
                    {
                        return piscofins.ListaBloco0(codigoFinalidade, string.Empty);
                    }
                default:
                    return null;
            }
        }

        public object ListaBloco1(bool isCombustiveis, bool isCartoes)
        {
            switch (propRegistro)
            {
                case "1010":
                    return new[]
                    {
                        new
                        {
                            id = Get_Fk(),
                            fk_1001 = propParametroId,
                            reg = propRegistro,
                            ind_exp = "N",
                            ind_ccrf = "N",
                            ind_comb = isCombustiveis ? "S" : "N",
                            ind_usina = "N",
                            ind_va = "N",
                            ind_ee = "N",
                            ind_cart = isCartoes ? "S" : "N",
                            ind_form = "N",
                            ind_aer = "N",
                            ind_giaf1 = "N",
                            ind_giaf3 = "N",
                            ind_giaf4 = "N",
                            ind_rest_ressarc_compl_icms = "N"
                        }
                    }.ToList();
                case "1300":
                    // Movimentação diária de combustíveis: uma linha por produto e dia do LMC do período;
                    // a perda/ganho é a diferença entre o estoque escriturado e o fechamento físico.
                    if (!isCombustiveis)
                    {
                        return null;
                    }
                    var dtFinal = propDtFinal.Date.AddDays(1);
                    return ModelContext.LMC.Where(a => a.EmpresaId == propEmpresaId && a.Data >= propDtInicial && a.Data < dtFinal).OrderBy(a => a.Data).ThenBy(a => a.ProdutoId).ToList().Select(a =>
                    {
                        return new
                        {
                            id = Get_Pk(a.Id.ToString()),
                            fk_1001 = propParametroId,
                            reg = propRegistro,
                            cod_item = a.ProdutoId.ToString(),
                            dt_fech = a.Data,
                            estq_abert = a.EstoqueAbertura,
                            vol_entr = a.TotalRecebido,
                            vol_disp = a.VolumeDisponivel,
                            vol_saidas = a.VolumeVendido,
                            estq_escr = a.EstoqueEscriturado,
                            val_aj_perda = Math.Max(a.EstoqueEscriturado - a.EstoqueFechamento, 0),
                            val_aj_ganho = Math.Max(a.EstoqueFechamento - a.EstoqueEscriturado, 0),
                            fech_fisico = a.EstoqueFechamento
                        };
                    }).ToList();
                default:
                    return null;
            }
        }

        public object ListaBlocoB()
        {
            return null;
        }

        public object ListaBlocoC(bool isZerarIpiNfEmitida, bool isZerarIpiNfRecebida, bool isConverterCst, bool isExportarValoresNfSubst, bool isExportarValoresNfSubstItens)
        {
            switch (propRegistro)
            {
                case "C100":
                    return GetRegistroC100(isZerarIpiNfEmitida, isZerarIpiNfRecebida, isConverterCst);
                case "C170":
                    // Itens do documento: mesmo leiaute e mesmo vínculo com o C100 (dfe01_id) do PIS/COFINS.
                    using (var piscofins = new SpedRepositoryPisCofins(propEmpresaId, propEmpresaId, propRegistro, propDtInicial, propDtFinal, propParametroId))
                    {
                        return piscofins.ListaBlocoC(0);
                    }
                case "C190":
                    return GetRegistroC190(isZerarIpiNfEmitida, isZerarIpiNfRecebida, isConverterCst);
                default:
                    return null;
            }
        }

        public object ListaBlocoD()
        {
            return null;
        }

        public object ListaBlocoG()
        {
            return null;
        }

        public object ListaBlocoH(bool isInventario, bool isInventarioManual, int motivoInventario, int tipoPeriodoInventario, DateTime dataInventario)
        {
            if (!isInventario)
            {
                return null;
            }

            switch (propRegistro)
            {
                case "H005":
                    return new[]
                    {
                        new
                        {
                            id = Get_Pk(dataInventario.ToString("yyyyMMdd")),
                            fk_H001 = propParametroId,
                            reg = propRegistro,
                            dt_inv = dataInventario,
                            vl_inv = GetInventario(dataInventario).Sum(a => a.vl_item),
                            mot_inv = motivoInventario.ToString("00")
                        }
                    }.ToList();
                case "H010":
                    return GetInventario(dataInventario).Select(a => new
                    {
                        id = Get_Pk(dataInventario.ToString("yyyyMMdd"), a.cod_item),
                        fk_H005 = Get_Fk(dataInventario.ToString("yyyyMMdd")),
                        reg = propRegistro,
                        a.cod_item,
                        a.unid,
                        a.qtd,
                        vl_unit = a.qtd != 0 ? Math.Round(a.vl_item / a.qtd, 6) : 0,
                        a.vl_item,
                        ind_prop = 0,
                        cod_part = string.Empty,
                        txt_compl = string.Empty,
                        cod_cta = string.Empty,
                        vl_item_ir = a.vl_item
                    }).ToList();
                default:
                    return null;
            }
        }

        public object ListaBlocoK()
        {
            return null;
        }

        /// <summary>
        /// Itens em estoque na data do inventário (quantidade e custo médio da consulta do inventário),
        /// somados por produto; só os de quantidade positiva.
        /// </summary>
        private System.Collections.Generic.List<(string cod_item, string unid, decimal qtd, decimal vl_item)> GetInventario(DateTime dataInventario)
        {
            using (var inventario = new InventarioRepository())
            {
                return GetDataDapper(inventario.QueryInventarioDetalhes(propEmpresaId, dataInventario, 0, null))
                    .Select(a => (cod_item: (string)Convert.ToString(a.ProdutoId), unid: (string)Convert.ToString(a.UnidadeId),
                                  qtd: a.Quantidade == null ? 0m : (decimal)Convert.ToDecimal(a.Quantidade),
                                  custo: a.CustoMedio == null ? 0m : (decimal)Convert.ToDecimal(a.CustoMedio)))
                    .GroupBy(a => (a.cod_item, a.unid))
                    .Select(g => (g.Key.cod_item, g.Key.unid, qtd: g.Sum(b => b.qtd), vl_item: Math.Round(g.Sum(b => b.qtd * b.custo), 2)))
                    .Where(a => a.qtd > 0)
                    .ToList();
            }
        }

        #region Registros C100 e C190

        /// <summary>
        /// IPI zerado nas notas emitidas (ind_emit 0) e/ou nas recebidas de terceiros, como pedido.
        /// </summary>
        private string GetIpi(bool isZerarIpiNfEmitida, bool isZerarIpiNfRecebida)
        {
            var ipi = GetFunction(enum_Fn_IdSped.Icms, enum_Fn_Retorno.Valor, enum_Fn_Tributo.Ipi);
            return $"(CASE WHEN (din.dfe01_tipooperacao = 'E') THEN {(isZerarIpiNfRecebida ? "0" : ipi)} ELSE {(isZerarIpiNfEmitida ? "0" : ipi)} END)";
        }

        private object GetRegistroC100(bool isZerarIpiNfEmitida, bool isZerarIpiNfRecebida, bool isConverterCst)
        {
            string sql =
$@"SELECT din.dfe01_id AS id 
,0 AS fk_C001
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
,SUM({GetFunction(enum_Fn_IdSped.Icms, enum_Fn_Retorno.BaseCalculo, enum_Fn_Tributo.Icms, true, isConverterCst)}) AS vl_bc_icms 
,SUM({GetFunction(enum_Fn_IdSped.Icms, enum_Fn_Retorno.Valor, enum_Fn_Tributo.Icms, true, isConverterCst)}) AS vl_icms 
,SUM({GetFunction(enum_Fn_IdSped.Icms, enum_Fn_Retorno.BaseCalculo, enum_Fn_Tributo.IcmsSt, true, isConverterCst)}) AS vl_bc_icms_st 
,SUM({GetFunction(enum_Fn_IdSped.Icms, enum_Fn_Retorno.Valor, enum_Fn_Tributo.IcmsSt, true, isConverterCst)}) AS vl_icms_st 
,SUM({GetIpi(isZerarIpiNfEmitida, isZerarIpiNfRecebida)}) AS vl_ipi 
,SUM({GetFunction(enum_Fn_IdSped.Icms, enum_Fn_Retorno.Valor, enum_Fn_Tributo.Pis)}) AS vl_pis 
,SUM({GetFunction(enum_Fn_IdSped.Icms, enum_Fn_Retorno.Valor, enum_Fn_Tributo.Cofins)}) AS vl_cofins 
,SUM({GetFunction(enum_Fn_IdSped.Icms, enum_Fn_Retorno.Valor, enum_Fn_Tributo.PisSt)}) AS vl_pis_st 
,SUM({GetFunction(enum_Fn_IdSped.Icms, enum_Fn_Retorno.Valor, enum_Fn_Tributo.CofinsSt)}) AS vl_cofins_st 
FROM dbo.dfe01_informacoes din
INNER JOIN dbo.dfe03_produtos dpr ON dpr.dfe01_id = din.dfe01_id 
LEFT JOIN dbo.ent10_nominais AS en ON en.ent10_id = din.ent10_id
LEFT JOIN dbo.ent12_nominaisenderecos ende ON en.ent10_id = ende.ent10_id
WHERE (din.ent01_empresaid = '{propEmpresaId}') {GetWhere_Tributacao(enum_Fn_IdSped.Icms)} {{dataDf}} {{origemDf}}
GROUP BY din.dfe01_id,din.dfe01_modelo 
,{GetSituacaoDF()} 
,din.dfe01_serie 
,din.dfe01_numero 
,din.dfe01_chaveacesso,din.dfe01_datahoraemissao 
,din.dfe01_datahorachegada 
,din.dfe01_tipooperacao 
,{GetCodPart("din","en","ende")} 
";

            var lstRet = GetDataDapper(UnionTiposDF(sql));
            lstRet?.ToList().ForEach(h =>
            {
                h.id = this.Get_Pk(h.id.ToString());
                h.fk_C001 = this.Get_Fk();
                h.num_doc = this.Get_RemoveSymbols(h.num_doc.ToString());
            });

            return lstRet;
        }

        /// <summary>
        /// Analítico do documento: uma linha por CST, CFOP e alíquota do ICMS de cada C100.
        /// </summary>
        private object GetRegistroC190(bool isZerarIpiNfEmitida, bool isZerarIpiNfRecebida, bool isConverterCst)
        {
            var cst = GetFunction(enum_Fn_IdSped.Icms, enum_Fn_Retorno.Cst, enum_Fn_Tributo.Icms, false, isConverterCst);
            var aliquota = GetFunction(enum_Fn_IdSped.Icms, enum_Fn_Retorno.Aliquota, enum_Fn_Tributo.Icms, true, isConverterCst);
            string sql =
$@"SELECT din.dfe01_id AS id 
,din.dfe01_id AS fk_C100
,'{this.propRegistro}' AS reg 
,{cst} AS cst_icms 
,dpr.dfe03_codigocfop AS cfop 
,{aliquota} AS aliq_icms 
,SUM(dpr.dfe03_totalliquido) AS vl_opr 
,SUM({GetFunction(enum_Fn_IdSped.Icms, enum_Fn_Retorno.BaseCalculo, enum_Fn_Tributo.Icms, true, isConverterCst)}) AS vl_bc_icms 
,SUM({GetFunction(enum_Fn_IdSped.Icms, enum_Fn_Retorno.Valor, enum_Fn_Tributo.Icms, true, isConverterCst)}) AS vl_icms 
,SUM({GetFunction(enum_Fn_IdSped.Icms, enum_Fn_Retorno.BaseCalculo, enum_Fn_Tributo.IcmsSt, true, isConverterCst)}) AS vl_bc_icms_st 
,SUM({GetFunction(enum_Fn_IdSped.Icms, enum_Fn_Retorno.Valor, enum_Fn_Tributo.IcmsSt, true, isConverterCst)}) AS vl_icms_st 
,SUM({GetFunction(enum_Fn_IdSped.Icms, enum_Fn_Retorno.BaseCalculoRed, enum_Fn_Tributo.Icms, true, isConverterCst)}) AS vl_red_bc 
,SUM({GetIpi(isZerarIpiNfEmitida, isZerarIpiNfRecebida)}) AS vl_ipi 
,'' AS cod_obs 
FROM dbo.dfe01_informacoes din
INNER JOIN dbo.dfe03_produtos dpr ON dpr.dfe01_id = din.dfe01_id 
WHERE (din.ent01_empresaid = '{propEmpresaId}') {GetWhere_Tributacao(enum_Fn_IdSped.Icms)} {{dataDf}} {{origemDf}}
GROUP BY din.dfe01_id,din.dfe01_tipooperacao,dpr.dfe03_codigocfop,{cst},{aliquota}
";

            var lstRet = GetDataDapper(UnionTiposDF(sql));
            lstRet?.ToList().ForEach(h =>
            {
                h.id = this.Get_Pk(h.id.ToString(), h.cst_icms?.ToString(), h.cfop?.ToString(), h.aliq_icms?.ToString());
                h.fk_C100 = this.Get_Fk(h.fk_C100.ToString());
            });

            return lstRet;
        }

        /// <summary>
        /// Entradas, saídas e devoluções dos modelos do bloco C, unidas com UNION ALL (como no C100 do PIS/COFINS).
        /// </summary>
        private string UnionTiposDF(string sql)
        {
            const string modelos = "'01','04','55','65','1B'";
            return string.Join("\n UNION ALL ", new[] { enum_TipoDFe.entrada, enum_TipoDFe.saida, enum_TipoDFe.devolucao }
                .Select(tipo => sql.Replace("{dataDf}", GetDataDF(tipo, modelos)).Replace("{origemDf}", GetOrigemDF(tipo, "din.dfe01_id", true))));
        }

        #endregion
    }
}
