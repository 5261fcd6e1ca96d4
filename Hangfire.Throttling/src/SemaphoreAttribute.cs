using System;
using Hangfire.Annotations;
using Hangfire.Common;
using Hangfire.States;
using Hangfire.Storage;

namespace Hangfire.Throttling
{
    /// <summary>
    /// Specifies that the semaphore, which must already be defined by calling
    /// <see cref="ThrottlingManager.AddOrUpdateSemaphore(string, SemaphoreOptions)"/>,
    /// is used to decide whether to process or delay the marked job.
    /// </summary>
    /// <example>
    /// <note>
    /// If you decide to directly create a SemaphoreAttribute instance, you'll need to 
    /// pick a filter provider (like <see cref="ThrottlingConfigurationExtensions.FilterProvider"/>, or your own implementation),
    /// use it with FrozenEnvironment configuration extensions, add Semaphore job filter manually, etc.
    /// </note>
    /// </example>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Interface, AllowMultiple = true)]
    public class SemaphoreAttribute : ThrottlerAttribute
    {
        /// <summary>
        /// Specifies the id of a globally defined semaphore that is used to decide 
        /// whether to process or delay the marked job.
        /// </summary>
        /// <param name="semaphoreId">Id of a globally defined semaphore.</param>
        /// <exception cref="ArgumentNullException"><paramref name="semaphoreId"/> is null.</exception>
        /// <exception cref="ArgumentException">The length of <paramref name="semaphoreId"/> must be less than or equal to 64.</exception>
        public SemaphoreAttribute([NotNull] string semaphoreId)
            : this(ThrottlingConfigurationExtensions.FilterProvider, semaphoreId)
        { }

        internal SemaphoreAttribute([NotNull] IJobFilterProvider filterProvider, [NotNull] string semaphoreId)
            : base(filterProvider)
        {
            if (String.IsNullOrEmpty(semaphoreId)) throw new ArgumentNullException(nameof(semaphoreId));
            if (semaphoreId.Length > ThrottlingManager.MaxIdLength) throw new ArgumentException($"Semaphore id length must be less than or equal to {ThrottlingManager.MaxIdLength}.", nameof(semaphoreId));
            SemaphoreId = ThrottlingHelper.NormalizeId(semaphoreId);
        }

        /// <summary>
        /// Gets the id of a globally defined semaphore that is used to decide 
        /// whether to process or delay the marked job.
        /// </summary>
        public string SemaphoreId { get; }

        /// <summary>
        /// Gets or sets the name of the job parameter that specifies an owner,
        /// that should be referenced when acquiring a lock over the given semaphore.
        /// This property allows to keep separate lock counts per value of the specified parameter.
        /// </summary>
        [CanBeNull]
        public string ParameterName { get; set; }

        /// <inheritdoc />
        public override string GetLockKey(ElectStateContext context)
        {
            // One lock per semaphore id, shared regardless of ParameterName.
            return ThrottlingHelper.GetSemaphoreLockKey(GetId(context));
        }

        /// <inheritdoc />
        public override string GetId(ElectStateContext context)
        {
            return SemaphoreId;
        }

        /// <inheritdoc />
        public override Action<IWriteOnlyTransaction> TryAcquire(ElectStateContext context, long timestamp, JobStorageConnection connection, out TimeSpan minimumDelay)
        {
            // Semaphores never suggest a delay; a rejected job has to be retried by the caller's
            // own policy.
            minimumDelay = TimeSpan.Zero;

            // The count is read before the existence check, so it is taken even for a semaphore
            // that does not exist.
            var processingCount = connection.GetSetCount(ThrottlingHelper.GetSemaphoreJobsKey(SemaphoreId));
            var maxCount = connection.GetSemaphoreMaxCount(SemaphoreId);
            if (maxCount == null)
            {
                throw new InvalidOperationException($"Semaphore '{SemaphoreId}' doesn't exist. Use ThrottlingManager.AddOrUpdateSemaphore method to add semaphores.");
            }

            // With ParameterName set, jobs sharing that parameter value share one set entry and
            // thus one slot.
            var ownerId = GetOwnerId(context);

            // When full, an owner that already holds a slot still passes, but with no write since
            // its entry exists.
            if (processingCount >= maxCount)
            {
                // Return an empty action if the owner already has a lock.
                return connection.SetContains(ThrottlingHelper.GetSemaphoreJobsKey(SemaphoreId), ownerId)
                    ? EmptyAction
                    : null;
            }

            // AddToSet on an existing owner is a no-op, so re-acquiring below the limit does not
            // take a second slot.
            return transaction => transaction.AddToSet(ThrottlingHelper.GetSemaphoreJobsKey(SemaphoreId), ownerId);
        }

        /// <inheritdoc />
        public override void ReleaseIfHeld(ElectStateContext context, IWriteOnlyTransaction transaction)
        {
            // Removes by owner, so with ParameterName set one job's release frees the slot for
            // every job sharing that value.
            transaction.RemoveFromSet(ThrottlingHelper.GetSemaphoreJobsKey(SemaphoreId), GetOwnerId(context));
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return "Semaphore";
        }

        /// <summary>
        /// A missing or empty ParameterName falls back to the job id, giving each job its own slot.
        /// </summary>
        private string GetOwnerId(ElectStateContext context)
        {
            return String.IsNullOrEmpty(ParameterName)
                ? context.BackgroundJob.Id
                : JobHelper.FromJson<string>(context.Connection.GetJobParameter(context.BackgroundJob.Id, ParameterName));
        }
    }
}
