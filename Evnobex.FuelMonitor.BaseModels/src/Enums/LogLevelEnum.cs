/*
 * Defines the severities used by LogSource.Level.
 */
namespace Evnobex.FuelMonitor.BaseModels.Enums
{
    /// <summary>
    /// Values start at 1, so a default-initialised enum value of 0 matches none of them.
    /// </summary>
    public enum LogLevelEnum
    {
        INFO = 1,
        ERROR = 2,
        WARN = 3,
    }
}
