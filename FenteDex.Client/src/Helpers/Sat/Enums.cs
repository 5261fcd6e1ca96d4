/*
 * Enumerations for SAT fiscal equipment settings. They cover the environment, tax regimes,
 * manufacturer, operating lock state, network, proxy, wireless security and battery level. Many
 * members carry a Description attribute that holds a code or a label text. These texts can differ
 * from the member names and numbers. FabricanteSat members instead carry DLLVersionAtt data naming
 * a display label, a library file and a configuration file.
 */
using System.ComponentModel;
using FenteDex.Library.Pay.Attributes;

namespace FenteDex.Client.Helpers.Sat
{


    /// <summary>
    /// Backed by byte, with values starting at 1, so default(TipoAmbiente), which is 0, matches no
    /// named member.
    /// </summary>
    public enum TipoAmbiente : byte
    {
        Producao = 1,
        Homologacao = 2
    }

    


    public enum RegTrib
    {
        [Description("0")]
        Normal = 0,
        [Description("1")]
        SimplesNacional = 1
    }
    
    public enum RegTribIssqn
    {
        [Description("0")]
        Nenhum = 0,       
        [Description("1")]
        MicroempresaMunicipal = 1,
        [Description("2")]
        Estimativa = 2,
        [Description("3")]
        SociedadeProfissionais = 3,
        [Description("4")]
        Cooperativa = 4,
        [Description("5")]
        MEI = 5,
        [Description("6")]
        MEEPP = 6,
       
    }

    /// <summary>
    /// Numbers and description letters run in opposite orders. Sim is 0 with "S", and Nao is 1 with
    /// "N", so storing the number and storing the description give different values for the same
    /// choice.
    /// </summary>
    public enum RatIssqn
    {
        [Description("S")]
        Sim = 0,
        [Description("N")]
        Nao = 1
    }
    
    public enum FabricanteSat 
    {
        /// <summary>
        /// Nenhum sets no FileName or FileConfig, and ATV_Care's FileConfig is empty, so these
        /// attribute properties can be unset or empty.
        /// </summary>
        [DLLVersionAtt(Display = "Nenhum")] 
        Nenhum = 0,
        [DLLVersionAtt(Display = "Bematech", FileName = "SAT_Bematech.dll", FileConfig = "bemasat.xml")] 
        Bematech = 1,
        [DLLVersionAtt(Display = "Daruma", FileName = "SAT_Daruma.dll", FileConfig = "sat.ini")] 
        Daruma = 2, 
        [DLLVersionAtt(Display = "ATV Care", FileName = "SAT_AtvCare.dll", FileConfig = "")] 
        ATV_Care = 3
    }

    public enum EstadoOperacao
    {
        [Description("DESBLOQUEADO")]
        Desbloqueado = 0,
        [Description("BLOQUEIO SEFAZ")] 
        BloqueioSEFAZ = 1,
        [Description("BLOQUEIO CONTRIBUINTE")] 
        BloqueioContribuinte = 2,
        [Description("BLOQUEIO AUTONOMO")] 
        BloqueioAutonomo = 3,
        [Description("BLOQUEIO DESATIVAÇÃO")] 
        BloqueioDesativacao = 4

    }

    public enum TipoInterface
    {
        /// <summary>
        /// Lan's description is the text "ETHE", not its member name.
        /// </summary>
        [Description("ETHE")]
        Lan = 0,
        [Description("WIFI")] 
        Wifi = 1
    }

    public enum StatusLan
    {
        [Description("CONECTADO")]
        Conectado = 0,
        [Description("NÃO CONECTADO")] 
        NaoConectado = 1
    }

    public enum TipoLan
    {
        [Description("DHCP")]
        DHCP = 0,
        [Description("PPPoE")] 
        PPPoE = 1, 
        [Description("IPFIX")] 
        IPFIX = 2
    }

    public enum TipoProxy
    {
        [Description("0")]
        None = 0,
        [Description("1")] 
        ProxyConfiguracao = 1, 
        [Description("2")] 
        ProxyTransparente = 2
    }

    public enum SegSemFio
    {
        /// <summary>
        /// None maps to an empty description, unlike TipoProxy.None, which uses "0".
        /// </summary>
        [Description("")]
        None = 0,
        [Description("WEP")] 
        Wep = 1, 
        [Description("WPA-PERSONAL")] 
        WpaPersonal = 2, 
        [Description("WPA-ENTERPRISE")] 
        WpaEnterprise = 3, 
    }

    /// <summary>
    /// No attributes are set here, so only the names and numbers 0 to 2 are available.
    /// </summary>
    public enum NivelBateria
    {
        Alto = 0,
        Medio = 1,
        Baixo = 2
    }
}
