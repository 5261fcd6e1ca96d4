/*
 * Name and version pair, both strings, so the version is kept as text and any comparison of it is
 * textual.
 */
namespace FenteDex.BaseModels.Sistema.Proxy
{
    public partial class AssemblyVersion
    {
        private string _name;
        public string Name
        {
            get { return this._name; }
            set { this._name = value; }
        }

        private string _version;
        public string Version
        {
            get { return this._version; }
            set { this._version = value; }
        }
    }
}
