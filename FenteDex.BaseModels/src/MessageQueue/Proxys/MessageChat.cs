/*
 * Chat message text, with the sender and receiver user ids held as strings.
 */
namespace FenteDex.BaseModels.MessageQueue.Proxys
{
    public class MessageChat
    {
        public string Message { get; set; }
        public string UserReceivedId { get; set; }
        public string UserSenderId { get; set; }
    }
}
