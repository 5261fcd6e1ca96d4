/*
 * Maps the application's whole SQL Server schema for Entity Framework 6 and fills in the base
 * context's hooks for creating, seeding, upgrading and recording the database. The constructor
 * installs a migrate-to-latest initializer, OnModelCreating registers one configuration object per
 * mapped type, and the DbSet properties expose those types to queries. CreateDbScripts runs the
 * server security scripts and the spt_values copy before the base class's own scripts, while
 * SeedingData loads embedded JSON resources in a fixed sequence inside a single try block. Raw
 * SQL, sent through the inherited Query, QueryFirstOrDefault and ExecuteSqlCommand helpers with
 * Dapper DynamicParameters, fixes missing password hashes, keeps the system information row
 * current, queues Hangfire job rows with a duplicate check, and sets session context values.
 */
namespace FenteDex.EFModel
{
    using Dapper;
    using System;
    using System.Data;
    using System.Data.Common;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Data.SqlClient;
    using System.Configuration;
    using System.Diagnostics;
    using System.Linq;
    using FenteDex.BaseModels.Seguranca;
    using FenteDex.BaseModels;
    using FenteDex.EFConfiguration.Auxiliares;
    using FenteDex.Library.Extensions;
    using FenteDex.Library.Converters;
    using FenteDex.BaseModels.Auditoria;
    using FenteDex.BaseModels.Auxiliares;
    using FenteDex.BaseModels.Cadastros;
    using FenteDex.BaseModels.Combustiveis;
    using FenteDex.BaseModels.ConhecimentoTransporte;
    using FenteDex.BaseModels.DocumentosComplementares;
    using FenteDex.BaseModels.DocumentosFiscais;
    using FenteDex.BaseModels.DocumentosVendas;
    using FenteDex.BaseModels.Entidades;
    using FenteDex.BaseModels.Estoques;
    using FenteDex.BaseModels.Financeiro;
    using FenteDex.BaseModels.LivrosFiscais;
    using FenteDex.BaseModels.Produtos;
    using FenteDex.BaseModels.Produtos.Enums.Brindes;
    using FenteDex.BaseModels.Relacionamentos;
    using FenteDex.BaseModels.Sistema;
    using FenteDex.BaseModels.Tipos;
    using FenteDex.EFConfiguration;
    using FenteDex.EFConfiguration.Auditoria;
    using FenteDex.EFConfiguration.Cadastros;
    using FenteDex.EFConfiguration.Combustiveis;
    using FenteDex.EFConfiguration.ConhecimentoTransporte;
    using FenteDex.EFConfiguration.DocumentosComplementares;
    using FenteDex.EFConfiguration.DocumentosVendas;
    using FenteDex.EFConfiguration.Entidades;
    using FenteDex.EFConfiguration.Enums;
    using FenteDex.EFConfiguration.Estoques;
    using FenteDex.EFConfiguration.Financeiro;
    using FenteDex.EFConfiguration.LivrosFiscais;
    using FenteDex.EFConfiguration.Produtos;
    using FenteDex.EFConfiguration.Relacionamentos;
    using FenteDex.EFConfiguration.Seguranca;
    using FenteDex.EFConfiguration.Sistema;
    using FenteDex.EFConfiguration.Tipos;
    using FenteDex.EFConfiguration.DocumentosFiscais;
    using FenteDex.Library.DataObjects.Config;
    using FenteDex.BaseModels.CentralMensagens.Enums;
    using FenteDex.EFLibrary.BaseObjects;
    using FenteDex.EFLibrary.Extensions;
    using FenteDex.Library.DataObjects;

    /// <summary>
    /// EF6 reads this attribute from the context type and uses ModelDbConfiguration as the
    /// code-based configuration for every instance of ModelDb, so provider and execution settings
    /// live there rather than in this class.
    /// </summary>
    [DbConfigurationType(typeof(ModelDbConfiguration))]
    public class ModelDb : ModelDbBase
    {
        /// <summary>
        /// Chains to the parameterless base constructor first; everything specific to this context
        /// happens in the initializer registration that follows.
        /// </summary>
        public ModelDb() : base()
        {
            // EF6 keeps one initializer per context type for the whole app domain, so setting it
            // in every constructor just replaces it with an equivalent one; it runs when the
            // context is first used and applies any migrations from Migrations.Configuration that
            // the database lacks.
            Database.SetInitializer(new MigrateDatabaseToLatestVersion<ModelDb, Migrations.Configuration>());
        }

        #region [ GESTÃO DATABASE ]

        /// <summary>
        /// Resolves a named SELECT script to the text of an embedded .sql resource, picking the
        /// dialect folder from the provider of the session's connection string and passing the
        /// built name to GetResourceContentString.
        /// </summary>
        public override string GetSelect(string select)
        {
            // The connection string entry is looked up by the name held in
            // ModelDbConnectionFactory.SessionInfo.CnnStrName; if no entry has that name the
            // indexer yields null and the next line throws a NullReferenceException, so the name
            // must exist in the configuration file.
            var connectionString = ConfigurationManager.ConnectionStrings[ModelDbConnectionFactory.SessionInfo.CnnStrName];
            var providerName = connectionString.ProviderName;
            string assemblyName = GetType().Assembly.GetName().Name;
            // Only the exact provider string "MySql.Data.MySqlClient" selects the MySql folder;
            // every other provider, including an empty or differently cased one, falls through to
            // SqlServer.
            string folder = providerName == "MySql.Data.MySqlClient" ? "MySql" : "SqlServer";

            // For an assembly named A, a SqlServer provider and select "ClientesAtivos", the
            // resource requested is "A.Scripts.Selects.SqlServer.clientesativos.sql"; the script
            // name is lowercased, so the embedded file names must be lowercase too.
            return GetResourceContentString(string.Concat(assemblyName, ".Scripts.Selects.", folder, ".", select.ToLower(), ".sql"));
        }

        /// <summary>
        /// Fills in password hashes for users that lack one: it reads each such user's stored
        /// encrypted password, decrypts it, hashes the plain text and writes the hash back row by
        /// row.
        /// </summary>
        protected override void PosUpdate(string dbversion)
        {
            // Selects only users whose hash is NULL or empty, so a user converted once is not
            // picked again and running this again only touches rows still missing a hash.
            var usuarios = Query<Usuario>("SELECT su.seg02_id, su.seg02_senha FROM dbo.seg02_usuarios su WHERE su.seg02_senhahash IS NULL OR su.seg02_senhahash = ''");

            foreach (var usuario in usuarios)
            {
                // The decrypted plain-text password exists only in this local for the time it
                // takes to build the hash; it is never written back.
                var senha = StringExtensions.Decrypt(usuario.Senha);
                // The hash is stored on the materialised object only so it can be read back into
                // the UPDATE parameters on the next line.
                usuario.SenhaHash = SecurityExtensions.CreatePasswordHash(senha);

                // Each user gets its own UPDATE keyed by seg02_id; this method opens no
                // transaction, so if one row fails, the users updated before it keep their new
                // hash.
                var parameters = new DynamicParameters(new { senhaHash = usuario.SenhaHash, id = usuario.Id });
                ExecuteSqlCommand("UPDATE seg02_usuarios SET seg02_senhahash = @senhaHash WHERE seg02_id = @id", CommandType.Text, parameters);
            }
        }

        #endregion

        #region [ CRIAÇÃO DO BANCO ]

        /// <summary>
        /// Runs this context's own creation steps before handing over to the base: the server-level
        /// security scripts first, then the spt_values copy, then the base scripts.
        /// </summary>
        protected override void CreateDbScripts(System.Reflection.Assembly assembly = null)
        {
            // Whatever assembly the caller passed is replaced with the one containing this method,
            // so the base class always looks for its creation scripts in this assembly.
            assembly = System.Reflection.Assembly.GetExecutingAssembly();
            SecurityScripts();
            CreateSptValues();
            // Called last, so the base scripts can rely on the local spt_values table already
            // existing when its copy succeeded.
            base.CreateDbScripts(assembly);
        }

