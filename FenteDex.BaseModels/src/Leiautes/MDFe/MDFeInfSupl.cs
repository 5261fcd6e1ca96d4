/*
 * Supplementary MDF-e data: the QR code text, written as the qrCodMDFe element.
 */
using System;
using System.Xml.Serialization;

namespace FenteDex.BaseModels.Leiautes.MDFe
{
    [Serializable()]
    public class MDFeInfSupl
    {
        [XmlElement("qrCodMDFe")]
        public string QrCode { get; set; }
    }
}
