/*
 * Wraps the exported functions of a native interactive TEF library as instance methods, built on
 * the shared loader in StdCall. The constructor resolves every export up front through AddMethod,
 * keyed by the delegate types declared in Delegates. As a result, a constructed instance can call
 * any of them. Each public method fetches its delegate with GetMethod, re-encodes its string
 * arguments with ToEncodeDefault, and runs the native call inside ExecuteMethod, which lets only
 * one call into the library run at a time per instance. ContinuaFuncaoSiTefInterativo is the only
 * method that exchanges state with a Proxy_Tef object in both directions, and the only one that
 * writes log entries.
 */
using System;
using System.Runtime.InteropServices;
using static FenteDex.Helpers.Tef.DataObjects.FiservData;

namespace FenteDex.Helpers.Tef.View
{
    internal sealed class Tef_StdCall : FenteDex.Library.Helpers.StdCall
    {
        /// <summary>
        /// Set only in the constructor. When it is false, WritLog returns at once and skips the
        /// reflection over the logged values entirely.
        /// </summary>
        private bool IsSaveLog { get; set; }

        /// <summary>
        /// The base constructor loads the library at dllPath before any export is registered. If
        /// any export below is missing, AddMethod throws and construction fails, so no instance is
        /// left with only part of the exports bound.
        /// </summary>
        public Tef_StdCall(string dllPath, bool isSaveLog) : base(dllPath)
        {
            this.IsSaveLog = isSaveLog;
            // The string must match the native export name exactly. The delegate type is the key
            // GetMethod looks up later, so a wrapper method works only if its delegate type is
            // registered here.
            this.AddMethod<Delegates.ConfiguraIntSiTefInterativo>("ConfiguraIntSiTefInterativo");
            this.AddMethod<Delegates.ConfiguraIntSiTefInterativoEx>("ConfiguraIntSiTefInterativoEx");
            this.AddMethod<Delegates.ContinuaFuncaoSiTefInterativo>("ContinuaFuncaoSiTefInterativo");
            this.AddMethod<Delegates.CorrespondenteBancarioSiTefInterativo>("CorrespondenteBancarioSiTefInterativo");
            this.AddMethod<Delegates.DescarregaMensagens>("DescarregaMensagens");
            this.AddMethod<Delegates.EscreveMensagemPermanentePinPad>("EscreveMensagemPermanentePinPad");
            this.AddMethod<Delegates.FinalizaFuncaoSiTefInterativo>("FinalizaFuncaoSiTefInterativo");
            this.AddMethod<Delegates.IniciaFuncaoSiTefInterativo>("IniciaFuncaoSiTefInterativo");
            this.AddMethod<Delegates.LeCartaoSeguro>("LeCartaoSeguro");
            this.AddMethod<Delegates.LeSenhaDireto>("LeSenhaDireto");
            this.AddMethod<Delegates.LeSenhaInterativo>("LeSenhaInterativo");
            this.AddMethod<Delegates.LeSimNaoPinPad>("LeSimNaoPinPad");
            this.AddMethod<Delegates.LeTrilha3>("LeTrilha3");
            this.AddMethod<Delegates.KeepAlivePinPad>("KeepAlivePinPad");
            this.AddMethod<Delegates.ObtemDadoPinPadDiretoEx>("ObtemDadoPinPadDiretoEx");
            this.AddMethod<Delegates.ObtemDadoPinPadDiretoExA>("ObtemDadoPinPadDiretoExA");
            this.AddMethod<Delegates.ObtemInformacoesPinPad>("ObtemInformacoesPinPad");
            this.AddMethod<Delegates.ObtemQuantidadeTransacoesPendentes>("ObtemQuantidadeTransacoesPendentes");
            this.AddMethod<Delegates.ObtemVersao>("ObtemVersao");
            this.AddMethod<Delegates.ValidaCampoCodigoEmBarras>("ValidaCampoCodigoEmBarras");
            this.AddMethod<Delegates.VerificaPresencaPinPad>("VerificaPresencaPinPad");
        }

