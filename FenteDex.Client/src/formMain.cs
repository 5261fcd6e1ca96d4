using System;
using System.Drawing.Printing;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using FenteDex.Client.Controllers;
using System.Web.Http;
using System.Web.Http.Cors;
using System.Web.Http.SelfHost;
using FenteDex.Library.Extensions;
using FenteDex.Library.Enumerations;
using FenteDex.Library.Helpers;
using Zebra.Sdk.Printer.Discovery;

namespace FenteDex.Client
{
    public partial class formMain : Form
    {
        private const string nameApp = "FenteDex - Client";
        private const string regPath = @"SYSTEM\CurrentControlSet\Control\SecurityProviders\Schannel\";

        private HttpSelfHostServer _httpSelfHostServer;

        private bool CloseAllowed { get; set; }

        private Settings ClientSettings { get; set; } = new Settings();

        /// <summary>
        /// The object is rebuilt on every read, so each access asks GetDeviceFingerPrint again. Id
        /// carries the fingerprint's Value and SecurityString its Key.
        /// </summary>
        private FenteDex.BaseModels.Sistema.Client ClientData
        {
            get
            {
                var oGetDeviceFingerPrint = Security.GetDeviceFingerPrint();

                return new FenteDex.BaseModels.Sistema.Client()
                {
                    HostName = System.Environment.MachineName,
                    Id = oGetDeviceFingerPrint.Value,
                    PrivateIP = Security.GetLocalIPAddress(),
                    SecurityString = oGetDeviceFingerPrint.Key,
                    Tipo = "D"
                };
            }
        }

        public formMain()
        {
            InitializeComponent();

            try
            {
                #region Configura o regedit

                // The value is rewritten only when CreateKeys returns true and the value already
                // exists with other content. A missing value is left missing.
                if (RegeditHelper.CreateKeys(regPath, "Messaging") &&
                    RegeditHelper.GetValue(regPath, "MessageLimitClient") != null &&
                    RegeditHelper.GetValue(regPath, "MessageLimitClient") != "65536")
                {
                    RegeditHelper.SetValue(regPath, "MessageLimitClient", "65536", Microsoft.Win32.RegistryValueKind.DWord);
                }

                #endregion

                #region Portas

                // The lists are filled before the saved settings are assigned below, so the saved
                // texts can match existing items.
                Load80mmPrinters();
                LoadKitchenPrinters();
                LoadNormalPrinters();
                LoadPortasBalanca();
                LoadPortasPinPad();

                #endregion

                //Carrega a configuração
                ClientSettings.Load();

                // With valid settings the form is never shown here; the API starts and the app
                // lives in the tray. Otherwise the window opens for configuration.
                if (ClientSettings.IsValid())
                {
                    textBoxCaminhoServidor.Text = ClientSettings.CaminhoServidor;
                    textBoxCargaBalancaCaminho.Text = ClientSettings.CargaBalanca_Caminho;
                    comboBoxBalanca.Text = ClientSettings.BalancaModelo;
                    comboBoxBalancaPorta.Text = ClientSettings.BalancaPorta;
                    comboBoxEtiqueta.Text = ClientSettings.EtiquetaModelo;               
                    comboBoxEtiquetaTipoConexao.Text = ClientSettings.EtiquetaTipoConexao;

                    // EtiquetaCaminho holds the USB printer name when the connection is "USB", and
                    // the printer address for every other type.
                    if (ClientSettings.EtiquetaTipoConexao == "USB")
                    {
                        comboBoxZebraUsbPrinter.Text = ClientSettings.EtiquetaCaminho;
                    }
                    else
                        textBoxZebraAddress.Text = ClientSettings.EtiquetaCaminho;

                    comboBoxNFCeTipoImpressao.Text = ClientSettings.NFCeKindPrint;
                    comboBoxNFeTipoImpressao.Text = ClientSettings.NFeKindPrint;
                    comboBox80mm.Text = ClientSettings.Print80mm;
                    comboBox80mmComunicacao.Text = ClientSettings.Print80mmComType;
                    comboBoxImpressoraCozinha.Text = ClientSettings.PrintKitchen;
                    comboBoxImpressaoNormal.Text = ClientSettings.PrintNormal;
                    textBoxServicePort.Text = ClientSettings.ServicePort;
                    textBoxTefIpServidor.Text = ClientSettings.TefIpServidor;
                    comboBoxPortaPinPad.Text = ClientSettings.TefPinpadPort;
                    textBoxTefCodigoEmpresa.Text = ClientSettings.TefCodigoEmpresa;
                    textBoxTefTerminal.Text = ClientSettings.TefTerminal;
                    textBoxTefMensagem.Text = ClientSettings.TefMensagem;
                    textBoxTefServicoVPN.Text = ClientSettings.TefServicoVPN;
                    textBoxTefTokenRegistro.Text = ClientSettings.TefTokenTLS;
                    textBoxTefProxy.Text = ClientSettings.TefProxyTLS;
                    chkSaveLogTemp.Checked = ClientSettings.IsTefSaveLog;
                    chkVerificarPinPad.Checked = ClientSettings.IsTefVerificarPinPad;
                    chkApresentarQrCode.Checked = ClientSettings.IsTefApresentarQrCode;
                    chkComunicarViaTLS.Checked = ClientSettings.IsTefTLS;
                    chkHomologacao.Checked = ClientSettings.IsTefHomologacao;

                    #region Inicia a API do Client

                    // If the port cannot be opened, the exception ends in the catch below, and the
                    // API stays down until started again.
                    StartService();

                    #endregion
                }
                else
                    Show();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.FullMessageException());
            }

        }

