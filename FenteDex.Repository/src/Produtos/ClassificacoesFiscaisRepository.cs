/*
 * Manages fiscal classification records (ClassificacaoFiscal): it loads one with readable ICMS CST
 * labels on its tax groups, fetches one as a JSON object built by SQL Server, lists them for
 * combos and OData grids, and reads a company's PIS and COFINS rates. RecalculoTributos finds a
 * company's fiscal documents in a date range that hold products of one classification. For each
 * matching item it removes the chosen tax family, recomputes the item totals and passes the item
 * to DocumentosFiscaisRepository.GeraTributosDFe to rebuild its taxes. Each document is saved in
 * its own ModelDb context, so a failing document is only counted and earlier saves stay in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.Http.OData.Query;
using FenteDex.BaseModels.Auxiliares;
using FenteDex.BaseModels.DocumentosFiscais;
using FenteDex.BaseModels.DocumentosFiscais.Proxy;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Entidades.Proxy;
using FenteDex.BaseModels.Produtos;
using FenteDex.BaseModels.Produtos.Combos;
using FenteDex.BaseModels.Produtos.Lists;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.Extensions;
using FenteDex.Repository.DocumentosFiscais;
using FenteDex.Repository.Entidades;
using FenteDex.EFModel;
using System.Data.Entity;

namespace FenteDex.Repository.Produtos
{
    public class ClassificacoesFiscaisRepository : RepositoryBase<ClassificacaoFiscal>
    {
        /// <summary>
        /// Loads through the base lookup and returns null when nothing matches. For each tax group
        /// with a CST code, it looks the code up among CSTs with TributoId "ICMS" and TipoOperacao
        /// "A", and sets CSTDescricao to "code - description" (code "00" with description "X" gives
        /// "00 - X"). Groups with no code, or with no matching CST, keep their current
        /// CSTDescricao.
        /// </summary>
        public override ClassificacaoFiscal Find(params object[] keyValues)
        {
            var classificacao = base.Find(keyValues);

            if (classificacao == null)
            {
                return null;
            }

            foreach (var grupoFiscal in classificacao.Tributos)
            {
                if (String.IsNullOrEmpty(grupoFiscal.CSTId))
                    continue;

                string key = grupoFiscal.CSTId;
                // One database query runs per tax group that has a code.
                var cst = ModelContext.CSTs.FirstOrDefault(c => c.TributoId == "ICMS" && c.TipoOperacao == "A" && c.Id == key);

                if (cst != null)
                {
                    grupoFiscal.CSTDescricao = $"{cst.Id} - {cst.Descricao}";
                }
            }

            return classificacao;
        }

        /// <summary>
        /// Returns the typed result of SearchTyped as an object.
        /// </summary>
        public override object Search(Guid? empresaid, params object[] keyValues)
        {
            return SearchTyped(empresaid, keyValues);
        }

        /// <summary>
        /// The first key value is parsed as a long, so a missing or non-numeric key throws. The
        /// query is filtered on prd04_id, and SQL Server serializes the row as a single JSON object
        /// (FOR JSON PATH, WITHOUT_ARRAY_WRAPPER), which JsonQuery deserializes.
        /// </summary>
        public override ClassificacaoFiscal SearchTyped(Guid? empresaid, params object[] keyValues)
        {
            long key = long.Parse(keyValues[0].ToString());

            var sql = ClassificacaoFiscal.GetSqlQuery() +
                $" WHERE pc.prd04_id = {key} " +
                $"FOR JSON PATH, WITHOUT_ARRAY_WRAPPER;";

            return JsonQuery<ClassificacaoFiscal>(sql);
        }

        /// <summary>
        /// Returns a two-element list: index 0 is the PIS rate and index 1 the COFINS rate. A
        /// missing company or missing fiscal parameters gives 0 for that entry. A non-Guid
        /// empresaid throws; every exception is logged and rethrown with its full message.
        /// </summary>
        public List<decimal> GetAliquotasEmpresa(string empresaid)
        {
            try
            {
                using (var empresaRep = new EmpresaRepository())
                {
                    var _empresaId = Guid.Parse(empresaid);
                    var empresa = empresaRep.SearchTyped(_empresaId, _empresaId);

                    var lst = new List<decimal>();
                    lst.Add(empresa?.ParametroFiscal?.AliquotaPis ?? 0);
                    lst.Add(empresa?.ParametroFiscal?.AliquotaCofins ?? 0);

                    return lst;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw new Exception(ex.FullMessageException());
            }
        }

        /// <summary>
        /// tributacao chooses which taxes are removed before regeneration: "%" removes all of them,
        /// "ICMS" removes ICMS and SN, "PISCOFINS" removes PIS and COFINS, and "CBSIBS" removes CBS
        /// and IBS. Any other value removes nothing. The returned text reports the document count
        /// and the success and error counts.
        /// </summary>
        public string RecalculoTributos(string empresaid, long classificacaoid, string tipo, string tributacao, DateTime dataI, DateTime dataF)
        {
            try
            {
                using (var empresaRep = new EmpresaRepository())
                {
                    var _empresaId = Guid.Parse(empresaid);

                    // Company info is loaded once and reused for every item of every document.
                    var empInfo = GetEmpresaInfo(empresaid, true, false);

                    using (var dfRep = new DocumentosFiscaisRepository())
                    {
                        var builder = new StringBuilder();

                        int sucesso = 0;
                        int erro = 0;

                        var docsList = dfRep.GetDocumentosDFsFromPeriodo(empresaid, tipo, "%", dataI, dataF, classificacaoid, 0);
                        if (docsList.Any())
                        {
                            builder.AppendLine($"Foram identificado {docsList.Count()} documentos!");

                            foreach (DFExportData doc in docsList)
                            {
                                try
                                {
                                    // A fresh context per document means a document that throws is
                                    // discarded without saving, counted in erro, and the loop goes
                                    // on.
                                    using (var ctx = new ModelDb())
                                    {
                                        var data = ctx.DFInformacoes.FirstOrDefault(a => a.ChaveAcesso == doc.ChaveAcesso);

                                        if (data != null)
                                        {
                                            // Only items whose product belongs to this
                                            // classification are reprocessed; items with no
                                            // Produto are skipped.
                                            var produtos = data.Produtos.Where(a => a.Produto?.ClassificacaoFiscalId == classificacaoid).ToList();

                                            foreach (var prod in produtos)
                                            {
                                                switch (tributacao)
                                                {
                                                    case "%":
                                                        prod.Tributos.Clear();
                                                        break;
                                                    case "ICMS":
                                                        prod.Tributos.RemoveWhere(a => new List<string> { "ICMS", "SN" }.Contains(a.TributoId));
                                                        break;
                                                    case "PISCOFINS":
                                                        prod.Tributos.RemoveWhere(a => new List<string> { "PIS", "COFINS" }.Contains(a.TributoId));
                                                        break;
                                                    case "CBSIBS":
                                                        prod.Tributos.RemoveWhere(a => new List<string> { "CBS", "IBS" }.Contains(a.TributoId));
                                                        break;
                                                }

                                                // Totals are recomputed before taxes are generated.
                                                // Example: quantity 2 × 10.00 gives a gross of
                                                // 20.00, and adding 1 extra, 0 other and 3 freight,
                                                // then subtracting 4 discount, gives a net of 20.00.
                                                prod.TotalBruto = prod.Quantidade * prod.ValorUnitario;
                                                prod.TotalLiquido = prod.TotalBruto + prod.ValorAcrescimo + prod.ValorOutras + prod.ValorFrete - prod.ValorDesconto;

                                                dfRep.GeraTributosDFe(data, prod, prod.Produto, empInfo, tributacao);
                                            }

                                            // All items of the document are saved together after
                                            // the loop.
                                            ctx.SaveChanges();
                                        }
                                    }

                                    // A key with no DFInformacoes row also counts as a success.
                                    sucesso += 1;
                                }
                                catch (Exception)
                                {
                                    erro += 1;
                                }
                            }

                            // Each summary line is added only when its count is nonzero.
                            if (sucesso > 0)
                            {
                                builder.AppendLine($"     * {sucesso} corrigidos com sucesso!");
                            }

                            if (erro > 0)
                            {
                                builder.AppendLine($"     * {erro} ocorreram erros!");
                            }
                        }
                        else
                        {
                            builder.AppendLine("Nenhum documento identificado para os filtros!");
                        }

                        return builder.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw new Exception(ex.FullMessageException());
            }
        }

        /// <summary>
        /// Projects every classification to Id and Descricao, with no filter.
        /// </summary>
        public List<ComboGrupoFiscal> GetGruposFiscais()
        {
            return ModelContext.ClassificacoesFiscais.Select(g => new ComboGrupoFiscal { Descricao = g.Descricao, Id = g.Id }).ToList();
        }

        /// <summary>
        /// The OData options are applied by ToODataSource over a fixed select from
        /// View_List_ClassificacaoFiscal.
        /// </summary>
        public ODataSource<GrupoFiscalList> ODataList(ODataQueryOptions<GrupoFiscalList> options, bool isCombustivel = true)
        {
            var select = @"SELECT Id,Descricao,CFOPNFe,CFPNFCe,CstCOFINSVenda,CstPISVenda, Qtde,Sistema FROM View_List_ClassificacaoFiscal";

            return ToODataSource<GrupoFiscalList>(select, options);
        }
    }
}
