/*
 * Persists and reads CT-e records (CTeInformacao) through one shared ModelContext, mixing Entity
 * Framework tracking with raw SQL helpers from RepositoryBase. Writes go through AddOrUpdate,
 * which stamps audit fields, derives AmbienteSefaz, Codigo and TimeZoneSefaz, saves, and then
 * calls TransacoesRepository.HandleTransacao inside one database transaction. ConfirmaAutorizacao
 * and CancelCTe build on this by changing Situacao and recording a protocol or reversing the
 * linked transaction. Reads either project a detached copy of the whole CT-e graph (SearchTyped)
 * or run SQL for lists, pending ids, XML and the next number. The lazily created
 * TransacoesRepository shares the same ModelContext, so its changes are saved by the same
 * SaveChanges and transaction.
 */
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using FenteDex.BaseModels.ConhecimentoTransporte;
using FenteDex.BaseModels.ConhecimentoTransporte.Lists;
using FenteDex.BaseModels.DocumentosFiscais.Enums;
using FenteDex.EFLibrary;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using FenteDex.Library.Extensions;
using System.Data.Entity.Validation;
using FenteDex.Library.BaseObjects;
using FenteDex.Repository.Sistema;
using FenteDex.Repository.DocumentosFiscais;

namespace FenteDex.Repository.ConhecimentoTransporte
{
    /// <summary>
    /// Repository for CT-e headers and their child collections; every method works against the
    /// inherited ModelContext.
    /// </summary>
    public class ConhecimentoTransporteRepository : RepositoryBase<CTeInformacao>
    {
        /// <summary>
        /// Backing field for transacaoRepos; stays null until the property is first read.
        /// </summary>
        private TransacoesRepository _transacaoRepos;

        public ConhecimentoTransporteRepository() : base(null)
        {
        }

        #region Overloads

        /// <summary>
        /// Wraps the base save in an explicit transaction so the CT-e row and the HandleTransacao
        /// changes commit together or roll back together; returns boxed true on success and
        /// otherwise rethrows as a plain Exception.
        /// </summary>
        public override object AddOrUpdate(CTeInformacao entity)
        {
            using (var tran = ModelContext.Database.BeginTransaction())
            {
                try
                {
                    // Id 0 marks a new record: emission time and creating user are stamped; any
                    // other Id only updates the alteration stamp and user, keeping the stored
                    // DataEmissao.
                    if (entity.Id == 0)
                    {
                        entity.DataEmissao = DateTime.Now;
                        // UserId.Value throws InvalidOperationException when no user is set, which
                        // the general catch below turns into a rolled-back Exception.
                        entity.UsuarioId = UserId.Value;
                    }
                    else
                    {
                        entity.DataAlteracao = DateTime.Now;
                        entity.UsuarioAlteracaoId = UserId.Value;
                    }

                    // The issuing company must exist and carry ParametroFiscal, because both the
                    // environment flag and the company code used for Codigo come from it.
                    var empInformacao = ModelContext.Entidades.FirstOrDefault(e => e.Id == entity.EmpresaId);

                    if (empInformacao == null || empInformacao.ParametroFiscal == null)
                        throw new Exception("Empresa e/ou dados fiscais não localizados!");

                    // "2" when IsDebugSystem is true or the company's AmbienteHomologacaoDFe flag
                    // is set, otherwise "1"; recomputed on every save, including updates.
                    entity.AmbienteSefaz = IsDebugSystem ? "2" : (empInformacao.ParametroFiscal.AmbienteHomologacaoDFe ? "2" : "1");
                    // Codigo depends on DataEmissao, so for new records it must follow the
                    // stamping above; see GetCTeCodigo for how the digits are built.
                    entity.Codigo = GetCTeCodigo(empInformacao?.Codigo, entity.DataEmissao, entity.Numero.ToString(), entity.Modelo, entity.Serie);
                    // Stores the local UTC offset in "zzz" form, such as "-03:00".
                    entity.TimeZoneSefaz = DateTime.Now.ToString("zzz");

                    base.AddOrUpdate(entity);
                    // Runs after base.AddOrUpdate so that entity.Id reflects the saved record; all
                    // boolean flags false, unlike CancelCTe which passes true in the first flag.
                    transacaoRepos.HandleTransacao(entity.TransacaoId, entity.Id.ToString(), UserId.ToString(), false, false, false, false, false);

                    // Persists whatever HandleTransacao added to the shared context before the
                    // commit.
                    ModelContext.SaveChanges();
                    tran.Commit();

                    return true;
                }
                catch (DbEntityValidationException ex)
                {
                    tran.Rollback();
                    // Flattens every validation error of every entity into one list of messages,
                    // joined by newlines below so the caller sees all of them at once.
                    var errorMessages = ex.EntityValidationErrors.SelectMany(x => x.ValidationErrors).Select(x => x.ErrorMessage);

                    string fullErrorMessage = string.Join("\n", errorMessages);
                    Logger.Error(fullErrorMessage);
                    throw new Exception(fullErrorMessage);
                }
                catch (DbUpdateException ex)
                {
                    tran.Rollback();
                    Logger.Error(ex);
                    // FullMessageException is used so the rethrown message keeps the inner
                    // exception text that DbUpdateException usually wraps.
                    throw new Exception(ex.FullMessageException());
                }
                catch (Exception ex)
                {
                    tran.Rollback();
                    Logger.Error(ex);
                    throw new Exception(ex.FullMessageException());
                }
            }
        }

