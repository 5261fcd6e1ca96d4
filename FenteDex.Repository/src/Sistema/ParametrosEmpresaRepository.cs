/*
 * Reads and writes per-company parameter rows in sis08_parametrosempresas, using raw SQL through
 * the base Query and ExecuteSqlCommand helpers alongside Entity Framework change tracking on
 * ModelContext. Saving a company's parameters first syncs its 'EMP' relationship row, its loyalty
 * programs and a treasury cash check, then encrypts the e-mail password for the base save; reading
 * decrypts that password and attaches the loyalty programs. The two setup methods apply activation
 * data or shared parameters to companies inside one transaction and then record the setup step in
 * the system-information row named by the AppId in appconfig.json. GetChavesAtivacoes lists
 * activation keys and blocks companies whose salt fails the check.
 */
using Dapper;
using Newtonsoft.Json;
using System;
using System.Data;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using FenteDex.BaseModels.CentralMensagens.Enums;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.BaseModels.Sistema;
using FenteDex.BaseModels.Sistema.Enums;
using FenteDex.BaseModels.Sistema.Proxy;
using FenteDex.Library;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.DataObjects.Config;
using FenteDex.Library.Extensions;
using FenteDex.Library.Helpers;

namespace FenteDex.Repository.Sistema
{
    /// <summary>
    /// Repository for ParametroEmpresa; the parameterless constructor passes null to
    /// RepositoryBase, and every method uses the base's ModelContext, Query or ExecuteSqlCommand.
    /// </summary>
    public class ParametrosEmpresaRepository : RepositoryBase<ParametroEmpresa>
    {
        /// <summary>
        /// Holding companies skip the relationship, loyalty-program and treasury steps and go
        /// straight to the password encryption and base save. The side steps run in the order
        /// shown, all before base.AddOrUpdate.
        /// </summary>
        public override object AddOrUpdate(ParametroEmpresa entity)
        {
            if (!entity.IsHolding)
            {
                // With no account chosen, an existing relationship row keeps whatever
                // fin07_controleid it already had.
                if (entity.Financeiro.ContaCorrenteId != null)
                {
                    // This lookup is keyed by company and tip01_id = 'EMP', the same filter as the
                    // UPDATE below.
                    string sql = "SELECT * FROM rel01_ent01xtip01 re01 WHERE ent01_id = @EmpresaId AND tip01_id = 'EMP' ";

                    // QueryFirstOrDefault gives null when the company has no such row, which
                    // selects the insert branch below.
                    var relacionamentoEmpresa = QueryFirstOrDefault<REL01_ENT01XTIP01>(sql, new { EmpresaId = entity.EmpresaId });

                    if (relacionamentoEmpresa != null)
                    {
                        string sqlUpdate = "UPDATE rel01_ent01xtip01 SET " +
                                           "fin07_controleid = @ContaCorrenteId " +
                                           "WHERE " +
                                           "ent01_id = @EmpresaId " +
                                           "AND tip01_id = 'EMP' ";

                        // ContaCorrenteId.Value cannot throw here because the enclosing check
                        // excludes null.
                        ExecuteSqlCommand(sqlUpdate, CommandType.Text, new DynamicParameters(new { EmpresaId = entity.EmpresaId, ContaCorrenteId = entity.Financeiro.ContaCorrenteId.Value }));
                    }
                    else
                    {
                        // The new row gets an empty ent01_parentid and the chosen account as
                        // fin07_controleid.
                        string sqlInsert = "INSERT INTO rel01_ent01xtip01 (ent01_id ,tip01_id ,ent01_parentid ,fin07_controleid) VALUES " +
                                           "(@EmpresaId " +
                                           ",'EMP' ,'' " +
                                           ",@ContaCorrenteId);";

                        ExecuteSqlCommand(sqlInsert, CommandType.Text, new DynamicParameters(new { EmpresaId = entity.EmpresaId, ContaCorrenteId = entity.Financeiro.ContaCorrenteId.Value }));
                    }
                }

                // The loyalty repository is disposed when the block ends, whichever branch ran.
                using (var programaFidelidadeRepository = new ProgramasFidelidadeRepository())
                {
                    // Null and empty lists both take the delete branch, which removes every
                    // loyalty program of the company; a non-empty list is saved item by item, and
                    // this method deletes nothing in that case.
                    if (entity.ProgramasFidelidade?.Count > 0)
                    {
                        foreach (var programaFidelidade in entity.ProgramasFidelidade)
                        {
                            programaFidelidadeRepository.AddOrUpdate(programaFidelidade);
                        }
                    }
                    else
                    {
                        ExecuteSqlCommand("DELETE FROM sis16_programasfidadelidade WHERE ent01_empresaid = @EmpresaId", CommandType.Text, new DynamicParameters(new { EmpresaId = entity.EmpresaId }));
                    }
                }

                // The treasury check runs only when the company uses treasury cash and has an
                // operator set; the company id is passed as a string with null as the first
                // argument.
                if (entity.UtilizaCaixaTesouraria)
                {
                    if (entity.OperadorCaixaTesourariaId != null)
                    {
                        using (var caixaVendaRepository = new FenteDex.Repository.Financeiro.CaixasVendasRepository())
                        {
                            caixaVendaRepository.VerificacaoCaixaTesourariaAberFech(null, entity.EmpresaId.ToString());
                        }
                    }
                }
            }

            // Encryption happens in place on the caller's object, so after a successful call the
            // entity holds the ciphertext and saving it again encrypts it twice. A failed save
            // puts the plain value back.
            var emailSenha = entity.EmailSenha;
            // Null or empty passwords are saved as they are.
            if (!string.IsNullOrEmpty(entity.EmailSenha)) entity.EmailSenha = entity.EmailSenha.Encrypt();

            try
            {
                return base.AddOrUpdate(entity);
            }
            catch
            {
                entity.EmailSenha = emailSenha;
                // A bare throw keeps the original exception and stack trace for the caller.
                throw;
            }
        }

