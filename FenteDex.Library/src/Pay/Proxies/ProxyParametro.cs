using System.Collections.ObjectModel;

namespace FenteDex.Library.Pay.Proxies
{
    /// <summary>
    /// Settings for one station: the company data, its wallet entries in TechPay, and how it
    /// reaches the network.
    /// </summary>
    public class ProxyParametro
    {
        public ProxyEmpresa Empresa { get; set; }

        /// <summary>
        /// An ObservableCollection, so bound screens see wallet entries as they are added or
        /// removed.
        /// </summary>
        public ObservableCollection<ProxyCarteira> TechPay { get; set; }

        /// <summary>
        /// Informar se o servidor esta em homologação para pagamentos efetuados pela fenteDex
        /// </summary>
        public bool IsHomologacao { get; set; } = false;

        /// <summary>
        /// Informar se a rede tech possui Proxy
        /// </summary>
        public bool IsProxy { get; set; } = false;
        /// <summary>
        /// Proxy Ip por onde esta provendo internet para o posto, Exemplo: http://127.0.0.1:8080/
        /// </summary>
        public string ProxyUrl { get; set; }
        /// <summary>
        /// Propriedade Username do Proxy utilizado
        /// </summary>
        public string ProxyUser { get; set; }
        /// <summary>
        /// Propriedade Password do Proxy utilizado 
        /// </summary>
        public string ProxyPassword { get; set; }
    }
}
