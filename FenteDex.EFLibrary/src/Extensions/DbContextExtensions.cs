using System;
using System.Linq;
using FenteDex.EFLibrary.BaseObjects;
#if NETFRAMEWORK
using System.Data.Entity;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
#else
using Microsoft.EntityFrameworkCore;
#endif

namespace FenteDex.EFLibrary.Extensions
{
    public static class DbContextExtensions
    {
#if NETFRAMEWORK
        public static EntityType GetEdmSpaceType(this DbContext context, Type entityType)
        {
            var metadata = ((IObjectContextAdapter)context)
                .ObjectContext
                .MetadataWorkspace
                ;

            // SingleOrDefault throws if two object-space types share the same full name.
            var edmspace = metadata.GetItems<StructuralType>(DataSpace.OSpace)
                 .Where(e => e.FullName == entityType.FullName)
                 .SingleOrDefault()
                 ;
            if (edmspace == null)
                return null;
            return metadata.GetEdmSpaceType(edmspace) as EntityType;
        }

        public static string[] GetPKNames(this DbContext context, Type entity) 
        {
            // Unwraps a dynamic proxy type to its entity type so the name matches the object-space
            // metadata.
            var type = ObjectContext.GetObjectType(entity);

            var edmspacetype = GetEdmSpaceType(context,type);
            if (edmspacetype == null)
                return null;

            var keyNames = edmspacetype.KeyMembers.Select(k => k.Name);

            return keyNames.ToArray();
        }

        public static string GetTableName(this DbContext context, Type entity) 
        {
            var type = ObjectContext.GetObjectType(entity);

            var edmspacetype = GetEdmSpaceType(context, type);
            if (edmspacetype == null)
                return null;

            // Throws if the entity has no "Table" custom attribute, because the result is not
            // null-checked before ToString.
            return edmspacetype.GetCustomAttributeByName("Table").ToString();
        }

        /// <summary>
        /// Propriedades e navegações mapeadas da entidade.
        /// </summary>
        public static string[] GetEntityMembers(this DbContext context, Type entity)
        {
            return GetEdmSpaceType(context, ObjectContext.GetObjectType(entity))?.Members.Select(m => m.Name).ToArray();
        }
#else
        public static string[] GetPKNames(this DbContext context, Type entity)
        {
            return context.Model.FindEntityType(entity)?.FindPrimaryKey()?.Properties.Select(p => p.Name).ToArray();
        }

        public static string GetTableName(this DbContext context, Type entity)
        {
            return context.Model.FindEntityType(entity)?.GetTableName();
        }

        /// <summary>
        /// Propriedades e navegações mapeadas da entidade.
        /// </summary>
        public static string[] GetEntityMembers(this DbContext context, Type entity)
        {
            var entitytype = context.Model.FindEntityType(entity);
            return entitytype?.GetProperties().Select(p => p.Name)
                              .Concat(entitytype.GetNavigations().Select(n => n.Name))
                              .Concat(entitytype.GetSkipNavigations().Select(n => n.Name))
                              .ToArray();
        }
#endif
    }
}