        /// <summary>
        /// Returns the same provider name regardless of the configured connection string, unlike
        /// GetSelect, which reads the provider from configuration.
        /// </summary>
        public override string GetProvider() => "SqlClient";

        /// <summary>
        /// Builds the EF model by setting the default schema, applying the shared conventions and
        /// then registering one EntityTypeConfiguration per mapped type, grouped by functional
        /// area.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Tables whose configuration sets no schema of its own are created and queried under
            // DefaultSchema, the same schema that the raw SQL in UpdateSystemInfo puts in front of
            // sis00_informacoesdosistema.
            modelBuilder.HasDefaultSchema(DefaultSchema);

            // Applies the shared conventions from the OnModelCreatingBasicStandard extension
            // before any type-specific configuration, so the per-type settings added below come
            // after those conventions are in place.
            modelBuilder.OnModelCreatingBasicStandard();

            #region [ AUDITORIA ]

            // Each configuration class carries the table, key, column and relationship mapping for
            // one type; adding a new table means writing a configuration and registering it in the
            // matching region here, plus a migration for the schema change.
            modelBuilder.Configurations.Add(new AUD01Configuration());
            modelBuilder.Configurations.Add(new AUD02Configuration());

            #endregion

            #region [ AUXILIARES ]

            // Auxiliary lookup tables; several of these are filled by SeedingData from JSON
            // resources, so their mappings must accept the columns present in those files.
            modelBuilder.Configurations.Add(new AUX01Configuration());
            modelBuilder.Configurations.Add(new AUX02Configuration());
            modelBuilder.Configurations.Add(new AUX03Configuration());
            modelBuilder.Configurations.Add(new AUX04Configuration());
            modelBuilder.Configurations.Add(new AUX05Configuration());
            modelBuilder.Configurations.Add(new AUX06Configuration());
            modelBuilder.Configurations.Add(new AUX07Configuration());
            modelBuilder.Configurations.Add(new AUX08Configuration());
            modelBuilder.Configurations.Add(new AUX09Configuration());
            modelBuilder.Configurations.Add(new AUX10Configuration());
            modelBuilder.Configurations.Add(new AUX11Configuration());
            modelBuilder.Configurations.Add(new AUX12Configuration());
            modelBuilder.Configurations.Add(new AUX13Configuration());
            modelBuilder.Configurations.Add(new AUX14Configuration());
            modelBuilder.Configurations.Add(new AUX15Configuration());
            modelBuilder.Configurations.Add(new AUX16Configuration());
            modelBuilder.Configurations.Add(new AUX17Configuration());
            modelBuilder.Configurations.Add(new AUX18Configuration());
            modelBuilder.Configurations.Add(new AUX19Configuration());

            #endregion

            #region [ CADASTROS ]

            // Registration order within the model builder does not decide table creation order; EF
            // works out dependencies from the relationships the configurations declare.
            modelBuilder.Configurations.Add(new CAD01Configuration());
            modelBuilder.Configurations.Add(new CAD02Configuration());
            modelBuilder.Configurations.Add(new CAD03Configuration());
            modelBuilder.Configurations.Add(new CAD04Configuration());
            modelBuilder.Configurations.Add(new CAD05Configuration());
            modelBuilder.Configurations.Add(new CAD06Configuration());
            modelBuilder.Configurations.Add(new CAD07Configuration());
            modelBuilder.Configurations.Add(new CAD08Configuration());
            modelBuilder.Configurations.Add(new CAD09Configuration());
            modelBuilder.Configurations.Add(new CAD10Configuration());
            modelBuilder.Configurations.Add(new CAD11Configuration());
            modelBuilder.Configurations.Add(new CAD12Configuration());
            modelBuilder.Configurations.Add(new CAD13Configuration());
            modelBuilder.Configurations.Add(new CAD14Configuration());

            #endregion

            #region [ COMBUSTIVEIS ]

            modelBuilder.Configurations.Add(new CMB01Configuration());
            modelBuilder.Configurations.Add(new CMB02Configuration());
            modelBuilder.Configurations.Add(new CMB03Configuration());
            modelBuilder.Configurations.Add(new CMB04Configuration());
            modelBuilder.Configurations.Add(new CMB05Configuration());
            modelBuilder.Configurations.Add(new CMB06Configuration());
            modelBuilder.Configurations.Add(new CMB07Configuration());
            modelBuilder.Configurations.Add(new CMB08Configuration());
            modelBuilder.Configurations.Add(new CMB09Configuration());
            modelBuilder.Configurations.Add(new CMB10Configuration());
            modelBuilder.Configurations.Add(new CMB11Configuration());

            #endregion

            #region [ CTE ]
            // The transport-document configurations go in as a contiguous block, matching the CTe
            // DbSets declared further down.
            modelBuilder.Configurations.Add(new CTE01Configuration());
            modelBuilder.Configurations.Add(new CTE02Configuration());
            modelBuilder.Configurations.Add(new CTE03Configuration());
            modelBuilder.Configurations.Add(new CTE04Configuration());
            modelBuilder.Configurations.Add(new CTE05Configuration());
            modelBuilder.Configurations.Add(new CTE06Configuration());
            modelBuilder.Configurations.Add(new CTE07Configuration());
            modelBuilder.Configurations.Add(new CTE08Configuration());
            modelBuilder.Configurations.Add(new CTE09Configuration());
            modelBuilder.Configurations.Add(new CTE10Configuration());
            modelBuilder.Configurations.Add(new CTE11Configuration());
            modelBuilder.Configurations.Add(new CTE12Configuration());
            modelBuilder.Configurations.Add(new CTE13Configuration());
            #endregion
            #region [ DCP ]
            modelBuilder.Configurations.Add(new DCP01Configuration());
            #endregion
            #region [ DFE ]
            modelBuilder.Configurations.Add(new DFE01Configuration());
            modelBuilder.Configurations.Add(new DFE02Configuration());
            modelBuilder.Configurations.Add(new DFE03Configuration());
            modelBuilder.Configurations.Add(new DFE04Configuration());
            modelBuilder.Configurations.Add(new DFE05Configuration());
            modelBuilder.Configurations.Add(new DFE06Configuration());
            modelBuilder.Configurations.Add(new DFE07Configuration());
            modelBuilder.Configurations.Add(new DFE08Configuration());
            modelBuilder.Configurations.Add(new DFE09Configuration());
            modelBuilder.Configurations.Add(new DFE10Configuration());
            modelBuilder.Configurations.Add(new DFE11Configuration());
            modelBuilder.Configurations.Add(new DFE12Configuration());
            modelBuilder.Configurations.Add(new DFE13Configuration());
            modelBuilder.Configurations.Add(new DFE14Configuration());
            modelBuilder.Configurations.Add(new DFE15Configuration());
            modelBuilder.Configurations.Add(new DFE16Configuration());
            #endregion
            #region [ DVS ]
            modelBuilder.Configurations.Add(new DVS01Configuration());
            modelBuilder.Configurations.Add(new DVS02Configuration());
            modelBuilder.Configurations.Add(new DVS03Configuration());
            modelBuilder.Configurations.Add(new DVS04Configuration());
            modelBuilder.Configurations.Add(new DVS05Configuration());
            modelBuilder.Configurations.Add(new DVS06Configuration());
            modelBuilder.Configurations.Add(new DVS07Configuration());
            modelBuilder.Configurations.Add(new DVS08Configuration());
            modelBuilder.Configurations.Add(new DVS09Configuration());
            modelBuilder.Configurations.Add(new DVS10Configuration());
            #endregion

            #region [ ENTIDADES ]

            modelBuilder.Configurations.Add(new ENT01Configuration());
            modelBuilder.Configurations.Add(new ENT02Configuration());
            modelBuilder.Configurations.Add(new ENT03Configuration());
            modelBuilder.Configurations.Add(new ENT04Configuration());
            modelBuilder.Configurations.Add(new ENT05Configuration());
            modelBuilder.Configurations.Add(new ENT06Configuration());
            modelBuilder.Configurations.Add(new ENT07Configuration());
            modelBuilder.Configurations.Add(new ENT08Configuration());
            modelBuilder.Configurations.Add(new ENT09Configuration());
            modelBuilder.Configurations.Add(new ENT10Configuration());
            modelBuilder.Configurations.Add(new ENT11Configuration());
            modelBuilder.Configurations.Add(new ENT12Configuration());

