namespace FenteDex.BaseModels.Leiautes.DFe
{
    using System;

    [Serializable]
    public class emit
    {
        public string CNPJ { get; set; }
        public string CPF { get; set; }
        public string xNome { get; set; }
        public string xFant { get; set; }
        public enderEmit enderEmit { get; set; }
        public string IE { get; set; }
        public string IEST { get; set; }
        public string IM { get; set; }
        public string CRT { get; set; }
    }

    [Serializable]
    public class enderEmit
    {
        public string xLgr { get; set; }
        public string nro { get; set; }
        public string xCpl { get; set; }
        public string xBairro { get; set; }
        /// <summary>
        /// Unlike enderDest.cMun this is a string, so an unset value is left out rather than
        /// written as 0.
        /// </summary>
        public string cMun { get; set; }
        public string xMun { get; set; }
        public string UF { get; set; }
        public string CEP { get; set; }
        public string cPais { get; set; }
        public string xPais { get; set; }
        public string fone { get; set; }
    }
}