        /// <summary>
        /// Untyped entry point; delegates to SearchTyped and returns the same object or null.
        /// </summary>
        public override object Search(Guid? empresaid, params object[] keyValues)
        {
            return SearchTyped(empresaid, keyValues);
        }

        /// <summary>
        /// Loads one CT-e by Id and returns a fresh, detached copy of it and its child graph, or
        /// null when no row matches.
        /// </summary>
        public override CTeInformacao SearchTyped(Guid? empresaid, params object[] keyValues)
        {
            // Only the first key value is used; it is converted with ToString and long.Parse, so a
            // missing key throws IndexOutOfRangeException and a non-numeric one throws
            // FormatException.
            var cteId = long.Parse(keyValues[0].ToString());

            // ToList runs the query first, so the projection below executes in memory and can use
            // null-conditional operators and C# ternaries that LINQ to Entities would not
            // translate; navigation properties are read from the loaded entity.
            return ModelContext.CTeInformacoes
                .Where(x => x.Id == cteId)
                .ToList()
                .Select(x => new CTeInformacao()
                {
                    Id = x.Id,
                    CaracteristicasServico = x.CaracteristicasServico,
                    CaracteristicasTransporte = x.CaracteristicasTransporte,
                    Carga = x.Carga == null ? null : new CTeCarga
                    {
                        Id = x.Carga.Id,
                        OutrasCaracteristicas = x.Carga.OutrasCaracteristicas,
                        ProdutosPerigosos = x.Carga.ProdutosPerigosos.Select(p => new CTeProdutoPerigoso()
                        {
                            Id = p.Id,
                            NumeroONU = p.NumeroONU,
                            QuantidadeTotalArtigos = p.QuantidadeTotalArtigos,
                            QuantidadeTotalVolumes = p.QuantidadeTotalVolumes,
                            UnidadeMedida = p.UnidadeMedida,
                        }).ToList(),
                        ProdutoPredominante = x.Carga.ProdutoPredominante,
                        Rotas = x.Carga.Rotas.Select(r => new CTeRota()
                        {
                            Id = r.Id,
                            UfId = r.UfId,
                            Descricao = r.Descricao,
                            CidadeId = r.CidadeId
                        }).ToList(),
                        RotaId = x.Carga.RotaId,
                        RotaDestino = x.Carga.RotaDestino,
                        RotaOrigem = x.Carga.RotaOrigem,
                        QuantidadesCargas = x.Carga.QuantidadesCargas.Select(q => new CTeQuantidadeCarga()
                        {
                            Id = q.Id,
                            CargaId = q.CargaId,
                            CodigoMedida = q.CodigoMedida,
                            Quantidade = q.Quantidade,
                            TipoMedida = q.TipoMedida,
                            ValorCarga = q.ValorCarga
                        }).ToList(),
                        ValorAverbado = x.Carga.ValorAverbado,
                        ValorCarga = x.Carga.ValorCarga,
                    },
                    ChaveAcessoOriginal = x.ChaveAcessoOriginal,
                    ChaveAcessoTomador = x.ChaveAcessoTomador,
                    CfopId = x.CfopId,
                    Codigo = x.Codigo,
                    DataAlteracao = x.DataAlteracao,
                    DataEmissao = x.DataEmissao,
                    DataPrevisao = x.DataPrevisao,
                    DestinatarioId = x.DestinatarioId,
                    DestinatarioCodigo = x.Destinatario?.Codigo,
                    DestinatarioNome = x.Destinatario?.Nome,
                    Detalhes = x.Detalhes,
                    Documentos = x.Documentos.Select(d => new CTeDocumento()
                    {
                        Id = d.Id,
                        ChaveAcesso = d.ChaveAcesso,
                        DataEmissao = d.DataEmissao,
                        DataPrevista = d.DataPrevista,
                        Descricao = d.Descricao,
                        Modelo = d.Modelo,
                        Numero = d.Numero,
                        PinSuframa = d.PinSuframa,
                        TipoDocumento = d.TipoDocumento,
                        TipoUnidade = d.TipoUnidade,
                        UnidadesTransporte = d.UnidadesTransporte.Select(u => new CTeUnidadeTransporte()
                        {
                            Id = u.Id,
                            Identificacao = u.Identificacao,
                            Lacres = u.Lacres.Select(l => new CTeLacre()
                            {
                                Id = l.Id,
                                Numero = l.Numero
                            }).ToList(),
                            QuantidadeRateada = u.QuantidadeRateada,
                            TipoUnidade = u.TipoUnidade,
                            Unidade = u.Unidade,
                            UnidadeCargaId = u.UnidadeCargaId,
                            UnidadesCarga = u.UnidadesCarga.Select(c => new CTeUnidadeTransporte()
                            {
                                Id = c.Id,
                                Identificacao = c.Identificacao,
                                Lacres = c.Lacres.Select(l => new CTeLacre()
                                {
                                    Id = l.Id,
                                    Numero = l.Numero
                                }).ToList(),
                                QuantidadeRateada = c.QuantidadeRateada,
                                TipoUnidade = c.TipoUnidade,
                                Unidade = c.Unidade,
                                UnidadeCargaId = c.UnidadeCargaId,
                            }).ToList(),
                            UnidadeRecursiva = u.UnidadeCargaId != null,
                        }).ToList(),
                        ValorDocumento = d.ValorDocumento
                    }).ToList(),
                    DocumentosAnteriores = x.DocumentosAnteriores.Select(d => new CTeDocumentoAnterior()
                    {
                        Id = d.Id,
                        EntidadeId = d.EntidadeId,
                        DocumentosAnterioresEletronico = d.DocumentosAnterioresEletronico.Select(e => new CTeDocumentoAnteriorEletronico()
                        {
                            Id = e.Id,
                            ChaveAcesso = e.ChaveAcesso,
                            DocumentoAnteriorId = e.DocumentoAnteriorId,
                            DocumentoFiscalId = e.DocumentoFiscalId
                        }).ToList(),
                        DocumentosAnterioresPapel = d.DocumentosAnterioresPapel.Select(p => new CTeDocumentoAnteriorPapel()
                        {
                            Id = p.Id,
                            DataEmissao = p.DataEmissao,
                            DocumentoAnteriorId = p.DocumentoAnteriorId,
                            Numero = p.Numero,
                            Serie = p.Serie,
                            SubSerie = p.SubSerie,
                            TipoDocumento = p.TipoDocumento
                        }).ToList(),
                        EntidadeCodigo = d.Entidade.Codigo,
                        EntidadeNome = d.Entidade.Nome,
                        InscricaoEstadual = d.Entidade.Documentos.Where(t => t.TipoId == "IE").FirstOrDefault()?.Numero,
                        TipoEntidade = d.TipoEntidade
                    }).ToList(),
                    DataEmissaoDeclaracaoNaoContribuinte = x.DataEmissaoDeclaracaoNaoContribuinte,
                    EmpresaId = x.EmpresaId,
                    ExpedidorId = x.ExpedidorId,
                    ExpedidorCodigo = x.Expedidor?.Codigo,
                    ExpedidorNome = x.Expedidor?.Nome,
                    FuncionarioId = x.FuncionarioId,
                    FuncionarioCodigo = x.Funcionario?.Codigo,
                    FuncionarioNome = x.Funcionario?.Nome,
                    HoraPrevisaoInicio = x.HoraPrevisaoInicio,
                    HoraPrevisaoFim = x.HoraPrevisaoFim,
                    Imposto = x.Imposto == null ? null : new CTeImposto()
                    {
                        Id = x.Imposto.Id,
                        AliquotaIcms = x.Imposto.AliquotaIcms,
                        BaseCalculo = x.Imposto.BaseCalculo,
                        BaseCalculoInterestadual = x.Imposto.BaseCalculoInterestadual,
                        AliquotaReducaoBaseCalculo = x.Imposto.AliquotaReducaoBaseCalculo,
                        CobrancaIcmsInterestadual = x.Imposto.CobrancaIcmsInterestadual,
                        CstIcms = x.Imposto.CstIcms,
                        CstIcmsDescricao = x.Imposto.CstIcmsDescricao,
                        CstIcmsSelect = x.Imposto.CstIcms == "00" ? 1 : x.Imposto.CstIcms == "20" ? 2 : x.Imposto.CstIcms == "40" ? 3 : x.Imposto.CstIcms == "41" ? 4 : x.Imposto.CstIcms == "51" ? 5 : x.Imposto.CstIcms == "60" ? 6 : (x.Imposto.CstIcms == "90" && x.Imposto.CstIcmsDescricao == "Outros") ? 7 : (x.Imposto.CstIcms == "90" && x.Imposto.CstIcmsDescricao == "Simples nacional") ? 9 : 8,
                        InformacoesAdicionais = x.Imposto.InformacoesAdicionais,
                        PartilhaUfInternaAliquota = x.Imposto.PartilhaUfInternaAliquota,
                        PartilhaUfTerminoAliquota = x.Imposto.PartilhaUfTerminoAliquota,
                        ValorCreditoOutros = x.Imposto.ValorCreditoOutros,
                        ValorIcms = x.Imposto.ValorIcms,
                        ValorIcmsUfInterna = x.Imposto.ValorIcmsUfInterna,
                        ValorIcmsUfPartilhaInicio = x.Imposto.ValorIcmsUfPartilhaInicio,
                    },
                    ImprimirDataHora = x.ImprimirDataHora,
                    IndicadorTomador = x.IndicadorTomador,
                    IndicadorTomadorGlobalizado = x.IndicadorTomadorGlobalizado,
                    Itens = x.Itens.Select(i => new CTeServico()
                    {
                        Id = i.Id,
                        Descricao = i.Descricao,
                        Valor = i.Valor
                    }).ToList(),
                    Modal = x.Modal,
                    Modelo = x.Modelo,
                    NaturezaOperacao = x.NaturezaOperacao,
                    Numero = x.Numero,
                    Observacoes = x.Observacoes,
                    PeriodoPrevisaoInicio = x.PeriodoPrevisaoInicio,
                    PeriodoPrevisaoFinal = x.PeriodoPrevisaoFinal,
                    RecebedorId = x.RecebedorId,
                    RecebedorCodigo = x.Recebedor?.Codigo,
                    RecebedorNome = x.Recebedor?.Nome,
                    RecebedorRetira = x.RecebedorRetira,
                    RemetenteId = x.RemetenteId,
                    RemetenteCodigo = x.Remetente?.Codigo,
                    RemetenteNome = x.Remetente?.Nome,
                    RNTRC = x.RNTRC,
                    Serie = x.Serie,
                    Situacao = x.Situacao,
                    TimeZoneSefaz = x.TimeZoneSefaz,
                    TipoCTe = x.TipoCTe,
                    TipoPrevisaoData = x.TipoPrevisaoData,
                    TipoPrevisaoHora = x.TipoPrevisaoHora,
                    TipoServico = x.TipoServico,
                    TipoTomadorContribuinte = x.TipoTomadorContribuinte,
                    TomadorId = x.TomadorId,
                    TransacaoId = x.TransacaoId,
                    TomadorCodigo = x.Tomador?.Codigo,
                    TomadorNome = x.Tomador?.Nome,
                    TomadorServico = x.TomadorServico,
                    UfEmissaoId = x.UfEmissaoId,
                    CidadeEmissaoId = x.CidadeEmissaoId,
                    UfPrestacaoId = x.UfPrestacaoId,
                    CidadePrestacaoId = x.CidadePrestacaoId,
                    UfTerminoId = x.UfTerminoId,
                    CidadeTerminoId = x.CidadeTerminoId,
                    UsuarioId = x.UsuarioId,
                    UsuarioAlteracaoId = x.UsuarioAlteracaoId,
                    ValorReceber = x.ValorReceber,
                    ValorTotalServicos = x.ValorTotalServicos,
                }).FirstOrDefault();
        }