            #endregion

            #region [ ENUMS ]

            // These three configurations are registered under their own type names rather than a
            // prefixed code, unlike the other regions.
            modelBuilder.Configurations.Add(new TipoBonificacaoConfiguration());
            modelBuilder.Configurations.Add(new TipoQuantidadeConfiguration());
            modelBuilder.Configurations.Add(new TipoServidorEmailConfiguration());

            #endregion

            #region [ ESTOQUES ]

            // Stock configurations; the matching DbSets are in the DBSET ESTOQUES region below.
            modelBuilder.Configurations.Add(new EST01Configuration());
            modelBuilder.Configurations.Add(new EST02Configuration());
            modelBuilder.Configurations.Add(new EST03Configuration());
            modelBuilder.Configurations.Add(new EST04Configuration());
            modelBuilder.Configurations.Add(new EST05Configuration());
            modelBuilder.Configurations.Add(new EST06Configuration());
            modelBuilder.Configurations.Add(new EST07Configuration());
            modelBuilder.Configurations.Add(new EST08Configuration());
            modelBuilder.Configurations.Add(new EST09Configuration());
            modelBuilder.Configurations.Add(new EST10Configuration());

            #endregion

            #region [ FINANCEIRO ]

            // The financial area has the largest block of configurations, FIN01 through FIN28.
            modelBuilder.Configurations.Add(new FIN01Configuration());
            modelBuilder.Configurations.Add(new FIN02Configuration());
            modelBuilder.Configurations.Add(new FIN03Configuration());
            modelBuilder.Configurations.Add(new FIN04Configuration());
            modelBuilder.Configurations.Add(new FIN05Configuration());
            modelBuilder.Configurations.Add(new FIN06Configuration());
            modelBuilder.Configurations.Add(new FIN07Configuration());
            modelBuilder.Configurations.Add(new FIN08Configuration());
            modelBuilder.Configurations.Add(new FIN09Configuration());
            modelBuilder.Configurations.Add(new FIN10Configuration());
            modelBuilder.Configurations.Add(new FIN11Configuration());
            modelBuilder.Configurations.Add(new FIN12Configuration());
            modelBuilder.Configurations.Add(new FIN13Configuration());
            modelBuilder.Configurations.Add(new FIN14Configuration());
            modelBuilder.Configurations.Add(new FIN15Configuration());
            modelBuilder.Configurations.Add(new FIN16Configuration());
            modelBuilder.Configurations.Add(new FIN17Configuration());
            modelBuilder.Configurations.Add(new FIN18Configuration());
            modelBuilder.Configurations.Add(new FIN19Configuration());
            modelBuilder.Configurations.Add(new FIN20Configuration());
            modelBuilder.Configurations.Add(new FIN21Configuration());
            modelBuilder.Configurations.Add(new FIN22Configuration());
            modelBuilder.Configurations.Add(new FIN23Configuration());
            modelBuilder.Configurations.Add(new FIN24Configuration());
            modelBuilder.Configurations.Add(new FIN25Configuration());
            modelBuilder.Configurations.Add(new FIN26Configuration());
            modelBuilder.Configurations.Add(new FIN27Configuration());
            modelBuilder.Configurations.Add(new FIN28Configuration());

            #endregion

            #region [ LIVROS FISCAIS ]

            modelBuilder.Configurations.Add(new LFS01Configuration());
            modelBuilder.Configurations.Add(new LFS02Configuration());
            modelBuilder.Configurations.Add(new LFS03Configuration());
            modelBuilder.Configurations.Add(new LFS04Configuration());
            modelBuilder.Configurations.Add(new LFS05Configuration());
            modelBuilder.Configurations.Add(new LFS06Configuration());

            #endregion

            #region [ PRODUTOS ]

            modelBuilder.Configurations.Add(new PRD01Configuration());
            modelBuilder.Configurations.Add(new PRD02Configuration());
            modelBuilder.Configurations.Add(new PRD03Configuration());
            modelBuilder.Configurations.Add(new PRD04Configuration());
            modelBuilder.Configurations.Add(new PRD05Configuration());
            modelBuilder.Configurations.Add(new PRD06Configuration());
            modelBuilder.Configurations.Add(new PRD07Configuration());
            modelBuilder.Configurations.Add(new PRD08Configuration());
            modelBuilder.Configurations.Add(new PRD09Configuration());
            modelBuilder.Configurations.Add(new PRD10Configuration());
            modelBuilder.Configurations.Add(new PRD11Configuration());
            modelBuilder.Configurations.Add(new PRD12Configuration());
            modelBuilder.Configurations.Add(new PRD13Configuration());
            modelBuilder.Configurations.Add(new PRD14Configuration());

            #endregion

            #region [ RELACIONAMENTOS ]

            modelBuilder.Configurations.Add(new REL01Configuration());
            modelBuilder.Configurations.Add(new REL02Configuration());
            // REL02Configuration_New is registered in addition to REL02Configuration, so both
            // mappings are part of the model.
            modelBuilder.Configurations.Add(new REL02Configuration_New());
            modelBuilder.Configurations.Add(new REL03Configuration());
            modelBuilder.Configurations.Add(new REL04Configuration());
            modelBuilder.Configurations.Add(new REL05Configuration());
            modelBuilder.Configurations.Add(new REL06Configuration());
            modelBuilder.Configurations.Add(new REL07Configuration());
            modelBuilder.Configurations.Add(new REL08Configuration());
            modelBuilder.Configurations.Add(new REL09Configuration());
            modelBuilder.Configurations.Add(new REL10Configuration());
            modelBuilder.Configurations.Add(new REL11Configuration());
            modelBuilder.Configurations.Add(new REL12Configuration());
            modelBuilder.Configurations.Add(new REL13Configuration());
            modelBuilder.Configurations.Add(new REL14Configuration());
            modelBuilder.Configurations.Add(new REL15Configuration());
            modelBuilder.Configurations.Add(new REL17Configuration());
            modelBuilder.Configurations.Add(new REL18Configuration());
            modelBuilder.Configurations.Add(new REL19Configuration());
            modelBuilder.Configurations.Add(new REL20Configuration());
            modelBuilder.Configurations.Add(new REL21Configuration());
            modelBuilder.Configurations.Add(new REL22Configuration());
            modelBuilder.Configurations.Add(new REL23Configuration());
            modelBuilder.Configurations.Add(new REL24Configuration());
            modelBuilder.Configurations.Add(new REL25Configuration());
            modelBuilder.Configurations.Add(new REL26Configuration());
            modelBuilder.Configurations.Add(new REL27Configuration());
            modelBuilder.Configurations.Add(new REL28Configuration());
            modelBuilder.Configurations.Add(new REL32Configuration());
            modelBuilder.Configurations.Add(new REL33Configuration());
            modelBuilder.Configurations.Add(new REL34Configuration());
            modelBuilder.Configurations.Add(new REL35Configuration());
            modelBuilder.Configurations.Add(new REL36Configuration());
            modelBuilder.Configurations.Add(new REL37Configuration());
            modelBuilder.Configurations.Add(new REL39Configuration());
            modelBuilder.Configurations.Add(new REL40Configuration());

            #endregion

            #region [ SEGURANCA ]

            // Security mappings, including the users table that PosUpdate reads and writes with
            // raw SQL by its column names.
            modelBuilder.Configurations.Add(new SEG01Configuration());
            modelBuilder.Configurations.Add(new SEG02Configuration());
            modelBuilder.Configurations.Add(new SEG03Configuration());
            modelBuilder.Configurations.Add(new SEG04Configuration());

            #endregion

            #region [ SISTEMA ]

