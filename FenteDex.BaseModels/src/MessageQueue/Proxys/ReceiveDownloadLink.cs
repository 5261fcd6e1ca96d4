/*
 * Carries a file id, an extension and data as three strings, with no binary field.
 */
#region Using Directives


#endregion

namespace FenteDex.BaseModels.MessageQueue.Proxys
{
    public class ReceiveDownloadLink
    {
        #region Properties

        public string Data { get; set; }
        public string FileExtension { get; set; }
        public string FileId { get; set; }

        #endregion
    }
}
