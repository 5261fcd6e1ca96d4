/*
 * Declares a hub contract with one asynchronous call that takes an array of MonitorInfo records
 * and yields a bool.
 */
using System.Threading.Tasks;
using Evnobex.FuelMonitor.BaseModels.Proxy;

namespace Evnobex.FuelMonitor.Api.Hub.Interfaces;

public interface IMonitorHub {
	Task<bool> RefreshStatusPista(MonitorInfo[] queryparams);
}
