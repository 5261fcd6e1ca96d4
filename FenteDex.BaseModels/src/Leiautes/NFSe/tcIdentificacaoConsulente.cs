/*
 * Pairs a tcCpfCnpj with an InscricaoMunicipal string.
 */
namespace FenteDex.BaseModels.Leiautes.NFSe
{
    public class tcIdentificacaoConsulente
    {
        public tcCpfCnpj CpfCnpj { get; set; }

        public string InscricaoMunicipal { get; set; }
    }
}
