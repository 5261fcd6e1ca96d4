using System.Windows.Forms;

namespace FenteDex.Helpers.Tef.View
{
    /// <summary>
    /// QR code the customer reads with the phone (step 50 of the SiTef dialog).
    /// </summary>
    public partial class ucQrCode : UserControl
    {
        public ucQrCode()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.pctQrCode = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pctQrCode)).BeginInit();
            this.SuspendLayout();
            // 
            // pctQrCode
            // 
            this.pctQrCode.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pctQrCode.Name = "pctQrCode";
            this.pctQrCode.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pctQrCode.TabStop = false;
            // 
            // ucQrCode
            // 
            this.Controls.Add(this.pctQrCode);
            this.Name = "ucQrCode";
            this.Size = new System.Drawing.Size(441, 200);
            ((System.ComponentModel.ISupportInitialize)(this.pctQrCode)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Public, so the image is set from outside; Zoom scales it without distorting its
        /// proportions.
        /// </summary>
        public System.Windows.Forms.PictureBox pctQrCode;
    }
}
