/*
 * Creates, updates and removes named throttling objects (semaphores, dynamic, fixed and sliding
 * windows) in Hangfire job storage, and detaches jobs from semaphores and mutexes. Each add,
 * update or remove checks the id and timeout, normalizes the id, opens a storage connection and
 * takes a distributed lock keyed to that one object. It then writes in a single transaction that
 * both records the id in a set listing all objects of that kind and stores or deletes the object's
 * own data. A lock that can't be taken in time surfaces as a TimeoutException, and a null timeout
 * means 30 seconds. The two detach methods take no lock and only remove set entries.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Hangfire.Annotations;
using Hangfire.Storage;

namespace Hangfire.Throttling
{
    /// <summary>
    /// Main class of the throttling. ThrottlingManager allows you to manage throttling objects such as semaphores or windows.
    /// </summary>
    public sealed class ThrottlingManager : IThrottlingManager
    {
        /// <summary>
        /// Max throttling object id length.
        /// </summary>
        public static readonly int MaxIdLength = 100;

        /// <summary>
        /// Used whenever a caller passes a null timeout, so every locked operation waits at most 30
        /// seconds for its object's lock unless told otherwise.
        /// </summary>
        private static readonly TimeSpan DefaultLockTimeout = TimeSpan.FromSeconds(30);
        /// <summary>
        /// The single storage that every method opens connections on; set once in the constructor
        /// and never changed.
        /// </summary>
        private readonly JobStorage _storage;

        /// <summary>
        /// Initializes a new instance of the <see cref="ThrottlingManager"/> class.
        /// </summary>
        public ThrottlingManager() : this(JobStorage.Current)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ThrottlingManager"/> using the specified <see cref="JobStorage"/>.
        /// </summary>
        public ThrottlingManager([NotNull] JobStorage storage)
        {
            // The parameterless constructor passes JobStorage.Current as it is at construction
            // time, so if no global storage is set yet it ends up here and throws.
            _storage = storage ?? throw new ArgumentNullException(nameof(storage));
        }

        /// <inheritdoc />
        public void AddOrUpdateSemaphore(
            [NotNull] string semaphoreId,
            [NotNull] SemaphoreOptions options,
            [CanBeNull] TimeSpan? timeout = null)
        {
            // Both null and the empty string are rejected with the same ArgumentNullException.
            if (string.IsNullOrEmpty(semaphoreId)) throw new ArgumentNullException(nameof(semaphoreId));

            if (options == null) throw new ArgumentNullException(nameof(options));

            // The length limit is checked against the id as passed in, before normalization, so a
            // 101-character id fails here whatever normalization would make of it.
            if (semaphoreId.Length > MaxIdLength)
            {
                throw new ArgumentException(
                    $"Semaphore id length must be less than or equal to {MaxIdLength}.",
                    nameof(semaphoreId));
            }

            // With a null timeout this lifted comparison is false, so null passes and later
            // becomes DefaultLockTimeout; only an explicit negative value such as -1 second
            // throws.
            if (timeout < TimeSpan.Zero)
            {
                throw new ArgumentOutOfRangeException(
                    nameof(timeout),
                    "Timeout value must be greater than or equal to zero.");
            }

            // The normalized id, not the caller's, is used for the lock key, the registry set and
            // the stored data, so every later lookup must normalize the same way to find this
            // semaphore.
            semaphoreId = ThrottlingHelper.NormalizeId(semaphoreId);

            // The connection is disposed after the lock, because the lock's using block is nested
            // inside it.
            using (var storageConnection = _storage.GetConnection().AsJobStorageConnection())
            {
                try
                {
                    // The lock key is built from this semaphore id, so concurrent updates and
                    // removals of the same semaphore run one at a time while other semaphores are
                    // not blocked.
                    using (storageConnection.AcquireDistributedLock(
                        ThrottlingHelper.GetSemaphoreLockKey(semaphoreId),
                        timeout ?? DefaultLockTimeout))
                    {
                        using (var transaction = storageConnection.CreateWriteTransaction())
                        {
                            // Adding an id that is already in the set leaves one entry, so calling
                            // this again to update a semaphore does not duplicate it in the
                            // registry.
                            transaction.AddToSet(ThrottlingHelper.GetSemaphoreSetKey(), semaphoreId);
                            // The registry entry and the max count with its description go into
                            // the same transaction, so a committed semaphore is never listed
                            // without its settings or the other way round.
                            transaction.SetSemaphoreMaxCount(semaphoreId, options.MaxCount, options.Description);
                            // Commit runs while the lock is still held; the transaction is
                            // disposed before the lock is released.
                            transaction.Commit();
                        }
                    }
                }
                catch (DistributedLockTimeoutException e)
                {
                    // The lock timeout is rethrown as a TimeoutException with the original kept as
                    // the inner exception, so callers only need to handle the standard type.
                    throw new TimeoutException("Semaphore adding failed due to timeout.", e);
                }
            }
        }

        /// <inheritdoc />
        public void RemoveSemaphoreIfExists(
            [NotNull] string semaphoreId,
            [CanBeNull] TimeSpan? timeout = null)
        {
            // Same id checks as AddOrUpdateSemaphore, applied before normalization.
            if (string.IsNullOrEmpty(semaphoreId)) throw new ArgumentNullException(nameof(semaphoreId));

            if (semaphoreId.Length > MaxIdLength)
            {
                throw new ArgumentException(
                    $"Semaphore id length must be less than or equal to {MaxIdLength}.",
                    nameof(semaphoreId));
            }

            // A null timeout passes this check and later means the 30-second default.
            if (timeout < TimeSpan.Zero)
            {
                throw new ArgumentOutOfRangeException(
                    nameof(timeout),
                    "Timeout value must be greater than or equal to zero.");
            }

            // The normalized id must be used so the lock, hash and set keys match those written by
            // AddOrUpdateSemaphore.
            semaphoreId = ThrottlingHelper.NormalizeId(semaphoreId);

            // The connection is wrapped with AsJobStorageConnection because GetSetCount below is
            // called on the wrapped type.
            using (var storageConnection = _storage.GetConnection().AsJobStorageConnection())
            {
                try
                {
                    // Uses the same lock key as AddOrUpdateSemaphore for this id, so an update and
                    // a removal of one semaphore can't interleave between the checks below and the
                    // delete.
                    using (storageConnection.AcquireDistributedLock(
                        ThrottlingHelper.GetSemaphoreLockKey(semaphoreId),
                        timeout ?? DefaultLockTimeout))
                    {
                        // check if exists or not, there are no items, it means existing object was removed
                        var hashTest = storageConnection.GetHashCount(ThrottlingHelper.GetSemaphoreKey(semaphoreId));
                        // Zero fields means no semaphore is stored under this id, so the method
                        // returns quietly; removing a missing semaphore is not an error.
                        if (hashTest == 0)
                        {
                            return;
                        }

                        // Counts the jobs recorded as holding or using the semaphore;
                        // DetachFromSemaphore removes entries from this same set.
                        var jobsWithSemaphore = storageConnection.GetSetCount(
                            ThrottlingHelper.GetSemaphoreJobsKey(semaphoreId));

                        // Any non-zero count, for example 3 jobs still recorded, blocks removal.
                        // The exception leaves both using blocks, so the lock and connection are
                        // still released.
                        if (jobsWithSemaphore != 0)
                        {
                            throw new InvalidOperationException(
                                $"The semaphore '{semaphoreId}' could not be removed because there are " +
                                $"{jobsWithSemaphore} jobs which use it.");
                        }

                        // The registry entry and the semaphore's hash are deleted together, so the
                        // semaphore never stays listed without its data.
                        using (var transaction = storageConnection.CreateWriteTransaction())
                        {
                            transaction.RemoveFromSet(ThrottlingHelper.GetSemaphoreSetKey(), semaphoreId);
                            transaction.RemoveHash(ThrottlingHelper.GetSemaphoreKey(semaphoreId));
                            transaction.Commit();
                        }
                    }
                }
                catch (DistributedLockTimeoutException e)
                {
                    // Wraps the lock timeout the same way as the add path, with the original as
                    // the inner exception.
                    throw new TimeoutException("Semaphore removing failed due to timeout.", e);
                }
            }
        }

        /// <inheritdoc />
        public void DetachFromSemaphore([NotNull] string semaphoreId, [NotNull] IEnumerable<string> jobIds)
        {
            // Unlike the add and remove methods, this one neither checks the id length nor takes a
            // distributed lock.
            if (string.IsNullOrEmpty(semaphoreId)) throw new ArgumentNullException(nameof(semaphoreId));
            // An empty sequence is allowed and results in a commit with no removals.
            if (jobIds == null) throw new ArgumentNullException(nameof(jobIds));

            // The same normalization as the other methods, so the jobs-set key matches the one
            // RemoveSemaphoreIfExists counts.
            semaphoreId = ThrottlingHelper.NormalizeId(semaphoreId);

            // A plain connection is enough here because only write-transaction calls are made.
            using (var connection = _storage.GetConnection())
            using (var transaction = connection.CreateWriteTransaction())
            {
                // All removals are queued in one transaction, so they are committed together; a
                // job id not in the set adds nothing to remove.
                foreach (var jobId in jobIds)
                {
                    // The set key is computed again on every pass, but it depends only on the
                    // semaphore id, so every job is removed from the same set.
                    transaction.RemoveFromSet(ThrottlingHelper.GetSemaphoreJobsKey(semaphoreId), jobId);
                }

                // Nothing is written until this commit, so if enumerating jobIds throws first, no
                // job is detached.
                transaction.Commit();
            }
        }

        /// <inheritdoc />
        public void DetachFromMutex([NotNull] string mutexId, [NotNull] string jobId)
        {
            // Both ids are required, and neither is checked against MaxIdLength.
            if (string.IsNullOrEmpty(mutexId)) throw new ArgumentNullException(nameof(mutexId));
            if (string.IsNullOrEmpty(jobId)) throw new ArgumentNullException(nameof(jobId));

            // Only the mutex id is normalized; the job id is used exactly as given.
            mutexId = ThrottlingHelper.NormalizeId(mutexId);

            using (var connection = _storage.GetConnection())
            using (var transaction = connection.CreateWriteTransaction())
            {
                // The shared mutex set stores composite "mutexId/jobId" entries; for mutex "m" and
                // job "42" the entry removed is "m/42", so the format must match exactly how
                // entries are added.
                transaction.RemoveFromSet(
                    ThrottlingHelper.GetMutexSetKey(),
                    string.Format(CultureInfo.InvariantCulture, "{0}/{1}", mutexId, jobId));

                // Also removes the job from the set of this mutex itself; both removals are in the
                // same transaction, so they are committed together.
                transaction.RemoveFromSet(ThrottlingHelper.GetMutexKey(mutexId), jobId);
                transaction.Commit();
            }
        }

        /// <inheritdoc />
        public void AddOrUpdateDynamicWindow(
            [NotNull] string dynamicWindowId,
            [NotNull] DynamicWindowOptions options,
            TimeSpan? timeout = null)
        {
            // Same null-or-empty rules as the other add methods.
            if (string.IsNullOrEmpty(dynamicWindowId)) throw new ArgumentNullException(nameof(dynamicWindowId));
            if (options == null) throw new ArgumentNullException(nameof(options));

            if (dynamicWindowId.Length > MaxIdLength)
            {
                throw new ArgumentException(
                    $"DynamicWindow id length must be less than or equal to {MaxIdLength}.",
                    nameof(dynamicWindowId));
            }

            // A null timeout passes here and falls back to 30 seconds at the lock.
            if (timeout < TimeSpan.Zero)
            {
                throw new ArgumentOutOfRangeException(
                    nameof(timeout),
                    "Timeout value must be greater than or equal to zero.");
            }

            dynamicWindowId = ThrottlingHelper.NormalizeId(dynamicWindowId);

            using (var storageConnection = _storage.GetConnection().AsJobStorageConnection())
            {
                try
                {
                    // The lock covers the read, the change and the write below, so two concurrent
                    // updates of one window can't overwrite each other's changes.
                    using (storageConnection.AcquireDistributedLock(
                        ThrottlingHelper.GetDynamicWindowLockKey(dynamicWindowId),
                        timeout ?? DefaultLockTimeout))
                    {
                        // A null result means no dynamic window is stored under this id yet, which
                        // selects the create branch.
                        var dynamicWindow = storageConnection.GetDynamicWindow(dynamicWindowId);
                        
                        // Computed in floating point and truncated when cast: a 60-second interval
                        // with 6 buckets gives 10, while 7 buckets gives about 8.57 and is stored
                        // as 8.
                        var bucketIntervalInSeconds = options.Interval.TotalSeconds / options.Buckets;

                        if (dynamicWindow == null)
                        {
                            // A new window starts with an empty dictionary of per-key sliding
                            // windows. Interval seconds are truncated too, so 90.5 seconds is
                            // stored as 90.
                            dynamicWindow = new DynamicWindow(
                                options.Capacity,
                                (int)options.Interval.TotalSeconds,
                                (int)bucketIntervalInSeconds,
                                1000,
                                options.MinLimit,
                                options.MaxLimit,
                                new Dictionary<string, SlidingWindow>());
                        }
                        else
                        {
                            // Existing windows are changed in place instead of rebuilt, so the
                            // stored window keeps its current sliding-window dictionary and only
                            // these settings change.
                            dynamicWindow.Limit = options.Capacity;
                            dynamicWindow.WindowIntervalInSeconds = (int)options.Interval.TotalSeconds;
                            dynamicWindow.BucketIntervalInSeconds = (int)bucketIntervalInSeconds;
                            // Reset to the same fixed 1000 as in the create branch; there is no
                            // option for it.
                            dynamicWindow.MaxWindowCount = 1000;
                            dynamicWindow.MaxWindowSize = options.MaxLimit;
                            dynamicWindow.MinWindowSize = options.MinLimit;
                        }

                        // The registry entry and the serialized window are written together, and
                        // the commit runs while the lock is held.
                        using (var transaction = storageConnection.CreateWriteTransaction())
                        {
                            transaction.AddToSet(ThrottlingHelper.GetDynamicWindowSetKey(), dynamicWindowId);
                            transaction.SetDynamicWindow(dynamicWindowId, dynamicWindow, options.Description);
                            transaction.Commit();
                        }
                    }
                }
                catch (DistributedLockTimeoutException e)
                {
                    throw new TimeoutException("DynamicWindow adding failed due to timeout.", e);
                }
            }
        }

        /// <inheritdoc />
        public void RemoveDynamicWindowIfExists(string dynamicWindowId, TimeSpan? timeout = null)
        {
            // This method does not check the timeout argument. A null timeout still means the
            // 30-second default at the lock.
            if (string.IsNullOrEmpty(dynamicWindowId)) throw new ArgumentNullException(nameof(dynamicWindowId));
            
            if (dynamicWindowId.Length > MaxIdLength)
            {
                throw new ArgumentException(
                    $"DynamicWindow id length must be less than or equal to {MaxIdLength}.",
                    nameof(dynamicWindowId));
            }

            // The normalized id keys the lock, the set entry and the hash removed below.
            dynamicWindowId = ThrottlingHelper.NormalizeId(dynamicWindowId);

            using (var storageConnection = _storage.GetConnection().AsJobStorageConnection())
            {
                try
                {
                    using (storageConnection.AcquireDistributedLock(
                        ThrottlingHelper.GetDynamicWindowLockKey(dynamicWindowId),
                        timeout ?? DefaultLockTimeout))
                    {
                        // No existence check is made first: removing a set member or hash that
                        // isn't there is committed as is, so calling this for an unknown id is not
                        // an error.
                        using (var transaction = storageConnection.CreateWriteTransaction())
                        {
                            transaction.RemoveFromSet(ThrottlingHelper.GetDynamicWindowSetKey(), dynamicWindowId);
                            transaction.RemoveHash(ThrottlingHelper.GetDynamicWindowKey(dynamicWindowId));
                            transaction.Commit();
                        }
                    }
                }
                catch (DistributedLockTimeoutException e)
                {
                    // Wraps the lock timeout in a TimeoutException, like the other locked
                    // operations.
                    throw new TimeoutException("DynamicWindow removing failed due to timeout.", e);
                }
            }
        }

        /// <inheritdoc />
        public void AddOrUpdateFixedWindow(
            [NotNull] string fixedWindowId,
            [NotNull] FixedWindowOptions options,
            [CanBeNull] TimeSpan? timeout = null)
        {
            if (string.IsNullOrEmpty(fixedWindowId)) throw new ArgumentNullException(nameof(fixedWindowId));

            if (options == null) throw new ArgumentNullException(nameof(options));

            if (fixedWindowId.Length > MaxIdLength)
            {
                throw new ArgumentException(
                    $"Fixed window id length must be less than or equal to {MaxIdLength}.",
                    nameof(fixedWindowId));
            }

            // A null timeout passes, and the lock then waits for the 30-second default.
            if (timeout < TimeSpan.Zero)
            {
                throw new ArgumentOutOfRangeException(
                    nameof(timeout),
                    "Timeout value must be greater than or equal to zero.");
            }

            fixedWindowId = ThrottlingHelper.NormalizeId(fixedWindowId);

            using (var storageConnection = _storage.GetConnection().AsJobStorageConnection())
            {
                try
                {
                    using (storageConnection.AcquireDistributedLock(
                        ThrottlingHelper.GetFixedWindowLockKey(fixedWindowId),
                        timeout ?? DefaultLockTimeout))
                    {
                        // Read and update happen under the lock, so concurrent calls for the same
                        // fixed window apply one after the other.
                        var fixedWindow = storageConnection.GetFixedWindow(fixedWindowId);
                        if (fixedWindow == null)
                        {
                            // The interval is passed as whole seconds; a fractional part such as
                            // 0.5 seconds is dropped.
                            fixedWindow = new FixedWindow(options.Limit, (int)options.Interval.TotalSeconds);
                        }
                        else
                        {
                            // The stored window is updated rather than replaced, so whatever else
                            // it holds is written back with the new limit and interval.
                            fixedWindow.UpdateSettings(options.Limit, (int)options.Interval.TotalSeconds);
                        }

                        using (var transaction = storageConnection.CreateWriteTransaction())
                        {
                            // Adding the id again when it is already listed is harmless, so
                            // repeated updates keep a single registry entry.
                            transaction.AddToSet(ThrottlingHelper.GetFixedWindowSetKey(), fixedWindowId);
                            transaction.SetFixedWindow(fixedWindowId, fixedWindow, options.Description);
                            transaction.Commit();
                        }
                    }
                }
                catch (DistributedLockTimeoutException e)
                {
                    // The inner exception keeps the lock-timeout details.
                    throw new TimeoutException("Fixed window adding failed due to timeout.", e);
                }
            }
        }

        /// <inheritdoc />
        public void RemoveFixedWindowIfExists([NotNull] string fixedWindowId, [CanBeNull] TimeSpan? timeout = null)
        {
            if (string.IsNullOrEmpty(fixedWindowId)) throw new ArgumentNullException(nameof(fixedWindowId));

            if (fixedWindowId.Length > MaxIdLength)
            {
                throw new ArgumentException(
                    $"Fixed window id length must be less than or equal to {MaxIdLength}.",
                    nameof(fixedWindowId));
            }

            if (timeout < TimeSpan.Zero)
            {
                throw new ArgumentOutOfRangeException(
                    nameof(timeout),
                    "Timeout value must be greater than or equal to zero.");
            }

            // The same normalization as AddOrUpdateFixedWindow, so the keys below find what it
            // wrote.
            fixedWindowId = ThrottlingHelper.NormalizeId(fixedWindowId);

            using (var storageConnection = _storage.GetConnection().AsJobStorageConnection())
            {
                try
                {
                    using (storageConnection.AcquireDistributedLock(
                        ThrottlingHelper.GetFixedWindowLockKey(fixedWindowId),
                        timeout ?? DefaultLockTimeout))
                    {
                        // Removes the registry entry and the window's hash in one commit. There is
                        // no usage check here, unlike semaphore removal.
                        using (var transaction = storageConnection.CreateWriteTransaction())
                        {
                            transaction.RemoveFromSet(ThrottlingHelper.GetFixedWindowSetKey(), fixedWindowId);
                            transaction.RemoveHash(ThrottlingHelper.GetFixedWindowKey(fixedWindowId));
                            transaction.Commit();
                        }
                    }
                }
                catch (DistributedLockTimeoutException e)
                {
                    // Lock timeout rethrown as TimeoutException.
                    throw new TimeoutException("Fixed window removing failed due to timeout.", e);
                }
            }
        }

        /// <inheritdoc />
        public void AddOrUpdateSlidingWindow(
            [NotNull] string slidingWindowId,
            [NotNull] SlidingWindowOptions options,
            [CanBeNull] TimeSpan? timeout = null)
        {
            if (string.IsNullOrEmpty(slidingWindowId)) throw new ArgumentNullException(nameof(slidingWindowId));

            if (options == null) throw new ArgumentNullException(nameof(options));

            if (slidingWindowId.Length > MaxIdLength)
            {
                throw new ArgumentException(
                    $"Sliding window id length must be less than or equal to {MaxIdLength}.",
                    nameof(slidingWindowId));
            }

            // Only an explicit negative timeout throws; null becomes the default.
            if (timeout < TimeSpan.Zero)
            {
                throw new ArgumentOutOfRangeException(
                    nameof(timeout),
                    "Timeout value must be greater than or equal to zero.");
            }

            slidingWindowId = ThrottlingHelper.NormalizeId(slidingWindowId);

            using (var storageConnection = _storage.GetConnection().AsJobStorageConnection())
            {
                try
                {
                    using (storageConnection.AcquireDistributedLock(
                        ThrottlingHelper.GetSlidingWindowLockKey(slidingWindowId),
                        timeout ?? DefaultLockTimeout))
                    {
                        var slidingWindow = storageConnection.GetSlidingWindow(slidingWindowId);
                        // Truncated on cast, like the dynamic window: an interval of 10 seconds
                        // with 4 buckets gives 2.5, stored as 2.
                        var bucketIntervalInSeconds = options.Interval.TotalSeconds / options.Buckets;
                        // Null means the window doesn't exist yet; otherwise the stored window is
                        // updated in place and written back.
                        if (slidingWindow == null)
                        {
                            slidingWindow = new SlidingWindow(
                                options.Limit,
                                (int)options.Interval.TotalSeconds,
                                (int)bucketIntervalInSeconds);
                        }
                        else
                        {
                            slidingWindow.UpdateSettings(
                                options.Limit,
                                (int)options.Interval.TotalSeconds,
                                (int)bucketIntervalInSeconds);
                        }

                        using (var transaction = storageConnection.CreateWriteTransaction())
                        {
                            // Registers the id and stores the window in one transaction while the
                            // lock is held.
                            transaction.AddToSet(ThrottlingHelper.GetSlidingWindowSetKey(), slidingWindowId);
                            transaction.SetSlidingWindow(slidingWindowId, slidingWindow, options.Description);
                            transaction.Commit();
                        }
                    }
                }
                catch (DistributedLockTimeoutException e)
                {
                    // The original lock exception is kept as the inner exception.
                    throw new TimeoutException("Sliding window adding failed due to timeout.", e);
                }
            }
        }

        /// <inheritdoc />
        public void RemoveSlidingWindowIfExists(
            [NotNull] string slidingWindowId,
            [CanBeNull] TimeSpan? timeout = null)
        {
            if (string.IsNullOrEmpty(slidingWindowId)) throw new ArgumentNullException(nameof(slidingWindowId));

            if (slidingWindowId.Length > MaxIdLength)
            {
                throw new ArgumentException(
                    $"Sliding window id length must be less than or equal to {MaxIdLength}.",
                    nameof(slidingWindowId));
            }

            if (timeout < TimeSpan.Zero)
            {
                throw new ArgumentOutOfRangeException(
                    nameof(timeout),
                    "Timeout value must be greater than or equal to zero.");
            }

            // The normalized id must match the one used when the window was added, or the keys
            // below would point at nothing.
            slidingWindowId = ThrottlingHelper.NormalizeId(slidingWindowId);

            using (var storageConnection = _storage.GetConnection().AsJobStorageConnection())
            {
                try
                {
                    using (storageConnection.AcquireDistributedLock(
                        ThrottlingHelper.GetSlidingWindowLockKey(slidingWindowId),
                        timeout ?? DefaultLockTimeout))
                    {
                        // Removes the set entry and the hash together. Running this when nothing
                        // is stored just commits removals of absent keys.
                        using (var transaction = storageConnection.CreateWriteTransaction())
                        {
                            transaction.RemoveFromSet(ThrottlingHelper.GetSlidingWindowSetKey(), slidingWindowId);
                            transaction.RemoveHash(ThrottlingHelper.GetSlidingWindowKey(slidingWindowId));
                            transaction.Commit();
                        }
                    }
                }
                catch (DistributedLockTimeoutException e)
                {
                    // Lock timeout surfaced as TimeoutException, like every other locked method
                    // here.
                    throw new TimeoutException("Sliding window removing failed due to timeout.", e);
                }
            }
        }
    }
}