            // SIS00Configuration maps the system information table that UpdateSystemInfo inserts
            // into and updates directly with SQL.
            modelBuilder.Configurations.Add(new SIS00Configuration());
            modelBuilder.Configurations.Add(new SIS01Configuration());
            modelBuilder.Configurations.Add(new SIS03Configuration());
            modelBuilder.Configurations.Add(new SIS04Configuration());
            modelBuilder.Configurations.Add(new SIS05Configuration());
            modelBuilder.Configurations.Add(new SIS06Configuration());
            modelBuilder.Configurations.Add(new SIS07Configuration());
            modelBuilder.Configurations.Add(new SIS08Configuration());
            modelBuilder.Configurations.Add(new SIS09Configuration());
            modelBuilder.Configurations.Add(new SIS10Configuration());
            modelBuilder.Configurations.Add(new SIS11Configuration());
            modelBuilder.Configurations.Add(new SIS12Configuration());
            modelBuilder.Configurations.Add(new SIS13Configuration());
            modelBuilder.Configurations.Add(new SIS14Configuration());
            modelBuilder.Configurations.Add(new SIS15Configuration());
            modelBuilder.Configurations.Add(new SIS16Configuration());
            modelBuilder.Configurations.Add(new SIS17Configuration());
            modelBuilder.Configurations.Add(new SIS18Configuration());
            modelBuilder.Configurations.Add(new SIS19Configuration());
            modelBuilder.Configurations.Add(new SIS20Configuration());
            modelBuilder.Configurations.Add(new SIS21Configuration());
            modelBuilder.Configurations.Add(new SIS22Configuration());

            #endregion

            #region [ TIPOS ]

            // Type tables, most of which are seeded from the tip*.json resources in SeedingData.
            modelBuilder.Configurations.Add(new TIP01Configuration());
            modelBuilder.Configurations.Add(new TIP02Configuration());
            modelBuilder.Configurations.Add(new TIP03Configuration());
            modelBuilder.Configurations.Add(new TIP04Configuration());
            modelBuilder.Configurations.Add(new TIP05Configuration());
            modelBuilder.Configurations.Add(new TIP06Configuration());
            modelBuilder.Configurations.Add(new TIP08Configuration());
            modelBuilder.Configurations.Add(new TIP09Configuration());
            modelBuilder.Configurations.Add(new TIP10Configuration());
            modelBuilder.Configurations.Add(new TIP11Configuration());
            modelBuilder.Configurations.Add(new TIP12Configuration());
            modelBuilder.Configurations.Add(new TIP13Configuration());
            modelBuilder.Configurations.Add(new TIP14Configuration());
            modelBuilder.Configurations.Add(new TIP15Configuration());
            modelBuilder.Configurations.Add(new TIP16Configuration());

            #endregion

            // Called last, so anything the base class adds to the model comes after all the
            // registrations above.
            base.OnModelCreating(modelBuilder);
        }

        /// <summary>
        /// Left empty, so this context adds nothing to the hook the base class calls with the
        /// database version.
        /// </summary>
        protected override void PreUpdate(string dbversion)
        {
        }

        /// <summary>
        /// Loads initial rows from embedded JSON resources, one SeedData call per resource, in the
        /// order listed: security, system, types, auxiliaries, relationships, other tables and
        /// finally the default entities.
        /// </summary>
        protected override void SeedingData()
        {
            // All calls share this one try block, so an exception in any SeedData call skips every
            // call after it; the earlier ones have already run.
            try
            {
                #region [ SEED TABELA SEGURANÇA ]
                // Profiles are loaded before users and states before cities, keeping each table
                // ahead of the later ones in the listed sequence.
                SeedData<Perfil>("Evnobex.BaseModels.InitialData.seg01perfis.json");
                SeedData<Usuario>("Evnobex.BaseModels.InitialData.seg02usuarios.json");
                #endregion

                #region [ SEED TABELA SISTEMA ]
                SeedData<ServicoSefaz>("Evnobex.BaseModels.InitialData.sis05servicosefaz.json");
                SeedData<Transacao>("Evnobex.BaseModels.InitialData.sis06transacoes.json");
                #endregion

                #region [ SEED TABELA TIPOS ]
                SeedData<TPEntidade>("Evnobex.BaseModels.InitialData.tip01entidades.json");
                SeedData<TPDocumento>("Evnobex.BaseModels.InitialData.tip02documentos.json");
                SeedData<TPTelefone>("Evnobex.BaseModels.InitialData.tip03telefones.json");
                SeedData<TPTributo>("Evnobex.BaseModels.InitialData.tip05tributos.json");
                SeedData<TPLancamentoFinanceiro>("Evnobex.BaseModels.InitialData.tip06lancamentofinanceiro.json");
                SeedData<TPPlanoConta>("Evnobex.BaseModels.InitialData.tip14planodecontas.json");
                SeedData<PlanoDeConta>("Evnobex.BaseModels.InitialData.fin01planosdecontas.json");
                // This call, and the default entities call at the end, pass true as a second
                // argument, which the other calls leave at its default.
                SeedData<PlanoDeContaSistema>("Evnobex.BaseModels.InitialData.sis15planosdecontassistema.json", true);
                SeedData<TPVeiculo>("Evnobex.BaseModels.InitialData.tip08veiculos.json");
                SeedData<TPGuardaDocumento>("Evnobex.BaseModels.InitialData.tip09guardadocumentos.json");
                SeedData<DocumentoFinanceiro>("Evnobex.BaseModels.InitialData.aux10documentofinanceiro.json");
                SeedData<TPLancamentoCaixa>("Evnobex.BaseModels.InitialData.tip10lancamentocaixa.json");
                SeedData<TPProduto>("Evnobex.BaseModels.InitialData.tip04produtos.json");
                SeedData<TPOperacaoContabil>("Evnobex.BaseModels.InitialData.tip11operacaocontabil.json");
                SeedData<TPMensagem>("Evnobex.BaseModels.InitialData.tip12mensagem.json");
                SeedData<TPNegociacoesAD>("Evnobex.BaseModels.InitialData.tip15negociacaoad.json");
                #endregion

                #region [ SEED TABELA AUXILIARES ]
                SeedData<Estado>("Evnobex.BaseModels.InitialData.aux01estados.json");
                SeedData<Cidade>("Evnobex.BaseModels.InitialData.aux02cidades.json");
                SeedData<CFOP>("Evnobex.BaseModels.InitialData.aux03cfop.json");
                SeedData<Tributo>("Evnobex.BaseModels.InitialData.aux07tributos.json");
                // Several resource files feed the same CST set, one call per file, so each file
                // adds its own group of rows to one table.
                SeedData<CST>("Evnobex.BaseModels.InitialData.aux08cstcofins.json");
                SeedData<CST>("Evnobex.BaseModels.InitialData.aux08cstpis.json");
                SeedData<CST>("Evnobex.BaseModels.InitialData.aux08csticms.json");
                SeedData<CST>("Evnobex.BaseModels.InitialData.aux08csticmsst.json");
                SeedData<CST>("Evnobex.BaseModels.InitialData.aux08cstsn.json");
                SeedData<CST>("Evnobex.BaseModels.InitialData.aux08cstipi.json");
                SeedData<CST>("Evnobex.BaseModels.InitialData.aux08cstcbs.json");
                SeedData<CST>("Evnobex.BaseModels.InitialData.aux08cstibs.json");
                SeedData<Banco>("Evnobex.BaseModels.InitialData.aux09bancos.json");
                SeedData<EFDPISCOFINS>("Evnobex.BaseModels.InitialData.aux17efdpiscofins.json");
                SeedData<AlineaDevolucaoCheques>("Evnobex.BaseModels.InitialData.aux18alineadevolucaocheques.json");
                SeedData<RamoAtividade>("Evnobex.BaseModels.InitialData.aux11ramosdeatividade.json");
                SeedData<RedeTEF>("Evnobex.BaseModels.InitialData.aux13redestef.json");
                SeedData<UnidadeDeMedida>("Evnobex.BaseModels.InitialData.cad01unidadesdemedida.json");
                SeedData<Cargo>("Evnobex.BaseModels.InitialData.cad07cargos.json");
                SeedData<Departamento>("Evnobex.BaseModels.InitialData.cad08departamentos.json");
                SeedData<PlanoDeConta>("Evnobex.BaseModels.InitialData.fin01planosdecontas.json");
                SeedData<CentroDeCusto>("Evnobex.BaseModels.InitialData.fin02centrosdecustos.json");
                SeedData<CondicaoDePagamento>("Evnobex.BaseModels.InitialData.fin11condicoesdepagamento.json");
                SeedData<ClassificacaoTributaria>("Evnobex.BaseModels.InitialData.aux19classificacaotributaria.json");

                #endregion

                #region [ SED TABELA RELACIONAMENTOS ]

                // Relationship rows come after the type and auxiliary tables they link, in the
                // order of this method.
                SeedData<REL04_TIP01xTIP02>("Evnobex.BaseModels.InitialData.rel04tip01xtip02.json");
                SeedData<REL27_AUX08Sped>("Evnobex.BaseModels.InitialData.rel27aux08sped.json");
                SeedData<REL40_TIP06xTIP10>("Evnobex.BaseModels.InitialData.rel40tip06xtip10.json");

                #endregion

                #region [ SEED DEMAIS TABELAS ]

                SeedData<ConciliadoraCartao>("Evnobex.BaseModels.InitialData.sis14conciliadorascartao.json");
                SeedData<DashboardComponente>("Evnobex.BaseModels.InitialData.sis12dashboardcomponentes.json");
                SeedData<TPExcessaoFiscal>("Evnobex.BaseModels.InitialData.tip13excessoesfiscais.json");
                SeedData<ExcessaoFiscal>("Evnobex.BaseModels.InitialData.prd14excessoesfiscais.json");
                SeedData<BandeiraDFE>("Evnobex.BaseModels.InitialData.aux14bandeirasdfe.json");
                SeedData<TPCartao>("Evnobex.BaseModels.InitialData.tip16cartao.json");
                SeedData<Servico>("Evnobex.BaseModels.InitialData.sis22servicos.json");

                #endregion

                #region [ SEED ENTIDADES ]

                // Default entities are loaded last, after every table above has been seeded.
                SeedData<Entidade>("Evnobex.BaseModels.InitialData.ent01entidadespadrao.json", true);

                #endregion
            }
            catch (Exception ex)
            {
                // The exception is logged with its full message chain and not rethrown, so the
                // caller carries on as if seeding finished, even when later resources were
                // skipped.
                Logger.Error(ex.FullMessageException());
            }
        }

