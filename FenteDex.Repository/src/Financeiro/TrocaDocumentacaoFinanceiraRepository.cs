/*
 * Saves document exchange records and registers the matching cash-register transactions through a
 * TransacoesRepository built on the same context. AddOrUpdate runs the save, the transaction
 * handling and SaveChanges inside one database transaction. It rethrows validation and update
 * failures as plain exceptions carrying readable messages. The Adicionar methods call
 * HandleTransacao with fixed codes, once per added document for cheques and freight vouchers, and
 * return true.
 */
namespace FenteDex.Repository.Financeiro
{
    using System;
    using System.Data.Entity.Validation;
    using System.Linq;

    using FenteDex.BaseModels.Financeiro;
    using FenteDex.EFModel;
    using FenteDex.Library.Extensions;
    using FenteDex.Repository.Sistema;

    public class TrocaDocumentacaoFinanceiraRepository: RepositoryBase<TrocaDocumentacao>
    {
        public override object AddOrUpdate(TrocaDocumentacao entity)
        {
            using (var t = ModelContext.Database.BeginTransaction())
            {
                try
                {
                    // The entity is saved before the transaction handling so both belong to the
                    // same database transaction.
                    base.AddOrUpdate(entity);
                    // Atualiza a transação
                    var transacaoRepository = new TransacoesRepository(ModelContext);
                    // Shares ModelContext, so its changes are persisted by the SaveChanges below.
                    transacaoRepository.HandleTransacao(entity.TransacaoId, entity.CaixaId, UserId.ToString());
                    ModelContext.SaveChanges();
                    // Commit happens only after SaveChanges succeeds. An exception leaves the
                    // using block and disposes the transaction uncommitted.
                    t.Commit();
                    return true; // Retorna true, indicando que a operação foi bem sucedida.
                }
                catch (DbEntityValidationException ex)
                {
                    // Flattens every validation error of every entity into one newline-separated
                    // message.
                    var errorMessages = ex.EntityValidationErrors.SelectMany(x => x.ValidationErrors)
                        .Select(x => x.ErrorMessage);
                    throw new Exception(string.Join("\n", errorMessages));
                }
                catch (System.Data.Entity.Infrastructure.DbUpdateException ex)
                {
                    throw new Exception(ex.FullMessageException());
                }
            }
        }

        public bool AdicionarVale(TrocaDocumentacaoItem documento)
        {
            using (var transacaoRepository = new TransacoesRepository(ModelContext))
            {
                // A single voucher always registers one "REC-VAL" transaction on its cash
                // register.
                transacaoRepository.HandleTransacao("REC-VAL", documento.CaixaId, UserId.ToString());
            }

            return true;
        }

        public bool AdicionarTrocasCheques(TrocaDocumentacao documentacoes)
        {
            using (var transacaoRepository = new TransacoesRepository(ModelContext))
            {
                // The loop variable is not read: each added document registers one "REC-TCH"
                // transaction on the exchange's cash register. Three documents give three calls;
                // an empty list gives none.
                foreach (var documento in documentacoes.DocumentosAdicionados)
                {
                    transacaoRepository.HandleTransacao("REC-TCH", documentacoes.CaixaId, UserId.ToString());
                }
            }

            return true;
        }

        public bool AdicionarTrocasValesFretes(TrocaDocumentacao documentacoes)
        {
            using (var transacaoRepository = new TransacoesRepository(ModelContext))
            {
                foreach (var documento in documentacoes.DocumentosAdicionados)
                {
                    // Same pattern as the cheques, with the code "REC-TVF".
                    transacaoRepository.HandleTransacao("REC-TVF", documentacoes.CaixaId, UserId.ToString());
                }
            }

            return true;
        }

    }
}
