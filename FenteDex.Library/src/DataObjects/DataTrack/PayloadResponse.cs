namespace FenteDex.Library.DataObjects.DataTrack
{
    /// <summary>
    /// Id is an int here, narrower than the long PayloadMessage.Id, so larger values do not fit.
    /// </summary>
    public class PayloadResponse
    {
        /// <summary>
        /// Id para envio direct pelo Publisher.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Número maximo de vezes que um Subscriber pode Pegar a mensagem em Localidade e carregar o informativo.
        /// </summary>
        public int Quantidade { get; set; }

        /// <summary>
        /// Status de sucesso ou falha do envio.
        /// </summary>
        public string Status { get; set; }
    }
}
