/*
 * Stores a dynamic window: one overall limit shared among several named sliding windows, with each
 * window's share recomputed as windows appear and expire. Serialize and Deserialize turn it into a
 * compact JSON form and back, storing counter timestamps relative to the earliest one.
 * TryIncrementCounter and ExpireWindows first drop windows whose counter at the given timestamp is
 * zero, then call Rebalance, which spreads the limit across the remaining windows and pushes each
 * share into its SlidingWindow through UpdateSettings. GetNextWindowDelay then reports how long a
 * window id must wait.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Hangfire.Throttling
{
    internal sealed class DynamicWindow
    {
        public DynamicWindow(
            int? limit,
            int windowIntervalInSeconds,
            int bucketIntervalInSeconds,
            int? maxWindowCount,
            int minWindowSize,
            int maxWindowSize,
            Dictionary<string, SlidingWindow> windows)
        {
            Limit = limit;
            WindowIntervalInSeconds = windowIntervalInSeconds;
            BucketIntervalInSeconds = bucketIntervalInSeconds;
            MaxWindowCount = maxWindowCount;
            MinWindowSize = minWindowSize;
            MaxWindowSize = maxWindowSize;

            Windows = windows;
        }

        public int? Limit { get; set; }
        public int WindowIntervalInSeconds { get; set; }
        public int BucketIntervalInSeconds { get; set; }
        public int? MaxWindowCount { get; set; }
        public int MinWindowSize { get; set; }
        public int MaxWindowSize { get; set; }

        /// <summary>
        /// The dictionary given to the constructor is held by reference, so the additions and
        /// removals made by TryIncrementCounter and ExpireWindows show up in the caller's
        /// dictionary too.
        /// </summary>
        public Dictionary<string, SlidingWindow> Windows { get; }

        public string Serialize()
        {
            var packed = new PackedDynamicWindow
            {
                Limit = Limit,
                WindowIntervalInSeconds = WindowIntervalInSeconds,
                BucketIntervalInSeconds = BucketIntervalInSeconds,
                MaxWindowSize = MaxWindowSize,
                MaxWindowCount = MaxWindowCount,
                MinWindowSize = MinWindowSize
            };

            // An empty Windows leaves both Timestamp and PackedWindows null, so the "t" and "w"
            // keys are left out of the JSON.
            if (Windows.Count > 0)
            {
                var hasCounters = Windows.SelectMany(x => x.Value.Counters).Any();
                if (hasCounters)
                {
                    packed.Timestamp = Windows.SelectMany(x => x.Value.Counters).Min(x => x.Key);
                }

                var windows = new Dictionary<string, Dictionary<long, int>>();
                foreach (var window in Windows)
                {
                    if (window.Value.Counters.Count > 0)
                    {
                        var counters = new Dictionary<long, int>();
                        foreach (var kvp in window.Value.Counters)
                        {
                            // Keys are stored as offsets from the base. For example, counters at
                            // 1000 and 1010 with base 1000 are written as 0 and 10.
                            counters.Add(kvp.Key - packed.Timestamp.Value, kvp.Value);
                        }

                        windows.Add(window.Key, counters);
                    }
                }

                // Windows with no counters are not written, and the "w" key is omitted when no
                // window has any.
                if (windows.Count > 0)
                {
                    packed.PackedWindows = windows;
                }
            }

            return SerializationHelper.Serialize(packed);
        }

        public static DynamicWindow Deserialize(string value)
        {
            var packed = SerializationHelper.Deserialize<PackedDynamicWindow>(value);
            // A null result from the helper is passed on as null, and no DynamicWindow is built.
            if (packed == null)
            {
                return null;
            }

            var windows = new Dictionary<string, SlidingWindow>();

            // Counters are restored only when both the windows and the base timestamp were stored.
            // Otherwise the window set starts empty.
            if (packed.PackedWindows != null && packed.Timestamp.HasValue)
            {
                foreach (var window in packed.PackedWindows)
                {
                    // Each restored window starts with a limit of 1. Rebalance replaces that limit
                    // through UpdateSettings on the next TryIncrementCounter or ExpireWindows
                    // call.
                    var counters = new SlidingWindow(1, packed.WindowIntervalInSeconds, packed.BucketIntervalInSeconds);
                    foreach (var kvp in window.Value)
                    {
                        counters.Counters.Add(packed.Timestamp.Value + kvp.Key, kvp.Value);
                    }

                    if (counters.Counters.Count > 0)
                    {
                        windows.Add(window.Key, counters);
                    }
                }
            }

            // When the stored sizes are absent, MinWindowSize defaults to 1 and MaxWindowSize
            // falls back to Limit, then to int.MaxValue.
            return new DynamicWindow(
                packed.Limit,
                packed.WindowIntervalInSeconds,
                packed.BucketIntervalInSeconds,
                packed.MaxWindowCount,
                packed.MinWindowSize ?? 1,
                packed.MaxWindowSize ?? packed.Limit ?? int.MaxValue,
                windows);
        }

        public bool TryIncrementCounter(string windowId, long timestamp)
        {
            // Expired windows are collected first and removed afterwards, because removing entries
            // from a Dictionary while enumerating it throws.
            var expiredWindows = new HashSet<string>();
            foreach (var window in Windows)
            {
                window.Value.RemoveOldCounters(timestamp);
                if (window.Value.GetCounter(timestamp) == 0)
                {
                    expiredWindows.Add(window.Key);
                }
            }

            foreach (var expiredWindow in expiredWindows)
            {
                Windows.Remove(expiredWindow);
            }

            if (!Windows.TryGetValue(windowId, out var currentWindow))
            {
                // A new window id is refused once MaxWindowCount windows exist. Windows that
                // expired above have already been removed, so they do not count toward that total.
                if (MaxWindowCount.HasValue)
                {
                    if (Windows.Count >= MaxWindowCount.Value)
                    {
                        return false;
                    }
                }

                Windows.Add(windowId, currentWindow = new SlidingWindow(0, WindowIntervalInSeconds, BucketIntervalInSeconds));
            }

            // The current window is added before rebalancing, so it receives its share of Limit
            // before its counter is incremented.
            Rebalance();

            return currentWindow.TryIncrementCounter(timestamp);
        }

        public void ExpireWindows(long timestamp)
        {
            var expiredWindows = new HashSet<string>();
            foreach (var window in Windows)
            {
                window.Value.RemoveOldCounters(timestamp);
                if (window.Value.GetCounter(timestamp) == 0)
                {
                    expiredWindows.Add(window.Key);
                }
            }

            foreach (var expiredWindow in expiredWindows)
            {
                Windows.Remove(expiredWindow);
            }

            Rebalance();
        }

        private void Rebalance()
        {
            if (Windows.Count == 0)
            {
                return;
            }

            // Each window first gets Limit divided by the window count, rounded down, and never
            // less than MinWindowSize. For example, Limit 10 with 3 windows gives 3 each, and the
            // leftover 1 goes out in the loop below, ending as 4, 3, 3.
            var defaultQuota = (int)Math.Floor((double)(Limit ?? int.MaxValue) / Windows.Count);
            defaultQuota = defaultQuota < MinWindowSize ? MinWindowSize : defaultQuota;

            var remainder = Limit ?? int.MaxValue;

            var tmp = new Dictionary<string, ValueHolder>();
            foreach (var window in Windows)
            {
                // Once remainder runs short, a window gets only what is left. For example, Limit
                // 10, MinWindowSize 5 and 3 windows give 5, 5 and 0.
                var defaultValue = remainder - defaultQuota >= 0 ? defaultQuota : remainder;
                defaultValue = Math.Min(defaultValue, MaxWindowSize);

                tmp.Add(window.Key, new ValueHolder { Value = defaultValue });

                remainder -= defaultValue;
            }
            
            // With no Limit this is null, the comparison below is false, and nothing extra is
            // handed out.
            var unallocated = Limit - tmp.Sum(x => x.Value.Value);
            // Extra units go out one at a time, in enumeration order, to windows below
            // MaxWindowSize.
            while (unallocated > 0)
            {
                var add = false;
                foreach (var window in tmp)
                {
                    if (window.Value.Value < MaxWindowSize)
                    {
                        window.Value.Value += 1;
                        unallocated -= 1;
                        add = true;
                    }

                    if (unallocated == 0)
                    {
                        break;
                    }
                }

                // The loop stops when a full pass finds every window already at MaxWindowSize,
                // leaving any remainder unallocated.
                if (!add)
                {
                    break;
                }
            }

            foreach (var window in tmp)
            {
                Windows[window.Key].UpdateSettings(window.Value.Value, WindowIntervalInSeconds, BucketIntervalInSeconds);
            }
        }

        public TimeSpan GetNextWindowDelay(string windowId, long timestamp)
        {
            // An unknown window id gets zero delay.
            return !Windows.TryGetValue(windowId, out var window)
                ? TimeSpan.Zero
                : window.GetNextWindowDelay(timestamp);
        }

        /// <summary>
        /// This is the JSON shape written by Serialize. Members marked NullValueHandling.Ignore are
        /// omitted when they are null.
        /// </summary>
        internal sealed class PackedDynamicWindow
        {
            [JsonProperty(PropertyName = "l")]
            public int? Limit { get; set; }

            [JsonProperty(PropertyName = "i")]
            public int WindowIntervalInSeconds { get; set; }

            [JsonProperty(PropertyName = "b")]
            public int BucketIntervalInSeconds { get; set; }

            [JsonProperty(PropertyName = "t", NullValueHandling = NullValueHandling.Ignore)]
            public long? Timestamp { get; set; }

            [JsonProperty(PropertyName = "maxc", NullValueHandling = NullValueHandling.Ignore)]
            public int? MaxWindowCount { get; set; }

            [JsonProperty(PropertyName = "maxs", NullValueHandling = NullValueHandling.Ignore)]
            public int? MinWindowSize { get; set; }

            [JsonProperty(PropertyName = "mins", NullValueHandling = NullValueHandling.Ignore)]
            public int? MaxWindowSize { get; set; }

            [JsonProperty(PropertyName = "w", NullValueHandling = NullValueHandling.Ignore)]
            public Dictionary<string, Dictionary<long, int>> PackedWindows { get; set; }
        }

        private class ValueHolder
        {
            public int Value { get; set; }
        }
    }
}
