/*
 * Holds Telefone and Email as plain strings, each written as a child element.
 */
using System.Xml.Serialization;

namespace FenteDex.BaseModels.Leiautes.NFSe
{
    public class tcContato
    {
        public string Telefone { get; set; }
        public string Email { get; set; }
    }
}