        #endregion Overloads

        #region Propriedades

        /// <summary>
        /// Created on first access with the same ModelContext, so its reads and writes take part in
        /// whatever transaction this repository has open.
        /// </summary>
        public TransacoesRepository transacaoRepos
        {
            get
            {
                if (_transacaoRepos == null)
                {
                    _transacaoRepos = new TransacoesRepository(ModelContext);
                }
                return _transacaoRepos;
            }
        }

        #endregion Propriedades

        #region Methods

        /// <summary>
        /// Reverses the transaction linked to a CT-e and marks it cancelled; returns true or
        /// throws.
        /// </summary>
        public bool CancelCTe(long id)
        {
            using (var tran = ModelContext.Database.BeginTransaction())
            {
                var cte = ModelContext.CTeInformacoes.FirstOrDefault(p => p.Id == id);

                // A missing id and an already cancelled document both stop before any change is
                // made.
                if (cte == null)
                    throw new Exception($"CT-e com o ID:{id}, não pode ser encontrado! Contate o suporte");

                if (cte.Situacao == SituacaoDFe.Cancelado)
                    throw new Exception("Documento já estornado!");

                // First flag true, unlike the false passed by AddOrUpdate; it runs for every
                // non-cancelled situation, not only Pendente.
                transacaoRepos.HandleTransacao(cte.TransacaoId, cte.Id.ToString(), UserId.ToString(), true, false, false, false, false);

                // Only a Pendente document switches to Cancelado here; documents in other
                // situations keep their Situacao while the transaction handling above still
                // applies.
                if (cte.Situacao == SituacaoDFe.Pendente)
                    cte.Situacao = SituacaoDFe.Cancelado;

                // Saves the Situacao change together with anything HandleTransacao added to the
                // shared context, then commits both.
                ModelContext.SaveChanges();

                tran.Commit();
            }

            return true;
        }

