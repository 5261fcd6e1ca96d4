/*
 * Repository for employee entities of type code "FUN". Saving normalizes the address list and
 * turns a plain password into an encrypted copy plus a salted hash. The other methods read or
 * update employee data with SQL through the base Query helpers or ExecuteSqlCommand. Password
 * checking relies on SetSenhaHash to create and store a hash for employees that have only the
 * encrypted copy. The POS lookups go from a terminal id to its company's employees, and the seller
 * lookup raises a separate exception for each way a record fails to qualify.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Dapper;

using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Entidades.Lists;
using FenteDex.BaseModels.Entidades.Proxy;
using FenteDex.BaseModels.Entidades.Proxy.POS;
using FenteDex.BaseModels.Financeiro.Proxy;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.EFModel;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.Extensions;
using System.Web.Http.OData.Query;

namespace FenteDex.Repository.Entidades
{
    public class FuncionariosRepository
        : EntidadeRepositoryBase<FuncionarioList>
    {
        #region Construtores

        public FuncionariosRepository() : base("FUN") { }
        /// <summary>
        /// Passes the given ModelDb context, possibly null, to the base constructor along with the
        /// type code.
        /// </summary>
        public FuncionariosRepository(ModelDb modelcontext = null) : base("FUN", modelcontext) { }

        #endregion

        #region Métodos


        /// <summary>
        /// Folds the current address into the address list the same way ContadoresRepository does.
        /// When a new password is present, it replaces the password with its encrypted form and
        /// sets SenhaHash.
        /// </summary>
        public override object AddOrUpdate(Entidade entity)
        {
            // Endereço
            if (entity.Enderecos == null)
            {
                entity.Enderecos = new System.Collections.Generic.List<FenteDex.BaseModels.Cadastros.Endereco>();
            } 
            if (entity.Enderecos.Any())
            {
                var _endereco = entity
                                .Enderecos
                                .FirstOrDefault(x => x.Id == entity.Endereco.Id);
                
                if (_endereco != null)
                    entity.Enderecos.Remove(_endereco);

            }
            entity.Enderecos.Add(entity.Endereco);            

            // An absent employee record or an empty password leaves Senha and SenhaHash as they
            // arrived on the entity.
            if (entity.Funcionario != null && !String.IsNullOrEmpty(entity.Funcionario.Senha))
            {
                // The plain text is captured before Senha is overwritten, because the hash has to
                // come from the plain password, not from its encrypted value.
                string senha = entity.Funcionario.Senha;

                entity.Funcionario.Senha = senha.Encrypt();

                // Crypt with SALT and HASH
                // Hash with input ("SENHA") and including with SALT
                entity.Funcionario.SenhaHash = senha.CreatePasswordHash();
            }

            // Grava
            base.AddOrUpdate(entity);
            // The base result is discarded. Callers get the same entity instance, now carrying the
            // encrypted password and the hash.
            return entity;

        }

        /// <summary>
        /// Unlike the supplier listing, the company filter is always part of the query, with single
        /// quotes in the id doubled. There is no ORDER BY of its own.
        /// </summary>
        public override ODataSource<FuncionarioList> ODataList(ODataQueryOptions<FuncionarioList> options, string empresaid, string auxiliar, string empresaAtivaId)
        {
            string empresa = empresaid?.Replace("'", "''");

            string sql = "SELECT " +
                            "vle.Id " +
                            ",vle.Codigo " +
                            ", vle.DataExclusao" +
                            ",vle.Nome " +
                            ",vle.NomeFantasia " +
                            ",vle.Cidade " +
                            ",vle.UF " +
                            ",vle.Desativado " +
                            ",vle.OperadorCaixa " +
                            ",vle.Vendedor " +
                        "FROM " +
                            "View_List_Entidades vle " +
                        "WHERE " +
                            $"vle.TipoId = '{_typeId}'" +
                            $"AND vle.ParentId = '{empresa}' ";


            if (!String.IsNullOrEmpty(auxiliar))
            {
                // auxiliar is appended verbatim as an additional SQL predicate.
                sql += "AND " + auxiliar;
            }

            return this.ToODataSource<FuncionarioList>(sql, options);
        }

        /// <summary>
        /// Checks a typed password against an employee's stored hash. funcionarioId must be a Guid
        /// string, since Guid.Parse throws otherwise. An unknown employee, or one without an
        /// encrypted password, raises an exception instead of returning false.
        /// </summary>
        public bool CheckPasswordValid(string funcionarioId, string password)
        {
            Guid funcionarioGuid = Guid.Parse(funcionarioId);
            var funcionario = ModelContext.Funcionarios.FirstOrDefault(f => f.Id == funcionarioGuid) ?? throw new Exception("Funcionário informado não existe no banco de dados!");

            if (string.IsNullOrEmpty(funcionario.Senha)) throw new Exception("Funcionário informado não possui uma senha cadastrada!");

            // When only the encrypted password exists, it is decrypted and hashed. SetSenhaHash
            // writes the hash to the database, and it is also kept on the loaded record, so later
            // checks skip this step.
            if (string.IsNullOrEmpty(funcionario.SenhaHash))
            {
                // Store the new pass-hash
                funcionario.SenhaHash = SetSenhaHash(funcionario.Id, funcionario.Senha.Decrypt());
            }

            // Check!
            var valid = password.VerifyPassword(funcionario.SenhaHash);

            return valid;
        }

        /// <summary>
        /// Resolves a registration number (matricula) to an entity id, then loads that id's
        /// selection data without a company filter. Returns null when no entity has that matricula.
        /// </summary>
        public object GetDadosFuncionarioByMatricula(string matricula)
        {
            string sql = "SELECT " +
                    "ee.ent01_id " +
                "FROM " +
                    "ent01_entidades ee " +
                "WHERE " +
                    "ee.ent01_matricula = @matricula";

            var entidadeId = QueryFirstOrDefault<Guid>(sql, new { matricula });

            // QueryFirstOrDefault<Guid> yields Guid.Empty when no row matches, which serves as the
            // not-found signal here.
            if (entidadeId != Guid.Empty)
            {

                return GetDadosFuncionarioSelecaoById(entidadeId.ToString());
            }

            return null;
        }

        /// <summary>
        /// Returns one row of selection data for an entity linked with type 'FUN': id, card, masked
        /// document, matricula, name, cargo and the cargo's manager flag. An entity without that
        /// link gives null.
        /// </summary>
        public object GetDadosFuncionarioSelecaoById(string entidadeId, String empresaId = "")
        {
            string sql = "SELECT " +
                    "ee.ent01_id Id, " +
                    "cc.cmb03_id CartaoId, " +
                    "dbo.FN_MaskCpfCnpj(ee.ent01_codigo) Codigo, " +
                    "ee.ent01_matricula Matricula, " +
                    "ee.ent01_nome Nome, " +
                    "cg.cad08_nome Cargo, " +
                    "cg.cad08_gerente Gerente " +
                "FROM " +
                    "ent01_entidades ee " +
                    "INNER JOIN rel01_ent01xtip01 re ON re.ent01_id = ee.ent01_id " +
                        "AND re.tip01_id = 'FUN' " +
                    "LEFT JOIN ent07_funcionarios ef ON ef.ent01_id = ee.ent01_id " +
                    "LEFT JOIN cad08_cargos cg ON cg.cad08_id = ef.cad08_id " +
                    "LEFT JOIN cmb03_cartoesidentfid cc ON cc.ent01_funcionarioid = ee.ent01_id " +
                "WHERE " +
                    "ee.ent01_id = @entidadeId ";
            // The default empty empresaId leaves out the company check, so the employee is found
            // under any parent.
            if (!String.IsNullOrEmpty(empresaId))
            {
                sql += " AND re.ent01_parentid = @empresaId ";
            }
            sql += " ORDER BY ee.ent01_nome ";

            // The card join, and links to several parents, can produce more than one row. Only the
            // first row is returned, as an untyped object.
            return QueryFirstOrDefault<object>(sql, new { entidadeId, empresaId });
        }

        /// <summary>
        /// Lists pending negotiation payments for a company and operator. Each row pairs an
        /// information record whose situacao is -1 with one of its payments of type 'PDP'.
        /// funcionarioid is matched with LIKE, so a pattern with % wildcards widens the match.
        /// </summary>
        public IEnumerable<PendenciaNegociacao> GetPendenciasNegociacao(string empresaid, string funcionarioid)
        {
            string sql = "SELECT " +
                    "di.dvs01_id Id, " +
                    "dp.dvs03_id PagamentoId, " +
                    "di.dvs01_codigo Codigo, " +
                    "di.dvs01_datahoramovimento Data, " +
                    "di.ent01_empresaid EmpresaId, " +
                    "di.sis06_id TransacaoId, " +
                    "dp.dvs03_valor Valor " +
                "FROM " +
                    "dvs01_informacoes di " +
                    "INNER JOIN dvs03_pagamentos dp ON dp.dvs01_id = di.dvs01_id " +
                "WHERE " +
                    "di.ent01_empresaid = @empresaid " +
                    "AND di.ent01_operadorid LIKE @funcionarioid " +
                    "AND dp.aux10_id = 'PDP' " +
                    "AND di.dvs01_situacao = -1;";

            return this.Query<PendenciaNegociacao>(sql, new { empresaid, funcionarioid });
        }

        /// <summary>
        /// Looks up a seller by any ent01_ column. campo is the column suffix (for example
        /// "matricula" queries ee.ent01_matricula), and valor is the value, passed as a parameter.
        /// </summary>
        public VendedorInfo GetVendedorInfo(string campo, string valor)
        {
            // campo becomes part of a column name, so it cannot be a parameter. It is limited to
            // letters, digits and underscores, and anything else raises ArgumentException.
            if (campo != null && !campo.All(c => char.IsLetterOrDigit(c) || c == '_'))
                throw new ArgumentException("Campo inválido.", nameof(campo));

            string sql = "SELECT " +
                    "ee.ent01_id Id, " +
                    "ee.ent01_matricula Matricula, " +
                    "ee.ent01_nome Nome, " +
                    "ef.seg02_id UsuarioId, " +
                    "su.seg02_login UsuarioNome, " +
                    "ef.ent07_vendedor Vendedor " +
                "FROM " +
                    "ent01_entidades ee " +
                    "LEFT JOIN ent07_funcionarios ef ON ef.ent01_id = ee.ent01_id " +
                    "LEFT JOIN seg02_usuarios su ON su.seg02_id = ef.seg02_id " +
                "WHERE " +
                    $"ee.ent01_{campo} = @valor";

            var vendedor = QueryFirstOrDefault<VendedorInfo>(sql, new { valor });

            // There are three distinct failures: no matching entity; an entity without a
            // funcionarios row, where the LEFT JOIN leaves Vendedor null; and an employee whose
            // vendedor flag is false.
            if (vendedor == null) throw new Exception($"Matrícula não encontrada.({valor})");
            if (vendedor.Vendedor == null) throw new Exception($"Matrícula vinculada a uma entidade que não é funcionário.({valor})");
            if (!vendedor.Vendedor.Value) throw new Exception($"Matrícula vinculada a um funcionário que não é vendedor.({valor})");

            return vendedor;
        }

        /// <summary>
        /// Lists the employees a POS terminal may offer. The terminal's PDV gives the company, the
        /// company's parameters join to active 'FUN' links under it, and only cash operators or
        /// sellers are kept, sorted by name.
        /// </summary>
        public IEnumerable<VendedorInfoPOS> GetVendedoresPOS(string terminaid)
        {
            string sql = "SELECT " +
                    "CAST(ee.ent01_id AS VARCHAR(40)) Codigo, " +
                    "ISNULL(ec.cmb03_id, '') Identfid, " +
                    "ef.ent07_operadorcaixa IsCaixeiro , " +
                    "sp.sis08_fechamentocaixacego, " +
                    "ee.ent01_nome Nome, " +
                    "ef.ent07_senha Senha, " +
                    "ef.ent07_vendedor Vendedor " +
                "FROM " +
                    "ent01_entidades ee " +
                    "INNER JOIN ent07_funcionarios ef ON ef.ent01_id = ee.ent01_id " +
                    "INNER JOIN dbo.rel01_ent01xtip01 re ON re.ent01_id = ee.ent01_id " +
                        "AND re.tip01_id = 'FUN' " +
                        "AND re.rel01_desativado = 0 " +
                    "INNER JOIN dbo.sis08_parametrosempresas sp ON sp.ent01_empresaid = re.ent01_parentid " +
                    "INNER JOIN dbo.cad05_pdvs cp ON cp.ent01_empresaid = sp.ent01_empresaid " +
                    "LEFT JOIN dbo.cmb03_cartoesidentfid ec ON ec.ent01_funcionarioid = ef.ent01_id " +
                        "AND ec.cmb03_desativado = 0 " +
                "WHERE " +
                    "cp.sis03_id = @terminaid " +
                    "AND ((ef.ent07_operadorcaixa = 1) OR (ef.ent07_vendedor = 1)) " +
                "ORDER BY " +
                    "ee.ent01_nome ASC ";

            // Identfid is '' for an employee without an active identification card. An employee
            // with several active cards appears once per card.
            return this.Query<VendedorInfoPOS>(sql, new { terminaid });
        }

        /// <summary>
        /// Finds one employee by exact name within a terminal's company, or returns null. Unlike
        /// GetVendedoresPOS, IsCaixeiro comes from the cargo's caixeiro flag, and an employee
        /// without a cargo is not found. Links are also not filtered by desativado or by the
        /// operator and seller flags.
        /// </summary>
        public VendedorInfoPOS GetVendedorInfoPOS(string terminaid, string nome)
        {
            string sql = "SELECT " +
                    "CAST(ee.ent01_id AS VARCHAR(40)) Codigo, " +
                    "cc.cad08_caixeiro IsCaixeiro , " +
                    "sp.sis08_fechamentocaixacego, " +
                    "ee.ent01_nome Nome, " +
                    "ef.ent07_senha Senha, " +
                    "ef.ent07_vendedor Vendedor " +
                "FROM " +
                    "ent01_entidades ee " +
                    "INNER JOIN ent07_funcionarios ef ON ef.ent01_id = ee.ent01_id " +
                    "INNER JOIN dbo.rel01_ent01xtip01 re ON re.ent01_id = ee.ent01_id " +
                        "AND re.tip01_id = 'FUN' " +
                    "INNER JOIN dbo.cad08_cargos cc ON cc.cad08_id = ef.cad08_id " +
                    "INNER JOIN dbo.sis08_parametrosempresas sp ON sp.ent01_empresaid = re.ent01_parentid " +
                    "INNER JOIN dbo.cad05_pdvs cp ON cp.ent01_empresaid = sp.ent01_empresaid " +
                "WHERE " +
                    "ee.ent01_nome = @nome " +
                    "AND cp.sis03_id = @terminaid";

            return QueryFirstOrDefault<VendedorInfoPOS>(sql, new { nome, terminaid });
        }

        /// <summary>
        /// Método para salvar o hash da senha no Banco de Dados
        /// </summary>
        /// <param name="entidadeid">Informe o ID do funcionario.</param>
        /// <param name="senha">Informe a senha para salvar.</param>
        /// <returns>Retorna o Hash da senha.</returns>
        public string SetSenhaHash(Guid entidadeid, string senha)
        {
            // Built with the same CreatePasswordHash extension that AddOrUpdate uses.
            string senhaHash = senha.CreatePasswordHash();

            // Only the ent07_funcionarios row of this entity changes. If no such row exists,
            // nothing is updated and the hash is still returned.
            string sql = "UPDATE " +
                            "ent07_funcionarios " +
                        "SET " +
                            $"ent07_senhahash = '{senhaHash}' " +
                        "WHERE " +
                            $"ent01_id = '{entidadeid}' ";

            ExecuteSqlCommand(sql);

            return senhaHash;
        }

        /// <summary>
        /// Método para gravar a data da última venda na tabela de FUNCIONARIOS do Banco de Dados
        /// </summary>
        /// <param name="entidadeid">Informe o ID do funcionario.</param>
        public void SetDataUltimaVenda(Guid entidadeid)
        {
            // GETDATE() takes the database server's clock, not the application's.
            string sql = "UPDATE " +
                            "ent07_funcionarios " +
                        "SET " +
                            $"ent07_dataultimavenda = GETDATE() " +
                        "WHERE " +
                            $"ent01_id = '{entidadeid}' ";

            ExecuteSqlCommand(sql);
        }

        #endregion
    }
}
