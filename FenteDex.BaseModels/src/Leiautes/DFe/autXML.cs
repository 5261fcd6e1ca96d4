/*
 * Holds CNPJ and CPF strings; XmlSerializer leaves out whichever is null.
 */
namespace FenteDex.BaseModels.Leiautes.DFe
{
    using System;

    [Serializable]
    public class autXML
    {
        public string CNPJ { get; set; }
        
        public string CPF { get; set; }
    }
}
