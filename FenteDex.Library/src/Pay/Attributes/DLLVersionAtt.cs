/*
 * Attribute for any target that carries a display label, a file name and a config file name.
 */
using System;

namespace FenteDex.Library.Pay.Attributes
{
    [AttributeUsage(AttributeTargets.All)]
    public class DLLVersionAtt : System.Attribute
    {
        public string Display { get; set; }

        public string FileName { get; set; }

        public string FileConfig { get; set; }
    }
}
