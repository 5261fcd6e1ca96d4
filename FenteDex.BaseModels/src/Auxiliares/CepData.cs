/*
 * Address data for a postal code with lowercase property names, holding city and state both as
 * text and as numeric ids.
 */
namespace FenteDex.BaseModels.Auxiliares
{
    public class CepData
    {
        public string bairro { get; set; }
        public string cep { get; set; }
        /// <summary>
        /// Numeric city id beside the text fields, an int like Cidade.Id; ufid is a short like
        /// Estado.Id.
        /// </summary>
        public int cidadeid { get; set; }
        public string ddd { get; set; }
        public string complemento { get; set; }
        public string ibge { get; set; }
        public string localidade { get; set; }
        public string logradouro { get; set; }
        public string siafi { get; set; }
        public string uf { get; set; }
        public short ufid { get; set; }
    }
}
