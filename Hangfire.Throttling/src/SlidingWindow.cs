/*
 * Tracks how many jobs were admitted per bucket inside a sliding time window and persists the
 * counts as compact JSON. Each count is keyed by its bucket's start time in seconds.
 * TryIncrementCounter and GetCounter first prune buckets that fell out of the window and then read
 * the summed Counter, so a job is admitted only while that sum is below Limit. GetNextWindowDelay
 * estimates when the oldest bucket will be pruned, and UpdateSettings regroups existing counts
 * when the bucket size changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Hangfire.Throttling
{
    internal sealed class SlidingWindow
    {
        /// <summary>
        /// JSON shape for storage: t holds the smallest bucket key and c holds each key as an
        /// offset from it, so both are omitted for an empty window.
        /// </summary>
        internal sealed class PackedSlidingWindow
        {
            [JsonProperty(PropertyName = "l")]
            public int Limit { get; set; }

            [JsonProperty(PropertyName = "i")]
            public int WindowIntervalInSeconds { get; set; }

            [JsonProperty(PropertyName = "b")]
            public int BucketIntervalInSeconds { get; set; }

            [JsonProperty(PropertyName = "t", NullValueHandling = NullValueHandling.Ignore)]
            public long? Timestamp { get; set; }

            [JsonProperty(PropertyName = "c", NullValueHandling = NullValueHandling.Ignore)]
            public Dictionary<long, int> Counters { get; set; }
        }

        public SlidingWindow(
            int limit,
            int windowIntervalInSeconds,
            int bucketIntervalInSeconds)
            : this(limit, windowIntervalInSeconds, bucketIntervalInSeconds, new Dictionary<long, int>())
        { }

        public SlidingWindow(
            int limit,
            int windowIntervalInSeconds,
            int bucketIntervalInSeconds,
            Dictionary<long, int> counters)
        {
            WindowIntervalInSeconds = windowIntervalInSeconds;
            BucketIntervalInSeconds = bucketIntervalInSeconds;
            Limit = limit;
            // Stored as passed and later changed in place.
            Counters = counters;
        }

        public int WindowIntervalInSeconds { get; private set; }

        public int BucketIntervalInSeconds { get; private set; }

        public int Limit { get; private set; }

        public Dictionary<long, int> Counters { get; }

        /// <summary>
        /// Sums every bucket still stored, including stale ones, which is why callers prune first.
        /// </summary>
        public int Counter => Counters.Values.Sum();

        public string Serialize()
        {
            var slidingWindow = new PackedSlidingWindow
            {
                WindowIntervalInSeconds = WindowIntervalInSeconds,
                BucketIntervalInSeconds = BucketIntervalInSeconds,
                Limit = Limit
            };

            if (Counters.Count > 0)
            {
                // E.g. counters {120: 2, 150: 1} are written as t = 120, c = {0: 2, 30: 1}.
                slidingWindow.Timestamp = Counters.Min(x => x.Key);
                slidingWindow.Counters = new Dictionary<long, int>();
                foreach (var j in Counters)
                {
                    slidingWindow.Counters.Add(j.Key - slidingWindow.Timestamp.Value, j.Value);
                }
            }

            return SerializationHelper.Serialize(slidingWindow);
        }

        public static SlidingWindow Deserialize(string value)
        {
            var packedSlidingWindow = SerializationHelper.Deserialize<PackedSlidingWindow>(value);
            if (packedSlidingWindow == null) return null;

            var counters = new Dictionary<long, int>();

            if (packedSlidingWindow.Counters != null)
            {
                // Offsets are restored only when t is present; otherwise the window starts with no
                // counts.
                if (packedSlidingWindow.Timestamp != null)
                {
                    foreach (var j in packedSlidingWindow.Counters)
                    {
                        counters.Add(packedSlidingWindow.Timestamp.Value + j.Key, j.Value);
                    }
                }
            }

            return new SlidingWindow(
                packedSlidingWindow.Limit,
                packedSlidingWindow.WindowIntervalInSeconds,
                packedSlidingWindow.BucketIntervalInSeconds,
                counters);
        }

        public long GetStart(long timestamp)
        {
            if (Counters.Count == 0) return GetBucket(timestamp);
            return Counters.Keys.Min();
        }

        public long GetEnd(long timestamp)
        {
            // The extra bucket matches the pruning rule, which keeps a bucket until the current
            // bucket passes start + window; e.g. window 60, bucket 30, oldest key 120 and
            // timestamp 170 give end 210 and a delay of 40 seconds.
            return GetStart(timestamp) + WindowIntervalInSeconds + BucketIntervalInSeconds;
        }

        public TimeSpan GetNextWindowDelay(long timestamp)
        {
            return TimeSpan.FromSeconds(GetEnd(timestamp) - timestamp);
        }

        public bool TryIncrementCounter(long timestamp)
        {
            // When stored keys lie after timestamp, the job is counted in the latest bucket and
            // pruning is measured from it.
            if (Counters.Keys.Any(key => key > timestamp))
            {
                // Jobs in the future are treated as SLIDING WINDOW(MAX_BUCKET).
                timestamp = Counters.Keys.Max();
            }

            RemoveOldCounters(timestamp);

            if (Counter >= Limit) return false;

            IncreaseBucketCounter(timestamp, 1);

            return true;
        }

        public int GetCounter(long timestamp)
        {
            if (Counters.Keys.Any(key => key > timestamp))
            {
                // Jobs in the future are treated as SLIDING WINDOW(MAX_BUCKET).
                timestamp = Counters.Keys.Max();
            }

            RemoveOldCounters(timestamp);
            return Counter;
        }

        public void UpdateSettings(int limit, int windowIntervalInSeconds, int bucketIntervalInSeconds)
        {
            var oldBucket = BucketIntervalInSeconds;

            Limit = limit;
            WindowIntervalInSeconds = windowIntervalInSeconds;
            BucketIntervalInSeconds = bucketIntervalInSeconds;

            if (BucketIntervalInSeconds != oldBucket)
            {
                // Keys are copied to an array because the loop moves and removes entries.
                foreach (var timestamp in Counters.Keys.ToArray())
                {
                    // Each count moves to the new bucket holding the last second of its old
                    // bucket; e.g. old 30, new 20, key 120 gives GetBucket(149) = 140. Counts that
                    // land on the same new bucket are summed.
                    var newBucket = GetBucket(timestamp + oldBucket - 1);
                    if (newBucket != timestamp)
                    {
                        IncreaseBucketCounter(newBucket, Counters[timestamp]);
                        Counters.Remove(timestamp);
                    }
                }
            }
        }

        public void RemoveOldCounters(long timestamp)
        {
            var bucket = GetBucket(timestamp);
            // Keeps keys at or after bucket - window; e.g. window 60 and timestamp 185 give bucket
            // 180, so 120 stays and 90 is removed.
            Counters.Keys.Where(key => key < bucket - WindowIntervalInSeconds)
                .ToList()
                .ForEach(key => Counters.Remove(key));
        }

        private long GetBucket(long timestamp)
        {
            // Rounds down to a multiple of the bucket size; e.g. bucket 30 and timestamp 185 give
            // 180.
            return timestamp - (timestamp % BucketIntervalInSeconds);
        }

        private void IncreaseBucketCounter(long timestamp, int value)
        {
            var bucket = GetBucket(timestamp);
            Counters[bucket] = Counters.TryGetValue(bucket, out var counter) ? (counter + value) : value;
        }
    }
}
