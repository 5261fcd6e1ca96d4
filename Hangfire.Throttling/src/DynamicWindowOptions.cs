using System;

namespace Hangfire.Throttling
{
    /// <summary>
    /// Represents the options used to create or update the dynamic window.
    /// </summary>
    /// <remarks>
    /// These object is mutable and is not thread safe.
    /// </remarks>
    public class DynamicWindowOptions
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DynamicWindowOptions"/> class as the equivalent of a <see cref="Semaphore"/>.
        /// </summary>
        /// <param name="limit">Maximum number of jobs that are allowed to run in parallel.</param>
        /// <param name="interval">The time window that given number of jobs are allowed to run within.</param>
        /// <param name="buckets">The number of windows to divide the time window in bucket intervals. The total window interval should be divisible by this number.</param>
        /// <exception cref="ArgumentOutOfRangeException">Given limit value is not a positive number or the interval value is smaller than 1 second.</exception>
        public DynamicWindowOptions(int limit, TimeSpan interval, int buckets)
            : this(limit, interval, buckets, null)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DynamicWindowOptions"/> class as the equivalent of a <see cref="Semaphore"/>.
        /// </summary>
        /// <param name="limit">Maximum number of jobs that are allowed to run in parallel.</param>
        /// <param name="interval">The time window that given number of jobs are allowed to run within.</param>
        /// <param name="buckets">The number of windows to divide the time window in bucket intervals. The total window interval should be divisible by this number.</param>
        /// <param name="description">A custom description for the dynamic window.</param>
        /// <exception cref="ArgumentOutOfRangeException">Given limit value is not a positive number or the interval value is smaller than 1 second.</exception>
        public DynamicWindowOptions(int limit, TimeSpan interval, int buckets, string description)
            : this(null, interval, buckets, limit, limit, description)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DynamicWindowOptions"/> class.
        /// </summary>
        /// <param name="capacity">Number of jobs to be processed in the given interval window.</param>
        /// <param name="limit">Maximum number of jobs that are allowed to run in parallel.</param>
        /// <param name="interval">The time window that given number of jobs are allowed to run within.</param>
        /// <param name="buckets">The number of windows to divide the time window in bucket intervals. The total window interval should be divisible by this number.</param>
        /// <exception cref="ArgumentOutOfRangeException">Given limit value is not a positive number or the interval value is smaller than 1 second.</exception>
        public DynamicWindowOptions(int capacity, int limit, TimeSpan interval, int buckets)
            : this(capacity, limit, interval, buckets, null)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DynamicWindowOptions"/> class.
        /// </summary>
        /// <param name="capacity">Number of jobs to be processed in the given interval window.</param>
        /// <param name="limit">Maximum number of jobs that are allowed to run in parallel.</param>
        /// <param name="interval">The time window that given number of jobs are allowed to run within.</param>
        /// <param name="buckets">The number of windows to divide the time window in bucket intervals. The total window interval should be divisible by this number.</param>
        /// <param name="description">A custom description for the dynamic window.</param>
        /// <exception cref="ArgumentOutOfRangeException">Given limit value is not a positive number or the interval value is smaller than 1 second.</exception>
        public DynamicWindowOptions(int capacity, int limit, TimeSpan interval, int buckets, string description)
            : this(capacity, interval, buckets, limit, limit, description)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DynamicWindowOptions"/> class.
        /// </summary>
        /// <param name="capacity">Number of jobs to be processed in the given interval window.</param>
        /// <param name="minLimit">Minimum number of jobs that is required to run in parallel.</param>
        /// <param name="maxLimit">Maximum number of jobs that are allowed to run in parallel.</param>
        /// <param name="interval">The time window that given number of jobs are allowed to run within.</param>
        /// <param name="buckets">The number of windows to divide the time window in bucket intervals. The total window interval should be divisible by this number.</param>
        /// <exception cref="ArgumentOutOfRangeException">Given limit value is not a positive number or the interval value is smaller than 1 second.</exception>
        public DynamicWindowOptions(int capacity, int minLimit, int maxLimit, TimeSpan interval, int buckets)
            : this(capacity, minLimit, maxLimit, interval, buckets, null)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DynamicWindowOptions"/> class.
        /// </summary>
        /// <param name="capacity">Number of jobs to be processed in the given interval window.</param>
        /// <param name="minLimit">Minimum number of jobs that is required to run in parallel.</param>
        /// <param name="maxLimit">Maximum number of jobs that are allowed to run in parallel.</param>
        /// <param name="interval">The time window that given number of jobs are allowed to run within.</param>
        /// <param name="buckets">The number of windows to divide the time window in bucket intervals. The total window interval should be divisible by this number.</param>
        /// <param name="description">A custom description for the dynamic window.</param>
        /// <exception cref="ArgumentOutOfRangeException">Given limit value is not a positive number or the interval value is smaller than 1 second.</exception>
        public DynamicWindowOptions(int capacity, int minLimit, int maxLimit, TimeSpan interval, int buckets, string description)
            : this(capacity, interval, buckets, minLimit, maxLimit, description)
        { }

