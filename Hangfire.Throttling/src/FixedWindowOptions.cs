using System;

namespace Hangfire.Throttling
{
    /// <summary>
    /// Represents the options used to create or update a fixed window.
    /// </summary>
    /// <remarks>
    /// These object is mutable and is not thread safe.
    /// </remarks>
    public class FixedWindowOptions
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FixedWindowOptions"/> class.
        /// </summary>
        /// <param name="limit">Maximum number of jobs that are allowed to run in parallel.</param>
        /// <param name="interval">The time window that given number of jobs are allowed to run within.</param>
        /// <exception cref="ArgumentOutOfRangeException">Given limit value is not a positive number or the interval value is smaller than 1 second.</exception>
        public FixedWindowOptions(int limit, TimeSpan interval)
            : this(limit, interval, null)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="FixedWindowOptions"/> class.
        /// </summary>
        /// <param name="limit">Maximum number of jobs that are allowed to run in parallel.</param>
        /// <param name="interval">The time window that given number of jobs are allowed to run within.</param>
        /// <param name="description">A custom description for the fixed window.</param>
        /// <exception cref="ArgumentOutOfRangeException">Given limit value is not a positive number or the interval value is smaller than 1 second.</exception>
        public FixedWindowOptions(int limit, TimeSpan interval, string description)
        {
            // Interval is checked with an int cast, so fractions are truncated and sub-second
            // intervals are rejected.
            if (limit <= 0) throw new ArgumentOutOfRangeException(nameof(limit), "The limit value of a fixed window must be a positive number.");
            if ((int)interval.TotalSeconds < 1) throw new ArgumentOutOfRangeException(nameof(interval), "Interval of a fixed window must be greater than or equal to 1 second.");

            Limit = limit;
            Interval = interval;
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
        /// Gets or sets a custom description for this fixed window.
        /// </summary>
        public string Description { get; set; }
    }
}
