using System.Windows.Forms.Design;

namespace FenteDex.Helpers.Tef.View
{
    /// <summary>
    /// Design-time designer named by TSTextBox's Designer attribute; nothing uses it at run time.
    /// </summary>
    internal class TSTextBoxActionListCollection : ControlDesigner
    {
    }
}
