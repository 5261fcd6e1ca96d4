using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

#nullable disable

namespace Evnobex.FuelMonitor.EFModel.Migrations
{
    [DbContext(typeof(ModelDb))]
    [Migration("20260409155318_015")]
    partial class WidenSistemaIdentifierColumns
    {
        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder
                .HasDefaultSchema("fmr")
                .HasAnnotation("ProductVersion", "9.0.10")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Abastecimento", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasColumnName("fmr03_id");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"));

                    b.Property<string>("BicoCodigo")
                        .IsRequired()
                        .HasMaxLength(3)
                        .IsUnicode(false)
                        .HasColumnType("varchar(3)")
                        .HasColumnName("fmr03_bicocodigo");

                    b.Property<DateTime>("DataMovimento")
                        .HasColumnType("datetime2")
                        .HasColumnName("fmr03_datamovimento");

                    b.Property<decimal>("EncerranteFinal")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr03_encerrantefinal");

                    b.Property<decimal>("EncerranteInicial")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr03_encerranteincial");

                    b.Property<string>("IdentFid1")
                        .IsRequired()
                        .HasMaxLength(20)
                        .IsUnicode(false)
                        .HasColumnType("varchar(20)")
                        .HasColumnName("fmr03_identfid1");

                    b.Property<string>("IdentFid2")
                        .HasMaxLength(20)
                        .IsUnicode(false)
                        .HasColumnType("varchar(20)")
                        .HasColumnName("fmr03_identfid2");

                    b.Property<Guid>("MonitorId")
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("fmr02_id");

                    b.Property<decimal>("Quantidade")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr03_quantidade");

                    b.Property<string>("StrFull")
                        .IsRequired()
                        .HasMaxLength(200)
                        .IsUnicode(false)
                        .HasColumnType("varchar(200)")
                        .HasColumnName("fmr03_strfull");

                    b.Property<string>("TipoUso")
                        .HasMaxLength(3)
                        .IsUnicode(false)
                        .HasColumnType("varchar(3)")
                        .HasColumnName("fmr03_tipouso");

                    b.Property<decimal>("ValorTotal")
                        .HasPrecision(18, 2)
                        .HasColumnType("decimal(18,2)")
                        .HasColumnName("fmr03_valortotal");

                    b.Property<decimal>("ValorUnitarioOriginal")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr03_valorunitariooriginal");

                    b.Property<decimal>("ValorUntiario")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr03_valorunitario");

                    b.Property<string>("VinculoInfo")
                        .HasMaxLength(60)
                        .IsUnicode(false)
                        .HasColumnType("varchar(60)")
                        .HasColumnName("fmr03_vinculoinfo");

                    b.HasKey("Id");

                    b.HasIndex("MonitorId");

                    b.ToTable("fmr03_abastecimentos", "fmr");
                });

            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.AbastecimentoIgnorado", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasColumnName("fmr11_id");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"));

                    b.Property<string>("Motivo")
                        .IsRequired()
                        .HasMaxLength(200)
                        .IsUnicode(false)
                        .HasColumnType("varchar(200)")
                        .HasColumnName("fmr11_motivo");

                    b.Property<string>("StrFull")
                        .IsRequired()
                        .HasMaxLength(200)
                        .IsUnicode(false)
                        .HasColumnType("varchar(200)")
                        .HasColumnName("fmr11_strfull");

                    b.HasKey("Id");

                    b.ToTable("fmr11_abastecimentosignorados", "fmr");
                });

            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Agendamento", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasColumnName("fmr06_id");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    b.Property<string>("Comando")
                        .IsRequired()
                        .HasMaxLength(200)
                        .HasColumnType("nvarchar(200)")
                        .HasColumnName("fmr06_comando");

                    b.Property<DateTime?>("DataExecucao")
                        .HasColumnType("datetime2")
                        .HasColumnName("fmr06_dataexecucao");

                    b.Property<DateTime>("DataSolicitacao")
                        .HasColumnType("datetime2")
                        .HasColumnName("fmr06_datasolicitacao");

                    b.Property<string>("MonitorComando")
                        .HasMaxLength(400)
                        .HasColumnType("nvarchar(400)")
                        .HasColumnName("fmr06_monitorcomando");

                    b.Property<Guid>("MonitorId")
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("fmr06_monitorid");

                    b.Property<string>("Parametro")
                        .IsUnicode(false)
                        .HasColumnType("varchar(max)")
                        .HasColumnName("fmr06_parametro");

                    b.Property<string>("Resposta")
                        .HasColumnType("varchar(max)")
                        .HasColumnName("fmr06_resposta");

                    b.Property<int>("Status")
                        .HasColumnType("int")
                        .HasColumnName("fmr06_status");

                    b.Property<int>("Tentativas")
                        .HasColumnType("int")
                        .HasColumnName("fmr06_tentativas");

                    b.Property<decimal>("Valor")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr06_valor");

                    b.HasKey("Id");

                    b.ToTable("fmr06_agendamentos", "fmr");
                });

            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Bico", b =>
                {
                    b.Property<int>("Id")
                        .HasColumnType("int")
                        .HasColumnName("fmr04_id");

                    b.Property<Guid>("MonitorId")
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("fmr02_id");

                    b.Property<string>("CodigoMonitor")
                        .IsRequired()
                        .HasMaxLength(3)
                        .IsUnicode(false)
                        .HasColumnType("varchar(3)")
                        .HasColumnName("fmr04_codigo");

                    b.Property<bool>("Desativado")
                        .HasColumnType("bit")
                        .HasColumnName("fmr04_desativado");

                    b.Property<string>("Descricao")
                        .IsRequired()
                        .HasMaxLength(120)
                        .IsUnicode(false)
                        .HasColumnType("varchar(120)")
                        .HasColumnName("fmr04_descricao");

                    b.Property<int>("EscalaQuantidade")
                        .HasColumnType("int")
                        .HasColumnName("fmr04_escalaquantidade");

                    b.Property<int>("EscalaValorUnitario")
                        .HasColumnType("int")
                        .HasColumnName("fmr04_escalavalorunitario");

                    b.Property<string>("Numero")
                        .IsRequired()
                        .HasMaxLength(3)
                        .IsUnicode(false)
                        .HasColumnType("varchar(3)")
                        .HasColumnName("fmr04_numero");

                    b.Property<DateTime?>("PPAtivacao")
                        .HasColumnType("datetime2")
                        .HasColumnName("fmr04_ppativacao");

                    b.Property<bool>("PPAtivo")
                        .HasColumnType("bit")
                        .HasColumnName("fmr04_ppativo");

                    b.Property<DateTime?>("PPTimeOut")
                        .HasColumnType("datetime2")
                        .HasColumnName("fmr04_pptimeout");

                    b.Property<int>("ProdutoId")
                        .HasColumnType("int")
                        .HasColumnName("fmr04_produtoid");

                    b.Property<int>("Status")
                        .HasColumnType("int")
                        .HasColumnName("fmr04_status");

                    b.Property<decimal>("TotalQuantidade")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr04_totalquantidade");

                    b.Property<decimal>("TotalValor")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr04_totalvalor");

                    b.Property<decimal>("UltimaQuantidade")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr04_ultimaquantidade");

                    b.Property<decimal>("UltimoValor")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr04_ultimovalor");

                    b.Property<decimal>("ValorLitro_Nivel0")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr04_valor_nivel0");

                    b.Property<decimal>("ValorLitro_Nivel1")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr04_valor_nivel1");

                    b.Property<decimal>("ValorLitro_Nivel2")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr04_valor_nivel2");

                    b.HasKey("Id", "MonitorId");

                    b.HasIndex("MonitorId");

                    b.ToTable("fmr04_bicos", "fmr");
                });

            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.CartaoIdentFid", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(20)
                        .HasColumnType("nvarchar(20)")
                        .HasColumnName("fmr07_id");

                    b.Property<bool>("Desativado")
                        .HasColumnType("bit")
                        .HasColumnName("fmr07_desativado");

                    b.Property<Guid>("FuncionarioId")
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("fmr07_funcionarioid");

                    b.Property<string>("FuncionarioNome")
                        .IsRequired()
                        .HasMaxLength(60)
                        .HasColumnType("nvarchar(60)")
                        .HasColumnName("fmr07_funcionarionome");

                    b.Property<string>("Nivel")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("fmr07_nivel");

                    b.Property<string>("Permissao")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("fmr07_permissao");

                    b.Property<string>("PosicaoMemoria")
                        .HasMaxLength(20)
                        .HasColumnType("nvarchar(20)")
                        .HasColumnName("rel04_posicaomemoria");

                    b.Property<int>("QtdeAbastecimentoAberto")
                        .HasColumnType("int")
                        .HasColumnName("fmr07_qtdeabastecimentoaberto");

                    b.HasKey("Id");

                    b.ToTable("fmr07_cartoesidentfid", "fmr");
                });

            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Descarga", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasColumnName("fmr09_id");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"));

                    b.Property<decimal>("AlturaFinal")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr09_alturafinal");

                    b.Property<decimal>("AlturaInicial")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr09_alturainicial");

                    b.Property<DateTime>("DataFinal")
                        .HasColumnType("datetime2")
                        .HasColumnName("fmr09_datafinal");

                    b.Property<DateTime>("DataInicial")
                        .HasColumnType("datetime2")
                        .HasColumnName("fmr09_datainicial");

                    b.Property<DateTime>("DataMovimento")
                        .HasColumnType("datetime2")
                        .HasColumnName("fmr09_datamovimento");

                    b.Property<DateTime?>("DataSync")
                        .HasColumnType("datetime2")
                        .HasColumnName("fmr09_datasync");

                    b.Property<string>("StrFull")
                        .IsRequired()
                        .HasMaxLength(200)
                        .IsUnicode(false)
                        .HasColumnType("varchar(200)")
                        .HasColumnName("fmr09_strfull");

                    b.Property<string>("TanqueCodigo")
                        .IsRequired()
                        .HasMaxLength(3)
                        .IsUnicode(false)
                        .HasColumnType("varchar(3)")
                        .HasColumnName("fmr09_tanquecodigo");

                    b.Property<Guid>("TanqueId")
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("fmr08_id");

                    b.Property<decimal>("TemperaturaFinal")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr09_temperaturafinal");

                    b.Property<decimal>("TemperaturaInicial")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr09_temperaturainicial");

                    b.Property<decimal>("Volume20cFinal")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr09_volume20cfinal");

                    b.Property<decimal>("Volume20cInicial")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr09_volume20cinicial");

                    b.Property<decimal>("VolumeAguaFinal")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr09_volumeaguafinal");

                    b.Property<decimal>("VolumeAguaInicial")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr09_volumeaguainicial");

                    b.Property<decimal>("VolumeFinal")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr09_volumefinal");

                    b.Property<decimal>("VolumeInicial")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr09_volumeinicial");

                    b.HasKey("Id");

                    b.HasIndex("TanqueId");

                    b.ToTable("fmr09_descargas", "fmr");
                });

            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.InformacaoDoSistema", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("sis00_id");

                    b.Property<string>("AtivacaoId")
                        .HasMaxLength(38)
                        .IsUnicode(false)
                        .HasColumnType("varchar(38)")
                        .HasColumnName("sis00_ativacaoid");

                    b.Property<string>("EmpresaId")
                        .HasMaxLength(38)
                        .IsUnicode(false)
                        .HasColumnType("varchar(38)")
                        .HasColumnName("sis00_empresaid");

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

                    b.ToTable("sis00_informacoesdosistema", "fmr");
                });

            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.LogEvento", b =>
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

                    b.Property<string>("Sessao")
                        .IsRequired()
                        .HasMaxLength(50)
                        .IsUnicode(false)
                        .HasColumnType("varchar(50)")
                        .HasColumnName("log01_sessao");

                    b.HasKey("Id");

                    b.ToTable("log01_eventos", "fmr");
                });

            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Medicao", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasColumnName("fmr10_id");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"));

                    b.Property<decimal>("AlturaAgua")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr10_alturaagua");

                    b.Property<decimal>("AlturaProduto")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr10_alturaproduto");

                    b.Property<DateTime>("DataMovimento")
                        .HasColumnType("datetime2")
                        .HasColumnName("fmr10_datamovimento");

                    b.Property<DateTime?>("DataSync")
                        .HasColumnType("datetime2")
                        .HasColumnName("fmr10_datasync");

                    b.Property<bool>("PrimeiraLeitura")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasColumnName("fmr10_primeiraleitura")
                        .HasDefaultValue(false);

                    b.Property<string>("StrFull")
                        .IsRequired()
                        .HasMaxLength(200)
                        .IsUnicode(false)
                        .HasColumnType("varchar(200)")
                        .HasColumnName("fmr10_strfull");

                    b.Property<string>("TanqueCodigo")
                        .IsRequired()
                        .HasMaxLength(3)
                        .IsUnicode(false)
                        .HasColumnType("varchar(3)")
                        .HasColumnName("fmr10_tanquecodigo");

                    b.Property<Guid>("TanqueId")
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("fmr08_id");

                    b.Property<decimal>("Temperatura")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr10_temperatura");

                    b.Property<decimal>("Volume")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr10_volume");

                    b.Property<decimal>("Volume20c")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr10_volume20c");

                    b.Property<decimal>("VolumeAgua")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr10_volumeagua");

                    b.Property<decimal>("VolumeComplementar")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr10_volumecomplementar");

                    b.HasKey("Id");

                    b.HasIndex("TanqueId");

                    b.ToTable("fmr10_medicoes", "fmr");
                });

            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("fmr02_id");

                    b.Property<bool>("AdotarDataHoraPC")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasColumnName("fmr02_adotardatahorapc")
                        .HasDefaultValue(false);

                    b.Property<bool>("BufferAtivo")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasColumnName("fmr02_bufferativo")
                        .HasDefaultValue(false);

                    b.Property<string>("Codigo")
                        .IsRequired()
                        .HasMaxLength(2)
                        .IsUnicode(false)
                        .HasColumnType("varchar(2)")
                        .HasColumnName("fmr02_codigo");

                    b.Property<bool>("Desativado")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasColumnName("fmr02_desativado")
                        .HasDefaultValue(false);

                    b.Property<string>("Descricao")
                        .IsRequired()
                        .HasMaxLength(25)
                        .IsUnicode(false)
                        .HasColumnType("varchar(25)")
                        .HasColumnName("fmr02_descricao");

                    b.Property<string>("Endereco")
                        .IsRequired()
                        .HasMaxLength(35)
                        .IsUnicode(false)
                        .HasColumnType("varchar(35)")
                        .HasColumnName("fmr02_endereco");

                    b.Property<bool>("PermiteIdentificadorSemFuncionario")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasColumnName("fmr02_permiteidentificadorsemfuncionario")
                        .HasDefaultValue(false);

                    b.Property<int>("Porta")
                        .HasColumnType("int")
                        .HasColumnName("fmr02_porta");

                    b.Property<short>("ProtocoloId")
                        .HasColumnType("smallint")
                        .HasColumnName("fmr01_id");

                    b.Property<string>("Tipo")
                        .IsRequired()
                        .HasMaxLength(3)
                        .HasColumnType("nvarchar(3)")
                        .HasColumnName("fmr02_tipo");

                    b.Property<string>("TipoComunicacao")
                        .IsRequired()
                        .HasMaxLength(6)
                        .IsUnicode(false)
                        .HasColumnType("varchar(6)")
                        .HasColumnName("fmr02_tipocomunicacao");

                    b.HasKey("Id");

                    b.HasIndex("ProtocoloId");

                    b.ToTable("fmr02_monitorescombustivel", "fmr");
                });

            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.PrecoPersonalizado", b =>
                {
                    b.Property<int>("ProdutoId")
                        .HasColumnType("int")
                        .HasColumnName("fmr05_produtoid");

                    b.Property<string>("IdentificadorId")
                        .HasMaxLength(20)
                        .HasColumnType("nvarchar(20)")
                        .HasColumnName("fmr05_identificadorid");

                    b.Property<int>("Nivel")
                        .HasColumnType("int")
                        .HasColumnName("fmr05_nivel");

                    b.Property<int>("TipoValor")
                        .HasColumnType("int")
                        .HasColumnName("fmr05_tipovalor");

                    b.Property<decimal>("Valor")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr05_valor");

                    b.HasKey("ProdutoId", "IdentificadorId");

                    b.ToTable("fmr05_precopersonalizado", "fmr");
                });

            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Protocolo", b =>
                {
                    b.Property<short>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("smallint")
                        .HasColumnName("fmr01_id");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<short>("Id"));

                    b.Property<string>("Nome")
                        .IsRequired()
                        .HasMaxLength(25)
                        .IsUnicode(false)
                        .HasColumnType("varchar(25)")
                        .HasColumnName("fmr01_nome");

                    b.Property<string>("Tipo")
                        .IsRequired()
                        .HasMaxLength(3)
                        .IsUnicode(false)
                        .HasColumnType("varchar(3)")
                        .HasColumnName("fmr01_tipo");

                    b.HasKey("Id");

                    b.ToTable("fmr01_protocolosmonitorcombustivel", "fmr");
                });

            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Tanque", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("fmr08_id");

                    b.Property<string>("CodigoMonitor")
                        .IsRequired()
                        .HasMaxLength(3)
                        .IsUnicode(false)
                        .HasColumnType("varchar(3)")
                        .HasColumnName("fmr08_codigo");

                    b.Property<bool>("Desativado")
                        .HasColumnType("bit")
                        .HasColumnName("fmr08_desativado");

                    b.Property<string>("Descricao")
                        .IsRequired()
                        .HasMaxLength(120)
                        .IsUnicode(false)
                        .HasColumnType("varchar(120)")
                        .HasColumnName("fmr08_descricao");

                    b.Property<decimal?>("Estoque")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr08_estoque");

                    b.Property<Guid>("MonitorId")
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("fmr02_id");

                    b.Property<string>("Numero")
                        .IsRequired()
                        .HasMaxLength(3)
                        .IsUnicode(false)
                        .HasColumnType("varchar(3)")
                        .HasColumnName("fmr08_numero");

                    b.HasKey("Id");

                    b.HasIndex("MonitorId");

                    b.ToTable("fmr08_tanques", "fmr");
                });

            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Abastecimento", b =>
                {
                    b.HasOne("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", "Monitor")
                        .WithMany("Abastecimentos")
                        .HasForeignKey("MonitorId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Monitor");
                });

            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Bico", b =>
                {
                    b.HasOne("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", "Monitor")
                        .WithMany("Bicos")
                        .HasForeignKey("MonitorId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Monitor");
                });

            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Descarga", b =>
                {
                    b.HasOne("Evnobex.FuelMonitor.BaseModels.Tanque", "Tanque")
                        .WithMany("Descargas")
                        .HasForeignKey("TanqueId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Tanque");
                });

            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Medicao", b =>
                {
                    b.HasOne("Evnobex.FuelMonitor.BaseModels.Tanque", "Tanque")
                        .WithMany("Medicoes")
                        .HasForeignKey("TanqueId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Tanque");
                });

            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", b =>
                {
                    b.HasOne("Evnobex.FuelMonitor.BaseModels.Protocolo", "Protocolo")
                        .WithMany("Monitores")
                        .HasForeignKey("ProtocoloId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Protocolo");
                });

            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Tanque", b =>
                {
                    b.HasOne("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", "Monitor")
                        .WithMany("Tanques")
                        .HasForeignKey("MonitorId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Monitor");
                });

            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", b =>
                {
                    b.Navigation("Abastecimentos");

                    b.Navigation("Bicos");

                    b.Navigation("Tanques");
                });

            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Protocolo", b =>
                {
                    b.Navigation("Monitores");
                });

            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Tanque", b =>
                {
                    b.Navigation("Descargas");

                    b.Navigation("Medicoes");
                });
#pragma warning restore 612, 618
        }
    }
}