        /// <summary>
        /// Records the authorization result: sets the access key and situation on a copy loaded by
        /// SearchTyped, saves the protocol, then saves the CT-e through AddOrUpdate.
        /// </summary>
        public bool ConfirmaAutorizacao(long id, string chaveacesso, string dataautorizacao, string numeroprotocolo, string xmlprocesso, bool contingencia = false)
        {
            // SearchTyped returns a detached copy, so nothing changes in the database until
            // AddOrUpdate runs below.
            var cte = SearchTyped(null, id) ?? throw new Exception($"CT-e com o ID:{id}, não pode ser encontrado! Contate o suporte");

            cte.ChaveAcesso = chaveacesso;
            // contingencia false gives Autorizado; true gives Contigencia and is also passed on to
            // the protocol record.
            if (contingencia == false)
                cte.Situacao = SituacaoDFe.Autorizado;
            else
                cte.Situacao = SituacaoDFe.Contigencia;

            // The protocol repository shares ModelContext; SaveProtocolo runs before AddOrUpdate
            // opens its own transaction, so it is not part of that transaction.
            using (var protRepo = new DFeProtocolosRepository(ModelContext))
            {
                protRepo.SaveProtocolo(chaveacesso, dataautorizacao, numeroprotocolo, "CTe", id.ToString(), xmlprocesso, contingencia: contingencia);
            }
            // Because the copy has a non-zero Id, AddOrUpdate treats it as an update: it sets
            // DataAlteracao and recomputes AmbienteSefaz, Codigo and TimeZoneSefaz. AddOrUpdate
            // returns true or throws, so this yields true whenever it returns.
            return AddOrUpdate(cte) != null;
        }

