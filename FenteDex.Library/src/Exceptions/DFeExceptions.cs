using System;

namespace FenteDex.Library.Exceptions
{
    /// <summary>
    /// Falha no processamento de um documento fiscal eletrônico.
    /// </summary>
    [Serializable]
    public class DFeException : Exception
    {
        /// <summary>
        /// Base of the DFe failures below; the X509 and TEF exceptions derive from Exception
        /// instead, so catching DFeException misses them.
        /// </summary>
        public DFeException(string message) : base(message)
        {
        }

        public DFeException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// Message-only subclasses with no inner exception; the type alone tells the failures apart.
    /// </summary>
    [Serializable]
    public class DFeInvalidCorrecaoException : DFeException
    {
        public DFeInvalidCorrecaoException(string message) : base(message) { }
    }

    [Serializable]
    public class DFeInvalidDestDataException : DFeException
    {
        public DFeInvalidDestDataException(string message) : base(message) { }
    }

    [Serializable]
    public class DFeInvalidEmitDataException : DFeException
    {
        public DFeInvalidEmitDataException(string message) : base(message) { }
    }

    [Serializable]
    public class DFeInvalidJustificationException : DFeException
    {
        public DFeInvalidJustificationException(string message) : base(message) { }
    }

    [Serializable]
    public class DFeInvalidServiceDataException : DFeException
    {
        public DFeInvalidServiceDataException(string message) : base(message) { }
    }

    [Serializable]
    public class DFeInvalidSignTagException : DFeException
    {
        public DFeInvalidSignTagException(string message) : base(message) { }
    }

    [Serializable]
    public class DFeInvalidTributoDataException : DFeException
    {
        public DFeInvalidTributoDataException(string message) : base(message) { }
    }

    [Serializable]
    public class DFeSignningTagException : DFeException
    {
        public DFeSignningTagException(string message) : base(message) { }
    }

    [Serializable]
    public class DFeInvalidDeserealizationException : DFeException
    {
        /// <summary>
        /// Fixed message; the XML that failed to read is not kept.
        /// </summary>
        public DFeInvalidDeserealizationException() : base("Não foi possível ler o XML do documento fiscal.") { }
    }

    /// <summary>
    /// A SEFAZ pediu nova tentativa.
    /// </summary>
    [Serializable]
    public class DFeTryAgainException : DFeException
    {
        public DFeTryAgainException() : base("Tente novamente.") { }
    }

    /// <summary>
    /// Rejeição da SEFAZ com seu código (cStat) e motivo.
    /// </summary>
    [Serializable]
    public class DFeRejeicaoException : DFeException
    {
        /// <summary>
        /// The message is cStat, a dash and the reason, so cStat "123" with motivo "X" gives "123 -
        /// X".
        /// </summary>
        public DFeRejeicaoException(string cStat, string motivo) : base(cStat + " - " + motivo)
        {
            // this. is needed: the parameter has the property's name, and a bare cStat = cStat
            // would leave the get-only property null.
            this.cStat = cStat;
            Motivo = motivo;
        }

        public string cStat { get; }

        public string Motivo { get; }
    }

    /// <summary>
    /// Uso denegado pela SEFAZ.
    /// </summary>
    [Serializable]
    public class UsoDenegadoException : DFeException
    {
        /// <summary>
        /// cStat is an int here but a string in DFeRejeicaoException; the message is built the same
        /// way.
        /// </summary>
        public UsoDenegadoException(int cStat, string motivo, string xmlRetorno) : base(cStat + " - " + motivo)
        {
            this.cStat = cStat;
            Motivo = motivo;
            XmlRetorno = xmlRetorno;
        }

        public int cStat { get; }

        public string Motivo { get; }

        public string XmlRetorno { get; }
    }

    /// <summary>
    /// A SEFAZ está fora e o documento segue em contingência off-line com o XML enviado.
    /// </summary>
    [Serializable]
    public class ContingenciaOffLineException : DFeException
    {
        /// <summary>
        /// The message is fixed; the sent XML travels only in XmlEnviado.
        /// </summary>
        public ContingenciaOffLineException(string xmlEnviado) : base("SEFAZ indisponível: documento em contingência off-line.")
        {
            XmlEnviado = xmlEnviado;
        }

        public string XmlEnviado { get; }
    }

    /// <summary>
    /// A consulta só pode ser repetida em <see cref="NextQuery"/>.
    /// </summary>
    [Serializable]
    public class DFeSearchTimeException : DFeException
    {
        public DFeSearchTimeException(string message, DateTime nextQuery) : base(message)
        {
            NextQuery = nextQuery;
        }

        public DateTime NextQuery { get; }
    }

    /// <summary>
    /// A SEFAZ respondeu com um tipo diferente do esperado.
    /// </summary>
    [Serializable]
    public class WrongTypeResponseSefaz : DFeException
    {
        /// <summary>
        /// The message is a fixed prefix, a line break, then the raw response; a null response
        /// leaves only the prefix.
        /// </summary>
        public WrongTypeResponseSefaz(string envelope, string response, Exception innerException)
            : base("Resposta da SEFAZ em formato inesperado:\n" + response, innerException)
        {
            Envelope = envelope;
            Response = response;
        }

        public string Envelope { get; }

        public string Response { get; }
    }

    /// <summary>
    /// Certificado digital inválido.
    /// </summary>
    [Serializable]
    public class X509InvalidException : Exception
    {
        public X509InvalidException() : base("Certificado digital inválido.") { }
    }

    /// <summary>
    /// Certificado digital vencido.
    /// </summary>
    [Serializable]
    public class X509ExpiredException : Exception
    {
        public X509ExpiredException(string message) : base(message) { }
    }

    /// <summary>
    /// Resposta negativa do TEF.
    /// </summary>
    [Serializable]
    public class TefRepostaException : Exception
    {
        public TefRepostaException(string message) : base(message) { }
    }
}
