using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using FenteDex.BaseModels.Combustiveis;
using FenteDex.BaseModels.ConhecimentoTransporte;
using FenteDex.BaseModels.DocumentosFiscais.Enums;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.LivrosFiscais;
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
                    // The entity is materialized first because IsCnpj and Get_RemoveSymbols cannot
                    // be translated to SQL by Entity Framework. The navigation properties are then
                    // read in memory.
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
                case "0190":
                case "0200":
                case "0450":
                    // These registers have the same layout in both books, so the PIS/COFINS
                    // repository builds them. The using block disposes it after the list is built.
                    using (var piscofins = new SpedRepositoryPisCofins(propEmpresaId, propEmpresaId, propRegistro, propDtInicial, propDtFinal, propParametroId))
                    {
                        return piscofins.ListaBloco0(codigoFinalidade, string.Empty);
                    }
                case "0150":
                    // Participantes dos documentos (os do PIS/COFINS) e as entidades que só o D100 (tomadores
                    // dos CT-e) e, com cartões, o 1600 (administradoras) citam.
                    using (var piscofins = new SpedRepositoryPisCofins(propEmpresaId, propEmpresaId, propRegistro, propDtInicial, propDtFinal, propParametroId))
                    {
                        // The PIS/COFINS list is read dynamically. Each row must expose cod_part,
                        // otherwise the runtime binder throws, and a null result from ListaBloco0
                        // would throw at Cast.
                        var lista = ((IEnumerable<dynamic>)piscofins.ListaBloco0(codigoFinalidade, string.Empty)).Cast<object>().ToList();
                        var codigos = lista.Select(a => (string)((dynamic)a).cod_part).ToList();
                        var entidades = GetConhecimentos().Select(GetTomador);
                        if (isCartoes)
                        {
                            // An administradora can be null for cards without a supplier. The null
                            // filter below covers it.
                            entidades = entidades.Concat(GetOperacoesCartoes().Select(a => a.administradora));
                        }
                        // Null entities are dropped before GetCodPart, which dereferences
                        // entidade.Codigo. Grouping by cod_part keeps one row per participant, and
                        // rows whose code the PIS/COFINS list already has are excluded. This keeps
                        // the 0150 key (Get_Pk of cod_part) unique across both sources.
                        return lista.Concat(entidades.Where(a => a != null).GroupBy(a => GetCodPart(a)).Where(a => !codigos.Contains(a.Key)).Select(g => g.First()).Select(a => new
                            {
                                CAMPO_CHAVE = Get_Pk(GetCodPart(a)),
                                CAMPO_FK = Get_Fk(),
                                REG = propRegistro,
                                cod_part = GetCodPart(a),
                                nome = a.Nome,
                                cod_pais = "01058",
                                cnpj = Get_Document(a.Codigo, false),
                                cpf = Get_Document(a.Codigo, true),
                                ie = Get_RemoveSymbols(a.Endereco?.InscricaoEstadual),
                                cod_mun = a.Endereco?.CidadeId,
                                suframa = string.Empty,
                                endereco = a.Endereco?.Logradouro,
                                num = a.Endereco?.Numero,
                                compl = a.Endereco?.Complemento,
                                bairro = a.Endereco?.Bairro
                            })).ToList();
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
                    // The ind_comb and ind_cart flags must agree with the flags that gate
                    // 1300–1320 and 1600. Both come from the same isCombustiveis and isCartoes
                    // arguments.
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
                    return GetFolhasLMC().ToList().Select(a =>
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
                case "1310":
                    // Movimentação por tanque de cada dia do 1300.
                    if (!isCombustiveis)
                    {
                        return null;
                    }
                    // The four collections are loaded in the same query because
                    // GetMovimentacaoTanques reads all of them after ToList, on materialized
                    // entities.
                    return GetFolhasLMC().Include(a => a.LMCEstoqueAbertura).Include(a => a.LMCEstoqueFechamento).Include(a => a.LMCVolumeRecebido).Include(a => a.LMCLeituras)
                        .ToList().SelectMany(a => GetMovimentacaoTanques(a).Select(t => new
                        {
                            id = Get_Pk(a.Id.ToString(), t.num_tanque),
                            fk_1300 = Get_Fk(a.Id.ToString()),
                            reg = propRegistro,
                            t.num_tanque,
                            t.estq_abert,
                            t.vol_entr,
                            t.vol_disp,
                            t.vol_saidas,
                            t.estq_escr,
                            t.val_aj_perda,
                            t.val_aj_ganho,
                            t.fech_fisico
                        })).ToList();
                case "1320":
                    // Volume de vendas por bico do tanque: encerrantes de abertura e fechamento, aferição e a
                    // intervenção técnica do bico no dia, quando houve.
                    if (!isCombustiveis)
                    {
                        return null;
                    }
                    // The end bound is exclusive midnight of the day after propDtFinal, so the
                    // whole last day is included whatever time propDtFinal carries. The start
                    // bound uses propDtInicial as given.
                    var dtFinalIntervencao = propDtFinal.Date.AddDays(1);
                    var intervencoes = ModelContext.IntervencoesTecnicas.Include(a => a.Bico)
                        .Where(a => a.Bico.BombaCombustivel.EmpresaId == propEmpresaId && a.Data >= propDtInicial && a.Data < dtFinalIntervencao).ToList();
                    // Bicos are ordered by tank, then bico, so the 1320 lines follow their 1310
                    // parent. The parent key is Get_Fk(folha, tanque), which mirrors the 1310
                    // Get_Pk(folha, tanque).
                    return GetFolhasLMC().Include(a => a.LMCLeituras).ToList().SelectMany(a => a.LMCLeituras.OrderBy(b => b.Tanque).ThenBy(b => b.Bico).Select(b =>
                    {
                        // The intervention is matched only by calendar day and bico number, within
                        // the empresa's interventions loaded above. When one bico has several
                        // interventions that day, the latest one is used. With none, the
                        // nr/mot/nom fields become empty strings.
                        var intervencao = intervencoes.Where(c => c.Data.Date == a.Data.Date && c.Bico.Numero == b.Bico).OrderByDescending(c => c.Data).FirstOrDefault();
                        return new
                        {
                            id = Get_Pk(a.Id.ToString(), b.Tanque, b.Bico),
                            fk_1310 = Get_Fk(a.Id.ToString(), b.Tanque),
                            reg = propRegistro,
                            num_bico = b.Bico,
                            nr_interv = intervencao?.NumeroIntervencao.ToString() ?? string.Empty,
                            mot_interv = intervencao?.Motivo ?? string.Empty,
                            nom_interv = intervencao?.NomeTecnico ?? string.Empty,
                            cnpj_interv = Get_RemoveSymbols(intervencao?.CNPJEmpresa),
                            cpf_interv = Get_RemoveSymbols(intervencao?.CPFTecnico),
                            val_fecha = b.Fechamento,
                            val_abert = b.Abertura,
                            vol_aferi = b.Afericao,
                            vol_vendas = b.VolumeVendido
                        };
                    })).ToList();
                case "1600":
                    // Vendas pagas com cartão no período, por administradora: crédito e débito pelo tipo de
                    // pagamento do DF-e do tipo de cartão (03 crédito, 04 débito).
                    if (!isCartoes)
                    {
                        return null;
                    }
                    return GetOperacoesCartoes().Select(a => new
                    {
                        id = Get_Pk(a.administradora?.Id.ToString() ?? string.Empty),
                        fk_1001 = propParametroId,
                        reg = propRegistro,
                        cod_part = a.administradora == null ? string.Empty : GetCodPart(a.administradora),
                        tot_credito = a.tot_credito,
                        tot_debito = a.tot_debito
                    }).ToList();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Folhas do LMC da empresa no período, por dia e produto (um 1300 cada).
        /// </summary>
        private IQueryable<LMC> GetFolhasLMC()
        {
            var dtFinal = propDtFinal.Date.AddDays(1);
            return ModelContext.LMC.Where(a => a.EmpresaId == propEmpresaId && a.Data >= propDtInicial && a.Data < dtFinal).OrderBy(a => a.Data).ThenBy(a => a.ProdutoId);
        }

        /// <summary>
        /// Registro 1310 de uma folha do LMC: cada tanque que ela cita (abertura, recebimento, leituras ou
        /// fechamento), com as saídas pelas leituras dos bicos do tanque; a perda/ganho é a diferença
        /// entre o estoque escriturado e o fechamento físico.
        /// </summary>
        public static List<(string num_tanque, decimal estq_abert, decimal vol_entr, decimal vol_disp, decimal vol_saidas, decimal estq_escr, decimal val_aj_perda, decimal val_aj_ganho, decimal fech_fisico)> GetMovimentacaoTanques(LMC lmc)
        {
            // Union removes duplicate tank numbers. A tank cited in any of the four collections
            // gets a row, and collections that don't cite it add 0 to the sums.
            return lmc.LMCEstoqueAbertura.Select(a => a.Tanque)
                .Union(lmc.LMCVolumeRecebido.Select(a => a.Tanque))
                .Union(lmc.LMCLeituras.Select(a => a.Tanque))
                .Union(lmc.LMCEstoqueFechamento.Select(a => a.Tanque))
                .OrderBy(a => a)
                .Select(tanque =>
                {
                    var estq_abert = lmc.LMCEstoqueAbertura.Where(a => a.Tanque == tanque).Sum(a => a.Estoque);
                    var vol_entr = lmc.LMCVolumeRecebido.Where(a => a.Tanque == tanque).Sum(a => a.VolumeRecebido);
                    var vol_saidas = lmc.LMCLeituras.Where(a => a.Tanque == tanque).Sum(a => a.VolumeVendido);
                    var fech_fisico = lmc.LMCEstoqueFechamento.Where(a => a.Tanque == tanque).Sum(a => a.Estoque);
                    // Worked example: abertura 5000, recebido 3000 and vendas 2500 give vol_disp
                    // 8000 and estq_escr 5500. A fechamento of 5480 then gives perda 20 and ganho
                    // 0. At most one of perda and ganho is nonzero.
                    var estq_escr = estq_abert + vol_entr - vol_saidas;
                    return (tanque, estq_abert, vol_entr, estq_abert + vol_entr, vol_saidas, estq_escr,
                            Math.Max(estq_escr - fech_fisico, 0), Math.Max(fech_fisico - estq_escr, 0), fech_fisico);
                }).ToList();
        }

        /// <summary>
        /// Vendas finalizadas da empresa no período pagas com cartão (POS ou TEF, não removidas do caixa nem
        /// canceladas), somadas por administradora (fornecedor do cartão) em crédito e débito. Cartões sem
        /// administradora somam numa linha sem participante.
        /// </summary>
        private List<(Entidade administradora, decimal tot_credito, decimal tot_debito)> GetOperacoesCartoes()
        {
            // The card type on the financial document takes precedence over the card's default
            // (ISNULL). Only types 03 and 04 are summed. All sales whose card has no fornecedor
            // fall into a single NULL group.
            const string sql =
@"SELECT fc.ent01_fornecedorid AS FornecedorId
,SUM(CASE WHEN (tc.tip16_tipopagamentodfe = '03') THEN dp.dvs03_valor ELSE 0 END) AS tot_credito
,SUM(CASE WHEN (tc.tip16_tipopagamentodfe = '04') THEN dp.dvs03_valor ELSE 0 END) AS tot_debito
FROM dbo.dvs01_informacoes di
INNER JOIN dbo.dvs03_pagamentos dp ON dp.dvs01_id = di.dvs01_id
INNER JOIN dbo.fin10_documentofinanceiroinfo fd ON fd.fin10_id = dp.fin10_id
INNER JOIN dbo.fin08_cartoes fc ON fc.fin08_id = fd.fin08_id
INNER JOIN dbo.tip16_cartoes tc ON tc.tip16_id = ISNULL(fd.tip16_id, fc.tip16_id)
WHERE (di.ent01_empresaid = @EmpresaId)
AND (di.dvs01_situacao = -1)
AND (di.dvs01_datahoramovimento BETWEEN @DtInicial AND @DtFinal)
AND (dp.aux10_id IN ('CT', 'TEF'))
AND (dp.dvs03_removidocaixa = 0)
AND (fd.fin10_datacancelamento IS NULL)
AND (tc.tip16_tipopagamentodfe IN ('03', '04'))
GROUP BY fc.ent01_fornecedorid
ORDER BY fc.ent01_fornecedorid";

            var totais = GetDataDapper<(Guid? FornecedorId, decimal tot_credito, decimal tot_debito)>(sql, new { EmpresaId = propEmpresaId, DtInicial = propDtInicial, DtFinal = propDtFinal }).ToList();
            var ids = totais.Where(a => a.FornecedorId != null).Select(a => a.FornecedorId.Value).ToList();
            // Contains becomes a SQL IN list. An empty id list loads no entities, and every total
            // then maps to a null administradora.
            var administradoras = ModelContext.Entidades.Where(a => ids.Contains(a.Id)).ToList();
            // FirstOrDefault yields null when the fornecedor id is NULL or has no Entidade. 1600
            // then writes an empty cod_part, and 0150 drops that row.
            return totais.Select(a => (administradoras.FirstOrDefault(b => b.Id == a.FornecedorId), a.tot_credito, a.tot_debito)).ToList();
        }

        /// <summary>
        /// Código de participante de uma entidade (administradora): documento e inscrição estadual sem
        /// símbolos, como o 0150 forma o dos destinatários.
        /// </summary>
        private string GetCodPart(Entidade entidade)
        {
            // D100, 1600 and the extra 0150 rows must all build cod_part with this method, or
            // references won't match the 0150 key. For example, document "12.345.678/0001-90" with
            // IE "123.456" gives "12345678000190123456", assuming Get_RemoveSymbols strips the
            // punctuation.
            return Get_RemoveSymbols(entidade.Codigo) + Get_RemoveSymbols(entidade.Endereco?.InscricaoEstadual);
        }

        public object ListaBlocoB()
        {
            // ISS (contribuintes do DF): nenhum tributo ISS é gravado nos documentos (dfe04) nem há nota de serviço.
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
            switch (propRegistro)
            {
                case "D100":
                    // CT-e emitidos pela empresa (prestação de serviço de transporte).
                    return GetConhecimentos().Select(a => new
                    {
                        id = Get_Pk(a.Id.ToString()),
                        fk_D001 = Get_Fk(),
                        reg = propRegistro,
                        ind_oper = 1,
                        ind_emit = 0,
                        cod_part = GetTomador(a) == null ? string.Empty : GetCodPart(GetTomador(a)),
                        cod_mod = a.Modelo,
                        cod_sit = GetSituacaoCTe(a),
                        ser = a.Serie,
                        sub = string.Empty,
                        num_doc = a.Numero,
                        chv_cte = a.ChaveAcesso,
                        dt_doc = a.DataEmissao,
                        dt_a_p = a.DataEmissao,
                        tp_cte = a.TipoCTe,
                        chv_cte_ref = a.ChaveAcessoOriginal ?? string.Empty,
                        vl_doc = a.ValorTotalServicos,
                        vl_desc = 0m,
                        // Contratação do frete pelo remetente (0), pelo destinatário (1) ou por terceiros (2).
                        ind_frt = a.TomadorServico == 0 ? 0 : a.TomadorServico == 3 ? 1 : 2,
                        vl_serv = a.ValorTotalServicos,
                        vl_bc_icms = a.Imposto?.BaseCalculo ?? 0m,
                        vl_icms = a.Imposto?.ValorIcms ?? 0m,
                        vl_nt = 0m,
                        cod_inf = string.Empty,
                        cod_cta = string.Empty,
                        cod_mun_orig = a.CidadePrestacaoId,
                        cod_mun_dest = a.CidadeTerminoId
                    }).ToList();
                case "D190":
                    // Analítico do CT-e autorizado: o CT-e tem um só CST, CFOP e alíquota do ICMS.
                    return GetConhecimentos().Where(a => a.Situacao == SituacaoDFe.Autorizado && a.Imposto != null).Select(a => new
                    {
                        id = Get_Pk(a.Id.ToString(), "0" + a.Imposto.CstIcms, a.CfopId, a.Imposto.AliquotaIcms.ToString()),
                        fk_D100 = Get_Fk(a.Id.ToString()),
                        reg = propRegistro,
                        cst_icms = "0" + a.Imposto.CstIcms,
                        cfop = a.CfopId,
                        aliq_icms = a.Imposto.AliquotaIcms,
                        vl_opr = a.ValorTotalServicos,
                        vl_bc_icms = a.Imposto.BaseCalculo,
                        vl_icms = a.Imposto.ValorIcms,
                        vl_red_bc = a.Imposto.AliquotaReducaoBaseCalculo > 0 ? a.ValorTotalServicos - a.Imposto.BaseCalculo : 0m,
                        cod_obs = string.Empty
                    }).ToList();
                case "D500":
                    return GetRegistroD500();
                case "D590":
                    return GetRegistroD590();
                default:
                    return null;
            }
        }

        /// <summary>
        /// CT-e da empresa emitidos no período: autorizados, cancelados, denegados e inutilizados.
        /// </summary>
        private List<CTeInformacao> GetConhecimentos()
        {
            // This queries on every call. 0150, D100 and D190 each run it separately, and the
            // Include loads only Imposto.
            var dtFinal = propDtFinal.Date.AddDays(1);
            return ModelContext.CTeInformacoes.Include(a => a.Imposto)
                .Where(a => a.EmpresaId == propEmpresaId && a.DataEmissao >= propDtInicial && a.DataEmissao < dtFinal
                            && (a.Situacao == SituacaoDFe.Autorizado || a.Situacao == SituacaoDFe.Cancelado || a.Situacao == SituacaoDFe.Denegado || a.Situacao == SituacaoDFe.Inutilizada))
                .OrderBy(a => a.DataEmissao).ThenBy(a => a.Numero).ToList();
        }

        /// <summary>
        /// Tomador do serviço do CT-e: remetente (0), expedidor (1), recebedor (2), destinatário (3) ou outro (4).
        /// </summary>
        private static Entidade GetTomador(CTeInformacao cte)
        {
            switch (cte.TomadorServico)
            {
                case 0:
                    return cte.Remetente;
                case 1:
                    return cte.Expedidor;
                case 2:
                    return cte.Recebedor;
                case 3:
                    return cte.Destinatario;
                // Both 4 and any unexpected value fall to cte.Tomador, which may be null.
                default:
                    return cte.Tomador;
            }
        }

        private static string GetSituacaoCTe(CTeInformacao cte)
        {
            switch (cte.Situacao)
            {
                case SituacaoDFe.Cancelado:
                    return "02";
                case SituacaoDFe.Denegado:
                    return "04";
                case SituacaoDFe.Inutilizada:
                    return "05";
                default:
                    // CT-e complementar (tipo 1) é documento fiscal complementar.
                    return cte.TipoCTe == 1 ? "06" : "00";
            }
        }

        /// <summary>
        /// Notas de serviço de comunicação (21) e telecomunicação (22) recebidas, como no D500 do PIS/COFINS.
        /// </summary>
        private object GetRegistroD500()
        {
            string sql =
$@"SELECT din.dfe01_id AS id 
,0 AS fk_D001
,'{this.propRegistro}' AS reg 
,0 AS ind_oper 
,1 AS ind_emit 
,{GetCodPart("din","en","ende")} AS cod_part
,din.dfe01_modelo AS cod_mod 
,{GetSituacaoDF()} AS cod_sit 
,din.dfe01_serie AS ser 
,'' AS sub 
,din.dfe01_numero AS num_doc 
,din.dfe01_datahoraemissao AS dt_doc 
,din.dfe01_datahorachegada AS dt_a_p 
,SUM(dpr.dfe03_totalliquido) AS vl_doc 
,SUM(dpr.dfe03_valordesconto) AS vl_desc 
,SUM(dpr.dfe03_totalbruto) AS vl_serv 
,0 AS vl_serv_nt 
,0 AS vl_terc 
,SUM(dpr.dfe03_valoroutras) AS vl_da 
,SUM({GetFunction(enum_Fn_IdSped.Icms, enum_Fn_Retorno.BaseCalculo, enum_Fn_Tributo.Icms)}) AS vl_bc_icms 
,SUM({GetFunction(enum_Fn_IdSped.Icms, enum_Fn_Retorno.Valor, enum_Fn_Tributo.Icms)}) AS vl_icms 
,{GetCodInf("din")} AS cod_inf 
,SUM({GetFunction(enum_Fn_IdSped.Icms, enum_Fn_Retorno.Valor, enum_Fn_Tributo.Pis)}) AS vl_pis 
,SUM({GetFunction(enum_Fn_IdSped.Icms, enum_Fn_Retorno.Valor, enum_Fn_Tributo.Cofins)}) AS vl_cofins 
,'' AS cod_cta 
,'' AS tp_assinante 
FROM dbo.dfe01_informacoes din
INNER JOIN dbo.dfe03_produtos dpr ON dpr.dfe01_id = din.dfe01_id 
LEFT JOIN dbo.ent10_nominais AS en ON en.ent10_id = din.ent10_id
OUTER APPLY (SELECT TOP 1 e12.* FROM dbo.ent12_nominaisenderecos e12 WHERE e12.ent10_id = en.ent10_id) AS ende
WHERE (din.ent01_empresaid = @EmpresaId) {GetWhere_Tributacao(enum_Fn_IdSped.Icms)} {GetDataDF(enum_TipoDFe.entrada, "'21','22'")} {GetOrigemDF(enum_TipoDFe.entrada)}
GROUP BY din.dfe01_id,din.dfe01_modelo 
,{GetSituacaoDF()} 
,{GetCodInf("din")} 
,din.dfe01_serie 
,din.dfe01_numero 
,din.dfe01_datahoraemissao 
,din.dfe01_datahorachegada 
,{GetCodPart("din","en","ende")} 
";

            var lstRet = GetDataDapper<dynamic>(sql, new { EmpresaId = propEmpresaId });
            lstRet?.ToList().ForEach(h =>
            {
                // Keys and num_doc are rewritten after the query. The SQL returns the raw dfe01_id
                // and numero, and D590's fk_D500 depends on the same raw id being hashed the same
                // way.
                h.id = this.Get_Pk(h.id.ToString());
                h.fk_D001 = this.Get_Fk();
                h.num_doc = this.Get_RemoveSymbols(h.num_doc.ToString());
            });

            return lstRet;
        }

        /// <summary>
        /// Analítico do D500: uma linha por CST, CFOP e alíquota do ICMS de cada nota.
        /// </summary>
        private object GetRegistroD590()
        {
            var cst = GetFunction(enum_Fn_IdSped.Icms, enum_Fn_Retorno.Cst, enum_Fn_Tributo.Icms, false);
            var aliquota = GetFunction(enum_Fn_IdSped.Icms, enum_Fn_Retorno.Aliquota, enum_Fn_Tributo.Icms);
            string sql =
$@"SELECT din.dfe01_id AS id 
,din.dfe01_id AS fk_D500
,'{this.propRegistro}' AS reg 
,{cst} AS cst_icms 
,dpr.dfe03_codigocfop AS cfop 
,{aliquota} AS aliq_icms 
,SUM(dpr.dfe03_totalliquido) AS vl_opr 
,SUM({GetFunction(enum_Fn_IdSped.Icms, enum_Fn_Retorno.BaseCalculo, enum_Fn_Tributo.Icms)}) AS vl_bc_icms 
,SUM({GetFunction(enum_Fn_IdSped.Icms, enum_Fn_Retorno.Valor, enum_Fn_Tributo.Icms)}) AS vl_icms 
,0 AS vl_bc_icms_uf 
,0 AS vl_icms_uf 
,SUM({GetFunction(enum_Fn_IdSped.Icms, enum_Fn_Retorno.BaseCalculoRed, enum_Fn_Tributo.Icms)}) AS vl_red_bc 
,'' AS cod_obs 
FROM dbo.dfe01_informacoes din
INNER JOIN dbo.dfe03_produtos dpr ON dpr.dfe01_id = din.dfe01_id 
WHERE (din.ent01_empresaid = @EmpresaId) {GetWhere_Tributacao(enum_Fn_IdSped.Icms)} {GetDataDF(enum_TipoDFe.entrada, "'21','22'")} {GetOrigemDF(enum_TipoDFe.entrada)}
GROUP BY din.dfe01_id,dpr.dfe03_codigocfop,{cst},{aliquota}
";

            var lstRet = GetDataDapper<dynamic>(sql, new { EmpresaId = propEmpresaId });
            lstRet?.ToList().ForEach(h =>
            {
                // The id combines the same columns as the GROUP BY (nota, CST, CFOP, alíquota), so
                // each analytic line keeps a unique key. fk_D500 reuses the nota id that D500
                // hashes with Get_Pk.
                h.id = this.Get_Pk(h.id.ToString(), h.cst_icms?.ToString(), h.cfop?.ToString(), h.aliq_icms?.ToString());
                h.fk_D500 = this.Get_Fk(h.fk_D500.ToString());
            });

            return lstRet;
        }

        public object ListaBlocoG()
        {
            // CIAP: não há cadastro de ativo imobilizado nem de créditos de ICMS sobre ele.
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
                            // The date string "yyyyMMdd" is both this key and the H010 parent
                            // reference. Both must use the same format.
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
            // Produção e estoque de estabelecimento industrial (o 0000 informa ind_ativ 1): não há ordens de produção.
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
            // The CASE picks IPI per document direction: 'E' uses the received flag and all other
            // types use the issued flag. The expression is SUMmed inside the caller's aggregate.
            return $"(CASE WHEN (din.dfe01_tipooperacao = 'E') THEN {(isZerarIpiNfRecebida ? "0" : ipi)} ELSE {(isZerarIpiNfEmitida ? "0" : ipi)} END)";
        }

        private object GetRegistroC100(bool isZerarIpiNfEmitida, bool isZerarIpiNfRecebida, bool isConverterCst)
        {
            // Every non-aggregated SELECT expression (tipooperacao, GetSituacaoDF, GetCodPart)
            // must also appear, written the same way, in the GROUP BY below, or SQL Server rejects
            // the query. When a column is added or changed, the SELECT and the GROUP BY have to
            // change together.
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
OUTER APPLY (SELECT TOP 1 e12.* FROM dbo.ent12_nominaisenderecos e12 WHERE e12.ent10_id = en.ent10_id) AS ende
WHERE (din.ent01_empresaid = @EmpresaId) {GetWhere_Tributacao(enum_Fn_IdSped.Icms)} {{dataDf}} {{origemDf}}
GROUP BY din.dfe01_id,din.dfe01_modelo 
,{GetSituacaoDF()} 
,din.dfe01_serie 
,din.dfe01_numero 
,din.dfe01_chaveacesso,din.dfe01_datahoraemissao 
,din.dfe01_datahorachegada 
,din.dfe01_tipooperacao 
,{GetCodPart("din","en","ende")} 
";

            var lstRet = GetDataDapper<dynamic>(UnionTiposDF(sql), new { EmpresaId = propEmpresaId });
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
WHERE (din.ent01_empresaid = @EmpresaId) {GetWhere_Tributacao(enum_Fn_IdSped.Icms)} {{dataDf}} {{origemDf}}
GROUP BY din.dfe01_id,din.dfe01_tipooperacao,dpr.dfe03_codigocfop,{cst},{aliquota}
";

            var lstRet = GetDataDapper<dynamic>(UnionTiposDF(sql), new { EmpresaId = propEmpresaId });
            lstRet?.ToList().ForEach(h =>
            {
                // As in D590, id and fk follow the GROUP BY and the C100 id, so each C190 attaches
                // to its C100. tipooperacao also appears in the GROUP BY, so the three UNION
                // branches group the same way.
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
            // The C100 and C190 SQL is written with doubled braces, so the interpolated string
            // keeps literal {dataDf} and {origemDf} placeholders. This method fills them once for
            // each of entrada, saída and devolução and joins the three SELECTs with UNION ALL. A
            // query that skipped this method would reach the server with the braces still in it.
            return string.Join("\n UNION ALL ", new[] { enum_TipoDFe.entrada, enum_TipoDFe.saida, enum_TipoDFe.devolucao }
                .Select(tipo => sql.Replace("{dataDf}", GetDataDF(tipo, modelos)).Replace("{origemDf}", GetOrigemDF(tipo, "din.dfe01_id", true))));
        }

        #endregion
    }
}
