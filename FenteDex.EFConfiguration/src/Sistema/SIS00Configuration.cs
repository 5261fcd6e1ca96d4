/*
 * Maps the InformacoesDoSistema entity onto the sis00_informacoesdosistema table for Entity
 * Framework 6, naming every mapped column with the sis00_ prefix. All mapping happens in the
 * constructor, so these rules take effect only when an instance is added to the model builder's
 * configurations while the model is built. The application supplies the key, and PlanoDeContas
 * stays out of the schema. Most other columns are optional and have a fixed maximum length, which
 * EF uses both for the column size and for its length check on save.
 */
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;
using FenteDex.BaseModels.Sistema;

namespace FenteDex.EFConfiguration.Sistema
{
    /// <summary>
    /// Configuração do Entity Framework para a tabela sis00_informacoesdosistema
    /// </summary>
    public class SIS00Configuration : EntityTypeConfiguration<InformacoesDoSistema>
    {
        /// <summary>
        /// Because Id is mapped with DatabaseGeneratedOption.None, EF sends whatever Id the caller
        /// set on insert. Inserting a second row while Id is left at the same value, such as its
        /// default, collides with the existing key.
        /// </summary>
        public SIS00Configuration()
        {
            // Define o nome da tabela
            ToTable("sis00_informacoesdosistema");

            // Define Id como chave primária (sem geração automática)
            HasKey(x => new { x.Id });

            // Ignore removes PlanoDeContas from the model, so it gets no column and is never
            // loaded from or written to the table; any value set on it lives only in memory.
            Ignore(x => x.PlanoDeContas);

            // Configuração das colunas
            Property(x => x.Id)
                .HasColumnName("sis00_id")
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None)
                .IsRequired();

            Property(x => x.AtivacaoId)
                .HasColumnName("sis00_ativacaoid")
                .HasMaxLength(45)
                .IsOptional();

            // varchar(max) makes this a non-Unicode column with no fixed size, and because no
            // HasMaxLength is set, EF applies no length limit to it.
            Property(x => x.ChaveConfiguracao)
                .HasColumnName("sis00_chaveconfiguracao")
                .HasColumnType("varchar(max)")
                .IsOptional();

            Property(x => x.CloudApi)
                .HasColumnName("sis00_cloudapi")
                .HasMaxLength(200)
                .IsOptional();

            Property(x => x.CloudApiSecret)
                .HasColumnName("sis00_cloudapisecret")
                .HasMaxLength(200)
                .IsOptional();

            Property(x => x.DashboardUrl)
                .HasColumnName("sis00_dashboardurl")
                .HasMaxLength(200)
                .IsOptional();

            // The SQL date type keeps no time of day, so a value of 10:30 on some day is read back
            // as midnight of that same day.
            Property(x => x.DataSaldoEstoque)
                .HasColumnName("sis00_datasaldoestoque")
                .HasColumnType("Date")
                .IsOptional();

            // A maximum length of 1 leaves room for a single character; a two-character value
            // fails the length check before it reaches the table.
            Property(x => x.DTK_Modo)
                .HasColumnName("sis00_dtk_modo")
                .HasMaxLength(1)
                .IsOptional();

            Property(x => x.DTK_PublisherId)
                .HasColumnName("sis00_dtk_publisherid")
                .HasMaxLength(38)
                .IsOptional();

            Property(x => x.DTK_QueryFilter)
                .HasColumnName("sis00_dtk_queryfilter")
                .HasMaxLength(76)
                .IsOptional();

            Property(x => x.DTK_SubscriberId)
                .HasColumnName("sis00_dtk_subscriberid")
                .HasMaxLength(38)
                .IsOptional();

            Property(x => x.DTK_Tipo)
                .HasColumnName("sis00_dtk_tipo")
                .HasMaxLength(8)
                .IsOptional();

            // IsRequired makes this column NOT NULL, unlike almost every other column in this
            // mapping.
            Property(x => x.EvolutionApiConfigurada)
                .HasColumnName("sis00_evolutionapiconfigurada")
                .IsRequired();

            Property(x => x.EvolutionApiKey)
                .HasColumnName("sis00_evolutionapikey")
                .HasMaxLength(200)
                .IsOptional();

            Property(x => x.EvolutionApiUrl)
                .HasColumnName("sis00_evolutionapiurl")
                .HasMaxLength(200)
                .IsOptional();

            Property(x => x.HashRecursos)
                .HasColumnName("sis00_hashrecursos")
                .HasMaxLength(256)
                .IsOptional();

            Property(x => x.InstanceHash)
                .HasColumnName("sis00_instancehash")
                .HasMaxLength(60)
                .IsOptional();

            Property(x => x.InstanceId)
                .HasColumnName("sis00_instanceid")
                .HasMaxLength(60)
                .IsOptional();

            Property(x => x.InstanceName)
                .HasColumnName("sis00_instancename")
                .HasMaxLength(100)
                .IsOptional();

            // No length or column type is set, so the column type follows EF's default for the
            // property's type, and the column accepts null.
            Property(x => x.PassoConfiguracao)
                .HasColumnName("sis00_passoconfiguracao")
                .IsOptional();

            Property(x => x.MQUrl)
                .HasColumnName("sis00_mqurl")
                .HasMaxLength(200)
                .IsOptional();

            Property(x => x.QuantidadeDiasMensagem)
                .HasColumnName("sis00_quantidadediasmensagem")
                .IsOptional();

            Property(x => x.ReportServerDb)
                .HasColumnName("sis00_reportserverdb")
                .HasMaxLength(200)
                .IsOptional();

            Property(x => x.ReportServerServer)
                .HasColumnName("sis00_reportserverserver")
                .HasMaxLength(200)
                .IsOptional();

            Property(x => x.ReportServerUrl)
                .HasColumnName("sis00_reportserverurl")
                .HasMaxLength(200)
                .IsOptional();

            Property(x => x.SpedUrl)
                .HasColumnName("sis00_spedurl")
                .HasMaxLength(200)
                .IsOptional();

            // Allows at most 14 characters, so a 15-character phone value is rejected when saving.
            Property(x => x.TelefoneWhatsapp)
                .HasColumnName("sis00_telefonewhatsapp")
                .HasMaxLength(14)
                .IsOptional();

            Property(x => x.TrusteeshipUrl)
                .HasColumnName("sis00_trusteeshipurl")
                .HasMaxLength(200)
                .IsOptional();

            Property(x => x.VersaoDb)
                .HasColumnName("sis00_versaodb")
                .HasMaxLength(20)
                .IsOptional();

            Property(x => x.VersaoSistema)
                .HasColumnName("sis00_versaosistema")
                .HasMaxLength(20)
                .IsOptional();
        }
    }
}
