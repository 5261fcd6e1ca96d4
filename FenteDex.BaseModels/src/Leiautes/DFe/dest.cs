namespace FenteDex.BaseModels.Leiautes.DFe
{
    using System;

    [Serializable]
    public class dest
    {
        /// <summary>
        /// CNPJ and CPF are alternatives; a null one is left out, and setting both writes both.
        /// </summary>
        public string CNPJ { get; set; }
        public string CPF { get; set; }
        public string xNome { get; set; }
        public enderDest enderDest { get; set; }
        public string indIEDest { get; set; }
        public string IE { get; set; }
        public string IM { get; set; }
        public string email { get; set; }
    }

    /// <summary>
    /// cMun is the IBGE city code as a number, as the address models keep it (CidadeId).
    /// </summary>
    [Serializable]
    public class enderDest
    {
        public string xLgr { get; set; }
        public string nro { get; set; }
        public string xCpl { get; set; }
        public string xBairro { get; set; }
        /// <summary>
        /// cMun is an int, so it is always written, as 0 when unset, and a non-numeric value makes
        /// reading fail.
        /// </summary>
        public int cMun { get; set; }
        public string xMun { get; set; }
        public string UF { get; set; }
        public string CEP { get; set; }
        public string cPais { get; set; }
        public string xPais { get; set; }
        public string fone { get; set; }
    }
}
