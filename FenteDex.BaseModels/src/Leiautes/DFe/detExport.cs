namespace FenteDex.BaseModels.Leiautes.DFe
{
    /// <summary>
    /// No Serializable attribute, unlike most groups here; XmlSerializer does not need it.
    /// </summary>
    public class detExport
    {
        /// <summary>
        /// Número do ato concessório de Drawback
        /// </summary>
        public string nDraw
        {
            get;
            set;
        }

        /// <summary>
        ///  grupo de informações de Drawback
        /// </summary>
        public exportInd exportInd
        {
            get;
            set;
        }
    }
}
