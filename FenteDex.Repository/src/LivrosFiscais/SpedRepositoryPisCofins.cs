/*
 * Builds the rows for one register code of a PIS/Cofins fiscal file, chosen by the code passed to
 * the constructor together with the company, head-office company, period and parameter id. Each
 * ListaBloco method switches on that stored code and returns one of four things: a list of
 * anonymous objects projected from ModelContext entities, the result of a raw SQL query run
 * through GetDataDapper, the result of a GetRegistro helper, or null. A caller constructs one
 * instance per register and then calls the ListaBloco method of the block that register belongs
 * to. A code sent to another block's method reaches that switch's default and yields null.
 */
using Dapper;
using System;
using System.Collections.Generic;
using System.Linq;
using FenteDex.BaseModels.Cadastros;
using FenteDex.Library.Extensions;

namespace FenteDex.Repository.LivrosFiscais
{
    public partial class SpedRepositoryPisCofins : SpedRepositoryBase
    {
        /// <summary>
        /// Set once by the constructor and read only by the two rate properties below.
        /// </summary>
        private Guid propEmpresaIdMatriz { get; set; }

        /// <summary>
        /// Each read re-runs the lookup. It takes the first entity that has an "EMP" type entry
        /// whose EntidadeId equals the head-office id, then returns that entity's
        /// ParametroFiscal.AliquotaPis. When there is no such entity or no ParametroFiscal, the ?.
        /// chain ends in null and ?? turns it into 0 instead of throwing.
        /// </summary>
        private decimal propAliquotaPis
        {
            get
            {
                return ModelContext.Entidades.FirstOrDefault(a => a.TiposEntidade.FirstOrDefault(b => b.TipoId == "EMP" && b.EntidadeId == propEmpresaIdMatriz) != null)?.ParametroFiscal?.AliquotaPis ?? 0;
            }
        }

        /// <summary>
        /// Same lookup as propAliquotaPis, but reads AliquotaCofins, with the same fallback to 0
        /// when the head office or its fiscal parameters are missing.
        /// </summary>
        private decimal propAliquotaCofins
        {
            get
            {
                return ModelContext.Entidades.FirstOrDefault(a => a.TiposEntidade.FirstOrDefault(b => b.TipoId == "EMP" && b.EntidadeId == propEmpresaIdMatriz) != null)?.ParametroFiscal?.AliquotaCofins ?? 0;
            }
        }

        /// <summary>
        /// Only stores its arguments, so no query runs until a ListaBloco method is called. Because
        /// the register code is fixed here, every later call on the instance takes the same switch
        /// case.
        /// </summary>
        public SpedRepositoryPisCofins(Guid empresaId, Guid empresaIdMatriz, string registro, DateTime dtInicial, DateTime dtFinal, string parametroId)
        {
            propEmpresaId = empresaId;
            propEmpresaIdMatriz = empresaIdMatriz;
            propRegistro = registro;
            propDtInicial = dtInicial;
            propDtFinal = dtFinal;
            propParametroId = parametroId;
        }

