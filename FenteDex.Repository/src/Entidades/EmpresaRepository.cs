/*
 * Stores and reads company entities, meaning rows of type "EMP", together with the holding (type
 * "HLD") that owns them. One instance is shared through a lazily created singleton. The only write
 * path, AdicionarEmpresasConfiguracao, uses Entity Framework inside one database transaction. It
 * creates the holding and any missing companies with their emails, addresses and phones, then
 * advances the system configuration step and stores the client configuration, and commits only
 * after all of these succeed. The other methods are read queries in SQL over the same tables, run
 * through the base class's Query, QueryFirstOrDefault and JsonQuery helpers. Relation rows in
 * rel01_ent01xtip01 decide whether an entity is a company or a holding.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Validation;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using FenteDex.BaseModels.Auxiliares;
using FenteDex.BaseModels.Cadastros;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Entidades.Lists;
using FenteDex.BaseModels.Entidades.Proxy;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.BaseModels.Sistema;
using FenteDex.BaseModels.Sistema.Enums;
using FenteDex.Library.DataObjects.MQProxys;
using FenteDex.Library.Extensions;
using FenteDex.Repository.Sistema;

namespace FenteDex.Repository.Entidades
{
    /// <summary>
    /// É implementado um Singleton para o repositorio, logo para acessá-lo deve ser instanciado a partir de <see cref="Instance"/>
    /// </summary>    
    public class EmpresaRepository : EntidadeRepositoryBase<EmpresaList>
    {
        public EmpresaRepository()
            : base("EMP")
        {
        }

        /// <summary>
        /// Returns the single shared repository created by _instance on first access. The
        /// constructor is also public, so separate instances can still be created with new.
        /// </summary>
        public static EmpresaRepository Instance
        {
            get
            {
                return _instance.Value;
            }
        }
        /// <summary>
        /// Atualiza o banco de dados com as empresas cadastradas anteriormente
        /// </summary>
        /// <param name="empresas">Lista das empresas</param>
        public bool AdicionarEmpresasConfiguracao(List<EmpresaConfiguracao> empresas, bool pdvOffline = false)
        {
            // Every insert below, the configuration-step update and the client-config write run
            // before Commit. Any exception reaches one of the catch blocks, which roll back.
            using (var dbContextTransaction = ModelContext.Database.BeginTransaction())
            {
                try
                {
                    // The holding id and name come from the first entry only. Each entry's own
                    // HoldingId is used only as its EntidadeParentId.
                    var holdingData = empresas.FirstOrDefault();
                    var entidadeHolding = ModelContext.Entidades.FirstOrDefault(e => e.Id == holdingData.HoldingId);
                    // The holding entity is inserted only when no entity with that id exists. It
                    // gets code "01", person type "J" and a single "HLD" type relation.
                    if (entidadeHolding == null)
                    {
                        var ent = new Entidade()
                        {
                            Id = holdingData.HoldingId,
                            Codigo = "01",
                            Nome = holdingData.HoldingNome,
                            DataCadastro = DateTime.Now,
                            TipoPessoa = "J",
                            TiposEntidade = new List<REL01_ENT01XTIP01>()
                            {
                                new REL01_ENT01XTIP01()
                                {
                                    EntidadeId = holdingData.HoldingId,
                                    TipoId = "HLD"
                                }
                            },
                            UsuarioCadastroId = UserId ?? Guid.Parse("966089e4-98ef-45c3-bed6-f959edf279fe")
                        };

                        // Inside this branch entidadeHolding is null, so the entity is always
                        // marked Added.
                        ModelContext.Entry(ent).State = entidadeHolding != null ? EntityState.Modified : EntityState.Added;
                    }

                    foreach (var emp in empresas)
                    {
                        // A company whose id already exists is skipped entirely, so its emails,
                        // addresses and phones are not updated.
                        var entidade = ModelContext.Entidades.FirstOrDefault(e => e.Id == emp.Id);
                        if (entidade == null)
                        {
                            var ent = new Entidade()
                            {
                                Id = emp.Id,
                                Codigo = emp.Codigo.RemoveSpecialChars(),
                                DataCadastro = DateTime.Now,
                                Nome = emp.Nome,
                                NomeFantasia = emp.NomeFantasia,
                                RamoAtividadeId = 6, //padrão Tecnologia da informação
                                TipoPessoa = "J",
                                TiposEntidade = new List<REL01_ENT01XTIP01>()
                                {
                                    new REL01_ENT01XTIP01()
                                    {
                                        Bloqueado = false,
                                        DataBloqueio = null,
                                        DataDesativacao = null,
                                        Desativado = false,
                                        EntidadeId = emp.Id,
                                        EntidadeParentId = emp.HoldingId,
                                        TipoId = "EMP"
                                    }
                                },
                                UsuarioCadastroId = UserId ?? Guid.Parse("966089e4-98ef-45c3-bed6-f959edf279fe")
                            };

                            foreach (var mail in emp.Emails)
                            {
                                if (ent.Emails == null)
                                {
                                    ent.Emails = new List<Email>();
                                }

                                if (!string.IsNullOrEmpty(mail.Endereco))
                                {
                                    foreach (var mailSplit in mail.Endereco.Split(';'))
                                    {
                                        if (!string.IsNullOrEmpty(mailSplit))
                                        {
                                            ent.Emails.Add(new Email()
                                            {
                                                Endereco = mailSplit,
                                                Principal = !ent.Emails.Any()
                                            });
                                        }
                                    }
                                }
                            }

                            foreach (var ender in emp.Enderecos)
                            {
                                if (ent.Enderecos == null)
                                {
                                    ent.Enderecos = new List<Endereco>();
                                }

                                // Loads every city into memory and compares each name, with
                                // special characters removed, against CidadeNome as received. When
                                // no name matches, a fixed fallback CidadeId is used.
                                var cidade = ModelContext.Cidades.Select(c => c).ToList().Where(l => { return l.Nome.RemoveSpecialChars() == ender.CidadeNome; }).FirstOrDefault();
                                ent.Enderecos.Add(new Endereco()
                                {
                                    Bairro = ender.Bairro,
                                    Cep = ender.Cep,
                                    CidadeId = cidade != null ? cidade.Id : 5218805,
                                    Complemento = ender.Complemento,
                                    Logradouro = ender.Logradouro,
                                    Numero = ender.Numero,
                                    Principal = !ent.Enderecos.Any()
                                });
                            }

                            // Phones with an empty number are skipped, and the number is stored
                            // with special characters removed. The first phone stored is
                            // Principal.
                            foreach (var tel in emp.Telefones)
                            {
                                if (!string.IsNullOrEmpty(tel.Numero))
                                {
                                    if (ent.Telefones == null)
                                    {
                                        ent.Telefones = new List<Telefone>();
                                    }

                                    ent.Telefones.Add(new Telefone()
                                    {
                                        Contato = tel.Contato,
                                        Numero = tel.Numero.RemoveSpecialChars(),
                                        Principal = !ent.Telefones.Any(),
                                        TipoId = tel.TipoId
                                    });
                                }
                            }

                            // Here too entidade is null, so the new company is always marked
                            // Added.
                            ModelContext.Entry(ent).State = entidade != null ? EntityState.Modified : EntityState.Added;
                        }
                    }
                    // Writes the holding and the companies first. A failure in the
                    // configuration-step update or the client-config write below is still caught
                    // and rolls these rows back.
                    this.ModelContext.SaveChanges();
                    using (var psr = new ParametrosEmpresaRepository())
                    {
                        psr.AtualizaPassoConfiguracaoSistema(PassoConfiguracaoEnum.Empresa);
                    }
                    var assembly = Assembly.GetExecutingAssembly();
                    // Records the holding as the client. The version is the version of the
                    // executing assembly, and ServerCloud is the inverse of pdvOffline.
                    SistemaRepository.Instance.SetAppConfigCliente(new Library.DataObjects.Config.ClienteConfig()
                    {
                        Id = holdingData.HoldingId,
                        Name = holdingData.HoldingNome,
                        Version = assembly.GetName().Version.ToString(),
                        ServerCloud = !pdvOffline
                    });
                    dbContextTransaction.Commit();
                    return true;
                }
                catch (DbEntityValidationException e)
                {
                    dbContextTransaction.Rollback();
                    // Flattens the validation errors of every entity into one newline-separated
                    // message for the rethrown exception.
                    var message = e.EntityValidationErrors.SelectMany(x => x.ValidationErrors).Select(x => x.ErrorMessage);
                    throw new Exception(string.Join("\n", message));
                }
                catch (DbUpdateException errD)
                {
                    dbContextTransaction.Rollback();
                    throw new Exception(errD.FullMessageException());
                }
                catch (Exception err)
                {
                    dbContextTransaction.Rollback();
                    throw new Exception(err.FullMessageException());
                }
            }
        }

        /// <summary>
        /// Retorna o ambiente de emissão das notas no webservice da SEFAZ
        /// </summary>
        /// <param name="empresaId">Identificador da empresa</param>
        public string GetAmbienteDFePorModelo(string empresaId)
        {
            // Reads the homologation-environment flag from the company's fiscal parameters row,
            // with the company id bound as a parameter.
            var sql = @"SELECT pf.ent03_ambientehomologacaodfe AmbienteHomologacaoDFe FROM ent03_parametrosfiscais pf WHERE pf.ent01_id = @empresaId";
            return QueryFirstOrDefault<string>(sql, new { empresaId });
        }

        public string GetArquivoDigitalBase64(int arquivoId)
        {
            // Id 0 is rejected before the lookup. For any other id, the result is the stored
            // Arquivo, or null when no GuardaDocumentos row has that id.
            if (arquivoId == 0)
            {
                throw new Exception("Parâmetros não informados!");
            }
            var arquivo = ModelContext.GuardaDocumentos.FirstOrDefault(g => g.Id == arquivoId)?.Arquivo;
            return arquivo ?? null;
        }

        /// <summary>
        /// Retorna o Certificado Digital A1 em base64 da empresa informada!
        /// </summary>
        /// <param name="empresaId">Identificador da empresa</param>
        public string GetCertificadoDigitalBase64(string empresaId, string certificadoSenha)
        {
            if (string.IsNullOrEmpty(empresaId) || string.IsNullOrEmpty(certificadoSenha))
            {
                throw new Exception("Parâmetros não informados!");
            }
            // Guid.Parse throws FormatException on a malformed id, before the numbered checks
            // below run. Check (1) rejects the empty GUID and check (2) rejects an id with no
            // fiscal parameters row.
            var empresaGuid = Guid.Parse(empresaId);
            if (Guid.Empty == empresaGuid)
            {
                throw new Exception("Empresa inválida (1)!");
            }
            var empresa = ModelContext.EntidadeParametrosFiscais.FirstOrDefault(e => e.Id == empresaGuid);
            if (empresa == null)
            {
                throw new Exception("Empresa inválida (2)!");
            }
            else if (empresa.CertificadoSenha != certificadoSenha.Encrypt())
            {
                throw new Exception("A senha informada é inválida!");
            }
            return empresa.Certificado;
        }

        public AtivacaoEmpresaInfo GetEmpresaAtivacaoTpplus(string codigo, bool pdvOffline = false)
        {
            if (string.IsNullOrEmpty(codigo))
            {
                throw new Exception("Parâmetros não informados!");
            }
            // The code is stripped of special characters before the lookup, so a masked CNPJ and a
            // bare digit string match the same company.
            codigo = codigo.RemoveSpecialChars().Trim();
            // Finds only non-deactivated "EMP" companies and joins the parent entity to get the
            // holding name. Ativado is always returned as 1. With no match, "Empresa não
            // localizada!" is thrown.
            var where = "SELECT ee.ent01_id Id ,1 Ativado ,ee.ent01_codigo Codigo ,re.ent01_parentid HoldingId ,ee2.ent01_nome HoldingNome ,ee.ent01_nome Nome ,ee.ent01_nomeFantasia NomeFantasia FROM dbo.ent01_entidades ee INNER JOIN dbo.rel01_ent01xtip01 re ON re.ent01_id = ee.ent01_id AND re.tip01_id = 'EMP' INNER JOIN ent01_entidades ee2 ON ee2.ent01_id = re.ent01_parentid WHERE ee.ent01_codigo = @codigo AND re.rel01_desativado = 0";
            var empresa = QueryFirstOrDefault<AtivacaoEmpresaInfo>(where, new { codigo }) ?? throw new Exception("Empresa não localizada!");
            // Three further queries fill in only the principal addresses, emails and phones of the
            // company found.
            var queryEnd = $"{Endereco.GetSqlQuery(true)} WHERE ce.ent01_id = '{empresa.Id}' AND ce.cad02_principal = 1 ";
            empresa.Enderecos = Query<Endereco>(queryEnd).ToList();
            var queryMail = $"{Email.GetSqlQuery()} WHERE ce.ent01_id = '{empresa.Id}' AND ce.cad04_principal = 1 ";
            empresa.Emails = Query<Email>(queryMail).ToList();
            var queryTel = $"{Telefone.GetSqlQuery()} WHERE ct.ent01_id = '{empresa.Id}' AND ct.cad03_principal = 1 ";
            empresa.Telefones = Query<Telefone>(queryTel).ToList();
            return empresa;
        }

        public object GetDadosResumidoEmpresaPorId(Guid empresaId)
        {
            // The inner joins require a principal address whose city and state exist, so without
            // one no row comes back and null is returned. Phone and IE (the document of type 'IE')
            // are optional, through left joins.
            var sqlQuery = @"SELECT UPPER(ee.ent01_nome) AS Nome ,dbo.FN_MaskCpfCnpj(ee.ent01_codigo) AS CNPJ ,ed.ent02_numero AS IE ,CONCAT(UPPER(ce.cad02_logradouro), ', ', ce.cad02_numero) AS Logradouro ,UPPER(ce.cad02_bairro) AS Bairro ,ce.cad02_complemento AS Complemento ,UPPER(ac.aux02_nome) AS Cidade ,ae.aux01_sigla AS UF ,ct.cad03_numero AS Telefone FROM dbo.ent01_entidades ee INNER JOIN dbo.cad02_enderecos ce ON ce.ent01_id = ee.ent01_id AND ce.cad02_principal = 1 INNER JOIN dbo.aux02_cidades ac ON ac.aux02_id = ce.aux02_id INNER JOIN dbo.aux01_estados ae ON ae.aux01_id = ac.aux01_id LEFT JOIN dbo.cad03_telefones ct ON ct.ent01_id = ee.ent01_id AND ct.cad03_principal = 1 LEFT JOIN dbo.ent02_documentos ed ON ed.ent01_id = ee.ent01_id AND ed.tip02_id = 'IE' WHERE " + string.Format("ee.ent01_id = '{0}'", empresaId);
            return Query<object>(sqlQuery).FirstOrDefault();
        }

        public List<EntidadeEmailTelefone> GetEmailsTelefonesEmpresa(string empresaId)
        {
            if (string.IsNullOrWhiteSpace(empresaId))
            {
                throw new ArgumentException("ID da empresa não pode estar vazio.", nameof(empresaId));
            }
            // Returns the principal email and the phones flagged as WhatsApp. The left joins give
            // one row per matching phone, or one row with null columns when none exist. An id that
            // is not an "EMP" entity gives an empty list.
            var sqlQuery = "SELECT " +
                "el.cad04_endereco Email" +
                ",tl.cad03_numero Telefone " +
                "FROM " +
                "ent01_entidades en " +
                "INNER JOIN rel01_ent01xtip01 re ON re.ent01_id = en.ent01_id AND re.tip01_id = 'EMP' " +
                "LEFT JOIN cad04_emails el ON el.ent01_id = en.ent01_id AND el.cad04_principal = 1 " +
                "LEFT JOIN cad03_telefones tl ON tl.ent01_id = en.ent01_id AND tl.cad03_whatsapp = 1 " +
                "WHERE " +
                "en.ent01_id = @empresaId";
            return Query<EntidadeEmailTelefone>(sqlQuery, new { empresaId }).ToList();
        }

        /// <summary>
        /// Retorna todas as empresas com o serie e certificado preenchido
        /// </summary>
        public IEnumerable<string> GetEmpresasAtivasDFe()
        {
            // Lists ids, as text, of active companies whose fiscal parameters have both a
            // certificate and an NF-e series.
            var sql = @"SELECT CAST(pf.ent01_id AS VARCHAR(40)) FROM ent03_parametrosfiscais pf INNER JOIN rel01_ent01xtip01 re ON re.ent01_id = pf.ent01_id WHERE pf.ent03_certificado IS NOT NULL AND pf.ent03_serienfe IS NOT NULL AND re.tip01_id = 'EMP' AND re.rel01_desativado = 0";
            return Query<string>(sql);
        }

        public List<EmpresaConfiguracao> GetEmpresasConfiguradas()
        {
            // Returns non-deactivated companies with the CNPJ masked, ordered by the unmasked
            // code. AberFechAutoCaixaTesouraria comes from the company parameters row when one
            // exists.
            var sql = @"SELECT dbo.FN_MaskCpfCnpj(ee.ent01_codigo) Codigo,ee.ent01_id Id,ee.ent01_nome Nome ,ee.ent01_nomeFantasia NomeFantasia ,rex.ent01_parentid HoldingId ,spe.sis08_aberfechautocaixatesouraria AberFechAutoCaixaTesouraria FROM ent01_entidades ee INNER JOIN rel01_ent01xtip01 rex ON rex.ent01_id = ee.ent01_id AND rex.tip01_id = 'EMP' LEFT JOIN cad02_enderecos ce ON ce.ent01_id = ee.ent01_id AND ce.cad02_principal = 1 LEFT JOIN ent03_parametrosfiscais epf ON epf.ent01_id = ee.ent01_id LEFT JOIN sis08_parametrosempresas spe ON ee.ent01_id = spe.ent01_empresaid WHERE rex.rel01_desativado = 0 ORDER BY ee.ent01_codigo ASC";
            return Query<EmpresaConfiguracao>(sql).ToList();
        }

        public string GetHoldingIdConfigurada()
        {
            // Returns the id, as a 36-character string, of the first entity with an "HLD"
            // relation.
            var sql = @"SELECT CONVERT(nvarchar(36), rex.ent01_id) FROM rel01_ent01xtip01 rex WHERE rex.tip01_id = 'HLD' ";
            return Query<string>(sql).FirstOrDefault();
        }

        public EmpresaInfo GetInfo(Guid id)
        {
            // isHolding is true only when the id has an "HLD" relation. Without that row the query
            // yields no value and the entity is treated as a company.
            var isHolding = QueryFirstOrDefault<bool>($"SELECT 1 FROM rel01_ent01xtip01 WHERE ent01_id = '{id}' AND tip01_id = 'HLD' ");
            var sqlQuery = Entidade.GetEmpresaInfoSqlQuery(false, isHolding);
            // In the query template, {0} becomes a join that limits results to companies linked to
            // the current user. The root user gets no restriction.
            if (UserId != RootId)
            {
                sqlQuery = sqlQuery.Replace("{0}", $"INNER JOIN rel11_seg01xseg02xent01 rsxx ON ee.ent01_id = rsxx.ent01_empresaid AND rsxx.seg02_id = '{UserId}' ");
            }
            else
            {
                sqlQuery = sqlQuery.Replace("{0}", "");
            }
            // {1} adds the id filter, with a leading " AND " only for a company. For a company
            // with id X it becomes " AND  ee.ent01_id = 'X' ".
            sqlQuery = sqlQuery.Replace("{1}", $"{(isHolding ? "" : " AND ")} ee.ent01_id = '{id}' ");
            // {2} adds WITHOUT_ARRAY_WRAPPER, so the JSON result is a single object that JsonQuery
            // reads as one EmpresaInfo.
            sqlQuery = sqlQuery.Replace("{2}", ", WITHOUT_ARRAY_WRAPPER");
            return JsonQuery<EmpresaInfo>(sqlQuery);
        }

        public IEnumerable<EmpresaCombo> GetListByUsuario(Guid userid)
        {
            // Lists non-excluded companies and holdings. A holding shows its name. A company shows
            // its alias, or its trade name when the alias is null, in upper case followed by the
            // masked CNPJ in parentheses. For example, trade name "Loja" with no alias gives "LOJA
            // (" plus the masked code plus ")".
            var sql = "SELECT ee.ent01_id Id, IIF(re.tip01_id = 'HLD', 1, 0) Holding, re.ent01_parentid HoldingId, IIF(re.tip01_id = 'HLD', ee.ent01_nome, CONCAT (UPPER (ISNULL (ee.ent01_alias, ee.ent01_nomeFantasia)), ' (', dbo.FN_MaskCpfCnpj (ee.ent01_codigo), ')')) NomeFantasia FROM dbo.ent01_entidades ee INNER JOIN dbo.rel01_ent01xtip01 re ON re.ent01_id = ee.ent01_id AND re.tip01_id IN ('EMP', 'HLD') AND re.rel01_dataexclusao IS NULL ";
            // Users other than root only see entities linked to them through
            // rel11_seg01xseg02xent01.
            if (userid != RootId)
            {
                sql += "INNER JOIN dbo.rel11_seg01xseg02xent01 rs ON rs.ent01_empresaid = ee.ent01_id WHERE " + $"rs.seg02_id = '{userid}' ";
            }
            return Query<EmpresaCombo>(sql);
        }

        public string GetLogoImpressao(string codigo)
        {
            // Matches the entity code exactly as passed, without removing special characters, and
            // returns the print logo from its fiscal parameters.
            var sqlQuery = "SELECT epf.ent03_logoimpressao FROM ent01_entidades ee INNER JOIN ent03_parametrosfiscais epf ON epf.ent01_id = ee.ent01_id WHERE ee.ent01_codigo = @codigo";
            return QueryFirstOrDefault<string>(sqlQuery, new { codigo });
        }

        /// <summary>
        /// Retorna os status do emissor
        /// </summary>
        public EmpresaStatus GetStatus(string id)
        {
            // Counts are split by model (55 NF-e, 57 CT-e, 58 MDF-e, 65 NFC-e) and by situacao (-1
            // contingency, 6 failure, 0 pending). ProvedorEmail keeps the text from '@' on: a
            // 15-character address with '@' at position 4 gives its last 12 characters. The result
            // is null when the company has no fiscal parameters row.
            var sql = "SELECT CAST(ep.ent01_id AS VARCHAR(40)) Id, en.ent01_codigo Codigo, ep.ent03_ambientehomologacaodfe DFeEmHomologacao, ep.ent03_certificadovalidade Cetificado_ExpiraEm, ep.ent03_crt CRT, RIGHT(si.sis08_emailendereco, LEN(si.sis08_emailendereco) - CHARINDEX('@', si.sis08_emailendereco) + 1) ProvedorEmail, MAX(di.dfe01_datahoraemissao) DFeDataHora, SUM (IIF((di.dfe01_modelo = '57' AND di.dfe01_situacao = -1), 1, 0)) CTeCountContingencia, SUM (IIF((di.dfe01_modelo = '57' AND di.dfe01_situacao = 6), 1, 0)) CTeCountFalha, SUM (IIF((di.dfe01_modelo = '57' AND di.dfe01_situacao = 0), 1, 0)) CTeCountPendencia, SUM (IIF((di.dfe01_modelo = '58' AND di.dfe01_situacao = -1), 1, 0)) MDFeCountContingencia, SUM (IIF((di.dfe01_modelo = '58' AND di.dfe01_situacao = 6), 1, 0)) MDFeCountFalha, SUM (IIF((di.dfe01_modelo = '58' AND di.dfe01_situacao = 0), 1, 0)) MDFeCountPendencia, SUM (IIF((di.dfe01_modelo = '55' AND di.dfe01_situacao = -1), 1, 0)) NFeCountContingencia, SUM (IIF((di.dfe01_modelo = '55' AND di.dfe01_situacao = 6), 1, 0)) NFeCountFalha, SUM (IIF((di.dfe01_modelo = '55' AND di.dfe01_situacao = 0), 1, 0)) NFeCountPendencia, SUM (IIF((di.dfe01_modelo = '65' AND di.dfe01_situacao = -1), 1, 0)) NFCeCountContingencia, SUM (IIF((di.dfe01_modelo = '65' AND di.dfe01_situacao = 6), 1, 0)) NFCeCountFalha, SUM (IIF((di.dfe01_modelo = '65' AND di.dfe01_situacao = 0), 1, 0)) NFCeCountPendencia FROM dbo.ent03_parametrosfiscais ep INNER JOIN dbo.ent01_entidades en ON en.ent01_id = ep.ent01_id LEFT JOIN dbo.dfe01_informacoes di ON di.ent01_empresaid = ep.ent01_id AND di.dfe01_situacao IN (-1, 0, 6) LEFT JOIN sis08_parametrosempresas si ON si.ent01_empresaid = ep.ent01_id WHERE ep.ent01_id = @id GROUP BY ep.ent01_id, en.ent01_codigo, ep.ent03_ambientehomologacaodfe, ep.ent03_seriecte, ep.ent03_seriemdfe, ep.ent03_serienfe, ep.ent03_serienfce, ep.ent03_ambientehomologacaodfe, ep.ent03_certificadovalidade, ep.ent03_crt, si.sis08_emailendereco;";
            // The id is bound as a parameter, and the single grouped row is mapped to
            // EmpresaStatus.
            return QueryFirstOrDefault<EmpresaStatus>(sql, new { id });
        }

        /// <summary>
        /// Valida se os parâmetros de e-mail da empresa foram configurados corretamente.
        /// </summary>
        /// <returns>true se válido; caso contrário, lança exceção.</returns>
        public bool ValidarConfiguracoesEmail(EmpresaInfo empresaInfo)
        {
            if (empresaInfo == null)
            {
                throw new ArgumentNullException(nameof(empresaInfo));
            }
            // Type 0, the classic server, needs only address and password. Types 1 and 2 also need
            // a client id and a client secret. Any other value throws, so the method returns true
            // or throws and never returns false.
            if (empresaInfo.TipoServidorEmail == 0)
            {
                if (string.IsNullOrWhiteSpace(empresaInfo.EmailEndereco) || string.IsNullOrWhiteSpace(empresaInfo.EmailSenha))
                {
                    throw new InvalidOperationException("Os parâmetros de e-mail da empresa (endereço e senha) não foram configurados corretamente para servidor clássico.");
                }
            }
            else if (empresaInfo.TipoServidorEmail == 1 || empresaInfo.TipoServidorEmail == 2)
            {
                if (string.IsNullOrWhiteSpace(empresaInfo.EmailEndereco) || string.IsNullOrWhiteSpace(empresaInfo.EmailSenha) || string.IsNullOrWhiteSpace(empresaInfo.EmailClientSecret) || string.IsNullOrWhiteSpace(empresaInfo.EmailClientId))
                {
                    // Only types 1 and 2 reach this line, so 1 is named Gmail and 2 is named
                    // Outlook.
                    var servidorTipo = empresaInfo.TipoServidorEmail == 1 ? "Gmail" : "Outlook";
                    throw new InvalidOperationException($"Os parâmetros de e-mail da empresa (endereço, senha, Client ID e Client Secret) não foram configurados corretamente para servidor {servidorTipo}.");
                }
            }
            else
            {
                throw new InvalidOperationException($"Tipo de servidor de e-mail '{empresaInfo.TipoServidorEmail}' não é suportado.");
            }
            return true;
        }

        /// <summary>
        /// Lazy&lt;T&gt; with the default mode runs the factory once, on the first read of
        /// Instance, even when several threads read it at the same time.
        /// </summary>
        private static readonly Lazy<EmpresaRepository> _instance = new Lazy<EmpresaRepository>(() => new EmpresaRepository());
    }
}
