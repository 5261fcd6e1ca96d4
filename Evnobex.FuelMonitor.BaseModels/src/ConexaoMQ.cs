/*
 * Records one message-queue client connection keyed by a string Id, with the client id, its type
 * and the DataAdd time.
 */
using System;

using FenteDex.Library.BaseObjects;

namespace Evnobex.FuelMonitor.BaseModels
{
    public class ConexaoMQ : EntityBase
    {
        public string    Id { get; set; }
        public string    ClienteId { get; set; }
        public string    ClienteTipo { get; set; }
        public DateTime  DataAdd { get; set; }
    }
}
