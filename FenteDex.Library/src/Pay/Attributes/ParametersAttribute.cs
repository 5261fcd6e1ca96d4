/*
 * Attribute for a struct or property that carries one ParametersEnum value, set by the constructor
 * and read from the public parameter field.
 */
using System;
using FenteDex.Library.Pay.Enumerators;

namespace FenteDex.Library.Pay.Attributes
{
    [AttributeUsage(AttributeTargets.Struct | AttributeTargets.Property)]
    public class ParametersAttribute : System.Attribute
    {
        public ParametersEnum parameter;

        public ParametersAttribute(ParametersEnum parameter)
        {
            this.parameter = parameter;
        }
    }
}
