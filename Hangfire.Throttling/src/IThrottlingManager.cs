/*
 * Declares add-or-update and remove operations for four kinds of throttlers (semaphores, dynamic
 * windows, fixed windows and sliding windows), each identified by a string id and configured by
 * its own options type.
 */
using Hangfire.Annotations;
using System;

namespace Hangfire.Throttling
{
    public interface IThrottlingManager
    {
        /// <summary>
        /// Each kind has one add-or-update and one remove method; the nullable timeout is optional
        /// and defaults to null.
        /// </summary>
        void AddOrUpdateSemaphore([NotNull] string semaphoreId, [NotNull] SemaphoreOptions options, [CanBeNull] TimeSpan? timeout = null);
        void RemoveSemaphoreIfExists([NotNull] string semaphoreId, [CanBeNull] TimeSpan? timeout = null);
        void AddOrUpdateDynamicWindow([NotNull] string dynamicWindowId, [NotNull] DynamicWindowOptions options, [CanBeNull] TimeSpan? timeout = null);
        void RemoveDynamicWindowIfExists([NotNull] string dynamicWindowId, [CanBeNull] TimeSpan? timeout = null);
        void AddOrUpdateFixedWindow([NotNull] string fixedWindowId, [NotNull] FixedWindowOptions options, [CanBeNull] TimeSpan? timeout = null);
        void RemoveFixedWindowIfExists([NotNull] string fixedWindowId, [CanBeNull] TimeSpan? timeout = null);
        void AddOrUpdateSlidingWindow([NotNull] string slidingWindowId, [NotNull] SlidingWindowOptions options, [CanBeNull] TimeSpan? timeout = null);
        void RemoveSlidingWindowIfExists([NotNull] string slidingWindowId, [CanBeNull] TimeSpan? timeout = null);
    }
}
