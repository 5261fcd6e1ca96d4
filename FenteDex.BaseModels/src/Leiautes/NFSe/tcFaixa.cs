/*
 * Holds NumeroNfseInicial and NumeroNfseFinal as strings, so no ordering or numeric check happens
 * here.
 */
namespace FenteDex.BaseModels.Leiautes.NFSe
{
    public class tcFaixa
    {
        public string NumeroNfseInicial { get; set; }

        public string NumeroNfseFinal { get; set; }
    }
}
