/*
 * Attribute usable on any target, carrying a display text and a model string.
 */
using System;
using System.Linq;


namespace FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar
{
    [AttributeUsage(AttributeTargets.All)]
    public class DocumentDf : Attribute
    {
        public string  Display { get;set; }
        public string Modelo { get; set; }
    }
}