        /// <summary>
        /// The empresaid argument is overwritten by the first key value parsed as a Guid, so the
        /// company id must come in keyValues; an empty array or a value that is not a Guid throws.
        /// </summary>
        public override object Search(Guid? empresaid, params object[] keyValues)
        {
            empresaid = Guid.Parse(keyValues[0].ToString());
            return SearchTyped(empresaid);
        }

        /// <summary>
        /// Guid.Empty is rejected before any query runs; keyValues is not used here.
        /// </summary>
        public override ParametroEmpresa SearchTyped(Guid? empresaid, params object[] keyValues)
        {
            if (empresaid == Guid.Empty)
                throw new Exception("Id da empresa inválido!");

            // Each column is aliased onto a ParametroEmpresa property; ISNULL makes
            // LMCQtdeMaximaDeDiasPermitidosParaExclusao 30 when the column is null. Columns not
            // listed, such as the activation salt, keep their default values on the result.
            string sql = "SELECT ent01_empresaid EmpresaId , " +
                         "sis08_abatervalordocfinavulsodhcaixa AbaterValorDocFinAvulsoDHCaixa, " +
                         "sis08_aberfechautocaixatesouraria AberFechAutoCaixaTesouraria, " +
                         "sis08_chaveativacao ChaveAtivacao, " +
                         "sis08_contarestritoorigem ContaRestritoAOrigem, " +
                         "fin07_id ContaTransferenciaId, " +
                         "sis08_emailclientid EmailClientId, " +
                         "sis08_emailclientsecret EmailClientSecret, " +
                         "sis08_emailendereco EmailEndereco, " +
                         "sis08_emailjsonkey EmailJsonKey, " +
                         "sis08_emailsenha EmailSenha, " +
                         "sis08_emailsmtp EmailSmtp, " +
                         "sis08_emailssl EmailSsl, " +
                         "sis08_emailutilizacredenciais EmailUtilizaCredenciais, " +
                         "sis08_emailsmtpPorta EmailSmtpPorta, " +
                         "sis08_entregaprodutoid Entrega_ProdutoId, " +
                         "sis08_entregataxa Entrega_Taxa, " +
                         "sis08_exibirsaldocaixatesouraria ExibirSaldoCaixaTesouraria, " +
                         "sis08_fechamentocaixacego FechamentoCaixaCego, " +
                         "sis08_forcaemissaodfe ForcaEmissaoDFe, " +
                         "sis08_ignorarlistanegra IgnorarListaNegra, " +
                         "sis08_manifestacaoautomatica ManifestacaoAutomatica, " +
                         "sis08_naoagruparvaloresquitacaocartao NaoAgruparValoresQuitacaoCartao, " +
                         "sis08_naovalidarcpfcnpj NaoValidarCPFCNPJ, " +
                         "ent01_operadorcaixatesourariaid OperadorCaixaTesourariaId, " +
                         "sis08_parametrodfedevolucaoquantidade ParametroDfeDevolucaoQuantidade, " +
                         "sis08_quantidadevendasexibidaspdv QuantidadeVendasExibidasPdv, " +
                         "sis08_servicoprodutoid Servico_ProdutoId, " +
                         "sis08_servicotaxa Servico_Taxa, " +
                         "sis08_tiposervidoremail TipoServidorEmail, " +
                         "sis08_tipodatatransferenciadhconta TipoDataTransferenciaDHConta, " +
                         "sis08_transferirvaloresdhconta TransferirValoresDHConta, " +
                         "sis08_utilizacaixatesouraria UtilizaCaixaTesouraria, " +
                         "sis08_utilizaemailholding UtilizaEmailHolding, " +
                         "sis08_validarsangrias ValidarSangrias, " +
                         "sis08_vincularclientesomenteempresaativa VincularClienteSomenteEmpresaAtiva, " +
                         "ISNULL(sis08_lmcqtdemaximadediaspermitidosparaexclusao, 30) LMCQtdeMaximaDeDiasPermitidosParaExclusao " +
                         "FROM sis08_parametrosempresas WHERE " +
                         "ent01_empresaid = @EmpresaId ";

            var parametros = Query<ParametroEmpresa>(sql, new { EmpresaId = empresaid }).FirstOrDefault();

            if (parametros != null)
            {
                // Decrypt reverses the Encrypt applied in AddOrUpdate, so callers see the plain
                // password.
                if (!string.IsNullOrEmpty(parametros?.EmailSenha)) parametros.EmailSenha = parametros.EmailSenha.Decrypt();

                // Only a found row gets its loyalty programs, filtered by the same company id.
                parametros.ProgramasFidelidade = new ProgramasFidelidadeRepository()
                    .Get(a => a.EmpresaId == empresaid)
                    .ToList();
            }

            // With no stored row, a blank ParametroEmpresa holding only the company id is returned
            // instead of null.
            return parametros ?? new ParametroEmpresa { EmpresaId = empresaid.Value };
        }

