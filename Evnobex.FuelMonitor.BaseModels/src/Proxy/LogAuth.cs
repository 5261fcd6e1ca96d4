/*
 * Carries a password and an optional Date; Nullable<DateTime> is the same type as DateTime?.
 */
using System;

namespace Evnobex.FuelMonitor.BaseModels.Proxy
{
    public class LogAuth
    {
        public string    Password { get; set; }
        public Nullable<DateTime> Date { get; set; }
    }
}
