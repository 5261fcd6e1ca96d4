using System.Xml.Serialization;

namespace FenteDex.BaseModels.Leiautes.CTe
{
    /// <summary>
    /// CT-e / CT-e OS identification, in the order of the CT-e 4.00 layout. The taker is named in
    /// toma3 (role only) or toma4 (full data). The *Nome properties are getter-only, so the
    /// serializer skips them; they are for display.
    /// </summary>
    [System.Serializable]
    public class ide
    {
        /// <summary>
        /// XmlSerializer writes these in declaration order, so moving a property moves its element
        /// in the XML.
        /// </summary>
        public string cUF { get; set; }
        public string cCT { get; set; }
        public string CFOP { get; set; }
        public string natOp { get; set; }
        public string mod { get; set; }
        public string serie { get; set; }
        public string nCT { get; set; }
        public string dhEmi { get; set; }
        public string tpImp { get; set; }
        public string tpEmis { get; set; }
        public string cDV { get; set; }
        public string tpAmb { get; set; }
        public string tpCTe { get; set; }
        public string procEmi { get; set; }
        public string verProc { get; set; }
        public string indGlobalizado { get; set; }
        public string cMunEnv { get; set; }
        public string xMunEnv { get; set; }
        public string UFEnv { get; set; }
        public string modal { get; set; }
        public string tpServ { get; set; }
        public string cMunIni { get; set; }
        public string xMunIni { get; set; }
        public string UFIni { get; set; }
        public string cMunFim { get; set; }
        public string xMunFim { get; set; }
        public string UFFim { get; set; }
        public string retira { get; set; }
        public string xDetRetira { get; set; }
        public string indIEToma { get; set; }

        /// <summary>
        /// A null toma3 or toma4 is not written; leaving one of them null is what keeps the two
        /// groups exclusive.
        /// </summary>
        [XmlElement]
        public tomadorBase toma3 { get; set; }

        [XmlElement]
        public tomador toma4 { get; set; }

        public string dhCont { get; set; }
        public string xJust { get; set; }

        /// <summary>
        /// Unknown codes come back unchanged, for example "07" gives "07"; a null modal gives null.
        /// </summary>
        public string modalNome
        {
            get
            {
                switch (modal)
                {
                    case "01": return "Rodoviário";
                    case "02": return "Aéreo";
                    case "03": return "Aquaviário";
                    case "04": return "Ferroviário";
                    case "05": return "Dutoviário";
                    case "06": return "Multimodal";
                    default: return modal;
                }
            }
        }

        /// <summary>
        /// Codes other than 0 to 3 come back as they are, and null stays null.
        /// </summary>
        public string tpCTeNome
        {
            get
            {
                switch (tpCTe)
                {
                    case "0": return "Normal";
                    case "1": return "Complementar";
                    case "2": return "Anulação";
                    case "3": return "Substituto";
                    default: return tpCTe;
                }
            }
        }

        /// <summary>
        /// "5" has no case, so it comes back as "5"; null stays null.
        /// </summary>
        public string tpServNome
        {
            get
            {
                switch (tpServ)
                {
                    case "0": return "Normal";
                    case "1": return "Subcontratação";
                    case "2": return "Redespacho";
                    case "3": return "Redespacho Intermediário";
                    case "4": return "Serviço Vinculado a Multimodal";
                    case "6": return "Transporte de Pessoas";
                    case "7": return "Transporte de Valores";
                    case "8": return "Excesso de Bagagem";
                    default: return tpServ;
                }
            }
        }
    }

    /// <summary>
    /// Taker with its own data (toma4 of the CT-e, toma of the CT-e OS); the role code is the
    /// inherited toma.
    /// </summary>
    [System.Serializable]
    public class tomador : tomadorBase
    {
        /// <summary>
        /// XmlSerializer needs a parameterless constructor to create the object when reading.
        /// </summary>
        public tomador()
        {
        }

        /// <summary>
        /// _tipo is handed to the tomadorBase constructor unchanged.
        /// </summary>
        public tomador(string _tipo) : base(_tipo)
        {
        }

        public string CNPJ { get; set; }
        public string CPF { get; set; }
        public string IE { get; set; }
        public string xNome { get; set; }
        public string xFant { get; set; }
        public string fone { get; set; }
        /// <summary>
        /// The element is named enderToma, after the property.
        /// </summary>
        public enderToma enderToma { get; set; }
        public string email { get; set; }
    }
}