        /// <summary>
        /// Keeps one row per application id in sis00_informacoesdosistema: it inserts the row the
        /// first time an id is seen and afterwards refreshes the queue URL, database version and
        /// application version.
        /// </summary>
        protected override void UpdateSystemInfo(AppConfig config)
        {
            // Every value is turned into a string through interpolation before being bound;
            // dbVersion comes from the DbVersion property, which is this assembly's version.
            var parameters = new DynamicParameters(new { appId = $"{config.AppId}", urlMq = $"{config.Tenant.UrlMq}", dbVersion = DbVersion, version = $"{config.Version}" });

            // COUNT returns 0 or 1 for an id used as the key, and QueryFirstOrDefault<bool> reads
            // 0 as false, which selects the INSERT branch.
            var query = $"SELECT COUNT(sis00_id) FROM {DefaultSchema}.sis00_informacoesdosistema WHERE sis00_id = @appId";

            // Only the insert sets sis00_evolutionapiconfigurada, starting it at 0; the UPDATE
            // branch leaves that column alone, so a value changed elsewhere survives later calls.
            if (!QueryFirstOrDefault<bool>(query, parameters))
                query = $"INSERT INTO {DefaultSchema}.sis00_informacoesdosistema(sis00_id, sis00_mqurl, sis00_versaodb, sis00_versaosistema,sis00_evolutionapiconfigurada) VALUES (@appId, @urlMq, @dbVersion, @version,0)";

            else
                query = $"UPDATE {DefaultSchema}.sis00_informacoesdosistema SET sis00_mqurl = @urlMq , sis00_versaodb = @dbVersion, sis00_versaosistema = @version WHERE sis00_id = @appId";

            // The same parameter object serves both statements, because the INSERT and the UPDATE
            // use the same four placeholder names.
            ExecuteSqlCommand(query, CommandType.Text, parameters);
        }
        #endregion

        /// <summary>
        /// Stores a Hangfire job as a row in sis18_hangfirejobs, after checking that its arguments
        /// match its invocation data, and skips the insert when an identical job is still waiting
        /// to run.
        /// </summary>
        public override void Hangfire_CreateJob(JobData data)
        {
            #region [ TRATATIVAS ]

            // The argument text is split on commas and the piece count must equal the number of
            // parameter types; for example Args "[null,\"42\"]" gives 2 pieces and passes only
            // when InvocationData.Parameters has 2 entries.
            if (data.Args.Split(',').Count() != data.InvocationData.Parameters.Count())
                throw new InvalidOperationException("Quantidade de parâmetros inválida, verifique os parâmetros do JOB!");

            // The first parameter type must be exactly this assembly-qualified string; any other
            // spelling or version suffix is rejected.
            if (data.InvocationData.Parameters[0] != "Hangfire.Server.PerformContext, Hangfire.Core")
                throw new InvalidOperationException("O primeiro parâmetro do JOB deve ser o contexto do Hangfire ('Hangfire.Server.PerformContext, Hangfire.Core')!");

            // The first argument must be a JSON null because it stands in the position of the
            // PerformContext parameter, which has no serialized value.
            if (!data.Args.StartsWith("[null"))
                throw new InvalidOperationException("O primeiro argumento do JOB deve ser [null");

            #endregion

            // The invocation data is stored as JSON text so that the duplicate check below can
            // compare it by plain string equality.
            var invocationData = Json.SerializeJson(data.InvocationData, true);
            var args = data.Args;

            // A job counts as a duplicate only when both the serialized invocation data and the
            // argument text match exactly and the existing row has no sis18_dataexecucao yet; jobs
            // that have already run do not block a new one.
            var count = QueryFirstOrDefault<int>("SELECT COUNT(*) FROM sis18_hangfirejobs WHERE sis18_invocationdata = @invocationData AND sis18_arguments = @args AND sis18_dataexecucao IS NULL", new DynamicParameters(new { invocationData, args }));

            // When a matching pending row exists nothing is written and no error is raised, so
            // calling this twice with the same job stores it once.
            if (count == 0)
            {
                // Empty strings for company, transaction and origin are turned into database
                // NULLs; state is "enqueued" only when Enqueue is set and NULL otherwise, and the
                // type is stored as its string form.
                var parameters = new DynamicParameters(new
                {
                    args,
                    invocationData,
                    empresaId = string.IsNullOrEmpty(data.EmpresaId) ? null : data.EmpresaId,
                    transacao = string.IsNullOrEmpty(data.Transacao) ? null : data.Transacao,
                    origemId = string.IsNullOrEmpty(data.OrigemId) ? null : data.OrigemId,
                    state = data.Enqueue ? "enqueued" : null,
                    tipo = $"{data.Tipo}"
                });
                // Creation time comes from the server clock through GETDATE() and every job goes
                // to the "default" queue.
                var insert = "INSERT INTO sis18_hangfirejobs (sis18_arguments, sis18_invocationdata, sis18_datacriacao, ent01_empresaid, sis06_id, sis18_origemid, sis18_queue, sis18_state, sis18_tipo) VALUES (@args, @invocationData, GETDATE(), @empresaId, @transacao, @origemId, 'default', @state, @tipo)";
                ExecuteSqlCommand(insert, CommandType.Text, parameters);
            }
        }

        /// <summary>
        /// Stores a key and value in the SQL Server session context of the connection through
        /// sp_set_session_context, so later statements run on that same session can read it back.
        /// </summary>
        public override void SetSessionContext(string key, object value)
        {
            string query = "EXEC sp_set_session_context @key = @key, @value = @value";
            // The value is always sent as a string through Convert.ToString, so numbers and other
            // types arrive in the session context in their text form.
            this.ExecuteSqlCommand(query, CommandType.Text, new DynamicParameters(new { key, value = Convert.ToString(value) }));
        }