        /// <summary>
        /// These are the signatures of the native exports, all StdCall and all returning a 32-bit
        /// result. Strings marked LPStr are sent as null-terminated narrow strings, and the
        /// wrappers pass them through ToEncodeDefault first. Each nested type is also a dictionary
        /// key in the base class, so every delegate name must stay distinct.
        /// </summary>
        private class Delegates
        {
            #region ConfiguraIntSiTefInterativo

            /// <summary>
            /// Reservado is a string here, whereas the Ex variant takes it as a 16-bit number.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            public delegate Int32 ConfiguraIntSiTefInterativo(
                [MarshalAs(UnmanagedType.LPStr)] string IPSiTef,
                [MarshalAs(UnmanagedType.LPStr)] string IdLoja,
                [MarshalAs(UnmanagedType.LPStr)] string IdTerminal,
                [MarshalAs(UnmanagedType.LPStr)] string Reservado);

            #endregion

            #region ConfiguraIntSiTefInterativoEx

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            public delegate Int32 ConfiguraIntSiTefInterativoEx(
                [MarshalAs(UnmanagedType.LPStr)] string IPSiTef,
                [MarshalAs(UnmanagedType.LPStr)] string IdLoja,
                [MarshalAs(UnmanagedType.LPStr)] string IdTerminal,
                Int16 Reservado,
                [MarshalAs(UnmanagedType.LPStr)] string ParametrosAdicionais);

            #endregion

            #region ContinuaFuncaoSiTefInterativo

            /// <summary>
            /// Command, field type and size limits are out-only, so the values held in Proxy_Tef
            /// for them are never sent. Buffer is a byte array shared with the native side rather
            /// than converted to a string, so the reply is written straight into the caller's
            /// array; TamBuffer gives its length.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            public delegate Int32 ContinuaFuncaoSiTefInterativo(
               out Int32 Comando,
               out Int64 TipoCampo,
               out Int16 TamMinimo,
               out Int16 TamMaximo,
               byte[] Buffer,
               [MarshalAs(UnmanagedType.I4)] Int32 TamBuffer,
               Int32 Continua);

            #endregion

            #region CorrespondenteBancarioSiTefInterativo

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            public delegate Int32 CorrespondenteBancarioSiTefInterativo(
                [MarshalAs(UnmanagedType.LPStr)] string CupomFiscal,
                [MarshalAs(UnmanagedType.LPStr)] string DataFiscal,
                [MarshalAs(UnmanagedType.LPStr)] string Horario,
                [MarshalAs(UnmanagedType.LPStr)] string Operador,
                [MarshalAs(UnmanagedType.LPStr)] string ParamAdic);

            #endregion

            #region DescarregaMensagens

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            public delegate Int32 DescarregaMensagens();

            #endregion

            #region EscreveMensagemPermanentePinPad

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            public delegate Int32 EscreveMensagemPermanentePinPad(
                 [MarshalAs(UnmanagedType.LPStr)] string Mensagem);

            #endregion

            #region FinalizaFuncaoSiTefInterativo

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            public delegate Int32 FinalizaFuncaoSiTefInterativo(
                Int16 Confirma,
                [MarshalAs(UnmanagedType.LPStr)] string CupomFiscal,
                [MarshalAs(UnmanagedType.LPStr)] string DataFiscal,
                [MarshalAs(UnmanagedType.LPStr)] string HoraFiscal,
                [MarshalAs(UnmanagedType.LPStr)] string ParamAdic);

            #endregion

            #region IniciaFuncaoSiTefInterativo

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            public delegate Int32 IniciaFuncaoSiTefInterativo(
                Int32 Funcao,
                [MarshalAs(UnmanagedType.LPStr)] string Valor,
                [MarshalAs(UnmanagedType.LPStr)] string CupomFiscal,
                [MarshalAs(UnmanagedType.LPStr)] string DataFiscal,
                [MarshalAs(UnmanagedType.LPStr)] string HoraFiscal,
                [MarshalAs(UnmanagedType.LPStr)] string Operador,
                [MarshalAs(UnmanagedType.LPStr)] string ParamAdic);

            #endregion

