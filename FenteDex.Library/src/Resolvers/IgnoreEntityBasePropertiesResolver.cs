using Newtonsoft.Json.Serialization;
using System.Collections.Generic;
using System.Reflection;
using FenteDex.Library.Interfaces;

namespace FenteDex.Library.Resolvers
{
    /// <summary> 
    /// Classe para ignorar a class EntityBase na minha instancia of class Entity,
    /// desta forma evito a exibição das properties base no meu JsonResult,
    /// resolvendo assim meu problema de dependência de instancia dentro
    /// do construtor do class Entity. 
    /// Aplicar na function que monta o JsonResult do controller
    /// </summary> 
    public class IgnoreEntityBasePropertiesResolver : DefaultContractResolver
    {
        /// <summary>
        /// Runs once per member while Json.NET builds the contract, which it caches per type, so
        /// the ShouldSerialize rule below is fixed per property rather than checked against each
        /// object.
        /// </summary>
        protected override JsonProperty CreateProperty(MemberInfo member, Newtonsoft.Json.MemberSerialization memberSerialization)
        {
            var property = base.CreateProperty(member, memberSerialization);
            // Drops any property whose declared type is an IEntityBase or an
            // IEnumerable<IEntityBase>. The check uses the declared type, so a property typed as
            // object that holds an entity is still written.
            property.ShouldSerialize = (x) => !typeof(IEntityBase).IsAssignableFrom(property.PropertyType) &&
                        !typeof(IEnumerable<IEntityBase>).IsAssignableFrom(property.PropertyType);

            return property;
        }
    }
}
