/*
 * Shaped like tcDadosPrestador, but uses tcIdentificacaoTomador, adds a NifTomador string and has
 * no NomeFantasia.
 */
namespace FenteDex.BaseModels.Leiautes.NFSe
{
    public class tcDadosTomador
    {
        public tcIdentificacaoTomador IdentificacaoTomador { get; set; }

        public string NifTomador { get; set; }

        public string RazaoSocial { get; set; }

        public tcEndereco Endereco { get; set; }

        public tcContato Contato { get; set; }
    }
}
