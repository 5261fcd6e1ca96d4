/*
 * List row for an API client: id, host name, private and public IP as strings, and a one-character
 * type code, each a field-backed property with no validation.
 */
namespace FenteDex.BaseModels.Sistema.Lists
{
    using FenteDex.Library.BaseObjects;

    public partial class ClienteApiList : ListBase
    {
        private string _id;
        public string Id
        {
            get
            {
                return this._id;
            }
            set
            {
                this._id = value;
            }
        }

        private string _hostName;
        public string HostName
        {
            get
            {
                return this._hostName;
            }
            set
            {
                this._hostName = value;
            }
        }

        /// <summary>
        /// Both IP fields are free text; no address format is parsed or checked.
        /// </summary>
        private string _privateIP;
        public string PrivateIP
        {
            get
            {
                return this._privateIP;
            }
            set
            {
                this._privateIP = value;
            }
        }

        private string _publicIP;
        public string PublicIP
        {
            get
            {
                return this._publicIP;
            }
            set
            {
                this._publicIP = value;
            }
        }

        /// <summary>
        /// Tipo is a char, so an unset instance holds the null character rather than null; the
        /// codes it may take are not defined here.
        /// </summary>
        private char _tipo;
        public char Tipo
        {
            get
            {
                return this._tipo;
            }
            set
            {
                this._tipo = value;
            }
        }
    }
}
