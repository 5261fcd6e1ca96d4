/*
 * ConexaoSignalR stores one connection Id with its client key, client type and the time it was
 * added.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Sistema
{
    public class ConexaoSignalR : EntityBase
    {
        public string Id { get; set; }
        public string ClienteId { get; set; }
        public string ClienteTipo { get; set; }
        public DateTime DataAdd { get; set; }
    }
}
