namespace FenteDex.BaseModels.Leiautes.CTe
{
    /// <summary>
    /// Complementary CT-e data: characteristics, issuer clerk, flow, delivery and free text.
    /// </summary>
    [System.Serializable]
    public class compl
    {
        public string xCaracAd { get; set; }
        public string xCaracSer { get; set; }
        public string xEmi { get; set; }
        public fluxo fluxo { get; set; }
        public Entrega Entrega { get; set; }
        public string xObs { get; set; }
    }
}
