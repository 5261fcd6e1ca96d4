using System;
using Hangfire.Annotations;
using Hangfire.Common;
using Hangfire.States;
using Hangfire.Storage;

namespace Hangfire.Throttling
{
    /// <summary>
    /// Specifies that the sliding window, which must already be defined by calling
    /// <see cref="ThrottlingManager.AddOrUpdateSlidingWindow(string, SlidingWindowOptions)"/>,
    /// is used to decide whether to process or delay the marked job.
    /// </summary>
    /// <example>
    /// <note>
    /// If you decide to directly create a SlidingWindowAttribute instance, you'll need to 
    /// pick a filter provider (like <see cref="ThrottlingConfigurationExtensions.FilterProvider"/>, or your own implementation),
    /// use it with FrozenEnvironment configuration extensions, add SlidingWindow job filter manually, etc.
    /// </note>
    /// </example>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Interface, AllowMultiple = true)]
    public class SlidingWindowAttribute : ThrottlerAttribute
    {
        /// <summary>
        /// Specifies the id of a globally defined sliding window that is used to decide 
        /// whether to process or delay the marked job.
        /// </summary>
        /// <param name="slidingWindowId">Id of a globally defined sliding window.</param>
        /// <exception cref="ArgumentNullException"><paramref name="slidingWindowId"/> is null.</exception>
        /// <exception cref="ArgumentException">The length of <paramref name="slidingWindowId"/> must be less than or equal to 64.</exception>
        public SlidingWindowAttribute([NotNull] string slidingWindowId)
            : this(ThrottlingConfigurationExtensions.FilterProvider, slidingWindowId)
        { }

        /// <summary>
        /// The id is validated before normalizing, so the length limit applies to the raw value.
        /// </summary>
        internal SlidingWindowAttribute([NotNull] IJobFilterProvider filterProvider, [NotNull] string slidingWindowId)
            : base(filterProvider)
        {
            if (String.IsNullOrEmpty(slidingWindowId)) throw new ArgumentNullException(nameof(slidingWindowId));
            if (slidingWindowId.Length > ThrottlingManager.MaxIdLength) throw new ArgumentException($"Sliding Window id length must be less than or equal to {ThrottlingManager.MaxIdLength}.", nameof(slidingWindowId));
            SlidingWindowId = ThrottlingHelper.NormalizeId(slidingWindowId);
        }

        /// <summary>
        /// Gets the id of a globally defined sliding window that is used to decide 
        /// whether to process or delay the marked job.
        /// </summary>
        public string SlidingWindowId { get; }

        /// <inheritdoc />
        public override string GetLockKey(ElectStateContext context)
        {
            // Per window id lock serializing load, increment and write back.
            return ThrottlingHelper.GetSlidingWindowLockKey(GetId(context));
        }

        /// <inheritdoc />
        public override string GetId(ElectStateContext context)
        {
            return SlidingWindowId;
        }

        /// <inheritdoc />
        public override Action<IWriteOnlyTransaction> TryAcquire(ElectStateContext context, long timestamp, JobStorageConnection connection, out TimeSpan minimumDelay)
        {
            var slidingWindow = connection.GetSlidingWindow(SlidingWindowId);
            if (slidingWindow == null)
            {
                throw new InvalidOperationException($"Sliding window '{SlidingWindowId}' doesn't exist. Use ThrottlingManager.AddOrUpdateSlidingWindow method to add sliding windows.");
            }

            // Even a rejected attempt removes expired buckets, but only on the loaded copy;
            // nothing is written.
            if (!slidingWindow.TryIncrementCounter(timestamp))
            {
                // Delay runs to the end of the window computed from the oldest bucket still
                // counted.
                minimumDelay = slidingWindow.GetNextWindowDelay(timestamp);
                return null;
            }

            minimumDelay = TimeSpan.Zero;
            // Saves the whole window including cleanup, so the caller must hold the lock between
            // read and write.
            return transaction => transaction.SetSlidingWindow(SlidingWindowId, slidingWindow);
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return "SlidingWindow";
        }
    }
}
