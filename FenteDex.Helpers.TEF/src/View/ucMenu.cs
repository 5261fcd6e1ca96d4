using System.Windows.Forms;

namespace FenteDex.Helpers.Tef.View
{
    /// <summary>
    /// Menu options of a SiTef step; the selected item is the answer. Keys go on to frmTef.
    /// </summary>
    public partial class ucMenu : UserControl
    {
        /// <summary>
        /// Raised for every key pressed in lstOpcoes. frmTef subscribes its shortcut handler so
        /// Return confirms the selected option.
        /// </summary>
        public new event KeyEventHandler OnKeyDown;

        public ucMenu()
        {
            InitializeComponent();
        }

        private void lstOpcoes_KeyDown(object sender, KeyEventArgs e)
        {
            OnKeyDown?.Invoke(sender, e);
        }

        private void InitializeComponent()
        {
            this.lstOpcoes = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // lstOpcoes
            // 
            this.lstOpcoes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstOpcoes.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F);
            this.lstOpcoes.Name = "lstOpcoes";
            this.lstOpcoes.TabIndex = 0;
            this.lstOpcoes.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lstOpcoes_KeyDown);
            // 
            // ucMenu
            // 
            this.Controls.Add(this.lstOpcoes);
            this.Name = "ucMenu";
            this.Size = new System.Drawing.Size(441, 200);
            this.ResumeLayout(false);
        }

        public System.Windows.Forms.ListBox lstOpcoes;
    }
}
