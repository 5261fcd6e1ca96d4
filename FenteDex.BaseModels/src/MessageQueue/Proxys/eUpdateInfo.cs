/*
 * Two members with implicit values: Server is 0, and so the default, and Client is 1.
 */
namespace FenteDex.BaseModels.MessageQueue.Proxys
{
    public enum eUpdateInfo
    {
        Server,
        Client
    }
}
