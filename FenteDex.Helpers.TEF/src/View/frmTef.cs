/*
 * Runs an operator dialog for a transaction driven by an IView, whose Tef state object picks
 * through its DataType which panel (wait text, message box, menu, input or QR code) and which
 * buttons are shown. When the form is shown it seeds a Message step and calls OnFormSetup, which
 * starts the operation matching IntPos._000_Header while Tef.Funcao is false, otherwise calls
 * Progresso, reloads the panels and then calls NextStep. NextStep either closes the form based on
 * Tef.RespostaCode or queues OnFormSetup again with BeginInvoke, so the dialog advances one step
 * per message-loop pass. Tef.StopInput is the shared pause flag: panels that need an answer set
 * it, NextStep(true) then returns idle, and a button handler writes Resposta, Interromper or
 * Voltar and calls NextStep(false) to resume. Results reach the caller through the IntPos fields
 * written before Close.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Gma.QrCodeNet.Encoding;
using Gma.QrCodeNet.Encoding.Windows.Render;
using NLog;
using FenteDex.Helpers.Tef.DataObjects;
using FenteDex.Helpers.Tef.Interfaces;
using FenteDex.Helpers.TEF.Enums;
using FenteDex.Library.Extensions;

namespace FenteDex.Helpers.Tef.View
{
    public partial class frmTef : Form
    {
        #region Propriedades
        /// <summary>
        /// Holds the Tef step state, the IntPos transaction fields and the operations (Criar,
        /// Cancelar, Progresso and the rest); every handler reads and writes it.
        /// </summary>
        IView mView;
        readonly Logger Logger;
        #endregion

        #region Construtor
        public frmTef(IView view)
        {
            InitializeComponent();
            mView = view;
            imgTef.Image = mView.Logo;
            // Routes key presses from inside the input and menu panels to the form's shortcut
            // handler, so Enter and Esc still work while those controls have focus.
            ucInput1.OnKeyDown += frmTef_KeyDown;
            ucMenu1.OnKeyDown += frmTef_KeyDown;

            // Shows the total with two decimals, or hides the label when IntPos carries no total.
            if (view.IntPos._003_ValorTotal.HasValue)
                lblValor.Text = "R$ " + ((decimal)view.IntPos._003_ValorTotal.Value).FormatValue(2);
            else
                lblValor.Visible = false;

            Logger = LogManager.GetLogger(GetType().FullName);
        }
        #endregion

        #region Controles
        private void btnImprimir_Click(object sender, EventArgs e)
        {
            MessageBox.Show("Função ainda não implementada!");
        }
        private void btnConfirmar_Click(object sender, EventArgs e)
        {
            try
            {
                // Copies the operator's answer into Tef.Resposta by step type. Numeric strips
                // spaces, such as those added by the 512 edit mask, so "1234 5678" becomes
                // "12345678". For any other DataType, Resposta keeps its earlier value.
                if (mView.Tef.DataType == FiservData.enum_DataTypeEnum.Menu)
                    mView.Tef.Resposta = ucMenu1.lstOpcoes.SelectedValue.ToString();
                else if (mView.Tef.DataType == FiservData.enum_DataTypeEnum.Currency)
                    mView.Tef.Resposta = ucInput1.txtInput.Text;
                else if (mView.Tef.DataType == FiservData.enum_DataTypeEnum.Numeric)
                    mView.Tef.Resposta = ucInput1.txtInput.Text.Replace(" ", string.Empty);
                else if (mView.Tef.DataType == FiservData.enum_DataTypeEnum.Alphanumeric)
                    mView.Tef.Resposta = ucInput1.txtInput.Text;

                // An empty answer leaves StopInput set, so the step keeps waiting. Otherwise
                // NextStep(false) clears StopInput and queues the next pass.
                if (string.IsNullOrEmpty(mView.Tef.Resposta))
                    MessageBox.Show("Favor entrar com algum Valor!");
                else
                    NextStep(false);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }
        private void btnVoltar_Click(object sender, EventArgs e)
        {
            try
            {
                mView.Tef.Voltar = true;
                NextStep(false);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }
        private void btnCancelar_Click(object sender, EventArgs e)
        {
            try
            {
                // While a pinpad card or QR read is running, cancel only raises InterromperLoop
                // and does not call NextStep. Otherwise it sets Interromper and resumes the loop,
                // so the next LoadControls shows the "Cancelando Operação..." caption.
                if (mView.Tef.CardPinpad || mView.Tef.QrCodePinpad)
                {
                    mView.InterromperLoop = true;
                }
                else
                {
                    mView.Tef.Interromper = true;
                    NextStep(false);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }
        private void btnSim_Click(object sender, EventArgs e)
        {
            // "Sim" always answers "0".
            mView.Tef.Resposta = "0";
            NextStep(false);
        }
        private void btnOk_Click(object sender, EventArgs e)
        {
            // If a cancel is already under way and a message exists, the message becomes the
            // answer. Otherwise OK acknowledges by setting Interromper and answering "0".
            if (mView.Tef.Interromper && !string.IsNullOrEmpty(mView.Tef.Mensagem))
            {
                mView.Tef.Resposta = mView.Tef.Mensagem;
            }
            else
            {
                mView.Tef.Interromper = true;
                mView.Tef.Resposta = "0";
            }
            NextStep(false);
        }
        private void btnNao_Click(object sender, EventArgs e)
        {
            mView.Tef.Interromper = true;
            // For TipoCampo 5013 the earlier Resposta decides: "1" clears Interromper again, and
            // "0" raises InterromperLoop. Any other value leaves Interromper true and
            // InterromperLoop false.
            if (mView.Tef.TipoCampo == 5013)
            {
                if (mView.Tef.Resposta == "1")
                    mView.Tef.Interromper = false;
                mView.InterromperLoop = (mView.Tef.Resposta == "0");
            }
            NextStep(false);
        }
        private void frmTef_Shown(object sender, EventArgs e)
        {
            if (mView.IntPos._000_Header == TipoOperacao.Transacao)
                Text = "Transação Venda...";
            else if (mView.IntPos._000_Header == TipoOperacao.Cancelamento)
                Text = "Transação Cancelamento...";
            else if (mView.IntPos._000_Header == TipoOperacao.NaoConfirmacao)
                Text = "Status Não Confirmação da Transação...";
            else if (mView.IntPos._000_Header == TipoOperacao.Confirmacao)
                Text = "Status Confirmação da Transação...";
            else
                Text = "Transação Administrativa...";

            // Seeds a Message step so the first LoadControls shows the wait panel with "Iniciando
            // DLL..." before any operation starts.
            mView.Tef.DataType = FiservData.enum_DataTypeEnum.Message;
            mView.Tef.Mensagem = "Iniciando DLL";
            // Keeps the dialog above other windows for the whole exchange.
            TopMost = true;
            TopLevel = true;
            RefreshFormEvents();
            OnFormSetup();
        }
        /// <summary>
        /// Presses only visible buttons, so a shortcut never fires a hidden action. Sim, Não and OK
        /// are visible only on Information or Confirmation steps, where the input panel is hidden,
        /// so typing S, N or O into the input box does not press them.
        /// </summary>
        private void frmTef_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Return:
                    if (btnConfirmar.Visible)
                        btnConfirmar.PerformClick();
                    break;
                case Keys.Escape:
                    if (btnCancelar.Visible)
                        btnCancelar.PerformClick();
                    break;
                case Keys.F2:
                    if (btnImprimir.Visible)
                        btnImprimir.PerformClick();
                    break;
                case Keys.F3:
                    if (btnVoltar.Visible)
                        btnVoltar.PerformClick();
                    break;
                case Keys.S:
                    if (btnSim.Visible)
                        btnSim.PerformClick();
                    break;
                case Keys.N:
                    if (btnNao.Visible)
                        btnNao.PerformClick();
                    break;
                case Keys.O:
                    if (btnOk.Visible)
                        btnOk.PerformClick();
                    break;
            }
        }
        /// <summary>
        /// The designer sets no Interval, so the Timer's default (100 ms) applies. Each tick pumps
        /// pending messages so the form keeps repainting.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            RefreshFormEvents();
        }
        #endregion

        #region Enventos
        /// <summary>
        /// Drives the step loop. OnFormSetup calls this with Progress true and this posts
        /// OnFormSetup again (BeginInvoke), so the loop keeps going until a step waits for the
        /// operator or the dialog closes. Button handlers pass false to resume a step that is
        /// waiting.
        /// </summary>
        public void NextStep(bool Progress = true)
        {
            // With StopInput set, calls driven by the loop (Progress true) return and leave the
            // form idle until a button calls NextStep(false).
            if (mView.Tef.StopInput && Progress)
            {
                System.Console.Write("Nada faz! AGUARDA COMANDO...");
                return;
            }
            // Any RespostaCode other than 0 or 10000 ends the dialog; a null Tef counts as -1. If
            // the operation left no operator text, IntPos gets status "1", finalization "0" and
            // the Tef message, or "Transacao Cancelada!" when that message is empty.
            if (!(new[] { 0, 10000 }).Contains(mView.Tef?.RespostaCode ?? -1))
            {
                if (string.IsNullOrEmpty(mView.IntPos._030_TextoOperador))
                {
                    mView.IntPos._009_StatusTransacao = "1";
                    mView.IntPos._027_Finalizacao = "0";
                    mView.IntPos._030_TextoOperador = string.IsNullOrEmpty(mView.Tef?.Mensagem) ? "Transacao Cancelada!" : mView.Tef?.Mensagem;
                }
                Close();
            }
            else if ((mView.Tef?.RespostaCode ?? -1) == 0 && mView.Tef.Inicializado && mView.Tef.Ativo && mView.Tef.Funcao)
            {
                mView.IntPos._030_TextoOperador = "APROVADA " + mView.IntPos._012_NSU;
                Close();
            }
            else
            {
                // Sleeps on the UI thread for MilisecondsMessage so a message stays readable, but
                // not while a step is waiting for input.
                if (!mView.Tef.StopInput)
                    Thread.Sleep(mView.Tef.MilisecondsMessage);
                // A resume from a button clears the pause so the queued pass can progress. A
                // loop-driven call keeps StopInput as it is.
                if (!Progress)
                    mView.Tef.StopInput = false;
                // Queues OnFormSetup instead of calling it, so this stack unwinds before the next
                // pass. OnFormSetup and NextStep call each other, so a direct call would nest one
                // level deeper per step.
                BeginInvoke((MethodInvoker)OnFormSetup);
            }
        }
        #endregion

        #region OnFormSetup
        void OnFormSetup()
        {
            // Await and Message steps load their panels now; other step types start with every
            // panel hidden.
            if (new[] { FiservData.enum_DataTypeEnum.Await, FiservData.enum_DataTypeEnum.Message }.Contains(mView.Tef.DataType))
                LoadControls();
            else
                ClearControls();

            // Until the Tef is initialized, active and has started its function, the panels for
            // the current DataType are loaded.
            if (!mView.Tef.Inicializado || !mView.Tef.Ativo || !mView.Tef.Funcao)
                LoadControls();

            // This branch runs while Funcao is false and sets Funcao before dispatching, so the
            // operation is started on this pass and later passes go to Progresso. An Await step is
            // advanced once first. A header that matches none of the listed operations falls
            // through to Consulta.
            if (mView.Tef.Inicializado && mView.Tef.Ativo && !mView.Tef.Funcao)
            {
                if (mView.Tef.DataType == FiservData.enum_DataTypeEnum.Await)
                    mView.Progresso();

                mView.Tef.Funcao = true;
                if (mView.IntPos._000_Header == TipoOperacao.Administrativo)
                    mView.Administrativo();
                else if (mView.IntPos._000_Header == TipoOperacao.Cancelamento)
                    mView.Cancelar();
                else if (mView.IntPos._000_Header == TipoOperacao.NaoConfirmacao)
                    mView.Cancelar_NaoConfirmado();
                else if (mView.IntPos._000_Header == TipoOperacao.Confirmacao)
                    mView.Confirma();
                else if (mView.IntPos._000_Header == TipoOperacao.Transacao)
                    mView.Criar();
                else
                    mView.Consulta();
            }
            else
            {
                // Later passes advance the Tef state, then show the panels for whatever DataType
                // it now holds.
                mView.Progresso();
                LoadControls();
            }
            // Runs with Progress true, so the loop stops here if this pass set StopInput.
            NextStep();
        }
        /// <summary>
        /// Hides the caption, every panel and the Ok, Sim, Não, Confirmar and Voltar buttons.
        /// Cancelar and Imprimir keep their current visibility.
        /// </summary>
        void ClearControls()
        {
            lblCaption.Visible = false;
            ucMenu1.Visible = false;
            ucQrCode1.Visible = false;
            ucInput1.Visible = false;
            ucMsgBox1.Visible = false;
            ucWait1.Visible = false;
            btnOk.Visible = false;
            btnSim.Visible = false;
            btnNao.Visible = false;
            btnConfirmar.Visible = false;
            btnVoltar.Visible = false;
            RefreshFormEvents();
        }
        /// <summary>
        /// Shows the one panel and the buttons that match Tef.DataType. Each panel that needs an
        /// answer (message box, menu, input, QR) sets StopInput, which pauses NextStep; the wait
        /// panel does not.
        /// </summary>
        void LoadControls()
        {
            lblCaption.Text = string.Empty;
            lblCaption.Visible = false;
            ucMenu1.Visible = mView.Tef.DataType == FiservData.enum_DataTypeEnum.Menu;
            ucQrCode1.Visible = mView.Tef.DataType == FiservData.enum_DataTypeEnum.QrCode;
            ucInput1.Visible = new[] { FiservData.enum_DataTypeEnum.Numeric, FiservData.enum_DataTypeEnum.Currency, FiservData.enum_DataTypeEnum.Alphanumeric }.Contains(mView.Tef.DataType);
            ucMsgBox1.Visible = new[] { FiservData.enum_DataTypeEnum.Information, FiservData.enum_DataTypeEnum.Confirmation }.Contains(mView.Tef.DataType);
            ucWait1.Visible = new[] { FiservData.enum_DataTypeEnum.Await, FiservData.enum_DataTypeEnum.Message }.Contains(mView.Tef.DataType);
            btnOk.Visible = mView.Tef.DataType == FiservData.enum_DataTypeEnum.Information;
            btnSim.Visible = mView.Tef.DataType == FiservData.enum_DataTypeEnum.Confirmation;
            btnNao.Visible = mView.Tef.DataType == FiservData.enum_DataTypeEnum.Confirmation;
            btnImprimir.Visible = mView.Tef.DataType == FiservData.enum_DataTypeEnum.QrCode;
            RefreshFormEvents();

            if (ucWait1.Visible)
            {
                ucWait1.lblAguarde.Text = mView.Tef.Mensagem + "...";
                ucWait1.Focus();
            }
            else if (ucMsgBox1.Visible)
            {
                ucMsgBox1.txtBoxMessage.Text = mView.Tef.Mensagem;
                mView.Tef.StopInput = true;

                if (btnOk.Visible)
                    btnOk.Focus();
                else if (btnSim.Visible)
                    btnSim.Focus();
            }
            else if (ucMenu1.Visible)
            {
                // Empty menu entries are dropped. btnConfirmar_Click later reads the chosen entry
                // through SelectedValue.
                ucMenu1.lstOpcoes.DataSource = mView.Tef.ItensMenu.Where(a => !string.IsNullOrEmpty(a)).ToList(); ;
                mView.Tef.StopInput = true;
                lblCaption.Text = mView.Tef.Titulo;
                ucMenu1.Focus();
                ucMenu1.lstOpcoes.Focus();
            }
            else if (ucInput1.Visible)
            {
                lblCaption.Text = mView.Tef.Titulo;
                if (mView.Tef.DataType == FiservData.enum_DataTypeEnum.Numeric)
                {
                    mView.Tef.StopInput = true;
                    // TamanhoMaximo is cast to int to limit the characters the operator can type.
                    ucInput1.txtInput.MaxLength = (int)mView.Tef.TamanhoMaximo;
                    ucInput1.txtInput.Text = "";
                    ucInput1.txtInput.Format = TSTextBox.TSTextBoxFormatType.OnlyNumbers;
                    // TipoCampo 512 groups up to 19 digits in blocks of four. 515 prefills the
                    // transaction date without special characters, and 516 prefills the NSU.
                    if (mView.Tef.TipoCampo == 512)
                        ucInput1.txtInput.EditMask = "9999 9999 9999 9999 999";
                    else if (mView.Tef.TipoCampo == 515)
                        ucInput1.txtInput.Text = mView?.IntPos?._022_DataTransacao.RemoveSpecialChars();
                    else if (mView.Tef.TipoCampo == 516)
                        ucInput1.txtInput.Text = mView?.IntPos?._012_NSU;
                }
                else if (mView.Tef.DataType == FiservData.enum_DataTypeEnum.Currency)
                {
                    mView.Tef.StopInput = true;
                    ucInput1.txtInput.MaxLength = (int)mView.Tef.TamanhoMaximo;
                    ucInput1.txtInput.Text = "0.00";
                    ucInput1.txtInput.Format = TSTextBox.TSTextBoxFormatType.Currency;
                    // For 504, Resposta is preset to zero in N2 format. For 146, the field is
                    // prefilled with the IntPos total when one exists.
                    if (new long[] { 504 }.Contains(mView.Tef.TipoCampo))
                        mView.Tef.Resposta = "0".ToDecimal().ToString("N2");
                    else if (mView.Tef.TipoCampo == 146)
                    {
                        if (mView?.IntPos?._003_ValorTotal != null)
                            ucInput1.txtInput.Text = ((decimal)(mView?.IntPos?._003_ValorTotal.Value)).ToString("N2");
                    }
                    else if (new long[] { 000, 130, 146 }.Contains(mView.Tef.TipoCampo) || (new long[] { 4294967295 }.Contains(mView.Tef.TipoCampo) && mView.Tef.TamanhoMinimo > 0 && mView.Tef.TamanhoMaximo > 0 && mView.Tef.Proximo == 34))
                        ucInput1.txtInput.Text = "0.00";
                }
                else if (mView.Tef.DataType == FiservData.enum_DataTypeEnum.Alphanumeric)
                {
                    mView.Tef.StopInput = true;
                    ucInput1.txtInput.MaxLength = (int)mView.Tef.TamanhoMaximo;
                    ucInput1.txtInput.Text = "";
                    ucInput1.txtInput.Format = TSTextBox.TSTextBoxFormatType.Upper;
                }
                ucInput1.Focus();
                ucInput1.txtInput.Focus();
            }
            else if (ucQrCode1.Visible)
            {
                // A QR code is drawn only for TipoCampo 584 with a non-blank message; the message
                // text itself is what gets encoded.
                if (new long[] { 584 }.Contains(mView.Tef.TipoCampo) && !string.IsNullOrWhiteSpace(mView.Tef.Mensagem))
                {
                    lblCaption.Text = mView.Tef.Titulo;
                    mView.Tef.StopInput = true;
                    ucQrCode1.pctQrCode.Image = GetImageQrCode(mView.Tef.Mensagem);
                }
                if (btnImprimir.Visible)
                    btnImprimir.Focus();
            }
            // While Interromper is set, the caption always reads "Cancelando Operação...",
            // whatever the panel branch put there.
            lblCaption.Text = mView.Tef.Interromper ? "Cancelando Operação..." : lblCaption.Text;
            lblCaption.Visible = !string.IsNullOrEmpty(lblCaption.Text);
            // Confirmar, Cancelar and Voltar show only while a step waits for input, no pinpad
            // read is running and no message box is up. Message-box steps are answered through OK,
            // Sim or Não instead.
            btnConfirmar.Visible = mView.Tef.StopInput && !mView.Tef.QrCodePinpad && !mView.Tef.CardPinpad && !ucMsgBox1.Visible;
            btnCancelar.Visible = btnConfirmar.Visible;
            btnVoltar.Visible = btnConfirmar.Visible;
            RefreshFormEvents();
        }
        void RefreshFormEvents()
        {
            // DoEvents processes queued messages so the form repaints between sleeps on the UI
            // thread. It can also run pending clicks and timer ticks before this method returns.
            Application.DoEvents();
            Application.EnableVisualStyles();
        }
        /// <summary>
        /// Encodes the text with medium error correction and renders it at a fixed 300 pixels with
        /// no quiet zone into a JPEG memory stream. The decoded image is then copied into a new
        /// Bitmap, because an Image from Image.FromStream depends on its stream, which is disposed
        /// when the using block ends.
        /// </summary>
        Image GetImageQrCode(string Code)
        {
            QrEncoder qrEncoder = new QrEncoder(ErrorCorrectionLevel.M);
            QrCode qrCode = qrEncoder.Encode(Code);
            using (var stream = new MemoryStream())
            {
                var render = new GraphicsRenderer(new FixedCodeSize(300, QuietZoneModules.Zero), Brushes.Black, Brushes.White);
                render.WriteToStream(qrCode.Matrix, ImageFormat.Jpeg, stream);
                stream.Position = 0;
                using (var image = Image.FromStream(stream))
                    return new Bitmap(image);
            }
        }
        #endregion
    }
}
