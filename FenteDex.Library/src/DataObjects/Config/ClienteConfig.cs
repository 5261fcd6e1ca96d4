using System;

namespace FenteDex.Library.DataObjects.Config
{
    public class ClienteConfig
    {
        /// <summary>
        /// Guid do cliente carregado pelo client.
        /// </summary>
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Version { get; set; }
        /// <summary>
        /// ServerCloud is false when the setting is absent.
        /// </summary>
        public bool ServerCloud { get; set; }
    }
}