        /// <summary>
        /// Applies activation results to each listed company in one transaction. Companies with no
        /// entity or no 'EMP' type row are skipped without error. Any exception, including one from
        /// the setup-step update, rolls back and returns false instead of throwing.
        /// </summary>
        public bool AdicionarEmpresasAtivacoesConfiguracao(List<EmpresaAtivacaoConfiguracao> empresas)
        {
            using (var transaction = ModelContext.Database.BeginTransaction())
            {
                try
                {
                    foreach (var emp in empresas)
                    {
                        var entidade = ModelContext.Entidades.FirstOrDefault(e => e.Id == emp.Id);

                        if (entidade != null)
                        {
                            var relacionamentoEmpresa = entidade.TiposEntidade.FirstOrDefault(e => e.TipoId == "EMP");

                            if (relacionamentoEmpresa != null)
                            {
                                // Activation clears both the deactivation and block flags and
                                // their dates; deactivation sets both. Example: Ativado = false
                                // gives Desativado = true, Bloqueado = true and both dates set to
                                // local DateTime.Now.
                                relacionamentoEmpresa.Desativado = !emp.Ativado;
                                relacionamentoEmpresa.DataDesativacao = emp.Ativado ? null : (DateTime?)DateTime.Now;

                                relacionamentoEmpresa.Bloqueado = !emp.Ativado;
                                relacionamentoEmpresa.DataBloqueio = emp.Ativado ? null : (DateTime?)DateTime.Now;

                                ModelContext.Entry(relacionamentoEmpresa).State = System.Data.Entity.EntityState.Modified;

                                var parametroEmpresa = ModelContext.ParametrosEmpresas.FirstOrDefault(p => p.EmpresaId == emp.Id);

                                // A missing parameter row is created with the key, salt, two flags
                                // set to true and TipoServidorEmail Classico; an existing row gets
                                // the same key, salt and flags but keeps its server type.
                                if (parametroEmpresa == null)
                                {
                                    var par = new ParametroEmpresa()
                                    {
                                        EmpresaId = emp.Id,
                                        AbaterValorDocFinAvulsoDHCaixa = true,
                                        ChaveAtivacao = emp.ChaveAtivacao,
                                        ContaRestritoAOrigem = true,
                                        ChaveAtivacaoSalt = emp.ChaveAtivacaoSalt,
                                        TipoServidorEmail = (int)TipoServidorEmail.Classico
                                    };

                                    ModelContext.Entry(par).State = System.Data.Entity.EntityState.Added;
                                }
                                else
                                {
                                    parametroEmpresa.AbaterValorDocFinAvulsoDHCaixa = true;
                                    parametroEmpresa.ChaveAtivacao = emp.ChaveAtivacao;
                                    parametroEmpresa.ContaRestritoAOrigem = true;
                                    parametroEmpresa.ChaveAtivacaoSalt = emp.ChaveAtivacaoSalt;

                                    ModelContext.Entry(parametroEmpresa).State = System.Data.Entity.EntityState.Modified;
                                }
                            }
                        }
                    }

                    // Changes are saved before the step update so both writes sit inside the open
                    // transaction; the step update calls SaveChanges again on the same context.
                    ModelContext.SaveChanges();

                    this.AtualizaPassoConfiguracaoSistema(PassoConfiguracaoEnum.Ativacao);

                    transaction.Commit();

                    return true;
                }
                catch (Exception)
                {
                    transaction.Rollback();
                    return false;
                }
            }
        }

