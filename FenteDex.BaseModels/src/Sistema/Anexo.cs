/*
 * Anexo holds one attachment with its content both as text and as bytes, tied to its owner only
 * through the Origem and OrigemId strings.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Sistema
{
    public class Anexo : EntityBase
    {
        public long Id { get; set; }
        public string Conteudo { get; set; }
        public byte[] ConteudoBytes { get; set; }
        public DateTime DataHora { get; set; }
        public string Nome { get; set; }
        public string Origem { get; set; }
        public string OrigemId { get; set; }
        public string Tipo { get; set; }
    }
}