        /// <summary>
        /// Unlike SearchTyped, returns the context-tracked entity itself, or null when the id is
        /// not found.
        /// </summary>
        public CTeInformacao GetCteById(long dfeId)
        {
            return ModelContext.CTeInformacoes.Where(c => c.Id == dfeId).FirstOrDefault() ?? null;
        }

        /// <summary>
        /// Returns the ids of a company's CT-e records in situation 0 or -1 issued between the
        /// start of dataI's day and 23:59:59 of dataF's day.
        /// </summary>
        public IEnumerable<long> GetDocumentosPendentes(string empresaid, DateTime dataI, DateTime dataF, string modelo)
        {
            // Only the dates are written into the SQL text, and only their formatted day part; the
            // company id and model are bound as parameters.
            var sql = "SELECT ct.cte01_id Id FROM cte01_informacoes ct WHERE ct.ent01_empresaid = @empresaid " +
                      $"AND ct.cte01_dataemissao BETWEEN '{dataI:yyyy/MM/dd 00:00:00}' AND '{dataF:yyyy/MM/dd 23:59:59}' " +
                      "AND ct.cte01_situacao IN (0, -1) " +
                      $"AND ct.cte01_modelo {((modelo == "%") ? "LIKE" : "=")} @modelo ";

            return Query<long>(sql, new { empresaid, modelo });
        }