        /// <summary>
        /// codigoFinalidade and reciboAnterior are read only by the "0000" case. Each case returns
        /// either a List of anonymous rows or null, typed as object.
        /// </summary>
        public object ListaBloco0(int codigoFinalidade, string reciboAnterior)
        {
            switch (propRegistro)
            {
                case "0000":
                    // Yields one row when an entity with propEmpresaId exists and an empty list
                    // otherwise. ToList runs the query first, so the projection, including the
                    // IsCnpj/IsCpf checks, runs in memory. Codigo lands in cnpj or cpf depending
                    // on which check passes, and both stay empty when neither does. A missing
                    // Endereco, Cidade or Estado throws NullReferenceException here.
                    return ModelContext.Entidades.Where(a => a.Id == propEmpresaId).ToList().Select(a =>
                    {
                        return new
                        {
                            fk_0001 = propParametroId,
                            reg = propRegistro,
                            cod_ver = 0,
                            cod_fin_ovsl = codigoFinalidade,
                            cod_rec_vinc = string.Empty,
                            nr_rec_ante = reciboAnterior,
                            dt_ini = propDtInicial,
                            dt_fin = propDtFinal,
                            nome = a.Nome,
                            cnpj = a.Codigo.IsCnpj() ? a.Codigo : string.Empty,
                            cpf = a.Codigo.IsCpf() ? a.Codigo : string.Empty,
                            uf = a.Endereco.Cidade.Estado.Sigla,
                            cod_mun = a.Endereco.CidadeId,
                            sit = string.Empty,
                            cod_cred_pres = "00",
                            cod_ind = "2"
                        };
                    }).ToList();
                case "0100":
                    // idContador is declared inside this case but scoped to the whole switch
                    // block, which is why the "0500" case assigns it again without redeclaring it.
                    var idContador = GetContador();
                    return ModelContext.Entidades.Where(a => a.Id == idContador).ToList().Select(a =>
                    {
                        // The row id is built by Get_Pk from the accountant entity's own Id.
                        string id = Get_Pk(new string[] { a.Id.ToString() });
                        string fk_0001 = propParametroId;
                        string reg = propRegistro;
                        string nome = a.Nome;
                        string cnpj = a.Codigo.IsCnpj() ? a.Codigo : string.Empty;
                        // The first document of type "CRC", or null when there is none or when
                        // Documentos is null.
                        string crc = a.Documentos?.FirstOrDefault(b => b.TipoId == "CRC")?.Numero;
                        string cpf = a.Codigo.IsCpf() ? a.Codigo : string.Empty;
                        string cep = a.Endereco.Cep;
                        string endereco = a.Endereco.Logradouro;
                        string num = a.Endereco.Numero;
                        string complemento = a.Endereco.Complemento;
                        string bairro = a.Endereco.Bairro;
                        // Only "FIXR" phones count. Sorting descending on Principal lets a phone
                        // flagged as principal win over the others, and the result is null when no
                        // such phone exists.
                        string tel = a.Telefones?.Where(b => b.TipoId == "FIXR")?.OrderByDescending(b => b.Principal)?.FirstOrDefault()?.Numero;
                        string fax = string.Empty;
                        // Same ordering as the phone, but with no type filter: the principal email
                        // is picked when one exists, otherwise the first one.
                        string email = a.Emails?.OrderByDescending(b => b.Principal)?.FirstOrDefault()?.Endereco;
                        int cod_mun = a.Endereco.CidadeId;
                        return new
                        {
                            id,
                            fk_0001,
                            reg,
                            nome,
                            cnpj,
                            crc,
                            cpf,
                            cep,
                            endereco,
                            num,
                            complemento,
                            bairro,
                            tel,
                            fax,
                            email,
                            cod_mun
                        };
                    }).ToList();
                case "0110":
                    return ModelContext.Entidades.Where(a => a.Id == propEmpresaId).ToList().Select(a =>
                    {
                        // Unlike "0100", the id comes from Get_Fk with no entity-specific input.
                        string id = Get_Fk();
                        string fk_0001 = propParametroId;
                        string reg = propRegistro;
                        // A TributacaoPisCofins of "0" gives "2". Any other value, null included,
                        // gives "1". So "0" → "2" and "1" → "1".
                        string cod_incid_trib = a.ParametroFiscal.TributacaoPisCofins == "0" ? "2" : "1";
                        // An empty or null CreditoComum defaults to "1". Otherwise the stored
                        // value passes through unchanged, and cod_tipo_cont on the next line
                        // follows the same rule.
                        string ind_apro_cred = string.IsNullOrEmpty(a.ParametroFiscal.CreditoComum) ? "1" : a.ParametroFiscal.CreditoComum;
                        string cod_tipo_cont = string.IsNullOrEmpty(a.ParametroFiscal.ContribuicaoApurada) ? "1" : a.ParametroFiscal.ContribuicaoApurada;
                        // Driven by the same flag as cod_incid_trib: "9" only when
                        // TributacaoPisCofins is "0", otherwise an empty string.
                        string ind_reg_cum = a.ParametroFiscal.TributacaoPisCofins == "0" ? "9" : string.Empty;

                        return new
                        {
                            id,
                            fk_0001,
                            reg,
                            cod_incid_trib,
                            ind_apro_cred,
                            cod_tipo_cont,
                            ind_reg_cum
                        };
                    }).ToList();
                case "0111":
                    return GetRegistro0111();
                case "0140":
                    // The row is produced only when IsExistMovimento("65") is true. Otherwise the
                    // case returns null rather than an empty list.
                    if (IsExistMovimento("65"))
                    {
                        // Text values go through SqlLiteral so that an embedded quote stays inside
                        // its literal. propEmpresaId is a Guid and is formatted in directly. The
                        // inner joins drop the company when it has no address, city or state,
                        // which gives an empty result. Here cnpj is the raw entity code with no
                        // CNPJ/CPF split, and ie/im fall back to '' when null.
                        return GetDataDapper(
                            "SELECT " +
                            $"'{SqlLiteral(Get_Fk())}' AS id, " +
                            $"'{SqlLiteral(propParametroId)}' AS fk_0001, " +
                            $"'{SqlLiteral(propRegistro)}' AS reg, " +
                            $"1 AS cod_est, " +
                            $"a.ent01_nome AS nome, " +
                            $"a.ent01_codigo AS cnpj, " +
                            $"d.aux01_sigla AS uf, " +
                            $"ISNULL(b.cad02_ie, '') AS ie, " +
                            $"b.aux02_id AS cod_mun, " +
                            $"ISNULL(b.cad02_im, '') AS im, " +
                            $"'' AS suframa " +
                            $"FROM ent01_entidades a WITH (NOLOCK) " +
                            $"INNER JOIN cad02_enderecos b WITH (NOLOCK) ON a.ent01_id = b.ent01_id " +
                            $"INNER JOIN aux02_cidades c WITH (NOLOCK) ON b.aux02_id = c.aux02_id " +
                            $"INNER JOIN aux01_estados d WITH (NOLOCK) ON d.aux01_id = c.aux01_id " +
                            $"WHERE " + string.Format("a.ent01_id = '{0}'", propEmpresaId));
                    }
                    else
                    {
                        return null;
                    }
                case "0150":
                    return GetRegistro0150();
                case "0190":
                    return GetRegistro0190();
                case "0200":
                    return GetRegistro0200();
                case "0205":
                    // Selecting over a new empty list always returns an empty typed list, never
                    // null. Callers that treat null and an empty list differently will see this
                    // case differently from the null cases.
                    return new List<object>().Select(a =>
                    {
                        return new
                        {
                            fk_0200 = propParametroId,
                            reg = propRegistro,
                            desc_antiga = string.Empty,
                            dt_alt = string.Empty,
                            cod_nat_cc = string.Empty,
                            ind_cta = string.Empty,
                        };
                    }).ToList();
                case "0206":
                    return GetRegistro0206();
                case "0450":
                    return GetRegistro0450();
                case "0500":
                    // Reuses the idContador variable declared in the "0100" case.
                    idContador = GetContador();
                    // One row per account of the accountant returned by GetContador. Each id comes
                    // from Get_Pk of the account Id, and dt_alt is always the period start date.
                    return ModelContext.ContadorContas.Where(a => a.ContadorId == idContador).ToList().Select(a =>
                    {
                        return new
                        {
                            id = Get_Pk(new string[] { a.Id.ToString() }),
                            fk_0001 = propParametroId,
                            reg = propRegistro,
                            dt_alt = propDtInicial,
                            cod_nat_cc = a.CodigoNatureza,
                            ind_cta = a.TipoConta,
                            nivel = a.Nivel,
                            cod_cta = a.Codigo,
                            nome_cta = a.Descricao
                        };
                    }).ToList();
                // These listed codes and any unknown code return null, as opposed to the empty
                // list returned by "0205".
                case "0035":
                case "0120":
                case "0145":
                case "0208":
                case "0400":
                case "0600":
                case "0900":
                default:
                    return null;
            }
        }

