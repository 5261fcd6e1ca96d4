/*
 * Maps the CTeInformacao entity onto the cte01_informacoes table for the Entity Framework 6 Code
 * First model. The constructor sets the table and key, and excludes properties that have no
 * column. It then gives each stored property its column name, length and nullability. Finally it
 * ties each foreign key id to its navigation property. Columns with the aux01, aux02, aux03,
 * ent01, sis06 and seg02 prefixes hold the ids that those relationships use as foreign keys, and
 * none of the relationships cascade deletes.
 */
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
using FenteDex.EFLibrary.Extensions;
using FenteDex.BaseModels.ConhecimentoTransporte;

namespace FenteDex.EFConfiguration.ConhecimentoTransporte
{
    public class CTE01Configuration : EntityTypeConfiguration<CTeInformacao>
    {
        /// <summary>
        /// All mapping happens in this constructor, so the class only takes effect once an instance
        /// is added to a model builder's configurations.
        /// </summary>
        public CTE01Configuration()
        {
            // Without ToTable, EF would derive the table name from the entity name by its own
            // convention and look for a different table.
            ToTable("cte01_informacoes");

            this.HasKey(x => x.Id);

            // Ignored properties get no column: EF neither writes nor loads them, so after a query
            // they keep their default values unless other code fills them. Dropping one from this
            // list makes EF expect a matching column in the table.
            Ignore(x => x.DestinatarioCodigo);
            Ignore(x => x.DestinatarioNome);
            Ignore(x => x.ExpedidorCodigo);
            Ignore(x => x.ExpedidorNome);
            Ignore(x => x.FuncionarioCodigo);
            Ignore(x => x.FuncionarioNome);
            Ignore(x => x.PeriodoDataPrevisao);
            Ignore(x => x.Protocolos);
            Ignore(x => x.RecebedorCodigo);
            Ignore(x => x.RecebedorNome);
            Ignore(x => x.RemetenteCodigo);
            Ignore(x => x.RemetenteNome);
            Ignore(x => x.TomadorCodigo);
            Ignore(x => x.TomadorNome);

            // With Identity, any Id set before an insert is not sent; EF reads the generated value
            // back into the entity after SaveChanges.
            this.Property(x => x.Id).HasColumnName("cte01_id").HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Identity);
            this.Property(x => x.AmbienteSefaz).HasColumnName("cte01_ambientesefaz").HasMaxLength(1).IsRequired();
            this.Property(x => x.CaracteristicasServico).HasColumnName("cte01_caracteristicasservico").HasMaxLength(30).IsOptional();
            this.Property(x => x.CaracteristicasTransporte).HasColumnName("cte01_caracteristicastransporte").HasMaxLength(15).IsOptional();
            // The three access key columns share the same limit of 44 characters; EF validation
            // rejects a longer value before it reaches the database.
            this.Property(x => x.ChaveAcesso).HasColumnName("cte01_chaveacesso").HasMaxLength(44).IsOptional();
            this.Property(x => x.ChaveAcessoOriginal).HasColumnName("cte01_chaveacessoOriginal").HasMaxLength(44).IsOptional();
            this.Property(x => x.ChaveAcessoTomador).HasColumnName("cte01_chaveacessoTomador").HasMaxLength(44).IsOptional();
            this.Property(x => x.CfopId).HasColumnName("aux03_id").HasMaxLength(4).IsRequired();
            this.Property(x => x.CidadeEmissaoId).HasColumnName("aux02_emissaoid").IsRequired();
            this.Property(x => x.CidadePrestacaoId).HasColumnName("aux02_prestacaoid").IsRequired();
            this.Property(x => x.CidadeTerminoId).HasColumnName("aux02_terminoid").IsRequired();
            this.Property(x => x.Codigo).HasColumnName("cte01_codigo").HasMaxLength(8).IsRequired();
            this.Property(x => x.DataAlteracao).HasColumnName("cte01_dataalteracao").IsOptional();
            this.Property(x => x.DataEmissao).HasColumnName("cte01_dataemissao").IsRequired();
            this.Property(x => x.DataPrevisao).HasColumnName("cte01_dataprevisao").IsOptional();
            this.Property(x => x.Detalhes).HasColumnName("cte01_detalhes").HasMaxLength(160).IsOptional();
            this.Property(x => x.DestinatarioId).HasColumnName("ent01_destinatarioid").IsRequired();
            this.Property(x => x.DataEmissaoDeclaracaoNaoContribuinte).HasColumnName("cte01_dataemissaoDeclaracaoNaoContribuinte").IsOptional();
            this.Property(x => x.EmpresaId).HasColumnName("ent01_empresaid").IsRequired();
            this.Property(x => x.ExpedidorId).HasColumnName("ent01_expedidorid").IsOptional();
            this.Property(x => x.FuncionarioId).HasColumnName("ent01_funcionarioid").IsOptional();
            this.Property(x => x.HoraPrevisaoInicio).HasColumnName("cte01_horaprevisaoinicio").IsOptional();
            this.Property(x => x.HoraPrevisaoFim).HasColumnName("cte01_horaprevisaofim").IsOptional();
            this.Property(x => x.ImprimirDataHora).HasColumnName("cte01_imprimirdatahora").IsRequired();
            this.Property(x => x.IndicadorTomador).HasColumnName("cte01_indicadortomador").IsRequired();
            this.Property(x => x.IndicadorTomadorGlobalizado).HasColumnName("cte01_indicadortomadorGlobalizado").IsRequired();
            this.Property(x => x.Modal).HasColumnName("cte01_modal").HasMaxLength(2).IsRequired();
            this.Property(x => x.Modelo).HasColumnName("cte01_modelo").HasMaxLength(2).IsRequired();
            this.Property(x => x.NaturezaOperacao).HasColumnName("cte01_naturezaoperacao").HasMaxLength(60).IsRequired();
            this.Property(x => x.Numero).HasColumnName("cte01_numero").IsRequired();
            this.Property(x => x.Observacoes).HasColumnName("cte01_observacoes").HasMaxLength(2000).IsOptional();
            this.Property(x => x.PeriodoPrevisaoInicio).HasColumnName("cte01_periodoprevisaoinicio").IsOptional();
            this.Property(x => x.PeriodoPrevisaoFinal).HasColumnName("cte01_periodoprevisaofinal").IsOptional();
            this.Property(x => x.RecebedorId).HasColumnName("ent01_recebedorid").IsOptional();
            this.Property(x => x.RecebedorRetira).HasColumnName("cte01_recebedorretira").IsRequired();
            this.Property(x => x.RemetenteId).HasColumnName("ent01_remetenteid").IsOptional();
            this.Property(x => x.RNTRC).HasColumnName("cte01_rntrc").HasMaxLength(8).IsRequired();
            this.Property(x => x.Serie).HasColumnName("cte01_serie").HasMaxLength(3).IsRequired();
            this.Property(x => x.Situacao).HasColumnName("cte01_situacao").IsRequired();
            this.Property(x => x.TransacaoId).HasColumnName("sis06_transacaoid").HasMaxLength(7).IsRequired();
            this.Property(x => x.TimeZoneSefaz).HasColumnName("cte01_timezonesefaz").HasMaxLength(6).IsRequired();
            this.Property(x => x.TipoCTe).HasColumnName("cte01_tipocte").IsRequired();
            this.Property(x => x.TipoPrevisaoData).HasColumnName("cte01_tipoprevisaodata").IsRequired();
            this.Property(x => x.TipoPrevisaoHora).HasColumnName("cte01_tipoprevisaohora").IsRequired();
            this.Property(x => x.TipoServico).HasColumnName("cte01_tiposervico").IsRequired();
            this.Property(x => x.TipoTomadorContribuinte).HasColumnName("cte01_tipotomadorcontribuinte").IsRequired();
            this.Property(x => x.TomadorId).HasColumnName("ent01_tomadorid").IsOptional();
            this.Property(x => x.TomadorServico).HasColumnName("cte01_tomadorservico").IsRequired();
            this.Property(x => x.UfEmissaoId).HasColumnName("aux01_emissaoid").IsRequired();
            this.Property(x => x.UfPrestacaoId).HasColumnName("aux01_prestacaoid").IsRequired();
            this.Property(x => x.UfTerminoId).HasColumnName("aux01_terminoid").IsRequired();
            this.Property(x => x.UsuarioId).HasColumnName("seg02_usuarioid").IsRequired();
            this.Property(x => x.UsuarioAlteracaoId).HasColumnName("seg02_usuarioalteracaoid").IsOptional();
            // HasTotalPrecision is not a stock EF6 configuration method and comes from an imported
            // extension namespace, so the column type it produces is set there.
            this.Property(x => x.ValorReceber).HasColumnName("cte01_valorreceber").IsRequired().HasTotalPrecision(2);
            this.Property(x => x.ValorTotalServicos).HasColumnName("cte01_valortotalservicos").IsRequired().HasTotalPrecision(2);

