using System;

namespace FenteDex.Library.DataObjects.Config
{
    /// <summary>
    /// Holds raw strings only: nothing here splits PublisherId on commas, counts its entries or
    /// checks Modo against a set of values.
    /// </summary>
    public class IntegracaoConfig
    {
        /// <summary>
        /// Mesma chave do ChaveAutorizacao do Subscriber enviado pelo Publisher designado.
        /// </summary>
        public string ChaveAutorizacao { get; set; }

        /// <summary>
        /// Id do Publisher que não deve passar pela balanceador.
        /// </summary>
        public string DirectPublisherId { get; set; }

        /// <summary>
        /// Inicialização do Subscriber por ClientId ou TenantId (normalmente o Id da Holding) permitido no Version 2.
        /// </summary>
        public string Modo { get; set; }

        /// <summary>
        /// Chaves do(s) Publisher onde se faz Post/Put. Separados por virgula com máximo de 5 Publishers.
        /// </summary>
        public string PublisherId { get; set; }

        /// <summary>
        /// Id do Grupo lógico do Subscriber.
        /// </summary>
        public string SubscriberId { get; set; }

        /// <summary>
        /// Tipo do Subscriber.
        /// </summary>
        public string Tipo { get; set; }

        /// <summary>
        /// Query Filters para envio aos Publisher para consulta.
        /// </summary>
        public string QueryFilters { get; set; }
    }
}
