/*
 * Tax and value part of the CTe. imp wraps an ICMS object, and vPrest holds the service total,
 * vRec and a list of named Comp parts. ICMSIsento and ICMSSN keep a CST code and add a read-only
 * Nome label; XmlSerializer skips that label because it has no setter.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using FenteDex.Library;

namespace FenteDex.BaseModels.Leiautes.CTe
{
    public abstract class ICMSBase
    {
    }

    [System.Serializable]
    public class ICMSIsento
    {
        public ICMSIsento()
        {

        }

        public ICMSIsento(string _cst)
        {
            CST = _cst;
        }

        public string Nome
        {
            get
            {
                // Reads at most the first two characters of CST as an integer. "41" gives "ICMS
                // não tributada", "51" gives "ICMS diferido", and any other number, such as "40",
                // gives "ICMS isenção". A one-character CST such as "4" is parsed whole. CST must
                // be set and start with digits, or Substring or int.Parse throws.
                switch (int.Parse(CST.Substring(0, System.Math.Min(2, CST.Length))))
                {
                    case 41: return "ICMS não tributada";
                    case 51: return "ICMS diferido";
                    default: return "ICMS isenção";
                }
            }
        }

        public string CST { get; set; }
    }

    [System.Serializable]
    public class ICMSSN
    {
        /// <summary>
        /// Starts as "90", so a new instance carries that code unless the setter replaces it.
        /// </summary>
        public string CST { get; set; } = "90";


        public ICMSSN()
        {

        }

        public string Nome { get { return "ICMS Simples Nacional"; } }
        public string indSN { get; set; }

        public string vTotTrib { get; set; }

        public string infAdFisco { get; set; }
    }

    [System.Serializable]
    public class imp
    {
        public imp()
        {

        }
        public ICMS ICMS { get; set; }
    }
    [System.Serializable]
    public class vPrest
    {
        public string vTPrest { get; set; }
        public string vRec { get; set; }
        /// <summary>
        /// Each Comp item is written as its own element with xNome and vComp inside.
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public List<Comp> Comp { get; set; }
    }
    [System.Serializable]
    public class Comp
    {
        public string xNome { get; set; }
        public string vComp { get; set; }
    }
}
