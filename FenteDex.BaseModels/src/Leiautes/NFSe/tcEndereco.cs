/*
 * Eight string members are written exactly as given, with no formatting or validation of Cep, Uf
 * or the codes; the inner Endereco property shares the class's base name.
 */
namespace FenteDex.BaseModels.Leiautes.NFSe
{
    public class tcEndereco
    {
        public string Endereco { get; set; }

        public string Numero { get; set; }

        public string Complemento { get; set; }

        public string Bairro { get; set; }
        
        public string CodigoMunicipio { get; set; }

        public string Uf { get; set; }

        public string CodigoPais { get; set; }

        public string Cep { get; set; }
    }
}
