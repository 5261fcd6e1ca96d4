/*
 * Reports whether the user with UserId is online.
 */
namespace FenteDex.BaseModels.MessageQueue.Proxys
{
    public class StatusChat
    {
        public string UserId { get; set; }
        public bool Online { get; set; }
    }
}
