/*
 * Adds two non-nullable columns, log03_erroenvio (bit) and log03_ordem (int), to
 * dtk.log03_payload, and removes them again on rollback. Up and Down are inverses. Up adds both
 * columns with defaults of false and 0, so rows already in the table get a value without a
 * separate data update. Down drops the same two columns and discards whatever they held.
 * BuildTargetModel describes to EF Core the whole model as it stands once this migration has run,
 * including the new ErroEnvio and Ordem properties on Payload, so later model changes are compared
 * against it. The class attributes bind the migration to ModelDb and give it the identifier EF
 * Core uses to order it and record it in the migrations history.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Evnobex.DataTrack.EFModel;

#nullable disable

namespace Evnobex.DataTrack.EFModel.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ModelDb))]
    [Migration("20251128195200_001")]
    public class AddPayloadErrorFlagAndOrder : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is NOT NULL, so SQL Server needs the default of false to fill rows that
            // already exist. Without it, adding the column to a populated table would fail. It
            // backs Payload.ErroEnvio in the target model below.
            migrationBuilder.AddColumn<bool>(
                name: "log03_erroenvio",
                schema: "dtk",
                table: "log03_payload",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Every payload row present before this migration receives 0 here, so all of them
            // share the same log03_ordem value until something rewrites it. The two AddColumn
            // calls touch independent columns, so their order does not matter.
            migrationBuilder.AddColumn<int>(
                name: "log03_ordem",
                schema: "dtk",
                table: "log03_payload",
                type: "int",
                nullable: false,
                defaultValue: 0);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column loses its stored flags. If the migration is rolled back and then
            // applied again, existing rows come back as false and 0 rather than their earlier
            // values.
            migrationBuilder.DropColumn(
                name: "log03_erroenvio",
                schema: "dtk",
                table: "log03_payload");

            // This is the counterpart of the second AddColumn in Up. Like the first drop, it does
            // not depend on the other column still existing.
            migrationBuilder.DropColumn(
                name: "log03_ordem",
                schema: "dtk",
                table: "log03_payload");
        }

        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // Entities without an explicit schema fall into dtk. Every ToTable call below also
            // names dtk directly. The 128-character identifier limit matches the limit SQL Server
            // imposes on table and column names.
            modelBuilder
                .HasDefaultSchema("dtk")
                .HasAnnotation("ProductVersion", "9.0.10")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // This makes IDENTITY the model-wide strategy for integer keys whose values are
            // generated on add. The per-property UseIdentityColumn calls below then apply it to
            // each bigint Id.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

            // ChangeTrack maps to dtk.log02_changetracking, with one row per change: a table name,
            // an index value and a timestamp.
            modelBuilder.Entity("Evnobex.DataTrack.EFModel.Data.ChangeTrack", b =>
                {
                    // ValueGeneratedOnAdd together with the identity column means EF omits
                    // log02_id on insert and reads back the value the database assigns.
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasColumnName("log02_id");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"));

                    b.Property<DateTime>("DataHora")
                        .HasColumnType("datetime2")
                        .HasColumnName("log02_datahora");

                    // Tabela and ValorIndice are both required nvarchar(200). A longer string is
                    // rejected by the database on save rather than truncated by the model.
                    b.Property<string>("Tabela")
                        .IsRequired()
                        .HasMaxLength(200)
                        .HasColumnType("nvarchar(200)")
                        .HasColumnName("log02_tabela");

                    b.Property<string>("ValorIndice")
                        .IsRequired()
                        .HasMaxLength(200)
                        .HasColumnType("nvarchar(200)")
                        .HasColumnName("log02_valorindice");

                    b.HasKey("Id");

                    b.ToTable("log02_changetracking", "dtk");
                });

            // Evento maps to dtk.log01_eventos. Its text properties use IsUnicode(false), so they
            // become varchar rather than nvarchar. Chamada and Excecao may be null, while
            // Mensagem, Estacao and Nivel are required.
            modelBuilder.Entity("Evnobex.DataTrack.EFModel.Data.Evento", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasColumnName("log01_id");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"));

                    b.Property<string>("Chamada")
                        .IsUnicode(false)
                        .HasColumnType("varchar(max)")
                        .HasColumnName("log01_chamada");

                    b.Property<DateTime>("DataHora")
                        .HasColumnType("datetime2")
                        .HasColumnName("log01_datahora");

                    b.Property<string>("Estacao")
                        .IsRequired()
                        .HasMaxLength(50)
                        .IsUnicode(false)
                        .HasColumnType("varchar(50)")
                        .HasColumnName("log01_estacao");

                    b.Property<string>("Excecao")
                        .IsUnicode(false)
                        .HasColumnType("varchar(max)")
                        .HasColumnName("log01_excecao");

                    b.Property<string>("Mensagem")
                        .IsRequired()
                        .IsUnicode(false)
                        .HasColumnType("varchar(max)")
                        .HasColumnName("log01_mensagem");

                    b.Property<string>("Nivel")
                        .IsRequired()
                        .HasMaxLength(50)
                        .IsUnicode(false)
                        .HasColumnType("varchar(50)")
                        .HasColumnName("log01_nivel");

                    // Origem is the only bounded optional text column here. It can be null, and
                    // when set it is limited to 250 characters.
                    b.Property<string>("Origem")
                        .HasMaxLength(250)
                        .IsUnicode(false)
                        .HasColumnType("varchar(250)")
                        .HasColumnName("log01_origem");

                    b.HasKey("Id");

                    b.ToTable("log01_eventos", "dtk");
                });

            // The model records no value generation for this Guid key. Code that inserts a row
            // must therefore set sis00_id itself.
            modelBuilder.Entity("Evnobex.DataTrack.EFModel.Data.InformacaoDoSistema", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("sis00_id");

                    // MQUrl, VersaoDb and VersaoSistema are all optional varchar columns, capped
                    // at 200, 20 and 20 characters respectively.
                    b.Property<string>("MQUrl")
                        .HasMaxLength(200)
                        .IsUnicode(false)
                        .HasColumnType("varchar(200)")
                        .HasColumnName("sis00_mqurl");

                    b.Property<string>("VersaoDb")
                        .HasMaxLength(20)
                        .IsUnicode(false)
                        .HasColumnType("varchar(20)")
                        .HasColumnName("sis00_versaodb");

                    b.Property<string>("VersaoSistema")
                        .HasMaxLength(20)
                        .IsUnicode(false)
                        .HasColumnType("varchar(20)")
                        .HasColumnName("sis00_versaosistema");

                    b.HasKey("Id");

                    b.ToTable("sis00_informacoesdosistema", "dtk");
                });

            // MapeamentoIntegracao uses a string key of at most 10 characters in sis01_id. Its
            // required script columns are varchar(MAX), so their length is effectively unbounded.
            modelBuilder.Entity("Evnobex.DataTrack.EFModel.Data.MapeamentoIntegracao", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(10)
                        .HasColumnType("nvarchar(10)")
                        .HasColumnName("sis01_id");

                    // CargaInicialOrdem is a non-nullable int. A row saved without setting it
                    // stores 0.
                    b.Property<int>("CargaInicialOrdem")
                        .HasColumnType("int")
                        .HasColumnName("sis01_cargainicialordem");

                    b.Property<string>("Integracao")
                        .IsRequired()
                        .HasMaxLength(6)
                        .HasColumnType("nvarchar(6)")
                        .HasColumnName("sis01_integracao");

                    b.Property<string>("ParametroDef")
                        .HasMaxLength(250)
                        .HasColumnType("nvarchar(250)")
                        .HasColumnName("sis01_parametrodef");

                    b.Property<string>("ScriptSelect")
                        .IsRequired()
                        .HasColumnType("varchar(MAX)")
                        .HasColumnName("sis01_scriptselect");

                    b.Property<string>("ScriptWhereInitial")
                        .IsRequired()
                        .HasColumnType("varchar(MAX)")
                        .HasColumnName("sis01_scriptwhereinitial");

                    b.Property<string>("ScriptWhereTrigger")
                        .IsRequired()
                        .HasColumnType("varchar(MAX)")
                        .HasColumnName("sis01_scriptwheretrigger");

                    b.Property<string>("TabelasMonitorados")
                        .IsRequired()
                        .HasColumnType("varchar(300)")
                        .HasColumnName("sis01_tabelasmonitoras");

                    b.Property<string>("TriggerFiltro")
                        .HasMaxLength(250)
                        .HasColumnType("nvarchar(250)")
                        .HasColumnName("sis01_triggerfiltro");

                    b.Property<string>("TriggerFiltroSubscriber")
                        .HasColumnType("varchar(MAX)")
                        .HasColumnName("sis01_triggerfiltrosubscriber");

                    b.HasKey("Id");

                    b.ToTable("sis01_mapeamentosintegracao", "dtk");
                });

            // MapeamentoIntegracaoPK reuses the sis01_id column name for its Id. The target model
            // declares no relationship between this entity and MapeamentoIntegracao.
            modelBuilder.Entity("Evnobex.DataTrack.EFModel.Data.MapeamentoIntegracaoPK", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(10)
                        .HasColumnType("nvarchar(10)")
                        .HasColumnName("sis01_id");

                    // OrigemValor is the second key part and is stored in a column named sis02_id,
                    // not in a column with an origem name.
                    b.Property<string>("OrigemValor")
                        .HasMaxLength(45)
                        .HasColumnType("nvarchar(45)")
                        .HasColumnName("sis02_id");

                    b.Property<string>("DestinoTipo")
                        .IsRequired()
                        .HasMaxLength(15)
                        .HasColumnType("nvarchar(15)")
                        .HasColumnName("sis02_destinotipo");

                    b.Property<string>("DestinoValor")
                        .IsRequired()
                        .HasMaxLength(45)
                        .HasColumnType("nvarchar(45)")
                        .HasColumnName("sis02_destinovalor");

                    b.Property<string>("OrigemTipo")
                        .IsRequired()
                        .HasMaxLength(15)
                        .HasColumnType("nvarchar(15)")
                        .HasColumnName("sis02_origemtipo");

                    // The key is composite, so one sis01_id can own many rows, one per
                    // OrigemValor. A duplicate (Id, OrigemValor) pair is rejected.
                    b.HasKey("Id", "OrigemValor");

                    b.ToTable("sis02_mapeamentosintegracaopks", "dtk");
                });

            // Payload is the entity whose table this migration alters. The rest of its mapping is
            // unchanged by Up.
            modelBuilder.Entity("Evnobex.DataTrack.EFModel.Data.Payload", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasColumnName("log03_id");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"));

                    // AssinanteId is a Guid stored in sis03_id. No relationship from Payload to
                    // Subscriber is declared in this model.
                    b.Property<Guid>("AssinanteId")
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("sis03_id");

                    b.Property<string>("Dados")
                        .IsRequired()
                        .HasColumnType("varchar(MAX)")
                        .HasColumnName("log03_dados");

                    b.Property<DateTime>("DataCriacao")
                        .HasColumnType("datetime2")
                        .HasColumnName("log03_datacriacao");

                    // DataInicio and DataFim are nullable, so a payload can exist with neither
                    // set. DataCriacao, by contrast, is always required.
                    b.Property<DateTime?>("DataFim")
                        .HasColumnType("datetime2")
                        .HasColumnName("log03_datafim");

                    b.Property<DateTime?>("DataInicio")
                        .HasColumnType("datetime2")
                        .HasColumnName("log03_datainicio");

                    b.Property<string>("Destino")
                        .IsRequired()
                        .HasMaxLength(10)
                        .HasColumnType("nvarchar(10)")
                        .HasColumnName("log03_destino");

                    b.Property<string>("Direcao")
                        .IsRequired()
                        .HasMaxLength(3)
                        .HasColumnType("nvarchar(3)")
                        .HasColumnName("log03_direcao");

                    // ErroEnvio and Ordem are the properties backed by the two columns added in
                    // Up. The target model declares no default for them, so an EF insert writes
                    // the CLR value, for example false and 0 for a new object.
                    b.Property<bool>("ErroEnvio")
                        .HasColumnType("bit")
                        .HasColumnName("log03_erroenvio");

                    // Hash is required and limited to 40 characters.
                    b.Property<string>("Hash")
                        .IsRequired()
                        .HasMaxLength(40)
                        .HasColumnType("nvarchar(40)")
                        .HasColumnName("log03_hash");

                    b.Property<int>("Ordem")
                        .HasColumnType("int")
                        .HasColumnName("log03_ordem");

                    b.HasKey("Id");

                    b.ToTable("log03_payload", "dtk");
                });

            // REL01_SIS03XLOG03 links a payload (CargaId, stored in log03_id) to a subscriber
            // (SubscriberId, stored in sis03_id). It also records start and end times and a
            // Reinicios count for that pair.
            modelBuilder.Entity("Evnobex.DataTrack.EFModel.Data.Relacionamentos.REL01_SIS03XLOG03", b =>
                {
                    b.Property<long>("CargaId")
                        .HasColumnType("bigint")
                        .HasColumnName("log03_id");

                    b.Property<string>("SubscriberId")
                        .HasMaxLength(40)
                        .HasColumnType("nvarchar(40)")
                        .HasColumnName("sis03_id");

                    b.Property<DateTime?>("DataFim")
                        .HasColumnType("datetime2")
                        .HasColumnName("rel01_datafim");

                    b.Property<DateTime>("DataInicio")
                        .HasColumnType("datetime2")
                        .HasColumnName("rel01_datainicio");

                    b.Property<int>("Reinicios")
                        .HasColumnType("int")
                        .HasColumnName("rel01_reinicios");

                    // The pair (CargaId, SubscriberId) must be unique, so the same payload appears
                    // at most once per subscriber.
                    b.HasKey("CargaId", "SubscriberId");

                    // CargaId leads the composite key, so the key index cannot serve lookups by
                    // subscriber alone. This separate index covers queries and the foreign-key
                    // checks on SubscriberId.
                    b.HasIndex("SubscriberId");

                    b.ToTable("rel01_sis03xlog03", "dtk");
                });

            // REL02_SIS01XSIS03 pairs a mapping with a subscriber under a composite key. No
            // relationships for it are declared in this model.
            modelBuilder.Entity("Evnobex.DataTrack.EFModel.Data.Relacionamentos.REL02_SIS01XSIS03", b =>
                {
                    b.Property<string>("MapeamentoId")
                        .HasMaxLength(10)
                        .HasColumnType("nvarchar(10)")
                        .HasColumnName("sis01_id");

                    b.Property<string>("SubscriberId")
                        .HasMaxLength(40)
                        .HasColumnType("nvarchar(40)")
                        .HasColumnName("sis03_id");

                    // DataCarga is a datetime2 property stored in the column named
                    // sis01_cargainicialordem.
                    b.Property<DateTime>("DataCarga")
                        .HasColumnType("datetime2")
                        .HasColumnName("sis01_cargainicialordem");

                    b.Property<int>("QuantidadeCarga")
                        .HasColumnType("int")
                        .HasColumnName("rel02_cargainicialquantidade");

                    // Status is required and may hold up to 700 characters.
                    b.Property<string>("Status")
                        .IsRequired()
                        .HasMaxLength(700)
                        .HasColumnType("nvarchar(700)")
                        .HasColumnName("rel02_status");

                    b.HasKey("MapeamentoId", "SubscriberId");

                    b.ToTable("rel02_sis01xsis03", "dtk");
                });

            // Subscriber keys are strings of up to 40 characters. This matches the nvarchar(40)
            // SubscriberId columns in both relationship tables.
            modelBuilder.Entity("Evnobex.DataTrack.EFModel.Data.Subscriber", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(40)
                        .HasColumnType("nvarchar(40)")
                        .HasColumnName("sis03_id");

                    b.Property<string>("ChaveAutorizacao")
                        .IsRequired()
                        .HasMaxLength(20)
                        .HasColumnType("nvarchar(20)")
                        .HasColumnName("sis03_chaveautorizacao");

                    b.Property<string>("QueryFilters")
                        .IsRequired()
                        .HasMaxLength(100)
                        .HasColumnType("nvarchar(100)")
                        .HasColumnName("sis03_queryfilters");

                    b.Property<string>("TenantId")
                        .IsRequired()
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)")
                        .HasColumnName("sis03_tenantid");

                    b.Property<string>("TipoIntegracao")
                        .IsRequired()
                        .HasMaxLength(10)
                        .HasColumnType("nvarchar(10)")
                        .HasColumnName("sis03_tipointegracao");

                    b.HasKey("Id");

                    b.ToTable("sis03_assinantes", "dtk");
                });

            // This block adds the foreign keys of REL01 after all entities are defined. Both
            // relationships are required and cascade on delete, so deleting a Payload or a
            // Subscriber also deletes its REL01 rows. WithMany() without an argument means neither
            // principal has a collection navigation back to REL01.
            modelBuilder.Entity("Evnobex.DataTrack.EFModel.Data.Relacionamentos.REL01_SIS03XLOG03", b =>
                {
                    b.HasOne("Evnobex.DataTrack.EFModel.Data.Payload", "Carga")
                        .WithMany()
                        .HasForeignKey("CargaId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Evnobex.DataTrack.EFModel.Data.Subscriber", "Assinante")
                        .WithMany()
                        .HasForeignKey("SubscriberId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // These calls register Assinante and Carga as navigation properties on REL01
                    // only. This lets code load the linked subscriber and payload from a REL01
                    // row.
                    b.Navigation("Assinante");

                    b.Navigation("Carga");
                });
        }
    }
}
