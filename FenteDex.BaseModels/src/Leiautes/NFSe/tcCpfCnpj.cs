/*
 * Holds Cpf and Cnpj as separate strings, and each is written only when non-null.
 */
namespace FenteDex.BaseModels.Leiautes.NFSe
{
    public class tcCpfCnpj
    {
        public string Cpf { get; set; }

        public string Cnpj { get; set; }
    }
}
