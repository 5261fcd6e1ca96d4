/*
 * Counts jobs admitted in interval-aligned time windows and persists that state as compact JSON. A
 * window starts at the timestamp rounded down to a multiple of the interval. TryIncrementCounter
 * resets the counter when a later window begins and admits a job only while the counter is below
 * the limit. GetNextWindowDelay tells a rejected caller how many seconds remain until the next
 * window.
 */
using System;
using Newtonsoft.Json;

namespace Hangfire.Throttling
{
    internal sealed class FixedWindow
    {
        public FixedWindow(int limit, int intervalInSeconds)
            : this(limit, intervalInSeconds, 0, 0)
        { }

        /// <summary>
        /// Used when reading stored JSON; w and c are left out when they are zero, so those
        /// parameters then receive 0.
        /// </summary>
        [JsonConstructor]
        public FixedWindow(
            int limit,
            int intervalInSeconds,
            long activeWindow,
            int counter)
        {
            this.Limit = limit;
            this.IntervalInSeconds = intervalInSeconds;
            this.ActiveWindow = activeWindow;
            this.Counter = counter;
        }

        [JsonProperty(PropertyName = "l")]
        public int Limit { get; private set; }

        [JsonProperty(PropertyName = "i")]
        public int IntervalInSeconds { get; private set; }

        [JsonProperty(PropertyName = "w", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public long ActiveWindow { get; private set; }

        [JsonProperty(PropertyName = "c", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int Counter { get; private set; }

        public string Serialize()
        {
            return SerializationHelper.Serialize(this);
        }

        public static FixedWindow Deserialize(string value)
        {
            return SerializationHelper.Deserialize<FixedWindow>(value);
        }

        public bool TryIncrementCounter(long timestamp)
        {
            var window = GetWindow(timestamp);
            if (window > ActiveWindow)
            {
                ActiveWindow = window;
                Counter = 0;
            }

            if (Counter >= Limit)
            {
                return false;
            }

            Counter++;
            return true;
        }

        public void UpdateSettings(int limit, int intervalInSeconds)
        {
            var oldInterval = IntervalInSeconds;

            Limit = limit;
            IntervalInSeconds = intervalInSeconds;

            if (IntervalInSeconds != oldInterval && ActiveWindow != 0)
            {
                // Realigns the active window to the new interval by taking the window that holds
                // the last second of the old one; e.g. old 60, new 30, ActiveWindow 120 gives
                // GetWindow(179) = 150, and Counter is kept.
                ActiveWindow = GetWindow(ActiveWindow + oldInterval - 1);
            }
        }

        public long GetCurrent(long timestamp)
        {
            var window = GetWindow(timestamp);
            if (ActiveWindow == window)
            {
                return Counter;
            }

            // Any other window, earlier or later, reports zero.
            return 0;
        }

        public TimeSpan GetNextWindowDelay(long timestamp)
        {
            // E.g. interval 60, timestamp 125: window 120, delay 120 + 60 - 125 = 55 seconds.
            return TimeSpan.FromSeconds(GetWindow(timestamp) + IntervalInSeconds - timestamp);
        }

        private long GetWindow(long timestamp)
        {
            return timestamp - (timestamp % IntervalInSeconds);
        }
    }
}