        /// <summary>
        /// Returns the stored XML for a CT-e and passes its access key back through chaveAcesso; id
        /// can be either the numeric record id or the access key.
        /// </summary>
        public string GetDocumentoXmlById(string modelo, string id, out string chaveAcesso)
        {
            var query = "SELECT ct.cte01_chaveacesso ChaveAcesso ," +
                "ISNULL (dp.dfe10_xml, dd.dfe07_xml) Xml " +
                "FROM cte01_informacoes ct " +
                "LEFT JOIN dfe10_protocolos dp ON dp.dfe10_chaveacesso = ct.cte01_chaveacesso AND dp.cte01_id = ct.cte01_id " +
                "LEFT JOIN dfe07_destinadas dd ON dd.dfe07_id = ct.cte01_chaveacesso " +
                "WHERE ct.cte01_modelo = @modelo ";

            // A numeric id is matched against cte01_id, and the parsed long is written into the
            // text; anything else is compared to the access key through the @id parameter.
            if (long.TryParse(id, out long cteid))
            {
                query += $"AND ct.cte01_id = {cteid}";
            }
            else
            {
                query += "AND ct.cte01_chaveacesso = @id";
            }

            var ctedb = QueryFirstOrDefault<dynamic>(query, new { modelo, id });

            // No matching row is an error rather than a null result; the message includes both id
            // and modelo.
            if (ctedb == null)
                throw new Exception($"Documento com o id ({id}) não encontrado!({modelo})");

            chaveAcesso = ctedb.ChaveAcesso;

            return ctedb.Xml;
        }

