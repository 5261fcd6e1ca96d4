/*
 * Reads and registers subscribers with SQL queries over the dtk.sis03_assinantes table. Subscriber
 * ids are stored and looked up in upper case, and registration chooses between insert and update
 * by checking whether that id already exists.
 */
using System.Data.SqlClient;
using FenteDex.EFLibrary.Infrastructure.Repository;
using Evnobex.DataTrack.EFModel;
using Evnobex.DataTrack.EFModel.Data;
using Evnobex.DataTrack.Repository.Base;

namespace Evnobex.DataTrack.Repository
{
    public class SubscriberRepository : RepositoryBase<Subscriber>
    {
        public SubscriberRepository() : base()
        {
            Logger = NLog.LogManager.GetLogger(GetType().FullName);
        }
        public override IEnumerable<Subscriber> GetAll()
        {
            return Query<Subscriber>(Subscriber.GetSqlQuery());
        }

        public IEnumerable<Subscriber> GetAllByTipoIntegracao(string tipointegracao)
        {
            // The WHERE clause is appended with no separator, so the text from GetSqlQuery must
            // end in whitespace and use the alias sa.
            var sql = Subscriber.GetSqlQuery() + "WHERE sa.sis03_tipointegracao = @tipointegracao";

            return Query<Subscriber>(sql, new { tipointegracao });
        }

        /// <summary>
        /// Returns every subscriber id in the table, with no filter.
        /// </summary>
        public IEnumerable<string> GetById()
        {
            string sql = $"SELECT sa.sis03_id FROM dtk.sis03_assinantes sa";

            return Query<string>(sql);
        }

        public IEnumerable<string> GetFindId(string id)
        {
            string sql = "SELECT sa.sis03_id FROM dtk.sis03_assinantes sa WHERE sa.sis03_id = @id";

            // The id is upper-cased to match the form in which Register stores ids.
            return Query<string>(sql, new { id = id.ToUpper() });
        }

        /// <summary>
        /// The lookup and save run on a thread-pool task. IsNew is set when no row has the
        /// upper-cased id. The id is upper-cased before AddOrUpdate, and the same instance is
        /// returned.
        /// </summary>
        public async Task<Subscriber?> Register(Subscriber subscriber)
        {
            await Task.Run(() =>
            {
                var r = GetFindId(subscriber.Id);
                subscriber.IsNew = !r.Any();
                subscriber.Id = subscriber.Id.ToUpper();

                AddOrUpdate(subscriber);
            });

            return subscriber;
        }
    }
}