        public override string DbVersion => GetType().Assembly.GetName().Version.ToString();

        private string GetAnnotationValue(string entitysetname, string key)
        {
            var objectcontext = ((IObjectContextAdapter)this).ObjectContext;
            var entityContainer = objectcontext.MetadataWorkspace.GetEntityContainer(objectcontext.DefaultContainerName, System.Data.Entity.Core.Metadata.Edm.DataSpace.CSpace);
            var entitySet = entityContainer.EntitySets.Single(es => es.ElementType.Name == entitysetname);

            // For each meta-data property/annotation, dumps Key name and its value in Console
            var annotations = objectcontext.MetadataWorkspace.GetItems<System.Data.Entity.Core.Mapping.EntityContainerMapping>(System.Data.Entity.Core.Metadata.Edm.DataSpace.CSSpace)
                                          .Single().EntitySetMappings.Single(esm => esm.EntitySet == entitySet)
                                          .EntityTypeMappings.Single(etm => etm.EntityType == entitySet.ElementType)
                                          .Fragments.Single().StoreEntitySet.MetadataProperties
                                          .Where(mp => mp.Name.StartsWith("http://schemas.microsoft.com/ado/2009/02/edm/annotation"))
                                          .Select(mp => new { mp.Name, mp.Value })
                                          .ToList();

            foreach (var anno in annotations)
            {
                Console.WriteLine(string.Format("{0}: {1}", anno.Name, anno.Value));
            }
            return null;
        }

        /// <summary>
        /// Makes a local copy of the type 'P' rows of master..spt_values as dbo.spt_values when
        /// that table does not exist yet.
        /// </summary>
        private void CreateSptValues()
        {
            try
            {
                // OBJECT_ID returns NULL when no user table named dbo.spt_values exists, which
                // int? carries as null.
                var tableExists = QueryFirstOrDefault<int?>("SELECT OBJECT_ID(N'dbo.spt_values', N'U')");

                // SELECT INTO creates the table and fills it in one statement, so this only runs
                // on the null branch; running it with the table present would fail because the
                // target already exists.
                if (tableExists == null)
                    ExecuteSqlCommand("SELECT sv.name, sv.number, sv.type, sv.low, sv.high, sv.status INTO spt_values FROM master..spt_values sv WHERE sv.type IN ('P');");
            }
            catch (Exception ex)
            {
                // Any failure, such as no access to master, is logged as a warning and not
                // rethrown, so CreateDbScripts still goes on to the base scripts.
                Logger.Warn(ex);
            }
        }

        /// <summary>
        /// Applies two server-wide security settings, but only when no debugger is attached to the
        /// process, so running under a debugger leaves the server untouched.
        /// </summary>
        private void SecurityScripts()
        {
            if (!Debugger.IsAttached)
            {
                // Creates or replaces a server-scoped trigger on DROP_DATABASE that rolls back the
                // drop for any login other than sa, unless the database name matches the LIKE
                // pattern '%-hfr'; this needs server-level rights and affects every database on
                // the instance.
                ExecuteSqlCommand(@"CREATE OR ALTER TRIGGER [deny_db_drop] ON ALL SERVER FOR DROP_DATABASE AS IF SUSER_NAME () <> 'sa' BEGIN DECLARE @xmlData AS XML; DECLARE @dbName sysname; SET @xmlData = EVENTDATA (); SELECT @dbName = @xmlData.value ('(/EVENT_INSTANCE/DatabaseName)[1]', 'SYSNAME'); IF(@dbName NOT LIKE '%-hfr') BEGIN PRINT 'You are not permitted to drop this database'; ROLLBACK; END; END");
                // Disables the sa login; this runs after the trigger is created, so both changes
                // are applied in that order on each run without a debugger attached.
                ExecuteSqlCommand(@"ALTER LOGIN [sa] DISABLE;");
            }
        }

        #region [ DBSET AUDITORIA ]

        /// <summary>
        /// EF6 finds these public get/set DbSet properties and assigns them when the context is
        /// built; the table each one maps to comes from the configurations registered in
        /// OnModelCreating, not from the property name.
        /// </summary>
        public virtual DbSet<ControleUsoRegistro> AuditoriaControleAlteracoes { get; set; }
        public virtual DbSet<ControleAlteracao> ChangesTracking { get; set; }

        #endregion

        #region [ DBSET AUXILIARES ]

        public virtual DbSet<AlineaDevolucaoCheques> AlineaDevolucaoCheques { get; set; }
        public virtual DbSet<AliquotaSimplesNacional> AliquotasSimplesNacional { get; set; }
        public virtual DbSet<Banco> Bancos { get; set; }
        public virtual DbSet<BandeiraDFE> BandeirasDFE { get; set; }
        public virtual DbSet<CEST> CESTs { get; set; }
        public virtual DbSet<Cidade> Cidades { get; set; }
        public virtual DbSet<CFOP> CFOPs { get; set; }
        /// <summary>
        /// A single set holds the rows from every CST resource that SeedingData loads.
        /// </summary>
        public virtual DbSet<CST> CSTs { get; set; }
        public virtual DbSet<ClassificacaoTributaria> ClassificacoesTributarias { get; set; }
        public virtual DbSet<DocumentoFinanceiro> DocumentosFinanceiros { get; set; }
        public virtual DbSet<EFDPISCOFINS> EFDPISCOFINS { get; set; }
        public virtual DbSet<Estado> Estados { get; set; }
        public virtual DbSet<IBPTax> IBPTaxes { get; set; }
        public virtual DbSet<NCM> NCMs { get; set; }
        public virtual DbSet<PMPF> PMPF { get; set; }
        public virtual DbSet<RamoAtividade> RamosDeAtividades { get; set; }
        public virtual DbSet<RedeTEF> RedesTEF { get; set; }
        public virtual DbSet<Tributo> Tributos { get; set; }
        public virtual DbSet<VMERP> VMERP { get; set; }
        #endregion

        #region [ DBSET CADASTROS ]

        public virtual DbSet<CampanhaComissionamento> CampanhasComissionamento { get; set; }
        public virtual DbSet<Cargo> Cargos { get; set; }
        public virtual DbSet<Cartao> Cartoes { get; set; }
        public virtual DbSet<Departamento> Departamentos { get; set; }
        public virtual DbSet<Email> Emails { get; set; }
        public virtual DbSet<Endereco> Enderecos { get; set; }
        public virtual DbSet<FabricanteVeiculo> FabricantesVeiculo { get; set; }
        public virtual DbSet<Feriado> Feriados { get; set; }
        public virtual DbSet<ModeloVeiculo> ModelosVeiculo { get; set; }
        public virtual DbSet<GrupoTicketCarSmart> GruposTicketCarSmart { get; set; }
        public virtual DbSet<PDV> PontosDeVenda { get; set; }
        public virtual DbSet<Telefone> Telefones { get; set; }
        public virtual DbSet<UnidadeDeMedida> UnidadesDeMedida { get; set; }
        public virtual DbSet<Veiculo> Veiculos { get; set; }
        #endregion

        #region [ DBSET COMBUSTIVEIS ]

        public virtual DbSet<Abastecimento> Abastecimentos { get; set; }
        public virtual DbSet<BicoCombustivel> BicosCombustivel { get; set; }
        public virtual DbSet<BombaCombustivel> BombasCombustivel { get; set; }
        public virtual DbSet<CartaoIdentFid> CartoesIdentFid { get; set; }
        public virtual DbSet<Descarregamento> Descarregamentos { get; set; }
        public virtual DbSet<IntervencaoTecnica> IntervencoesTecnicas { get; set; }
        public virtual DbSet<LacreBombaUtilizado> LacresCombustivelUtilizados { get; set; }
        public virtual DbSet<Medicao> Medicoes { get; set; }
        public virtual DbSet<MonitorCombustivel> MonitoresCombustiveis { get; set; }
        public virtual DbSet<ReguaMedicao> ReguasMedicao { get; set; }
        public virtual DbSet<ReguaMedicaoValores> ReguasMedicaoValores { get; set; }

