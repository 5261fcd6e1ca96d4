/*
 * Holds the CNPJ or CPF for an autXML entry, both as plain strings.
 */
using System;

namespace FenteDex.BaseModels.Leiautes.CTe
{
    [Serializable]
    public class autXML
    {
        public string CNPJ { get; set; }
        public string CPF { get; set; }
    }
}