        /// <summary>
        /// Copies the template's DF-e, CPF/CNPJ and return-quantity settings to every company with
        /// an 'EMP' type row in one transaction, then records the Parametros step. Unlike the
        /// activation method, failures roll back and rethrow as a plain Exception carrying the
        /// validation or full message text.
        /// </summary>
        public bool AddOrUpdateEmpresasConfiguracao(ParametroEmpresa parametro)
        {
            if (parametro == null)
                throw new Exception("Os parâmetros não foram informados!");

            using (var transaction = ModelContext.Database.BeginTransaction())
            {
                try
                {
                    // Companies with no 'EMP' type row are left untouched.
                    var empresas = ModelContext.Entidades
                        .Where(x => x.TiposEntidade.Any(y => y.TipoId == "EMP"));

                    foreach (var emp in empresas)
                    {
                        var parametroEmpresa = ModelContext.ParametrosEmpresas.FirstOrDefault(p => p.EmpresaId == emp.Id);

                        if (parametroEmpresa == null)
                        {
                            // Each company that lacks a row gets its own new row built from the
                            // template's fields.
                            var novoParametro = new ParametroEmpresa()
                            {
                                EmpresaId = emp.Id,
                                ForcaEmissaoDFe = parametro.ForcaEmissaoDFe,
                                NaoValidarCPFCNPJ = parametro.NaoValidarCPFCNPJ,
                                ParametroDfeDevolucaoQuantidade = parametro.ParametroDfeDevolucaoQuantidade,
                                QuantidadeVendasExibidasPdv = 20,
                                TipoServidorEmail = (int)TipoServidorEmail.Classico
                            };
                            ModelContext.Entry(novoParametro).State = System.Data.Entity.EntityState.Added;
                        }
                        else
                        {
                            parametroEmpresa.ForcaEmissaoDFe = parametro.ForcaEmissaoDFe;
                            parametroEmpresa.NaoValidarCPFCNPJ = parametro.NaoValidarCPFCNPJ;
                            parametroEmpresa.ParametroDfeDevolucaoQuantidade = parametro.ParametroDfeDevolucaoQuantidade;
                            // A zero count falls back to 20, the same value new rows get. Example:
                            // template 0 gives 20, template 15 gives 15.
                            parametroEmpresa.QuantidadeVendasExibidasPdv = (parametro.QuantidadeVendasExibidasPdv == 0) ? 20 : parametro.QuantidadeVendasExibidasPdv;
                            // Existing rows take the template's server type, while new rows always
                            // start as Classico.
                            parametroEmpresa.TipoServidorEmail = parametro.TipoServidorEmail;

                            ModelContext.Entry(parametroEmpresa).State = System.Data.Entity.EntityState.Modified;
                        }
                    }

                    ModelContext.SaveChanges();

                    this.AtualizaPassoConfiguracaoSistema(PassoConfiguracaoEnum.Parametros);

                    transaction.Commit();

                    return true;
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException ex)
                {
                    transaction.Rollback();
                    // The messages of every failing entity are joined with newlines into one
                    // exception message.
                    var err = ex.EntityValidationErrors.SelectMany(x => x.ValidationErrors).Select(x => x.ErrorMessage);
                    throw new Exception(string.Join("\n", err));
                }
                catch (System.Data.Entity.Infrastructure.DbUpdateException ex)
                {
                    transaction.Rollback();
                    throw new Exception(ex.FullMessageException());
                }
                catch (Exception ex)
                {
                    transaction.Rollback();
                    throw new Exception(ex.FullMessageException());
                }
            }
        }

