using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Evnobex.DataTrack.EFModel;

#nullable disable

namespace Evnobex.DataTrack.EFModel.Migrations
{
    [DbContext(typeof(ModelDb))]
    partial class ModelDbModelSnapshot : ModelSnapshot
    {
        protected override void BuildModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder
                .HasDefaultSchema("dtk")
                .HasAnnotation("ProductVersion", "9.0.10")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder, 1L, 1);

            modelBuilder.Entity("Evnobex.DataTrack.EFModel.Data.ChangeTrack", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasColumnName("log02_id");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"), 1L, 1);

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

            modelBuilder.Entity("Evnobex.DataTrack.EFModel.Data.Evento", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasColumnName("log01_id");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"), 1L, 1);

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

                    b.HasKey("AssinanteId", "MapeamentoId", "ValorNoPublicador");

                    b.ToTable("sis02_mapeamentosintegracaopks", "dtk");
                });

            modelBuilder.Entity("Evnobex.DataTrack.EFModel.Data.Payload", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasColumnName("log03_id");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"), 1L, 1);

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

                    b.HasIndex("SubscriberId");

                    b.ToTable("rel01_sis03xlog03", "dtk");
                });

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

            modelBuilder.Entity("Evnobex.DataTrack.EFModel.Data.Subscriber", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(40)
                        .HasColumnType("nvarchar(40)")
                        .HasColumnName("sis03_id");

                    b.Property<string>("ChaveAutorizacao")
                        .IsRequired()
                        .HasMaxLength(100)
                        .HasColumnType("nvarchar(100)")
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

                    b.Navigation("Assinante");

                    b.Navigation("Carga");
                });
#pragma warning restore 612, 618
        }
    }
}
