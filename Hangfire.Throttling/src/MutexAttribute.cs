/*
 * Lets a job pass state election only when a named mutex is free or already held by the same
 * owner. The mutex id comes from formatting MutexIdFormat with the job's arguments, and the owner
 * is the job id or a named job parameter. TryAcquire reads the current owner from the mutex's
 * storage set and, if allowed, returns a callback that records ownership in two sets.
 * ReleaseIfHeld removes those same two entries. GetDescription turns the optional description into
 * display text.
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
    /// <summary>
    /// AllowMultiple lets one job carry several mutexes, each with its own id format.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Interface, AllowMultiple = true)]
    public  class MutexAttribute : ThrottlerAttribute
    {
        public MutexAttribute([NotNull] string mutexIdFormat)
            : this(mutexIdFormat, null)
        {
        }

        public MutexAttribute([NotNull] string mutexIdFormat, [CanBeNull] string description)
            : this(ThrottlingConfigurationExtensions.FilterProvider, mutexIdFormat, description)
        {
        }

        /// <exception cref="ArgumentNullException"><paramref name="mutexIdFormat"/> is <see langword="null"/> or empty.</exception>
        /// <exception cref="ArgumentException"><paramref name="mutexIdFormat"/> length is greater than <see cref="Hangfire.Throttling.ThrottlingManager.MaxIdLength"/>.</exception>
        internal MutexAttribute(
            [NotNull] IJobFilterProvider filterProvider,
            [NotNull] string mutexIdFormat,
            [CanBeNull] string description)
            : base(filterProvider)
        {
            if (String.IsNullOrEmpty(mutexIdFormat))
            {
                throw new ArgumentNullException("mutexIdFormat");
            }

            // The check measures the format string itself; the id that GetId produces from it is
            // not measured here.
            if (mutexIdFormat.Length > ThrottlingManager.MaxIdLength)
            {
                throw new
                    ArgumentException(
                        String.Format("MutexIdFormat length must be less than or equal to {0}.", ThrottlingManager.MaxIdLength),
                        "mutexIdFormat");
            }

            MutexIdFormat = mutexIdFormat;
            Description = description;
        }

        [NotNull]
        public string MutexIdFormat { get; }

        [CanBeNull]
        public string Description { get; }

        /// <summary>
        /// When set, the owner is read from the job parameter with this name, so separate jobs with
        /// equal parameter values count as one owner; otherwise each job owns by its own id.
        /// </summary>
        [CanBeNull]
        public string ParameterName { get; set; }

        public override string GetLockKey(ElectStateContext context)
        {
            return ThrottlingHelper.GetMutexLockKey(GetId(context));
        }

        public override string GetId([NotNull]ElectStateContext context)
        {
            return GetId(context.BackgroundJob.Job);
        }

        /// <exception cref="InvalidOperationException">Owner identifier is <see langword="null"/>, e.g. the parameter named by the <see cref="ParameterName"/> property does not exist.</exception>
        public override Action<IWriteOnlyTransaction> TryAcquire(ElectStateContext context, Int64 timestamp, JobStorageConnection connection, out TimeSpan minimumDelay)
        {
            minimumDelay = TimeSpan.Zero;
            var mutexId = GetId(context);
            var ownerId = GetOwnerId(context);

            if (ownerId == null)
            {
                throw new InvalidOperationException("Owner can not be null. Ensure ParameterName property points to an existing parameter with non-null value.");
            }

            // Reads the entries at index range 0 to 1, but only the first is compared below.
            var owners = connection.GetRangeFromSet(ThrottlingHelper.GetMutexKey(mutexId), 0, 1);

            // The match ignores case, so an owner that already holds the mutex passes again.
            // Example: if the set holds "42" and the owner is "42", a callback is returned; if it
            // holds "17", null is returned.
            if (owners.Count > 0 && !owners[0].Equals(ownerId, StringComparison.OrdinalIgnoreCase))
            {
                // Null means the mutex belongs to another owner; minimumDelay stays zero, so no
                // wait time is suggested.
                return null;
            }

            // Writes are deferred to a callback so the caller can apply them in its own
            // transaction. The global set gets "mutexId/ownerId" so held mutexes can be listed;
            // the per-mutex set gets the owner.
            return transaction =>
            {
                transaction.AddToSet(
                    ThrottlingHelper.GetMutexSetKey(),
                    String.Format(CultureInfo.InvariantCulture, "{0}/{1}", mutexId, ownerId));

                transaction.AddToSet(ThrottlingHelper.GetMutexKey(mutexId), ownerId);
            };
        }

        public override void ReleaseIfHeld(ElectStateContext context, IWriteOnlyTransaction transaction)
        {
            var mutexId = GetId(context);
            var ownerId = GetOwnerId(context);

            // Must build the same "{0}/{1}" string as TryAcquire, or the global-set entry would
            // not match and would stay behind.
            transaction.RemoveFromSet(ThrottlingHelper.GetMutexSetKey(),
                String.Format(CultureInfo.InvariantCulture, "{0}/{1}", mutexId, ownerId));

            transaction.RemoveFromSet(ThrottlingHelper.GetMutexKey(mutexId), ownerId);
        }

        public override string ToString()
        {
            return "Mutex";
        }

        public string GetDescription(JobStorage storage, string mutexId, BackgroundJob job)
        {
            return GetDescription(storage, mutexId, job.Job);
        }

        public string GetDescription(JobStorage storage, string mutexId, Job job)
        {
            if (storage == null)
            {
                throw new ArgumentNullException("storage");
            }

            if (mutexId == null)
            {
                throw new ArgumentNullException("mutexId");
            }

            if (job == null)
            {
                throw new ArgumentNullException("job");
            }

            // On a job with several mutex attributes, only the attribute whose formatted id
            // matches supplies a description.
            if (!mutexId.Equals(GetId(job), StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }

            if (Description == null)
            {
                return null;
            }

            string result;
            try
            {
                // Uses the current culture because this is display text. If the format fails, for
                // example when it refers to more arguments than the job has, the raw description
                // is returned.
                result = String.Format(CultureInfo.CurrentCulture, Description, job.Args.ToArray());
            }
            catch (Exception)
            {
                result = Description;
            }

            return result;
        }

        private string GetOwnerId(ElectStateContext context)
        {
            if (!String.IsNullOrEmpty(ParameterName))
            {
                var ownerId = context.Connection.GetJobParameter(context.BackgroundJob.Id, ParameterName);
                // The parameter value is stored as JSON and is decoded to a string here.
                return JobHelper.FromJson<string>(ownerId);
            }

            return context.BackgroundJob.Id;
        }

        /// <exception cref="ArgumentNullException"><paramref name="job"/> is <see langword="null"/>.</exception>
        private string GetId(Job job)
        {
            if (job == null)
            {
                throw new ArgumentNullException("job");
            }

            // Example: format "order:{0}" with arguments [17] gives "order:17" before
            // normalization.
            return ThrottlingHelper.NormalizeId(
                String.Format(CultureInfo.InvariantCulture, MutexIdFormat, job.Args.ToArray()));
        }
    }
}
