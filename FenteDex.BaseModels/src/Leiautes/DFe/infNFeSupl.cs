/*
 * Holds qrCode and urlChave as strings, written as child elements of the same names.
 */
namespace FenteDex.BaseModels.Leiautes.DFe
{
    using System;
    using System.Xml.Serialization;

    [Serializable]
    public class infNFeSupl
    {
        #region Propriedades

        public string qrCode { get; set; }

        public string urlChave { get; set; }

        #endregion Propriedades
    }
}
