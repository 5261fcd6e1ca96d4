// Stand-in for Z.EntityFramework.Extensions.EFCore, not the real thing: BulkInsert done through the
// context, one SaveChanges for the whole list.
using System;
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore;

namespace Z.EntityFramework.Extensions
{
    public class BulkOperationOptions
    {
        /// <summary>
        /// Inclui também as entidades relacionadas de cada registro.
        /// </summary>
        public bool IncludeGraph { get; set; }
    }

    public static class BulkExtensions
    {
        /// <summary>
        /// Inclui todos os registros (com as relacionadas quando IncludeGraph) e grava.
        /// </summary>
        public static void BulkInsert<T>(this DbContext context, IEnumerable<T> entities, Action<BulkOperationOptions> options) where T : class
        {
            var opcoes = new BulkOperationOptions();
            options?.Invoke(opcoes);
            if (opcoes.IncludeGraph)
                context.AddRange(entities);
            else
                foreach (var entity in entities)
                    context.Entry(entity).State = EntityState.Added;
            context.SaveChanges();
        }
    }
}
