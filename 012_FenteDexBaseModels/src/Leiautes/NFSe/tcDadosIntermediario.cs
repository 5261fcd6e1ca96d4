namespace FenteDex.BaseModels.Leiautes.NFSe
{
    public class tcDadosIntermediario
    {
        public tcIdentificacaoIntermediario IdentificacaoIntermediario { get; set; }

        public string RazaoSocial { get; set; }
        public string CodigoMunicpio { get; set; }
    }
}
