/*
 * Maps the PDV entity to the cad05_pdvs table for Entity Framework 6. The constructor names the
 * table, sets an identity key and binds each property to a column, fixing nullability and lengths.
 * It then declares links to Client, Empresa and Estoque, two child collections that point back at
 * the PDV, and a composite index. EF applies these settings when the model is built, not when
 * queries run.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Cadastros;
using FenteDex.BaseModels.Relacionamentos;

namespace FenteDex.EFConfiguration.Cadastros
{
    public class CAD05Configuration : EntityTypeConfiguration<PDV>
    {
        public CAD05Configuration()
        {
            // Nome da tabela
            ToTable("cad05_pdvs");

            // Chave da tabela
            HasKey(x => x.Id);

            // Campos
            Property(x => x.Id).IsRequired().HasColumnName("cad05_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            Property(x => x.AtivaCheckout).IsRequired().HasColumnName("cad05_ativacheckout");
            Property(x => x.AtivaConsumacao).IsRequired().HasColumnName("cad05_ativaconsumacao");
            Property(x => x.AtivaGaveta).IsRequired().HasColumnName("cad05_ativagaveta");
            Property(x => x.AtivaGaveta).IsRequired().HasColumnName("cad05_ativagaveta");
            Property(x => x.AtivaSolicitacaoCPF).IsRequired().HasColumnName("cad05_ativasolicitacaocpf");
            Property(x => x.AtivarVendaMista).IsRequired().HasColumnName("cad05_ativarvendamista");
            Property(x => x.BloquearVendaSemEstoque).IsRequired().HasColumnName("cad05_bloquearvendasemestoque");
            Property(x => x.BuildPos).IsOptional().HasColumnName("cad05_buildpos").HasMaxLength(20);
            Property(x => x.Codigo).IsRequired().HasColumnName("cad05_codigo").HasMaxLength(3);
            // ClientId is stored in sis03_id with a length limit of 45. It is the optional foreign
            // key for Client below.
            Property(x => x.ClientId).IsOptional().HasColumnName("sis03_id").HasMaxLength(45);
            Property(x => x.Desativado).IsRequired().HasColumnName("cad05_desativado");
            Property(x => x.Descricao).IsRequired().HasColumnName("cad05_descricao").HasMaxLength(45);
            Property(x => x.DtkId).IsOptional().HasColumnName("cad05_dtkid").HasMaxLength(100);
            Property(x => x.DtkStamp).IsOptional().HasColumnName("cad05_dtkstamp").HasMaxLength(40);
            Property(x => x.EmpresaId).IsRequired().HasColumnName("ent01_empresaid");
            Property(x => x.EstoqueId).IsOptional().HasColumnName("est01_id");
            Property(x => x.FechamentoVendaRapida).IsRequired().HasColumnName("cad05_fechamentovendarapida");
            Property(x => x.ImpressaoDFe).IsRequired().HasColumnName("cad05_impressaodfe").HasMaxLength(1);
            Property(x => x.ImpressaoFechamentoCaixa).IsRequired().HasColumnName("cad05_impressaofechamentocaixa").HasMaxLength(1);
            Property(x => x.ImpressaoPromissoria).IsRequired().HasColumnName("cad05_impressaopromissoria").HasMaxLength(1);
            Property(x => x.ImpressaoTicketCozinha).IsRequired().HasColumnName("cad05_impressaoticketcozinha").HasMaxLength(1);
            Property(x => x.ImpressaoTicketTEF).IsRequired().HasColumnName("cad05_impressaotickettef").HasMaxLength(1);
            Property(x => x.ImpressaoTicketVenda).IsRequired().HasColumnName("cad05_impressaoticketvenda").HasMaxLength(1);
            Property(x => x.ImpressaoVendaComplementar).IsRequired().HasColumnName("cad05_impressaovendacomplementar").HasMaxLength(1);
            // The explicit varchar(max) type gives an unbounded non-Unicode column instead of the
            // default mapping.
            Property(e => e.JsonConfigPos).IsOptional().HasColumnName("cad05_jsonconfigpos").HasColumnType("varchar(max)");
            Property(x => x.NumeroViasImpressaoRequisicao).IsRequired().HasColumnName("cad05_numeroviasimpressaorequisicao");
            Property(x => x.PermitirViasImpressaoRequisicao).IsRequired().HasColumnName("cad05_permitirviasimpressaorequisicao");
            Property(x => x.PermitirMultiplosCaixas).IsRequired().HasColumnName("cad05_permitirmultiploscaixas");
            Property(x => x.PermitirPlanoDeContasDespesa).IsRequired().HasColumnName("cad05_permitirplanodecontasdespesa");
            // The next five mappings call neither IsRequired nor IsOptional, so their nullability
            // follows EF convention for each property's type.
            Property(x => x.SerieNFCe).HasColumnName("cad05_nfceserie").HasMaxLength(3);
            Property(x => x.SerieNFe).HasColumnName("cad05_nfeserie").HasMaxLength(3);
            Property(x => x.TipoImpressaoVendaComplementar).HasColumnName("cad05_tipoimpressaovendacomplementar").HasMaxLength(1);
            // TransacaoId uses another table's id column name, but no relationship is declared for
            // it here.
            Property(x => x.TransacaoId).HasColumnName("sis06_id").HasMaxLength(7);
            Property(x => x.TransmissaoTipo).HasColumnName("cad05_transmissaotipo").HasMaxLength(1);
            Property(x => x.UtilizarTEF).IsRequired().HasColumnName("cad05_utilizartef");

            // Relacionamentos
            HasOptional(x => x.Client).WithMany().HasForeignKey(x => x.ClientId).WillCascadeOnDelete(false);
            // Cascade delete is off for these three references, so deleting a Client, Empresa or
            // Estoque never deletes the PDVs that point to it.
            HasRequired(x => x.Empresa).WithMany().HasForeignKey(x => x.EmpresaId).WillCascadeOnDelete(false);
            HasOptional(x => x.Estoque).WithMany().HasForeignKey(x => x.EstoqueId).WillCascadeOnDelete(false);

            // Each Parametros row requires a PDV through PDVId and the link cascades, so deleting
            // a PDV also deletes its Parametros.
            HasMany(x => x.Parametros).WithRequired(x => x.PDV).HasForeignKey(x => x.PDVId).WillCascadeOnDelete(true);
            // RedesTEF rows also require a PDV but do not cascade, so deleting a PDV never removes
            // them, and the delete fails while they still reference it.
            HasMany(x => x.RedesTEF).WithRequired(x => x.Pdv).HasForeignKey(x => x.PdvId).WillCascadeOnDelete(false);

            // This index is not unique and is ordered EmpresaId then Codigo, so it serves lookups
            // by company alone or by company and code.
            HasIndex(x => new { x.EmpresaId, x.Codigo });
        }
    }
}