        /// <summary>
        /// Every code, listed or not, returns null.
        /// </summary>
        public object ListaBloco1()
        {
            switch (propRegistro)
            {
                case "1010":
                case "1011":
                case "1020":
                case "1050":
                case "1100":
                case "1101":
                case "1102":
                case "1200":
                case "1210":
                case "1220":
                case "1300":
                case "1500":
                case "1501":
                case "1502":
                case "1600":
                case "1610":
                case "1620":
                case "1700":
                case "1800":
                case "1809":
                default:
                    return null;
            }
        }

        public object ListaBlocoA()
        {
            switch (propRegistro)
            {
                case "A010":
                    // Gated on IsExistMovimento("99"). When it is true, one row per matching
                    // company entity with the raw Codigo as cnpj. When it is false, null.
                    return IsExistMovimento("99") ? ModelContext.Entidades.Where(a => a.Id == propEmpresaId).ToList().Select(a =>
                    {
                        string id = Get_Fk();
                        string fk_0001 = propParametroId;
                        string reg = propRegistro;
                        string cnpj = a.Codigo;
                        return new
                        {
                            id,
                            fk_0001,
                            reg,
                            cnpj
                        };
                    }).ToList() : null;
                case "A100":
                    return GetRegistroA100();
                case "A110":
                    return GetRegistroA110();
                case "A170":
                    return GetRegistroA170();
                case "A111":
                case "A120":
                default:
                    return null;
            }
        }

