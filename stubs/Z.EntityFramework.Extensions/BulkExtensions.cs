// Stand-in for the Z.* bulk packages (Z.EntityFramework.Extensions), not the real thing: BulkInsert
// and BulkMerge done through the EF6 context, inside the transaction the caller has open.
using System.Collections.Generic;
using System.Data.Entity.Migrations;
using System.Linq;

namespace System.Data.Entity
{
    public static class BulkExtensions
    {
        /// <summary>
        /// Inclui todos os registros e grava.
        /// </summary>
        public static void BulkInsert<T>(this DbContext context, IEnumerable<T> entities) where T : class
        {
            context.Set<T>().AddRange(entities);
            context.SaveChanges();
        }

        /// <summary>
        /// Inclui os registros cuja chave não existe e atualiza os demais; os que não vieram ficam como estão.
        /// </summary>
        public static void BulkMerge<T>(this DbContext context, IEnumerable<T> entities) where T : class
        {
            context.Set<T>().AddOrUpdate(entities.ToArray());
            context.SaveChanges();
        }
    }
}
