/*
 * Reshapes the dtk.sis02_mapeamentosintegracaopks table so its rows are also keyed by a new
 * sis03_id column. Up drops the old two-column primary key, renames four columns, adds sis03_id as
 * a non-null uniqueidentifier, and then recreates the key over sis03_id, sis01_id and the renamed
 * sis02_valornopublicador. Down runs the mirror steps in reverse order and restores the key over
 * sis01_id and sis02_id. BuildTargetModel describes the whole dtk model as it stands once Up has
 * run; EF Core migrations compare later model changes against this snapshot, and it changes
 * nothing in the database. The key constraint keeps the same name in both directions, so each
 * direction drops it before changing columns and adds it back only at the end.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Evnobex.DataTrack.EFModel.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ModelDb))]
    [Migration("20260325173011_005")]
    public class ReshapeIntegrationMappingPk : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The current key covers sis01_id and sis02_id. It is dropped first because the key is
            // rebuilt under the same constraint name with a different set of columns, and SQL
            // Server rejects a second constraint with that name while the old one still exists.
            migrationBuilder.DropPrimaryKey(
                name: "PK_sis02_mapeamentosintegracaopks",
                table: "sis02_mapeamentosintegracaopks",
                schema: "dtk");

            // Renames keep the existing data in place rather than dropping and re-adding columns.
            // None of the four new names matches any old name, so the order of these four calls
            // does not matter.
            migrationBuilder.RenameColumn(
                name: "sis02_origemtipo",
                table: "sis02_mapeamentosintegracaopks",
                newName: "sis02_tiponopublicador",
                schema: "dtk");

            migrationBuilder.RenameColumn(
                name: "sis02_destinovalor",
                table: "sis02_mapeamentosintegracaopks",
                newName: "sis02_valornoassinante",
                schema: "dtk");

            migrationBuilder.RenameColumn(
                name: "sis02_destinotipo",
                table: "sis02_mapeamentosintegracaopks",
                newName: "sis02_tiponoassinante",
                schema: "dtk");

            // The former sis02_id keeps its values under the new name and stays a key column. Rows
            // that were unique on sis01_id plus sis02_id therefore stay unique on the new
            // three-column key.
            migrationBuilder.RenameColumn(
                name: "sis02_id",
                table: "sis02_mapeamentosintegracaopks",
                newName: "sis02_valornopublicador",
                schema: "dtk");

            // The column is non-null, so existing rows need a value when it is added. Every
            // existing row gets this same default, so sis03_id does not tell those rows apart.
            // Their uniqueness under the new key still rests on the two columns carried over from
            // the old key.
            migrationBuilder.AddColumn<Guid>(
                name: "sis03_id",
                table: "sis02_mapeamentosintegracaopks",
                type: "uniqueidentifier",
                nullable: false,
                schema: "dtk",
                defaultValue: new Guid("00000000-0000-0000-0000-000000000000"));

            // Added last, after sis03_id exists and the renames are done. sis03_id comes first in
            // the column order, so the key's index serves lookups that filter on sis03_id alone or
            // on sis03_id with sis01_id. The column list must match the HasKey call for
            // MapeamentoIntegracaoPK in the target model below.
            migrationBuilder.AddPrimaryKey(
                name: "PK_sis02_mapeamentosintegracaopks",
                table: "sis02_mapeamentosintegracaopks",
                columns: ["sis03_id", "sis01_id", "sis02_valornopublicador"],
                schema: "dtk");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down undoes Up in reverse order. The three-column key has to go before sis03_id can
            // be dropped, because SQL Server will not drop a column that is part of a primary key.
            migrationBuilder.DropPrimaryKey(
                name: "PK_sis02_mapeamentosintegracaopks",
                table: "sis02_mapeamentosintegracaopks",
                schema: "dtk");

            // Dropping sis03_id discards its values. If, by then, rows exist that share sis01_id
            // and sis02_valornopublicador but differ only in sis03_id, the two-column key restored
            // at the end finds duplicates and its creation fails.
            migrationBuilder.DropColumn(
                name: "sis03_id",
                table: "sis02_mapeamentosintegracaopks",
                schema: "dtk");

            // Each rename here reverses one from Up. As in Up, no target name collides with a
            // current name, so running them in a different order from Up has no effect.
            migrationBuilder.RenameColumn(
                name: "sis02_valornoassinante",
                table: "sis02_mapeamentosintegracaopks",
                newName: "sis02_destinovalor",
                schema: "dtk");

            migrationBuilder.RenameColumn(
                name: "sis02_tiponopublicador",
                table: "sis02_mapeamentosintegracaopks",
                newName: "sis02_origemtipo",
                schema: "dtk");

            migrationBuilder.RenameColumn(
                name: "sis02_tiponoassinante",
                table: "sis02_mapeamentosintegracaopks",
                newName: "sis02_destinotipo",
                schema: "dtk");

            migrationBuilder.RenameColumn(
                name: "sis02_valornopublicador",
                table: "sis02_mapeamentosintegracaopks",
                newName: "sis02_id",
                schema: "dtk");

            // Recreates the key under its original name over sis01_id and the renamed-back
            // sis02_id. This matches the table's shape before Up ran.
            migrationBuilder.AddPrimaryKey(
                name: "PK_sis02_mapeamentosintegracaopks",
                table: "sis02_mapeamentosintegracaopks",
                columns: ["sis01_id", "sis02_id"],
                schema: "dtk");
        }

        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // The target model covers every entity after this migration, not only the reshaped
            // table. The 128-character identifier limit matches SQL Server's limit on identifier
            // length.
            modelBuilder
                .HasDefaultSchema("dtk")
                .HasAnnotation("ProductVersion", "9.0.10")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Makes IDENTITY the default value-generation strategy for integer keys generated on
            // add. The three long Id properties below all use it.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

            // Entities and properties are named by strings, so this snapshot does not depend on
            // the current shape of the entity classes.
            modelBuilder.Entity("Evnobex.DataTrack.EFModel.Data.ChangeTrack", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasColumnName("log02_id");

                    // Maps the key to an IDENTITY column, so the database assigns log02_id on
                    // insert. The same pattern is repeated for log01_id and log03_id.
                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"));

                    b.Property<DateTime>("DataHora")
                        .HasColumnType("datetime2")
                        .HasColumnName("log02_datahora");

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

            // Text columns here use IsUnicode(false) with varchar types. Chamada, Excecao and
            // Origem lack IsRequired and so are nullable, while Estacao, Mensagem and Nivel are
            // required.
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

                    b.Property<string>("Origem")
                        .HasMaxLength(250)
                        .IsUnicode(false)
                        .HasColumnType("varchar(250)")
                        .HasColumnName("log01_origem");

                    b.HasKey("Id");

                    b.ToTable("log01_eventos", "dtk");
                });

            modelBuilder.Entity("Evnobex.DataTrack.EFModel.Data.InformacaoDoSistema", b =>
                {
                    // No value generation is declared for this Guid key, unlike the
                    // identity-backed long keys above.
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("sis00_id");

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

            // Keyed on the pair sis01_id and sis01_integracao, so the same sis01_id can appear
            // once for each distinct sis01_integracao value.
            modelBuilder.Entity("Evnobex.DataTrack.EFModel.Data.MapeamentoIntegracao", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(10)
                        .HasColumnType("nvarchar(10)")
                        .HasColumnName("sis01_id");

                    b.Property<string>("Integracao")
                        .HasMaxLength(6)
                        .HasColumnType("nvarchar(6)")
                        .HasColumnName("sis01_integracao");

                    b.Property<int>("CargaInicialOrdem")
                        .HasColumnType("int")
                        .HasColumnName("sis01_cargainicialordem");

                    b.Property<string>("ParametroDef")
                        .HasMaxLength(250)
                        .HasColumnType("nvarchar(250)")
                        .HasColumnName("sis01_parametrodef");

                    b.Property<string>("ScriptDelete")
                        .HasColumnType("varchar(MAX)")
                        .HasColumnName("sis01_scriptdelete");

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

                    // The property name and the column name differ here, so raw SQL must refer to
                    // sis01_tabelasmonitoras.
                    b.Property<string>("TabelasMonitorados")
                        .IsRequired()
                        .HasColumnType("varchar(300)")
                        .HasColumnName("sis01_tabelasmonitoras");

                    b.Property<string>("TabelasStamp")
                        .IsRequired()
                        .HasColumnType("varchar(300)")
                        .HasColumnName("sis01_tabelasstamp");

                    b.Property<string>("TriggerFiltro")
                        .HasMaxLength(250)
                        .HasColumnType("nvarchar(250)")
                        .HasColumnName("sis01_triggerfiltro");

                    b.Property<string>("TriggerFiltroSubscriber")
                        .HasColumnType("varchar(MAX)")
                        .HasColumnName("sis01_triggerfiltrosubscriber");

                    b.HasKey("Id", "Integracao");

                    b.ToTable("sis01_mapeamentosintegracao", "dtk");
                });

            // This is the entity that Up reshapes. Its properties follow the new columns:
            // AssinanteId is on sis03_id, MapeamentoId is on sis01_id and ValorNoPublicador is on
            // sis02_valornopublicador.
            modelBuilder.Entity("Evnobex.DataTrack.EFModel.Data.MapeamentoIntegracaoPK", b =>
                {
                    b.Property<Guid>("AssinanteId")
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("sis03_id");

                    b.Property<string>("MapeamentoId")
                        .HasMaxLength(10)
                        .HasColumnType("nvarchar(10)")
                        .HasColumnName("sis01_id");

                    b.Property<string>("ValorNoPublicador")
                        .HasMaxLength(45)
                        .HasColumnType("nvarchar(45)")
                        .HasColumnName("sis02_valornopublicador");

                    // The non-key columns are all required and capped at 15 or 45 characters.
                    // ValorNoAssinante shares the 45-character limit of ValorNoPublicador.
                    b.Property<string>("TipoNoAssinante")
                        .IsRequired()
                        .HasMaxLength(15)
                        .HasColumnType("nvarchar(15)")
                        .HasColumnName("sis02_tiponoassinante");

                    b.Property<string>("TipoNoPublicador")
                        .IsRequired()
                        .HasMaxLength(15)
                        .HasColumnType("nvarchar(15)")
                        .HasColumnName("sis02_tiponopublicador");

                    b.Property<string>("ValorNoAssinante")
                        .IsRequired()
                        .HasMaxLength(45)
                        .HasColumnType("nvarchar(45)")
                        .HasColumnName("sis02_valornoassinante");

                    // The key column order matches the AddPrimaryKey call in Up. If the order here
                    // differed, the next model comparison would see a changed key and produce
                    // another drop and re-add.
                    b.HasKey("AssinanteId", "MapeamentoId", "ValorNoPublicador");

                    b.ToTable("sis02_mapeamentosintegracaopks", "dtk");
                });

            // Payload also carries sis03_id as a Guid, the same column name and type as the new
            // key column in sis02_mapeamentosintegracaopks. This model declares no relationship
            // between the two.
            modelBuilder.Entity("Evnobex.DataTrack.EFModel.Data.Payload", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasColumnName("log03_id");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"));

                    b.Property<string>("Action")
                        .IsRequired()
                        .HasMaxLength(14)
                        .HasColumnType("nvarchar(14)")
                        .HasColumnName("log03_acao");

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

                    b.Property<bool>("ErroEnvio")
                        .HasColumnType("bit")
                        .HasColumnName("log03_erroenvio");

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

            // Join rows that link a log03_payload row to a sis03_assinantes row. Here sis03_id is
            // nvarchar(40), the type of the Subscriber key it refers to.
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

                    b.HasKey("CargaId", "SubscriberId");

                    // The key starts with CargaId, so that foreign key is already covered by the
                    // key's index. SubscriberId is not the leading key column, so it gets its own
                    // index to support the relationship declared further down.
                    b.HasIndex("SubscriberId");

                    b.ToTable("rel01_sis03xlog03", "dtk");
                });

            // The composite key on sis01_id and sis03_id allows at most one status row for each
            // pair.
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

                    // DataCarga is stored in a column named sis01_cargainicialordem in this table.
                    // That column is separate from the int column of the same name in
                    // sis01_mapeamentosintegracao.
                    b.Property<DateTime>("DataCarga")
                        .HasColumnType("datetime2")
                        .HasColumnName("sis01_cargainicialordem");

                    b.Property<int>("QuantidadeCarga")
                        .HasColumnType("int")
                        .HasColumnName("rel02_cargainicialquantidade");

                    b.Property<string>("Status")
                        .IsRequired()
                        .HasMaxLength(700)
                        .HasColumnType("nvarchar(700)")
                        .HasColumnName("rel02_status");

                    b.HasKey("MapeamentoId", "SubscriberId");

                    b.ToTable("rel02_sis01xsis03", "dtk");
                });

            // The key is a string of up to 40 characters with no value generation declared.
            // ChaveAutorizacao, QueryFilters, TenantId and TipoIntegracao are required, and the
            // other non-key column, IsNew, is a non-nullable bit.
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

                    b.Property<bool>("IsNew")
                        .HasColumnType("bit")
                        .HasColumnName("sis03_isnew");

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

            // Relationships are configured in a second block, after every entity has been
            // declared, because they refer to Payload and Subscriber by name. REL01 is the only
            // entity in this model that declares relationships.
            modelBuilder.Entity("Evnobex.DataTrack.EFModel.Data.Relacionamentos.REL01_SIS03XLOG03", b =>
                {
                    // The relationship is required and cascades. Deleting a log03_payload row
                    // removes its REL01 rows, and a REL01 row cannot exist without its payload.
                    b.HasOne("Evnobex.DataTrack.EFModel.Data.Payload", "Carga")
                        .WithMany()
                        .HasForeignKey("CargaId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // The subscriber side follows the same rule. WithMany is called with no
                    // argument, so Subscriber exposes no collection back to these rows.
                    b.HasOne("Evnobex.DataTrack.EFModel.Data.Subscriber", "Assinante")
                        .WithMany()
                        .HasForeignKey("SubscriberId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // The Assinante and Carga navigations give each REL01 row direct access to its
                    // related Subscriber and Payload.
                    b.Navigation("Assinante");

                    b.Navigation("Carga");
                });
#pragma warning restore 612, 618
        }
    }
}
