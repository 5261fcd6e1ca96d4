/*
 * Portal section of AppConfig, holding a single HoldingId string.
 */
namespace FenteDex.Library.DataObjects.Config
{
    public class PortalConfig
    {
        public string HoldingId { get; set; }
    }
}
