namespace FenteDex.Library.DataObjects.DataTrack
{
    /// <summary>
    /// PublisherId and QueryFilters are plain strings with no parsing here; they mirror the same
    /// fields in IntegracaoConfig.
    /// </summary>
    public class SubscriberInfo
    {
        /// <summary>
        /// Grupo lógico do Subscriber
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Chave de autorização para o Subscriber
        /// </summary>
        public string ChaveAutorizacao { get; set; }

        /// <summary>
        /// Conectar em um ou mais Publishers
        /// </summary>
        public string PublisherId { get; set; }

        /// <summary>
        /// Query Filters para envio aos Publisher para consulta.
        /// </summary>
        public string QueryFilters { get; set; }

        /// <summary>
        /// Código do Tenant do Subscriber
        /// </summary>
        public string TenantId { get; set; }

        /// <summary>
        /// Tipo do Subscriber
        /// </summary>
        public string Tipo { get; set; }
    }
}
