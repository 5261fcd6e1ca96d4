namespace FenteDex.BaseModels.Leiautes.DFe
{
    using System;

    [Serializable]
    public class infAdic
    {
        public string infAdFisco { get; set; }
        public string infCpl { get; set; }
    }

    [Serializable]
    public class infRespTec
    {
        /// <summary>
        /// Each contact field is written only when not null.
        /// </summary>
        public string CNPJ { get; set; }
        public string xContato { get; set; }
        public string email { get; set; }
        public string fone { get; set; }
    }

    /// <summary>
    /// No members: a non-null fat writes an empty element, and reading one keeps nothing.
    /// </summary>
    [Serializable]
    public class fat
    {
    }

    [Serializable]
    public class compra
    {
        public string xNEmp { get; set; }
        public string xPed { get; set; }
        public string xCont { get; set; }
    }
}