        /// <summary>
        /// All public constructors funnel into this one, so every validation rule lives here; the
        /// semaphore-style overloads pass a null capacity and the same value for both limits.
        /// </summary>
        internal DynamicWindowOptions(int? capacity, TimeSpan interval, int buckets, int minLimit, int maxLimit, string description)
        {
            // Null capacity is allowed and means no per-interval capacity, only the MaxLimit bound
            // applies.
            if (capacity != null && capacity <= 0) throw new ArgumentOutOfRangeException(nameof(capacity), "Capacity of a dynamic window must be a positive number or null.");
            // The cast truncates fractional seconds, so 1.9 seconds passes as 1 and 0.9 seconds is
            // rejected.
            if ((long)interval.TotalSeconds < 1) throw new ArgumentOutOfRangeException(nameof(interval), "Interval of a dynamic window must be greater than or equal to 1 second.");
            // Checked before the divisibility test so the modulo below never divides by zero.
            if (buckets < 1) throw new ArgumentOutOfRangeException(nameof(buckets), "The number of buckets should be greater or equal to 1.");
            // Whole seconds must split evenly into buckets: 60 seconds with 4 buckets gives
            // 15-second buckets, while 60 with 7 is rejected.
            if ((long)interval.TotalSeconds % buckets != 0) throw new ArgumentOutOfRangeException(nameof(buckets), "Interval in seconds of a dynamic window  must be divisible by the bucket count.");
            // The messages mention null, but both limits are plain ints here and must be at least
            // 1.
            if (minLimit <= 0) throw new ArgumentOutOfRangeException(nameof(minLimit), "MinLimit of a dynamic window must be null or a positive number.");
            if (maxLimit <= 0) throw new ArgumentOutOfRangeException(nameof(maxLimit), "MaxLimit of a dynamic window must be null or a positive number.");
            // Equal limits are allowed, which is how the single-limit overloads express a fixed
            // bound.
            if (maxLimit < minLimit) throw new ArgumentException("MaxLimit value must be greater than or equal to the MinLimit value", nameof(maxLimit));

            // Assigned only after every check passes, so a failed constructor leaves no partially
            // valid instance.
            Capacity = capacity;
            Interval = interval;
            Buckets = buckets;
            MinLimit = minLimit;
            MaxLimit = maxLimit;
            Description = description;
        }

        /// <summary>
        /// Gets the number of jobs to be processed in the given interval window.
        /// </summary>
        /// Null value indicates that the given dynamic window is being defined as a 
        /// classic semaphore, and any number of jobs are allowed to run in parallel,
        /// until the MaxLimit is reached.
        public int? Capacity { get; }

        /// <summary>
        /// Gets the minimum number of jobs to process within the interval.
        /// When there is enough number of pending background jobs, 
        /// but this minimum number is not met, the jobs will not be processed. 
        /// </summary>
        public int MinLimit { get; }
        
        /// <summary>
        /// Gets the maximum number of background jobs to be processed within the interval.
        /// </summary>
        public int MaxLimit { get; }

        /// <summary>
        /// Gets the time window jobs are being processed in.
        /// </summary>
        public TimeSpan Interval { get; }

        /// <summary>
        /// Gets the number of windows to divide the time window in bucket intervals.
        /// </summary>
        public int Buckets { get; }

        /// <summary>
        /// Gets or sets a custom description for this dynamic window.
        /// </summary>
        public string Description { get; set; }
    }
}
