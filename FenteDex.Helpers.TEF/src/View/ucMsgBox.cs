using System.Windows.Forms;

namespace FenteDex.Helpers.Tef.View
{
    /// <summary>
    /// Information and confirmation text of frmTef; the answer comes from the form's buttons.
    /// </summary>
    public partial class ucMsgBox : UserControl
    {
        public ucMsgBox()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.txtBoxMessage = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // txtBoxMessage
            // 
            this.txtBoxMessage.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtBoxMessage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtBoxMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 15F, System.Drawing.FontStyle.Bold);
            this.txtBoxMessage.Multiline = true;
            this.txtBoxMessage.Name = "txtBoxMessage";
            this.txtBoxMessage.ReadOnly = true;
            this.txtBoxMessage.TabStop = false;
            this.txtBoxMessage.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // ucMsgBox
            // 
            this.Controls.Add(this.txtBoxMessage);
            this.Name = "ucMsgBox";
            this.Size = new System.Drawing.Size(441, 200);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Read-only and out of the tab order, so focus lands on the form's buttons.
        /// </summary>
        public System.Windows.Forms.TextBox txtBoxMessage;
    }
}
