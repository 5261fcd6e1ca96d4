namespace FenteDex.Client
{
    partial class formMain
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(formMain));
            this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuItemConfigurar = new System.Windows.Forms.ToolStripMenuItem();
            this.separatorOne = new System.Windows.Forms.ToolStripSeparator();
            this.menuItemStartTask = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemStopTask = new System.Windows.Forms.ToolStripMenuItem();
            this.separatorTwo = new System.Windows.Forms.ToolStripSeparator();
            this.menuItemSair = new System.Windows.Forms.ToolStripMenuItem();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.groupBoxBalanca = new System.Windows.Forms.GroupBox();
            this.labelBalancaPorta = new System.Windows.Forms.Label();
            this.buttonBalancaPortaSearch = new System.Windows.Forms.Button();
            this.comboBoxBalancaPorta = new System.Windows.Forms.ComboBox();
            this.labelBalanca = new System.Windows.Forms.Label();
            this.comboBoxBalanca = new System.Windows.Forms.ComboBox();
            this.groupBoxEtiquetas = new System.Windows.Forms.GroupBox();
            this.panelZebraDirectPrinters = new System.Windows.Forms.Panel();
            this.labelZebraDirectPrinters = new System.Windows.Forms.Label();
            this.buttonLoadZebraDirectPrinters = new System.Windows.Forms.Button();
            this.comboBoxZebraDirectPrinters = new System.Windows.Forms.ComboBox();
            this.labelEtiqueTipoConexao = new System.Windows.Forms.Label();
            this.comboBoxEtiquetaTipoConexao = new System.Windows.Forms.ComboBox();
            this.labelEtiqueta = new System.Windows.Forms.Label();
            this.comboBoxEtiqueta = new System.Windows.Forms.ComboBox();
            this.panelZebraUsbPrinters = new System.Windows.Forms.Panel();
            this.labelZebraPrinter = new System.Windows.Forms.Label();
            this.buttonLoadUsbPrinters = new System.Windows.Forms.Button();
            this.comboBoxZebraUsbPrinter = new System.Windows.Forms.ComboBox();
            this.panelZebraPrinters = new System.Windows.Forms.Panel();
            this.labelZebraNetworkPort = new System.Windows.Forms.Label();
            this.labelZebraNetworkAddress = new System.Windows.Forms.Label();
            this.textBoxZebraPort = new System.Windows.Forms.TextBox();
            this.textBoxZebraAddress = new System.Windows.Forms.TextBox();
            this.groupBoxCertificadoTechPay = new System.Windows.Forms.GroupBox();
            this.buttonAtualizaBancosTechPay = new System.Windows.Forms.Button();
            this.buttonGeraCertificadoTechPay = new System.Windows.Forms.Button();
            this.labelBancoTechPay = new System.Windows.Forms.Label();
            this.comboBoxBancoTechPay = new System.Windows.Forms.ComboBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.textBoxCargaBalancaCaminho = new System.Windows.Forms.TextBox();
            this.labelCargaBalancaCaminho = new System.Windows.Forms.Label();
            this.buttonCargaBalancaCaminho = new System.Windows.Forms.Button();
            this.buttonCozinhaSearch = new System.Windows.Forms.Button();
            this.buttonNormalSearch = new System.Windows.Forms.Button();
            this.button80mmSearch = new System.Windows.Forms.Button();
            this.btnClearPdv = new System.Windows.Forms.Button();
            this.buttonAtualizarPortaPinPad = new System.Windows.Forms.Button();
            this.panelAcoes = new System.Windows.Forms.Panel();
            this.buttonRegistrar = new System.Windows.Forms.Button();
            this.buttonFechar = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tbBasico = new System.Windows.Forms.TabPage();
            this.gropuimpressaodfe = new System.Windows.Forms.GroupBox();
            this.labelImpressoraCozinha = new System.Windows.Forms.Label();
            this.comboBoxImpressoraCozinha = new System.Windows.Forms.ComboBox();
            this.labelImpressoraNormal = new System.Windows.Forms.Label();
            this.comboBoxImpressaoNormal = new System.Windows.Forms.ComboBox();
            this.label80mm = new System.Windows.Forms.Label();
            this.comboBox80mm = new System.Windows.Forms.ComboBox();
            this.label80mmComunicacao = new System.Windows.Forms.Label();
            this.comboBox80mmComunicacao = new System.Windows.Forms.ComboBox();
            this.labelNFCeTipoImpressao = new System.Windows.Forms.Label();
            this.comboBoxNFCeTipoImpressao = new System.Windows.Forms.ComboBox();
            this.labelNFeTipoImpressao = new System.Windows.Forms.Label();
            this.comboBoxNFeTipoImpressao = new System.Windows.Forms.ComboBox();
            this.groupBoxParametrosServidor = new System.Windows.Forms.GroupBox();
            this.labelServicePort = new System.Windows.Forms.Label();
            this.labelCaminhoServidor = new System.Windows.Forms.Label();
            this.textBoxServicePort = new System.Windows.Forms.TextBox();
            this.textBoxCaminhoServidor = new System.Windows.Forms.TextBox();
            this.tbBalanca = new System.Windows.Forms.TabPage();
            this.tbEtiqueta = new System.Windows.Forms.TabPage();
            this.tbTef = new System.Windows.Forms.TabPage();
            this.groupBoxPropriedades = new System.Windows.Forms.GroupBox();
            this.chkHomologacao = new System.Windows.Forms.CheckBox();
            this.chkComunicarViaTLS = new System.Windows.Forms.CheckBox();
            this.chkApresentarQrCode = new System.Windows.Forms.CheckBox();
            this.chkVerificarPinPad = new System.Windows.Forms.CheckBox();
            this.chkSaveLogTemp = new System.Windows.Forms.CheckBox();
            this.groupBoxConfiguracaoTLS = new System.Windows.Forms.GroupBox();
            this.labelTefProxyExemplo = new System.Windows.Forms.Label();
            this.labelTefProxy = new System.Windows.Forms.Label();
            this.textBoxTefProxy = new System.Windows.Forms.TextBox();
            this.labelTefTokenRegistro = new System.Windows.Forms.Label();
            this.textBoxTefTokenRegistro = new System.Windows.Forms.TextBox();
            this.labelTefPortaPinpad = new System.Windows.Forms.Label();
            this.comboBoxPortaPinPad = new System.Windows.Forms.ComboBox();
            this.labelTefServicoVPN = new System.Windows.Forms.Label();
            this.textBoxTefServicoVPN = new System.Windows.Forms.TextBox();
            this.labelTefMensagem = new System.Windows.Forms.Label();
            this.textBoxTefMensagem = new System.Windows.Forms.TextBox();
            this.labelTefTerminal = new System.Windows.Forms.Label();
            this.textBoxTefTerminal = new System.Windows.Forms.TextBox();
            this.labelTefCodigoEmpresa = new System.Windows.Forms.Label();
            this.textBoxTefCodigoEmpresa = new System.Windows.Forms.TextBox();
            this.labelTefIpServidor = new System.Windows.Forms.Label();
            this.textBoxTefIpServidor = new System.Windows.Forms.TextBox();
            this.tbOutros = new System.Windows.Forms.TabPage();
            this.contextMenuStrip.SuspendLayout();
            this.groupBoxBalanca.SuspendLayout();
            this.groupBoxEtiquetas.SuspendLayout();
            this.panelZebraDirectPrinters.SuspendLayout();
            this.panelZebraUsbPrinters.SuspendLayout();
            this.panelZebraPrinters.SuspendLayout();
            this.groupBoxCertificadoTechPay.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.panelAcoes.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tbBasico.SuspendLayout();
            this.gropuimpressaodfe.SuspendLayout();
            this.groupBoxParametrosServidor.SuspendLayout();
            this.tbBalanca.SuspendLayout();
            this.tbEtiqueta.SuspendLayout();
            this.tbTef.SuspendLayout();
            this.groupBoxPropriedades.SuspendLayout();
            this.groupBoxConfiguracaoTLS.SuspendLayout();
            this.tbOutros.SuspendLayout();
            this.SuspendLayout();
            // 
            // notifyIcon
            // 
            this.notifyIcon.BalloonTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.notifyIcon.BalloonTipText = "O Evnobex Client está em execução em segundo plano";
            this.notifyIcon.BalloonTipTitle = "Evnobex Client";
            this.notifyIcon.ContextMenuStrip = this.contextMenuStrip;
            this.notifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon.Icon")));
            this.notifyIcon.Text = nameApp;
            this.notifyIcon.Visible = true;
            this.notifyIcon.DoubleClick += new System.EventHandler(this.notifyIcon_DoubleClick);
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemConfigurar,
            this.separatorOne,
            this.menuItemStartTask,
            this.menuItemStopTask,
            this.separatorTwo,
            this.menuItemSair});
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.Size = new System.Drawing.Size(220, 104);
            // 
            // menuItemConfigurar
            // 
            this.menuItemConfigurar.Name = "menuItemConfigurar";
            this.menuItemConfigurar.Size = new System.Drawing.Size(219, 22);
            this.menuItemConfigurar.Text = "Configurar";
            this.menuItemConfigurar.Click += new System.EventHandler(this.menuItemConfigurar_Click);
            // 
            // separatorOne
            // 
            this.separatorOne.Name = "separatorOne";
            this.separatorOne.Size = new System.Drawing.Size(216, 6);
            // 
            // menuItemStartTask
            // 
            this.menuItemStartTask.Enabled = false;
            this.menuItemStartTask.Name = "menuItemStartTask";
            this.menuItemStartTask.Size = new System.Drawing.Size(219, 22);
            this.menuItemStartTask.Text = "Iniciar serviço de impressão";
            this.menuItemStartTask.Click += new System.EventHandler(this.menuItemStartTask_Click);
            // 
            // menuItemStopTask
            // 
            this.menuItemStopTask.Enabled = false;
            this.menuItemStopTask.Name = "menuItemStopTask";
            this.menuItemStopTask.Size = new System.Drawing.Size(219, 22);
            this.menuItemStopTask.Text = "Parar serviço de impressão";
            this.menuItemStopTask.Click += new System.EventHandler(this.menuItemStopTask_Click);
            // 
            // separatorTwo
            // 
            this.separatorTwo.Name = "separatorTwo";
            this.separatorTwo.Size = new System.Drawing.Size(216, 6);
            // 
            // menuItemSair
            // 
            this.menuItemSair.Name = "menuItemSair";
            this.menuItemSair.Size = new System.Drawing.Size(219, 22);
            this.menuItemSair.Text = "Sair";
            this.menuItemSair.Click += new System.EventHandler(this.menuItemSair_Click);
            // 
            // toolTip
            // 
            this.toolTip.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            // 
            // groupBoxBalanca
            // 
            this.groupBoxBalanca.Controls.Add(this.labelBalancaPorta);
            this.groupBoxBalanca.Controls.Add(this.buttonBalancaPortaSearch);
            this.groupBoxBalanca.Controls.Add(this.comboBoxBalancaPorta);
            this.groupBoxBalanca.Controls.Add(this.labelBalanca);
            this.groupBoxBalanca.Controls.Add(this.comboBoxBalanca);
            this.groupBoxBalanca.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBoxBalanca.Location = new System.Drawing.Point(6, 3);
            this.groupBoxBalanca.Name = "groupBoxBalanca";
            this.groupBoxBalanca.Size = new System.Drawing.Size(503, 73);
            this.groupBoxBalanca.TabIndex = 23;
            this.groupBoxBalanca.TabStop = false;
            this.groupBoxBalanca.Text = "Balança";
            this.toolTip.SetToolTip(this.groupBoxBalanca, "Tipo comunicação para impressora 80mm");
            // 
            // labelBalancaPorta
            // 
            this.labelBalancaPorta.AutoSize = true;
            this.labelBalancaPorta.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelBalancaPorta.Location = new System.Drawing.Point(344, 17);
            this.labelBalancaPorta.Name = "labelBalancaPorta";
            this.labelBalancaPorta.Size = new System.Drawing.Size(32, 13);
            this.labelBalancaPorta.TabIndex = 26;
            this.labelBalancaPorta.Text = "Porta";
            // 
            // buttonBalancaPortaSearch
            // 
            this.buttonBalancaPortaSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonBalancaPortaSearch.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonBalancaPortaSearch.BackgroundImage")));
            this.buttonBalancaPortaSearch.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonBalancaPortaSearch.Location = new System.Drawing.Point(470, 31);
            this.buttonBalancaPortaSearch.Name = "buttonBalancaPortaSearch";
            this.buttonBalancaPortaSearch.Size = new System.Drawing.Size(24, 24);
            this.buttonBalancaPortaSearch.TabIndex = 28;
            this.toolTip.SetToolTip(this.buttonBalancaPortaSearch, "Atualiza a lista de portas seriais disponíveis");
            this.buttonBalancaPortaSearch.UseVisualStyleBackColor = true;
            this.buttonBalancaPortaSearch.Click += new System.EventHandler(this.buttonBalancaPortaSearch_Click);
            // 
            // comboBoxBalancaPorta
            // 
            this.comboBoxBalancaPorta.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxBalancaPorta.FormattingEnabled = true;
            this.comboBoxBalancaPorta.Location = new System.Drawing.Point(347, 33);
            this.comboBoxBalancaPorta.Name = "comboBoxBalancaPorta";
            this.comboBoxBalancaPorta.Size = new System.Drawing.Size(120, 21);
            this.comboBoxBalancaPorta.TabIndex = 27;
            // 
            // labelBalanca
            // 
            this.labelBalanca.AutoSize = true;
            this.labelBalanca.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelBalanca.Location = new System.Drawing.Point(6, 17);
            this.labelBalanca.Name = "labelBalanca";
            this.labelBalanca.Size = new System.Drawing.Size(77, 13);
            this.labelBalanca.TabIndex = 24;
            this.labelBalanca.Text = "Marca/Modelo";
            // 
            // comboBoxBalanca
            // 
            this.comboBoxBalanca.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxBalanca.FormattingEnabled = true;
            this.comboBoxBalanca.Items.AddRange(new object[] {
            "Toledo\\Prix"});
            this.comboBoxBalanca.Location = new System.Drawing.Point(6, 33);
            this.comboBoxBalanca.Name = "comboBoxBalanca";
            this.comboBoxBalanca.Size = new System.Drawing.Size(335, 21);
            this.comboBoxBalanca.TabIndex = 25;
            // 
            // groupBoxEtiquetas
            // 
            this.groupBoxEtiquetas.Controls.Add(this.panelZebraDirectPrinters);
            this.groupBoxEtiquetas.Controls.Add(this.labelEtiqueTipoConexao);
            this.groupBoxEtiquetas.Controls.Add(this.comboBoxEtiquetaTipoConexao);
            this.groupBoxEtiquetas.Controls.Add(this.labelEtiqueta);
            this.groupBoxEtiquetas.Controls.Add(this.comboBoxEtiqueta);
            this.groupBoxEtiquetas.Controls.Add(this.panelZebraUsbPrinters);
            this.groupBoxEtiquetas.Controls.Add(this.panelZebraPrinters);
            this.groupBoxEtiquetas.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBoxEtiquetas.Location = new System.Drawing.Point(8, 3);
            this.groupBoxEtiquetas.Name = "groupBoxEtiquetas";
            this.groupBoxEtiquetas.Size = new System.Drawing.Size(501, 268);
            this.groupBoxEtiquetas.TabIndex = 33;
            this.groupBoxEtiquetas.TabStop = false;
            this.groupBoxEtiquetas.Text = "Etiquetas";
            this.toolTip.SetToolTip(this.groupBoxEtiquetas, "Tipo comunicação para impressora 80mm");
            // 
            // panelZebraDirectPrinters
            // 
            this.panelZebraDirectPrinters.Controls.Add(this.labelZebraDirectPrinters);
            this.panelZebraDirectPrinters.Controls.Add(this.buttonLoadZebraDirectPrinters);
            this.panelZebraDirectPrinters.Controls.Add(this.comboBoxZebraDirectPrinters);
            this.panelZebraDirectPrinters.Location = new System.Drawing.Point(6, 103);
            this.panelZebraDirectPrinters.Name = "panelZebraDirectPrinters";
            this.panelZebraDirectPrinters.Size = new System.Drawing.Size(486, 48);
            this.panelZebraDirectPrinters.TabIndex = 38;
            this.panelZebraDirectPrinters.Visible = false;
            // 
            // labelZebraDirectPrinters
            // 
            this.labelZebraDirectPrinters.AutoSize = true;
            this.labelZebraDirectPrinters.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelZebraDirectPrinters.Location = new System.Drawing.Point(1, 4);
            this.labelZebraDirectPrinters.Name = "labelZebraDirectPrinters";
            this.labelZebraDirectPrinters.Size = new System.Drawing.Size(58, 13);
            this.labelZebraDirectPrinters.TabIndex = 39;
            this.labelZebraDirectPrinters.Text = "Impressora";
            // 
            // buttonLoadZebraDirectPrinters
            // 
            this.buttonLoadZebraDirectPrinters.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonLoadZebraDirectPrinters.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonLoadZebraDirectPrinters.BackgroundImage")));
            this.buttonLoadZebraDirectPrinters.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonLoadZebraDirectPrinters.Location = new System.Drawing.Point(460, 18);
            this.buttonLoadZebraDirectPrinters.Name = "buttonLoadZebraDirectPrinters";
            this.buttonLoadZebraDirectPrinters.Size = new System.Drawing.Size(24, 24);
            this.buttonLoadZebraDirectPrinters.TabIndex = 41;
            this.toolTip.SetToolTip(this.buttonLoadZebraDirectPrinters, "Atualiza a lista de impressoras");
            this.buttonLoadZebraDirectPrinters.UseVisualStyleBackColor = true;
            this.buttonLoadZebraDirectPrinters.Click += new System.EventHandler(this.buttonLoadZebraDirectPrinters_Click);
            // 
            // comboBoxZebraDirectPrinters
            // 
            this.comboBoxZebraDirectPrinters.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxZebraDirectPrinters.FormattingEnabled = true;
            this.comboBoxZebraDirectPrinters.Location = new System.Drawing.Point(1, 18);
            this.comboBoxZebraDirectPrinters.Name = "comboBoxZebraDirectPrinters";
            this.comboBoxZebraDirectPrinters.Size = new System.Drawing.Size(456, 21);
            this.comboBoxZebraDirectPrinters.TabIndex = 40;
            // 
            // labelEtiqueTipoConexao
            // 
            this.labelEtiqueTipoConexao.AutoSize = true;
            this.labelEtiqueTipoConexao.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelEtiqueTipoConexao.Location = new System.Drawing.Point(6, 60);
            this.labelEtiqueTipoConexao.Name = "labelEtiqueTipoConexao";
            this.labelEtiqueTipoConexao.Size = new System.Drawing.Size(87, 13);
            this.labelEtiqueTipoConexao.TabIndex = 36;
            this.labelEtiqueTipoConexao.Text = "Tipo de conexão";
            // 
            // comboBoxEtiquetaTipoConexao
            // 
            this.comboBoxEtiquetaTipoConexao.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxEtiquetaTipoConexao.FormattingEnabled = true;
            this.comboBoxEtiquetaTipoConexao.Items.AddRange(new object[] {
            "Direta",
            "Rede",
            "USB",
            "Usb Direto",
            "Bluetooth"});
            this.comboBoxEtiquetaTipoConexao.Location = new System.Drawing.Point(6, 76);
            this.comboBoxEtiquetaTipoConexao.Name = "comboBoxEtiquetaTipoConexao";
            this.comboBoxEtiquetaTipoConexao.Size = new System.Drawing.Size(486, 21);
            this.comboBoxEtiquetaTipoConexao.TabIndex = 37;
            this.comboBoxEtiquetaTipoConexao.SelectedIndexChanged += new System.EventHandler(this.comboBoxEtiquetaTipoConexao_SelectedIndexChanged);
            // 
            // labelEtiqueta
            // 
            this.labelEtiqueta.AutoSize = true;
            this.labelEtiqueta.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelEtiqueta.Location = new System.Drawing.Point(6, 20);
            this.labelEtiqueta.Name = "labelEtiqueta";
            this.labelEtiqueta.Size = new System.Drawing.Size(77, 13);
            this.labelEtiqueta.TabIndex = 34;
            this.labelEtiqueta.Text = "Marca/Modelo";
            // 
            // comboBoxEtiqueta
            // 
            this.comboBoxEtiqueta.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxEtiqueta.FormattingEnabled = true;
            this.comboBoxEtiqueta.Items.AddRange(new object[] {
            "Zebra"});
            this.comboBoxEtiqueta.Location = new System.Drawing.Point(6, 36);
            this.comboBoxEtiqueta.Name = "comboBoxEtiqueta";
            this.comboBoxEtiqueta.Size = new System.Drawing.Size(486, 21);
            this.comboBoxEtiqueta.TabIndex = 35;
            this.comboBoxEtiqueta.SelectedIndexChanged += new System.EventHandler(this.comboBoxEtiqueta_SelectedIndexChanged);
            // 
            // panelZebraUsbPrinters
            // 
            this.panelZebraUsbPrinters.Controls.Add(this.labelZebraPrinter);
            this.panelZebraUsbPrinters.Controls.Add(this.buttonLoadUsbPrinters);
            this.panelZebraUsbPrinters.Controls.Add(this.comboBoxZebraUsbPrinter);
            this.panelZebraUsbPrinters.Location = new System.Drawing.Point(6, 101);
            this.panelZebraUsbPrinters.Name = "panelZebraUsbPrinters";
            this.panelZebraUsbPrinters.Size = new System.Drawing.Size(484, 47);
            this.panelZebraUsbPrinters.TabIndex = 20;
            this.panelZebraUsbPrinters.Visible = false;
            // 
            // labelZebraPrinter
            // 
            this.labelZebraPrinter.AutoSize = true;
            this.labelZebraPrinter.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelZebraPrinter.Location = new System.Drawing.Point(1, 4);
            this.labelZebraPrinter.Name = "labelZebraPrinter";
            this.labelZebraPrinter.Size = new System.Drawing.Size(58, 13);
            this.labelZebraPrinter.TabIndex = 20;
            this.labelZebraPrinter.Text = "Impressora";
            // 
            // buttonLoadUsbPrinters
            // 
            this.buttonLoadUsbPrinters.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonLoadUsbPrinters.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonLoadUsbPrinters.BackgroundImage")));
            this.buttonLoadUsbPrinters.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonLoadUsbPrinters.Location = new System.Drawing.Point(458, 18);
            this.buttonLoadUsbPrinters.Name = "buttonLoadUsbPrinters";
            this.buttonLoadUsbPrinters.Size = new System.Drawing.Size(24, 24);
            this.buttonLoadUsbPrinters.TabIndex = 19;
            this.toolTip.SetToolTip(this.buttonLoadUsbPrinters, "Atualiza a lista de impressoras");
            this.buttonLoadUsbPrinters.UseVisualStyleBackColor = true;
            this.buttonLoadUsbPrinters.Click += new System.EventHandler(this.buttonLoadUsbPrinters_Click);
            // 
            // comboBoxZebraUsbPrinter
            // 
            this.comboBoxZebraUsbPrinter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxZebraUsbPrinter.FormattingEnabled = true;
            this.comboBoxZebraUsbPrinter.Location = new System.Drawing.Point(1, 20);
            this.comboBoxZebraUsbPrinter.Name = "comboBoxZebraUsbPrinter";
            this.comboBoxZebraUsbPrinter.Size = new System.Drawing.Size(454, 21);
            this.comboBoxZebraUsbPrinter.TabIndex = 18;
            // 
            // panelZebraPrinters
            // 
            this.panelZebraPrinters.Controls.Add(this.labelZebraNetworkPort);
            this.panelZebraPrinters.Controls.Add(this.labelZebraNetworkAddress);
            this.panelZebraPrinters.Controls.Add(this.textBoxZebraPort);
            this.panelZebraPrinters.Controls.Add(this.textBoxZebraAddress);
            this.panelZebraPrinters.Location = new System.Drawing.Point(6, 101);
            this.panelZebraPrinters.Name = "panelZebraPrinters";
            this.panelZebraPrinters.Size = new System.Drawing.Size(359, 47);
            this.panelZebraPrinters.TabIndex = 21;
            this.panelZebraPrinters.Visible = false;
            // 
            // labelZebraNetworkPort
            // 
            this.labelZebraNetworkPort.AutoSize = true;
            this.labelZebraNetworkPort.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelZebraNetworkPort.Location = new System.Drawing.Point(292, 0);
            this.labelZebraNetworkPort.Name = "labelZebraNetworkPort";
            this.labelZebraNetworkPort.Size = new System.Drawing.Size(32, 13);
            this.labelZebraNetworkPort.TabIndex = 6;
            this.labelZebraNetworkPort.Text = "Porta";
            // 
            // labelZebraNetworkAddress
            // 
            this.labelZebraNetworkAddress.AutoSize = true;
            this.labelZebraNetworkAddress.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelZebraNetworkAddress.Location = new System.Drawing.Point(0, 0);
            this.labelZebraNetworkAddress.Name = "labelZebraNetworkAddress";
            this.labelZebraNetworkAddress.Size = new System.Drawing.Size(48, 13);
            this.labelZebraNetworkAddress.TabIndex = 4;
            this.labelZebraNetworkAddress.Text = "Caminho";
            // 
            // textBoxZebraPort
            // 
            this.textBoxZebraPort.Location = new System.Drawing.Point(295, 16);
            this.textBoxZebraPort.Name = "textBoxZebraPort";
            this.textBoxZebraPort.Size = new System.Drawing.Size(58, 20);
            this.textBoxZebraPort.TabIndex = 7;
            this.textBoxZebraPort.Text = "9100";
            // 
            // textBoxZebraAddress
            // 
            this.textBoxZebraAddress.Location = new System.Drawing.Point(0, 16);
            this.textBoxZebraAddress.Name = "textBoxZebraAddress";
            this.textBoxZebraAddress.Size = new System.Drawing.Size(289, 20);
            this.textBoxZebraAddress.TabIndex = 5;
            // 
            // groupBoxCertificadoTechPay
            // 
            this.groupBoxCertificadoTechPay.Controls.Add(this.buttonAtualizaBancosTechPay);
            this.groupBoxCertificadoTechPay.Controls.Add(this.buttonGeraCertificadoTechPay);
            this.groupBoxCertificadoTechPay.Controls.Add(this.labelBancoTechPay);
            this.groupBoxCertificadoTechPay.Controls.Add(this.comboBoxBancoTechPay);
            this.groupBoxCertificadoTechPay.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBoxCertificadoTechPay.Location = new System.Drawing.Point(8, 3);
            this.groupBoxCertificadoTechPay.Name = "groupBoxCertificadoTechPay";
            this.groupBoxCertificadoTechPay.Size = new System.Drawing.Size(500, 65);
            this.groupBoxCertificadoTechPay.TabIndex = 66;
            this.groupBoxCertificadoTechPay.TabStop = false;
            this.groupBoxCertificadoTechPay.Text = "Gerar Certificado TechPay do banco";
            this.toolTip.SetToolTip(this.groupBoxCertificadoTechPay, "Gerar certificado para o Tech Pay, mediante ao banco");
            // 
            // buttonAtualizaBancosTechPay
            // 
            this.buttonAtualizaBancosTechPay.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonAtualizaBancosTechPay.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonAtualizaBancosTechPay.BackgroundImage")));
            this.buttonAtualizaBancosTechPay.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonAtualizaBancosTechPay.Location = new System.Drawing.Point(444, 31);
            this.buttonAtualizaBancosTechPay.Name = "buttonAtualizaBancosTechPay";
            this.buttonAtualizaBancosTechPay.Size = new System.Drawing.Size(24, 24);
            this.buttonAtualizaBancosTechPay.TabIndex = 69;
            this.toolTip.SetToolTip(this.buttonAtualizaBancosTechPay, "Gera certificado TechPay pro banco selecionado");
            this.buttonAtualizaBancosTechPay.UseVisualStyleBackColor = true;
            // 
            // buttonGeraCertificadoTechPay
            // 
            this.buttonGeraCertificadoTechPay.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonGeraCertificadoTechPay.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonGeraCertificadoTechPay.Location = new System.Drawing.Point(470, 31);
            this.buttonGeraCertificadoTechPay.Name = "buttonGeraCertificadoTechPay";
            this.buttonGeraCertificadoTechPay.Size = new System.Drawing.Size(24, 24);
            this.buttonGeraCertificadoTechPay.TabIndex = 70;
            this.buttonGeraCertificadoTechPay.Text = "...";
            this.toolTip.SetToolTip(this.buttonGeraCertificadoTechPay, "Gera certificado TechPay pro banco selecionado");
            this.buttonGeraCertificadoTechPay.UseVisualStyleBackColor = true;
            // 
            // labelBancoTechPay
            // 
            this.labelBancoTechPay.AutoSize = true;
            this.labelBancoTechPay.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelBancoTechPay.Location = new System.Drawing.Point(6, 17);
            this.labelBancoTechPay.Name = "labelBancoTechPay";
            this.labelBancoTechPay.Size = new System.Drawing.Size(38, 13);
            this.labelBancoTechPay.TabIndex = 67;
            this.labelBancoTechPay.Text = "Banco";
            // 
            // comboBoxBancoTechPay
            // 
            this.comboBoxBancoTechPay.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxBancoTechPay.DisplayMember = "Descricao";
            this.comboBoxBancoTechPay.FormattingEnabled = true;
            this.comboBoxBancoTechPay.Location = new System.Drawing.Point(6, 33);
            this.comboBoxBancoTechPay.Name = "comboBoxBancoTechPay";
            this.comboBoxBancoTechPay.Size = new System.Drawing.Size(437, 21);
            this.comboBoxBancoTechPay.TabIndex = 68;
            this.comboBoxBancoTechPay.ValueMember = "Id";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.textBoxCargaBalancaCaminho);
            this.groupBox1.Controls.Add(this.labelCargaBalancaCaminho);
            this.groupBox1.Controls.Add(this.buttonCargaBalancaCaminho);
            this.groupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox1.Location = new System.Drawing.Point(3, 82);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(506, 73);
            this.groupBox1.TabIndex = 29;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Carga para Balança";
            this.toolTip.SetToolTip(this.groupBox1, "Tipo comunicação para impressora 80mm");
            // 
            // textBoxCargaBalancaCaminho
            // 
            this.textBoxCargaBalancaCaminho.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxCargaBalancaCaminho.Location = new System.Drawing.Point(9, 33);
            this.textBoxCargaBalancaCaminho.Name = "textBoxCargaBalancaCaminho";
            this.textBoxCargaBalancaCaminho.Size = new System.Drawing.Size(464, 20);
            this.textBoxCargaBalancaCaminho.TabIndex = 31;
            // 
            // labelCargaBalancaCaminho
            // 
            this.labelCargaBalancaCaminho.AutoSize = true;
            this.labelCargaBalancaCaminho.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelCargaBalancaCaminho.Location = new System.Drawing.Point(9, 17);
            this.labelCargaBalancaCaminho.Name = "labelCargaBalancaCaminho";
            this.labelCargaBalancaCaminho.Size = new System.Drawing.Size(258, 13);
            this.labelCargaBalancaCaminho.TabIndex = 30;
            this.labelCargaBalancaCaminho.Text = "Pasta onde o arquivo de carga deve ser armazenado";
            // 
            // buttonCargaBalancaCaminho
            // 
            this.buttonCargaBalancaCaminho.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.buttonCargaBalancaCaminho.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonCargaBalancaCaminho.Location = new System.Drawing.Point(472, 31);
            this.buttonCargaBalancaCaminho.Name = "buttonCargaBalancaCaminho";
            this.buttonCargaBalancaCaminho.Size = new System.Drawing.Size(28, 24);
            this.buttonCargaBalancaCaminho.TabIndex = 32;
            this.buttonCargaBalancaCaminho.Text = "...";
            this.toolTip.SetToolTip(this.buttonCargaBalancaCaminho, "Atualiza a lista de portas seriais disponíveis");
            this.buttonCargaBalancaCaminho.UseVisualStyleBackColor = true;
            this.buttonCargaBalancaCaminho.Click += new System.EventHandler(this.buttonCargaBalancaCaminho_Click);
            // 
            // buttonCozinhaSearch
            // 
            this.buttonCozinhaSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCozinhaSearch.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonCozinhaSearch.BackgroundImage")));
            this.buttonCozinhaSearch.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonCozinhaSearch.Location = new System.Drawing.Point(468, 157);
            this.buttonCozinhaSearch.Name = "buttonCozinhaSearch";
            this.buttonCozinhaSearch.Size = new System.Drawing.Size(24, 24);
            this.buttonCozinhaSearch.TabIndex = 14;
            this.toolTip.SetToolTip(this.buttonCozinhaSearch, "Atualiza a lista de impressoras");
            this.buttonCozinhaSearch.UseVisualStyleBackColor = true;
            // 
            // buttonNormalSearch
            // 
            this.buttonNormalSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonNormalSearch.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonNormalSearch.BackgroundImage")));
            this.buttonNormalSearch.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonNormalSearch.Location = new System.Drawing.Point(468, 117);
            this.buttonNormalSearch.Name = "buttonNormalSearch";
            this.buttonNormalSearch.Size = new System.Drawing.Size(24, 24);
            this.buttonNormalSearch.TabIndex = 11;
            this.toolTip.SetToolTip(this.buttonNormalSearch, "Atualiza a lista de impressoras");
            this.buttonNormalSearch.UseVisualStyleBackColor = true;
            this.buttonNormalSearch.Click += new System.EventHandler(this.buttonNormalSearch_Click);
            // 
            // button80mmSearch
            // 
            this.button80mmSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button80mmSearch.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("button80mmSearch.BackgroundImage")));
            this.button80mmSearch.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.button80mmSearch.Location = new System.Drawing.Point(468, 74);
            this.button80mmSearch.Name = "button80mmSearch";
            this.button80mmSearch.Size = new System.Drawing.Size(24, 24);
            this.button80mmSearch.TabIndex = 8;
            this.toolTip.SetToolTip(this.button80mmSearch, "Atualiza a lista de portas seriais disponíveis");
            this.button80mmSearch.UseVisualStyleBackColor = true;
            this.button80mmSearch.Click += new System.EventHandler(this.button80mmSearch_Click);
            // 
            // btnClearPdv
            // 
            this.btnClearPdv.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClearPdv.Location = new System.Drawing.Point(414, 273);
            this.btnClearPdv.Name = "btnClearPdv";
            this.btnClearPdv.Size = new System.Drawing.Size(95, 23);
            this.btnClearPdv.TabIndex = 0;
            this.btnClearPdv.Text = "Limpar PDV´s";
            this.toolTip.SetToolTip(this.btnClearPdv, "Limpar PDV´s não utilizados");
            this.btnClearPdv.UseVisualStyleBackColor = true;
            this.btnClearPdv.Click += new System.EventHandler(this.btnClearPdv_Click);
            // 
            // buttonAtualizarPortaPinPad
            // 
            this.buttonAtualizarPortaPinPad.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonAtualizarPortaPinPad.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonAtualizarPortaPinPad.BackgroundImage")));
            this.buttonAtualizarPortaPinPad.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonAtualizarPortaPinPad.Location = new System.Drawing.Point(483, 20);
            this.buttonAtualizarPortaPinPad.Name = "buttonAtualizarPortaPinPad";
            this.buttonAtualizarPortaPinPad.Size = new System.Drawing.Size(24, 24);
            this.buttonAtualizarPortaPinPad.TabIndex = 46;
            this.toolTip.SetToolTip(this.buttonAtualizarPortaPinPad, "Atualiza a lista de portas seriais disponíveis");
            this.buttonAtualizarPortaPinPad.UseVisualStyleBackColor = true;
            this.buttonAtualizarPortaPinPad.Click += new System.EventHandler(this.buttonAtualizarPortaPinPad_Click);
            // 
            // panelAcoes
            // 
            this.panelAcoes.Controls.Add(this.buttonRegistrar);
            this.panelAcoes.Controls.Add(this.buttonFechar);
            this.panelAcoes.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelAcoes.Location = new System.Drawing.Point(0, 331);
            this.panelAcoes.Name = "panelAcoes";
            this.panelAcoes.Size = new System.Drawing.Size(528, 34);
            this.panelAcoes.TabIndex = 1;
            // 
            // buttonRegistrar
            // 
            this.buttonRegistrar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonRegistrar.Location = new System.Drawing.Point(363, 4);
            this.buttonRegistrar.Name = "buttonRegistrar";
            this.buttonRegistrar.Size = new System.Drawing.Size(75, 23);
            this.buttonRegistrar.TabIndex = 0;
            this.buttonRegistrar.Text = "Registrar";
            this.buttonRegistrar.UseVisualStyleBackColor = true;
            this.buttonRegistrar.Click += new System.EventHandler(this.buttonRegistrar_Click);
            // 
            // buttonFechar
            // 
            this.buttonFechar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonFechar.Location = new System.Drawing.Point(444, 4);
            this.buttonFechar.Name = "buttonFechar";
            this.buttonFechar.Size = new System.Drawing.Size(75, 23);
            this.buttonFechar.TabIndex = 1;
            this.buttonFechar.Text = "Fechar";
            this.buttonFechar.UseVisualStyleBackColor = true;
            this.buttonFechar.Click += new System.EventHandler(this.buttonFechar_Click);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tbBasico);
            this.tabControl1.Controls.Add(this.tbBalanca);
            this.tabControl1.Controls.Add(this.tbEtiqueta);
            this.tabControl1.Controls.Add(this.tbTef);
            this.tabControl1.Controls.Add(this.tbOutros);
            this.tabControl1.Location = new System.Drawing.Point(5, 4);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(523, 326);
            this.tabControl1.TabIndex = 0;
            // 
            // tbBasico
            // 
            this.tbBasico.Controls.Add(this.btnClearPdv);
            this.tbBasico.Controls.Add(this.gropuimpressaodfe);
            this.tbBasico.Controls.Add(this.groupBoxParametrosServidor);
            this.tbBasico.Location = new System.Drawing.Point(4, 22);
            this.tbBasico.Name = "tbBasico";
            this.tbBasico.Padding = new System.Windows.Forms.Padding(3);
            this.tbBasico.Size = new System.Drawing.Size(515, 300);
            this.tbBasico.TabIndex = 0;
            this.tbBasico.Text = "Basico";
            this.tbBasico.UseVisualStyleBackColor = true;
            // 
            // gropuimpressaodfe
            // 
            this.gropuimpressaodfe.Controls.Add(this.labelImpressoraCozinha);
            this.gropuimpressaodfe.Controls.Add(this.buttonCozinhaSearch);
            this.gropuimpressaodfe.Controls.Add(this.comboBoxImpressoraCozinha);
            this.gropuimpressaodfe.Controls.Add(this.labelImpressoraNormal);
            this.gropuimpressaodfe.Controls.Add(this.buttonNormalSearch);
            this.gropuimpressaodfe.Controls.Add(this.comboBoxImpressaoNormal);
            this.gropuimpressaodfe.Controls.Add(this.label80mm);
            this.gropuimpressaodfe.Controls.Add(this.button80mmSearch);
            this.gropuimpressaodfe.Controls.Add(this.comboBox80mm);
            this.gropuimpressaodfe.Controls.Add(this.label80mmComunicacao);
            this.gropuimpressaodfe.Controls.Add(this.comboBox80mmComunicacao);
            this.gropuimpressaodfe.Controls.Add(this.labelNFCeTipoImpressao);
            this.gropuimpressaodfe.Controls.Add(this.comboBoxNFCeTipoImpressao);
            this.gropuimpressaodfe.Controls.Add(this.labelNFeTipoImpressao);
            this.gropuimpressaodfe.Controls.Add(this.comboBoxNFeTipoImpressao);
            this.gropuimpressaodfe.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.gropuimpressaodfe.Location = new System.Drawing.Point(8, 79);
            this.gropuimpressaodfe.Name = "gropuimpressaodfe";
            this.gropuimpressaodfe.Size = new System.Drawing.Size(501, 188);
            this.gropuimpressaodfe.TabIndex = 2;
            this.gropuimpressaodfe.TabStop = false;
            this.gropuimpressaodfe.Text = "Parâmetros de Impressão DF-e";
            // 
            // labelImpressoraCozinha
            // 
            this.labelImpressoraCozinha.AutoSize = true;
            this.labelImpressoraCozinha.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelImpressoraCozinha.Location = new System.Drawing.Point(6, 143);
            this.labelImpressoraCozinha.Name = "labelImpressoraCozinha";
            this.labelImpressoraCozinha.Size = new System.Drawing.Size(109, 13);
            this.labelImpressoraCozinha.TabIndex = 12;
            this.labelImpressoraCozinha.Text = "Impressora \"Cozinha\"";
            // 
            // comboBoxImpressoraCozinha
            // 
            this.comboBoxImpressoraCozinha.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxImpressoraCozinha.FormattingEnabled = true;
            this.comboBoxImpressoraCozinha.Location = new System.Drawing.Point(9, 159);
            this.comboBoxImpressoraCozinha.Name = "comboBoxImpressoraCozinha";
            this.comboBoxImpressoraCozinha.Size = new System.Drawing.Size(456, 21);
            this.comboBoxImpressoraCozinha.TabIndex = 13;
            // 
            // labelImpressoraNormal
            // 
            this.labelImpressoraNormal.AutoSize = true;
            this.labelImpressoraNormal.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelImpressoraNormal.Location = new System.Drawing.Point(6, 103);
            this.labelImpressoraNormal.Name = "labelImpressoraNormal";
            this.labelImpressoraNormal.Size = new System.Drawing.Size(104, 13);
            this.labelImpressoraNormal.TabIndex = 9;
            this.labelImpressoraNormal.Text = "Impressora \"Normal\"";
            // 
            // comboBoxImpressaoNormal
            // 
            this.comboBoxImpressaoNormal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxImpressaoNormal.FormattingEnabled = true;
            this.comboBoxImpressaoNormal.Location = new System.Drawing.Point(9, 119);
            this.comboBoxImpressaoNormal.Name = "comboBoxImpressaoNormal";
            this.comboBoxImpressaoNormal.Size = new System.Drawing.Size(456, 21);
            this.comboBoxImpressaoNormal.TabIndex = 10;
            // 
            // label80mm
            // 
            this.label80mm.AutoSize = true;
            this.label80mm.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label80mm.Location = new System.Drawing.Point(6, 60);
            this.label80mm.Name = "label80mm";
            this.label80mm.Size = new System.Drawing.Size(89, 13);
            this.label80mm.TabIndex = 6;
            this.label80mm.Text = "Impressora 80mm";
            // 
            // comboBox80mm
            // 
            this.comboBox80mm.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox80mm.FormattingEnabled = true;
            this.comboBox80mm.Location = new System.Drawing.Point(9, 76);
            this.comboBox80mm.Name = "comboBox80mm";
            this.comboBox80mm.Size = new System.Drawing.Size(456, 21);
            this.comboBox80mm.TabIndex = 7;
            // 
            // label80mmComunicacao
            // 
            this.label80mmComunicacao.AutoSize = true;
            this.label80mmComunicacao.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label80mmComunicacao.Location = new System.Drawing.Point(343, 20);
            this.label80mmComunicacao.Name = "label80mmComunicacao";
            this.label80mmComunicacao.Size = new System.Drawing.Size(86, 13);
            this.label80mmComunicacao.TabIndex = 4;
            this.label80mmComunicacao.Text = "Tipo Com. 80mm";
            // 
            // comboBox80mmComunicacao
            // 
            this.comboBox80mmComunicacao.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox80mmComunicacao.FormattingEnabled = true;
            this.comboBox80mmComunicacao.Items.AddRange(new object[] {
            "Direta",
            "Serial"});
            this.comboBox80mmComunicacao.Location = new System.Drawing.Point(346, 36);
            this.comboBox80mmComunicacao.Name = "comboBox80mmComunicacao";
            this.comboBox80mmComunicacao.Size = new System.Drawing.Size(145, 21);
            this.comboBox80mmComunicacao.TabIndex = 5;
            this.comboBox80mmComunicacao.SelectedValueChanged += new System.EventHandler(this.comboBox80mmComunicacao_SelectedValueChanged);
            // 
            // labelNFCeTipoImpressao
            // 
            this.labelNFCeTipoImpressao.AutoSize = true;
            this.labelNFCeTipoImpressao.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelNFCeTipoImpressao.Location = new System.Drawing.Point(175, 20);
            this.labelNFCeTipoImpressao.Name = "labelNFCeTipoImpressao";
            this.labelNFCeTipoImpressao.Size = new System.Drawing.Size(112, 13);
            this.labelNFCeTipoImpressao.TabIndex = 2;
            this.labelNFCeTipoImpressao.Text = "Tipo Impressão NFC-e";
            // 
            // comboBoxNFCeTipoImpressao
            // 
            this.comboBoxNFCeTipoImpressao.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxNFCeTipoImpressao.FormattingEnabled = true;
            this.comboBoxNFCeTipoImpressao.Items.AddRange(new object[] {
            "80mm",
            "Normal"});
            this.comboBoxNFCeTipoImpressao.Location = new System.Drawing.Point(178, 36);
            this.comboBoxNFCeTipoImpressao.Name = "comboBoxNFCeTipoImpressao";
            this.comboBoxNFCeTipoImpressao.Size = new System.Drawing.Size(163, 21);
            this.comboBoxNFCeTipoImpressao.TabIndex = 3;
            // 
            // labelNFeTipoImpressao
            // 
            this.labelNFeTipoImpressao.AutoSize = true;
            this.labelNFeTipoImpressao.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelNFeTipoImpressao.Location = new System.Drawing.Point(6, 20);
            this.labelNFeTipoImpressao.Name = "labelNFeTipoImpressao";
            this.labelNFeTipoImpressao.Size = new System.Drawing.Size(105, 13);
            this.labelNFeTipoImpressao.TabIndex = 0;
            this.labelNFeTipoImpressao.Text = "Tipo Impressão NF-e";
            // 
            // comboBoxNFeTipoImpressao
            // 
            this.comboBoxNFeTipoImpressao.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxNFeTipoImpressao.FormattingEnabled = true;
            this.comboBoxNFeTipoImpressao.Items.AddRange(new object[] {
            "80mm",
            "Normal"});
            this.comboBoxNFeTipoImpressao.Location = new System.Drawing.Point(9, 36);
            this.comboBoxNFeTipoImpressao.Name = "comboBoxNFeTipoImpressao";
            this.comboBoxNFeTipoImpressao.Size = new System.Drawing.Size(163, 21);
            this.comboBoxNFeTipoImpressao.TabIndex = 1;
            // 
            // groupBoxParametrosServidor
            // 
            this.groupBoxParametrosServidor.Controls.Add(this.labelServicePort);
            this.groupBoxParametrosServidor.Controls.Add(this.labelCaminhoServidor);
            this.groupBoxParametrosServidor.Controls.Add(this.textBoxServicePort);
            this.groupBoxParametrosServidor.Controls.Add(this.textBoxCaminhoServidor);
            this.groupBoxParametrosServidor.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBoxParametrosServidor.Location = new System.Drawing.Point(8, 3);
            this.groupBoxParametrosServidor.Name = "groupBoxParametrosServidor";
            this.groupBoxParametrosServidor.Size = new System.Drawing.Size(501, 70);
            this.groupBoxParametrosServidor.TabIndex = 1;
            this.groupBoxParametrosServidor.TabStop = false;
            this.groupBoxParametrosServidor.Text = "Parâmetros do Client";
            // 
            // labelServicePort
            // 
            this.labelServicePort.AutoSize = true;
            this.labelServicePort.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelServicePort.Location = new System.Drawing.Point(434, 19);
            this.labelServicePort.Name = "labelServicePort";
            this.labelServicePort.Size = new System.Drawing.Size(61, 13);
            this.labelServicePort.TabIndex = 2;
            this.labelServicePort.Text = "Porta Local";
            // 
            // labelCaminhoServidor
            // 
            this.labelCaminhoServidor.AutoSize = true;
            this.labelCaminhoServidor.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelCaminhoServidor.Location = new System.Drawing.Point(9, 19);
            this.labelCaminhoServidor.Name = "labelCaminhoServidor";
            this.labelCaminhoServidor.Size = new System.Drawing.Size(123, 13);
            this.labelCaminhoServidor.TabIndex = 0;
            this.labelCaminhoServidor.Text = "Caminho servidor remoto";
            // 
            // textBoxServicePort
            // 
            this.textBoxServicePort.Location = new System.Drawing.Point(437, 35);
            this.textBoxServicePort.Name = "textBoxServicePort";
            this.textBoxServicePort.Size = new System.Drawing.Size(58, 20);
            this.textBoxServicePort.TabIndex = 3;
            this.textBoxServicePort.Text = "8080";
            // 
            // textBoxCaminhoServidor
            // 
            this.textBoxCaminhoServidor.Location = new System.Drawing.Point(9, 35);
            this.textBoxCaminhoServidor.Name = "textBoxCaminhoServidor";
            this.textBoxCaminhoServidor.Size = new System.Drawing.Size(422, 20);
            this.textBoxCaminhoServidor.TabIndex = 1;
            // 
            // tbBalanca
            // 
            this.tbBalanca.Controls.Add(this.groupBox1);
            this.tbBalanca.Controls.Add(this.groupBoxBalanca);
            this.tbBalanca.Location = new System.Drawing.Point(4, 22);
            this.tbBalanca.Name = "tbBalanca";
            this.tbBalanca.Padding = new System.Windows.Forms.Padding(3);
            this.tbBalanca.Size = new System.Drawing.Size(515, 300);
            this.tbBalanca.TabIndex = 1;
            this.tbBalanca.Text = "Balança";
            this.tbBalanca.UseVisualStyleBackColor = true;
            // 
            // tbEtiqueta
            // 
            this.tbEtiqueta.Controls.Add(this.groupBoxEtiquetas);
            this.tbEtiqueta.Location = new System.Drawing.Point(4, 22);
            this.tbEtiqueta.Name = "tbEtiqueta";
            this.tbEtiqueta.Size = new System.Drawing.Size(515, 300);
            this.tbEtiqueta.TabIndex = 2;
            this.tbEtiqueta.Text = "Etiqueta";
            this.tbEtiqueta.UseVisualStyleBackColor = true;
            // 
            // tbTef
            // 
            this.tbTef.Controls.Add(this.groupBoxPropriedades);
            this.tbTef.Controls.Add(this.groupBoxConfiguracaoTLS);
            this.tbTef.Controls.Add(this.labelTefPortaPinpad);
            this.tbTef.Controls.Add(this.buttonAtualizarPortaPinPad);
            this.tbTef.Controls.Add(this.comboBoxPortaPinPad);
            this.tbTef.Controls.Add(this.labelTefServicoVPN);
            this.tbTef.Controls.Add(this.textBoxTefServicoVPN);
            this.tbTef.Controls.Add(this.labelTefMensagem);
            this.tbTef.Controls.Add(this.textBoxTefMensagem);
            this.tbTef.Controls.Add(this.labelTefTerminal);
            this.tbTef.Controls.Add(this.textBoxTefTerminal);
            this.tbTef.Controls.Add(this.labelTefCodigoEmpresa);
            this.tbTef.Controls.Add(this.textBoxTefCodigoEmpresa);
            this.tbTef.Controls.Add(this.labelTefIpServidor);
            this.tbTef.Controls.Add(this.textBoxTefIpServidor);
            this.tbTef.Location = new System.Drawing.Point(4, 22);
            this.tbTef.Name = "tbTef";
            this.tbTef.Size = new System.Drawing.Size(515, 300);
            this.tbTef.TabIndex = 3;
            this.tbTef.Text = "TEF";
            this.tbTef.UseVisualStyleBackColor = true;
            // 
            // groupBoxPropriedades
            // 
            this.groupBoxPropriedades.Controls.Add(this.chkHomologacao);
            this.groupBoxPropriedades.Controls.Add(this.chkComunicarViaTLS);
            this.groupBoxPropriedades.Controls.Add(this.chkApresentarQrCode);
            this.groupBoxPropriedades.Controls.Add(this.chkVerificarPinPad);
            this.groupBoxPropriedades.Controls.Add(this.chkSaveLogTemp);
            this.groupBoxPropriedades.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBoxPropriedades.Location = new System.Drawing.Point(7, 207);
            this.groupBoxPropriedades.Name = "groupBoxPropriedades";
            this.groupBoxPropriedades.Size = new System.Drawing.Size(500, 90);
            this.groupBoxPropriedades.TabIndex = 61;
            this.groupBoxPropriedades.TabStop = false;
            this.groupBoxPropriedades.Text = "Propriedades";
            // 
            // chkHomologacao
            // 
            this.chkHomologacao.AutoSize = true;
            this.chkHomologacao.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkHomologacao.Location = new System.Drawing.Point(255, 42);
            this.chkHomologacao.Name = "chkHomologacao";
            this.chkHomologacao.Size = new System.Drawing.Size(201, 17);
            this.chkHomologacao.TabIndex = 66;
            this.chkHomologacao.Text = "Ambiente de Homologação (Testes)?";
            this.chkHomologacao.UseVisualStyleBackColor = true;
            // 
            // chkComunicarViaTLS
            // 
            this.chkComunicarViaTLS.AutoSize = true;
            this.chkComunicarViaTLS.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkComunicarViaTLS.Location = new System.Drawing.Point(255, 19);
            this.chkComunicarViaTLS.Name = "chkComunicarViaTLS";
            this.chkComunicarViaTLS.Size = new System.Drawing.Size(124, 17);
            this.chkComunicarViaTLS.TabIndex = 65;
            this.chkComunicarViaTLS.Text = "Comunicar via mTLS";
            this.chkComunicarViaTLS.UseVisualStyleBackColor = true;
            // 
            // chkApresentarQrCode
            // 
            this.chkApresentarQrCode.AutoSize = true;
            this.chkApresentarQrCode.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkApresentarQrCode.Location = new System.Drawing.Point(9, 65);
            this.chkApresentarQrCode.Name = "chkApresentarQrCode";
            this.chkApresentarQrCode.Size = new System.Drawing.Size(153, 17);
            this.chkApresentarQrCode.TabIndex = 64;
            this.chkApresentarQrCode.Text = "Apresentar QrCode PinPad";
            this.chkApresentarQrCode.UseVisualStyleBackColor = true;
            // 
            // chkVerificarPinPad
            // 
            this.chkVerificarPinPad.AutoSize = true;
            this.chkVerificarPinPad.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkVerificarPinPad.Location = new System.Drawing.Point(9, 42);
            this.chkVerificarPinPad.Name = "chkVerificarPinPad";
            this.chkVerificarPinPad.Size = new System.Drawing.Size(101, 17);
            this.chkVerificarPinPad.TabIndex = 63;
            this.chkVerificarPinPad.Text = "Verificar PinPad";
            this.chkVerificarPinPad.UseVisualStyleBackColor = true;
            // 
            // chkSaveLogTemp
            // 
            this.chkSaveLogTemp.AutoSize = true;
            this.chkSaveLogTemp.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkSaveLogTemp.Location = new System.Drawing.Point(9, 19);
            this.chkSaveLogTemp.Name = "chkSaveLogTemp";
            this.chkSaveLogTemp.Size = new System.Drawing.Size(172, 17);
            this.chkSaveLogTemp.TabIndex = 62;
            this.chkSaveLogTemp.Text = "Salva log em pasta Temporaria";
            this.chkSaveLogTemp.UseVisualStyleBackColor = true;
            // 
            // groupBoxConfiguracaoTLS
            // 
            this.groupBoxConfiguracaoTLS.Controls.Add(this.labelTefProxyExemplo);
            this.groupBoxConfiguracaoTLS.Controls.Add(this.labelTefProxy);
            this.groupBoxConfiguracaoTLS.Controls.Add(this.textBoxTefProxy);
            this.groupBoxConfiguracaoTLS.Controls.Add(this.labelTefTokenRegistro);
            this.groupBoxConfiguracaoTLS.Controls.Add(this.textBoxTefTokenRegistro);
            this.groupBoxConfiguracaoTLS.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBoxConfiguracaoTLS.Location = new System.Drawing.Point(7, 127);
            this.groupBoxConfiguracaoTLS.Name = "groupBoxConfiguracaoTLS";
            this.groupBoxConfiguracaoTLS.Size = new System.Drawing.Size(500, 74);
            this.groupBoxConfiguracaoTLS.TabIndex = 55;
            this.groupBoxConfiguracaoTLS.TabStop = false;
            this.groupBoxConfiguracaoTLS.Text = "Configuração mTLS";
            // 
            // labelTefProxyExemplo
            // 
            this.labelTefProxyExemplo.AutoSize = true;
            this.labelTefProxyExemplo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelTefProxyExemplo.Location = new System.Drawing.Point(255, 53);
            this.labelTefProxyExemplo.Name = "labelTefProxyExemplo";
            this.labelTefProxyExemplo.Size = new System.Drawing.Size(247, 13);
            this.labelTefProxyExemplo.TabIndex = 60;
            this.labelTefProxyExemplo.Text = "Exemplo Proxy: 111.222.333.444:123 (Proxy:Porta)";
            // 
            // labelTefProxy
            // 
            this.labelTefProxy.AutoSize = true;
            this.labelTefProxy.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelTefProxy.Location = new System.Drawing.Point(255, 14);
            this.labelTefProxy.Name = "labelTefProxy";
            this.labelTefProxy.Size = new System.Drawing.Size(33, 13);
            this.labelTefProxy.TabIndex = 58;
            this.labelTefProxy.Text = "Proxy";
            // 
            // textBoxTefProxy
            // 
            this.textBoxTefProxy.Location = new System.Drawing.Point(255, 30);
            this.textBoxTefProxy.Name = "textBoxTefProxy";
            this.textBoxTefProxy.Size = new System.Drawing.Size(235, 20);
            this.textBoxTefProxy.TabIndex = 59;
            // 
            // labelTefTokenRegistro
            // 
            this.labelTefTokenRegistro.AutoSize = true;
            this.labelTefTokenRegistro.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelTefTokenRegistro.Location = new System.Drawing.Point(6, 14);
            this.labelTefTokenRegistro.Name = "labelTefTokenRegistro";
            this.labelTefTokenRegistro.Size = new System.Drawing.Size(80, 13);
            this.labelTefTokenRegistro.TabIndex = 56;
            this.labelTefTokenRegistro.Text = "Token Registro";
            // 
            // textBoxTefTokenRegistro
            // 
            this.textBoxTefTokenRegistro.Location = new System.Drawing.Point(6, 30);
            this.textBoxTefTokenRegistro.Name = "textBoxTefTokenRegistro";
            this.textBoxTefTokenRegistro.Size = new System.Drawing.Size(239, 20);
            this.textBoxTefTokenRegistro.TabIndex = 57;
            // 
            // labelTefPortaPinpad
            // 
            this.labelTefPortaPinpad.AutoSize = true;
            this.labelTefPortaPinpad.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelTefPortaPinpad.Location = new System.Drawing.Point(262, 6);
            this.labelTefPortaPinpad.Name = "labelTefPortaPinpad";
            this.labelTefPortaPinpad.Size = new System.Drawing.Size(75, 13);
            this.labelTefPortaPinpad.TabIndex = 44;
            this.labelTefPortaPinpad.Text = "Porta (PinPad)";
            // 
            // comboBoxPortaPinPad
            // 
            this.comboBoxPortaPinPad.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxPortaPinPad.FormattingEnabled = true;
            this.comboBoxPortaPinPad.Location = new System.Drawing.Point(265, 22);
            this.comboBoxPortaPinPad.Name = "comboBoxPortaPinPad";
            this.comboBoxPortaPinPad.Size = new System.Drawing.Size(212, 21);
            this.comboBoxPortaPinPad.TabIndex = 45;
            // 
            // labelTefServicoVPN
            // 
            this.labelTefServicoVPN.AutoSize = true;
            this.labelTefServicoVPN.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelTefServicoVPN.Location = new System.Drawing.Point(262, 85);
            this.labelTefServicoVPN.Name = "labelTefServicoVPN";
            this.labelTefServicoVPN.Size = new System.Drawing.Size(68, 13);
            this.labelTefServicoVPN.TabIndex = 53;
            this.labelTefServicoVPN.Text = "Serviço VPN";
            // 
            // textBoxTefServicoVPN
            // 
            this.textBoxTefServicoVPN.Location = new System.Drawing.Point(262, 101);
            this.textBoxTefServicoVPN.Name = "textBoxTefServicoVPN";
            this.textBoxTefServicoVPN.Size = new System.Drawing.Size(245, 20);
            this.textBoxTefServicoVPN.TabIndex = 54;
            // 
            // labelTefMensagem
            // 
            this.labelTefMensagem.AutoSize = true;
            this.labelTefMensagem.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelTefMensagem.Location = new System.Drawing.Point(7, 85);
            this.labelTefMensagem.Name = "labelTefMensagem";
            this.labelTefMensagem.Size = new System.Drawing.Size(102, 13);
            this.labelTefMensagem.TabIndex = 51;
            this.labelTefMensagem.Text = "Mensagem Terminal";
            // 
            // textBoxTefMensagem
            // 
            this.textBoxTefMensagem.Location = new System.Drawing.Point(7, 101);
            this.textBoxTefMensagem.Name = "textBoxTefMensagem";
            this.textBoxTefMensagem.Size = new System.Drawing.Size(245, 20);
            this.textBoxTefMensagem.TabIndex = 52;
            // 
            // labelTefTerminal
            // 
            this.labelTefTerminal.AutoSize = true;
            this.labelTefTerminal.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelTefTerminal.Location = new System.Drawing.Point(262, 46);
            this.labelTefTerminal.Name = "labelTefTerminal";
            this.labelTefTerminal.Size = new System.Drawing.Size(47, 13);
            this.labelTefTerminal.TabIndex = 49;
            this.labelTefTerminal.Text = "Terminal";
            // 
            // textBoxTefTerminal
            // 
            this.textBoxTefTerminal.Location = new System.Drawing.Point(262, 62);
            this.textBoxTefTerminal.MaxLength = 6;
            this.textBoxTefTerminal.Name = "textBoxTefTerminal";
            this.textBoxTefTerminal.Size = new System.Drawing.Size(245, 20);
            this.textBoxTefTerminal.TabIndex = 50;
            // 
            // labelTefCodigoEmpresa
            // 
            this.labelTefCodigoEmpresa.AutoSize = true;
            this.labelTefCodigoEmpresa.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelTefCodigoEmpresa.Location = new System.Drawing.Point(7, 46);
            this.labelTefCodigoEmpresa.Name = "labelTefCodigoEmpresa";
            this.labelTefCodigoEmpresa.Size = new System.Drawing.Size(84, 13);
            this.labelTefCodigoEmpresa.TabIndex = 47;
            this.labelTefCodigoEmpresa.Text = "Codigo Empresa";
            // 
            // textBoxTefCodigoEmpresa
            // 
            this.textBoxTefCodigoEmpresa.Location = new System.Drawing.Point(7, 62);
            this.textBoxTefCodigoEmpresa.MaxLength = 8;
            this.textBoxTefCodigoEmpresa.Name = "textBoxTefCodigoEmpresa";
            this.textBoxTefCodigoEmpresa.Size = new System.Drawing.Size(245, 20);
            this.textBoxTefCodigoEmpresa.TabIndex = 48;
            // 
            // labelTefIpServidor
            // 
            this.labelTefIpServidor.AutoSize = true;
            this.labelTefIpServidor.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelTefIpServidor.Location = new System.Drawing.Point(7, 7);
            this.labelTefIpServidor.Name = "labelTefIpServidor";
            this.labelTefIpServidor.Size = new System.Drawing.Size(58, 13);
            this.labelTefIpServidor.TabIndex = 42;
            this.labelTefIpServidor.Text = "Ip Servidor";
            // 
            // textBoxTefIpServidor
            // 
            this.textBoxTefIpServidor.Location = new System.Drawing.Point(7, 23);
            this.textBoxTefIpServidor.Name = "textBoxTefIpServidor";
            this.textBoxTefIpServidor.Size = new System.Drawing.Size(245, 20);
            this.textBoxTefIpServidor.TabIndex = 43;
            // 
            // tbOutros
            // 
            this.tbOutros.Controls.Add(this.groupBoxCertificadoTechPay);
            this.tbOutros.Location = new System.Drawing.Point(4, 22);
            this.tbOutros.Name = "tbOutros";
            this.tbOutros.Size = new System.Drawing.Size(515, 300);
            this.tbOutros.TabIndex = 4;
            this.tbOutros.Text = "Outros";
            this.tbOutros.UseVisualStyleBackColor = true;
            // 
            // formMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(528, 365);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.panelAcoes);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "formMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = nameApp;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.formMain_FormClosing);
            this.Shown += new System.EventHandler(this.formMain_Shown);
            this.contextMenuStrip.ResumeLayout(false);
            this.groupBoxBalanca.ResumeLayout(false);
            this.groupBoxBalanca.PerformLayout();
            this.groupBoxEtiquetas.ResumeLayout(false);
            this.groupBoxEtiquetas.PerformLayout();
            this.panelZebraDirectPrinters.ResumeLayout(false);
            this.panelZebraDirectPrinters.PerformLayout();
            this.panelZebraUsbPrinters.ResumeLayout(false);
            this.panelZebraUsbPrinters.PerformLayout();
            this.panelZebraPrinters.ResumeLayout(false);
            this.panelZebraPrinters.PerformLayout();
            this.groupBoxCertificadoTechPay.ResumeLayout(false);
            this.groupBoxCertificadoTechPay.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.panelAcoes.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tbBasico.ResumeLayout(false);
            this.gropuimpressaodfe.ResumeLayout(false);
            this.gropuimpressaodfe.PerformLayout();
            this.groupBoxParametrosServidor.ResumeLayout(false);
            this.groupBoxParametrosServidor.PerformLayout();
            this.tbBalanca.ResumeLayout(false);
            this.tbEtiqueta.ResumeLayout(false);
            this.tbTef.ResumeLayout(false);
            this.tbTef.PerformLayout();
            this.groupBoxPropriedades.ResumeLayout(false);
            this.groupBoxPropriedades.PerformLayout();
            this.groupBoxConfiguracaoTLS.ResumeLayout(false);
            this.groupBoxConfiguracaoTLS.PerformLayout();
            this.tbOutros.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.NotifyIcon notifyIcon;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem menuItemConfigurar;
        private System.Windows.Forms.ToolStripSeparator separatorOne;
        private System.Windows.Forms.ToolStripMenuItem menuItemStartTask;
        private System.Windows.Forms.ToolStripMenuItem menuItemStopTask;
        private System.Windows.Forms.ToolStripSeparator separatorTwo;
        private System.Windows.Forms.ToolStripMenuItem menuItemSair;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.Panel panelAcoes;
        private System.Windows.Forms.Button buttonRegistrar;
        private System.Windows.Forms.Button buttonFechar;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tbBasico;
        private System.Windows.Forms.TabPage tbBalanca;
        private System.Windows.Forms.TabPage tbEtiqueta;
        private System.Windows.Forms.TabPage tbTef;
        private System.Windows.Forms.TabPage tbOutros;
        private System.Windows.Forms.Button btnClearPdv;
        private System.Windows.Forms.GroupBox gropuimpressaodfe;
        private System.Windows.Forms.Label labelImpressoraCozinha;
        private System.Windows.Forms.Button buttonCozinhaSearch;
        private System.Windows.Forms.ComboBox comboBoxImpressoraCozinha;
        private System.Windows.Forms.Label labelImpressoraNormal;
        private System.Windows.Forms.Button buttonNormalSearch;
        private System.Windows.Forms.ComboBox comboBoxImpressaoNormal;
        private System.Windows.Forms.Label label80mm;
        private System.Windows.Forms.Button button80mmSearch;
        private System.Windows.Forms.ComboBox comboBox80mm;
        private System.Windows.Forms.Label label80mmComunicacao;
        private System.Windows.Forms.ComboBox comboBox80mmComunicacao;
        private System.Windows.Forms.Label labelNFCeTipoImpressao;
        private System.Windows.Forms.ComboBox comboBoxNFCeTipoImpressao;
        private System.Windows.Forms.Label labelNFeTipoImpressao;
        private System.Windows.Forms.ComboBox comboBoxNFeTipoImpressao;
        private System.Windows.Forms.GroupBox groupBoxParametrosServidor;
        private System.Windows.Forms.Label labelServicePort;
        private System.Windows.Forms.Label labelCaminhoServidor;
        private System.Windows.Forms.TextBox textBoxServicePort;
        private System.Windows.Forms.TextBox textBoxCaminhoServidor;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox textBoxCargaBalancaCaminho;
        private System.Windows.Forms.Label labelCargaBalancaCaminho;
        private System.Windows.Forms.Button buttonCargaBalancaCaminho;
        private System.Windows.Forms.GroupBox groupBoxBalanca;
        private System.Windows.Forms.Label labelBalancaPorta;
        private System.Windows.Forms.Button buttonBalancaPortaSearch;
        private System.Windows.Forms.ComboBox comboBoxBalancaPorta;
        private System.Windows.Forms.Label labelBalanca;
        private System.Windows.Forms.ComboBox comboBoxBalanca;
        private System.Windows.Forms.GroupBox groupBoxEtiquetas;
        private System.Windows.Forms.Panel panelZebraDirectPrinters;
        private System.Windows.Forms.Label labelZebraDirectPrinters;
        private System.Windows.Forms.Button buttonLoadZebraDirectPrinters;
        private System.Windows.Forms.ComboBox comboBoxZebraDirectPrinters;
        private System.Windows.Forms.Label labelEtiqueTipoConexao;
        private System.Windows.Forms.ComboBox comboBoxEtiquetaTipoConexao;
        private System.Windows.Forms.Label labelEtiqueta;
        private System.Windows.Forms.ComboBox comboBoxEtiqueta;
        private System.Windows.Forms.Panel panelZebraUsbPrinters;
        private System.Windows.Forms.Label labelZebraPrinter;
        private System.Windows.Forms.Button buttonLoadUsbPrinters;
        private System.Windows.Forms.ComboBox comboBoxZebraUsbPrinter;
        private System.Windows.Forms.Panel panelZebraPrinters;
        private System.Windows.Forms.Label labelZebraNetworkPort;
        private System.Windows.Forms.Label labelZebraNetworkAddress;
        private System.Windows.Forms.TextBox textBoxZebraPort;
        private System.Windows.Forms.TextBox textBoxZebraAddress;
        private System.Windows.Forms.GroupBox groupBoxCertificadoTechPay;
        private System.Windows.Forms.Button buttonAtualizaBancosTechPay;
        private System.Windows.Forms.Button buttonGeraCertificadoTechPay;
        private System.Windows.Forms.Label labelBancoTechPay;
        private System.Windows.Forms.ComboBox comboBoxBancoTechPay;
        private System.Windows.Forms.Label labelTefIpServidor;
        private System.Windows.Forms.TextBox textBoxTefIpServidor;
        private System.Windows.Forms.Label labelTefPortaPinpad;
        private System.Windows.Forms.Button buttonAtualizarPortaPinPad;
        private System.Windows.Forms.ComboBox comboBoxPortaPinPad;
        private System.Windows.Forms.Label labelTefServicoVPN;
        private System.Windows.Forms.TextBox textBoxTefServicoVPN;
        private System.Windows.Forms.Label labelTefMensagem;
        private System.Windows.Forms.TextBox textBoxTefMensagem;
        private System.Windows.Forms.Label labelTefTerminal;
        private System.Windows.Forms.TextBox textBoxTefTerminal;
        private System.Windows.Forms.Label labelTefCodigoEmpresa;
        private System.Windows.Forms.TextBox textBoxTefCodigoEmpresa;
        private System.Windows.Forms.GroupBox groupBoxPropriedades;
        private System.Windows.Forms.GroupBox groupBoxConfiguracaoTLS;
        private System.Windows.Forms.Label labelTefProxy;
        private System.Windows.Forms.TextBox textBoxTefProxy;
        private System.Windows.Forms.Label labelTefTokenRegistro;
        private System.Windows.Forms.TextBox textBoxTefTokenRegistro;
        private System.Windows.Forms.CheckBox chkSaveLogTemp;
        private System.Windows.Forms.Label labelTefProxyExemplo;
        private System.Windows.Forms.CheckBox chkComunicarViaTLS;
        private System.Windows.Forms.CheckBox chkApresentarQrCode;
        private System.Windows.Forms.CheckBox chkVerificarPinPad;
        private System.Windows.Forms.CheckBox chkHomologacao;
    }
}