        #region Eventos

        private void buttonAtualizarPortaPinPad_Click(object sender, EventArgs e)
        {
            LoadPortasPinPad();
        }

        private void buttonBalancaPortaSearch_Click(object sender, EventArgs e)
        {
            LoadPortasBalanca();
        }

        private void buttonFechar_Click(object sender, EventArgs e)
        {
            if (ClientSettings.IsValid())
            {
                SendToTray();
            }
            else
            {
                if (MessageBox.Show("Se fechar o Client sem finalizar as configurações os documentos fiscais não poderão ser impressos!\n Deseja prosseguir?", nameApp,
                   MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                {
                    // This must be set before Application.Exit. Exit raises FormClosing, and with
                    // CloseAllowed false that handler cancels the close and the exit.
                    CloseAllowed = true;
                    Application.Exit();
                }
            }
        }

        private void buttonCargaBalancaCaminho_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog())
            {
                DialogResult result = folderBrowserDialog.ShowDialog();
                if (result == DialogResult.OK && !string.IsNullOrWhiteSpace(folderBrowserDialog.SelectedPath))
                {
                    this.textBoxCargaBalancaCaminho.Text = folderBrowserDialog.SelectedPath;
                }
            }
        }

        private void buttonRegistrar_Click(object sender, EventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(textBoxCaminhoServidor.Text))
                {
                    MessageBox.Show("Obrigatório informar o caminho do servidor!", nameApp,
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                Cursor = Cursors.WaitCursor;

                string url = textBoxCaminhoServidor.Text;

                string api = "/api/security/registerClient";

                while (url.EndsWith("/"))
                    url = url.Substring(0, url.Length - 1);

                textBoxCaminhoServidor.Text = url;

                bool sucesso = RestHelper.DoRequest<bool>(VerbsEnum.POST, textBoxCaminhoServidor.Text, api, ClientData);

                Cursor = Cursors.Default;

                // Settings are saved only when the server answers true. A false answer closes
                // silently, with nothing saved and no message.
                if (sucesso)
                {
                    #region Salva as configurações TEF

                    ClientSettings.CaminhoServidor = textBoxCaminhoServidor.Text;
                    ClientSettings.CargaBalanca_Caminho = this.textBoxCargaBalancaCaminho.Text;
                    ClientSettings.BalancaModelo = comboBoxBalanca.Text;
                    ClientSettings.BalancaPorta = comboBoxBalancaPorta.Text;
                    ClientSettings.EtiquetaModelo = comboBoxEtiqueta.Text;
                    ClientSettings.EtiquetaTipoConexao = comboBoxEtiquetaTipoConexao.Text;

                    // The USB panel is visible only for the "USB" type, matching how the
                    // constructor restores EtiquetaCaminho.
                    if (panelZebraUsbPrinters.Visible)
                        ClientSettings.EtiquetaCaminho = comboBoxZebraUsbPrinter.Text;
                    else
                        ClientSettings.EtiquetaCaminho = textBoxZebraAddress.Text;

                    ClientSettings.NFCeKindPrint = comboBoxNFCeTipoImpressao.Text;
                    ClientSettings.NFeKindPrint = comboBoxNFeTipoImpressao.Text;
                    ClientSettings.Print80mm = comboBox80mm.Text;
                    ClientSettings.Print80mmComType = comboBox80mmComunicacao.Text;
                    ClientSettings.PrintKitchen = comboBoxImpressoraCozinha.Text;
                    ClientSettings.PrintNormal = comboBoxImpressaoNormal.Text;
                    ClientSettings.ServicePort = textBoxServicePort.Text;
                    ClientSettings.TefIpServidor = textBoxTefIpServidor.Text;
                    ClientSettings.TefPinpadPort = comboBoxPortaPinPad.Text;
                    ClientSettings.TefCodigoEmpresa = textBoxTefCodigoEmpresa.Text;
                    ClientSettings.TefTerminal = textBoxTefTerminal.Text;
                    ClientSettings.TefMensagem = textBoxTefMensagem.Text;
                    ClientSettings.TefServicoVPN = textBoxTefServicoVPN.Text;
                    ClientSettings.TefTokenTLS = textBoxTefTokenRegistro.Text;
                    ClientSettings.TefProxyTLS = textBoxTefProxy.Text;
                    ClientSettings.IsTefSaveLog = chkSaveLogTemp.Checked;
                    ClientSettings.IsTefVerificarPinPad = chkVerificarPinPad.Checked;
                    ClientSettings.IsTefApresentarQrCode = chkApresentarQrCode.Checked;
                    ClientSettings.IsTefTLS = chkComunicarViaTLS.Checked;
                    ClientSettings.IsTefHomologacao = chkHomologacao.Checked;

                    ClientSettings.Save();

                    #endregion

                    MessageBox.Show("Client registrado com sucesso! Feche-o para iniciar o serviço", nameApp,
                                    MessageBoxButtons.OK, MessageBoxIcon.Information);

                }
            }
            catch (WebException ex)
            {
                // Response is null when no reply arrived. The cast passes null through, and the ?.
                // below then appends nothing.
                var response = ((HttpWebResponse)ex.Response);

               
                Cursor = Cursors.Default;

                MessageBox.Show(ex.FullMessageException() + response?.StatusDescription, nameApp,
                                MessageBoxButtons.OK, MessageBoxIcon.Error);

                return;
            }
            catch (Exception ex)
            {
                Cursor = Cursors.Default;

                MessageBox.Show(ex.FullMessageException(), nameApp,
                                MessageBoxButtons.OK, MessageBoxIcon.Error);

                return;
            }
        }

