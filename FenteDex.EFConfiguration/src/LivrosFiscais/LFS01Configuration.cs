/*
 * Maps the LMC entity onto table lfs01_lmc, setting its key, column names, required flags, decimal
 * precision and three required references. Entity Framework runs this constructor once while
 * building the model, so every rule here applies to all LMC reads and writes. The child tables
 * lfs02 to lfs05 point back at this row through lfs01_id. Each of them is set up in its own class
 * with cascade delete from this row.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.LivrosFiscais;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.LivrosFiscais
{
    public class LFS01Configuration : EntityTypeConfiguration<LMC>
    {
        public LFS01Configuration()
        {
            ToTable("lfs01_lmc");

            HasKey(x => x.Id);

            // CaixaAberto and LMCBloqueado get no column, so their values exist only in memory and
            // return to their defaults after a reload.
            Ignore(x => x.CaixaAberto);
            Ignore(x => x.LMCBloqueado);

            // Id is an identity column: the database assigns it on insert, and any value set
            // before SaveChanges is not written.
            Property(x => x.Id)
                .HasColumnName("lfs01_id")
                .HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Identity)
                .IsRequired();
            Property(x => x.EmpresaId)
                .HasColumnName("ent01_id")
                .IsRequired();
            Property(x => x.ProdutoId)
                .HasColumnName("prd01_id")
                .IsRequired();
            Property(x => x.UsuarioId)
                .HasColumnName("seg02_id")
                .IsRequired();
            Property(x => x.Data)
                .HasColumnName("lfs01_data")
                .IsRequired();
            Property(x => x.DataHoraSistema)
                .HasColumnName("lfs01_dataHoraSistema")
                .IsRequired();
            // HasTotalPrecision comes from the shared extensions namespace, so every quantity and
            // value column of this table takes its precision from one place. Changing it there
            // changes all of these columns at once.
            Property(x => x.EstoqueAbertura)
                .HasColumnName("lfs01_estoqueabertura")
                .HasTotalPrecision()
                .IsRequired();
            Property(x => x.EstoqueEscriturado)
                .HasColumnName("lfs01_estoqueescriturado")
                .HasTotalPrecision()
                .IsRequired();
            Property(x => x.EstoqueFechamento)
                .HasColumnName("lfs01_estoquefechamento")
                .HasTotalPrecision()
                .IsRequired();
            Property(x => x.IsPerdasSobrasDentroTolerado)
                .HasColumnName("lfs01_isperdassobrasdentrotolerado")
                .IsRequired();
            Property(x => x.NumeroFolha)
                .HasColumnName("lfs01_numerofolha")
                .IsRequired();
            // HasMaxLength(null) with no IsRequired leaves Observacao as an unbounded, optional
            // text column.
            Property(x => x.Observacao)
                .HasColumnName("lfs01_observacao")
                .HasMaxLength(null);
            Property(x => x.PerdasSobras)
                .HasColumnName("lfs01_perdassobras")
                .HasTotalPrecision()
                .IsRequired();
            Property(x => x.TotalRecebido)
                .HasColumnName("lfs01_totalrecebido")
                .HasTotalPrecision()
                .IsRequired();
            Property(x => x.ValorAcumuladoMes)
                .HasColumnName("lfs01_valoracumuladomes")
                .HasTotalPrecision()
                .IsRequired();
            Property(x => x.ValorVendas)
                .HasColumnName("lfs01_valorvendas")
                .HasTotalPrecision()
                .IsRequired();
            Property(x => x.VolumeDisponivel)
                .HasColumnName("lfs01_volumedisponivel")
                .HasTotalPrecision()
                .IsRequired();
            Property(x => x.VolumeVendido)
                .HasColumnName("lfs01_volumevendido")
                .HasTotalPrecision()
                .IsRequired();

            // The three references have no inverse collection and cascade is off. Deleting an
            // empresa, produto or usuario that still has LMC rows therefore fails at the database
            // instead of removing those rows.
            HasRequired(x => x.Empresa)
                .WithMany()
                .HasForeignKey(x => x.EmpresaId)
                .WillCascadeOnDelete(false);
            HasRequired(x => x.Produto)
                .WithMany()
                .HasForeignKey(x => x.ProdutoId)
                .WillCascadeOnDelete(false);
            HasRequired(x => x.Usuario)
                .WithMany()
                .HasForeignKey(x => x.UsuarioId)
                .WillCascadeOnDelete(false);
        }
    }
}
