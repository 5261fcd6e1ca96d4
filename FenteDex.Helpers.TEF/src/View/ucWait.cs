using System.Windows.Forms;

namespace FenteDex.Helpers.Tef.View
{
    /// <summary>
    /// Wait panel of frmTef: the loader image and the message of the current step.
    /// </summary>
    public partial class ucWait : UserControl
    {
        public ucWait()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Adding the label first lets the Top-docked loader take its 100 pixels before the Fill
        /// label takes the rest.
        /// </summary>
        private void InitializeComponent()
        {
            this.pctLoader = new System.Windows.Forms.PictureBox();
            this.lblAguarde = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pctLoader)).BeginInit();
            this.SuspendLayout();
            // 
            // pctLoader
            // 
            this.pctLoader.Dock = System.Windows.Forms.DockStyle.Top;
            this.pctLoader.Image = global::FenteDex.Helpers.Tef.Properties.Resources.img_loader;
            this.pctLoader.Name = "pctLoader";
            this.pctLoader.Size = new System.Drawing.Size(441, 100);
            this.pctLoader.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pctLoader.TabStop = false;
            // 
            // lblAguarde
            // 
            this.lblAguarde.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblAguarde.Font = new System.Drawing.Font("Microsoft Sans Serif", 15F, System.Drawing.FontStyle.Bold);
            this.lblAguarde.Name = "lblAguarde";
            this.lblAguarde.Text = "Aguarde...";
            this.lblAguarde.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ucWait
            // 
            this.Controls.Add(this.lblAguarde);
            this.Controls.Add(this.pctLoader);
            this.Name = "ucWait";
            this.Size = new System.Drawing.Size(441, 200);
            ((System.ComponentModel.ISupportInitialize)(this.pctLoader)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.PictureBox pctLoader;
        public System.Windows.Forms.Label lblAguarde;
    }
}
