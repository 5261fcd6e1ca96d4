/*
 * Attribute for any target that pairs a display label with three name strings: NameDBT011,
 * NameAttClienteEspecial and NameAttDescontoPDV.
 */
using System;

namespace FenteDex.Library.Pay.Attributes
{
    [AttributeUsage(AttributeTargets.All)]
    public class TPFormaPgtoAtt : System.Attribute
    {
        public string Display { get; set; }

        public string NameDBT011 { get; set; }

        public string NameAttClienteEspecial { get; set; }

        public string NameAttDescontoPDV { get; set; }
    }
}
