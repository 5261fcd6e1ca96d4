using System;
using System.Data.Entity;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using System.Linq;

namespace FenteDex.EFLibrary.Extensions
{
    public static class DbContextExtensions
    {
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
    }
}