        #endregion

        #region [ DBSET MENSAGENS ]

        /// <summary>
        /// The messages set uses CentralMensagem, whose namespace is imported from the central
        /// messages enums area.
        /// </summary>
        public virtual DbSet<CentralMensagem> Mensagens { get; set; }

        #endregion

        #region [ DBSET CONHECIMENTO TRANSPORTE ]
        public virtual DbSet<CTeCarga> CTeCargas { get; set; }
        public virtual DbSet<CTeDocumento> CTeDocumentos { get; set; }
        public virtual DbSet<CTeDocumentoAnterior> CTeDocumentosAnteriores { get; set; }
        public virtual DbSet<CTeDocumentoAnteriorEletronico>  CTeDocumentosAnterioresEletronico { get; set; }
        public virtual DbSet<CTeDocumentoAnteriorPapel> CTeDocumentosAnterioresPapel { get; set; }
        public virtual DbSet<CTeImposto> CTeImpostos { get; set; }
        public virtual DbSet<CTeInformacao> CTeInformacoes { get; set; }
        public virtual DbSet<CTeLacre> CTeLacres { get; set; }
        public virtual DbSet<CTeProdutoPerigoso> CTeProdutosPerigosos { get; set; }
        public virtual DbSet<CTeQuantidadeCarga> CTeQuantidadesCarga { get; set; }
        public virtual DbSet<CTeRota> CTeRotas { get; set; }
        public virtual DbSet<CTeServico> CTeServicos { get; set; }
        public virtual DbSet<CTeUnidadeTransporte> CTeUnidadesTransporte { get; set; }

        #endregion

        #region [ DBSET DOCUMENTOS COMPLEMENTARES ]

        public virtual DbSet<DCVeiculos> DCVeiculos { get; set; }

        #endregion

        #region [ DBSET DOCUMENTOS FISCAIS ]

        public virtual DbSet<DFDestinada> DFDestinadas { get; set; }
        public virtual DbSet<DFDistribuicaoInfo> DFeDistribuicaoInfo { get; set; }
        public virtual DbSet<DFEventoDFe> DFEventosDFe { get; set; }
        public virtual DbSet<DFPagamento> DFPagamentos { get; set; }
        public virtual DbSet<DFInformacao> DFInformacoes { get; set; }
        public virtual DbSet<DFReferenciado> DFReferenciados { get; set; }
        public virtual DbSet<DFInutilizacaoDeNumero> DFInutilizacoes { get; set; }
        public virtual DbSet<DFModelo> DFModelos { get; set; }
        public virtual DbSet<DFModeloParametro> DFModeloParametros { get; set; }
        public virtual DbSet<DFProduto> DFProdutos { get; set; }
        public virtual DbSet<DFProdutoTributo> DFProdutosTributos { get; set; }
        public virtual DbSet<DFTotal> DFTotais { get; set; }
        public virtual DbSet<DFNumerador> DFNumerador { get; set; }
        public virtual DbSet<DFProtocolo> DFProtocolos { get; set; }
        public virtual DbSet<DFViewInfo> DFViewInfo { get; set; }

        #endregion

        #region [ DBSET DOCUMENTOS VENDAS ]

        public virtual DbSet<DVComissionamento> DVComissionamentos { get; set; }
        public virtual DbSet<DVEvento> DVEventos { get; set; }
        public virtual DbSet<DVInformacao> DVInformacoes { get; set; }
        public virtual DbSet<DVPagamento> DVPagamentos { get; set; }
        public virtual DbSet<DVPayloadPix> DVPayloadPix { get; set; }
        public virtual DbSet<DVProduto> DVProdutos { get; set; }
        public virtual DbSet<DVTotal> DVTotais { get; set; }
        public virtual DbSet<DVTroco> DVTrocos { get; set; }

        #endregion

        #region [ DBSET ENTIDADES ]

        public virtual DbSet<AutorizadoDownloadNFe> AutorizadosDownloadsNFe { get; set; }
        public virtual DbSet<ContadorConta> ContadorContas { get; set; }
        public virtual DbSet<Entidade> Entidades { get; set; }
        public virtual DbSet<Nominal> EntidadeNominal { get; set; }
        public virtual DbSet<EntidadeParametroFiscal> EntidadeParametrosFiscais { get; set; }
        public virtual DbSet<DadoPessoaFisica> DadosPessoaFisica { get; set; }
        public virtual DbSet<Dependente> Dependentes { get; set; }
        public virtual DbSet<EntidadeDocumento> Documentos { get; set; }
        public virtual DbSet<Funcionario> Funcionarios { get; set; }
        public virtual DbSet<Inadimplente> Inadimplentes { get; set; }
        public virtual DbSet<Referencia> Referencias { get; set; }
        #endregion

        #region [ DBSET ESTOQUES ]

        public virtual DbSet<AjusteEstoque> AjustesEstoque { get; set; }
        public virtual DbSet<ConciliacaoEstoque> ConciliacoesEstoque { get; set; }
        public virtual DbSet<ConciliacaoEstoqueItem> ConciliacoesEstoqueItens { get; set; }
        public virtual DbSet<Estoque> Estoques { get; set; }
        public virtual DbSet<EstoqueVolume> EstoqueVolume { get; set; }
        public virtual DbSet<SaldoEstoque> SaldosEstoque { get; set; }
        public virtual DbSet<SaldoVolume> SaldosVolumes { get; set; }
        public virtual DbSet<TransferenciaEstoque> TransferenciasDeEstoques { get; set; }

        #endregion

        #region [ DBSET FINANCEIRO ]

        public virtual DbSet<CalculoValeFrete> CalculosValesFretes { get; set; }
        public virtual DbSet<CalculoValeFreteMovimento> CalculosValesFretesMovimentos { get; set; }
        public virtual DbSet<CaixaObservacao> CaixasObservacoes { get; set; }
        public virtual DbSet<CaixaVenda> CaixasVenda { get; set; }
        public virtual DbSet<CaixaVendaLancamento> CaixasVendaLancamentos { get; set; }
        public virtual DbSet<CaixaVendaLeituradeCombustivel> CaixasVendaLeiturasdeCombustiveis { get; set; }
        public virtual DbSet<CentroDeCusto> CentrosDeCustos { get; set; }
        public virtual DbSet<CondicaoDePagamento> CondicoesDePagamentos { get; set; }
        public virtual DbSet<ContaCorrente> ContasCorrentes { get; set; }
        public virtual DbSet<ContaCorrenteParametro> ContaCorrenteParametros { get; set; }
        public virtual DbSet<FinanceiroDocumentoInfo> FinanceiroDocumentosInfo { get; set; }
        public virtual DbSet<FinanceiroNegociacao> FinanceiroNegociacoes { get; set; }
        public virtual DbSet<MovimentacaoCC> MovimentacoesCCs { get; set; }
        public virtual DbSet<MovimentacaoPC> MovimentacoesPCs { get; set; }
        public virtual DbSet<MovimentacaoPCBloqueada> MovimentacoesPCsBloqueadas { get; set; }
        public virtual DbSet<PendenciaConciliacaoCartao> PendenciasConciliacaoCartao { get; set; }
        public virtual DbSet<PendenciaConciliacaoCC> PendenciasConciliacaoCC { get; set; }
        public virtual DbSet<PersonalizacaoVencimento> PersonalizacaoVencimentos { get; set; }
        /// <summary>
        /// PlanoDeConta is exposed under a financial name and is the type seeded from
        /// fin01planosdecontas.json.
        /// </summary>
        public virtual DbSet<PlanoDeConta> PlanosDeContasFinanceiro { get; set; }
        public virtual DbSet<PlanoDeContaSaldo> PlanosDeContasSaldos { get; set; }
        public virtual DbSet<TituloFinanceiro> TitulosFinanceiros { get; set; }
        public virtual DbSet<TituloFinanceiroRemessa> TituloFinanceiroRemessa { get; set; }
        public virtual DbSet<TituloFinanceiroLancamento> TitulosLancamentos { get; set; }