        /// <summary>
        /// tipoApuracao is read only by "C010", where it is copied unchanged into indEscritoDFe.
        /// </summary>
        public object ListaBlocoC(int tipoApuracao)
        {
            switch (propRegistro)
            {
                case "C010":
                    // Uses the parameterless IsExistMovimento, unlike the "65" and "99" checks
                    // used for "0140" and "A010".
                    if (IsExistMovimento())
                    {
                        return ModelContext.Entidades.Where(a => a.Id == propEmpresaId).ToList().Select(a =>
                        {
                            string id = Get_Fk();
                            string fk_0001 = propParametroId;
                            string reg = propRegistro;
                            string cnpj = a.Codigo;
                            int indEscritoDFe = tipoApuracao;

                            return new
                            {
                                id,
                                fk_0001,
                                reg,
                                cnpj,
                                indEscritoDFe
                            };
                        }).ToList();
                    }
                    else
                    {
                        return null;
                    }
                case "C100":
                    return GetRegistroC100();
                case "C110":
                    return GetRegistroC110();
                case "C170":
                    return GetRegistroC170();
                case "C175":
                    return GetRegistroC175();
                case "C180":
                    return GetRegistroC180();
                case "C181":
                    return GetRegistroC181();
                case "C185":
                    return GetRegistroC185();
                case "C190":
                    return GetRegistroC190();
                case "C191":
                    return GetRegistroC191();
                case "C195":
                    return GetRegistroC195();
                case "C500":
                    return GetRegistroC500();
                case "C501":
                    return GetRegistroC501();
                case "C505":
                    return GetRegistroC505();
                case "C111":
                case "C120":
                case "C188":
                case "C198":
                case "C199":
                case "C380":
                case "C381":
                case "C385":
                case "C395":
                case "C396":
                case "C400":
                case "C405":
                case "C481":
                case "C485":
                case "C489":
                case "C490":
                case "C491":
                case "C495":
                case "C499":
                case "C509":
                case "C600":
                case "C601":
                case "C605":
                case "C609":
                case "C860":
                case "C870":
                case "C880":
                case "C890":
                default:
                    return null;
            }
        }