            #region LeCartaoSeguro

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            public delegate Int32 LeCartaoSeguro(
                [MarshalAs(UnmanagedType.LPStr)] string Mensagem);

            #endregion

            #region LeSenhaDireto

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            public delegate Int32 LeSenhaDireto(
                [MarshalAs(UnmanagedType.LPStr)] string ChaveSeguranca,
                [MarshalAs(UnmanagedType.LPStr)] string SenhaCliente);

            #endregion

            #region LeSenhaInterativo

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            public delegate Int32 LeSenhaInterativo(
                [MarshalAs(UnmanagedType.LPStr)] string mensagem);

            #endregion

            #region LeSimNaoPinPad

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            public delegate Int32 LeSimNaoPinPad(
                [MarshalAs(UnmanagedType.LPStr)] string Mensagem);

            #endregion

            #region LeTrilha3

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            public delegate Int32 LeTrilha3(
                [MarshalAs(UnmanagedType.LPStr)] string Mensagem);

            #endregion

            #region KeepAlivePinPad

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            public delegate Int32 KeepAlivePinPad();

            #endregion

            #region ObtemDadoPinPadDiretoEx

            /// <summary>
            /// Saida is marshalled as VBByRefStr: the native side receives the string's current
            /// contents, and its changes are copied back into the managed reference after the call.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            public delegate Int32 ObtemDadoPinPadDiretoEx(
                [MarshalAs(UnmanagedType.LPStr)] string ChaveAcesso,
                [MarshalAs(UnmanagedType.LPStr)] string Identificador,
                [MarshalAs(UnmanagedType.LPStr)] string Entrada,
                [MarshalAs(UnmanagedType.VBByRefStr)] ref string Saida);

            #endregion

            #region ObtemDadoPinPadDiretoExA

            /// <summary>
            /// Uses the same by-reference output convention as ObtemDadoPinPadDiretoEx, with
            /// Resultado as an extra narrow string sent first.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            public delegate Int32 ObtemDadoPinPadDiretoExA(
                [MarshalAs(UnmanagedType.LPStr)] string Resultado,
                [MarshalAs(UnmanagedType.LPStr)] string ChaveAcesso,
                [MarshalAs(UnmanagedType.LPStr)] string Identificador,
                [MarshalAs(UnmanagedType.LPStr)] string Entrada,
                [MarshalAs(UnmanagedType.VBByRefStr)] ref string Saida);

            #endregion

            #region ObtemInformacoesPinPad

            /// <summary>
            /// Like Saida above, InfoPinPad is both what is sent and where the native reply comes
            /// back.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            public delegate Int32 ObtemInformacoesPinPad(
                [MarshalAs(UnmanagedType.VBByRefStr)] ref string InfoPinPad);

            #endregion

            #region ObtemQuantidadeTransacoesPendentes

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            public delegate Int32 ObtemQuantidadeTransacoesPendentes(
                [MarshalAs(UnmanagedType.LPStr)] string DataFiscal,
                [MarshalAs(UnmanagedType.LPStr)] string CupomFiscal);

            #endregion

            #region ObtemVersao

            /// <summary>
            /// Both version strings are out-only, so nothing the caller holds in them is sent to
            /// the native side.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            public delegate Int32 ObtemVersao(
                out string VersaoCliSiTef,
                out string VersaoCliSiTefI);

            #endregion

            #region ValidaCampoCodigoEmBarras

            /// <summary>
            /// Only Dados is sent; Tipo is written by the native side.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            public delegate Int32 ValidaCampoCodigoEmBarras(
                [MarshalAs(UnmanagedType.LPStr)] string Dados,
                out short Tipo);

            #endregion

            #region VerificaPresencaPinPad

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            public delegate Int32 VerificaPresencaPinPad();

            #endregion
        }

        /// <summary>
        /// This is the pattern every simple wrapper below follows. The delegate is fetched outside
        /// the lock, then invoked inside ExecuteMethod with each string re-encoded, and the native
        /// return code is handed back unchanged.
        /// </summary>
        public int ConfiguraIntSiTefInterativo(string IPSiTef, string IdLoja, string IdTerminal, string Reservado)
        {
            Delegates.ConfiguraIntSiTefInterativo funcaoTef = this.GetMethod<Delegates.ConfiguraIntSiTefInterativo>();
            return this.ExecuteMethod<Int32>(delegate ()
            {
                return funcaoTef(this.ToEncodeDefault(IPSiTef), this.ToEncodeDefault(IdLoja), this.ToEncodeDefault(IdTerminal), this.ToEncodeDefault(Reservado));
            });
        }

        /// <summary>
        /// Reservado is numeric and goes through untouched; only the string arguments are
        /// re-encoded.
        /// </summary>
        public int ConfiguraIntSiTefInterativoEx(string IPSiTef, string IdLoja, string IdTerminal, short Reservado, string ParametrosAdicionais)
        {
            Delegates.ConfiguraIntSiTefInterativoEx funcaoTef = this.GetMethod<Delegates.ConfiguraIntSiTefInterativoEx>();
            return this.ExecuteMethod<Int32>(delegate ()
            {
                return funcaoTef(this.ToEncodeDefault(IPSiTef), this.ToEncodeDefault(IdLoja), this.ToEncodeDefault(IdTerminal), Reservado, this.ToEncodeDefault(ParametrosAdicionais));
            });
        }

        /// <summary>
        /// Reads the current step from the proxy and logs it. The native side then fills in the
        /// next step, and the results are written back into the same proxy object, so the caller
        /// sees them in the object it passed.
        /// </summary>
        public int ContinuaFuncaoSiTefInterativo(Proxy_Tef interatividade)
        {
            // These locals start from the proxy only so that the input log can show them; the
            // native call overwrites them through its out parameters. Because the anonymous
            // delegate captures them, the values written there are visible again once
            // ExecuteMethod returns.
            int Comando = interatividade.Proximo;
            long TipoCampo = interatividade.TipoCampo;
            short TamMinimo = interatividade.TamanhoMinimo;
            short TamMaximo = interatividade.TamanhoMaximo;
            // Used for the log only. Every NUL is removed wherever it sits before trimming, so
            // text that follows an embedded NUL still appears in the logged input. The reply, by
            // contrast, is cut at the first NUL.
            string Buffer = System.Text.Encoding.UTF8.GetString(interatividade.ValorBuffer).Replace("\0", "").Trim();
            this.WritLog("ContinuaFuncaoSiTefInterativo", true, new { Comando, TipoCampo, TamMinimo, TamMaximo, Mensagem = Buffer });
            Delegates.ContinuaFuncaoSiTefInterativo funcaoTef = this.GetMethod<Delegates.ContinuaFuncaoSiTefInterativo>();
            var retorno = this.ExecuteMethod<Int32>(delegate ()
            {
                // The array itself is passed, so the reply lands in ValorBuffer. Its full length
                // is given as the size limit, and Continuar is forwarded unchanged.
                return funcaoTef(out Comando, out TipoCampo, out TamMinimo, out TamMaximo,
                    interatividade.ValorBuffer, interatividade.ValorBuffer.Length, interatividade.Continuar);
            });

            // Without these copies the proxy would still hold its pre-call values, because the
            // native side wrote only to the captured locals.
            interatividade.Proximo = Comando;
            interatividade.TipoCampo = TipoCampo;
            interatividade.TamanhoMinimo = TamMinimo;
            interatividade.TamanhoMaximo = TamMaximo;
            // Decodes as UTF-8, the same way the input was read for the log. Everything from the
            // first NUL on is dropped and surrounding whitespace is removed, so a reply that is
            // entirely padding gives an empty Mensagem.
            int fimResposta = Array.IndexOf(interatividade.ValorBuffer, (byte)0);
            // If no NUL is found, the reply fills the whole array, so all of it is decoded.
            if (fimResposta < 0) fimResposta = interatividade.ValorBuffer.Length;
            interatividade.Mensagem = System.Text.Encoding.UTF8.GetString(interatividade.ValorBuffer, 0, fimResposta).Trim();
            // The output entry uses the post-call locals. When Mensagem is empty, WritLog omits
            // the Buffer line.
            this.WritLog(interatividade.Mensagem, false, new { Comando, TipoCampo, TamMinimo, TamMaximo });
            return retorno;
        }

        public int CorrespondenteBancarioSiTefInterativo(string CupomFiscal, string DataFiscal, string Horario, string Operador, string ParamAdic)
        {
            Delegates.CorrespondenteBancarioSiTefInterativo funcaoTef = this.GetMethod<Delegates.CorrespondenteBancarioSiTefInterativo>();
            return this.ExecuteMethod<Int32>(delegate ()
            {
                return funcaoTef(this.ToEncodeDefault(CupomFiscal), this.ToEncodeDefault(DataFiscal), this.ToEncodeDefault(Horario), this.ToEncodeDefault(Operador), this.ToEncodeDefault(ParamAdic));
            });
        }

        public int DescarregaMensagens()
        {
            Delegates.DescarregaMensagens funcaoTef = this.GetMethod<Delegates.DescarregaMensagens>();
            return this.ExecuteMethod<Int32>(delegate ()
            {
                return funcaoTef();
            });
        }

        public int EscreveMensagemPermanentePinPad(string Mensagem)
        {
            Delegates.EscreveMensagemPermanentePinPad funcaoTef = this.GetMethod<Delegates.EscreveMensagemPermanentePinPad>();
            return this.ExecuteMethod<Int32>(delegate ()
            {
                return funcaoTef(this.ToEncodeDefault(Mensagem));
            });
        }

        /// <summary>
        /// Confirma is sent as a raw number; only the strings are re-encoded.
        /// </summary>
        public int FinalizaFuncaoSiTefInterativo(short Confirma, string CupomFiscal, string DataFiscal, string HoraFiscal, string ParamAdic)
        {
            Delegates.FinalizaFuncaoSiTefInterativo funcaoTef = this.GetMethod<Delegates.FinalizaFuncaoSiTefInterativo>();
            return this.ExecuteMethod<Int32>(delegate ()
            {
                return funcaoTef(Confirma, this.ToEncodeDefault(CupomFiscal), this.ToEncodeDefault(DataFiscal), this.ToEncodeDefault(HoraFiscal), this.ToEncodeDefault(ParamAdic));
            });
        }

        public int IniciaFuncaoSiTefInterativo(int Funcao, string Valor, string CupomFiscal, string DataFiscal, string HoraFiscal, string Operador, string ParamAdic)
        {
            Delegates.IniciaFuncaoSiTefInterativo funcaoTef = this.GetMethod<Delegates.IniciaFuncaoSiTefInterativo>();
            return this.ExecuteMethod<Int32>(delegate ()
            {
                return funcaoTef(Funcao, this.ToEncodeDefault(Valor), this.ToEncodeDefault(CupomFiscal), this.ToEncodeDefault(DataFiscal), this.ToEncodeDefault(HoraFiscal), this.ToEncodeDefault(Operador), this.ToEncodeDefault(ParamAdic));
            });
        }

        public int LeCartaoSeguro(string Mensagem)
        {
            Delegates.LeCartaoSeguro funcaoTef = this.GetMethod<Delegates.LeCartaoSeguro>();
            return this.ExecuteMethod<Int32>(delegate ()
            {
                return funcaoTef(this.ToEncodeDefault(Mensagem));
            });
        }

        public int LeSenhaDireto(string ChaveSeguranca, string SenhaCliente)
        {
            Delegates.LeSenhaDireto funcaoTef = this.GetMethod<Delegates.LeSenhaDireto>();
            return this.ExecuteMethod<Int32>(delegate ()
            {
                return funcaoTef(this.ToEncodeDefault(ChaveSeguranca), this.ToEncodeDefault(SenhaCliente));
            });
        }

        public int LeSenhaInterativo(string mensagem)
        {
            Delegates.LeSenhaInterativo funcaoTef = this.GetMethod<Delegates.LeSenhaInterativo>();
            return this.ExecuteMethod<Int32>(delegate ()
            {
                return funcaoTef(this.ToEncodeDefault(mensagem));
            });
        }

        public int LeSimNaoPinPad(string Mensagem)
        {
            Delegates.LeSimNaoPinPad funcaoTef = this.GetMethod<Delegates.LeSimNaoPinPad>();
            return this.ExecuteMethod<Int32>(delegate ()
            {
                return funcaoTef(this.ToEncodeDefault(Mensagem));
            });
        }

        public int LeTrilha3(string Mensagem)
        {
            Delegates.LeTrilha3 funcaoTef = this.GetMethod<Delegates.LeTrilha3>();
            return this.ExecuteMethod<Int32>(delegate ()
            {
                return funcaoTef(this.ToEncodeDefault(Mensagem));
            });
        }

        public int KeepAlivePinPad()
        {
            Delegates.KeepAlivePinPad funcaoTef = this.GetMethod<Delegates.KeepAlivePinPad>();
            return this.ExecuteMethod<Int32>(delegate ()
            {
                return funcaoTef();
            });
        }

        /// <summary>
        /// Saida is re-encoded before the call, but the string that comes back is stored as
        /// returned, with no reverse conversion applied.
        /// </summary>
        public int ObtemDadoPinPadDiretoEx(string ChaveAcesso, string Identificador, string Entrada, ref string Saida)
        {
            string params_saida = this.ToEncodeDefault(Saida);
            Delegates.ObtemDadoPinPadDiretoEx funcaoTef = this.GetMethod<Delegates.ObtemDadoPinPadDiretoEx>();
            var retorno = this.ExecuteMethod<Int32>(delegate ()
            {
                return funcaoTef(this.ToEncodeDefault(ChaveAcesso), this.ToEncodeDefault(Identificador), this.ToEncodeDefault(Entrada), ref params_saida);
            });
            Saida = params_saida;
            return retorno;
        }

        public int ObtemDadoPinPadDiretoExA(string Resultado, string ChaveAcesso, string Identificador, string Entrada, ref string Saida)
        {
            string params_saida = this.ToEncodeDefault(Saida);
            Delegates.ObtemDadoPinPadDiretoExA funcaoTef = this.GetMethod<Delegates.ObtemDadoPinPadDiretoExA>();
            var retorno = this.ExecuteMethod<Int32>(delegate ()
            {
                return funcaoTef(this.ToEncodeDefault(Resultado), this.ToEncodeDefault(ChaveAcesso), this.ToEncodeDefault(Identificador), this.ToEncodeDefault(Entrada), ref params_saida);
            });
            Saida = params_saida;
            return retorno;
        }

        /// <summary>
        /// The caller's InfoPinPad content is what the native side receives, and the reply replaces
        /// InfoPinPad.
        /// </summary>
        public int ObtemInformacoesPinPad(ref string InfoPinPad)
        {
            string params_info = this.ToEncodeDefault(InfoPinPad);
            Delegates.ObtemInformacoesPinPad funcaoTef = this.GetMethod<Delegates.ObtemInformacoesPinPad>();
            var retorno = this.ExecuteMethod<Int32>(delegate ()
            {
                return funcaoTef(ref params_info);
            });
            InfoPinPad = params_info;
            return retorno;
        }

        public int ObtemQuantidadeTransacoesPendentes(string DataFiscal, string CupomFiscal)
        {
            Delegates.ObtemQuantidadeTransacoesPendentes funcaoTef = this.GetMethod<Delegates.ObtemQuantidadeTransacoesPendentes>();
            return this.ExecuteMethod<Int32>(delegate ()
            {
                return funcaoTef(this.ToEncodeDefault(DataFiscal), this.ToEncodeDefault(CupomFiscal));
            });
        }

        /// <summary>
        /// The incoming values are re-encoded but never reach the native side, because both
        /// delegate parameters are out. After the call, both refs hold whatever the native side
        /// returned.
        /// </summary>
        public int ObtemVersao(ref string VersaoCliSiTef, ref string VersaoCliSiTefI)
        {
            string params_VersaoCliSiTef = this.ToEncodeDefault(VersaoCliSiTef);
            string params_VersaoCliSiTefI = this.ToEncodeDefault(VersaoCliSiTefI);
            Delegates.ObtemVersao funcaoTef = this.GetMethod<Delegates.ObtemVersao>();
            var retorno = this.ExecuteMethod<Int32>(delegate ()
            {
                return funcaoTef(out params_VersaoCliSiTef, out params_VersaoCliSiTefI);
            });
            VersaoCliSiTef = params_VersaoCliSiTef;
            VersaoCliSiTefI = params_VersaoCliSiTefI;
            return retorno;
        }

        /// <summary>
        /// The incoming Tipo is discarded by the out parameter; afterwards the caller's Tipo holds
        /// the value the native side wrote.
        /// </summary>
        public int ValidaCampoCodigoEmBarras(string Dados, ref short Tipo)
        {
            short params_tipo = Tipo;
            Delegates.ValidaCampoCodigoEmBarras funcaoTef = this.GetMethod<Delegates.ValidaCampoCodigoEmBarras>();
            var retorno = this.ExecuteMethod<Int32>(delegate ()
            {
                return funcaoTef(this.ToEncodeDefault(Dados), out params_tipo);
            });
            Tipo = params_tipo;
            return retorno;
        }

        public int VerificaPresencaPinPad()
        {
            Delegates.VerificaPresencaPinPad funcaoTef = this.GetMethod<Delegates.VerificaPresencaPinPad>();
            return this.ExecuteMethod<Int32>(delegate ()
            {
                return funcaoTef();
            });
        }

        /// <summary>
        /// Builds one log entry and passes it to Utils.SaveLogsTef. parametro holds the function
        /// name for an input entry and the reply text for an output entry. values is read by
        /// reflection over its public properties, and both callers pass anonymous objects.
        /// </summary>
        private void WritLog(string parametro, bool IsInput, object values)
        {
            if (this.IsSaveLog)
            {
                System.Text.StringBuilder sValues = new System.Text.StringBuilder();
                var propriedades_values = values.GetType().GetProperties();
                // Each property becomes Name=value, and empty values are skipped. For example,
                // Comando=0, TipoCampo=-1, TamMinimo=0, TamMaximo=0, Mensagem="" produces
                // Comando=0; TipoCampo=-1; TamMinimo=0; TamMaximo=0.
                foreach (var propriedade in propriedades_values)
                {
                    string value = propriedade.GetValue(values, null).ToString();
                    if (!string.IsNullOrEmpty(value))
                    {
                        // The separator is added only once sValues already holds text, so the
                        // first pair has no leading "; ".
                        sValues.Append((string.IsNullOrEmpty(sValues.ToString()) ? string.Empty : "; ") + propriedade.Name + "=" + value);
                    }
                }
                System.Text.StringBuilder saida = new System.Text.StringBuilder();
                // An input entry carries the timestamp (day/month/year, 24-hour clock), the
                // function name and the values. An output entry carries only the values and, when
                // present, the reply text.
                if (IsInput)
                {
                    saida.AppendLine(string.Format("     Data: {0:dd/MM/yyyy HH:mm:ss}", DateTime.Now));
                    saida.AppendLine("   Função: " + parametro);
                    saida.Append(string.Format("  Entrada: [{0}]", sValues));
                }
                else
                {
                    saida.AppendLine(string.Format("    Saida: [{0}]", sValues));
                    if (!string.IsNullOrEmpty(parametro))
                    {
                        saida.AppendLine("   Buffer: [" + parametro + "]");
                    }
                }
                Utils.SaveLogsTef(saida.ToString());
            }
        }


        /// <summary>
        /// Takes the UTF-8 bytes of value and decodes them with Encoding.Default. When that
        /// encoding is UTF-8, the result equals the input. When it is a single-byte code page, each
        /// byte becomes its own char: "é" (bytes C3 A9) turns into two characters, which the
        /// narrow-string marshaller writes out as those same two bytes wherever the code page maps
        /// them.
        /// </summary>
        public string ToEncodeDefault(string value)
        {
            // Null and empty strings skip the conversion and are returned unchanged.
            if (!string.IsNullOrEmpty(value))
            {
                return System.Text.Encoding.Default.GetString(System.Text.Encoding.UTF8.GetBytes(value));
            }
            else
            {
                return value;
            }
        }
    }
}
