/*
 * Attribute for any target that carries a web service string.
 */
using System;

namespace FenteDex.Library.Pay.Attributes
{
    [AttributeUsage(AttributeTargets.All)]
    public class WebServiceAtt : System.Attribute
    {
        public string WebService { get; set; }
    }
}
