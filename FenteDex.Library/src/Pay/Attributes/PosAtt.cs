/*
 * Attribute for any target that carries a display label and a device string.
 */
using System;

namespace FenteDex.Library.Pay.Attributes
{
    [AttributeUsage(AttributeTargets.All)]
    public class PosAtt : System.Attribute
    {
        public string Display { get; set; }

        public string Device { get; set; }
    }
}
