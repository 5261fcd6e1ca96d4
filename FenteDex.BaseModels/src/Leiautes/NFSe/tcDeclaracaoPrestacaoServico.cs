/*
 * Wraps InfDeclaracaoPrestacaoServico together with a Signature that is serialized as plain
 * escaped text.
 */
namespace FenteDex.BaseModels.Leiautes.NFSe
{
    public class tcDeclaracaoPrestacaoServico
    {
        public tcInfDeclaracaoPrestacaoServico InfDeclaracaoPrestacaoServico { get; set; }

        public string Signature { get; set; }
    }
}
