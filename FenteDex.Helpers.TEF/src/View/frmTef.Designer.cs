namespace FenteDex.Helpers.Tef.View
{
    partial class frmTef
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
            this.imgTef = new System.Windows.Forms.PictureBox();
            this.imgIntegradora = new System.Windows.Forms.PictureBox();
            this.lblValor = new System.Windows.Forms.Label();
            this.btnCancelar = new System.Windows.Forms.Button();
            this.btnVoltar = new System.Windows.Forms.Button();
            this.btnConfirmar = new System.Windows.Forms.Button();
            this.lblCaption = new System.Windows.Forms.Label();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnNao = new System.Windows.Forms.Button();
            this.btnSim = new System.Windows.Forms.Button();
            this.btnImprimir = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.ucMsgBox1 = new ucMsgBox();
            this.ucMenu1 = new ucMenu();
            this.ucInput1 = new ucInput();
            this.ucWait1 = new ucWait();
            this.ucQrCode1 = new ucQrCode();
            ((System.ComponentModel.ISupportInitialize)(this.imgTef)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgIntegradora)).BeginInit();
            this.SuspendLayout();
            // 
            // imgTef
            // 
            this.imgTef.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.imgTef.Image = global::FenteDex.Helpers.Tef.Properties.Resources.Fiserv;
            this.imgTef.Location = new System.Drawing.Point(12, 12);
            this.imgTef.Name = "imgTef";
            this.imgTef.Size = new System.Drawing.Size(276, 92);
            this.imgTef.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.imgTef.TabIndex = 1;
            this.imgTef.TabStop = false;
            // 
            // imgIntegradora
            // 
            this.imgIntegradora.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.imgIntegradora.Image = global::FenteDex.Helpers.Tef.Properties.Resources.BrinoRo;
            this.imgIntegradora.Location = new System.Drawing.Point(12, 237);
            this.imgIntegradora.Name = "imgIntegradora";
            this.imgIntegradora.Size = new System.Drawing.Size(276, 201);
            this.imgIntegradora.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.imgIntegradora.TabIndex = 2;
            this.imgIntegradora.TabStop = false;
            // 
            // lblValor
            // 
            this.lblValor.BackColor = System.Drawing.SystemColors.Control;
            this.lblValor.Font = new System.Drawing.Font("Microsoft Sans Serif", 33F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblValor.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblValor.Location = new System.Drawing.Point(13, 107);
            this.lblValor.Name = "lblValor";
            this.lblValor.Size = new System.Drawing.Size(276, 127);
            this.lblValor.TabIndex = 0;
            this.lblValor.Text = "R$ 1.000,00";
            this.lblValor.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnCancelar
            // 
            this.btnCancelar.Font = new System.Drawing.Font("Microsoft Sans Serif", 15F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCancelar.Location = new System.Drawing.Point(294, 407);
            this.btnCancelar.Name = "btnCancelar";
            this.btnCancelar.Size = new System.Drawing.Size(441, 31);
            this.btnCancelar.TabIndex = 4;
            this.btnCancelar.Text = "<ESC> - Cancelar";
            this.btnCancelar.UseVisualStyleBackColor = true;
            this.btnCancelar.Click += new System.EventHandler(this.btnCancelar_Click);
            // 
            // btnVoltar
            // 
            this.btnVoltar.Font = new System.Drawing.Font("Microsoft Sans Serif", 15F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnVoltar.Location = new System.Drawing.Point(294, 370);
            this.btnVoltar.Name = "btnVoltar";
            this.btnVoltar.Size = new System.Drawing.Size(441, 31);
            this.btnVoltar.TabIndex = 3;
            this.btnVoltar.Text = "<F3> - Voltar";
            this.btnVoltar.UseVisualStyleBackColor = true;
            this.btnVoltar.Visible = false;
            this.btnVoltar.Click += new System.EventHandler(this.btnVoltar_Click);
            // 
            // btnConfirmar
            // 
            this.btnConfirmar.Font = new System.Drawing.Font("Microsoft Sans Serif", 15F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnConfirmar.Location = new System.Drawing.Point(295, 333);
            this.btnConfirmar.Name = "btnConfirmar";
            this.btnConfirmar.Size = new System.Drawing.Size(441, 31);
            this.btnConfirmar.TabIndex = 2;
            this.btnConfirmar.Text = "<ENTER> - Confirmar";
            this.btnConfirmar.UseVisualStyleBackColor = true;
            this.btnConfirmar.Visible = false;
            this.btnConfirmar.Click += new System.EventHandler(this.btnConfirmar_Click);
            // 
            // lblCaption
            // 
            this.lblCaption.BackColor = System.Drawing.SystemColors.Control;
            this.lblCaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCaption.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblCaption.Location = new System.Drawing.Point(295, 12);
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.Size = new System.Drawing.Size(440, 75);
            this.lblCaption.TabIndex = 5;
            this.lblCaption.Text = "Caption...";
            this.lblCaption.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblCaption.Visible = false;
            // 
            // btnOk
            // 
            this.btnOk.Font = new System.Drawing.Font("Microsoft Sans Serif", 15F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOk.Location = new System.Drawing.Point(429, 296);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(178, 31);
            this.btnOk.TabIndex = 13;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Visible = false;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnNao
            // 
            this.btnNao.Font = new System.Drawing.Font("Microsoft Sans Serif", 15F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnNao.Location = new System.Drawing.Point(557, 296);
            this.btnNao.Name = "btnNao";
            this.btnNao.Size = new System.Drawing.Size(178, 31);
            this.btnNao.TabIndex = 12;
            this.btnNao.Text = "Não";
            this.btnNao.UseVisualStyleBackColor = true;
            this.btnNao.Visible = false;
            this.btnNao.Click += new System.EventHandler(this.btnNao_Click);
            // 
            // btnSim
            // 
            this.btnSim.Font = new System.Drawing.Font("Microsoft Sans Serif", 15F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSim.Location = new System.Drawing.Point(295, 296);
            this.btnSim.Name = "btnSim";
            this.btnSim.Size = new System.Drawing.Size(178, 31);
            this.btnSim.TabIndex = 11;
            this.btnSim.Text = "Sim";
            this.btnSim.UseVisualStyleBackColor = true;
            this.btnSim.Visible = false;
            this.btnSim.Click += new System.EventHandler(this.btnSim_Click);
            // 
            // btnImprimir
            // 
            this.btnImprimir.Font = new System.Drawing.Font("Microsoft Sans Serif", 15F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnImprimir.Location = new System.Drawing.Point(294, 296);
            this.btnImprimir.Name = "btnImprimir";
            this.btnImprimir.Size = new System.Drawing.Size(441, 31);
            this.btnImprimir.TabIndex = 14;
            this.btnImprimir.Text = "<F2> - Imprimir";
            this.btnImprimir.UseVisualStyleBackColor = true;
            this.btnImprimir.Visible = false;
            this.btnImprimir.Click += new System.EventHandler(this.btnImprimir_Click);
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // ucMsgBox1
            // 
            this.ucMsgBox1.CausesValidation = false;
            this.ucMsgBox1.Location = new System.Drawing.Point(295, 90);
            this.ucMsgBox1.Name = "ucMsgBox1";
            this.ucMsgBox1.Size = new System.Drawing.Size(441, 200);
            this.ucMsgBox1.TabIndex = 10;
            this.ucMsgBox1.Visible = false;
            // 
            // ucMenu1
            // 
            this.ucMenu1.CausesValidation = false;
            this.ucMenu1.Location = new System.Drawing.Point(295, 90);
            this.ucMenu1.Name = "ucMenu1";
            this.ucMenu1.Size = new System.Drawing.Size(441, 200);
            this.ucMenu1.TabIndex = 9;
            this.ucMenu1.Visible = false;
            // 
            // ucInput1
            // 
            this.ucInput1.CausesValidation = false;
            this.ucInput1.Location = new System.Drawing.Point(295, 90);
            this.ucInput1.Name = "ucInput1";
            this.ucInput1.Size = new System.Drawing.Size(441, 200);
            this.ucInput1.TabIndex = 8;
            this.ucInput1.Visible = false;
            // 
            // ucWait1
            // 
            this.ucWait1.CausesValidation = false;
            this.ucWait1.Location = new System.Drawing.Point(295, 90);
            this.ucWait1.Name = "ucWait1";
            this.ucWait1.Size = new System.Drawing.Size(441, 200);
            this.ucWait1.TabIndex = 7;
            this.ucWait1.Visible = false;
            // 
            // ucQrCode1
            // 
            this.ucQrCode1.CausesValidation = false;
            this.ucQrCode1.Location = new System.Drawing.Point(295, 90);
            this.ucQrCode1.Name = "ucQrCode1";
            this.ucQrCode1.Size = new System.Drawing.Size(441, 200);
            this.ucQrCode1.TabIndex = 6;
            this.ucQrCode1.Visible = false;
            // 
            // frmTef
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CausesValidation = false;
            this.ClientSize = new System.Drawing.Size(745, 450);
            this.ControlBox = false;
            this.Controls.Add(this.ucMsgBox1);
            this.Controls.Add(this.ucMenu1);
            this.Controls.Add(this.ucInput1);
            this.Controls.Add(this.ucWait1);
            this.Controls.Add(this.ucQrCode1);
            this.Controls.Add(this.lblCaption);
            this.Controls.Add(this.btnConfirmar);
            this.Controls.Add(this.btnVoltar);
            this.Controls.Add(this.btnCancelar);
            this.Controls.Add(this.lblValor);
            this.Controls.Add(this.imgIntegradora);
            this.Controls.Add(this.imgTef);
            this.Controls.Add(this.btnImprimir);
            this.Controls.Add(this.btnSim);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnNao);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmTef";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "{caption}";
            this.Shown += new System.EventHandler(this.frmTef_Shown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmTef_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.imgTef)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgIntegradora)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.PictureBox imgTef;
        private System.Windows.Forms.PictureBox imgIntegradora;
        private System.Windows.Forms.Label lblValor;
        private System.Windows.Forms.Button btnCancelar;
        private System.Windows.Forms.Button btnVoltar;
        private System.Windows.Forms.Button btnConfirmar;
        private System.Windows.Forms.Label lblCaption;
        public ucMsgBox ucMsgBox1;
        public ucInput ucInput1;
        public ucMenu ucMenu1;
        public ucQrCode ucQrCode1;
        public ucWait ucWait1;
        public System.Windows.Forms.Button btnOk;
        public System.Windows.Forms.Button btnNao;
        public System.Windows.Forms.Button btnSim;
        public System.Windows.Forms.Button btnImprimir;
        private System.Windows.Forms.Timer timer1;
    }
}