        /// <summary>
        /// Returns the company's next CT-e number, its CT-e series and its homologation flag as one
        /// row, or null when the company has no fiscal parameters row.
        /// </summary>
        public object GetNumeroSerieCte(string empresaId)
        {
            var query = "SELECT " +
                "ISNULL((SELECT " +
                " TOP 1 ct.cte01_numero " +
                " FROM " +
                " cte01_informacoes ct " +
                " WHERE " +
                " ct.ent01_empresaid = pf.ent01_id ORDER BY ct.cte01_numero DESC), 0) + 1 Numero " +
                ",pf.ent03_seriecte Serie " +
                ",pf.ent03_ambientehomologacaodfe AmbienteHomologacaoDFe " +
                "FROM dbo.ent03_parametrosfiscais pf " +
                $"WHERE pf.ent01_id = '{Guid.Parse(empresaId)}'";

            return Query(query).FirstOrDefault();
        }

        /// <summary>
        /// Lists one company's CT-e summaries from View_CTes, with the OData query options applied
        /// by ToODataSource.
        /// </summary>
        public ODataSource<CTeInformacaoList> ODataList(System.Web.Http.OData.Query.ODataQueryOptions<CTeInformacaoList> options, string empresaid)
        {
            // Single quotes in empresaid are doubled before it is placed in the literal; a null
            // empresaid yields an empty string in the filter.
            string sql = "SELECT Id,CfopId,DataHora,DestinatarioCodigo,DestinatarioId,DestinatarioNome,EmpresaId,InscricaoEstadual,Numero,Serie,Situacao,Valor " +
                        $"FROM View_CTes WHERE EmpresaId = '{empresaid?.Replace("'", "''")}' ";
            return ToODataSource(sql, options);
        }

        /// <summary>
        /// Builds an eight-character code from three two-digit parts: the model, series and number
        /// sum mod 79; the two-digit year plus month mod 38; and the company check digit from
        /// GetDvCpfCnpj.
        /// </summary>
        public string GetCTeCodigo(string codigoempresa, DateTime dataemissao, string numerocte, string modelo, string serie)
        {
            // An empty or null model falls back to 55; series and number must parse as int or
            // int.Parse throws.
            var mod = !string.IsNullOrEmpty(modelo) ? int.Parse(modelo) : 55;
            var ser = int.Parse(serie);
            var num = int.Parse(numerocte);

            // Example: model 57, series 1, number 25 sum to 83, and 83 % 79 = 4, giving "04". The
            // result is always below 79, so it fits in two digits.
            var cCT = ((mod + ser + num) % 79).ToString("00");
            // Example: two-digit year 30 plus month 12 is 42, and 42 % 38 = 4, giving "04"; the
            // result is always below 38.
            var cMM = ((dataemissao.Year % 100 + dataemissao.Month) % 38).ToString("00");
            var cDV = codigoempresa.GetDvCpfCnpj().ToString("00");

            // When each part has two digits the joined string has six characters, so PadLeft puts
            // two leading zeros in front, such as "00040407".
            return (cCT + cMM + cDV).PadLeft(8, '0');
        }
        #endregion Methods

    }
}