        /// <summary>
        /// Stores the setup step in the system-information row whose Id is the AppId read from
        /// appconfig.json in the application base directory. A missing file or a null
        /// deserialization throws, and an AppId that is not a Guid makes Guid.Parse throw.
        /// </summary>
        public bool AtualizaPassoConfiguracaoSistema(PassoConfiguracaoEnum passo)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "appconfig.json");

            if (!File.Exists(path))
                throw new Exception("Arquivo de configuração não identificado! (1)");

            using (StreamReader r = new StreamReader(path))
            {
                var json = r.ReadToEnd();
                var settings = JsonConvert.DeserializeObject<AppConfig>(json) ?? throw new Exception("Arquivo de configuração não identificado! (2)");
                Guid appId = Guid.Parse(settings.AppId);
                var informacoesSistema = ModelContext.InformacoesDoSistema.FirstOrDefault(x => x.Id == appId);
                // Steps are compared by Value; only the Finalizado step sets AtivacaoId to
                // "AUTORIZADO" and ChaveConfiguracao to the encrypted AppId, and every other step
                // clears both to null.
                informacoesSistema.AtivacaoId = passo.Value == PassoConfiguracaoEnum.Finalizado.Value ? "AUTORIZADO" : null;
                informacoesSistema.ChaveConfiguracao = passo.Value == PassoConfiguracaoEnum.Finalizado.Value ? appId.ToString().Encrypt() : null;
                informacoesSistema.PassoConfiguracao = passo.Value;
                ModelContext.Entry(informacoesSistema).State = System.Data.Entity.EntityState.Modified;
                // When called from the setup methods, this save runs inside their open
                // transaction, so their rollback also undoes it.
                ModelContext.SaveChanges();
                return true;
            }
        }

        /// <summary>
        /// Lists every company that has a parameter row, ordered by name, with its key, salt, code
        /// and name. Each company whose stored salt differs from Security.EncoderKey of its code
        /// and salt has its key nulled and its relationship rows blocked in the database. The
        /// returned objects are not changed, so they still carry the key read before clearing.
        /// </summary>
        public List<EmpresaAtivacaoConfiguracao> GetChavesAtivacoes()
        {
            string sql = "SELECT en.ent01_id Id " +
                ",pe.sis08_chaveativacao ChaveAtivacao " +
                ",pe.sis08_chaveativacaosalt ChaveAtivacaoSalt " +
                ",en.ent01_codigo Codigo " +
                ",en.ent01_nome Nome " +
                "FROM dbo.sis08_parametrosempresas pe " +
                "INNER JOIN dbo.ent01_entidades en ON en.ent01_id = pe.ent01_empresaid " +
                "ORDER BY en.ent01_nome ";

            var lista = Query<EmpresaAtivacaoConfiguracao>(sql).ToList();

            foreach (var emp in lista)
            {
                // A null salt is passed to EncoderKey as the text "NULO", while the left side
                // compares the stored value, null included.
                if (emp?.ChaveAtivacaoSalt != Security.EncoderKey(emp.Codigo.ToString(), emp?.ChaveAtivacaoSalt ?? "NULO"))
                {
                    sql = "UPDATE dbo.sis08_parametrosempresas SET sis08_chaveativacao = NULL WHERE " +
                          "ent01_empresaid = @EmpresaId ";

                    ExecuteSqlCommand(sql, CommandType.Text, new DynamicParameters(new { EmpresaId = emp.Id }));

                    // This update has no tip01_id filter, so every relationship row of the company
                    // is blocked and deactivated, not only the 'EMP' one.
                    sql = "UPDATE dbo.rel01_ent01xtip01 SET rel01_bloqueado = 1 ,rel01_desativado = 1 WHERE " +
                          "ent01_id = @EmpresaId ";

                    ExecuteSqlCommand(sql, CommandType.Text, new DynamicParameters(new { EmpresaId = emp.Id }));
                }
            }

            return lista;
        }

        public ParametrosEmpresaRepository() : base(null)
        {
        }
    }
}
