/*
 * Attribute with public display and caminhoImagem fields, using the default attribute usage.
 */
namespace FenteDex.Library.Pay.Attributes
{
    public class EnumsAttribute : System.Attribute
    {
        public string display;

        public string caminhoImagem;
    }
}
