/*
 * Converts between the NF-e XML proxy objects (nfeProc and its nested groups) and the system's
 * fiscal document model. FromNFeProc on an nfeProc is the entry point: it reads infNFe and
 * delegates to the overloads for recipient, issuer, address, payment, item, taxes, totals and
 * protocol. It hands the list of tax ids that add to cost down to every item. Each item's tax
 * overload builds a list whose Ids follow insertion order. The ToNFeProc overloads go the other
 * way for the recipient and the item list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenteDex.BaseModels.Cadastros;
using FenteDex.BaseModels.DocumentosFiscais;
using FenteDex.BaseModels.DocumentosFiscais.Proxy;
using FenteDex.BaseModels.Entidades;
using FenteDex.Library.Extensions;

namespace FenteDex.BaseModels.Leiautes.DFe.Extensions
{
    public static class nfeProcProxyExtensions
    {
        /// <summary>
        /// Builds an EntidadeDF from the recipient, taking CNPJ and falling back to CPF only when
        /// CNPJ is null.
        /// </summary>
        private static EntidadeDF GetEntidadeDF(dest value)
        {
            if (value is null) return null;
            return new EntidadeDF()
            {
                Codigo = (value.CNPJ ?? value.CPF),
                IE = value.IE,
                Nome = value.xNome
            };
        }

        /// <summary>
        /// Returns null for a null nfeProc. Otherwise NFe, infNFe, ide, det, pag.detPag and
        /// Protocolo are dereferenced without checks, so each must be present. tributosCompoeCusto
        /// is passed unchanged to every item, so each DFProduto computes its own net total from it.
        /// </summary>
        public static DFInformacao FromNFeProc(this nfeProc value, List<string> tributosCompoeCusto)
        {
            if (value is null) return null;

            var infNFe = value.NFe.infNFe;

            // ChaveAcesso drops the first three characters of infNFe.Id, so an Id of "NFe"
            // followed by 44 digits keeps just the digits. DataHoraEmissao uses .Value, which
            // throws InvalidOperationException if dhEmi does not convert. TimeZoneSefaz is the
            // offset of that same date formatted with "zzz", e.g. "-03:00". EntidadeDF receives
            // the Nominal built by the dest overload. Arrival and bookkeeping times start as null.
            var response = new DFInformacao()
            {
                AmbienteSefaz = infNFe.ide.tpAmb,
                ChaveAcesso = infNFe.Id.Substring(3),
                Codigo = infNFe.ide.cNF,
                DataHoraChegada = null,
                DataHoraEmissao = infNFe.ide.dhEmi.ToDateTime().Value,
                DataHoraEscrituracao = null,
                DataHoraSaida = infNFe.ide.dhSaiEnt.ToDateTime(),
                EntidadeDF = FromNFeProc(infNFe.dest),
                DestinoOperacao = infNFe.ide.idDest,
                Empresa = FromNFeProc(infNFe.emit),
                Numero = infNFe.ide.nNF,
                Modelo = infNFe.ide.mod,
                NaturezaOperacao = infNFe.ide.natOp,
                Produtos = infNFe.det.Select(p => FromNFeProc(p, tributosCompoeCusto)).ToList(),
                Protocolos = value.Protocolo.Select(x => FromNFeProc(x.infProt)).ToList(),
                Pagamentos = infNFe.pag.detPag.Select(p => FromNFeProc(p)).ToList(),
                Serie = infNFe.ide.serie,
                TimeZoneSefaz = infNFe.ide.dhEmi.ToDateTime().Value.ToString("zzz"),
                TipoFinalidade = infNFe.ide.finNFe,
                Total = FromNFeProc(infNFe.total)
            };

            // infAdic is optional, so the null-conditional read guards both fields; an empty value
            // leaves the property at its default.
            if (!string.IsNullOrEmpty(infNFe.infAdic?.infCpl))
                response.InformacoesContribuinte = infNFe.infAdic.infCpl;
            if (!string.IsNullOrEmpty(infNFe.infAdic?.infAdFisco))
                response.InformacoesFisco = infNFe.infAdic.infAdFisco;

            return response;
        }

        /// <summary>
        /// Codigo takes CNPJ and falls back to CPF only when CNPJ is null. enderDest is read
        /// directly for the address, so a recipient without it throws NullReferenceException. IE
        /// and IM are stored on the address, not on the Nominal itself.
        /// </summary>
        public static Nominal FromNFeProc(this dest value)
        {
            if (value is null) return null;

            return new Nominal()
            {
                Codigo = (value.CNPJ ?? value.CPF),
                Email = value.email,
                Endereco = new NominalEndereco()
                {
                    Bairro = value.enderDest.xBairro,
                    Cep = value.enderDest.CEP,
                    CidadeId = value.enderDest.cMun,
                    CidadeNome = value.enderDest.xMun,
                    Complemento = value.enderDest.xCpl,
                    EstadoSigla = value.enderDest.UF,
                    InscricaoEstadual = value.IE,
                    InscricaoMunicipal = value.IM,
                    Logradouro = value.enderDest.xLgr,
                    Numero = value.enderDest.nro,
                },
                Nome = value.xNome,
                Telefone = value.enderDest?.fone
            };
        }

        /// <summary>
        /// Unlike the recipient mapping, Codigo prefers CPF over CNPJ. TipoPessoa is "F" when CPF
        /// is non-empty and "J" otherwise. The IE becomes the single EntidadeDocumento, tagged with
        /// the address UF, and the address phone becomes the single Telefone. Both read enderEmit
        /// directly, so it must be non-null here even though the address overload accepts null.
        /// </summary>
        public static Entidade FromNFeProc(this emit value)
        {
            if (value is null) return null;

            return new Entidade()
            {
                Codigo = (value.CPF ?? value.CNPJ),
                Endereco = FromNFeProc(value.enderEmit),
                Nome = value.xNome,
                NomeFantasia = value.xFant,
                Documentos = new List<EntidadeDocumento>()
                {
                    new EntidadeDocumento()
                    {
                        EstadoSigla = value.enderEmit.UF,
                        Numero = value.IE,
                        TipoId = "IE"
                    }
                },
                ParametroFiscal = new EntidadeParametroFiscal()
                {
                    CRT = value.CRT
                },
                Telefones = new List<Telefone>
                {
                    new Telefone()
                    {
                        TipoId = "FIXC",
                        Numero = value.enderEmit.fone
                    }
                },
                TipoPessoa = (!string.IsNullOrEmpty(value.CPF) ? "F" : "J"),
            };
        }

        /// <summary>
        /// cMun goes through int.Parse, so an empty or non-numeric municipality code throws
        /// FormatException. The recipient mapping assigns cMun without parsing.
        /// </summary>
        public static Endereco FromNFeProc(this enderEmit value)
        {
            if (value is null) return null;

            return new Endereco()
            {
                Bairro = value.xBairro,
                Cep = value.CEP,
                CidadeId = int.Parse(value.cMun),
                CidadeNome = value.xMun,
                Complemento = value.xCpl,
                EstadoSigla = value.UF,
                Logradouro = value.xLgr,
                Numero = value.nro
            };
        }

        /// <summary>
        /// Maps the payment type code to a DocumentoFinanceiroId. Any code not listed, including
        /// null, keeps the default "DH". For example, tPag "04" falls through with "03" to "CT", so
        /// those two codes end up with the same id.
        /// </summary>
        public static DFPagamento FromNFeProc(this detPag value)
        {
            if (value is null) return null;

            var documentoFinanceiroId = "DH";
            switch (value.tPag)
            {
                case "02":
                    documentoFinanceiroId = "CHQ";
                    break;
                case "03":
                case "04":
                    documentoFinanceiroId = "CT";
                    break;
                case "05":
                    documentoFinanceiroId = "CC";
                    break;
                case "15":
                    documentoFinanceiroId = "BB";
                    break;
            };

            return new DFPagamento()
            {
                DocumentoFinanceiroId = documentoFinanceiroId,
                Valor = value.vPag.ToDecimal()
            };
        }

        /// <summary>
        /// nItem is parsed with int.Parse for both the item Id and every tax's ItemId, so it must
        /// be numeric. The GerarCusto, GerarEstoque and GerarFinanceiro flags are all set to true
        /// for every imported item.
        /// </summary>
        public static DFProduto FromNFeProc(this det value, List<string> tributosCompoeCusto)
        {
            if (value is null) return null;

            var quantidade = value.prod.qCom;
            var unidade = value.prod.uCom;
            var valor = value.prod.vUnCom;

            // When qCom and qTrib differ, quantity, unit and unit price all switch together to the
            // taxable set so they stay consistent. Example: qCom 2 CX at 120 against qTrib 24 UN
            // at 10 yields 24 UN at 10. Equal quantities keep the commercial set even if the units
            // differ.
            if (value.prod.qCom != value.prod.qTrib)
            {
                quantidade = value.prod.qTrib;
                unidade = value.prod.uTrib;
                valor = value.prod.vUnTrib;
            }

            // Taxes are built before the DFProduto because TotalLiquido sums them. A null imposto
            // yields null here, and the Where in TotalLiquido then throws ArgumentNullException.
            var tributos = value.imposto.FromNFeProc(int.Parse(value.nItem));

            // XmlDescricaoItem reads "code - description [quantity unit]", with the quantity
            // passed through TrailingZeros. ProdutoTipoId is 1 when the comb group exists and 2
            // otherwise. TotalLiquido = vProd + the taxes whose TributoId is in
            // tributosCompoeCusto + vFrete + vSeg + vOutro - vDesc. Example: vProd 100, a listed
            // IPI of 5, an unlisted ICMS of 18, freight 10, other 2 and discount 3 give 114.
            // QuantidadeTributavel always uses qTrib, even when the commercial set was kept.
            return new DFProduto()
            {
                XmlDescricaoItem = $"{value.prod.cProd}" + " - " + $"{value.prod.xProd}" + " [" + $"{quantidade.TrailingZeros()}" + " " + $"{unidade}" + "]",
                XmlProdutoCodigo = value.prod.cProd,
                XmlProdutoDescricao = value.prod.xProd,
                XmlProdutoEANTrib = value.prod.cEANTrib,
                XmlQuantidade = quantidade.ToDecimal(),
                XmlUnidadeMedida = unidade,
                CodigoANP = value.prod.comb?.cProdANP,
                CodigoCEST = value.prod.CEST,
                CodigoCFOP = value.prod.CFOP,
                CodigoGTIN = value.prod.cEAN,
                CodigoNCM = value.prod.NCM,
                CodigoUnidadeMedida = unidade,
                DescricaoANP = value.prod.comb?.descANP,
                GerarCusto = true,
                GerarEstoque = true,
                GerarFinanceiro = true,
                Id = int.Parse(value.nItem),
                ProdutoCodigo = value.prod.cProd,
                ProdutoCodigoXml = value.prod.cProd,
                ProdutoDescricao = value.prod.xProd,
                ProdutoTipoId = (value.prod.comb is null ? 2 : 1),
                Quantidade = quantidade.ToDecimal(),
                QuantidadeDocumento = quantidade.ToDecimal(),
                QuantidadeTributavel = value.prod.qTrib.ToDecimal(),
                TotalBruto = value.prod.vProd.ToDecimal(),
                TotalLiquido = value.prod.vProd.ToDecimal() + tributos.Where(a => tributosCompoeCusto.Contains(a.TributoId)).Sum(a => a.Valor) + (value.prod.vFrete.ToDecimal() + value.prod.vSeg.ToDecimal() + value.prod.vOutro.ToDecimal() - value.prod.vDesc.ToDecimal()),
                Tributos = tributos,
                UnidadeId = unidade,
                ValorDesconto = value.prod.vDesc.ToDecimal(),
                ValorFrete = value.prod.vFrete.ToDecimal(),
                ValorOutras = value.prod.vOutro.ToDecimal(),
                ValorSeguro = value.prod.vSeg.ToDecimal(),
                ValorUnitario = valor.ToDecimal(),
            };
        }

        /// <summary>
        /// Returns null for a null imposto. Otherwise taxes are appended in a fixed order: COFINS,
        /// CBS/IBS, ICMSST and ICMS per ICMS group, IS, PIS, IPI. Each Id is the list count plus
        /// one when the entry is created, which gives 1-based Ids in that order. Every entry
        /// carries itemid.
        /// </summary>
        public static List<DFProdutoTributo> FromNFeProc(this imposto value, int itemid)
        {
            if (value is null) return null;

            var tributos = new List<DFProdutoTributo>();

            // COFINS is dereferenced without a null check, and each entry that COFINSList returns
            // becomes one tax.
            var cofinss = value.COFINS.COFINSList();

            foreach (var item in cofinss)
            {
                var tributo = new DFProdutoTributo();

                // For CST "05" with a COFINSST group present, rate, base and value come from
                // COFINSST; otherwise they come from the entry itself. Both branches fall back
                // from the percentage rate to the per-unit rate, and from the value base to the
                // quantity base, when the first one is null.
                if (new List<string>() { "05" }.Contains(item.CST) && value.COFINSST != null)
                {
                    var cofinsst = value.COFINSST;

                    tributo.Aliquota = (cofinsst.pCOFINS ?? cofinsst.vAliqProd).ToDecimal();
                    tributo.BCValor = (cofinsst.vBC ?? cofinsst.qBCProd).ToDecimal();
                    tributo.CSTId = item.CST;
                    tributo.Id = tributos.Count + 1;
                    tributo.ItemId = itemid;
                    tributo.TributoId = "COFINS";
                    tributo.Valor = cofinsst.vCOFINS.ToDecimal();
                }
                else
                {
                    tributo.Aliquota = (item.pCOFINS ?? item.vAliqProd).ToDecimal();
                    tributo.BCValor = (item.vBC ?? item.qBCProd).ToDecimal();
                    tributo.CSTId = item.CST;
                    tributo.Id = tributos.Count + 1;
                    tributo.ItemId = itemid;
                    tributo.TributoId = "COFINS";
                    tributo.Valor = item.vCOFINS.ToDecimal();
                }

                tributos.Add(tributo);
            }

            // IBSCBS adds at most one CBS and one IBS entry, taken either from the regular group
            // or from the single-phase standard group. The regular group wins whenever it is
            // present.
            if (value.IBSCBS != null)
            {
                var ibscbs = value.IBSCBS;

                // A local function, so each call reads tributos.Count at that moment. Example:
                // after one COFINS entry, CBS gets Id 2 and IBS gets Id 3. Every entry shares the
                // group's CST and ClasseTributaria.
                DFProdutoTributo getTributoBase()
                {
                    return new DFProdutoTributo
                    {
                        CSTId = ibscbs.CST,
                        ClassTribId = ibscbs.ClasseTributaria,
                        Id = tributos.Count + 1,
                        ItemId = itemid
                    };
                }

                if (ibscbs.IBS_CBS != null)
                {
                    var grupo = ibscbs.IBS_CBS;

                    if (grupo.CBS != null)
                    {
                        var tributo = grupo.CBS;

                        var t = getTributoBase();

                        t.Aliquota = tributo.Aliquota.ToDecimal();
                        // CBS and IBS both take the group's common BaseCalculo rather than a base
                        // of their own.
                        t.BCValor = grupo.BaseCalculo.ToDecimal();
                        t.TributoId = "CBS";
                        t.Valor = tributo.Valor.ToDecimal();

                        tributos.Add(t);
                    }

                    if (grupo.IBS_Uf != null)
                    {
                        // IBS takes its rate and value from IBS_Uf.
                        var tributo = grupo.IBS_Uf;

                        var t = getTributoBase();

                        t.Aliquota = tributo.Aliquota.ToDecimal();
                        t.BCValor = grupo.BaseCalculo.ToDecimal();
                        t.TributoId = "IBS";
                        t.Valor = tributo.Valor.ToDecimal();

                        tributos.Add(t);
                    }
                }
                else if (ibscbs.IBS_CBS_Mono?.MonoPadrao != null)
                {
                    // Here each tax is added only when its ad rem rate converts to more than zero,
                    // so a zero or empty rate adds nothing. Both taxes share
                    // monoPadrao.BaseCalculo.
                    var monoPadrao = ibscbs.IBS_CBS_Mono.MonoPadrao;

                    if (monoPadrao.AliquotaAdRemCBS.ToDecimal() > 0)
                    {
                        var t = getTributoBase();

                        t.Aliquota = monoPadrao.AliquotaAdRemCBS.ToDecimal();
                        t.BCValor = monoPadrao.BaseCalculo.ToDecimal();
                        t.TributoId = "CBS";
                        t.Valor = monoPadrao.ValorMonoCBS.ToDecimal();

                        tributos.Add(t);
                    }

                    if (monoPadrao.AliquotaAdRemIBS.ToDecimal() > 0)
                    {
                        var t = getTributoBase();

                        t.Aliquota = monoPadrao.AliquotaAdRemIBS.ToDecimal();
                        t.BCValor = monoPadrao.BaseCalculo.ToDecimal();
                        t.TributoId = "IBS";
                        t.Valor = monoPadrao.ValorMonoIBS.ToDecimal();

                        tributos.Add(t);
                    }
                }
            }


            // ICMS is dereferenced without a null check. For every group, an ICMSST entry comes
            // first when vICMSST is above zero, and then an ICMS entry is always added. The Ids
            // therefore interleave, e.g. COFINS 1, ICMSST 2, ICMS 3.
            var icmss = value.ICMS.ICMSList();

            foreach (var item in icmss)
            {
                if (item.vICMSST.ToDecimal() > 0)
                {
                    tributos.Add(new DFProdutoTributo()
                    {
                        Aliquota = item.pICMSST.ToDecimal(),
                        BCModalidade = item.modBCST,
                        BCReducao = item.pRedBCST.ToDecimal(),
                        BCValor = item.vBCST.ToDecimal(),
                        CreditoAliquota = item.pCredSN.ToDecimal(),
                        CreditoValor = item.vCredICMSSN.ToDecimal(),
                        CSTId = (string.IsNullOrEmpty(item.CST) ? item.CSOSN : item.CST),
                        DesoneracaoMovito = item.motDesICMSST,
                        DesoneracaoValor = item.vICMSSTDeson.ToDecimal(),
                        Id = tributos.Count + 1,
                        MargemAdicional = item.pMVAST.ToDecimal(),
                        OrigemMercadoria = item.orig.ToInt(),
                        ItemId = itemid,
                        TributoId = "ICMSST",
                        Valor = item.vICMSST.ToDecimal()
                    });
                }

                // When CST is empty, the main entry is tagged "SN" and uses CSOSN as CSTId;
                // otherwise it is tagged "ICMS" with the CST. MargemAdicional reads pMVAST in this
                // entry as well.
                tributos.Add(new DFProdutoTributo()
                {
                    Aliquota = item.pICMS.ToDecimal(),
                    BCModalidade = item.modBC,
                    BCReducao = item.pRedBC.ToDecimal(),
                    BCValor = item.vBC.ToDecimal(),
                    CreditoAliquota = item.pCredSN.ToDecimal(),
                    CreditoValor = item.vCredICMSSN.ToDecimal(),
                    CSTId = (string.IsNullOrEmpty(item.CST) ? item.CSOSN : item.CST),
                    DesoneracaoMovito = item.motDesICMS,
                    DesoneracaoValor = item.vICMSDeson.ToDecimal(),
                    Id = tributos.Count + 1,
                    MargemAdicional = item.pMVAST.ToDecimal(),
                    OrigemMercadoria = item.orig.ToInt(),
                    ItemId = itemid,
                    TributoId = (string.IsNullOrEmpty(item.CST) ? "SN" : "ICMS"),
                    Valor = item.vICMS.ToDecimal()
                });
            };

            // IS adds one entry with its own CST and ClasseTributaria.
            if (value.IS != null)
            {
                var imposto = value.IS;
                tributos.Add(new DFProdutoTributo()
                {
                    Aliquota = imposto.Aliquota.ToDecimal(),
                    BCValor = imposto.BaseCalculo.ToDecimal(),
                    CSTId = imposto.CST,
                    ClassTribId = imposto.ClasseTributaria,
                    Id = tributos.Count + 1,
                    ItemId = itemid,
                    TributoId = "IS",
                    Valor = imposto.Valor.ToDecimal()
                });
            }


            // PIS entries mirror the COFINS handling and switch to PISST for CST "05" when a PISST
            // group exists.
            var piss = value.PIS.PISList();

            foreach (var item in piss)
            {
                var tributo = new DFProdutoTributo();

                if (new List<string>() { "05" }.Contains(item.CST) & value.PISST != null)
                {
                    var pisst = value.PISST;

                    tributo.Aliquota = (pisst.pPIS ?? pisst.vAliqProd).ToDecimal();
                    tributo.BCValor = (pisst.vBC ?? pisst.qBCProd).ToDecimal();
                    tributo.CSTId = item.CST;
                    tributo.Id = tributos.Count + 1;
                    tributo.ItemId = itemid;
                    tributo.TributoId = "PIS";
                    tributo.Valor = pisst.vPIS.ToDecimal();
                }
                else
                {
                    tributo.Aliquota = (item.pPIS ?? item.vAliqProd).ToDecimal();
                    tributo.BCValor = (item.vBC ?? item.qBCProd).ToDecimal();
                    tributo.CSTId = item.CST;
                    tributo.Id = tributos.Count + 1;
                    tributo.ItemId = itemid;
                    tributo.TributoId = "PIS";
                    tributo.Valor = item.vPIS.ToDecimal();
                }

                tributos.Add(tributo);
            }

            // IPI is added only when the IPITrib group exists; an IPI group without it adds
            // nothing.
            if (value.IPI != null && value.IPI.IPITrib != null)
            {
                var ipitrib = value.IPI.IPITrib;
                tributos.Add(new DFProdutoTributo()
                {
                    Aliquota = ipitrib.pIPI.ToDecimal(),
                    BCValor = ipitrib.vBC.ToDecimal(),
                    Id = tributos.Count + 1,
                    CSTId = ipitrib.CST,
                    ItemId = itemid,
                    TributoId = "IPI",
                    Valor = ipitrib.vIPI.ToDecimal()
                });
            }

            return tributos;
        }

        /// <summary>
        /// Returns an empty DFTotal instead of null, so the document always gets a Total. All
        /// values come from ICMSTot, which must be non-null.
        /// </summary>
        public static DFTotal FromNFeProc(this total value)
        {
            if (value is null) return new DFTotal();

            return new DFTotal()
            {
                TotalDesconto = value.ICMSTot.vDesc.ToDecimal(),
                TotalDocumento = value.ICMSTot.vNF.ToDecimal(),
                TotalFrete = value.ICMSTot.vFrete.ToDecimal(),
                TotalOutras = value.ICMSTot.vOutro.ToDecimal(),
                TotalProdutos = value.ICMSTot.vProd.ToDecimal(),
                TotalSeguro = value.ICMSTot.vSeg.ToDecimal()
            };
        }

        /// <summary>
        /// Returns an empty DFProtocolo for null input. ContingenciaOffLine is true when the
        /// emission type that GetDataFromChaveDFe reads from the access key is anything other than
        /// "1". DataRetorno uses .Value, so dhRecbto must convert.
        /// </summary>
        public static DFProtocolo FromNFeProc(this infProt value)
        {
            if (value is null) return new DFProtocolo();

            return new DFProtocolo()
            {
                ContingenciaOffLine = (value.chNFe.GetDataFromChaveDFe().TipoEmissao != "1"),
                ChaveAcesso = value.chNFe,
                DataRetorno = value.dhRecbto.ToDateTime().Value,
                Numero = value.nProt,
                Origem = "DFe",
            };
        }

        /// <summary>
        /// Fills only the recipient and the item list, so every other nfeProc field keeps its
        /// default. EntidadeDF and Produtos must be non-null.
        /// </summary>
        public static nfeProc ToNFeProc(this DFInformacao value)
        {
            return new nfeProc()
            {
                NFe = new NFe()
                {
                    infNFe = new infNFe()
                    {
                        dest = value.EntidadeDF.ToNFeProc(),
                        det = value.Produtos.ToNFeProc()
                    }
                }
            };
        }

        /// <summary>
        /// CNPJ and CPF are both set from Codigo through ToCNPJ and ToCPF. UF and the city name
        /// come from Endereco.Cidade and its Estado, so those navigations must be loaded. indIEDest
        /// is "9" when the address has no IE and "1" otherwise. The country name is fixed as
        /// "BRASIL".
        /// </summary>
        public static dest ToNFeProc(this Nominal value)
        {
            return new dest()
            {
                CNPJ = value.Codigo.ToCNPJ(),
                CPF = value.Codigo.ToCPF(),
                email = value.Email,
                enderDest = new enderDest()
                {
                    CEP = value.Endereco.Cep,
                    cMun = value.Endereco.CidadeId,
                    cPais = "",
                    fone = value.Telefone.RemoveSpecialChars(),
                    nro = value.Endereco.Numero,
                    UF = value.Endereco.Cidade.Estado.Sigla,
                    xBairro = value.Endereco.Bairro,
                    xCpl = value.Endereco.Complemento,
                    xLgr = value.Endereco.Logradouro,
                    xMun = value.Endereco.Cidade.Nome,
                    xPais = "BRASIL"
                },
                IE = value.Endereco.InscricaoEstadual,
                IM = value.Endereco.InscricaoMunicipal,
                indIEDest = (string.IsNullOrEmpty(value.Endereco.InscricaoEstadual) ? "9" : "1"),
                xNome = value.Nome
            };
        }

        public static List<det> ToNFeProc(this ICollection<DFProduto> value)
        {
            return value.Select(x => new det()
            {
                ChaveIbpt = "",
            }).ToList();
        }

        public static imposto ToNFeProc(this DFProdutoTributo value)
        {
            return new imposto();
        }
    }
}
