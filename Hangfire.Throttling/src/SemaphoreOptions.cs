using System;

namespace Hangfire.Throttling
{
    /// <summary>
    /// Represents the options used to create or update a semaphore.
    /// </summary>
    /// <remarks>
    /// These object is mutable and is not thread safe.
    /// </remarks>
    public class SemaphoreOptions
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SemaphoreOptions"/> class.
        /// </summary>
        /// <param name="maxCount">Maximum number of jobs that are allowed to run in parallel.</param>
        /// <exception cref="ArgumentOutOfRangeException">Given max count value is not a positive number.</exception>
        public SemaphoreOptions(int maxCount)
            : this(maxCount, null)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="SemaphoreOptions"/> class.
        /// </summary>
        /// <param name="maxCount">Maximum number of jobs that are allowed to run in parallel.</param>
        /// <param name="description">A custom description for the semaphore.</param>
        /// <exception cref="ArgumentOutOfRangeException">Given max count value is not a positive number.</exception>
        public SemaphoreOptions(int maxCount, string description)
        {
            // Zero is rejected as well as negatives, so a semaphore always admits at least one
            // job.
            if (maxCount <= 0) throw new ArgumentOutOfRangeException(nameof(maxCount), "Max count of a semaphore must be a positive number.");

            MaxCount = maxCount;
            Description = description;
        }

        /// <summary>
        /// Gets maximum number of jobs that are allowed to run in parallel.
        /// </summary>
        public int MaxCount { get; }

        /// <summary>
        /// Gets or sets a custom description for the semaphore
        /// </summary>
        public string Description { get; set; }
    }
}