            // WithMany() with no argument means the related type has no collection back to CT-e
            // rows. WillCascadeOnDelete(false) creates the foreign key without cascading, so
            // deleting a referenced CFOP row does not remove the CT-e rows that point to it.
            this.HasRequired(x => x.CFOP).WithMany().HasForeignKey(x => x.CfopId).WillCascadeOnDelete(false);
            this.HasRequired(x => x.CidadeEmissao).WithMany().HasForeignKey(x => x.CidadeEmissaoId).WillCascadeOnDelete(false);
            this.HasRequired(x => x.CidadePrestacao).WithMany().HasForeignKey(x => x.CidadePrestacaoId).WillCascadeOnDelete(false);
            this.HasRequired(x => x.CidadeTermino).WithMany().HasForeignKey(x => x.CidadeTerminoId).WillCascadeOnDelete(false);

            // Only the destinatario and the company are required parties; the other participants
            // may be absent, in which case their id columns hold null.
            this.HasRequired(x => x.Destinatario).WithMany().HasForeignKey(x => x.DestinatarioId).WillCascadeOnDelete(false);
            this.HasRequired(x => x.Empresa).WithMany().HasForeignKey(x => x.EmpresaId).WillCascadeOnDelete(false);
            this.HasOptional(x => x.Expedidor).WithMany().HasForeignKey(x => x.ExpedidorId).WillCascadeOnDelete(false);
            this.HasOptional(x => x.Funcionario).WithMany().HasForeignKey(x => x.FuncionarioId).WillCascadeOnDelete(false);
            this.HasOptional(x => x.Recebedor).WithMany().HasForeignKey(x => x.RecebedorId).WillCascadeOnDelete(false);
            this.HasOptional(x => x.Remetente).WithMany().HasForeignKey(x => x.RemetenteId).WillCascadeOnDelete(false);
            this.HasOptional(x => x.Tomador).WithMany().HasForeignKey(x => x.TomadorId).WillCascadeOnDelete(false);

            this.HasRequired(x => x.Transacao).WithMany().HasForeignKey(x => x.TransacaoId).WillCascadeOnDelete(false);

            this.HasRequired(x => x.UFEmissao).WithMany().HasForeignKey(x => x.UfEmissaoId).WillCascadeOnDelete(false);
            this.HasRequired(x => x.UFPrestacao).WithMany().HasForeignKey(x => x.UfPrestacaoId).WillCascadeOnDelete(false);
            this.HasRequired(x => x.UFTermino).WithMany().HasForeignKey(x => x.UfTerminoId).WillCascadeOnDelete(false);

            // The creating user is required, while the altering user is optional and stays null
            // until it is set.
            this.HasRequired(x => x.Usuario).WithMany().HasForeignKey(x => x.UsuarioId).WillCascadeOnDelete(false);
            this.HasOptional(x => x.UsuarioAlteracao).WithMany().HasForeignKey(x => x.UsuarioAlteracaoId).WillCascadeOnDelete(false);
        }
    }
}