        /// <summary>
        /// "D010" is not gated on any movement check, so it yields a row whenever the company
        /// entity exists. Every other code, listed or not, returns null.
        /// </summary>
        public object ListaBlocoD()
        {
            switch (propRegistro)
            {
                case "D010":
                    return ModelContext.Entidades.Where(a => a.Id == propEmpresaId).ToList().Select(a =>
                    {
                        string id = Get_Fk();
                        string fk_0001 = propParametroId;
                        string reg = propRegistro;
                        string cnpj = a.Codigo;
                        return new
                        {
                            id,
                            fk_0001,
                            reg,
                            cnpj
                        };
                    }).ToList();
                case "D500":
                    return GetRegistroD500();
                case "D501":
                    return GetRegistroD501();
                case "D505":
                    return GetRegistroD505();
                case "D100":
                    return null;
                case "D101":
                    return null;
                case "D105":
                    return null;
                case "D111":
                    return null;
                case "D200":
                    return null;
                case "D201":
                    return null;
                case "D205":
                    return null;
                case "D209":
                    return null;
                case "D300": // registro não implementado
                    return null;
                case "D309": // registro não implementado
                    return null;
                case "D350": // registro não implementado
                    return null;
                case "D359": // registro não implementado
                    return null;
                case "D509": // registro não implementado
                    return null;
                case "D600": // registro não implementado
                    return null;
                case "D601": // registro não implementado
                    return null;
                case "D605": // registro não implementado
                    return null;
                case "D609": // registro não implementado
                    return null;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Every code, listed or not, returns null.
        /// </summary>
        public object ListaBlocoF()
        {
            switch (propRegistro)
            {
                case "F010":
                case "F100":
                case "F111":
                case "F120":
                case "F129":
                case "F130":
                case "F139":
                case "F150":
                case "F200":
                case "F205":
                case "F210":
                case "F211":
                case "F500":
                case "F509":
                case "F510":
                case "F519":
                case "F525":
                case "F550":
                case "F559":
                case "F560":
                case "F569":
                case "F600":
                case "F700":
                case "F800":
                default:
                    return null;
            }
        }

        /// <summary>
        /// Every code, listed or not, returns null.
        /// </summary>
        public object ListaBlocoI()
        {
            switch (propRegistro)
            {
                case "I010":
                case "I100":
                case "I199":
                case "I200":
                case "I299":
                case "I300":
                case "I399":
                default:
                    return null;
            }
        }

        /// <summary>
        /// Every code, listed or not, returns null.
        /// </summary>
        public object ListaBlocoP()
        {
            switch (propRegistro)
            {
                case "P010":
                case "P100":
                case "P110":
                case "P199":
                case "P200":
                case "P210":
                default:
                    return null;
            }
        }

        #region Métodos privados
        /// <summary>
        /// Doubles each single quote so the value can sit between quotes in a T-SQL literal, for
        /// example a'b becomes a''b. A null input returns null, and null interpolates as nothing,
        /// giving ''.
        /// </summary>
        private static string SqlLiteral(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Returns one aggregate row of gross revenue for the period, split by whether PIS/Cofins
        /// tax values exist on each product line.
        /// </summary>
        private object GetRegistro0111()
        {
            // The innermost query takes each product line of the company's outgoing documents with
            // situation 1, a CFOP starting with 5 or 6, and a CFOP other than 5929 or 6929. For
            // each line it sums the tax values whose aux07_id is in propTributosPisCofins and
            // computes Total as gross plus surcharge minus discount. The GetDataDF fragment is
            // placed between the company filter and "AND (din.dfe01_situacao", so it must be empty
            // or a complete condition beginning with AND. The middle query groups by document,
            // line and tax value and keeps MAX(Total), collapsing repeated lines. The outer sums
            // split on that tax value: Total 100 with tax 9.25 and Total 50 with no tax rows
            // (NULL) give 100 taxed, 50 untaxed and 150 overall. The outer ISNULL turns an empty
            // set into zeros. id and fk_0110 each come from a separate Get_Fk call.
            var query = "SELECT " +
                $"'{SqlLiteral(Get_Fk())}' AS id " +
                $",'{SqlLiteral(Get_Fk())}' AS fk_0110 " +
                $",'{SqlLiteral(propRegistro)}' AS reg " +
                $",ISNULL(SUM (CASE WHEN (lst1.dfe04_valor > 0) THEN lst1.Total ELSE 0 END),0) AS rec_bru_ncum_trib_mi " +
                $",ISNULL(SUM (CASE WHEN (ISNULL(lst1.dfe04_valor,0) <= 0) THEN lst1.Total ELSE 0 END),0) AS rec_bru_ncum_nt_mi " +
                $",0 AS rec_bru_ncum_exp " +
                $",0 AS rec_bru_cum " +
                $",ISNULL(SUM (lst1.Total),0) AS rec_bru_total " +
                "FROM (SELECT lst.dfe01_id " +
                ",lst.dfe03_id " +
                ",lst.dfe04_valor " +
                ",MAX (lst.Total) AS Total " +
                "FROM (SELECT dp.dfe01_id " +
                ",dp.dfe03_id " +
                ",(SELECT SUM(dpt.dfe04_valor) " +
                    $"FROM dfe04_produtostributos AS dpt WHERE " +
                        $"(dpt.dfe01_id = dp.dfe01_id AND dp.dfe03_id = dpt.dfe03_id) " +
                        $"AND (dpt.aux07_id IN ('{String.Join("','", propTributosPisCofins)}'))) AS dfe04_valor " +
                    $",(dp.dfe03_totalbruto + dp.dfe03_valoracrescimo - dp.dfe03_valordesconto) AS Total " +
                "FROM dfe01_informacoes AS din INNER JOIN dfe03_produtos AS dp ON din.dfe01_id = dp.dfe01_id " +
                $"WHERE " + string.Format("(din.ent01_empresaid = '{0}') ", propEmpresaId) + GetDataDF(enum_TipoDFe.saida) + "AND (din.dfe01_situacao = 1) AND (din.dfe01_tipooperacao = 'S') AND (dp.dfe03_codigocfop NOT IN ('5929','6929')) AND ((dp.dfe03_codigocfop LIKE '5%') OR (dp.dfe03_codigocfop LIKE '6%'))) AS lst " +
                "GROUP BY lst.dfe01_id " +
                        ",lst.dfe03_id " +
                        ",lst.dfe04_valor) AS lst1;";

            // Returns whatever GetDataDapper produces for the single-row query.
            return GetDataDapper(query);
        }



        #endregion
    }
}
