/*
 * Maps CaixaVendaTotal onto table fin06_caixas-totais using the Entity Framework 6 fluent API. A
 * row is identified by four columns together: its parent CaixaVenda, its own Id, the operator and
 * the TipoLancamento, and three of these are also foreign keys. Several properties get no column.
 * Deletes cascade from the parent link but not from the other two.
 */
using System.ComponentModel.DataAnnotations.Schema;
using FenteDex.BaseModels.Financeiro;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.Financeiro
{
    public class FIN06Configuration : System.Data.Entity.ModelConfiguration.EntityTypeConfiguration<CaixaVendaTotal>
    {
        public FIN06Configuration()
        {
            ToTable("fin06_caixas-totais");

            // Como FK que faz parte da Pk precisa ser tratado na mão

            HasIndex(x => new { x.CaixaId, x.Id, x.OperadorId, x.TipoId });

            // The key order matters: code that passes key values, such as a call to Find, must
            // give them as CaixaId, Id, OperadorId, TipoId.
            HasKey(x => new { x.CaixaId, x.Id, x.OperadorId, x.TipoId });


            // Ignored properties get no column and are neither loaded nor saved, so their values
            // exist only in memory.
            Ignore(x => x.Acao);
            Ignore(x => x.AcaoCTX);

            Ignore(x => x.AcaoCTXLevel);
            Ignore(x => x.Eventos);

            Ignore(x => x.PermiteLancamentoCego);
            Ignore(x => x.OperadorCodigo);
            Ignore(x => x.OperadorNome);
            Ignore(x => x.ValorDiferenca);


            // Propriedades

            Property(x => x.CaixaId).HasColumnName("fin05_id")
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).IsRequired();

            Property(x => x.Id).HasColumnName("fin06_id")
                .HasMaxLength(3).IsRequired();

            Property(x => x.OperadorId).HasColumnName("ent01_operadorid")
                .IsRequired();

            Property(x => x.TipoId).HasColumnName("tip10_id")
                .HasMaxLength(3).IsRequired();



            Property(x => x.DataAlteracao).HasColumnName("fin06_dataalteracao").IsOptional();


            Property(x => x.CompoemTotal).HasColumnName("fin06_compoemtotal").IsRequired();

            Property(x => x.Descricao).HasColumnName("fin06_descricao").HasMaxLength(45).IsRequired();

            Property(x => x.Quantidade).HasColumnName("fin06_quantidade").IsRequired();

            Property(x => x.Observacao).HasColumnName("fin06_observacao").IsMaxLength().IsOptional();

            Property(x => x.Ordem).HasColumnName("fin06_ordem").IsRequired();

            Property(p => p.UsuarioAlteracaoId).HasColumnName("seg02_usuarioalteracaoid").IsOptional();

            Property(p => p.Valor).HasColumnName("fin06_valor").HasTotalPrecision().IsRequired();

            // Precision 13 with scale 2 allows at most 11 digits before the decimal point, up to
            // 99999999999.99.
            Property(p => p.ValorInformado).HasColumnName("fin06_valorInformado").HasPrecision(13, 2).IsRequired();

            Property(p => p.ValorOriginal).HasColumnName("fin06_valororiginal").HasTotalPrecision().IsOptional();



            // Relacionamentos

            HasRequired(x => x.CaixaVenda).WithMany(x => x.Totais).HasForeignKey(x => x.CaixaId).WillCascadeOnDelete(true);

            // Deleting an operator or a TipoLancamento does not cascade here, unlike the parent
            // CaixaVenda link above, whose deletes remove its totals.
            HasRequired(x => x.Operador).WithMany().HasForeignKey(x => x.OperadorId).WillCascadeOnDelete(false);

            HasRequired(x => x.TipoLancamento).WithMany(x => x.TotaisCaixa).HasForeignKey(x => x.TipoId).WillCascadeOnDelete(false);


        }
    }
}
