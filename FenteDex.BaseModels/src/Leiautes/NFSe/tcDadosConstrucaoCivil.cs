/*
 * Holds CodigodaObra and Art as strings, and each is omitted from the XML when null.
 */
namespace FenteDex.BaseModels.Leiautes.NFSe
{
    public class tcDadosConstrucaoCivil
    {
        public string CodigodaObra { get; set; }

        public string Art { get; set; }
    }
}
