/*
 * Throttles a job through a named dynamic window. The window id comes from WindowFormat filled in
 * with the job's arguments, so jobs with different arguments fall into different windows under one
 * limit. TryAcquire loads the stored DynamicWindow, tries to count the job in its window, and
 * either returns the delay before a retry or returns a transaction step that saves the updated
 * window.
 */
using System;
using System.Globalization;
using System.Linq;
using Hangfire.Annotations;
using Hangfire.Common;
using Hangfire.States;
using Hangfire.Storage;

namespace Hangfire.Throttling
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Interface, AllowMultiple = true)]
    public class DynamicWindowAttribute : ThrottlerAttribute
    {
        /// <summary>
        /// The public constructor takes its filter provider from
        /// ThrottlingConfigurationExtensions.FilterProvider, which is assigned by UseThrottling.
        /// </summary>
        public DynamicWindowAttribute(
            [NotNull] string dynamicWindowId,
            [NotNull] string windowFormat)
            : this(ThrottlingConfigurationExtensions.FilterProvider, dynamicWindowId, windowFormat)
        {
        }

        internal DynamicWindowAttribute(
            [NotNull] IJobFilterProvider filterProvider,
            [NotNull] string dynamicWindowId,
            [NotNull] string windowFormat)
            : base(filterProvider)
        {
            if (string.IsNullOrEmpty(dynamicWindowId))
            {
                throw new ArgumentNullException(nameof(dynamicWindowId));
            }

            // Ids longer than ThrottlingManager.MaxIdLength are rejected.
            if (dynamicWindowId.Length > ThrottlingManager.MaxIdLength)
            {
                throw new ArgumentException($"Dynamic Window id length must be less than or equal to {ThrottlingManager.MaxIdLength}.", nameof(dynamicWindowId));
            }

            if (string.IsNullOrEmpty(windowFormat))
            {
                throw new ArgumentNullException(nameof(windowFormat));
            }

            DynamicWindowId = dynamicWindowId;
            WindowFormat = windowFormat;
        }

        public string DynamicWindowId { get; }
        public string WindowFormat { get; }

        public override string GetLockKey(ElectStateContext context)
        {
            // The lock key depends only on DynamicWindowId, so every window id under one dynamic
            // window maps to the same key.
            return ThrottlingHelper.GetDynamicWindowLockKey(DynamicWindowId);
        }

        public override string GetId(ElectStateContext context)
        {
            return ThrottlingHelper.NormalizeId(DynamicWindowId + ":" + GetWindowId(context.BackgroundJob));
        }

        public override Action<IWriteOnlyTransaction> TryAcquire(ElectStateContext context, long timestamp, JobStorageConnection connection, out TimeSpan minimumDelay)
        {
            // A dynamic window that has not been created in storage throws instead of letting the
            // job run.
            var dynamicWindow = connection.GetDynamicWindow(DynamicWindowId) ?? throw new InvalidOperationException($"Dynamic Window '{DynamicWindowId}' doesn't exist. Use ThrottlingManager.AddOrUpdateDynamicWindow method to add Dynamic Window.");

            var windowId = GetWindowId(context.BackgroundJob);
            if (!dynamicWindow.TryIncrementCounter(windowId, timestamp))
            {
                minimumDelay = dynamicWindow.GetNextWindowDelay(windowId, timestamp);
                // A null action together with the delay signals a failed acquire, and nothing is
                // written.
                return null;
            }

            minimumDelay = TimeSpan.Zero;
            // On success, the whole DynamicWindow is saved, including any windows that expired or
            // were rebalanced during this call.
            return transaction => transaction.SetDynamicWindow(DynamicWindowId, dynamicWindow);
        }

        public override string ToString()
        {
            return "DynamicWindow";
        }

        private string GetWindowId(BackgroundJob job)
        {
            // The format is applied with the invariant culture. For example, a format of "{0}"
            // with arguments ("a", 5) gives "a", which is then normalized.
            return ThrottlingHelper.NormalizeId(string.Format(CultureInfo.InvariantCulture, WindowFormat, job.Job.Args.ToArray()));
        }
    }
}
