/*
 * ConciliadoraCartao holds a reconciliation provider's name, service URL and access keys, and two
 * collections of Cartao.
 */
using System.Collections.Generic;
using FenteDex.BaseModels.Financeiro;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Sistema
{
    public class ConciliadoraCartao : EntityBase
    {
        public int Id { get; set; }
        /// <summary>
        /// CartoesVinculados is a plain List, while Cartoes is a virtual collection; both hold
        /// Cartao.
        /// </summary>
        public List<Cartao> CartoesVinculados { get; set; }
        public string ChaveAcessoRefoId { get; set; }
        public string ChaveSecretaAPIKey { get; set; }
        public bool Desativado { get; set; }
        public string Nome { get; set; }
        public string UrlWebService { get; set; }
        public virtual ICollection<Cartao> Cartoes { get; set; }
    }
}
