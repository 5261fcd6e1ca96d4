/*
 * Maps the Entidade type onto the ent01_entidades table for an Entity Framework 6 code-first
 * model. The constructor does four things. It sets the key and a unique index on Codigo. It
 * excludes properties that have no column. It gives every other property its column name, length
 * and nullability. It then declares each relationship with an explicit or conventional cascade
 * rule. The setup only takes effect when this configuration is added to the model builder before
 * the model is built. Within the constructor, the calls just register settings, so the grouping
 * into regions is for reading only.
 */
using FenteDex.BaseModels.Entidades;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.Entidades
{
    public class ENT01Configuration : System.Data.Entity.ModelConfiguration.EntityTypeConfiguration<Entidade>
    {
        public ENT01Configuration()
        {
            ToTable("ent01_entidades");

            // Only Id forms the primary key. Codigo is kept unique separately by the index on the
            // next call, so two rows with the same Codigo fail at the database on insert or
            // update.
            HasKey(x => x.Id);

            HasIndex(x => x.Codigo).IsUnique();

            #region [ Ignore ]

            // Ignored properties get no column. Values set on them are not saved, and they come
            // back as defaults after a load, so any logic that reads them must fill them in code.
            Ignore(x => x.Bloqueado);
            Ignore(x => x.ClientesVinculados);
            Ignore(x => x.ContaControle);
            Ignore(x => x.EmpresaAtivaId);
            Ignore(x => x.Endereco);
            Ignore(x => x.ErroConsultaCpfCnpj);
            Ignore(x => x.PlanoContasCCId);
            Ignore(x => x.RecolheIrrf);
            Ignore(x => x.SaldoCredor);
            Ignore(x => x.TipoEntidade);

            #endregion [ Ignore ]

            #region [ Propriedades ]

            // With DatabaseGeneratedOption.None the database does not generate the key, so each
            // new Entidade needs its Id set before SaveChanges, and a duplicate Id fails at the
            // database.
            Property(x => x.Id).HasColumnName("ent01_id")
                .HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None)
                .IsRequired();

            Property(x => x.Alias).HasColumnName("ent01_alias")
                .HasMaxLength(20)
                .IsOptional();

            Property(x => x.AtividadeRural)
                .HasColumnName("ent01_atividaderural")
                .IsRequired();

            Property(x => x.BloquearAlteracaoPorGrupo)
               .HasColumnName("ent01_bloquearalteracaoporgrupo")
               .IsRequired();

            Property(x => x.ClienteEspecial)
                .HasColumnName("ent01_clienteespecial")
                .IsRequired();

            Property(x => x.ClienteEspecialNaoUsoADVenda)
                .HasColumnName("ent01_clienteespecialnaousoadvenda")
                .IsRequired();

            Property(x => x.CnpjParceiroTEF)
                .HasColumnName("ent01_cnpjparceirotef")
                .HasMaxLength(14)
                .IsOptional();

            Property(x => x.Codigo)
                .HasColumnName("ent01_codigo")
                .HasMaxLength(14)
                .IsRequired();

            Property(x => x.ContadorId)
                .HasColumnName("ent01_contadorid")
                .IsOptional();

            Property(x => x.DataAlteracao)
                .HasColumnName("ent01_dataalteracao")
                .IsOptional();

            Property(x => x.DataCadastro)
                .HasColumnName("ent01_datacadastro")
                .IsOptional();

            Property(x => x.EmitirNF)
                .HasColumnName("ent01_emitirnf")
                .IsRequired();

            Property(x => x.ExigirNotificacaoVendaNoEmail)
                .HasColumnName("ent01_exigirnotificacaovendanoemail")
                .IsRequired();

            Property(x => x.ExigirNotificacaoFaturaNoEmail)
                .HasColumnName("ent01_exigirnotificacaofaturanoemail")
                .IsRequired();

            Property(x => x.ForcarIdentificacaoVeiculoVendas)
                .HasColumnName("ent01_forcaridentificacaoveiculovendas")
                .IsRequired();

            Property(x => x.FornecerDadosVendaNominalNoPDV)
                .HasColumnName("ent01_fornecerdadosvendanominalnopdv")
                .IsRequired();

            Property(x => x.GrupoId)
                .HasColumnName("ent01_grupoid")
                .IsOptional();

            Property(x => x.HabilitaAssinaturaDigital)
                .HasColumnName("ent01_habilitaassinaturadigital")
                .IsRequired();

            Property(x => x.IDARI)
                .HasColumnName("ent01_idari")
                .HasMaxLength(20)
                .IsOptional();

            Property(x => x.IDAtividadeEconomica)
                .HasColumnName("ent01_idatividadeeconomica")
                .HasMaxLength(5)
                .IsOptional();

            Property(x => x.IdIntegracao)
                .HasColumnName("ent01_idintegracao")
                .HasMaxLength(25)
                .IsOptional();

            Property(x => x.IDInstalacaoANP)
                .HasColumnName("ent01_idinstalacaoanp")
                .HasMaxLength(7)
                .IsOptional();

            // varchar(max) lifts the length limit for the logo and stores it as non-Unicode text.
            // Observacao below uses the same type.
            Property(x => x.LogoEmpresa)
                .HasColumnName("ent01_logoempresa")
                .HasColumnType("varchar(max)")
                .IsOptional();

            Property(x => x.ImpedirPropagacaoGrupoClientes)
                .HasColumnName("ent01_impedirpropagacaogrupoclientes")
                .IsRequired();

            Property(x => x.Inadimplente)
                .HasColumnName("ent01_inadimplente")
                .IsRequired();

            // Precision for the rate comes from the HasPercentualPrecision extension imported from
            // FenteDex.EFLibrary.Extensions rather than a HasPrecision call here.
            Property(x => x.JurosTaxa)
                .HasColumnName("ent01_jurostaxa")
                .HasPercentualPrecision()
                .IsRequired();

            Property(x => x.Matricula)
               .HasColumnName("ent01_matricula")
               .HasMaxLength(14)
               .IsOptional();

            Property(x => x.NaoAdicionarListaNegra)
                .HasColumnName("ent01_naoadicionarlistanegra")
                .IsRequired();

            Property(x => x.NaoParticipaBonificacao)
               .HasColumnName("ent01_naoparticipabonificacao")
               .IsRequired();

            Property(x => x.Nome).HasColumnName("ent01_nome")
                .HasMaxLength(100)
                .IsRequired();

            Property(x => x.NomeFantasia).HasColumnName("ent01_nomeFantasia")
                .HasMaxLength(100)
                .IsOptional();

            Property(x => x.Observacao).HasColumnName("ent01_observacao")
                .HasColumnType("varchar(max)")
                .IsOptional();

            Property(x => x.PossuiLimiteCredito)
                .HasColumnName("ent01_possuilimitecredito")
                .IsRequired();

            // The column is named aux11_id rather than with the ent01_ prefix. It is the same
            // property used as the foreign key for RamoAtividade below, so renaming it here moves
            // that relationship's column too.
            Property(x => x.RamoAtividadeId).HasColumnName("aux11_id")
                .IsOptional();

            // Neither IsRequired nor IsOptional is called, so nullability follows the CLR type of
            // RendaMensal by EF convention. HasTotalPrecision(2) comes from the imported
            // extensions.
            Property(x => x.RendaMensal).HasColumnName("ent01_rendamensal")
                .HasTotalPrecision(2);

            Property(x => x.ResponsavelId)
                .HasColumnName("ent01_responsavelid")
                .IsOptional();

            Property(x => x.SimplesNacional)
               .HasColumnName("ent01_simplesnacional")
               .IsRequired();

            Property(x => x.Site).HasColumnName("ent01_site")
                .HasMaxLength(60)
                .IsOptional();

            // Max length 1 limits TipoPessoa to a single character in the column.
            Property(x => x.TipoPessoa)
                .HasColumnName("ent01_tipopessoa")
                .HasMaxLength(1)
                .IsRequired();

            Property(x => x.UsuarioAlteracaoId)
                .HasColumnName("seg02_alteracaoid")
                .IsOptional();

            // Required both here and through HasRequired(UsuarioCadastro) below, so an Entidade
            // cannot be saved without the user who created it.
            Property(x => x.UsuarioCadastroId)
                .HasColumnName("seg02_cadastroid")
                .IsRequired();

            Property(x => x.UtilizaJurosComposto).HasColumnName("ent01_utilizajuroscomposto")
                .IsRequired();

            Property(x => x.ValorPersonalizadoSetaBico).HasColumnName("ent01_valorpersonalizadosetabico")
                .IsRequired();
            
            #endregion [ Propriedades ]

            #region [ ManyToMany ]

            // EF maintains the join rows. ent01_id holds this entity's Id and sis04_id the other
            // side's key. Adding to or removing from Arquivos inserts or deletes rows in
            // rel16_ent01xsis04 only, never the linked records themselves.
            HasMany(x => x.Arquivos).WithMany(x => x.Entidades)
                .Map(x => x.ToTable("rel16_ent01xsis04").MapLeftKey("ent01_id").MapRightKey("sis04_id"));
            #endregion [ ManyToMany ]

            #region [ OneToMany ]

            // One-to-zero-or-one without HasForeignKey. The DadoPessoaFisica row shares the
            // Entidade's Id as its key, and cascade removes it when the Entidade is deleted.
            // Funcionario and Inadimplentes below follow the same pattern.
            HasOptional(e => e.DadoPessoaFisica)
                .WithRequired(e => e.Entidade)
                .WillCascadeOnDelete(true);

            // With cascade off, the database rejects deleting an Entidade still referenced through
            // ContadorId. EF nulls the key only on dependents already loaded in the context.
            HasMany(e => e.EntidadesContadores)
                .WithOptional(e => e.EntidadeContador)
                .HasForeignKey(e => e.ContadorId)
                .WillCascadeOnDelete(false);

            // Same rule as the contador relation, through ResponsavelId.
            HasMany(e => e.EntidadesResponsaveis)
                .WithOptional(e => e.EntidadeResponsavel)
                .HasForeignKey(e => e.ResponsavelId)
                .WillCascadeOnDelete(false);

            HasOptional(e => e.Funcionario)
                .WithRequired(e => e.Entidade)
                .WillCascadeOnDelete(true);

            // Required side without cascade: an Entidade that still has Dependentes cannot be
            // deleted until they are removed, otherwise SaveChanges fails with a foreign key
            // violation.
            HasMany(x => x.Dependentes)
                .WithRequired(x => x.Entidade)
                .HasForeignKey(x => x.EntidadeId)
                .WillCascadeOnDelete(false);

            // Documents do not cascade either, as ENT02Configuration maps the same relation.
            HasMany(x => x.Documentos)
                .WithRequired(x => x.Entidade)
                .HasForeignKey(x => x.EntidadeId)
                .WillCascadeOnDelete(false);

            HasOptional(e => e.Inadimplentes)
               .WithRequired(e => e.Entidade)
               .WillCascadeOnDelete(true);
            
            // Emails are deleted by the database together with their Entidade.
            HasMany(x => x.Emails)
               .WithRequired(x => x.Entidade)
               .HasForeignKey(x => x.EntidadeId)
               .WillCascadeOnDelete(true);

            // EntidadeId is optional, so an address may exist without an Entidade. Those that are
            // linked are still deleted when their Entidade is deleted.
            HasMany(x => x.Enderecos)
                .WithOptional(x => x.Entidade)
                .HasForeignKey(x => x.EntidadeId)
                .WillCascadeOnDelete(true);

            #endregion [ OneToMany ]

            #region [ ManyToOne ]

            // The relation is optional and no WillCascadeOnDelete is set, so EF's convention
            // leaves cascade off. WithMany() without an argument means the group type has no
            // collection back to Entidade.
            HasOptional(x => x.Grupo)
                .WithMany()
                .HasForeignKey(x => x.GrupoId);

            // WithOptional() without a navigation means a negotiation only carries EntidadeId.
            // With cascade off, negotiations are not deleted along with the Entidade.
            HasMany(x => x.NegociacoesAD)
                .WithOptional()
                .HasForeignKey(a => a.EntidadeId)
                .WillCascadeOnDelete(false);

            // Optional, so there is no cascade by convention. RamoAtividade.Entidades is the
            // inverse collection, and the key is stored in aux11_id.
            HasOptional(x => x.RamoAtividade)
                 .WithMany(x => x.Entidades)
                 .HasForeignKey(x => x.RamoAtividadeId);

            HasMany(x => x.Telefones)
                .WithRequired(x => x.Entidade)
                .HasForeignKey(x => x.EntidadeId)
                .WillCascadeOnDelete(true);

            // Like Dependentes, TiposEntidade rows must be removed before their Entidade can be
            // deleted.
            HasMany(x => x.TiposEntidade)
                 .WithRequired(x => x.Entidade)
                 .HasForeignKey(x => x.EntidadeId)
                 .WillCascadeOnDelete(false);

            HasOptional(x => x.UsuarioAlteracao)
                .WithMany()
                .HasForeignKey(x => x.UsuarioAlteracaoId)
                .WillCascadeOnDelete(false);

            // EF6 cascades required relationships by convention, so turning it off keeps a user's
            // deletion from removing the Entidade rows that user created. Such a delete fails
            // instead while any entity still references the user.
            HasRequired(x => x.UsuarioCadastro)
                .WithMany()
                .HasForeignKey(x => x.UsuarioCadastroId)
                .WillCascadeOnDelete(false);

            #endregion [ ManyToOne ]
        }
    }
}
