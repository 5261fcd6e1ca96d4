/*
 * Maps a person's birth, parentage, spouse, schooling and residence data onto
 * ent04_dadospessoasfisicas, keyed by the entity id column. The constructor only sets column
 * names, length limits and which values may be null. It declares no relationships.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Entidades;


namespace FenteDex.EFConfiguration.Entidades
{
    public class ENT04Configuration : EntityTypeConfiguration<DadoPessoaFisica>
    {
        public ENT04Configuration()
        {
            ToTable("ent04_dadospessoasfisicas");
            HasKey(x => x.Id);
            
            // Id is stored as ent01_id and is not generated, so every new row needs its Id set
            // before saving. The column name matches the entity key used by the other ent tables.
            Property(x => x.Id).HasColumnName("ent01_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).IsRequired();
            // Length 14 fits a CPF written with its punctuation, as in 000.000.000-00. A longer
            // value fails EF validation on save.
            Property(x => x.ConjugeCPF).HasColumnName("ent04_conjugecpf").HasMaxLength(14).IsOptional();
            Property(x => x.ConjugeNascimento).HasColumnName("ent04_conjugenascimento").IsOptional();
            Property(x => x.ConjugeNome).HasColumnName("ent04_conjugenome").HasMaxLength(100).IsOptional();
            Property(x => x.DataNascimento).HasColumnName("ent04_datanascimento").IsOptional();
            // EstadoCivil is the only required column besides the key. Every other field here may
            // be left null.
            Property(x => x.EstadoCivil).HasColumnName("ent04_estadocivil").IsRequired();
            Property(x => x.Genero).HasColumnName("ent04_genero").HasMaxLength(1).IsOptional();
            Property(x => x.GrauInstrucao).HasColumnName("ent04_grauinstrucao").HasMaxLength(50).IsOptional();
            Property(x => x.Mae).HasColumnName("ent04_mae").HasMaxLength(100).IsOptional();
            Property(x => x.Nacionalidade).HasColumnName("ent04_nacionalidade").HasMaxLength(50).IsOptional();
            Property(x => x.Naturalidade).HasColumnName("ent04_naturalidade").HasMaxLength(50).IsOptional();
            Property(x => x.NomeApelido).HasColumnName("ent04_nomeapelido").HasMaxLength(25).IsOptional();
            Property(x => x.Pai).HasColumnName("ent04_pai").HasMaxLength(100).IsOptional();
            Property(x => x.Profissao).HasColumnName("ent04_profissao").HasMaxLength(40).IsOptional();
            Property(x => x.ResidenciaTipo).HasColumnName("ent04_residenciatipo").IsOptional();
            Property(x => x.ResidenciaTipoTempo).HasColumnName("ent04_residenciatipoTempo").IsOptional();
            Property(x => x.ResidenciaTempo).HasColumnName("ent04_residenciatempo").IsOptional();
        }
    }
}
