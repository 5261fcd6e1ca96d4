using System;
using Hangfire.Annotations;
using Hangfire.Common;
using Hangfire.States;
using Hangfire.Storage;

namespace Hangfire.Throttling
{
    /// <summary>
    /// Specifies that the fixed window, which must already be defined by calling
    /// <see cref="ThrottlingManager.AddOrUpdateFixedWindow(string, FixedWindowOptions)"/>,
    /// is used to decide whether to process or delay the marked job.
    /// </summary>
    /// <example>
    /// <note>
    /// If you decide to directly create a FixedWindowAttribute instance, you'll need to 
    /// pick a filter provider (like <see cref="ThrottlingConfigurationExtensions.FilterProvider"/>, or your own implementation),
    /// use it with FrozenEnvironment configuration extensions, add FixedWindow job filter manually, etc.
    /// </note>
    /// </example>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Interface, AllowMultiple = true)]
    public class FixedWindowAttribute : ThrottlerAttribute
    {
        /// <summary>
        /// Specifies the id of a globally defined fixed window that is used to decide 
        /// whether to process or delay the marked job.
        /// </summary>
        /// <param name="fixedWindowId">Id of a globally defined fixed window.</param>
        /// <exception cref="ArgumentNullException"><paramref name="fixedWindowId"/> is null.</exception>
        /// <exception cref="ArgumentException">The length of <paramref name="fixedWindowId"/> must be less than or equal to 64.</exception>
        public FixedWindowAttribute([NotNull] string fixedWindowId)
            : this(ThrottlingConfigurationExtensions.FilterProvider, fixedWindowId)
        { }

        /// <summary>
        /// The id is validated before normalizing, so the length limit applies to the raw value.
        /// </summary>
        internal FixedWindowAttribute([NotNull] IJobFilterProvider filterProvider, [NotNull] string fixedWindowId)
            : base(filterProvider)
        {
            if (String.IsNullOrEmpty(fixedWindowId)) throw new ArgumentNullException(nameof(fixedWindowId));
            if (fixedWindowId.Length > ThrottlingManager.MaxIdLength) throw new ArgumentException($"Fixed Window id length must be less than or equal to {ThrottlingManager.MaxIdLength}.", nameof(fixedWindowId));
            FixedWindowId = ThrottlingHelper.NormalizeId(fixedWindowId);
        }

        /// <summary>
        /// Gets the id of a globally defined fixed window that is used to decide 
        /// whether to process or delay the marked job.
        /// </summary>
        public string FixedWindowId { get; }

        /// <inheritdoc />
        public override string GetLockKey(ElectStateContext context)
        {
            // The lock key is per window id, so all jobs using the same window serialize their
            // read-modify-write on it.
            return ThrottlingHelper.GetFixedWindowLockKey(GetId(context));
        }

        /// <inheritdoc />
        public override string GetId(ElectStateContext context)
        {
            return FixedWindowId;
        }

        /// <inheritdoc />
        public override Action<IWriteOnlyTransaction> TryAcquire(ElectStateContext context, long timestamp, JobStorageConnection connection, out TimeSpan minimumDelay)
        {
            // The window must be defined beforehand; a missing one is a configuration error rather
            // than a throttling decision.
            var fixedWindow = connection.GetFixedWindow(FixedWindowId);
            if (fixedWindow == null)
            {
                throw new InvalidOperationException($"Fixed window '{FixedWindowId}' doesn't exist. Use ThrottlingManager.AddOrUpdateFixedWindow method to add fixed windows.");
            }

            // The counter is incremented only on the loaded copy; nothing is persisted unless the
            // returned action runs in a transaction.
            if (!fixedWindow.TryIncrementCounter(timestamp))
            {
                // A null action means the job is not allowed; the delay points at the next window
                // boundary.
                minimumDelay = fixedWindow.GetNextWindowDelay(timestamp);
                return null;
            }

            minimumDelay = TimeSpan.Zero;
            // Writes the whole updated window back, so the caller must hold the lock from
            // GetLockKey between read and write.
            return transaction => transaction.SetFixedWindow(FixedWindowId, fixedWindow);
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return "FixedWindow";
        }
    }
}
