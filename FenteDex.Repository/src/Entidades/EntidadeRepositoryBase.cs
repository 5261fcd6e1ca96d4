/*
 * Manages Entidade records through a single repository whose behaviour is chosen by the type code
 * string `_typeId`, fixed at construction and compared against codes such as "CLI", "FOR", "GRP",
 * "EMP", "FUN" and "NML". Saves go through AddOrUpdate, which normalises the entity and fills
 * generated codes, persists it through the base class and then runs raw SQL for type-specific
 * links. Delete either stamps the type link as excluded or removes the entity and its dependent
 * rows, and RestoreEntidade clears that stamp. Reads mix an Entity Framework projection in
 * SearchTyped with Dapper SQL, some of which returns JSON that is joined and deserialized. OData
 * list methods pass built SQL to ToODataSource.
 */
using Dapper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Web.Http.OData.Query;
using FenteDex.BaseModels.Cadastros;
using FenteDex.BaseModels.DocumentosFiscais;
using FenteDex.BaseModels.DocumentosVendas;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Entidades.Combos;
using FenteDex.BaseModels.Entidades.Lists;
using FenteDex.BaseModels.Entidades.Proxy;
using FenteDex.BaseModels.Financeiro;
using FenteDex.BaseModels.Leiautes.DFe;
using FenteDex.BaseModels.Produtos;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.BaseModels.Sistema;
using FenteDex.BaseModels.Tipos;
using FenteDex.EFLibrary.BaseObjects;
using FenteDex.EFModel;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.Converters;
using FenteDex.Library.Extensions;
using FenteDex.Library.Enumerations;
using FenteDex.Repository.Sistema;