        #endregion

        #region [ DBSET LIVROS FISCAIS ]

        public virtual DbSet<LMC> LMC { get; set; }
        public virtual DbSet<LMCEstoqueAbertura> LMCEstoqueAbertura { get; set; }
        public virtual DbSet<LMCEstoqueFechamento> LMCEstoqueFechamento { get; set; }
        public virtual DbSet<LMCVolumeRecebido> LMCVolumeRecebido { get; set; }
        public virtual DbSet<LMCLeituras> LMCLeituras { get; set; }
        public virtual DbSet<LMCTermoAF> LMCTermoAF { get; set; }

        #endregion

        #region [ DBSET PRODUTOS ]

        public virtual DbSet<Brinde> Brindes { get; set; }
        public virtual DbSet<ClassificacaoFiscal> ClassificacoesFiscais { get; set; }
        public virtual DbSet<ExcessaoFiscal> ExcessoesFiscais { get; set; }
        public virtual DbSet<Produto> Produtos { get; set; }
        public virtual DbSet<ProdutoFaixaPreco> ProdutosFaixasPrecos { get; set; }
        public virtual DbSet<ProdutoPrecoGTIN> ProdutosPrecosGTINs { get; set; }
        public virtual DbSet<FichaTecnica> ProdutosFichasTecnias { get; set; }
        public virtual DbSet<GrupoProduto> ProdutosGrupos { get; set; }
        public virtual DbSet<GTIN> ProdutosGTINs { get; set; }
        public virtual DbSet<MovimentacaoEstoque> ProdutosMovimentacoes { get; set; }
        public virtual DbSet<ProdutoCusto> ProdutoCustos { get; set; }
        public virtual DbSet<ProdutoCodigoReferencia> ProdutoCodigoReferencia { get; set; }
        public virtual DbSet<ProdutoValorPersonalizado> ProdutoValoresPersonalizados { get; set; }
        public virtual DbSet<UnidadeConversao> UnidadesConversao { get; set; }
        #endregion

        #region [ DBSET RELACIONAMENTOS ]
        public virtual DbSet<REL01_ENT01XTIP01> REL01_ENT01XTIP01 { get; set; }
        public virtual DbSet<REL07_SIS12xENT01xSEG02> REL07_SIS12xENT01xSEG02 { get; set; }
        public virtual DbSet<REL08_AUX10XENT01XSIS06> REL08_AUX10XENT01XSIS06 { get; set; }
        public virtual DbSet<REL09_PRD01XENT01> REL09_PRD01XENT01 { get; set; }
        public virtual DbSet<REL11_SEG01XSEG02XENT01> REL11_SEG01XSEG02XENT01 { get; set; }
        public virtual DbSet<REL17_FIN03XFIN04> REL17_FIN03XFIN04 { get; set; }
        public virtual DbSet<REL28_FIN08XOperadorasCartao> REL28_FIN08XSIS14xOperadorasCartao { get; set; }
        public virtual DbSet<REL32_SIS06XAUX03> REL32_SIS06XAUX03 { get; set; }
        public virtual DbSet<REL34_SIS10XENT01> REL34_SIS10XENT01 { get; set; }
        public virtual DbSet<REL35_FIN08XSIS06> REL35_FIN08XSIS06 { get; set; }
        public virtual DbSet<REL36_ENT01XExcecoesRelacionamentos> REL36_ENT01XExcecoesRelacionamentos { get; set; }
        public virtual DbSet<REL37_ENT01XFIN07> rel37_ENT01XFIN07 { get; set; }
        public virtual DbSet<REL40_TIP06xTIP10> rel40_tip06xtip10 { get; set; }
        
        #endregion

        #region [ DBSET SISTEMA ]

        public virtual DbSet<Anexo> Anexos { get; set; }
        public virtual DbSet<TokenAutorizacao> AutorizacoesOffLine { get; set; }
        public virtual DbSet<Client> Clients { get; set; }
        public virtual DbSet<ConciliadoraCartao> ConciliadorasCartao { get; set; }
        public virtual DbSet<ConexaoSignalR> ConexoesSignalR { get; set; }
        public virtual DbSet<DashboardComponente> DashboardComponentes { get; set; }
        public virtual DbSet<Etiqueta> Etiquetas { get; set; }
        public virtual DbSet<GuardaDocumento> GuardaDocumentos { get; set; }
        /// <summary>
        /// HangFireJobs maps the sis18 table that Hangfire_CreateJob also writes to directly with
        /// SQL, bypassing the change tracker.
        /// </summary>
        public virtual DbSet<HangFireJob> HangFireJobs { get; set; }
        /// <summary>
        /// InformacoesDoSistema maps the table that UpdateSystemInfo keeps in step through raw SQL.
        /// </summary>
        public virtual DbSet<InformacoesDoSistema> InformacoesDoSistema { get; set; }
        public virtual DbSet<ListaNegra> ListaNegra { get; set; }
        public virtual DbSet<ParametroEmpresa> ParametrosEmpresas { get; set; }
        public virtual DbSet<ParametroImportacaoCartao> ParametrosImportacaoCartao { get; set; }
        public virtual DbSet<ProgramaFidelidade> ProgramasFidelidade { get; set; }
        public virtual DbSet<Recurso> Recursos { get; set; }
        /// <summary>
        /// The profile and user permission link types are exposed in the system region alongside
        /// the resource table they refer to.
        /// </summary>
        public virtual DbSet<REL10_SEG01XRecursos> RecursosPerfis { get; set; }
        public virtual DbSet<REL12_ENT01XSEG02XRecursos> RecursosUsuarios { get; set; }
        public virtual DbSet<Servico> Servicos { get; set; }
        public virtual DbSet<ServicoSefaz> ServicosSefaz { get; set; }
        public virtual DbSet<Transacao> Transacoes { get; set; }
        public virtual DbSet<VersaoLayoutEFD> VersoesLayoutsEFD { get; set; }
        public virtual DbSet<VersaoTabela> VersoesTabelas { get; set; }
        public virtual DbSet<TPCartao> TiposCartoes { get; set; }

        #endregion

        #region [ DBSET SEGURANCA ]

        public virtual DbSet<Perfil> Perfis { get; set; }
        public virtual DbSet<Sessao> Sessao { get; set; }
        public virtual DbSet<TokenApi> TokensApi { get; set; }
        /// <summary>
        /// Usuarios maps the same users table that PosUpdate updates through raw SQL, so entities
        /// already loaded here do not see those hash changes until reloaded.
        /// </summary>
        public virtual DbSet<Usuario> Usuarios { get; set; }
        #endregion

        #region [ DBSET TIPOS ]

        public virtual DbSet<TPDocumento> TiposDocumentos { get; set; }
        public virtual DbSet<TPEntidade> TiposEntidades { get; set; }
        public virtual DbSet<TPExcessaoFiscal> TiposExcessoesFiscal { get; set; }
        public virtual DbSet<TPGuardaDocumento> TiposGuardaDocumentos { get; set; }
        public virtual DbSet<TPLancamentoCaixa> TiposLancamentosCaixa { get; set; }
        public virtual DbSet<TPLancamentoFinanceiro> TiposLancamentosFinanceiros { get; set; }
        public virtual DbSet<TPMensagem> TiposMensagens { get; set; }
        public virtual DbSet<TPNegociacoesAD> TiposNegociacoesAD { get; set; }
        public virtual DbSet<TPOperacaoContabil> TiposOperacoesContabeis { get; set; }
        public virtual DbSet<TPPlanoConta> TiposPlanosDeContasFinanceiro { get; set; }
        public virtual DbSet<TPProduto> TiposProdutos { get; set; }
        public virtual DbSet<TPTelefone> TiposTelefones { get; set; }
        public virtual DbSet<TPTributo> TiposTributos { get; set; }
        public virtual DbSet<TPVeiculo> TiposVeiculo { get; set; }

        #endregion
    }
}
