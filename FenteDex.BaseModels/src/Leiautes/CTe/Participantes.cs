namespace FenteDex.BaseModels.Leiautes.CTe
{
    /// <summary>
    /// CT-e issuer; unlike the NF-e one its address has no country.
    /// </summary>
    [System.Serializable]
    public class emit
    {
        /// <summary>
        /// The issuer has a CNPJ only, with no CPF, unlike the other participants.
        /// </summary>
        public string CNPJ { get; set; }
        public string IE { get; set; }
        public string xNome { get; set; }
        public string xFant { get; set; }
        /// <summary>
        /// enderEmit is its own class, not a tEndereco, so it carries fone and has no cPais or
        /// xPais.
        /// </summary>
        public enderEmit enderEmit { get; set; }
    }

    [System.Serializable]
    public class enderEmit
    {
        public string xLgr { get; set; }
        public string nro { get; set; }
        public string xCpl { get; set; }
        public string xBairro { get; set; }
        public string cMun { get; set; }
        public string xMun { get; set; }
        public string CEP { get; set; }
        public string UF { get; set; }
        public string fone { get; set; }
    }

    /// <summary>
    /// Sender (remetente).
    /// </summary>
    [System.Serializable]
    public class rem
    {
        /// <summary>
        /// Both CNPJ and CPF exist; a null one is omitted, so only the one that is set reaches the
        /// XML.
        /// </summary>
        public string CNPJ { get; set; }
        public string CPF { get; set; }
        public string IE { get; set; }
        public string xNome { get; set; }
        public string xFant { get; set; }
        public string fone { get; set; }
        /// <summary>
        /// The element is named enderReme after the property; the type only reuses tEndereco's
        /// fields.
        /// </summary>
        public enderReme enderReme { get; set; }
        public string email { get; set; }
    }

    /// <summary>
    /// Dispatcher (expedidor).
    /// </summary>
    [System.Serializable]
    public class exped
    {
        /// <summary>
        /// As with the sender, only the one of CNPJ or CPF that is set is written.
        /// </summary>
        public string CNPJ { get; set; }
        public string CPF { get; set; }
        public string IE { get; set; }
        public string xNome { get; set; }
        public string fone { get; set; }
        public enderExped enderExped { get; set; }
        public string email { get; set; }
    }

    /// <summary>
    /// Receiver (recebedor).
    /// </summary>
    [System.Serializable]
    public class receb
    {
        public string CNPJ { get; set; }
        public string CPF { get; set; }
        public string IE { get; set; }
        public string xNome { get; set; }
        public string fone { get; set; }
        public enderReceb enderReceb { get; set; }
        public string email { get; set; }
    }

    /// <summary>
    /// Addressee (destinatário) of the CT-e.
    /// </summary>
    [System.Serializable]
    public class dest
    {
        public string CNPJ { get; set; }
        public string CPF { get; set; }
        public string IE { get; set; }
        public string xNome { get; set; }
        public string fone { get; set; }
        public enderDest enderDest { get; set; }
        public string email { get; set; }
    }

    /// <summary>
    /// Address (tEndereco of the CT-e layout); the element name comes from the holder's property.
    /// </summary>
    [System.Serializable]
    public class tEndereco
    {
        public string xLgr { get; set; }
        public string nro { get; set; }
        public string xCpl { get; set; }
        public string xBairro { get; set; }
        public string cMun { get; set; }
        public string xMun { get; set; }
        public string CEP { get; set; }
        public string UF { get; set; }
        /// <summary>
        /// cPais and xPais are written only when set, because null strings are omitted.
        /// </summary>
        public string cPais { get; set; }
        public string xPais { get; set; }
    }

    /// <summary>
    /// The ender* subclasses add no members; each role gets its own type with the same fields.
    /// </summary>
    [System.Serializable]
    public class enderReme : tEndereco
    {
    }

    [System.Serializable]
    public class enderExped : tEndereco
    {
    }

    [System.Serializable]
    public class enderReceb : tEndereco
    {
    }

    [System.Serializable]
    public class enderDest : tEndereco
    {
    }

    /// <summary>
    /// Used by tomador for the taker's address.
    /// </summary>
    [System.Serializable]
    public class enderToma : tEndereco
    {
    }
}
