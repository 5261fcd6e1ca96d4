using System;

namespace Hangfire.Throttling
{
    /// <summary>
    /// Represents the options used to create or update a sliding window.
    /// </summary>
    /// <remarks>
    /// These object is mutable and is not thread safe.
    /// </remarks>
    public class SlidingWindowOptions
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SlidingWindowOptions"/> class.
        /// </summary>
        /// <param name="limit">Maximum number of jobs that are allowed to run in parallel.</param>
        /// <param name="interval">The time window that given number of jobs are allowed to run within.</param>
        /// <param name="buckets">The number of windows to divide the time window in bucket intervals. The total window interval should be divisible by this number.</param>
        /// <exception cref="ArgumentOutOfRangeException">Given limit value is not a positive number or the interval value is smaller than 1 second.</exception>
        public SlidingWindowOptions(int limit, TimeSpan interval, int buckets)
            : this(limit, interval, buckets, null)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="SlidingWindowOptions"/> class.
        /// </summary>
        /// <param name="limit">Maximum number of jobs that are allowed to run in parallel.</param>
        /// <param name="interval">The time window that given number of jobs are allowed to run within.</param>
        /// <param name="buckets">The number of windows to divide the time window in bucket intervals. The total window interval should be divisible by this number.</param>
        /// <param name="description">A custom description for the sliding window.</param>
        /// <exception cref="ArgumentOutOfRangeException">Given limit value is not a positive number or the interval value is smaller than 1 second.</exception>
        public SlidingWindowOptions(int limit, TimeSpan interval, int buckets, string description)
        {
            // Limit is the job count across the whole window, summed over all buckets.
            if (limit <= 0) throw new ArgumentOutOfRangeException(nameof(limit), "The limit value of a sliding window must be a positive number.");
            // Truncated whole seconds are used; sub-second intervals fail.
            if ((long)interval.TotalSeconds < 1) throw new ArgumentOutOfRangeException(nameof(interval), "Interval of a sliding window must be greater than or equal to 1 second.");
            // Checked first so the modulo below never divides by zero.
            if (buckets < 1) throw new ArgumentOutOfRangeException(nameof(buckets), "The number of buckets should be greater or equal to 1.");
            // Example: 60 seconds with 6 buckets gives 10-second buckets; 60 with 7 is rejected.
            if ((long)interval.TotalSeconds % buckets != 0) throw new ArgumentOutOfRangeException(nameof(buckets), "Interval in seconds of a sliding window  must be divisible by the bucket count.");

            Limit = limit;
            Interval = interval;
            Buckets = buckets;
            Description = description;
        }

        /// <summary>
        /// Gets maximum number of jobs that are allowed to run within the given interval.
        /// </summary>
        public int Limit { get; }

        /// <summary>
        /// Gets the time window that given number of jobs are allowed to run within.
        /// </summary>
        public TimeSpan Interval { get; }

        /// <summary>
        /// Gets the number of windows to divide the time window in bucket intervals.
        /// </summary>
        public int Buckets { get; }

        /// <summary>
        /// Gets or sets a custom description for this sliding window.
        /// </summary>
        public string Description { get; set; }
    }
}
