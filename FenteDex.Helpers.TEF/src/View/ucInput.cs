using System.Windows.Forms;

namespace FenteDex.Helpers.Tef.View
{
    /// <summary>
    /// Typed answer (numeric, currency or text) of a SiTef step. Keys go on to frmTef.
    /// </summary>
    public partial class ucInput : UserControl
    {
        /// <summary>
        /// Raised for every key pressed in txtInput. frmTef subscribes its shortcut handler so
        /// Return, Escape and F3 work while typing.
        /// </summary>
        public new event KeyEventHandler OnKeyDown;

        public ucInput()
        {
            InitializeComponent();
        }

        private void txtInput_KeyDown(object sender, KeyEventArgs e)
        {
            OnKeyDown?.Invoke(sender, e);
        }

        private void InitializeComponent()
        {
            this.txtInput = new FenteDex.Helpers.Tef.View.TSTextBox();
            this.SuspendLayout();
            // 
            // txtInput
            // 
            this.txtInput.Font = new System.Drawing.Font("Microsoft Sans Serif", 20F, System.Drawing.FontStyle.Bold);
            this.txtInput.Location = new System.Drawing.Point(10, 80);
            this.txtInput.Name = "txtInput";
            this.txtInput.Size = new System.Drawing.Size(421, 38);
            this.txtInput.TabIndex = 0;
            this.txtInput.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtInput.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtInput_KeyDown);
            // 
            // ucInput
            // 
            this.Controls.Add(this.txtInput);
            this.Name = "ucInput";
            this.Size = new System.Drawing.Size(441, 200);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public FenteDex.Helpers.Tef.View.TSTextBox txtInput;
    }
}
