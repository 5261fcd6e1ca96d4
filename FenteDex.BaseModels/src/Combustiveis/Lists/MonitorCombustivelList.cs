/*
 * Row type extending ListBase for a fuel monitor keyed by a Guid, with client, description,
 * address, type and a Desativado flag.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Combustiveis.Lists
{
    public class MonitorCombustivelList : ListBase
    {
        public Guid Id { get; set; }
        public string Client { get; set; }
        public string ClientId { get; set; }
        public bool Desativado { get; set; }
        public string Descricao { get; set; }
        public string Endereco { get; set; }
        public string Tipo { get; set; }
    }
}
