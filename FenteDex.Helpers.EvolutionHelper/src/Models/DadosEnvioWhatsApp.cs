/*
 * Holds one recipient's data. IsValid needs a document id and a phone, and does not check Email.
 */
namespace FenteDex.Helpers.EvolutionHelper.Models
{
    public class DadosEnvioWhatsApp
    {
        public string Email { get; set; }
        public string OrigemId { get; set; }
        public string Telefone { get; set; }

        public bool IsValid() => !string.IsNullOrEmpty(OrigemId) && !string.IsNullOrEmpty(Telefone);
    }
}
