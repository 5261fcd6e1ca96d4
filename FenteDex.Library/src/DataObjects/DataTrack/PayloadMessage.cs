using System;
using System.ComponentModel.DataAnnotations;

namespace FenteDex.Library.DataObjects.DataTrack
{
    /// <summary>
    /// Informações do conteúdo da Queue/Hub.
    /// </summary>
    public class PayloadMessage
    {
        /// <summary>
        /// Correlationid.
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// Ação responsável.
        /// </summary>
        public string Action { get; set; }

        /// <summary>
        /// Data informada na primeira mensagem.
        /// </summary>
        public DateTime DataCriacao { get; set; }

        /// <summary>
        /// Data informada na primeira mensagem.
        /// </summary>
        public DateTime? DataInicio { get; set; }

        /// <summary>
        /// Data informada na última mensagem.
        /// </summary>
        public DateTime? DataFim { get; set; }

        /// <summary>
        /// Dados enviados.
        /// </summary>
        [MaxLength(2147483647)]
        public string Dados { get; set; }

        /// <summary>
        /// Destino.
        /// </summary>
        public string Destino { get; set; }

        /// <summary>
        /// Forma do envio Envio/Informativo
        /// </summary>
        public string Direcao { get; set; }

        /// <summary>
        /// Posição atual da mensagem na contagem total do envio.
        /// </summary>
        public int ProximaCarga { get; set; }

        /// <summary>
        /// Id um versionamento.
        /// </summary>
        public string WhoId { get; set; }
    }
}
