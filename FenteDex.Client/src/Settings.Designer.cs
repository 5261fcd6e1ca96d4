using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.Client
{
    [Serializable]
    public class Settings : SettingsBase
    {
        public Settings() : base(false) { }

        [System.Xml.Serialization.XmlElement]
        public string CargaBalanca_Caminho { get; set; }

        [System.Xml.Serialization.XmlElement]
        public string BalancaModelo { get; set; }

        [System.Xml.Serialization.XmlElement]
        public string BalancaPorta { get; set; }

        [System.Xml.Serialization.XmlElement]
        public string CaminhoServidor { get; set; }

        [System.Xml.Serialization.XmlElement]
        public string EtiquetaCaminho { get; set; }

        [System.Xml.Serialization.XmlElement]
        public string EtiquetaModelo { get; set; }

        [System.Xml.Serialization.XmlElement]
        public string EtiquetaNome { get; set; }

        [System.Xml.Serialization.XmlElement]
        public int EtiquetaPorta { get; set; }

        [System.Xml.Serialization.XmlElement]
        public string EtiquetaTipoConexao { get; set; }

        [System.Xml.Serialization.XmlElement]
        public string NFCeKindPrint { get; set; }

        [System.Xml.Serialization.XmlElement]
        public string NFeKindPrint { get; set; }

        [System.Xml.Serialization.XmlElement]
        public string Print80mm { get; set; }

        [System.Xml.Serialization.XmlElement]
        public string Print80mmComType { get; set; }

        public string PrintKitchen { get; set; }

        [System.Xml.Serialization.XmlElement]
        public string PrintNormal { get; set; }

        [System.Xml.Serialization.XmlElement]
        public string ServicePort { get; set; }

        [System.Xml.Serialization.XmlElement]
        public bool IsTefSaveLog { get; set; }

        [System.Xml.Serialization.XmlElement]
        public string TefIpServidor { get; set; } = "0.0.0.0";

        [System.Xml.Serialization.XmlElement]
        public string TefCodigoEmpresa { get; set; } = "00000000";

        [System.Xml.Serialization.XmlElement]
        public string TefTerminal { get; set; } = "000001";

        [System.Xml.Serialization.XmlElement]
        public string TefPinpadPort { get; set; } = "AUTO_USB";

        [System.Xml.Serialization.XmlElement]
        public bool IsTefVerificarPinPad { get; set; }

        [System.Xml.Serialization.XmlElement]
        public string TefMensagem { get; set; } = "TPPlus";

        [System.Xml.Serialization.XmlElement]
        public bool IsTefApresentarQrCode { get; set; }

        [System.Xml.Serialization.XmlElement]
        public bool IsTefHomologacao { get; set; }

        [System.Xml.Serialization.XmlElement]
        public bool IsTefTLS { get; set; }

        [System.Xml.Serialization.XmlElement]
        public string TefServicoVPN { get; set; }= 
            "GSurfRSA Listener";

        [System.Xml.Serialization.XmlElement]
        public string TefTokenTLS { get; set; } = "1111-2222-3333-4444";

        [System.Xml.Serialization.XmlElement]
        public string TefProxyTLS { get; set; } = "111.222.222.333:1234";

        public bool IsValid()
        {
            if (string.IsNullOrEmpty(CaminhoServidor))
                return false;

            if (string.IsNullOrEmpty(NFeKindPrint))
                return false;

            if (string.IsNullOrEmpty(NFCeKindPrint))
                return false;

            if (string.IsNullOrEmpty(ServicePort) || !Int32.TryParse(ServicePort, out _))
                return false;

            return true;
        }
    }
}
