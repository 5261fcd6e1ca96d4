/*
 * Runs interactive TEF card operations through the native wrapper Tef_StdCall. It writes the
 * CliSiTef.ini file, configures and activates the library, then starts sales, cancellations,
 * administrative work, queries and top-ups. For each operation it drives the library's continue
 * loop, which turns every step into a UI state on the shared Tef object and copies result fields
 * into IntPos. The caller calls Progresso again and again: the first call initializes, the second
 * activates, and later calls resume the open exchange until it is confirmed or undone through
 * FinalizarOperacao. Two registry values keep the last NSU and the document of the last started
 * sale, so that Criar can find a transaction left pending by an earlier run.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using NLog;
using FenteDex.Helpers.Tef.DataObjects;
using FenteDex.Helpers.Tef.Interfaces;
using FenteDex.Helpers.Tef.Properties;
using FenteDex.Helpers.TEF.DataObjects;
using FenteDex.Helpers.TEF.Enums;
using FenteDex.Library;
using FenteDex.Library.Enumerators;
using FenteDex.Library.Extensions;
using FenteDex.Library.Helpers;

namespace FenteDex.Helpers.Tef.View
{
    /// <summary>
    /// Reaches Proxy_Setting, Proxy_Tef and the enum_DataTypeEnum values through its FiservData
    /// base. Exposes the operations through IView, and Dispose closes the native library.
    /// </summary>
    public class ViewFiserv : FiservData, IView, IDisposable
    {
        /// <summary>
        /// Settings read throughout: server IP, company code, terminal, pinpad flags, TLS options
        /// and the homologation flag, which changes the init values, the ini content and whether
        /// Confirma sends anything.
        /// </summary>
        private FiservData.Proxy_Setting mSetting;
        /// <summary>
        /// Created only in Initialize. Every library call goes through it, so Initialize must run
        /// before any operation and before Dispose.
        /// </summary>
        private Tef_StdCall mTefLibrary;
        /// <summary>
        /// One-based cursor into the IntPos product lists while the library asks for product data.
        /// The EAN request (TipoCampo 1026) advances it, and Criar resets it to zero.
        /// </summary>
        private int mContadorProdutos;
        /// <summary>
        /// Return code the library gives while an interactive exchange is still open. A start call
        /// that returns it leads into the continue loop, and the loop keeps running while it is
        /// returned.
        /// </summary>
        private const int CONST_ResultProgress = 10000;

        #region Properties

        /// <summary>
        /// Transaction record for the caller: operation inputs (function, header, total, document,
        /// products) and outputs such as NSU, authorization, receipt lines and status.
        /// </summary>
        public IntPosData IntPos { get; private set; }

        /// <summary>
        /// State shared with the UI. The loop writes Mensagem, Titulo, DataType and ItensMenu, and
        /// the UI writes Resposta, Voltar and Interromper before the next loop pass.
        /// </summary>
        public FiservData.Proxy_Tef Tef { get; private set; }

        /// <summary>
        /// When set from outside, each pass of the continue loop sends -1, the same as Interromper,
        /// unless Voltar is set.
        /// </summary>
        public bool InterromperLoop { get; set; }

        /// <summary>
        /// Last acquirer NSU, kept in the registry so it outlives a restart. The setter writes only
        /// when CreateKeys reports the key exists or was created.
        /// </summary>
        private string UltimoNSU_Regedit
        {
            get
            {
                return (string)RegeditHelper.GetValue(@"SOFTWARE\TPPlus\Fiserv", "NSU");
            }
            set
            {
                if (RegeditHelper.CreateKeys(@"SOFTWARE\TPPlus", "Fiserv"))
                {
                    RegeditHelper.SetValue(@"SOFTWARE\TPPlus\Fiserv", "NSU", value.ToString(), RegistryValueKind.String);
                }
            }
        }

        /// <summary>
        /// Document number of the last sale that entered the interactive exchange. Criar uses it on
        /// its next call to count pending transactions and clears it after confirming them.
        /// </summary>
        private string NumeroCupom_DW_Regedit
        {
            get
            {
                return (string)RegeditHelper.GetValue(@"SOFTWARE\TPPlus\Fiserv", "NumeroCupom");
            }
            set
            {
                if (RegeditHelper.CreateKeys(@"SOFTWARE\TPPlus", "Fiserv"))
                {
                    RegeditHelper.SetValue(@"SOFTWARE\TPPlus\Fiserv", "NumeroCupom", value.ToString(), RegistryValueKind.String);
                }
            }
        }
        public Bitmap Logo => Resources.Fiserv;

        #endregion

        /// <summary>
        /// Stores the inputs only. The native library is not loaded here, so Initialize (through
        /// Progresso) must run before any operation.
        /// </summary>
        public ViewFiserv(FiservData.Proxy_Setting settings, IntPosData intPos)
        {
            Tef = new Proxy_Tef();
            IntPos = intPos;
            mSetting = settings;
            mContadorProdutos = 0;
        }

        #region IView

        /// <summary>
        /// Defaults the function to 110 when the caller set none and starts it with amount 0 and no
        /// operator. ContinuarRequisicao overwrites RespostaCode, so true means the loop stopped on
        /// a UI step with the exchange still open.
        /// </summary>
        public bool Administrativo()
        {
            if (!IntPos._000_004_Tef_funcao.HasValue)
            {
                IntPos._000_004_Tef_funcao = 110;
            }
            Tef.RespostaCode = FazerRequisicao(IntPos._000_004_Tef_funcao.Value, IntPos._000_Header, 0, IntPos._001_Identificacao);
            if (Tef.RespostaCode == CONST_ResultProgress)
            {
                // Marks IntPos as unfinished and stamps server and company before the loop,
                // because the loop may end the exchange.
                CriaRetorno();
                ContinuarRequisicao();
            }
            return Tef.RespostaCode == CONST_ResultProgress;
        }

        /// <summary>
        /// Turns the function of the operation being reversed into its cancel function: 3 to 210, 2
        /// to 211, 7 to 212 and 122 to 123. Any other value, or none, becomes 200.
        /// </summary>
        public bool Cancelar()
        {
            if (IntPos._000_004_Tef_funcao.HasValue)
            {
                switch (IntPos._000_004_Tef_funcao)
                {
                    case 3:
                        IntPos._000_004_Tef_funcao = 210;
                        break;
                    case 2:
                        IntPos._000_004_Tef_funcao = 211;
                        break;
                    case 7:
                        IntPos._000_004_Tef_funcao = 212;
                        break;
                    case 122:
                        IntPos._000_004_Tef_funcao = 123;
                        break;
                    default:
                        IntPos._000_004_Tef_funcao = 200;
                        break;
                }
            }
            else
            {
                IntPos._000_004_Tef_funcao = 200;
            }
            // A null total is sent as 0, so a cancellation can start without a known amount.
            Tef.RespostaCode = FazerRequisicao(IntPos._000_004_Tef_funcao.Value, IntPos._000_Header, IntPos._003_ValorTotal ?? 0, IntPos._001_Identificacao, string.Empty, "");
            if (Tef.RespostaCode == CONST_ResultProgress)
            {
                CriaRetorno();
                ContinuarRequisicao();
            }
            return Tef.RespostaCode == CONST_ResultProgress;
        }

        /// <summary>
        /// Sends FinalizarOperacao with flag 0 for the current document. Any exception from the
        /// native call is reported as false.
        /// </summary>
        public bool Cancelar_NaoConfirmado()
        {
            try
            {
                CancelarTransacaoPendente(IntPos._001_Identificacao);
                return Tef.RespostaCode == CONST_ResultProgress;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Before a new sale, asks how many transactions are pending for the document saved by the
        /// previous sale. If any are, it confirms them, clears the saved document and returns false
        /// without starting a sale. The operator message asks for a reprint and adds the saved NSU
        /// when one exists.
        /// </summary>
        public bool Criar()
        {
            var iPendente = ObtemQuantidadeTransacoesPendentes(NumeroCupom_DW_Regedit);
            if (iPendente > 0)
            {
                Cnf(NumeroCupom_DW_Regedit);
                NumeroCupom_DW_Regedit = string.Empty;
                // The -1 code with Interromper set stops the flow on an information message
                // instead of entering the loop.
                Tef.RespostaCode = -1;
                Tef.DataType = FiservData.enum_DataTypeEnum.Information;
                Tef.Interromper = true;
                Tef.Mensagem = "Transação TEF efetuada. Favor reimprimir último cupom." +
                               (string.IsNullOrEmpty(UltimoNSU_Regedit) ? string.Empty : "\nCaso Cielo utilizar apenas 6 últimos digitos.\nNSU: " + UltimoNSU_Regedit);
                return false;
            }
            if (!IntPos._000_004_Tef_funcao.HasValue)
            {
                IntPos._000_004_Tef_funcao = 0;
            }
            // Value requires IntPos._003_ValorTotal to be set, otherwise InvalidOperationException
            // is thrown. The function defaults to 0 when the caller set none.
            Tef.RespostaCode = FazerRequisicao(IntPos._000_004_Tef_funcao.Value, IntPos._000_Header, IntPos._003_ValorTotal.Value, IntPos._001_Identificacao, string.Empty, "NomeOperador");
            // Restarts product numbering, so the first EAN request in this sale maps to product
            // index 0.
            mContadorProdutos = 0;
            if (Tef.RespostaCode == CONST_ResultProgress)
            {
                // Clears the old NSU and records this document before the loop runs. If the
                // program stops mid-sale, the next Criar call finds it as pending.
                UltimoNSU_Regedit = string.Empty;
                NumeroCupom_DW_Regedit = IntPos._001_Identificacao;
                CriaRetorno();
                ContinuarRequisicao();
            }
            return Tef.RespostaCode == CONST_ResultProgress;
        }

        /// <summary>
        /// Same pattern as Administrativo, with 600 as the default function.
        /// </summary>
        public bool Consulta()
        {
            if (!IntPos._000_004_Tef_funcao.HasValue)
            {
                IntPos._000_004_Tef_funcao = 600;
            }
            Tef.RespostaCode = FazerRequisicao(IntPos._000_004_Tef_funcao.Value, IntPos._000_Header, 0, IntPos._001_Identificacao);
            if (Tef.RespostaCode == CONST_ResultProgress)
            {
                CriaRetorno();
                ContinuarRequisicao();
            }
            return Tef.RespostaCode == CONST_ResultProgress;
        }

        /// <summary>
        /// In homologation mode nothing is sent and only the current code is checked. Outside it,
        /// Cnf confirms the current document, and any exception becomes false.
        /// </summary>
        public bool Confirma()
        {
            try
            {
                if (!mSetting.IsHomologacao)
                {
                    Cnf(IntPos._001_Identificacao);
                }
                return Tef.RespostaCode == CONST_ResultProgress;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Restarts the configured VPN service only when TLS is off, a service name is set and
        /// homologation is off. Then it loads the library, rewrites the ini file from the current
        /// settings and configures the library.
        /// </summary>
        public bool Initialize()
        {
            if (!mSetting.IsTLS && !string.IsNullOrEmpty(mSetting.NomeVpnServico) && !mSetting.IsHomologacao)
            {
                ReiniciarServiceo(mSetting.NomeVpnServico);
            }

            mTefLibrary = new Tef_StdCall("TEF_DLL.dll", mSetting.IsSaveLogCmd);
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CliSiTef.ini");
            // The file is deleted first, so the block below rebuilds it on every call and setting
            // changes take effect.
            if (File.Exists(path))
            {
                File.Delete(path);
            }

            if (!File.Exists(path))
            {
                using (var file = File.AppendText(path))
                {
                    file.WriteLine("[Redes]");
                    file.WriteLine("HabilitaRedeTelecheque=1");
                    file.WriteLine("HabilitaRedeSigaCred=1");
                    file.WriteLine("HabilitaRedeSoftWay=1");
                    file.WriteLine("");
                    file.WriteLine("[PinPad]");
                    file.WriteLine("Tipo=Compartilhado");
                    file.WriteLine("");
                    file.WriteLine("[PinPadCompartilhado]");
                    // Only the "COM_" prefix is removed, so a setting of "COM_3" writes "Porta=3".
                    file.WriteLine($"Porta={mSetting.PinpadPorta.Replace("COM_", string.Empty)}");
                    file.WriteLine("");
                    file.WriteLine("[CliSiTef]");
                    file.WriteLine("HabilitaTrace=1");
                    file.WriteLine("");
                    file.WriteLine("[CliSiTefI]");
                    file.WriteLine("HabilitaTrace=1");
                    file.WriteLine("");
                    file.WriteLine("[SiTef]");
                    file.WriteLine("MantemConexaoAtiva=1");
                    file.WriteLine("TempoEsperaConexao=10");
                    file.WriteLine("");
                    file.WriteLine("[Geral]");
                    // The extra-transaction list gets a different suffix in homologation mode.
                    // Only outside homologation is a disabled list added.
                    file.WriteLine("TransacoesAdicionaisHabilitadas=7;8;16;26;30;40;43;3020;4178;" + (mSetting.IsHomologacao ? "29;42;3014;3044;3020;3021;" : "58;"));
                    if (!mSetting.IsHomologacao)
                    {
                        file.WriteLine("TransacoesDesabilitadas=29;42;3021;");
                    }
                    file.WriteLine("");
                    file.WriteLine("[CartaoCombustivel]");
                    file.WriteLine("ColetaDadosProdutoSeparadamente=1");
                    file.WriteLine("Texto1=FitCard");
                    file.WriteLine("Rede1=263");
                    file.WriteLine("HabilitaDigitado1=0");
                    file.WriteLine("HabilitaCodBar1=0");
                    file.WriteLine("");
                    file.WriteLine("[SrvCliSiTef]");
                    file.WriteLine($"IpSiTef={mSetting.Ip}");
                    file.WriteLine("");
                    file.WriteLine("[RecargaCelular]");
                    file.WriteLine(";0-nao solicita/1-Pinpad/2-PDV");
                    file.WriteLine("TipoConfirmacaoNumeroCelular=2");
                    file.WriteLine("HabilitaRecargaMultiConcessionaria=1");
                    file.Flush();
                }
            }
            // Homologation uses fixed identifiers. Otherwise the company code is reduced to its
            // digits by ToOnlyNumbers.
            return Inicializar(mSetting.IsHomologacao ? "31406434895111" : mSetting.CodigoEmpresa.ToOnlyNumbers(),
                mSetting.IsHomologacao ? "12523654185985" : "00.000.000/0000-00".ToOnlyNumbers());
        }

        /// <summary>
        /// Call it repeatedly. One call either initializes, or activates, or resumes the open
        /// exchange, then returns. When the loop ends with code 0 and Tef.Funcao set, the current
        /// document is confirmed, and GetError turns any failure code into a message.
        /// </summary>
        public void Progresso()
        {
            if (!Tef.Inicializado)
            {
                Tef.Inicializado = Initialize();
                return;
            }
            if (!Tef.Ativo)
            {
                Tef.Ativo = Atv();
                return;
            }
            ContinuarRequisicao();
            if (Tef.RespostaCode == 0 && Tef.Funcao)
            {
                Cnf(IntPos._001_Identificacao);
            }
            GetError();
        }

        /// <summary>
        /// mTefLibrary is only assigned in Initialize, so Dispose expects Initialize to have run
        /// first.
        /// </summary>
        public void Dispose()
        {
            mTefLibrary.Close();
            mTefLibrary = null;
        }

        #endregion

        /// <summary>
        /// Builds the bracketed parameter string. In TLS mode a third group is appended with the
        /// registration token and, when ProxyTLS is set, socks5 proxy settings. Without TLS only
        /// the version and client parameter groups are sent.
        /// </summary>
        private bool Inicializar(string empresa, string software)
        {
            var parms = $"[VersaoAutomacaoCielo=G310];[ParmsClient=1={empresa};2={software}]";
            if (mSetting.IsTLS)
            {
                var tls = $"TipoComunicacaoExterna=TLSGWP;TokenRegistro={mSetting.TokenRegistroTLS}";
                if (!string.IsNullOrEmpty(mSetting.ProxyTLS))
                {
                    tls = $"{tls};GwpTipoProxy=socks5;GwpEnderecoProxy={mSetting.ProxyTLS}";
                }
                parms = $"{parms};[{tls}]";
            }

            // The terminal id is the setting with an "IP" prefix: terminal "01" becomes "IP01".
            Tef.RespostaCode = mTefLibrary.ConfiguraIntSiTefInterativoEx(mSetting.Ip, mSetting.CodigoEmpresa, "IP" + mSetting.Terminal, 0, parms);
            // The pinpad is checked only after a successful configuration. That check can turn
            // code 0 into 50001.
            if (Tef.RespostaCode == 0)
            {
                VerificarEscreverMsgPinPad();
            }
            // GetError returns false only for 0 or 10000, so either code marks the terminal
            // initialized.
            if (!GetError())
            {
                Tef.Inicializado = true;
                Tef.Mensagem = "Terminal inicializado";
                RefreshFormEvents();
            }
            Tef.MilisecondsMessage = 1000;
            // A positive code (configuration error) stops the flow and is shown until the operator
            // presses OK; success is shown for a moment and the flow goes on.
            Tef.Interromper = Tef.RespostaCode > 0;
            Tef.DataType = Tef.RespostaCode > 0 ? FiservData.enum_DataTypeEnum.Information : FiservData.enum_DataTypeEnum.Await;
            return Tef.Inicializado;
        }

        /// <summary>
        /// Starts function 111 under the GerenciadorPadraoAtivo header, which gets no extra
        /// parameters in FazerRequisicao, and runs the loop. Activation succeeds only when the loop
        /// stops on a confirmation step and the answer that follows returns no error. Otherwise
        /// Tef.Ativo keeps its value and Progresso tries again on its next call.
        /// </summary>
        private bool Atv()
        {
            Tef.RespostaCode = FazerRequisicao(111, TipoOperacao.GerenciadorPadraoAtivo);
            if (Tef.RespostaCode == CONST_ResultProgress)
            {
                RefreshFormEvents();
                ContinuarRequisicao();

                if (mSetting.IsPinPadVerificar)
                {
                    mTefLibrary.EscreveMensagemPermanentePinPad(mSetting.Mensagem);
                }
                if (Tef.DataType == FiservData.enum_DataTypeEnum.Confirmation)
                {
                    // Replaces the "1" that the confirmation step preset in the loop, and sends
                    // "0" as the answer on the next pass.
                    Tef.Resposta = "0";
                    ContinuarRequisicao();

                    Tef.Ativo = !GetError();
                }
                RefreshFormEvents();
            }
            return Tef.Ativo;
        }

        /// <summary>
        /// Confirms the given document (finalize flag 1) and marks IntPos finished with status "0".
        /// The permanent pinpad message is rewritten when pinpad checking is on.
        /// </summary>
        private void Cnf(string _documentoVinculado)
        {
            FinalizarOperacao(true, _documentoVinculado);
            IntPos._027_Finalizacao = "1";
            IntPos._009_StatusTransacao = "0";
            IntPos._999_Trailer = 0;

            if (mSetting.IsPinPadVerificar)
            {
                mTefLibrary.EscreveMensagemPermanentePinPad(mSetting.Mensagem);
            }
        }

        /// <summary>
        /// Same start pattern with default function 300, but it returns true whatever the library
        /// answers. The caller has to read Tef.RespostaCode.
        /// </summary>
        private bool RecargaCelular()
        {
            if (!IntPos._000_004_Tef_funcao.HasValue)
            {
                IntPos._000_004_Tef_funcao = 300;
            }
            Tef.RespostaCode = FazerRequisicao(IntPos._000_004_Tef_funcao.Value, IntPos._000_Header, 0, IntPos._001_Identificacao);
            if (Tef.RespostaCode == CONST_ResultProgress)
            {
                CriaRetorno();
                ContinuarRequisicao();
            }
            return true;
        }

        /// <summary>
        /// Same pattern as RecargaCelular with default function 310, and it always returns true.
        /// </summary>
        private bool CorrespondenteBancario()
        {
            if (!IntPos._000_004_Tef_funcao.HasValue)
            {
                IntPos._000_004_Tef_funcao = 310;
            }
            Tef.RespostaCode = FazerRequisicao(IntPos._000_004_Tef_funcao.Value, IntPos._000_Header, 0, IntPos._001_Identificacao);
            if (Tef.RespostaCode == CONST_ResultProgress)
            {
                CriaRetorno();
                ContinuarRequisicao();
            }
            return true;
        }

        /// <summary>
        /// Same pattern with default function 669, and it always returns true.
        /// </summary>
        private bool CorrespondenteBancarioRecarga()
        {
            if (!IntPos._000_004_Tef_funcao.HasValue)
            {
                IntPos._000_004_Tef_funcao = 669;
            }
            Tef.RespostaCode = FazerRequisicao(IntPos._000_004_Tef_funcao.Value, IntPos._000_Header, 0, IntPos._001_Identificacao);
            if (Tef.RespostaCode == CONST_ResultProgress)
            {
                CriaRetorno();
                ContinuarRequisicao();
            }
            return true;
        }

        /// <summary>
        /// Finalizacao "0" marks the transaction as open. Cnf and CancelarTransacaoPendente later
        /// set it to "1".
        /// </summary>
        private void CriaRetorno()
        {
            IntPos._027_Finalizacao = "0";
            IntPos._997_IP = mSetting.Ip;
            IntPos._998_Empresa = mSetting.CodigoEmpresa;
        }

        /// <summary>
        /// Mirror of Cnf with finalize flag 0, so the library undoes the document instead of
        /// confirming it. IntPos is still marked finished with status "0".
        /// </summary>
        private void CancelarTransacaoPendente(string _documentoVinculado)
        {
            FinalizarOperacao(false, _documentoVinculado);
            IntPos._027_Finalizacao = "1";
            IntPos._009_StatusTransacao = "0";
            IntPos._999_Trailer = 0;
            if (mSetting.IsPinPadVerificar)
            {
                mTefLibrary.EscreveMensagemPermanentePinPad(mSetting.Mensagem);
            }
        }

        /// <summary>
        /// Asks the pinpad for a CPF (default) or a CNPJ in two parts using a fixed prompt layout.
        /// The digits are taken from fixed places in the answer buffer: 11 characters from index 4
        /// for a CPF, or 8 from index 4 plus 6 from index 14 for a CNPJ. NULs and spaces are then
        /// removed.
        /// </summary>
        private string CpfCnpjCapturar(bool _pessoaFisica = true)
        {
            var sTitulosEDados = "020808DIGITAR CNPJ P1                 CONFIRME CNPJ P1|xx.xxx.xxx      0606DIGITAR CNPJ P2                 CONFIRME CNPJ P2" + "|xxxx-xx         ";
            if (_pessoaFisica)
            {
                sTitulosEDados = "011111DIGITAR CPF                     CONFIRME O CPF  |xxx.xxx.xxx-xx  ";
            }
            // The library fills this buffer through the ref argument. The slices read up to index
            // 20, so the buffer must stay at least that long.
            var sRetorno = new string(' ', 50);
            mTefLibrary.ObtemDadoPinPadDiretoEx(string.Empty, string.Empty, sTitulosEDados, ref sRetorno);

            if (!_pessoaFisica)
            {
                return (sRetorno.Substring(04, 08) + sRetorno.Substring(14, 06)).Replace("\0", "").Trim();
            }
            return sRetorno.Substring(04, 11).Replace("\0", "").Trim();
        }

        /// <summary>
        /// Core exchange loop. Each pass turns the UI flags into the continue value, sends the
        /// pending answer, calls the library and maps the next step (Proximo) to a UI state. Steps
        /// that set no DataType are answered at once and the loop goes on. It returns when a step
        /// needs the UI (DataType set) or the code is no longer 10000, and the caller calls it
        /// again after the UI fills Resposta.
        /// </summary>
        private void ContinuarRequisicao()
        {
            // Starting from None means a step that sets no DataType keeps the loop going. The QR
            // and card flags are set again only by this pass's messages.
            Tef.DataType = FiservData.enum_DataTypeEnum.None;
            Tef.QrCodePinpad = false;
            Tef.CardPinpad = false;
            do
            {
                // Order matters: going back (1) wins over stopping (-1). With no flag set,
                // Continuar keeps the 0 set after the previous call.
                if (Tef.Voltar)
                {
                    Tef.Continuar = 1;
                }
                else if (Tef.Interromper)
                {
                    Tef.Continuar = -1;
                }
                else if (InterromperLoop)
                {
                    Tef.Continuar = -1;
                }

                if (!string.IsNullOrEmpty(Tef.Resposta))
                {
                    GetDataInput();
                }
                // The answer is sent as a fixed 20000-character NUL-padded string. An answer
                // longer than that makes the padding count negative and the string constructor
                // throws.
                Tef.ValorBuffer = Encoding.UTF8.GetBytes(Tef.Resposta + new string('\0', 20000 - Tef.Resposta.Length));
                // Cleared after sending, so the next pass sends an empty answer unless a step
                // below or the UI sets one.
                Tef.Resposta = string.Empty;
                Tef.RespostaCode = mTefLibrary.ContinuaFuncaoSiTefInterativo(Tef);
                // Back and continue flags are one-shot: they apply to a single library call.
                Tef.Continuar = 0;
                Tef.Voltar = false;
                RefreshFormEvents();

                // Any other code ends the exchange. continue jumps to the loop condition, which is
                // then false.
                if (Tef.RespostaCode != CONST_ResultProgress)
                {
                    continue;
                }
                // The grouped cases fall into default and do nothing. DataType stays None and the
                // loop answers them with an empty buffer.
                switch (Tef.Proximo)
                {
                    case 6: //125 Mensagem Gerenciador Padrão Reduzida com Acesso à Tarefa
                    case 7:
                    case 8:
                    case 42: //135 Numérico com Display

                    case 9: //126 Texto sem Display (Alfanumérico)
                    case 10: //127 Texto com Display (Alfanumérico)
                    case 15: //522 Campos Geração QR Code beag
                    case 17: //137 Mensagem Gerenciador Padrão sem Display
                    case 23: //624 Código Cartão Combustível - Obsoleto
                    case 24: //625 Moeda Cartão Combustível - Obsoleto
                    case 25: //626 Litragem Combustível - Obsoleto
                    case 26:
                    case 99: //556 Reservado

                    case 31: //128 Data DDMM sem Display
                    case 32: //129 Data DDMM com Display Editável
                    case 33: //514 Data MMAA sem Display
                    case 35: //144 Variável Numérica do Tipo Valor com Display (em Centavos)

                    case 36: //621 (Mensagem): Exibe o rótulo do campo solicitado: "CPF/CNPJ." (Código)
                    case 37:

                    case 38: //551 Tipo de Cartão - Obsoleto
                    case 39: //552 Informar Número do Cartão - Obsoleto
                    case 40: //554 Data de Validade do Cartão - Obsoleto
                    case 5: //123 Mensagem Gerenciador Padrão Reduzida sem Acesso à Tarefa

                    case 27: //2612 Captura de PIN-Pad
                    case 28: //2613 Mensagem de Entrada de Dados no PIN-Pad
                    case 18: //1014 Solicita Dado do Produto
                    case 19: //1015 Solicita Mensagem com Produto
                    case 29: //2054 Captura de Senha, com Solicitação rótulo personalizado
                    default:
                        break;
                    // Result step: GetDataReturn stores the returned field in IntPos by its
                    // TipoCampo.
                    case 0: //100 Mensagem de Resultado do Processamento da Operação
                        GetDataReturn();
                        break;
                    // Operator message shown for 250 ms. The text decides whether the UI shows the
                    // QR-code or card-reader state on the pinpad.
                    case 3: //110 Mensagem para Operador
                        if (!string.IsNullOrWhiteSpace(Tef.Mensagem))
                        {
                            if (Tef.Mensagem.ToLower().Contains("solicite a leitura do qr code no pinpad utilizando o smartphone"))
                            {
                                Tef.QrCodePinpad = true;
                            }
                            if (Tef.Mensagem.ToUpper().Contains("APROXIME, INSIRA OU PASSE O CARTAO NA LEITORA"))
                            {
                                Tef.CardPinpad = true;
                            }
                        }
                        Tef.DataType = FiservData.enum_DataTypeEnum.Message;
                        Tef.MilisecondsMessage = 250;
                        break;
                    case 4: //111 Mensagem do Título do Menu Gerenciador Padrão
                        Tef.Titulo = Tef.Mensagem;
                        break;
                    // Yes/no step. "1" is preset as the answer, and Atv replaces it with "0".
                    case 20: //120 Continua ou Cancela (S/N)
                        if (string.IsNullOrWhiteSpace(Tef.Mensagem))
                        {
                            Tef.Mensagem = "Confirma?";
                        }
                        Tef.DataType = FiservData.enum_DataTypeEnum.Confirmation;
                        Tef.Resposta = "1";
                        break;
                    // Menu options arrive as one text separated by ';' and are shown as a menu.
                    case 21: //121 Mensagem de Menu a Ser Exibido                            
                        Tef.DataType = FiservData.enum_DataTypeEnum.Menu;
                        Tef.ItensMenu = Tef.Mensagem.Split(';');
                        break;
                    // Wait step shown for 2 seconds with an empty answer. The UI has to call back
                    // for the loop to resume.
                    case 22: //122 Volta Execução para CliSiTef e Aguarda até 1 Segundo  
                        if (string.IsNullOrWhiteSpace(Tef.Mensagem))
                        {
                            Tef.Mensagem = "Aguarde";
                        }
                        Tef.MilisecondsMessage = 2000;
                        Tef.DataType = FiservData.enum_DataTypeEnum.Await;
                        Tef.Resposta = string.Empty;
                        break;
                    // For step 41 only field 2061 reaches the UI, and other fields are answered
                    // empty. Field 2062 is shown as a message, everything else as keyboard input.
                    // In a function-7 operation with products, the product fields are answered
                    // here and DataType goes back to None, so the loop continues without the UI.
                    case 30: //505 Numérico sem Display com Opção de Zero
                    case 41: //134 Numérico sem Display
                        if (Tef.Proximo == 41 && !new long[]
                        {
                            2061
                        }.Contains(Tef.TipoCampo))
                        {
                            break;
                        }
                        Tef.DataType = new long[]
                        {
                            2062
                        }.Contains(Tef.TipoCampo) ? FiservData.enum_DataTypeEnum.Message : FiservData.enum_DataTypeEnum.Keyboard;
                        Tef.Resposta = string.Empty;
                        Tef.Titulo = Tef.Mensagem;
                        if (IntPos._000_004_Tef_funcao == 7 && (IntPos._515_Produto_EAN?.Any() ?? false))
                        {
                            if (new long[]
                            {
                                1115 //Informar Texto com Lista de Produtos (para Dados Adicionais)
                            }.Contains(Tef.TipoCampo))
                            {
                                // One entry per product as
                                // "EAN,description,quantity×1000,price×100;". The four product
                                // lists are read at the same index, so they must have the same
                                // length.
                                var sb = new StringBuilder();
                                for (var i = 0; i < IntPos._515_Produto_EAN.Count; i++)
                                {
                                    sb.AppendFormat("{0},{1},{2},{3};",
                                        IntPos._515_Produto_EAN[i],
                                        IntPos._537_Produto_Descricao[i],
                                        IntPos._534_Produto_Qtde[i] * 1000,
                                        IntPos._524_Produto_ValorVenda[i] * 100);
                                }
                                Tef.Resposta = sb.ToString();
                                Tef.DataType = FiservData.enum_DataTypeEnum.None;
                            }
                            else if (new long[]
                            {
                                1026, //Produto código EAN
                                1025, //Produto código
                                1027 //Informar Dados do Produto (quantidade ou valor ou descrição)
                            }.Contains(Tef.TipoCampo))
                            {
                                // Each 1026 request moves to the next product. Past the last
                                // product the answer stays empty. Fields 1025 and 1027 use the
                                // product the cursor is on.
                                var valido = true;
                                if (Tef.TipoCampo == 1026)
                                {
                                    mContadorProdutos++;
                                    valido = mContadorProdutos <= IntPos._515_Produto_EAN.Count;
                                    Tef.Resposta = string.Empty;
                                }
                                if (valido)
                                {
                                    switch (Tef.TipoCampo)
                                    {
                                        case 1025:
                                            Tef.Resposta = IntPos._537_Produto_Descricao[mContadorProdutos - 1];
                                            break;
                                        case 1026:
                                            Tef.Resposta = IntPos._515_Produto_EAN[mContadorProdutos - 1];
                                            break;
                                        case 1027:
                                            // Quantity formatted by FormatValue with 3 decimals
                                            // and a comma as decimal mark.
                                            Tef.Resposta = ((decimal)IntPos._534_Produto_Qtde[mContadorProdutos - 1]).FormatValue(3).Replace(".", ",");
                                            break;
                                    }
                                }
                                Tef.DataType = FiservData.enum_DataTypeEnum.None;
                            }
                        }
                        break;
                    // Money input. For the service-tax field 2083 in a function-7 operation with
                    // products, the current product's sale price is sent with two decimals and a
                    // comma, without asking the UI.
                    case 34: //130 Variável Monetária com Display
                        Tef.DataType = FiservData.enum_DataTypeEnum.Currency;
                        Tef.Resposta = string.Empty;
                        Tef.Titulo = Tef.Mensagem;
                        if (new long[]
                        {
                            504, //Entrada de taxa de embarque
                            130 // Entrada de Taxa em Moeda
                        }.Contains(Tef.TipoCampo))
                        {
                            if (!string.IsNullOrWhiteSpace(Tef.Resposta)
                                && Convert.ToDecimal(Tef.Resposta) > 0)
                            {
                                IntPos._050_ValorTaxa = Tef.Resposta.ToDouble();
                                Tef.Taxas = Tef.Taxas + 1;
                            }
                        }
                        else if (new long[]
                        {
                            2083 //Entrada da Taxa de Serviço em Moeda
                        }.Contains(Tef.TipoCampo))
                        {
                            if (IntPos._000_004_Tef_funcao == 7 && (IntPos._515_Produto_EAN?.Any() ?? false))
                            {
                                Tef.Resposta = ((decimal)IntPos._524_Produto_ValorVenda[mContadorProdutos - 1]).FormatValue(2).Replace(".", ",");
                                Tef.DataType = FiservData.enum_DataTypeEnum.None;
                            }
                        }
                        break;
                    // The QR-code content arrives in Mensagem and the UI shows it as a QR code.
                    case 50: //180 QCODE String que Deve Ser Convertida em QRCODE e Mostrada ao Cliente
                        Tef.DataType = FiservData.enum_DataTypeEnum.QrCode;
                        Tef.Mensagem = Tef.Mensagem;
                        break;
                    // Plain messages with fixed display times: 1000 ms here, 500 ms for step 52,
                    // 1000 ms for steps 1 and 2.
                    case 51: //2612 Única Linha, Largura Total, 16 Segundos ou até Qualquer Tecla ser Pressionada
                        Tef.DataType = FiservData.enum_DataTypeEnum.Message;
                        Tef.MilisecondsMessage = 1000;
                        break;
                    case 52: //0 Envia Comando CTRL+X para o PinPad Durante aguardação de Confirmação
                        Tef.DataType = FiservData.enum_DataTypeEnum.Message;
                        Tef.MilisecondsMessage = 500;
                        break;
                    case 1: //0 Continua o Fluxo atual da conversa com outro método
                    case 2: //0 Continua o Fluxo atual da conversa com outro método
                        Tef.DataType = FiservData.enum_DataTypeEnum.Message;
                        Tef.MilisecondsMessage = 1000;
                        break;
                    // Clears the message with no display time and continues.
                    case 11: //159 Sem Mensagem de Display/Remove Mensagem de Display/Continua Operação
                    case 12: //160 Próximo Cheque
                    case 13: //557 Zera Produtos e Prossegue para Próximo Estado
                        Tef.Mensagem = "";
                        Tef.MilisecondsMessage = 0;
                        break;
                    // Clears only the title and keeps the message.
                    case 14: //0 Continua sem limpar
                    case 16: //0 Aguarda 0,1 segundo e Continua sem Limpar Data
                        Tef.Titulo = "";
                        break;
                }
                RefreshFormEvents();
            }
            while (Tef.RespostaCode == CONST_ResultProgress && Tef.DataType == FiservData.enum_DataTypeEnum.None);
        }

        /// <summary>
        /// Adds "{TipoTratamento=4}" once for Administrativo, Transacao and Cheque headers. For
        /// Transacao it also adds "{DevolveStringQRCode=1}" when pinpad QR is off. Example:
        /// Transacao, empty parameters and pinpad QR off give
        /// "{TipoTratamento=4}{DevolveStringQRCode=1}". The local date and time go as yyyyMMdd and
        /// HHmmss.
        /// </summary>
        private int FazerRequisicao(int _funcao, TipoOperacao _header, double _valor = 0, string _documento = "", string _parametrosAdicionais = "", string _operador = "")
        {
            if (_parametrosAdicionais.IndexOf("{TipoTratamento=4}", StringComparison.Ordinal) == -1 &&
                new[]
                {
                    TipoOperacao.Administrativo,
                    TipoOperacao.Transacao,
                    TipoOperacao.Cheque,
                }.Contains(_header))
            {
                _parametrosAdicionais = $"{_parametrosAdicionais}{{TipoTratamento=4}}";
            }
            if (!mSetting.IsPinPadQrCode && new[]
            {
                TipoOperacao.Transacao,
            }.Contains(_header))
            {
                _parametrosAdicionais = $"{_parametrosAdicionais}{{DevolveStringQRCode=1}}";
            }

            var dtNow = DateTime.Now;
            var sDate = dtNow.ToString("yyyyMMdd");
            var sTime = dtNow.ToString("HHmmss");
            // Two decimals with no group separator and a comma as the decimal mark, on any
            // machine: 1234.5 becomes "1234,50".
            var transacaoStr = _valor.ToString("0.00", CultureInfo.InvariantCulture).Replace(".", ",");
            return mTefLibrary.IniciaFuncaoSiTefInterativo(_funcao, transacaoStr, _documento, sDate, sTime, _operador, _parametrosAdicionais);
        }

        /// <summary>
        /// Flag 1 confirms and flag 0 undoes the document's transaction, stamped with the current
        /// local date and time.
        /// </summary>
        private void FinalizarOperacao(bool _confirma, string _documentoVinculado)
        {
            var sDate = DateTime.Now.ToString("yyyyMMdd");
            var sTime = DateTime.Now.ToString("HHmmss");
            mTefLibrary.FinalizaFuncaoSiTefInterativo((short)(_confirma ? 1 : 0), _documentoVinculado, sDate, sTime, null);
        }

        /// <summary>
        /// Counts pending transactions for today's local date and the given document.
        /// </summary>
        private int ObtemQuantidadeTransacoesPendentes(string _cupomFiscal)
        {
            var sDate = DateTime.Now.ToString("yyyyMMdd");
            return mTefLibrary.ObtemQuantidadeTransacoesPendentes(sDate, _cupomFiscal);
        }

        /// <summary>
        /// Reads one result field from Mensagem, picked by TipoCampo. An empty message is ignored,
        /// and unknown fields change nothing.
        /// </summary>
        private void GetDataReturn()
        {
            if (string.IsNullOrWhiteSpace(Tef.Mensagem))
            {
                return;
            }
            string _valComp;
            // Brand code: padded to 4 digits, the first two give the group id and the last two the
            // subgroup id, so "12" becomes "1200", group 12 and subgroup 0. The text is set only
            // when both lookups find a row.
            if (Tef.TipoCampo == 100) //Código Bandeira: Código GA + Código Sub
            {
                _valComp = Tef.Mensagem.PadRight(4, '0');
                var _grupoFunc = new ModalidadePagamentoGrupo();
                var _grupo = _grupoFunc.FindListById(int.Parse(_valComp.Substring(0, 2)));
                var _subFunc = new ModalidadePagamentoSubGrupo();
                var _sub = _subFunc.FindListById(int.Parse(_valComp.Substring(2, 2)));
                if (_grupo != null && _sub != null)
                {
                    IntPos._011_TipoTransacao = $"{_grupo.Nome} - {_sub.Nome}";
                }
            }
            else if (Tef.TipoCampo == 105) //Data + Hora da transação
            {
                // Expects at least 8 characters as YYYYMMDD and stores them as DDMMYYYY. The
                // remaining characters become the time.
                IntPos._022_DataTransacao = Tef.Mensagem.Substring(6, 2) + Tef.Mensagem.Substring(4, 2) + Tef.Mensagem.Substring(0, 4);
                IntPos._023_HoraTransacao = Tef.Mensagem.Substring(8);
            }
            else if (Tef.TipoCampo == 106) //NomeBandeira
            {
                // Replaces the product name only when one is already set.
                if (!string.IsNullOrWhiteSpace(Tef.Mensagem) && !string.IsNullOrEmpty(IntPos._010_000_NomeProduto))
                {
                    var bandeira = new BandeiraPadrao();
                    var row = bandeira.FirstOrDefault(Tef.Mensagem, "");
                    if (row != null)
                    {
                        IntPos._010_000_NomeProduto = row.NomeTipoCodigo;
                    }
                }
            }
            else if (Tef.TipoCampo == 107) //Nome do Cartao, converter numero para Nome
            {
                IntPos._040_NomeAdministradora = Tef.Mensagem;
            }
            else if (Tef.TipoCampo == 108) //Impressao TEF Cliente
            {
            }
            else if (Tef.TipoCampo == 121) //Comprovante Completo da Rede Autorizadora
            {
                // Each line is stored in quotes. A CR LF pair yields an empty line between them,
                // because both characters are separators. A padding line from SubstringLenght is
                // added at the end, and both counters take the list size.
                Tef.Mensagem.Split('\n', '\r').ToList().ForEach(a => { IntPos._029_ComprovanteCompleto.Add($"\"{a}\""); });
                IntPos._029_ComprovanteCompleto.Add("\"" + " ".SubstringLenght(42, true, AlignmentEnum.Center) + "\"");
                IntPos._028_001_QuebraLinhaComprovante = IntPos._029_ComprovanteCompleto.Count;
                IntPos._028_000_QuantidadeLinhaComprovante = IntPos._029_ComprovanteCompleto.Count;
                if (IntPos._028_000_QuantidadeLinhaComprovante <= 0)
                {
                    IntPos._028_000_QuantidadeLinhaComprovante += IntPos._029_ComprovanteCompleto.Count;
                }
            }
            else if (Tef.TipoCampo == 122) //Comprovante Completo da Rede Autorizadora CUPOM REDUZIDO
            {
                // Reduced receipt: same handling, but the line-break counter is left as it was.
                Tef.Mensagem.Split('\n', '\r').ToList().ForEach(a => { IntPos._029_ComprovanteCompleto.Add($"\"{a}\""); });
                IntPos._029_ComprovanteCompleto.Add("\"" + " ".SubstringLenght(42, true, AlignmentEnum.Center) + "\"");
                IntPos._028_000_QuantidadeLinhaComprovante = IntPos._029_ComprovanteCompleto.Count;
                if (IntPos._028_000_QuantidadeLinhaComprovante <= 0)
                {
                    IntPos._028_000_QuantidadeLinhaComprovante += IntPos._029_ComprovanteCompleto.Count;
                }
            }
            else if (Tef.TipoCampo == 131) //NomeRedeAdquirente
            {
                // Looks up the acquirer name, with "00000" passed as the lookup's default
                // argument.
                var redeAutorizadora = new RedeAutorizadora();
                var row = redeAutorizadora.FirstOrDefault(Tef.Mensagem, "00000");
                if (row != null)
                {
                    IntPos._040_NomeAdministradora = row.Nome;
                }
            }
            else if (Tef.TipoCampo == 132) //NomeProdutoAdquirente (ad. ou consultora)
            {
                var bandeira = new BandeiraPadrao();
                var row = bandeira.FirstOrDefault(Tef.Mensagem, "00000");
                if (row != null)
                {
                    IntPos._010_000_NomeProduto = row.Nome;
                }
            }
            else if (Tef.TipoCampo == 134 && string.IsNullOrEmpty(IntPos._012_NSU)) //NsuAdquirente
            {
                // Keeps only the first NSU of the exchange. Leading zeros are removed ("000123"
                // becomes "123") and the value is saved to the registry for Criar's message.
                IntPos._012_NSU = Tef.Mensagem.TrimStart('0');
                UltimoNSU_Regedit = IntPos._012_NSU;
            }
            else if (Tef.TipoCampo == 135 && string.IsNullOrEmpty(IntPos._013_AUT)) //AutenticacaoAdquirente
            {
                IntPos._013_AUT = Tef.Mensagem.TrimStart('0');
            }
            else if (Tef.TipoCampo == 156) //NomeAdministradoraTransacao
            {
                IntPos._040_NomeAdministradora = Tef.Mensagem;
            }
            else if (Tef.TipoCampo == 545) //TipoPagamento
            {
                var carteiraTipoPagamento = new CarteiraDigitalTipoPagamento();
                // The message must be a whole number, or int.Parse throws.
                var row = carteiraTipoPagamento.FindListById(int.Parse(Tef.Mensagem));
                if (row != null)
                {
                    IntPos._011_TipoTransacao = row.Nome;
                }
            }
            else if (Tef.TipoCampo == 546) //TipoVoucher
            {
                var carteiraTipoVoucher = new CarteiraDigitalTipoVoucher();
                var row = carteiraTipoVoucher.FindListById(int.Parse(Tef.Mensagem));
                if (row != null)
                {
                    // The voucher name is appended when a payment type is already set, giving
                    // "type - voucher".
                    if (string.IsNullOrEmpty(IntPos._011_TipoTransacao))
                    {
                        IntPos._011_TipoTransacao = row.Nome;
                    }
                    else if (!string.IsNullOrEmpty(IntPos._011_TipoTransacao))
                    {
                        IntPos._011_TipoTransacao += $" - {row.Nome}";
                    }
                }
            }
            else if (new long[]
                    {
                        145, //Valor
                        601 // Valor do desconto
                    }.Contains(Tef.TipoCampo)
                    && Tef.Mensagem.IsNumeric())
            {
                // Value and discount both overwrite the total, but only when the text is numeric.
                IntPos._003_ValorTotal = Tef.Mensagem.ToDouble();
            }
            else if (Tef.TipoCampo == 2620 && string.IsNullOrEmpty(IntPos._013_AUT)) //Numero do Cupom da Transacao no Host
            {
                IntPos._013_AUT = Tef.Mensagem.TrimStart('0');
            }
            else if (Tef.TipoCampo == 4058 && Tef.Mensagem.IsNumeric()){
                // The value arrives in cents: "1250" becomes 12.5.
                IntPos._709_ValorDesconto = double.Parse(Tef.Mensagem)/100;
            }
            else if (Tef.TipoCampo == 4249) //NSU CIELO
            {
                // Used only when no NSU was stored earlier in the exchange.
                if (string.IsNullOrEmpty(IntPos._012_NSU))
                {
                    IntPos._012_NSU = Tef.Mensagem.TrimStart('0');
                    UltimoNSU_Regedit = IntPos._012_NSU;
                }
            }
        }

        /// <summary>
        /// Before an answer is sent for field 505, a numeric answer sets the installment count, and
        /// 0 is stored as 1.
        /// </summary>
        private void GetDataInput()
        {
            if (string.IsNullOrWhiteSpace(Tef.Resposta))
            {
                return;
            }
            if (Tef.TipoCampo == 505 && Tef.Resposta.IsNumeric())
            {
                IntPos._018_QuantidadeParcelas = int.Parse(Tef.Resposta);
                if (IntPos._018_QuantidadeParcelas == 0)
                {
                    IntPos._018_QuantidadeParcelas += 1;
                }
            }
        }

        /// <summary>
        /// For any code other than 0 and 10000, sets a message from the table, or keeps the
        /// existing one (default text when empty) for unlisted codes. It copies the code to the
        /// status and the message to the operator text, then returns true. Example: -2 sets status
        /// "-2" and text "Cancelado pelo operador".
        /// </summary>
        private bool GetError()
        {
            if (Tef.RespostaCode != 0 && Tef.RespostaCode != CONST_ResultProgress)
            {
                switch (Tef.RespostaCode)
                {
                    case -100:
                        Tef.Mensagem = "Erro interno do módulo";
                        break;
                    case -50:
                        Tef.Mensagem = "Transação não segura";
                        break;
                    case -43:
                        Tef.Mensagem = "Falha no pinpad";
                        break;
                    case -40:
                        Tef.Mensagem = "Transação negada pelo SiTef";
                        break;
                    case 0:
                        Tef.Mensagem = string.Empty;
                        break;
                    case 1:
                        Tef.Mensagem = "Endereço IP inválido ou não resolvido";
                        break;
                    case 2:
                        Tef.Mensagem = "Código da loja inválido";
                        break;
                    case 3:
                        Tef.Mensagem = "Código de terminal inválido";
                        break;
                    case 6:
                        Tef.Mensagem = "Erro na inicialização do Tcp/Ip";
                        break;
                    case 7:
                        Tef.Mensagem = "Falta de memória";
                        break;
                    case 8:
                        Tef.Mensagem = "Não encontrou a CliSiTef ou ela está com problemas";
                        break;
                    case 9:
                        Tef.Mensagem = "Configuração de servidores SiTef foi excedida";
                        break;
                    case 10:
                        Tef.Mensagem = "Erro de acesso na pasta CliSiTef(possível falta de permissão para escrita)";
                        break;
                    case 11:
                        Tef.Mensagem = "Dados inválidos passados pela automaçãoo";
                        break;
                    case 12:
                        Tef.Mensagem = "Modo seguro não ativo(possível falta de configuração no servidor SiTef do arquivo.cha)";
                        break;
                    case 13:
                        Tef.Mensagem = "Caminho DLL inválido(o caminho completo das bibliotecas está muito grande)";
                        break;
                    case 50001:
                        Tef.Mensagem = "PinPad não encontrado";
                        break;
                    case -1:
                        Tef.Mensagem = "Módulo não inicializado";
                        break;
                    case -2:
                        Tef.Mensagem = "Cancelado pelo operador";
                        break;
                    case -3:
                        Tef.Mensagem = "Fornecido um código de função inválido";
                        break;
                    case -4:
                        Tef.Mensagem = "Falta de memória para rodar a função";
                        break;
                    case -5:
                        Tef.Mensagem = "Sem comunicação com o SiTef";
                        break;
                    case -6:
                        Tef.Mensagem = "Cancelado pelo usuário";
                        break;
                    default:
                        if (string.IsNullOrEmpty(Tef.Mensagem))
                        {
                            Tef.Mensagem = "Erro não definido";
                        }
                        break;
                }
                IntPos._009_StatusTransacao = Tef.RespostaCode.ToString();
                IntPos._030_TextoOperador = Tef.Mensagem;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Starts by resetting the code to 0. With pinpad checking on, a positive presence result
        /// writes the permanent message, and anything else sets 50001, which GetError reports as a
        /// missing pinpad.
        /// </summary>
        private void VerificarEscreverMsgPinPad()
        {
            Tef.RespostaCode = 0;
            if (mSetting.IsPinPadVerificar)
            {
                var retPinPad = mTefLibrary.VerificaPresencaPinPad();
                if (retPinPad > 0)
                {
                    mTefLibrary.EscreveMensagemPermanentePinPad(mSetting.Mensagem);
                }
                else
                {
                    Tef.RespostaCode = 50001;
                }
            }
        }

        private int VerificarPinpad()
        {
            return mTefLibrary.VerificaPresencaPinPad();
        }

        /// <summary>
        /// Pumps the Windows message queue, so the form repaints and handles input while this code
        /// runs on the UI thread.
        /// </summary>
        private void RefreshFormEvents()
        {
            Application.DoEvents();
            Application.EnableVisualStyles();
        }

        /// <summary>
        /// Searches the local machine's services by an exact, case-sensitive name match.
        /// </summary>
        private bool FindService(string ServiceName)
        {
            var services = ServiceController.GetServices(Environment.MachineName);
            return services.Any(service => service.ServiceName
                .Equals(ServiceName));
        }

        /// <summary>
        /// Does nothing when the service does not exist. Otherwise it stops the service unless it
        /// is already stopped or stopping, waits with no timeout until it is stopped, then starts
        /// it without waiting for it to run.
        /// </summary>
        public void ReiniciarServiceo(string ServiceName)
        {
            if (FindService(ServiceName))
            {
                using (var controller = new ServiceController())
                {
                    controller.MachineName = Environment.MachineName;
                    controller.ServiceName = ServiceName;
                    if (controller.Status != ServiceControllerStatus.Stopped && controller.Status != ServiceControllerStatus.StopPending)
                    {
                        controller.Stop();
                    }
                    controller.WaitForStatus(ServiceControllerStatus.Stopped);
                    controller.Start();
                }
            }
        }
    }
}
