using System;

namespace FenteDex.Library.BaseObjects
{
    public enum RelationType
    {
        OneToOne,
        OneToMany
    }

    /// <summary>
    /// Relação de chave estrangeira da propriedade com a entidade <see cref="EntityType"/>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class ForeignKeyRelation : Attribute
    {
        public Type EntityType { get; set; }

        /// <summary>
        /// False quando a chave fica na outra entidade.
        /// </summary>
        public bool IsForeignKeyOwner { get; set; } = true;

        /// <summary>
        /// Campo de detalhe que liga as entidades.
        /// </summary>
        public string DetailField { get; set; }

        public RelationType RelationType { get; set; }
    }
}