namespace FenteDex.Repository.Entidades
{
    /// <summary>
    /// Repository for Entidade rows, generic over the list model `TList` that the OData methods
    /// return. `TList` must have a parameterless constructor. Every query and side effect here is
    /// narrowed by `_typeId`, so one instance serves exactly one entity type.
    /// </summary>
    public class EntidadeRepositoryBase<TList> : RepositoryBase<Entidade>
        where TList : EntidadeListBase, new()
    {
        #region Constructor
        /// <summary>
        /// The type code that filters queries and selects branches. Only the protected constructors
        /// assign it. With the parameterless constructor it stays null, so every equality test
        /// against a code is false, the AddOrUpdate switch takes its default branch, and queries
        /// compare TipoId against null.
        /// </summary>
        protected readonly string _typeId;
        /// <summary>
        /// An account-plan id passed to PlanoDeContasSistemaRepository by HandleEntidade. Only the
        /// string-only constructor sets it, and only when the type is "FOR". Otherwise it stays
        /// null and that step is skipped.
        /// </summary>
        protected readonly int? _pcIdPadrao;

        /// <summary>
        /// Leaves both `_typeId` and `_pcIdPadrao` unset. See the field notes for how a null type
        /// code behaves in the other methods.
        /// </summary>
        public EntidadeRepositoryBase()
        {
        }

        /// <summary>
        /// Calling the constructor with a single string argument binds here and not to the overload
        /// with an optional context, because C# prefers the candidate without defaulted parameters.
        /// "FOR" instances therefore get the account-plan id 22.
        /// </summary>
        protected EntidadeRepositoryBase(string typeid)
        {
            _typeId = typeid;
            if (_typeId == "FOR")
            {
                _pcIdPadrao = 22;
            }
        }

        /// <summary>
        /// Passes the given context, or null, to the base class. This overload never assigns
        /// `_pcIdPadrao`, so HandleEntidade on such an instance never calls the account-plan
        /// repository, whatever the type.
        /// </summary>
        protected EntidadeRepositoryBase(string typeid, ModelDb modelcontext = null)
            : base(modelcontext)
        {
            this._typeId = typeid;
        }
        #endregion

        /// <summary>
        /// Prepares the entity before the base save and then applies type-specific SQL. The steps
        /// are: strip Codigo, generate codes when Matricula is empty, merge the EMP address, mark a
        /// lone address as principal, derive TipoPessoa, strip dependent documents, merge the type
        /// link and encrypt the certificate password. After the save it runs the "CLI" or "GRP"
        /// SQL. It returns the same entity instance, so callers such as HandleEntidade cast the
        /// result back to Entidade.
        /// </summary>
        public override object AddOrUpdate(Entidade entity)
        {
            if (entity == null)
            {
                // A null entity yields a boxed false, not an exception or a null. A caller that
                // casts the result to Entidade must not pass null.
                return false;
            }

            // Codigo is normalised before the TipoPessoa test below, which decides only on its
            // length.
            entity.Codigo = entity.Codigo.RemoveSpecialChars();

            // Codes are generated only for records without a Matricula. An entity that already has
            // one keeps its Codigo and Matricula in every branch.
            if (string.IsNullOrEmpty(entity.Matricula))
            {
                switch (_typeId)
                {
                    // Entities of type "NML" get neither a generated Codigo nor a Matricula.
                    case "NML":
                        break;
                    case "GRP":
                        // For "GRP" the Codigo is always replaced by a 3-digit sequence value,
                        // even if the caller supplied one. A 6-digit Matricula follows from a
                        // separate sequence.
                        entity.Codigo = SequenciaMatriculaDisponivel("NextCode_GrupoCliente", 3);
                        entity.Matricula = SequenciaMatriculaDisponivel("NextCode_EntidadeMatricula", 6);
                        break;
                    case "HLD":
                        // For "HLD" only a missing Codigo is generated, as 2 digits. Matricula is
                        // left empty, so this branch runs again on every save of such a record.
                        if (string.IsNullOrEmpty(entity.Codigo))
                        {
                            entity.Codigo = SequenciaMatriculaDisponivel("NextCode_Holding", 2);
                        }
                        break;
                    default:
                        // Every other type, including a null type code, receives a 6-digit
                        // Matricula. Example: sequence value 57 becomes "000057".
                        entity.Matricula = SequenciaMatriculaDisponivel("NextCode_EntidadeMatricula", 6);
                        break;
                }
            }

            // For "EMP" the single Endereco property is folded into the Enderecos collection, so
            // the base save persists it with the rest. The collection is created when missing.
            if (_typeId == "EMP" && entity.Endereco != null)
            {
                if (entity.Enderecos == null)
                {
                    entity.Enderecos = new List<Endereco>();
                }
                if (entity.Enderecos.Any())
                {
                    // An existing entry with the same Id is removed first, so the edited copy
                    // replaces it instead of being stored twice.
                    var end = entity.Enderecos.FirstOrDefault(x => x.Id == entity.Endereco.Id);
                    if (end != null)
                    {
                        entity.Enderecos.Remove(end);
                    }
                }
                entity.Enderecos.Add(entity.Endereco);
            }

            // When exactly one non-null address exists, it is forced to be principal.
            // SearchTyped's Endereco projection only picks principal addresses, so this guarantees
            // a single address shows up there.
            if (entity.Enderecos != null && entity.Enderecos.Count == 1 && entity.Enderecos.ToList()[0] != null)
            {
                entity.Enderecos.FirstOrDefault().Principal = true;
            }

            if (!string.IsNullOrEmpty(entity.Codigo))
            {
                // TipoPessoa comes only from the length of the stripped Codigo. 11 characters
                // gives "F" and any other non-empty length gives "J", so a 14-digit code gives
                // "J". An empty Codigo leaves TipoPessoa untouched.
                entity.TipoPessoa = entity.Codigo?.Length == 11 ? "F" : "J";
            }

            if (entity.Dependentes != null)
            {
                // Each dependent's CpfCnpj gets the same stripping as Codigo. Empty values are
                // skipped.
                foreach (var dep in entity.Dependentes)
                {
                    if (!string.IsNullOrEmpty(dep.CpfCnpj))
                    {
                        dep.CpfCnpj = dep.CpfCnpj.RemoveSpecialChars();
                    }
                }
            }

            //Organiza os Tipos do Entidade
            if (entity.TipoEntidade != null)
            {
                // The incoming link takes the entity's Id before matching. A link counts as
                // existing when both TipoId and EntidadeParentId are equal. TiposEntidade must
                // already be non-null here, because it is read without a null check.
                entity.TipoEntidade.EntidadeId = entity.Id;
                var tipo = entity.TiposEntidade.FirstOrDefault(x => x.TipoId == entity.TipoEntidade.TipoId && x.EntidadeParentId == entity.TipoEntidade.EntidadeParentId);
                if (tipo == null)
                {
                    entity.TiposEntidade.Add(entity.TipoEntidade);
                }
                else
                {
                    // Re-saving a link that Delete stamped as excluded clears the stamp, which
                    // undoes a soft delete in the same way RestoreEntidade does.
                    entity.TipoEntidade.DataExclusao = null;
                    entity.TipoEntidade.UsuarioExclusaoId = null;

                    // The stored instance is removed and the incoming one added, so the collection
                    // holds the caller's values instead of the old tracked copy.
                    entity.TiposEntidade.Remove(tipo);
                    entity.TiposEntidade.Add(entity.TipoEntidade);
                }
            }

            if (entity.ParametroFiscal != null && !string.IsNullOrEmpty(entity.ParametroFiscal.CertificadoSenha))
            {
                // The password must arrive as plain text. SearchTyped decrypts it on read, so an
                // entity loaded there and saved again is encrypted exactly once, while an
                // already-encrypted value would be encrypted a second time.
                entity.ParametroFiscal.CertificadoSenha = entity.ParametroFiscal.CertificadoSenha.Encrypt();
            }

            // The SQL below runs after the base save and uses entity.Id, so it sees the rows the
            // save has just written.
            base.AddOrUpdate(entity);

            if (_typeId == "CLI")
            {
                // Saving as "CLI" drops this entity's "NML" link row, so a record promoted to
                // client is no longer listed as nominal in queries that include "NML".
                ExecuteSqlCommand("DELETE FROM rel01_ent01xtip01 WHERE tip01_id = 'NML' " + $"AND ent01_id = '{entity.Id}'");
            }

            if (_typeId == "GRP")
            {
                // ClientesVinculados must be non-null for "GRP" saves. A non-empty list attaches
                // the listed clients and detaches previous members that are missing from it. An
                // empty list detaches every member.
                if (entity.ClientesVinculados.Count > 0)
                {
                    // Sets the group id and the special-client flag on each listed client.
                    // ClienteEspecial is written as 1 for true and also for null, and as 0 only
                    // for false.
                    ExecuteSqlCommand("UPDATE ent01_entidades SET " + $"ent01_grupoid = '{entity.Id}'" + $",ent01_clienteespecial = {(entity.ClienteEspecial != false ? 1 : 0)} " + $"WHERE ent01_id IN (" + string.Join(",", entity.ClientesVinculados.Select(x => $"'{x.Id}'")) + ")");

                    // Points each listed client's "CLI" current account at the group's own
                    // account, found through fin07_controleid on the group's "GRP" link row.
                    ExecuteSqlCommand("UPDATE fin07_contascorrentes SET fin07_grupoid = l.ContaId FROM (SELECT re.fin07_controleid ContaId FROM rel01_ent01xtip01 re WHERE " + $"re.ent01_id = '{entity.Id}' " + $"AND re.tip01_id = 'GRP') l " + $"WHERE ent01_id IN (" + string.Join(",", entity.ClientesVinculados.Select(x => $"'{x.Id}'")) + ") " + "AND fin07_tipo = 'CLI'");

                    // Retirar os adicionados anteriormente e que por ventura o usuario tenha removido
                    ExecuteSqlCommand("UPDATE ent01_entidades SET ent01_grupoid =  NULL,ent01_clienteespecial = 0 WHERE " + $"ent01_grupoid = '{entity.Id}' " + $"AND ent01_id NOT IN (" + string.Join(",", entity.ClientesVinculados.Select(x => $"'{x.Id}'")) + ")");
                    // Clears the group account from "CLI" accounts of clients that still reference
                    // it but are no longer listed. The group id is bound as the @Id parameter.
                    ExecuteSqlCommand("UPDATE fin07_contascorrentes SET fin07_grupoid =  NULL WHERE " + "fin07_grupoid = (SELECT re.fin07_controleid FROM rel01_ent01xtip01 re WHERE re.ent01_id = @Id AND re.tip01_id = 'GRP') " + $"AND ent01_id NOT IN (" + string.Join(",", entity.ClientesVinculados.Select(x => $"'{x.Id}'")) + ") " + "AND fin07_tipo = 'CLI'", CommandType.Text, new { entity.Id });
                }
                else
                {
                    // With no linked clients, every entity pointing at this group loses its group
                    // id and special flag, and the next command clears the matching account
                    // references.
                    ExecuteSqlCommand("UPDATE ent01_entidades SET ent01_grupoid =  NULL,ent01_clienteespecial = 0 WHERE " +
                                      $"ent01_grupoid = '{entity.Id}'");
                    ExecuteSqlCommand("UPDATE fin07_contascorrentes SET fin07_grupoid =  NULL WHERE " + "fin07_grupoid = (SELECT re.fin07_controleid FROM rel01_ent01xtip01 re WHERE re.ent01_id = @Id AND re.tip01_id = 'GRP') " + "AND fin07_tipo = 'CLI'", CommandType.Text, new { entity.Id });
                }
            }

            // The returned object is the instance passed in, now carrying the generated codes and
            // derived fields.
            return entity;
        }

        /// <summary>
        /// Loads the named SQL script through ModelContext.GetSelect and reads its first integer.
        /// No row, or a zero result, becomes 1. The value is left-padded with zeros: 42 with
        /// padLeft 6 gives "000042", with padLeft 3 gives "042". Longer values are not cut, so 1234
        /// with padLeft 3 stays "1234".
        /// </summary>
        private string SequenciaMatriculaDisponivel(string script = "NextCode_EntidadeMatricula", int padLeft = 6)
        {
            var sql = ModelContext.GetSelect(script);

            var next = QueryFirstOrDefault<int>(sql);
            if (next == 0)
                next++;

            return next.ToString().PadLeft(padLeft, '0');
        }

        /// <summary>
        /// The id must parse as a Guid, or Guid.Parse throws before any check. Delete refuses in
        /// two cases: groups that still have members, and entities that are the company on fiscal
        /// or sales documents. Otherwise it soft-deletes the type link when the entity is used
        /// elsewhere and hard-deletes it when not. It returns true on both paths, and failures
        /// surface as exceptions.
        /// </summary>
        public override bool Delete(string id)
        {
            var entidadeId = Guid.Parse(id);
            // The TiposEntidades row for this type code is used here only for its Descricao in the
            // error messages.
            var typeEntidade = ModelContext.TiposEntidades.FirstOrDefault(t => t.Codigo == _typeId);

            // Only a "GRP" entity referenced as GrupoId by some entity is blocked here.
            if (ModelContext.Entidades.Any(e => e.GrupoId == entidadeId) && _typeId == "GRP")
            {
                throw new Exception("Não é possível excluir o grupo, existem clientes vinculados!");
            }

            // For any type, being the company on a fiscal or sales document makes deletion
            // impossible. The message suggests deactivation instead.
            if (ModelContext.DFInformacoes.Any(d => d.EmpresaId == entidadeId) || ModelContext.DVInformacoes.Any(d => d.EmpresaId == entidadeId))
            {
                throw new Exception("Não é possível excluir " + typeEntidade.Descricao + " com movimentação! Como alternativa você pode desativá-la.");
            }

            // A missing entity raises an exception naming the type description and the id.
            var entity = ModelContext.Entidades.FirstOrDefault(e => e.Id == entidadeId) ?? throw new Exception(typeEntidade.Descricao + $" com id {id} não encontrado!");
            // When the entity has other type links or appears in cashiers or documents, only this
            // type's link is stamped with the exclusion date and user. GetSearchList and ODataList
            // filter on DataExclusao IS NULL, so the record disappears from them, and
            // RestoreEntidade clears the stamp.
            if (ThereIsMovementOrManyTypes(entidadeId))
            {
                var tipoEntidade = entity.TiposEntidade.FirstOrDefault(x => x.TipoId == _typeId);

                tipoEntidade.DataExclusao = DateTime.Now;
                tipoEntidade.UsuarioExclusaoId = UserId;
                entity.TiposEntidade.Add(tipoEntidade);

                ModelContext.SaveChanges();
            }
            else
            {
                // The helper runs its own usage check again and commits the dependent deletions
                // before the base class removes the entity row.
                DeleteEntityAndDependencies(entidadeId);

                base.Delete(id);
            }
            return true;
        }

        public override IEnumerable<Entidade> GetAll()
        {
            // Returns entities holding a non-deactivated link of this type. The query is deferred
            // and runs when the caller enumerates it.
            return ModelContext.Entidades.Where(e => e.TiposEntidade.Any(t => t.TipoId == _typeId && !t.Desativado)).AsEnumerable<Entidade>();
        }

        public override object Search(Guid? empresaid, params object[] keyValues)
        {
            // The untyped overload returns the same detached Entidade as SearchTyped.
            return SearchTyped(empresaid, keyValues);
        }

        /// <summary>
        /// Uses a new ModelDb, not ModelContext, so the result is not tracked by the repository's
        /// context. The first key selects rows by Id or Codigo, and only the first match is
        /// projected into a new Entidade. The projection decrypts Pix, certificate and employee
        /// secrets, takes Endereco from a principal address, and sets QuantidadeVendasExibidasPdv
        /// to 20 when stored as 0. TipoEntidade is this type's link; for "GRP" its parent becomes
        /// empresaid.Value, which requires a non-null empresaid.
        /// </summary>
        public override Entidade SearchTyped(Guid? empresaid, params object[] keyValues)
        {
            using (var db = new ModelDb())
            {
                // keyValues must contain at least one element. Only the first is used, through its
                // ToString text.
                var keyValue = keyValues[0].ToString();

                List<Entidade> entidadesFound;

                // A key that parses as a Guid is matched against Id only. Any other text, such as
                // a plain 11-digit document number, is matched against Codigo. A Guid-shaped
                // Codigo can never be found this way.
                if (Guid.TryParse(keyValue, out Guid entidadeId))
                {
                    entidadesFound = db.Entidades.Where(e => e.Id == entidadeId).ToList();
                }
                else
                {
                    entidadesFound = db.Entidades.Where(e => e.Codigo == keyValue).ToList();
                }

                //=============== SALDO CREDOR ==========================
                decimal saldoCredor = default;
                // The supplier balance is computed only for "FOR" and only when something was
                // found. Other types return SaldoCredor 0.
                if (_typeId == "FOR" && entidadesFound.Any())
                {
                    // Sums the values of titles that belong to the given company and the first
                    // found entity, with operation "PAG", not removed from the cash register and
                    // without a payment date. ISNULL turns an empty set into 0.
                    var sql = $"SELECT ISNULL(SUM(tit.fin03_valor), 0) AS Valor " +
                              "FROM dbo.fin03_titulos tit " +
                              $"WHERE tit.ent01_empresaid = '{empresaid}' AND " +
                              $"tit.ent01_entidadeid = '{entidadesFound.FirstOrDefault().Id}' AND " +
                              "tit.fin03_tipooperacao = 'PAG' AND " +
                              $"tit.fin03_removidocaixa = 0 AND tit.fin03_datapagamento IS NULL";
                    // The decimal sum becomes SaldoCredor in the projection below.
                    saldoCredor = QueryFirstOrDefault<decimal>(sql);
                }
                //=============== SALDO CREDOR ==========================

                //=============== EXCEÇÕES DE RELACIONAMENTOS ==========================
                var excecoesRelacionamentos = new List<REL36_ENT01XExcecoesRelacionamentos>();
                // Exceptions are loaded only for the first match, which is the only row that is
                // projected. With no match the list stays empty and the method returns null,
                // because FirstOrDefault over nothing gives null.
                if (entidadesFound.Any())
                {
                    // No company filter is passed, so exceptions for every company are attached to
                    // the returned entity.
                    excecoesRelacionamentos = GetExcecoesRelacionamentos(entidadesFound.FirstOrDefault().Id.ToString());
                }
                //=============== EXCEÇÕES DE RELACIONAMENTOS ==========================

                return entidadesFound.Select(x =>
                    new Entidade
                    {
                        Id = x.Id,
                        TipoPessoa = x.TipoPessoa,
                        Arquivos = x.Arquivos.Select(a =>
                            new GuardaDocumento
                            {
                                Id = a.Id,
                                Arquivo = a.Arquivo,
                                ArquivoExtensao = a.ArquivoExtensao,
                                Compactado = a.Compactado,
                                DataInclusao = a.DataInclusao,
                                Hash = a.Hash,
                                Nome = a.Nome,
                                Observacao = a.Observacao,
                                TipoGuardaDocumentoId = a.TipoGuardaDocumentoId,
                                TipoGuardaDocumentoNome = a.TipoGuardaDocumento?.Nome,
                                TipoGuardaDocumentoAccept = a.TipoGuardaDocumento?.Accept,
                            }).ToList(),
                        Alias = x.Alias,
                        AtividadeRural = x.AtividadeRural,
                        AutorizadosDownloadsNFe = x.AutorizadosDownloadsNFe.Select(a => new AutorizadoDownloadNFe
                        {
                            CpfCnpj = a.CpfCnpj,
                            EntidadeId = a.EntidadeId,
                            Nome = a.Nome,
                        }).ToList(),
                        Bloqueado = x.TiposEntidade.FirstOrDefault()?.Bloqueado ?? false,
                        BloquearAlteracaoPorGrupo = x.BloquearAlteracaoPorGrupo,
                        ClienteEspecial = x.ClienteEspecial,
                        ClienteEspecialNaoUsoADVenda = x.ClienteEspecialNaoUsoADVenda,
                        CnpjParceiroTEF = x.CnpjParceiroTEF,
                        Codigo = x.Codigo,
                        ContadorContas = x.ContadorContas.Select(a => new ContadorConta
                        {
                            Id = a.Id,
                            Codigo = a.Codigo,
                            CodigoNatureza = a.CodigoNatureza,
                            ContadorId = a.ContadorId,
                            Descricao = a.Descricao,
                            Nivel = a.Nivel,
                            PlanoContasRFB = a.PlanoContasRFB,
                            TipoConta = a.TipoConta,
                            TipoOperacaoContabilId = a.TipoOperacaoContabilId,
                        }).ToList(),
                        ContasCorrentes = x.ContasCorrentes.Select(y => new ContaCorrente
                        {
                            Id = y.Id,
                            EntidadeId = y.EntidadeId,
                            Agencia = y.Agencia,
                            BancoId = y.BancoId,
                            Codigo = y.Codigo,
                            Parametros = y.Parametros == null ? null : new ContaCorrenteParametro
                            {
                                Id = y.Parametros.Id,
                                AuxiliarPix = y.Parametros.AuxiliarPix,
                                BloqueioAutomaticoDocumentosVencidos = y.Parametros.BloqueioAutomaticoDocumentosVencidos,
                                Carencia = y.Parametros.Carencia,
                                Carteira = y.Parametros.Carteira,
                                CarenciaBloqueioAutomatico = y.Parametros.CarenciaBloqueioAutomatico,
                                CarenciaDiaPagamento = y.Parametros.CarenciaDiaPagamento,
                                CertificadoDigitalPix = y.Parametros.CertificadoDigitalPix,
                                CertificadoDigitalPixExtensao = y.Parametros.CertificadoDigitalPixExtensao,
                                CertificadoDigitalPixSenha = !string.IsNullOrEmpty(y.Parametros.CertificadoDigitalPixSenha) ? y.Parametros.CertificadoDigitalPixSenha.Decrypt() : null,
                                CertificadoDigitalPixTempBankStr = y.Parametros.CertificadoDigitalPixTempBankStr,
                                CertificadoDigitalPixTempCsr = y.Parametros.CertificadoDigitalPixTempCsr,
                                CertificadoDigitalPixTempKey = y.Parametros.CertificadoDigitalPixTempKey,
                                CertificadoDigitalPixTempPem = y.Parametros.CertificadoDigitalPixTempPem,
                                CertificadoDigitalPixTempCer = y.Parametros.CertificadoDigitalPixTempCer,
                                CertificadoDigitalPixTempCrt = y.Parametros.CertificadoDigitalPixTempCrt,
                                CertificadoDigitalPixValidade = y.Parametros.CertificadoDigitalPixValidade,
                                ChavePix = !string.IsNullOrEmpty(y.Parametros.ChavePix) ? y.Parametros.ChavePix.Decrypt() : null,
                                ClientApplicationPix = !string.IsNullOrEmpty(y.Parametros.ClientApplicationPix) ? y.Parametros.ClientApplicationPix.Decrypt() : null,
                                ClientIdPix = !string.IsNullOrEmpty(y.Parametros.ClientIdPix) ? y.Parametros.ClientIdPix.Decrypt() : null,
                                ClientSecretPix = !string.IsNullOrEmpty(y.Parametros.ClientSecretPix) ? y.Parametros.ClientSecretPix.Decrypt() : null,
                                Cnab = y.Parametros.Cnab,
                                CobrarAPartir = y.Parametros.CobrarAPartir,
                                Contrato = y.Parametros.Contrato,
                                Convenio = y.Parametros.Convenio,
                                ConverterPercentualEmValor = y.Parametros.ConverterPercentualEmValor,
                                DiaFechamentoFatura = y.Parametros.DiaFechamentoFatura,
                                DiaVencimento = y.Parametros.DiaVencimento,
                                GerarTituloFinanceiroVenda = y.Parametros.GerarTituloFinanceiroVenda,
                                HabilitadoPix = y.Parametros.HabilitadoPix ?? false,
                                Instrucoes = y.Parametros.Instrucoes,
                                JurosTaxa = y.Parametros.JurosTaxa,
                                MultaTaxa = y.Parametros.MultaTaxa,
                                PermiteCheque = y.Parametros.PermiteCheque,
                                PermitirCobrancaJuros = y.Parametros.PermitirCobrancaJuros,
                                PermitirGerarFaturas = y.Parametros.PermitirGerarFaturas,
                                PermiteRequisicao = y.Parametros.PermiteRequisicao,
                                PermiteValeCliente = y.Parametros.PermiteValeCliente,
                                PermiteValeFrete = y.Parametros.PermiteValeFrete,
                                PersonalizacaoVencimentoId = y.Parametros.PersonalizacaoVencimentoId,
                                PrazoVencimento = y.Parametros.PrazoVencimento,
                                TaxaAoMes = y.Parametros.TaxaAoMes,
                                TipoChavePix = y.Parametros.TipoChavePix,
                                TipoJuros = y.Parametros.TipoJuros,
                                UtilizaJurosComposto = y.Parametros.UtilizaJurosComposto,
                                UltimoNumeroBoleto = y.Parametros.UltimoNumeroBoleto,
                                UltimoNumeroRemessa = y.Parametros.UltimoNumeroRemessa,
                                UtilizarTaxaPersonalizada = y.Parametros.TaxaAoMes > 0,
                                CondicoesDePagamentos = y.Parametros.CondicoesDePagamentos.Select(c => new REL18_FIN11xFIN12 { CondicaoDePagamentoId = c.CondicaoDePagamentoId, ParametroId = c.ParametroId, }).ToList(),
                            },
                            Desativado = y.Desativado,
                            Descricao = y.Descricao,
                            DataBloqueio = y.DataBloqueio,
                            Favorita = y.Favorita,
                            Limite = y.Limite,
                            NumeroConta = y.NumeroConta,
                            SaldoAtual = y.SaldoAtual,
                            SomenteTicketPrePago = y.SomenteTicketPrePago,
                            Tipo = y.Tipo,
                        }).ToList(),
                        ContadorId = x.ContadorId ?? null,
                        DadoPessoaFisica = x.DadoPessoaFisica == null ? null : new FenteDex.BaseModels.Entidades.DadoPessoaFisica()
                        {
                            Id = x.DadoPessoaFisica.Id,
                            ConjugeCPF = x.DadoPessoaFisica.ConjugeCPF,
                            ConjugeNascimento = x.DadoPessoaFisica.ConjugeNascimento,
                            ConjugeNome = x.DadoPessoaFisica.ConjugeNome,
                            DataNascimento = x.DadoPessoaFisica.DataNascimento,
                            EstadoCivil = x.DadoPessoaFisica.EstadoCivil,
                            Genero = x.DadoPessoaFisica.Genero,
                            GrauInstrucao = x.DadoPessoaFisica.GrauInstrucao,
                            Mae = x.DadoPessoaFisica.Mae,
                            Nacionalidade = x.DadoPessoaFisica.Nacionalidade,
                            Naturalidade = x.DadoPessoaFisica.Naturalidade,
                            NomeApelido = x.DadoPessoaFisica.NomeApelido,
                            Pai = x.DadoPessoaFisica.Pai,
                            Profissao = x.DadoPessoaFisica.Profissao,
                            ResidenciaTipo = x.DadoPessoaFisica.ResidenciaTipo,
                            ResidenciaTipoTempo = x.DadoPessoaFisica.ResidenciaTipoTempo,
                            ResidenciaTempo = x.DadoPessoaFisica.ResidenciaTempo,
                        },
                        DataAlteracao = x.DataAlteracao,
                        DataCadastro = x.DataCadastro,
                        Dependentes = x.Dependentes.Select(d => new Dependente
                        {
                            Id = d.Id,
                            CartaoIdentfId = d.CartaoIdentfId,
                            CpfCnpj = d.CpfCnpj,
                            EntidadeId = d.EntidadeId,
                            Identificacao = d.Tipo == "P" ? d.Nome : d.VeiculoPlaca,
                            IE = d.IE,
                            Matricula = d.Matricula,
                            MatriculaView = x.Matricula + "-" + d.Matricula,
                            Nome = d.Nome,
                            Tipo = d.Tipo,
                            TipoNome = d.Tipo == "P" ? "Pessoa" : "Veículo",
                            ValorLimite = d.ValorLimite,
                            VeiculoCor = d.VeiculoCor,
                            VeiculoMarca = d.VeiculoMarca,
                            VeiculoModelo = d.VeiculoModelo,
                            VeiculoPlaca = d.VeiculoPlaca
                        }).ToList(),
                        Documentos = x.Documentos.Select(y => new EntidadeDocumento
                        {
                            Id = y.Id,
                            Categoria = y.Categoria,
                            CidadeId = y.CidadeId,
                            Emissao = y.Emissao,
                            EntidadeId = y.EntidadeId,
                            EstadoId = y.EstadoId,
                            EstadoSigla = y.EstadoSigla,
                            Info = y.Info,
                            Numero = y.Numero,
                            OrgaoExpedidor = y.OrgaoExpedidor,
                            Serie = y.Serie,
                            TipoId = y.TipoId,
                            Vencimento = y.Vencimento,
                        }).ToList(),
                        Emails = x.Emails.Select(e => new Email { EntidadeId = e.EntidadeId, Id = e.Id, Endereco = e.Endereco, Principal = e.Principal }).ToList(),
                        EmitirNF = x.EmitirNF,
                        Endereco = x.Enderecos.Where(e => e.Principal).Select(e => new Endereco
                        {
                            Id = e.Id,
                            EntidadeId = x.Id,
                            Bairro = e.Bairro,
                            CidadeId = e.CidadeId,
                            Cep = e.Cep,
                            CidadeNome = e.Cidade.Nome,
                            Complemento = e.Complemento,
                            EstadoId = e.Cidade.EstadoId,
                            EstadoSigla = e.Cidade.Estado.Sigla,
                            EstadoTaxaFCP = e.Cidade.Estado.TaxaFCP,
                            InscricaoEstadual = e.InscricaoEstadual,
                            InscricaoMunicipal = e.InscricaoMunicipal,
                            Identificador = e.Identificador,
                            Logradouro = e.Logradouro,
                            Lote = e.Lote,
                            Numero = e.Numero,
                            Principal = e.Principal,
                            Quadra = e.Quadra,
                        }).FirstOrDefault(),
                        Enderecos = x.Enderecos.Select(e => new Endereco
                        {
                            Id = e.Id,
                            EntidadeId = x.Id,
                            CidadeId = e.CidadeId,
                            Cep = e.Cep,
                            Bairro = e.Bairro,
                            CidadeNome = e.Cidade.Nome,
                            Complemento = e.Complemento,
                            EstadoId = e.Cidade.EstadoId,
                            EstadoSigla = e.Cidade.Estado.Sigla,
                            Identificador = e.Identificador,
                            InscricaoEstadual = e.InscricaoEstadual,
                            InscricaoMunicipal = e.InscricaoMunicipal,
                            Logradouro = e.Logradouro,
                            Lote = e.Lote,
                            Numero = e.Numero,
                            Principal = e.Principal,
                            Quadra = e.Quadra,
                        }).ToList(),
                        ExcecoesRelacionada = excecoesRelacionamentos,
                        ExigirNotificacaoVendaNoEmail = x.ExigirNotificacaoVendaNoEmail,
                        ExigirNotificacaoFaturaNoEmail = x.ExigirNotificacaoFaturaNoEmail,
                        ForcarIdentificacaoVeiculoVendas = x.ForcarIdentificacaoVeiculoVendas,
                        FornecerDadosVendaNominalNoPDV = x.FornecerDadosVendaNominalNoPDV,
                        Funcionario = x.Funcionario == null ? null : new Funcionario()
                        {
                            Id = x.Funcionario.Id,
                            AlimentarValoresInformados = x.Funcionario.AlimentarValoresInformados,
                            CargoId = x.Funcionario.CargoId,
                            CofreId = x.Funcionario.CofreId,
                            Comissao = x.Funcionario.Comissao,
                            DataAdmissao = x.Funcionario.DataAdmissao,
                            DataCadastro = x.Funcionario.DataCadastro,
                            DataUltimaVenda = x.Funcionario.DataUltimaVenda,
                            DataDemissao = x.Funcionario.DataDemissao,
                            DepartamentoId = x.Funcionario.DepartamentoId,
                            HorarioInicio = x.Funcionario.HorarioInicio,
                            HorarioFim = x.Funcionario.HorarioFim,
                            NumeroPonto = x.Funcionario.NumeroPonto,
                            NumeroRegistro = x.Funcionario.NumeroRegistro,
                            OperadorCaixa = x.Funcionario.OperadorCaixa,
                            OperadorCaixaTesouraria = x.Funcionario.OperadorCaixaTesouraria,
                            PossuiUsuario = x.Funcionario.PossuiUsuario,
                            Salario = x.Funcionario.Salario,
                            Senha = !string.IsNullOrEmpty(x.Funcionario.Senha) ? x.Funcionario.Senha.Decrypt() : null,
                            SenhaHash = x.Funcionario.SenhaHash,
                            UsuarioId = x.Funcionario.UsuarioId,
                            Vendedor = x.Funcionario.Vendedor
                        },
                        GrupoId = x.GrupoId ?? null,
                        HabilitaAssinaturaDigital = x.HabilitaAssinaturaDigital,
                        IDARI = x.IDARI,
                        IDAtividadeEconomica = x.IDAtividadeEconomica,
                        IDInstalacaoANP = x.IDInstalacaoANP,
                        ImpedirPropagacaoGrupoClientes = x.ImpedirPropagacaoGrupoClientes,
                        Inadimplente = x.Inadimplente,
                        JurosTaxa = x.JurosTaxa,
                        LogoEmpresa = x.LogoEmpresa,
                        Matricula = x.Matricula,
                        NaoAdicionarListaNegra = x.NaoAdicionarListaNegra,
                        NaoParticipaBonificacao = x.NaoParticipaBonificacao,
                        Nome = x.Nome,
                        NomeFantasia = x.NomeFantasia,
                        Observacao = x.Observacao,
                        ParametrosEmpresa = x.ParametrosEmpresa == null ? null : new ParametroEmpresa
                        {
                            AbaterValorDocFinAvulsoDHCaixa = x.ParametrosEmpresa.AbaterValorDocFinAvulsoDHCaixa,
                            AberFechAutoCaixaTesouraria = x.ParametrosEmpresa.AberFechAutoCaixaTesouraria,
                            EmpresaId = x.ParametrosEmpresa.EmpresaId,
                            ChaveAtivacao = x.ParametrosEmpresa.ChaveAtivacao,
                            ContaRestritoAOrigem = x.ParametrosEmpresa.ContaRestritoAOrigem,
                            ContaTransferenciaId = x.ParametrosEmpresa.ContaTransferenciaId,
                            EmailClientId = x.ParametrosEmpresa.EmailClientId,
                            EmailClientSecret = x.ParametrosEmpresa.EmailClientSecret,
                            EmailEndereco = x.ParametrosEmpresa.EmailEndereco,
                            EmailJsonKey = x.ParametrosEmpresa.EmailJsonKey,
                            EmailJsonKeyNome = x.ParametrosEmpresa.EmailJsonKeyNome,
                            EmailSenha = x.ParametrosEmpresa.EmailSenha,
                            EmailSmtp = x.ParametrosEmpresa.EmailSmtp,
                            EmailSmtpPorta = x.ParametrosEmpresa.EmailSmtpPorta,
                            EmailSsl = x.ParametrosEmpresa.EmailSsl,
                            EmailUtilizaCredenciais = x.ParametrosEmpresa.EmailUtilizaCredenciais,
                            EntregaProdutoId = x.ParametrosEmpresa.EntregaProdutoId,
                            EntregaTaxa = x.ParametrosEmpresa.EntregaTaxa,
                            ExibirSaldoCaixaTesouraria = x.ParametrosEmpresa.ExibirSaldoCaixaTesouraria,
                            FechamentoCaixaCego = x.ParametrosEmpresa.FechamentoCaixaCego,
                            ForcaEmissaoDFe = x.ParametrosEmpresa.ForcaEmissaoDFe,
                            IgnorarListaNegra = x.ParametrosEmpresa.IgnorarListaNegra,
                            ManifestacaoAutomatica = x.ParametrosEmpresa.ManifestacaoAutomatica,
                            NaoAgruparValoresQuitacaoCartao = x.ParametrosEmpresa.NaoAgruparValoresQuitacaoCartao,
                            NaoValidarCPFCNPJ = x.ParametrosEmpresa.NaoValidarCPFCNPJ,
                            OperadorCaixaTesourariaId = x.ParametrosEmpresa.OperadorCaixaTesourariaId,
                            ParametroDfeDevolucaoQuantidade = string.IsNullOrEmpty(x.ParametrosEmpresa.ParametroDfeDevolucaoQuantidade) ? "N" : x.ParametrosEmpresa.ParametroDfeDevolucaoQuantidade,
                            QuantidadeVendasExibidasPdv = x.ParametrosEmpresa.QuantidadeVendasExibidasPdv == 0 ? 20 : x.ParametrosEmpresa.QuantidadeVendasExibidasPdv,
                            ServicoProdutoId = x.ParametrosEmpresa.ServicoProdutoId,
                            ServicoTaxa = x.ParametrosEmpresa.ServicoTaxa,
                            TipoServidorEmail = x.ParametrosEmpresa.TipoServidorEmail,
                            TipoDataTransferenciaDHConta = x.ParametrosEmpresa.TipoDataTransferenciaDHConta,
                            TransferirValoresDHConta = x.ParametrosEmpresa.TransferirValoresDHConta,
                            UtilizaCaixaTesouraria = x.ParametrosEmpresa.UtilizaCaixaTesouraria,
                            UtilizaEmailHolding = x.ParametrosEmpresa.UtilizaEmailHolding,
                            ValidarSangrias = x.ParametrosEmpresa.ValidarSangrias,
                            VincularClienteSomenteEmpresaAtiva = x.ParametrosEmpresa.VincularClienteSomenteEmpresaAtiva,
                            LMCQtdeMaximaDeDiasPermitidosParaExclusao = x.ParametrosEmpresa.LMCQtdeMaximaDeDiasPermitidosParaExclusao,
                        },
                        ParametroFiscal = x.ParametroFiscal == null ? null : new EntidadeParametroFiscal
                        {
                            Id = x.ParametroFiscal.Id,
                            AliquotaCofins = x.ParametroFiscal.AliquotaCofins,
                            AliquotaIRRF_DerivComb = x.ParametroFiscal.AliquotaIRRF_DerivComb,
                            AliquotaIRRF_Outros = x.ParametroFiscal.AliquotaIRRF_Outros,
                            AliquotaPis = x.ParametroFiscal.AliquotaPis,
                            AliquotaSimplesNacionalID = x.ParametroFiscal.AliquotaSimplesNacionalID,
                            AmbienteHomologacaoDFe = x.ParametroFiscal.AmbienteHomologacaoDFe,
                            Certificado = x.ParametroFiscal.Certificado,
                            CertificadoSenha = !string.IsNullOrEmpty(x.ParametroFiscal.CertificadoSenha) ? x.ParametroFiscal.CertificadoSenha.Decrypt() : null,
                            CertificadoValidade = x.ParametroFiscal.CertificadoValidade,
                            CNAE = x.ParametroFiscal.CNAE,
                            ContribuicaoApurada = x.ParametroFiscal.ContribuicaoApurada,
                            ContribuinteICMS = x.ParametroFiscal.ContribuinteICMS,
                            CreditoComum = x.ParametroFiscal.CreditoComum,
                            CRT = x.ParametroFiscal.CRT,
                            CSCIdHomologacao = x.ParametroFiscal.CSCIdHomologacao,
                            CSCIdProducao = x.ParametroFiscal.CSCIdProducao,
                            CSCNumeroHomologacao = x.ParametroFiscal.CSCNumeroHomologacao,
                            CSCNumeroProducao = x.ParametroFiscal.CSCNumeroProducao,
                            EnvioUnificadoXML = x.ParametroFiscal.EnvioUnificadoXML,
                            ISS = x.ParametroFiscal.ISS,
                            LogoImpressao = x.ParametroFiscal.LogoImpressao,
                            PermitirAlterarModeloDFeNaVenda = x.ParametroFiscal.PermitirAlterarModeloDFeNaVenda,
                            PermitirNotaFiscalEntrada = x.ParametroFiscal.PermitirNotaFiscalEntrada,
                            SerieCTe = x.ParametroFiscal.SerieCTe,
                            SerieMDFe = x.ParametroFiscal.SerieMDFe,
                            SerieNFe = x.ParametroFiscal.SerieNFe,
                            SerieNFCe = x.ParametroFiscal.SerieNFCe,
                            DFeServicoAssincrono = x.ParametroFiscal.DFeServicoAssincrono,
                            ModeloDFePadrao = x.ParametroFiscal.ModeloDFePadrao,
                            TributacaoPisCofins = x.ParametroFiscal.TributacaoPisCofins
                        },
                        ProdutosValoresPersonalizados = x.ProdutosValoresPersonalizados.Select(p => new ProdutoValorPersonalizado
                        {
                            Id = p.Id,
                            Origem = _typeId == "GRP" ? "GRUPO" : _typeId == "CLI" ? "CLIENTE" : null,
                            CartaoTipo = p.CartaoTipo,
                            CartoesIdentFid = p.CartoesIdentFid.Select(a =>
                                new REL25_CMB03xPRD13()
                                {
                                    CartaoIdentFidId = a.CartaoIdentFidId,
                                    ValorPersonalizadoId = a.ValorPersonalizadoId,
                                    Descricao = a.CartaoIdentFidId + " - " +
                                        FenteDex.BaseModels.Combustiveis.Enums.Nivel.ToCaseWhen(a.CartaoIdentFid.Nivel) + " - " +
                                        FenteDex.BaseModels.Combustiveis.Enums.Permissao.ToCaseWhen(a.CartaoIdentFid.Permissao)
                                }).ToList(),
                            Descricao = p.GrupoProduto?.Descricao ?? $"{p.Produto?.Codigo} - {p.Produto?.Descricao}",
                            DocumentoFinanceiroId = p.DocumentoFinanceiroId,
                            DocumentoFinanceiroNome = p.TipoCartao != null ? p.DocumentoFinanceiro.Descricao.ToUpper() + " (" + p.TipoCartao.Nome.ToUpper() + ")" : p.DocumentoFinanceiro.Descricao.ToUpper(),
                            EntidadeId = p.EntidadeId,
                            EscalaValorUnitario = p.GrupoProdutoId != null ? 2 : p.Produto.EscalaValorUnitario,
                            GrupoProdutoId = p.GrupoProdutoId,
                            GrupoProdutoNome = p.GrupoProduto?.Descricao,
                            ProdutoId = p.ProdutoId,
                            ProdutoCodigo = p.Produto?.Codigo,
                            ProdutoNome = p.Produto?.Descricao,
                            Tipo = p.GrupoProdutoId != null ? "G" : "P",
                            TipoCartao = p.TipoCartao,
                            TipoNome = p.GrupoProdutoId != null ? "Grupo" : "Produto",
                            TipoValor = p.TipoValor,
                            TipoValorNome = p.TipoValor == (byte)TipoValorPersonalizado.APagar ? "Taxa A/D" : p.TipoValor == (byte)TipoValorPersonalizado.ValorColuna ? "Valor Unit." : p.TipoValor == (byte)TipoValorPersonalizado.ValorAPagar ? "Valor A/D" : "Valor Cadastro",
                            Valor = p.Valor,
                            ValorVenda = p.Produto?.Empresas?.FirstOrDefault(y => y.EmpresaId == empresaid)?.PrecoVenda ?? 0,
                        }).ToList(),
                        PossuiLimiteCredito = x.PossuiLimiteCredito,
                        RamoAtividadeId = x.RamoAtividadeId,
                        Referencias = x.Referencias.Select(d => new Referencia
                        {
                            Id = d.Id,
                            Agencia = d.Agencia,
                            BancoId = d.BancoId,
                            ContaCorrente = d.ContaCorrente,
                            ContaCorrenteDV = d.ContaCorrenteDV,
                            EntidadeId = d.EntidadeId,
                            Identificacao = d.Tipo == 1 ? (d.Banco?.Nome + " [Ag.: " + d.Agencia + " - C/C: " + d.ContaCorrente + "-" + d.ContaCorrenteDV + "]") : d.Nome,
                            Nome = d.Nome,
                            Telefone1 = d.Telefone1.ToPhoneFormat(),
                            Telefone2 = d.Telefone2.ToPhoneFormat(),
                            Tipo = d.Tipo,
                            TipoNome = d.Tipo == 1 ? "Bancária" : d.Tipo == 2 ? "Comercial" : "Pessoal",
                            Observacao = d.Observacao,
                        }).ToList(),
                        RendaMensal = x.RendaMensal,
                        ResponsavelId = x.ResponsavelId ?? null,
                        SaldoCredor = saldoCredor,
                        SimplesNacional = x.SimplesNacional,
                        Site = x.Site,
                        Telefones = x.Telefones.Select(t => new Telefone
                        {
                            EntidadeId = t.EntidadeId,
                            Id = t.Id,
                            Contato = t.Contato,
                            Numero = t.Numero?.ToPhoneFormat(),
                            Principal = t.Principal,
                            TipoId = t.TipoId,
                            TipoDescricao = t?.Tipo?.Nome,
                            Whatsapp = t.Whatsapp
                        }).ToList(),
                        TipoEntidade = x.TiposEntidade.Where(y => y.TipoId == _typeId).Select(t => new REL01_ENT01XTIP01
                        {
                            AtivarExcecao = t.AtivarExcecao,
                            TipoId = t.TipoId,
                            EntidadeId = t.EntidadeId,
                            EntidadeParentId = _typeId == "GRP" ? empresaid.Value : t.EntidadeParentId,
                            Bloqueado = t.Bloqueado,
                            ContaCorrenteId = t.ContaCorrenteId,
                            DataBloqueio = t.DataBloqueio,
                            DataDesativacao = t.DataDesativacao,
                            DataExclusao = t.DataExclusao,
                            Desativado = t.Desativado,
                            FornecedorServicos = t.FornecedorServicos,
                            RecolheIrrf = t.RecolheIrrf,
                            UsuarioBloqueioId = t.UsuarioBloqueioId,
                            UsuarioDesativacaoId = t.UsuarioDesativacaoId,
                            UsuarioExclusaoId = t.UsuarioExclusaoId
                        }).FirstOrDefault(),
                        TiposEntidade = x.TiposEntidade.Select(t => new REL01_ENT01XTIP01
                        {
                            AtivarExcecao = t.AtivarExcecao,
                            TipoId = t.TipoId,
                            EntidadeId = t.EntidadeId,
                            EntidadeParentId = t.EntidadeParentId,
                            Bloqueado = t.Bloqueado,
                            ContaCorrenteId = t.ContaCorrenteId,
                            DataBloqueio = t.DataBloqueio,
                            DataDesativacao = t.DataDesativacao,
                            DataExclusao = t.DataExclusao,
                            Desativado = t.Desativado,
                            FornecedorServicos = t.FornecedorServicos,
                            RecolheIrrf = t.RecolheIrrf,
                            UsuarioBloqueioId = t.UsuarioBloqueioId,
                            UsuarioDesativacaoId = t.UsuarioDesativacaoId,
                            UsuarioExclusaoId = t.UsuarioExclusaoId
                        }).ToList(),
                        UsuarioAlteracaoId = x.UsuarioAlteracaoId,
                        UsuarioCadastroId = x.UsuarioCadastroId,
                        UtilizaJurosComposto = x.UtilizaJurosComposto,
                        ValorPersonalizadoSetaBico = x.ValorPersonalizadoSetaBico,
                        Veiculos = x.Veiculos.Select(v => new Veiculo
                        {
                            Id = v.Id,
                            EntidadeId = v.EntidadeId,
                            AnoFabricacao = v.AnoFabricacao,
                            AnoModelo = v.AnoModelo,
                            Categoria = v.Categoria,
                            Capacidade = v.Capacidade,
                            CidadeId = v.CidadeId,
                            Chassi = v.Chassi,
                            Combustivel = v.Combustivel,
                            Cor = v.Cor,
                            DataGarantia = v.DataGarantia,
                            Kilometragem = v.Kilometragem,
                            Lacre = v.Lacre,
                            Licenciamento = v.Licenciamento,
                            LitragemTanque = v.LitragemTanque,
                            LitragemTanqueReserva = v.LitragemTanqueReserva,
                            ModeloVeiculoId = v.ModeloVeiculoId,
                            Observacao = v.Observacao,
                            Placa = v.Placa,
                            Potencia = v.Potencia,
                            QuantidadeCombustivel = v.QuantidadeCombustivel,
                            Renavan = v.Renavan,
                            Situacao = v.Situacao,
                        }).ToList(),
                    }).FirstOrDefault();
            }
        }

        /// <summary>
        /// Looks up by code using Guid.Empty as the company. For "FOR" the balance therefore sums
        /// titles under an all-zero company id, and product sale prices in the projection are
        /// matched against the same id. A code that parses as a Guid is treated as an Id.
        /// </summary>
        public virtual Entidade FindByCodigo(string codigo)
        {
            return SearchTyped(Guid.Empty, codigo);
        }

        /// <summary>
        /// Returns true when the entity holds more than one type link, or appears as operator or
        /// company on a sales cashier, or is referenced by a fiscal document (as company or
        /// recipient entity) or a sales document (as company, recipient or seller). Delete and
        /// DeleteEntityAndDependencies use this result to choose between soft and hard deletion.
        /// </summary>
        private bool ThereIsMovementOrManyTypes(Guid entidadeid)
        {
            // Example: an entity linked as both "CLI" and "FOR" has two rows, so deleting it as
            // one type only stamps that link.
            var countTypes = ModelContext.Entidades.Any(x => x.Id == entidadeid && x.TiposEntidade.Count() > 1);
            var cashier = ModelContext.CaixasVenda.Any(x => x.OperadorId == entidadeid || x.EmpresaId == entidadeid);
            // The document checks are skipped when one of the first two conditions already holds.
            if (countTypes || cashier)
            {
                return true;
            }

            var movimentacaoCC = ModelContext.MovimentacoesCCs.Any(x => x.ContaCorrente.Entidade.Id == entidadeid || x.EmpresaId == entidadeid);
            var docFiscal = ModelContext.DFInformacoes.Any(x => x.EmpresaId == entidadeid || x.EntidadeDF.EntidadeId == entidadeid);
            var docVenda = ModelContext.DVInformacoes.Any(x => x.EmpresaId == entidadeid || x.Destinatario.EntidadeId == entidadeid || x.VendedorId == entidadeid);
            // Either a fiscal or a sales document reference is enough to keep the entity.
            if (docFiscal || docVenda)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Hard-deletes the rows that reference the entity, removes this type's link, and removes
        /// its current account when that account has no activity. It returns without doing anything
        /// when ThereIsMovementOrManyTypes is true. Commit happens only after every command
        /// succeeds. The financial check throws before Commit when activity exists.
        /// </summary>
        private void DeleteEntityAndDependencies(Guid entidadeid)
        {
            if (ThereIsMovementOrManyTypes(entidadeid))
            {
                return;
            }

            using (var transaction = ModelContext.Database.BeginTransaction())
            {
                // These commands remove rows keyed by the entity id, either as owner (ent01_id) or
                // as company (ent01_empresaid or ent01_entidadeid), for each listed table.
                ExecuteSqlCommand($"DELETE FROM ent10_nominais WHERE ent01_id = '{entidadeid}'");
                ExecuteSqlCommand($"DELETE FROM ent02_documentos WHERE ent01_id = '{entidadeid}'");
                ExecuteSqlCommand($"DELETE FROM dfe07_destinadas WHERE ent01_empresaid = '{entidadeid}'");
                ExecuteSqlCommand($"DELETE FROM cad04_emails WHERE ent01_id = '{entidadeid}'");
                ExecuteSqlCommand($"DELETE FROM cad02_enderecos WHERE ent01_id = '{entidadeid}'");
                ExecuteSqlCommand($"DELETE FROM sis09_etiquetas WHERE ent01_empresaid = '{entidadeid}'");
                ExecuteSqlCommand($"DELETE FROM ent07_funcionarios WHERE ent01_id = '{entidadeid}'");
                ExecuteSqlCommand($"DELETE FROM sis08_parametrosempresas WHERE ent01_empresaid = '{entidadeid}'");
                ExecuteSqlCommand($"DELETE FROM rel08_aux10xent01xsis06 WHERE ent01_id = '{entidadeid}'");
                ExecuteSqlCommand($"DELETE FROM ent03_parametrosfiscais WHERE ent01_id = '{entidadeid}'");
                ExecuteSqlCommand($"DELETE FROM rel11_seg01xseg02xent01 WHERE ent01_empresaid = '{entidadeid}'");
                ExecuteSqlCommand($"DELETE FROM rel12_seg02xent01xrecursos WHERE ent01_empresaid = '{entidadeid}'");
                ExecuteSqlCommand($"DELETE FROM rel09_prd01xent01 WHERE ent01_empresaid = '{entidadeid}'");
                ExecuteSqlCommand($"DELETE FROM cad05_pdvs WHERE ent01_empresaid = '{entidadeid}'");
                ExecuteSqlCommand($"DELETE FROM prd13_valorespersonalizados WHERE ent01_id = '{entidadeid}'");
                ExecuteSqlCommand($"DELETE FROM cad03_telefones WHERE ent01_id = '{entidadeid}'");
                ExecuteSqlCommand($"DELETE FROM ent06_referencias WHERE ent01_id = '{entidadeid}'");
                ExecuteSqlCommand($"DELETE FROM ent05_dependentes WHERE ent01_id = '{entidadeid}'");
                ExecuteSqlCommand($"DELETE FROM cad07_feriados WHERE ent01_empresaid = '{entidadeid}'");
                // Entities that use this one as their contador are detached by nulling the
                // reference, not deleted. The contador's own accounts are removed next.
                ExecuteSqlCommand("UPDATE dbo.ent01_entidades SET ent01_contadorid = NULL WHERE " + $"ent01_contadorid = '{entidadeid}'");
                ExecuteSqlCommand($"DELETE FROM ent11_contadorcontas WHERE ent01_contadorid = '{entidadeid}'");
                // Only the link for this type code is removed. Links of other types would already
                // have sent the entity down the soft-delete path.
                ExecuteSqlCommand($"DELETE FROM rel01_ent01xtip01 WHERE ent01_id = '{entidadeid}' AND tip01_id = '{_typeId}' ");
                ExecuteSqlCommand($"DELETE FROM rel36_ent01xexcecoesrelacionamentos WHERE ent01_id = '{entidadeid}' ");
                ExecuteSqlCommand($"DELETE FROM ent08_autorizadosdownloadsnfe WHERE ent01_entidadeid = '{entidadeid}'");

                // Reads one current account owned by the entity. QueryFirstOrDefault<int?> gives
                // null when the entity has none, and the block is skipped.
                var sql = "SELECT fc.fin07_id FROM dbo.fin07_contascorrentes fc WHERE " + $"fc.ent01_id = '{entidadeid}';";
                var contaCorrenteId = QueryFirstOrDefault<int?>(sql);
                if (contaCorrenteId.HasValue && contaCorrenteId.Value != 0)
                {
                    // SELECT 1 maps to true when any movement row exists and to the default false
                    // when none does.
                    sql = "SELECT 1 FROM dbo.fin09_movimentacoescc fm WITH (NOLOCK) WHERE " + $"fm.fin07_id = {contaCorrenteId}";
                    var possuiMovimentacao = QueryFirstOrDefault<bool>(sql);

                    sql = "SELECT 1 FROM dbo.fin10_documentofinanceiroinfo fd WITH (NOLOCK) WHERE " + $"fd.fin07_id = {contaCorrenteId}";
                    var possuiDocumento = QueryFirstOrDefault<bool>(sql);

                    // Any movement or financial document on the account stops the whole deletion
                    // with an exception, before Commit is reached.
                    if (possuiDocumento || possuiMovimentacao)
                    {
                        throw new Exception("Não é possível excluir, existem informações financeiras da entidade!");
                    }

                    // The account row goes only after both checks returned false.
                    ExecuteSqlCommand($"DELETE FROM fin07_contascorrentes WHERE fin07_id = {contaCorrenteId}");
                }

                // Commits the deletions above. Delete then calls the base Delete for the entity
                // row itself.
                transaction.Commit();
            }
        }

        /// <summary>
        /// Accepts either a Guid string or a code, with the same rules as SearchTyped, and returns
        /// the untyped result of Search.
        /// </summary>
        public object GetByCodigo(Guid empresaId, string codigo)
        {
            return Search(empresaId, codigo);
        }

        /// <summary>
        /// Lists entities that have an active "CTD" link. Codigo is masked through FN_MaskCpfCnpj,
        /// Nome is "name - masked code" and Id is the lower-case Guid text. No parent filter
        /// applies, and an entity appears once per matching link row.
        /// </summary>
        public List<ComboEntidade> GetComboContadores()
        {
            var sql = "SELECT dbo.FN_MaskCpfCnpj(en.ent01_codigo) AS Codigo,CONCAT(en.ent01_nome, ' - ', dbo.FN_MaskCpfCnpj(en.ent01_codigo)) AS Nome,LOWER(CAST(en.ent01_id AS VARCHAR(40))) AS Id " +
                "FROM dbo.ent01_entidades en " +
                "JOIN dbo.rel01_ent01xtip01 re ON en.ent01_id = re.ent01_id " +
                "WHERE re.tip01_id = 'CTD' AND rel01_desativado = 0 ";

            return Query<ComboEntidade>(sql).ToList();
        }

        public List<GrupoInfo> GetComboGruposCliente(string empresaId)
        {
            var sql = "SELECT LOWER(CAST(ee.ent01_id AS VARCHAR(40))) Id, " +
                "ee.ent01_clienteespecial ClienteEspecial , " +
                "ee.ent01_codigo Codigo, " +
                "re.fin07_controleid ContaCorrenteId, " +
                "ee.ent01_nome Nome, " +
                "ee.ent01_possuilimitecredito PossuiLimiteCredito " +
                "FROM dbo.ent01_entidades ee " +
                "INNER JOIN dbo.rel01_ent01xtip01 re ON ee.ent01_id = re.ent01_id " +
                "LEFT JOIN rel36_ent01xexcecoesrelacionamentos re36 ON re36.ent01_id = re.ent01_id AND re36.ent01_empresaid = @EmpresaId AND re36.rel36_ativo = 1 " +
                "WHERE re.tip01_id = 'GRP' AND re.rel01_desativado = 0 " +
                "AND re.ent01_parentid = (SELECT re.ent01_parentid FROM rel01_ent01xtip01 re WHERE re.ent01_id = @EmpresaId AND re.tip01_id = 'EMP') ";

            return Query<GrupoInfo>(sql, new { EmpresaId = empresaId }).ToList();
        }

        /// <summary>
        /// Lists active "FUN" employees flagged as cashier operators under the given company,
        /// ordered by name. A positive caixaId keeps only operators with postings in that cash
        /// register. A null, zero or negative caixaId applies no register filter.
        /// </summary>
        public List<ComboEntidade> GetComboOperadoresPorEmpresa(string empresaId, long? caixaId = null)
        {

            var sqlCase = "SELECT CAST(ee.ent01_id AS VARCHAR(38)) Id " +
                  ",ee.ent01_codigo Codigo " +
                  ",ee.ent01_matricula Matricula " +
                  ",ee.ent01_nome Nome " +
                  "FROM dbo.ent01_entidades ee " +
                  "INNER JOIN dbo.ent07_funcionarios ef ON ef.ent01_id = ee.ent01_id " +
                  "INNER JOIN dbo.rel01_ent01xtip01 re ON re.ent01_id = ee.ent01_id AND re.tip01_id = 'FUN' ";

            // The join has to be added before the WHERE clause that follows, which is why the
            // caixaId test appears twice.
            if (caixaId.HasValue && caixaId.Value > 0)
            {
                sqlCase += "INNER JOIN dbo.[fin25_caixas-lancamentos] fcl ON fcl.ent01_operadorid = ee.ent01_id ";
            }

            sqlCase = sqlCase + "WHERE ef.ent07_operadorcaixa = 1 AND re.rel01_desativado = 0 AND re.ent01_parentid = @EmpresaId ";

            if (caixaId.HasValue && caixaId.Value > 0)
            {
                // Several postings per operator would repeat rows, so GROUP BY on every selected
                // column collapses them to one row per operator. The register id is a long,
                // written inline.
                sqlCase = sqlCase + $"AND fcl.fin05_id = {caixaId.Value} " +
                  "GROUP BY ee.ent01_id " +
                  " ,ee.ent01_codigo " +
                  " ,ee.ent01_matricula " +
                  " ,ee.ent01_nome ";
            }
            // ORDER BY is appended last so it follows the optional GROUP BY.
            sqlCase += "ORDER BY ee.ent01_nome ";

            return Query<ComboEntidade>(sqlCase, new { EmpresaId = empresaId }).ToList();
        }

        /// <summary>
        /// Same shape as GetComboContadores, for entities with an active "RSP" link.
        /// </summary>
        public List<ComboEntidade> GetComboResponsaveis()
        {
            var sql = "SELECT dbo.FN_MaskCpfCnpj(en.ent01_codigo) AS Codigo,CONCAT(en.ent01_nome, ' - ', dbo.FN_MaskCpfCnpj(en.ent01_codigo)) AS Nome,LOWER(CAST(en.ent01_id AS VARCHAR(40))) AS Id " +
                "FROM dbo.ent01_entidades en " +
                "JOIN dbo.rel01_ent01xtip01 re ON en.ent01_id = re.ent01_id " +
                "WHERE re.tip01_id = 'RSP' AND rel01_desativado = 0 ";

            return Query<ComboEntidade>(sql).ToList();
        }

        /// <summary>
        /// Builds a System.Linq.Dynamic.Core predicate string. For "FUN" with incluirdesativados
        /// false it reads `TiposEntidade.Any(x =&gt; x.TipoId == "FUN" &amp;&amp; x.Desativado ==
        /// false &amp;&amp; x.EntidadeParentId == "&lt;parentid&gt;")`. For other types parentid is
        /// ignored. A non-empty queryFilter must itself be valid Dynamic LINQ over Entidade; it is
        /// joined with &amp;&amp;.
        /// </summary>
        public List<ComboEntidade> GetComboSource(string parentid, bool incluirdesativados, string queryFilter)
        {
            var queryAux = "TiposEntidade.Any(x => x.TipoId == \"" + _typeId + "\"" + (!incluirdesativados ? " && x.Desativado == false" : "") + (_typeId == "FUN" ? " && x.EntidadeParentId == \"" + parentid + "\"" : "") + ")";
            if (!string.IsNullOrEmpty(queryFilter))
            {
                queryAux += " && " + queryFilter;
            }

            // Materialises every match before sorting and projecting, so ordering by Nome happens
            // in memory.
            List<Entidade> query = ModelContext.Entidades.Where(queryAux).ToList();
            // CidadeId is 0 when the entity has no Endereco. Nome and Descricao both show "name -
            // formatted code" when Codigo is set, and only the name when it is not.
            return query.OrderBy(o => o.Nome).Select(e =>
                new ComboEntidade
                {
                    Alias = e.Alias,
                    CidadeId = e.Endereco != null ? e.Endereco.CidadeId : 0,
                    Codigo = e.Codigo,
                    CRT = e.ParametroFiscal?.CRT,
                    Id = e.Id.ToString(),
                    Nome = string.IsNullOrEmpty(e.Codigo) ? e.Nome : (e.Nome + " - " + e.Codigo.ToCNPJorCPF()),
                    Descricao = string.IsNullOrEmpty(e.Codigo) ? e.Nome : (e.Nome + " - " + e.Codigo.ToCNPJorCPF()),
                }
            ).ToList();

        }

        /// <summary>
        /// Returns Id and "UPPER NAME (masked code)" pairs for entities with an active link of this
        /// type. For "CLI" the query also accepts "NML" links.
        /// </summary>
        public IEnumerable<SimpleCombo<Guid>> GetDualList(string empresaid)
        {
            var sql = "SELECT ee.ent01_id AS Id, CONCAT(UPPER(ee.ent01_nome), ' (', dbo.FN_MaskCpfCnpj(ee.ent01_codigo), ')') AS Descricao " +
                      "FROM ent01_entidades ee INNER JOIN " +
                      "rel01_ent01xtip01 re ON re.ent01_id = ee.ent01_id WHERE ";

            if (_typeId == "CLI")
            {
                sql += "(re.tip01_id = 'CLI' OR re.tip01_id = 'NML') ";
            }
            else
            {
                sql += "re.tip01_id = '" + _typeId + "' ";
            }

            sql += "AND re.rel01_desativado = 0 ";

            return Query<SimpleCombo<Guid>>(sql);
        }

        /// <summary>
        /// Returns every address of the entity with city and state names. Selecionado is always 0.
        /// The inner joins leave out addresses whose city or state row is missing.
        /// </summary>
        public List<Endereco> GetEnderecoById(string entidadeId)
        {
            var sql = "SELECT ed.cad02_id AS Id,0 AS Selecionado,ed.cad02_bairro AS Bairro,ed.cad02_cep AS Cep,ed.aux02_id AS CidadeId,cd.aux02_nome AS CidadeNome"
                + ",ed.cad02_complemento AS Complemento,ed.ent01_id AS EntidadeId,uf.aux01_id AS EstadoId,uf.aux01_sigla AS EstadoSigla,ed.cad02_logradouro AS Logradouro,ed.cad02_lote AS Lote"
                + ",ed.cad02_numero AS Numero,ed.cad02_principal AS Principal,ed.cad02_quadra AS Quadra "
                + "FROM cad02_enderecos ed INNER JOIN aux02_cidades cd ON cd.aux02_id = ed.aux02_id INNER JOIN aux01_estados uf ON uf.aux01_id = cd.aux01_id WHERE ed.ent01_id = @EntidadeId ";

            return Query<Endereco>(sql, new { EntidadeId = entidadeId }).ToList();
        }

        /// <summary>
        /// Resolves a stored address. Both arguments null or absent yields null. A null address
        /// with a positive id is looked up by id. Otherwise the fields of the given address are
        /// matched, and the given address is returned when nothing matches.
        /// </summary>
        public Endereco GetEnderecoDestinatario(Endereco endereco, int? enderecoid = null)
        {
            if (endereco == null && !enderecoid.HasValue)
            {
                return null;
            }

            var sql = $"SELECT ce.cad02_id Id, ce.cad02_bairro Bairro, ce.cad02_cep Cep, ce.aux02_id CidadeId, ac.aux02_nome CidadeNome, ce.cad02_complemento Complemento, ce.ent01_id EntidadeId, ae.aux01_id EstadoId, ae.aux01_sigla EstadoSigla, ce.cad02_identificador Identificador, ce.cad02_logradouro Logradouro, ce.cad02_lote Lote, ce.cad02_numero Numero, ce.cad02_principal Principal, ce.cad02_quadra Quadra " +
                $"FROM cad02_enderecos ce inner join aux02_cidades ac ON ac.aux02_id = ce.aux02_id inner join aux01_estados ae ON ae.aux01_id = ac.aux01_id WHERE ";

            // The id branch is only used when no address object is supplied. Passing both makes
            // the field match below win.
            if (endereco == null && enderecoid != null && enderecoid > 0)
            {
                return QueryFirstOrDefault<Endereco>(sql + $"ce.cad02_id = '{enderecoid}'");
            }

            // CidadeId is written inline, and the other fields are bound as parameters. Each null
            // field on the input is compared as an empty string, so a stored row matches only when
            // its columns hold those exact texts.
            sql += "ce.cad02_bairro = @Bairro AND ce.cad02_cep = @Cep " +
                $"AND ac.aux02_id = {endereco.CidadeId} " +
                "AND ce.cad02_complemento = @Complemento AND ce.cad02_logradouro = @Logradouro AND ce.cad02_lote = @Lote " +
                "AND ce.cad02_numero = @Numero AND ce.cad02_quadra = @Quadra";

            // The ?? fallback hands back the caller's unsaved address when no stored row matches.
            return QueryFirstOrDefault<Endereco>(sql, new
            {
                Bairro = endereco.Bairro ?? string.Empty,
                Cep = endereco.Cep ?? string.Empty,
                Complemento = endereco.Complemento ?? string.Empty,
                Logradouro = endereco.Logradouro ?? string.Empty,
                Lote = endereco.Lote ?? string.Empty,
                Numero = endereco.Numero ?? string.Empty,
                Quadra = endereco.Quadra ?? string.Empty,
            }) ?? endereco;
        }

        /// <summary>
        /// Reads the first nominal record with the given code as one JSON object. Endereco is its
        /// address as an object, and Enderecos holds the same address inside an array. The method
        /// returns null when the query yields no rows.
        /// </summary>
        public EntidadeSearchData GetEntidadeNominalSearchData(string codigo)
        {
            var sql = ("SELECT TOP(1) en.ent01_id AS Id " +
                ", en.ent10_codigo AS Codigo " +
                ", en.ent10_email AS Email " +
                $", JSON_QUERY(({FenteDex.BaseModels.Cadastros.Endereco.GetSqlQuery()}" +
                $"WHERE ce.cad02_id = en.cad02_id FOR JSON PATH, WITHOUT_ARRAY_WRAPPER)) Endereco" +
                ", en.cad02_id AS EnderecoId " +
                $", JSON_QUERY(({FenteDex.BaseModels.Cadastros.Endereco.GetSqlQuery()}" +
                $"WHERE ce.cad02_id = en.cad02_id FOR JSON PATH)) Enderecos" +
                ", en.ent10_motorista AS Motorista " +
                ", ISNULL(en.ent10_nome, '') AS Nome " +
                ", en.ent10_placa AS Placa " +
                ", en.ent10_telefone AS Telefone " +
                "FROM dbo.ent10_nominais en " +
                "WHERE en.ent10_codigo = @Codigo " +
                "FOR JSON PATH, WITHOUT_ARRAY_WRAPPER;");
            // SQL Server can split FOR JSON output across several rows, so the strings are read as
            // a sequence and joined before deserializing.
            var queryResult = Query<string>(sql, new { Codigo = codigo });

            if (queryResult != null && queryResult.Any())
            {
                return Json.Deserializejson<EntidadeSearchData>(string.Join("", queryResult));
            }

            return null;
        }

        /// <summary>
        /// Looks up one entity of this type, optionally also "NML", by the kind of key named in
        /// tipocodigo, and returns it as a JSON-built EntidadeSearchData. An empty code returns
        /// null immediately. Deactivated links are excluded unless incluirdesativados is set.
        /// </summary>
        public EntidadeSearchData GetEntidadeSearchData(string parentid, string codigo, string tipocodigo, bool dependente, bool incluirdesativados = false, bool includenominal = false)
        {
            if (string.IsNullOrEmpty(codigo))
                return null;

            // The type list goes into the IN clause. With includenominal it becomes "'CLI', 'NML'"
            // for a client repository.
            var tipos = $"'{_typeId}'";
            if (includenominal)
                tipos = $"'{_typeId}', 'NML'";

            string rule = string.Empty;
            // "CPF", "CPFCNPJ" and "CNPJ" all compare against ent01_codigo, "ID" against ent01_id
            // and "MAT" against the matricula. The code is always bound as @Codigo.
            switch (tipocodigo)
            {
                case "CPF":
                case "CPFCNPJ":
                case "CNPJ":
                    rule += "ee.ent01_codigo = @Codigo";
                    break;
                case "ID":
                    rule += "ee.ent01_id = @Codigo";
                    break;
                case "MAT":
                    rule += "(ee.ent01_matricula = @Codigo)";
                    break;
            }

            // Dependents with tipo 'P' become Dependentes and those with 'V' become Veiculos.
            // Email and Telefone come from the principal rows. SaldoAtual is read from the account
            // referenced by the link's control id, or 0 when there is none. The parent filter
            // applies to "FUN", and to any code containing "-" except for "CLI". A Guid key for
            // "FOR" therefore must also match parentid.
            var sql = $@"SELECT ee.ent01_id Id, re.rel01_bloqueado Bloqueado
                , cc.cmb03_id CartaoId
                , ee.ent01_clienteespecial ClienteEspecial, ee.ent01_clienteespecialnaousoadvenda ClienteEspecialNaoUsoADVenda
                , ee.ent01_codigo Codigo, ef.ent07_comissao Comissao, re.fin07_controleid ContaCorrenteId
                , JSON_QUERY(({FenteDex.BaseModels.Entidades.Dependente.GetSqlQuery()}
                    WHERE dp.ent01_id = ee.ent01_id AND dp.ent05_tipo = 'P' FOR JSON PATH)) Dependentes
                , cee.cad04_endereco Email
                , JSON_QUERY(({FenteDex.BaseModels.Cadastros.Endereco.GetSqlQuery()}
                    WHERE ce.ent01_id = ee.ent01_id AND ce.cad02_principal = 1 FOR JSON PATH, WITHOUT_ARRAY_WRAPPER)) Endereco
                , JSON_QUERY(({FenteDex.BaseModels.Cadastros.Endereco.GetSqlQuery()}
                    WHERE ce.ent01_id = ee.ent01_id FOR JSON PATH)) Enderecos
                , ee.ent01_exigirnotificacaovendanoemail ExigirNotificacaoVendaNoEmail
                , ee.ent01_forcaridentificacaoveiculovendas ForcarIdentificacaoVeiculoVendas
                , ee.ent01_fornecerdadosvendanominalnopdv FornecerDadosVendaNominalNoPDV
                , dbo.FN_GetDocNumEntidade(ee.ent01_id,'IE') InscricaoEstadual
                , dbo.FN_GetDocNumEntidade(ee.ent01_id,'IM') InscricaoMunicipal
                , ee.ent01_jurostaxa JurosTaxa
                , ee.ent01_matricula Matricula, ee.ent01_nome Nome
                , ef.ent07_operadorcaixa OperadorCaixa
                , pf.ent03_permitiralterarmodelodfenavenda PermitirAlterarModeloDFeNaVenda
                , ct.cad03_numero Telefone
                , pf.ent03_modelodfepadrao ModeloDFePadrao
                , re.rel01_recolheirrf RecolheIrrf
                , ISNULL(cr.fin07_saldoatual, 0) SaldoAtual
                , JSON_QUERY(({FenteDex.BaseModels.Cadastros.Telefone.GetSqlQuery()}
                    WHERE ct.ent01_id = ee.ent01_id FOR JSON PATH)) Telefones
                , ee.ent01_utilizajuroscomposto UtilizaJurosComposto
                , JSON_QUERY(({FenteDex.BaseModels.Entidades.Dependente.GetSqlQuery()}
                    WHERE dp.ent01_id = ee.ent01_id AND dp.ent05_tipo = 'V' FOR JSON PATH)) Veiculos
                , ef.ent07_vendedor Vendedor
                FROM ent01_entidades ee
                INNER JOIN rel01_ent01xtip01 re ON re.ent01_id = ee.ent01_id LEFT JOIN ent07_funcionarios ef ON ef.ent01_id = ee.ent01_id
                LEFT JOIN cmb03_cartoesidentfid cc ON cc.ent01_funcionarioid = ef.ent01_id AND cc.cmb03_desativado = 0
                LEFT JOIN cad04_emails cee ON cee.ent01_id = ee.ent01_id AND cee.cad04_principal = 1 
                LEFT JOIN cad03_telefones ct ON ct.ent01_id = ee.ent01_id AND ct.cad03_principal = 1
                LEFT JOIN ent03_parametrosfiscais pf ON pf.ent01_id = ee.ent01_id
                LEFT JOIN fin07_contascorrentes cr ON cr.fin07_id = re.fin07_controleid
                WHERE {rule} AND re.tip01_id IN ({tipos})" +
                          (!incluirdesativados ? $" AND re.rel01_desativado = 0" : "") +
                          ((_typeId == "FUN" || codigo.Contains("-")) && _typeId != "CLI" ? " AND re.ent01_parentid = @ParentId " : "") +
                          @" FOR JSON PATH, WITHOUT_ARRAY_WRAPPER;";

            // Both parameters are always bound. @ParentId is only referenced when the parent
            // filter was appended.
            var queryResult = Query<string>(sql, new { Codigo = codigo, ParentId = parentid });
            if (queryResult != null && queryResult.Any())
            {
                // The JSON chunks are joined back into one document, as in
                // GetEntidadeNominalSearchData.
                return Json.Deserializejson<EntidadeSearchData>(string.Join("", queryResult));
            }

            return null;
        }

        /// <summary>
        /// Returns a flat view of the entity with its address, city, state, principal phone and
        /// e-mail, and certificate fields. The inner join on addresses means an entity without one
        /// returns null. With several addresses, FirstOrDefault picks whichever row comes first.
        /// The certificate password is returned as stored, without the Decrypt applied in
        /// SearchTyped.
        /// </summary>
        public EntidadeSimplificada GetEntidadeSimplificada(Guid entidadeid)
        {
            var sql = "SELECT en.ent01_id AS Id, ed.cad02_bairro Bairro, ed.cad02_cep CEP, cd.aux02_nome AS Cidade, en.ent01_codigo AS Codigo, ed.cad02_complemento AS Complemento, pf.ent03_crt AS CRT, em.cad04_endereco AS Email, ed.cad02_logradouro AS Logradouro, en.ent01_nome AS Nome," +
                      " en.ent01_nomeFantasia AS NomeFantasia, ed.cad02_numero AS Numero, pf.ent03_certificado As CertificadoDigital, pf.ent03_certificadoSenha As CertificadoDigitalSenha, tl.cad03_numero AS Telefone, uf.aux01_sigla AS UF FROM dbo.ent01_entidades en LEFT JOIN dbo.ent03_parametrosfiscais pf " +
                      "ON pf.ent01_id = en.ent01_id INNER JOIN cad02_enderecos ed ON ed.ent01_id = en.ent01_id INNER JOIN aux02_cidades cd ON cd.aux02_id = ed.aux02_id INNER JOIN aux01_estados uf ON uf.aux01_id = cd.aux01_id " +
                      "LEFT JOIN cad03_telefones tl ON tl.ent01_id = en.ent01_id AND tl.cad03_principal = 1 LEFT JOIN cad04_emails em ON em.ent01_id = en.ent01_id " +
                      "AND em.cad04_principal = 1 WHERE " +
                      $"en.ent01_id = '{entidadeid}' ";

            return Query<EntidadeSimplificada>(sql).FirstOrDefault();
        }

        /// <summary>
        /// Returns up to 200 active entities of this type for a picker. Results can be filtered by
        /// text or by an id list, can exclude ids, and for "FUN" can be limited to one company.
        /// Matricula is padded to 6 digits: 42 gives "000042", and Nome then reads "000042 - NAME
        /// (masked code)". Each row is an untyped object.
        /// </summary>
        public IEnumerable<object> GetEntidadesListagemPesquisa(string searchvalue = "", string exceptIds = "", bool searchValueOnlyIds = false, string empresaId = "")
        {
            var parameters = new DynamicParameters();
            var sql = "SELECT TOP(200) en.ent01_id Id" +
                      ",en.ent01_codigo Codigo" +
                      ",CONCAT(REPLACE(STR(en.ent01_matricula, 6), SPACE(1), '0'), ' - ', UPPER(en.ent01_nome), ' (', dbo.FN_MaskCpfCnpj(en.ent01_codigo), ')') Nome " +
                      ",REPLACE(STR(en.ent01_matricula, 6), SPACE(1), '0') Matricula" +
                      ",en.ent01_nomeFantasia NomeFantasia" +
                      ",cid.aux02_nome Cidade" +
                      ",uf.aux01_sigla UF " +
                      "FROM ent01_entidades en " +
                      "INNER JOIN rel01_ent01xtip01 re ON re.ent01_id = en.ent01_id ";


            // Employees must also have an ent07_funcionarios row to be listed.
            if (_typeId == "FUN")
            {
                sql += "INNER JOIN ent07_funcionarios fu ON fu.ent01_id = en.ent01_id ";
            }
            sql += "LEFT JOIN cad02_enderecos ed ON ed.ent01_id = en.ent01_id " +
                   "LEFT JOIN aux02_cidades cid ON cid.aux02_id = ed.aux02_id " +
                   "LEFT JOIN aux01_estados uf ON uf.aux01_id = cid.aux01_id " +
                   $"WHERE re.rel01_desativado = 0 AND re.tip01_id = '{_typeId}' ";

            // Free-text mode applies LIKE to code, matricula and name using the whole string, and
            // also matches the Id against the comma-split parts. Example: "ana,b1" is searched as
            // the text "ana,b1" and as the id list ["ana", "b1"].
            if (!string.IsNullOrEmpty(searchvalue) && !searchValueOnlyIds)
            {
                var searchvalueIn = searchvalue.Split(',').ToList();
                parameters.Add("SearchValue", searchvalue);
                parameters.Add("SearchValueIn", searchvalueIn);
                sql += " AND (en.ent01_codigo LIKE '%' + @SearchValue + '%'" +
                " OR en.ent01_matricula LIKE '%' + @SearchValue + '%'" +
                " OR en.ent01_nome LIKE '%' + @SearchValue + '%' OR CAST(en.ent01_id AS VARCHAR(40)) IN @SearchValueIn)";
            }
            else if (!string.IsNullOrEmpty(searchvalue) && searchValueOnlyIds)
            {
                // Id-only mode matches the comma-split values against ent01_id. Dapper expands the
                // list parameter into an IN list.
                var searchvalueIn = searchvalue.Split(',').ToList();
                parameters.Add("SearchValueIn", searchvalueIn);
                sql += " AND en.ent01_id IN @SearchValueIn";
            }

            if (!string.IsNullOrEmpty(exceptIds))
            {
                // Comma-separated ids are excluded in the same list form.
                var exceptIdsIn = exceptIds.Split(',').ToList();
                parameters.Add("ExceptIds", exceptIdsIn);
                sql += " AND en.ent01_id NOT IN @ExceptIds";
            }

            // Only "FUN" honours empresaId. Other types ignore it.
            if (_typeId == "FUN" && !string.IsNullOrEmpty(empresaId))
            {
                parameters.Add("EmpresaId", empresaId);
                sql += " AND re.ent01_parentid = @EmpresaId ";
            }

            // TOP(200) applies after this ordering, so the first 200 names alphabetically are
            // returned.
            sql += " ORDER BY en.ent01_nome";
            return Query<object>(sql, parameters);
        }

        /// <summary>
        /// Lists the relationship exceptions recorded for an entity. Each row names the related
        /// company by alias, or by name when the alias is null, followed by the masked code. When
        /// empresaId is non-empty, only that company's row is returned. Both values are always
        /// bound.
        /// </summary>
        public List<REL36_ENT01XExcecoesRelacionamentos> GetExcecoesRelacionamentos(string entidadeId, string empresaId = "")
        {

            var sql = "SELECT r36.ent01_id AS EntidadeId " +
                ",r36.ent01_empresaid AS EmpresaId " +
                ",CONCAT(ISNULL(ee.ent01_alias, ee.ent01_nome), ' (', dbo.FN_MaskCpfCnpj(ee.ent01_codigo), ')') AS RelacionamentoIdentificacao " +
                ",r36.rel36_ativo AS Ativo " +
                "FROM dbo.rel36_ent01xexcecoesrelacionamentos r36 " +
                "INNER JOIN ent01_entidades ee ON ee.ent01_id = r36.ent01_empresaid " +
                "WHERE r36.ent01_id = @EntidadeId ";

            if (!string.IsNullOrEmpty(empresaId))
            {
                sql += " AND r36.ent01_empresaid = @EmpresaId";
            }

            return Query<REL36_ENT01XExcecoesRelacionamentos>(sql, new { EntidadeId = entidadeId, EmpresaId = empresaId }).ToList();
        }

        /// <summary>
        /// Turns the issuer of a fiscal document into an entity of this type under parentid and
        /// returns it as a Nominal. An existing entity is found by code, and a new one is built
        /// otherwise. Names, a phone and a principal address are filled from the document before
        /// AddOrUpdate saves it. UserId must have a value, since both branches read UserId.Value.
        /// </summary>
        public Nominal HandleEntidade(emit emitnf, string ufid, Guid parentid)
        {
            // CNPJ takes precedence; CPF is used only when CNPJ is null.
            var codigo = emitnf.CNPJ ?? emitnf.CPF;
            codigo = codigo.RemoveSpecialChars().Trim();
            // FindByCodigo returns a detached projection, so updates are made on that copy and
            // written back through AddOrUpdate.
            var entidade = FindByCodigo(codigo);
            if (entidade == null)
            {
                entidade = new Entidade
                {
                    Codigo = codigo,
                    DataCadastro = DateTime.Now,
                    Id = Guid.NewGuid(),
                    TiposEntidade = new List<REL01_ENT01XTIP01>(),
                    UsuarioCadastroId = UserId.Value,
                };
            }
            else
            {
                entidade.DataAlteracao = DateTime.Now;
                entidade.UsuarioAlteracaoId = UserId.Value;
            }
            // A link of this type is added only when missing, so repeated calls for the same
            // issuer do not duplicate it.
            if (!entidade.TiposEntidade.Any(x => x.TipoId == _typeId))
            {
                entidade.TiposEntidade.Add(new REL01_ENT01XTIP01
                {
                    EntidadeId = entidade.Id,
                    EntidadeParentId = parentid,
                    TipoId = _typeId
                });
            }
            // Names are always overwritten with the values from the document.
            if (entidade.Nome != emitnf.xNome)
                entidade.Nome = emitnf.xNome;

            if (entidade.NomeFantasia != emitnf.xFant)
                entidade.NomeFantasia = emitnf.xFant;

            if (!string.IsNullOrEmpty(emitnf.enderEmit.fone))
            {
                if (entidade.Telefones == null)
                    entidade.Telefones = new List<Telefone>();

                // A phone is added only when that number is not present yet. It is marked
                // principal only when the list already has a non-principal phone, so on an empty
                // list it is not principal.
                if (!entidade.Telefones.Any(x => x.Numero == emitnf.enderEmit.fone))
                    entidade.Telefones.Add(new Telefone
                    {
                        Numero = emitnf.enderEmit.fone,
                        Principal = entidade.Telefones.Any(x => !x.Principal),
                        TipoId = "FIXC",
                    });
            }
            if (entidade.Enderecos == null)
            {
                entidade.Enderecos = new List<Endereco>();
            }
            // An address is taken from the document only when no principal one exists. The city id
            // comes from cMun through ToInt. If this becomes the only address, AddOrUpdate marks
            // it principal again.
            if (!entidade.Enderecos.Any(x => x.Principal))
            {
                entidade.Enderecos.Add(new Endereco
                {
                    Bairro = emitnf.enderEmit.xBairro,
                    Cep = emitnf.enderEmit.CEP,
                    CidadeId = emitnf.enderEmit.cMun.ToInt(),
                    Complemento = emitnf.enderEmit.xCpl,
                    EntidadeId = entidade.Id,
                    InscricaoEstadual = emitnf.IE,
                    InscricaoMunicipal = emitnf.IM,
                    Logradouro = emitnf.enderEmit.xLgr,
                    Numero = emitnf.enderEmit.nro,
                    Principal = true,
                });
            }
            // Links with an empty or null parent, including those on a loaded entity, are attached
            // to parentid before saving.
            entidade.TiposEntidade.Where(x => x.EntidadeParentId == Guid.Empty || x.EntidadeParentId == null).ToList().ForEach(x => { x.EntidadeParentId = parentid; });

            // AddOrUpdate returns the same instance for non-null input, so the cast holds here.
            entidade = (Entidade)AddOrUpdate(entidade);

            // Runs only when the string-only constructor set the account-plan id, which happens
            // for "FOR".
            if (_pcIdPadrao != null)
            {
                // A short-lived repository handles the default plan for the saved entity id and is
                // disposed right after.
                using (var _planoDeContasSistemaRepository = new PlanoDeContasSistemaRepository())
                {
                    _planoDeContasSistemaRepository.HandPlanoDeContaPadrao(_pcIdPadrao.Value, $"{entidade.Id}");
                }
            }

            // The Nominal takes the principal e-mail and phone, or null when none is marked
            // principal, plus the Endereco property converted by ToEnderecoNominal.
            return new Nominal
            {
                Codigo = entidade.Codigo,
                Email = entidade.Emails.FirstOrDefault(x => x.Principal)?.Endereco,
                Endereco = entidade.Endereco.ToEnderecoNominal(),
                EntidadeId = entidade.Id,
                Nome = entidade.Nome,
                Telefone = entidade.Telefones.FirstOrDefault(x => x.Principal)?.Numero,
            };
        }

        /// <summary>
        /// Undoes Delete's soft delete by clearing the exclusion date and user on this type's link.
        /// For "FUN" only the link under empresaId is restored; for other types every parent's link
        /// for this type is. It always returns true after committing.
        /// </summary>
        public bool RestoreEntidade(string entidadeId, string empresaId)
        {
            using (var transaction = ModelContext.Database.BeginTransaction())
            {
                var parameters = new DynamicParameters();
                parameters.Add("EntidadeId", entidadeId);
                string sql = $"UPDATE rel01_ent01xtip01 SET rel01_dataexclusao = NULL, seg02_usuarioexclusaoid = NULL WHERE ent01_id = @EntidadeId AND tip01_id = '{_typeId}'";
                if (_typeId == "FUN")
                {
                    parameters.Add("EmpresaId", empresaId);
                    sql += " AND ent01_parentid = @EmpresaId";
                }

                ExecuteSqlCommand(sql, CommandType.Text, parameters);

                transaction.Commit();

                return true;
            }
        }

        /// <summary>
        /// Lists active, non-excluded entities of this type, optionally also "NML", under parentid,
        /// with the active company's exception flag. Both ids must parse as Guids, or Guid.Parse
        /// throws. ExcecaoAtivada is 1 when no exception row exists. The SQL is handed to
        /// ToODataSource, which applies the OData options.
        /// </summary>
        public virtual ODataSource<TList> GetSearchList(ODataQueryOptions<TList> options, string parentid, string queryfilter, string empresaAtivaId, bool includenominal = false)
        {
            var tipos = $"'{_typeId}'";
            if (includenominal)
                tipos = $"'{_typeId}', 'NML'";

            var sql = "SELECT vl.Id, vl.CargoId , dbo.FN_MaskCpfCnpj(vl.Codigo) Codigo " +
                      ", vl.Matricula, vl.Nome, vl.NomeFantasia, vl.Cidade, vl.UF " +
                      ", ISNULL (re36.rel36_ativo, 1) AS ExcecaoAtivada " +
                      "FROM View_List_Entidades vl " +
                      "LEFT JOIN rel36_ent01xexcecoesrelacionamentos re36 ON re36.ent01_id = vl.Id AND re36.ent01_empresaid = '" + Guid.Parse(empresaAtivaId) + "' " +
                      "WHERE vl.TipoId IN (" + tipos + ") AND vl.Desativado = 0 AND vl.ParentId = '" + Guid.Parse(parentid) + "' AND vl.DataExclusao IS NULL ";

            // A non-empty queryfilter is appended as raw SQL in place of the exception filter. In
            // that case entities whose exception for the active company is inactive are not
            // hidden.
            if (!string.IsNullOrEmpty(queryfilter))
            {
                sql += " AND " + queryfilter + " ";
            }
            else
            {
                sql += " AND (re36.rel36_ativo = 1 OR re36.rel36_ativo IS NULL) ";
            }

            // For "CLI" the list hides blacklisted clients, meaning entries with no removal user,
            // unless the active company's info sets IgnorarListaNegra.
            if (_typeId == "CLI" && !GetEmpresaInfo(empresaAtivaId).IgnorarListaNegra)
            {
                 sql += " AND NOT EXISTS(SELECT sl.sis19_codigo FROM sis19_listanegra sl WHERE sl.ent01_id = vl.Id AND sl.seg02_usuarioremocaoid IS NULL) ";
            }

            sql += "ORDER BY vl.Nome ";

            return ToODataSource<TList>(sql, options);
        }

        /// <summary>
        /// Lists active "CLI" clients that have a "CLI" current account with the ValeFrete flag
        /// set. City and UF fall back to empty strings when the principal address or its city is
        /// missing. The WHERE conditions on the account drop clients without such an account.
        /// </summary>
        public ODataSource<TList> GetClientesValeFrete(ODataQueryOptions<TList> options)
        {
            var sql = $@"SELECT cli.ent01_id AS Id, dbo.FN_MaskCpfCnpj(cli.ent01_codigo) AS Codigo, cli.ent01_nome AS Nome
                        ,CASE WHEN cd.aux02_nome IS NOT NULL THEN cd.aux02_nome ELSE '' END AS Cidade
                        ,CASE WHEN uf.aux01_sigla IS NOT NULL THEN uf.aux01_sigla ELSE '' END AS UF
                        FROM ent01_entidades cli
                        INNER JOIN rel01_ent01xtip01 REL01 ON cli.ent01_id = REL01.ent01_id AND REL01.tip01_id = 'CLI'
                        LEFT JOIN cad02_enderecos ed ON cli.ent01_id = ed.ent01_id AND ed.cad02_principal = 1
                        LEFT JOIN aux02_cidades cd ON cd.aux02_id = ed.aux02_id
                        LEFT JOIN aux01_estados uf ON uf.aux01_id = cd.aux01_id
                        LEFT JOIN fin07_contascorrentes cc ON cc.ent01_id = cli.ent01_id
                        WHERE REL01.rel01_desativado = 0 AND cc.FIN07_ValeFrete = 1 AND cc.fin07_tipo = 'CLI' ";
            return ToODataSource<TList>(sql, options);
        }

        /// <summary>
        /// Lists every non-excluded entity of this type under parentid, including deactivated ones,
        /// whose Desativado column is returned. A non-empty auxiliar is appended as raw SQL after
        /// AND. parentid must parse as a Guid.
        /// </summary>
        public virtual ODataSource<TList> ODataList(ODataQueryOptions<TList> options, string parentid, string auxiliar, string empresaAtivaId)
        {
            string sql = "SELECT Id ," +
                 "Alias ," +
                 "Codigo ," +
                 "DataExclusao," +
                 "Nome ," +
                 "NomeFantasia ," +
                 "Cidade ," +
                 "UF ," +
                 "Desativado " +
                 "FROM View_List_Entidades " +
                 $"WHERE " +
                 $"TipoId = '{_typeId}' " +
                 $"AND ParentId = '{Guid.Parse(parentid)}' " +
                 $"AND DataExclusao IS NULL ";

            if (!string.IsNullOrEmpty(auxiliar))
            {
                sql += $"AND {auxiliar}";
            }

            sql += " ORDER BY Nome";
            return ToODataSource<TList>(sql, options);
        }
    }
}
