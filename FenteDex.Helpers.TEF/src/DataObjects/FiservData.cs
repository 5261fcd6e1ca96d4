namespace FenteDex.Helpers.Tef.DataObjects
{
    /// <summary>
    /// Base of ViewFiserv; holds the settings, the interactive state of the SiTef dialog and the
    /// kinds of step frmTef shows.
    /// </summary>
    public class FiservData
    {
        /// <summary>
        /// None is the first member and therefore the default value. A new Proxy_Tef reports
        /// DataType None until a step assigns another kind.
        /// </summary>
        public enum enum_DataTypeEnum
        {
            None,
            Alphanumeric,
            Await,
            Confirmation,
            Currency,
            Information,
            Keyboard,
            Menu,
            Message,
            Numeric,
            QrCode
        }

        /// <summary>
        /// TEF settings of the terminal, filled from the client settings.
        /// </summary>
        public class Proxy_Setting
        {
            /// <summary>
            /// Every member starts at its type default: false for the flags and null for the
            /// strings, until the settings are copied in.
            /// </summary>
            public bool IsSaveLogCmd { get; set; }
            public string CodigoEmpresa { get; set; }
            public string Ip { get; set; }
            public bool IsHomologacao { get; set; }
            public bool IsPinPadQrCode { get; set; }
            public bool IsPinPadVerificar { get; set; }
            public bool IsTLS { get; set; }
            public string Mensagem { get; set; }
            public string NomeVpnServico { get; set; }
            public string PinpadPorta { get; set; }
            public string ProxyTLS { get; set; }
            public string Terminal { get; set; }
            public string TokenRegistroTLS { get; set; }
        }

        /// <summary>
        /// State of the current step of ContinuaFuncaoSiTefInterativo and the operator's answer.
        /// </summary>
        public class Proxy_Tef
        {
            public bool Ativo { get; set; }
            public bool CardPinpad { get; set; }
            public int Continuar { get; set; }
            public enum_DataTypeEnum DataType { get; set; }
            public bool Funcao { get; set; }
            public bool Inicializado { get; set; }
            public bool Interromper { get; set; }
            public string[] ItensMenu { get; set; }
            /// <summary>
            /// Mensagem and Resposta start as empty strings, so they can be read without a null
            /// check. Titulo, ItensMenu and ValorBuffer have no initializer and stay null until
            /// assigned.
            /// </summary>
            public string Mensagem { get; set; } = string.Empty;
            public int MilisecondsMessage { get; set; }
            public int Proximo { get; set; }
            public bool QrCodePinpad { get; set; }
            public string Resposta { get; set; } = string.Empty;
            public int RespostaCode { get; set; }
            public bool StopInput { get; set; }
            public short TamanhoMaximo { get; set; }
            public short TamanhoMinimo { get; set; }
            public int Taxas { get; set; }
            public long TipoCampo { get; set; }
            public string Titulo { get; set; }
            public byte[] ValorBuffer { get; set; }
            public bool Voltar { get; set; }
        }
    }
}
