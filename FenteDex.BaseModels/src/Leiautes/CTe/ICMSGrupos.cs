namespace FenteDex.BaseModels.Leiautes.CTe
{
    /// <summary>
    /// ICMS with reduced base. Like ICMS00, CST is preset and Nome is for display only.
    /// </summary>
    [System.Serializable]
    public class ICMS20
    {
        public string CST { get; set; } = "20";
        public string Nome => "Tributação com BC reduzida do ICMS";
        public string pRedBC { get; set; }
        public string vBC { get; set; }
        public string pICMS { get; set; }
        public string vICMS { get; set; }
    }

    /// <summary>
    /// ICMS charged earlier by tax substitution.
    /// </summary>
    [System.Serializable]
    public class ICMS60
    {
        public string CST { get; set; } = "60";
        public string Nome => "ICMS cobrado anteriormente por substituição tributária";
        public string vBCSTRet { get; set; }
        public string vICMSSTRet { get; set; }
        public string pICMSSTRet { get; set; }
        public string vCred { get; set; }
    }

    [System.Serializable]
    public class ICMS90
    {
        public string CST { get; set; } = "90";
        public string Nome => "ICMS outros";
        public string pRedBC { get; set; }
        public string vBC { get; set; }
        public string pICMS { get; set; }
        public string vICMS { get; set; }
        public string vCred { get; set; }
    }

    /// <summary>
    /// ICMS due to a state other than the issuer's.
    /// </summary>
    [System.Serializable]
    public class ICMSOutraUF
    {
        public string CST { get; set; } = "90";
        public string Nome => "ICMS devido à UF de origem da prestação, quando diferente da UF do emitente";
        public string pRedBCOutraUF { get; set; }
        public string vBCOutraUF { get; set; }
        public string pICMSOutraUF { get; set; }
        public string vICMSOutraUF { get; set; }
    }

    /// <summary>
    /// ICMS share of the state where the service ends (interstate service to a final consumer).
    /// </summary>
    [System.Serializable]
    public class ICMSUFFim
    {
        public string vBCUFFim { get; set; }
        public string pFCPUFFim { get; set; }
        public string pICMSUFFim { get; set; }
        public string pICMSInter { get; set; }
        public string pICMSInterPart { get; set; }
        public string vFCPUFFim { get; set; }
        public string vICMSUFFim { get; set; }
        public string vICMSUFIni { get; set; }
    }
}
