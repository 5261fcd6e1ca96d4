/*
 * Maps the Endereco entity to the cad02_enderecos table for Entity Framework 6. It sets the
 * identity key, the column names, the string lengths and which columns are required. It ties each
 * address to a required Cidade through CidadeId. Properties marked as ignored have no column, so
 * they are neither saved nor loaded.
 */
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;
using FenteDex.BaseModels.Cadastros;

namespace FenteDex.EFConfiguration.Cadastros
{
    public class CAD02Configuration : EntityTypeConfiguration<Endereco>
    {
        public CAD02Configuration()
        {
            //Configurações das Tabelas:
            ToTable("cad02_enderecos");
            //Definição das PKs:
            HasKey(x => x.Id);
            //Propriedades não mapeadas
            Ignore(x => x.CidadeNome);
            // These ignored values are not persisted, so a freshly loaded Endereco carries only
            // their defaults unless other code fills them.
            Ignore(x => x.Descricao);
            Ignore(x => x.EstadoId);
            Ignore(x => x.EstadoSigla);
            Ignore(x => x.EstadoTaxaFCP);
            Ignore(x => x.Selecionado);
            //Configurações das colunas:
            Property(x => x.Id).HasColumnName("cad02_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity).IsRequired();
            // Bairro and Logradouro are required and capped at 60 characters, so a null or longer
            // value is rejected on save.
            Property(x => x.Bairro).HasColumnName("cad02_bairro").HasMaxLength(60).IsRequired();
            Property(x => x.Cep).HasColumnName("cad02_cep").HasMaxLength(8);
            // CidadeId is the foreign key of the required Cidade relationship, which makes it
            // mandatory. Cidade has no back-navigation, and cascade delete is off, so a Cidade
            // that still has addresses cannot be deleted.
            Property(x => x.CidadeId).HasColumnName("aux02_id");
            Property(x => x.Complemento).HasColumnName("cad02_complemento").HasMaxLength(60);
            // The application sets EntidadeId, not the database, and the column may be null.
            Property(x => x.EntidadeId).HasColumnName("ent01_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).IsOptional();
            Property(x => x.InscricaoEstadual).HasColumnName("cad02_ie").HasMaxLength(40).IsOptional();
            Property(x => x.InscricaoMunicipal).HasColumnName("cad02_im").HasMaxLength(40).IsOptional();
            Property(x => x.Identificador).HasColumnName("cad02_identificador").HasMaxLength(60);
            Property(x => x.Logradouro).HasColumnName("cad02_logradouro").HasMaxLength(60).IsRequired();
            Property(x => x.Lote).HasColumnName("cad02_lote").HasMaxLength(8);
            Property(x => x.Numero).HasColumnName("cad02_numero").HasMaxLength(60);
            Property(x => x.Principal).HasColumnName("cad02_principal").IsRequired();
            Property(x => x.Quadra).HasColumnName("cad02_quadra").HasMaxLength(8);
            //Relacionamentos:
            HasRequired(c => c.Cidade).WithMany().HasForeignKey(c => c.CidadeId).WillCascadeOnDelete(false);
        }
    }
}
