using System;

namespace FenteDex.Library.Pay.Attributes
{
    /// <summary>
    /// Declares mandatory attributes of specification defined by Banco Central do Brasil (BR-Code).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    public sealed class EmvSpecificationAttribute : Attribute
    {
        /// <summary>
        /// Id is fixed at construction; IsParent and MaxLength are optional named settings,
        /// defaulting to false and 0.
        /// </summary>
        public EmvSpecificationAttribute(int id)
        {
            Id = id;
        }

        public int Id { get; }

        public bool IsParent { get; set; }

        public int MaxLength { get; set; }
    }
}
