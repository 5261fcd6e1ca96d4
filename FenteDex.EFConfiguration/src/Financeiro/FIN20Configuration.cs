/*
 * Maps PersonalizacaoVencimento to table fin20_personalizacaovencimentos, storing its day settings
 * and description. It also declares that many ContaCorrenteParametros rows may point to one row
 * through a nullable foreign key.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Financeiro;
using Evnobex.BaseModels.General.Utilitarios;

namespace FenteDex.EFConfiguration.Financeiro
{
    public class FIN20Configuration : EntityTypeConfiguration<PersonalizacaoVencimento>
    {
        public FIN20Configuration()
        {
            this.ToTable("fin20_personalizacaovencimentos");
            this.HasKey(x => new CPK<int>(x.Id));

            // Selecionado is kept only in memory and has no column.
            this.Ignore(x => x.Selecionado);

            this.Property(x => x.Id).HasColumnName("fin20_id").IsRequired();
            this.Property(x => x.AteDia1).HasColumnName("fin20_atedia1").IsRequired();
            this.Property(x => x.AteDia2).HasColumnName("fin20_atedia2").IsRequired();
            this.Property(x => x.Descricao).HasColumnName("fin20_descricao").HasMaxLength(60).IsRequired();
            this.Property(x => x.TodoDia).HasColumnName("fin20_tododia").IsRequired();
            this.Property(x => x.VencimentoDia1).HasColumnName("fin20_vencimentodia1").IsRequired();
            this.Property(x => x.VencimentoDia2).HasColumnName("fin20_vencimentodia2").IsRequired();

            // Deleting a row does not remove its ContaCorrenteParametros. Because the link is
            // optional, those dependents may also have no PersonalizacaoVencimentoId at all.
            this.HasMany(e => e.ContaCorrenteParametros).WithOptional(e => e.PersonalizacaoVencimento).HasForeignKey(e => e.PersonalizacaoVencimentoId).WillCascadeOnDelete(false);
        }
    }
}
