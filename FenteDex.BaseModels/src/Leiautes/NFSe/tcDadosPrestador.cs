/*
 * Combines a tcIdentificacaoPrestador, RazaoSocial, NomeFantasia, a tcEndereco and a tcContato;
 * each member is optional and is omitted when null.
 */
namespace FenteDex.BaseModels.Leiautes.NFSe
{
    public class tcDadosPrestador
    {
        public tcIdentificacaoPrestador IdentificacaoPrestador { get; set; }

        public string RazaoSocial { get; set; }

        public string NomeFantasia { get; set; }

        public tcEndereco Endereco { get; set; }

        public tcContato Contato { get; set; }
    }
}
