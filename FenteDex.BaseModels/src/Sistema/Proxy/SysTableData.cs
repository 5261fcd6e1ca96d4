/*
 * Holds a data result as JSON text and as XML text in two separate strings; setting one does not
 * fill the other.
 */
namespace FenteDex.BaseModels.Sistema.Proxy
{
    public partial class SysTableData
    {
        private string _getDataJsonResult;
        public string GetDataJsonResult
        {
            get { return this._getDataJsonResult; }
            set { this._getDataJsonResult = value; }
        }

        private string _getDataXmlResult;
        public string GetDataXmlResult
        {
            get { return this._getDataXmlResult; }
            set { this._getDataXmlResult = value; }
        }
    }
}
