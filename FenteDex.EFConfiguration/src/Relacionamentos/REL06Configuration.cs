/*
 * Maps REL06_CAD05xAUX13 to the rel06_cad05xaux13 table: one row per PDV and TEF network pair,
 * with three required path strings and a bit-map column. No relationships or lengths are
 * configured here.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Relacionamentos;

namespace FenteDex.EFConfiguration.Relacionamentos
{
    public class REL06Configuration : EntityTypeConfiguration<REL06_CAD05xAUX13>
    {
        public REL06Configuration()
        {
            ToTable("rel06_cad05xaux13");
            this.HasKey(x => new { x.PdvId, x.RedeTefId });

            this.Property(x => x.RedeTefId).HasColumnName("aux13_id").IsRequired();
            this.Property(x => x.PdvId).HasColumnName("cad05_id").IsRequired();
            this.Property(x => x.Caminho_GerenciadorPadrao).HasColumnName("rel06_gerenciadorpadrao").IsRequired();
            this.Property(x => x.Caminho_Req).HasColumnName("rel06_req").IsRequired();
            this.Property(x => x.Caminho_Resp).HasColumnName("rel06_resp").IsRequired();
            // This column is fixed as varchar(max) and is not marked required.
            this.Property(x => x.TipoCartoes_MapaBit).HasColumnName("tip16_ids_mapabit").HasColumnType("varchar(max)");
        }
    }
}