        private void buttonNormalSearch_Click(object sender, EventArgs e)
        {
            LoadNormalPrinters();
        }

        private void button80mmSearch_Click(object sender, EventArgs e)
        {
            Load80mmPrinters();
        }        

        private void buttonLoadZebraDirectPrinters_Click(object sender, EventArgs e)
        {
            LoadZebraDirectPrinters();
        }

        private void buttonLoadUsbPrinters_Click(object sender, EventArgs e)
        {
            LoadZebraUSBPrinters();
        }

        private void comboBoxEtiquetaTipoConexao_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboBoxEtiquetaTipoConexao.SelectedItem == null)
                return;
            
            var selected = comboBoxEtiquetaTipoConexao.SelectedItem.ToString();

            // The switch matches only when the selected item is that exact string. Any other type
            // reloads no list.
            switch (comboBoxEtiquetaTipoConexao.SelectedItem)
            {
                case "Direta":
                    LoadZebraDirectPrinters();
                    break;
                case "USB":
                    LoadZebraUSBPrinters();
                    break;
            }

            // "USB" and "Usb Direto" are distinct items: only "USB" shows the USB printer panel,
            // and "Usb Direto" shows the shared printer panel.
            panelZebraDirectPrinters.Visible        = selected == "Direta";
            labelZebraNetworkPort.Visible           = selected == "Rede";  
            panelZebraPrinters.Visible              = new [] { "Rede", "Usb Direto", "Bluetooth" }.Contains(selected); 
            panelZebraUsbPrinters.Visible           = selected == "USB"; 
            // This copies the label's visibility, so it must stay after that assignment; the port
            // box shows only for "Rede".
            textBoxZebraPort.Visible                = labelZebraNetworkPort.Visible;

        }

        private void comboBoxEtiqueta_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A change of label model reruns the connection-type logic, so the printer lists and
            // panels are refreshed for the current type.
            comboBoxEtiquetaTipoConexao_SelectedIndexChanged(sender, e);
        }

        private void formMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing the window only hides it unless CloseAllowed is set. With invalid settings
            // SendToTray does nothing, so the close is cancelled and the window stays visible.
            e.Cancel = !CloseAllowed;

            if (e.Cancel)
                SendToTray();
        }

        /// <summary>
        /// Shown fires only the first time the form is displayed. Later displays go through
        /// menuItemConfigurar_Click and notifyIcon_DoubleClick, which stop the API themselves.
        /// </summary>
        private void formMain_Shown(object sender, EventArgs e)
        {
            // The API stays down while the configuration window is open. SendToTray starts it
            // again.
            StopService();

            this.BringToFront();
        }

        private void menuItemConfigurar_Click(object sender, EventArgs e)
        {
            StopService();

            Show();

            this.BringToFront();
        }

        private void menuItemSair_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Tem certeza que deseja fechar o Evnobex Client?", nameApp,
               MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // The server is closed before exiting, so the port is released before the process
                // ends.
                StopService();

                CloseAllowed = true;

                Application.Exit();
            }
        }

        private void menuItemStartTask_Click(object sender, EventArgs e)
        {
            StartService();
        }

        private void menuItemStopTask_Click(object sender, EventArgs e)
        {
            StopService();
        }

        private void notifyIcon_DoubleClick(object sender, EventArgs e)
        {
            StopService();

            Show();

            this.BringToFront();
        }

        private void comboBox80mmComunicacao_SelectedValueChanged(object sender, EventArgs e)
        {
            Load80mmPrinters();
        }

        private void buttonGavetaTest_Click(object sender, EventArgs e)
        {
            // A new controller is created for this test only and disposed right after the drawer
            // command.
            using (VendasHandlerController vendasHandlerController = new VendasHandlerController())
            {
                vendasHandlerController.OpenCashDrawer();
            }
        }

        private void btnClearPdv_Click(object sender, EventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(textBoxCaminhoServidor.Text))
                {
                    MessageBox.Show("Obrigatório informar o caminho do servidor!", nameApp,
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                Cursor = Cursors.WaitCursor;

                string url = textBoxCaminhoServidor.Text;
                string api = "/api/security/clearRegisterClient";

                // Trailing slashes are trimmed the same way as in buttonRegistrar_Click, and the
                // trimmed text is written back.
                while (url.EndsWith("/"))
                    url = url.Substring(0, url.Length - 1);

                textBoxCaminhoServidor.Text = url;

                bool sucesso = RestHelper.DoRequest<bool>(VerbsEnum.POST, textBoxCaminhoServidor.Text, api, ClientData);

                Cursor = Cursors.Default;

                MessageBox.Show("Client não utilizados excluídos com sucesso! Feche-o para iniciar o serviço", nameApp,
                                MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (WebException ex)
            {
                var response = ((HttpWebResponse)ex.Response);
                               
                Cursor = Cursors.Default;

                MessageBox.Show(ex.FullMessageException() + response?.StatusDescription, nameApp,
                                MessageBoxButtons.OK, MessageBoxIcon.Error);

                return;
            }
            catch (Exception ex)
            {
                Cursor = Cursors.Default;

                MessageBox.Show(ex.FullMessageException(), nameApp,
                                MessageBoxButtons.OK, MessageBoxIcon.Error);

                return;
            }
        }

        # endregion

        private void DefineNotifyMessage()
        {
            notifyIcon.Text = nameApp;
        }

        /// <summary>
        /// Carrega as impressoras para impressão 80mm
        /// </summary>
        private void Load80mmPrinters()
        {
            comboBox80mm.Items.Clear();

            // "Direta" lists the installed Windows printers and "Serial" the COM port names. Any
            // other value leaves the list empty.
            if (this.comboBox80mmComunicacao.Text == "Direta")
            {
                PrinterSettings.StringCollection installedPrinters = PrinterSettings.InstalledPrinters;

                foreach (var printerNames in installedPrinters)
                    comboBox80mm.Items.Add(printerNames.ToString());
            }
            else if (this.comboBox80mmComunicacao.Text == "Serial")
                comboBox80mm.Items.AddRange(SerialPort.GetPortNames());
        }

        /// <summary>
        /// Carrega as impressoras da cozinha
        /// </summary>
        private void LoadKitchenPrinters()
        {
            comboBoxImpressoraCozinha.Items.Clear();

            comboBoxImpressoraCozinha.Items.AddRange(SerialPort.GetPortNames());
        }

        /// <summary>
        /// Carrega as portas para a balança
        /// </summary>
        private void LoadPortasBalanca()
        {
            comboBoxBalancaPorta.Items.Clear();

            comboBoxBalancaPorta.Items.AddRange(SerialPort.GetPortNames());
        }

        /// <summary>
        /// Carrega as portas do PinPad
        /// </summary>
        private void LoadPortasPinPad()
        {
            comboBoxPortaPinPad.Items.Clear();

            // This list is fixed and is not read from the machine. AUTO_USB comes first, then
            // COM_01 to COM_10 in this naming.
            comboBoxPortaPinPad.Items.AddRange(new string[] { "AUTO_USB", "COM_01", "COM_02", "COM_03", "COM_04", "COM_05", "COM_06", "COM_07", "COM_08", "COM_09", "COM_10" });
        }

        /// <summary>
        /// Carrega as impressoras normais
        /// </summary>
        private void LoadNormalPrinters()
        {
            comboBoxImpressaoNormal.Items.Clear();

            PrinterSettings.StringCollection installedPrinters = PrinterSettings.InstalledPrinters;

            foreach (var printerNames in installedPrinters)
                comboBoxImpressaoNormal.Items.Add(printerNames.ToString());
        }
        private void LoadZebraDirectPrinters()
        {
            comboBoxZebraDirectPrinters.Items.Clear();

            PrinterSettings.StringCollection installedPrinters = PrinterSettings.InstalledPrinters;

            foreach (var printerNames in installedPrinters)
                comboBoxZebraDirectPrinters.Items.Add(printerNames.ToString());
        }
        private void LoadZebraUSBPrinters()
        {
            comboBoxZebraUsbPrinter.Items.Clear();

            // Only printers installed with the Zebra driver are listed, by their printer name.
            comboBoxZebraUsbPrinter.Items.AddRange(
                UsbDiscoverer.GetZebraDriverPrinters()
                .Select(x => x.PrinterName)
                .ToArray()
            );
        }

        private void SendToTray()
        {
            // With invalid settings nothing happens: the API is not started and the window is not
            // hidden.
            if (ClientSettings.IsValid())
            {
                //Inicia a API do Client
                StartService();

                Hide();

                notifyIcon.Visible = true;
            }
        }

        private void StartService()
        {
            var config = new HttpSelfHostConfiguration($"http://localhost:{ClientSettings.ServicePort}");

            // CORS allows every origin, header and method, so browser pages from any origin can
            // call this API.
            config.EnableCors(new EnableCorsAttribute("*", "*", "*"));

            config.Routes.MapHttpRoute(
                name: "API Default",
                routeTemplate: $"client/" + "{controller}/{action}/{id}",
                defaults: new { id = RouteParameter.Optional }
            );

            _httpSelfHostServer = new HttpSelfHostServer(config);

            // This blocks the UI thread until the server listens. A failure, such as a port in
            // use, surfaces from Wait as an AggregateException.
            _httpSelfHostServer.OpenAsync().Wait();

            DefineNotifyMessage();

            // Start is disabled while the server runs. A disabled menu item raises no Click, so
            // menuItemStartTask_Click cannot open a second server.
            menuItemStartTask.Enabled = false;

            menuItemStopTask.Enabled = true;
        }

        private void StopService()
        {
            // This may be called when no server runs, which only resets the menu items. Nulling
            // the field makes the next StartService build a fresh server.
            if (_httpSelfHostServer != null)
            {
                // The close is awaited before Dispose, so the listener has stopped before its
                // resources are released.
                _httpSelfHostServer.CloseAsync().Wait();

                _httpSelfHostServer.Dispose();

                _httpSelfHostServer = null;
            }

            DefineNotifyMessage();

            menuItemStartTask.Enabled = true;

            menuItemStopTask.Enabled = false;
        }
    }
}
