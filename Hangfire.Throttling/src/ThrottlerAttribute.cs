using System;
using System.Linq;
using System.Reflection;

using Hangfire.Annotations;
using Hangfire.Common;
using Hangfire.States;
using Hangfire.Storage;

namespace Hangfire.Throttling
{
	/// <summary>
	/// Base class for each limiter. It fails a job that is about to run or finish if no
	/// ThrottlingAttribute applies to it, because without that filter nothing acquires or releases
	/// this limiter.
	/// </summary>
	public abstract class ThrottlerAttribute : JobFilterAttribute, IElectStateFilter
	{
		/// <summary>
		/// Shared no-op transaction action, for throttlers that need nothing written.
		/// </summary>
		internal readonly Action<IWriteOnlyTransaction> EmptyAction = x => { };
		private readonly IJobFilterProvider _filterProvider;

		protected ThrottlerAttribute([CanBeNull] IJobFilterProvider filterProvider)
		{
			// With no provider given, the global Hangfire providers are used to look for
			// ThrottlingAttribute.
			_filterProvider = filterProvider ?? JobFilterProviders.Providers;
			// Defaults to acquiring on Processing and releasing on leaving it.
			Mode = ThrottlerMode.AcquireAndRelease;
		}

		/// <summary>
		/// Gets or sets the mode of the throttler.
		/// </summary>
		public ThrottlerMode Mode { get; set; }

		/// <summary>
		/// Gets whether the current <see cref="ThrottlerAttribute"/> is enabled.
		/// </summary>
		/// <param name="context">The elected state context.</param>
		public virtual bool GetEnabled(ElectStateContext context) => true;

		/// <summary>
		/// Gets a lock key that should be used to block other operations.
		/// </summary>
		/// <param name="context">The elected state context.</param>
		public abstract string GetLockKey(ElectStateContext context);

		/// <summary>
		/// Gets a unique key that identifies a throttler.
		/// </summary>
		/// <param name="context">The elected state context.</param>
		public abstract string GetId(ElectStateContext context);

		/// <summary>
		/// Attempts to acquire a throttler, and returns a transactional action that should be committed together 
		/// with the job's state.
		/// </summary>
		/// <param name="context">The elected state context.</param>
		/// <param name="timestamp">The current timestamp.</param>
		/// <param name="connection">The storage connection.</param>
		/// <param name="minimumDelay">Minimum amount of time the job should wait before retry.</param>
		public abstract Action<IWriteOnlyTransaction> TryAcquire(
			ElectStateContext context, long timestamp, JobStorageConnection connection, out TimeSpan minimumDelay);

		/// <summary>
		/// Default does nothing. Throttlers that keep per-job state override this to undo it in the
		/// given transaction.
		/// </summary>
		public virtual void ReleaseIfHeld(ElectStateContext context, IWriteOnlyTransaction transaction)
		{
		}

		/// <summary>
		/// Fails the job when the throttling filter is not applied to it.
		/// </summary>
		/// <param name="context">The elected state context.</param>
		public void OnStateElection(ElectStateContext context)
		{
			// The check only runs when the job would start or finish, since those are the moments
			// the filter must act.
			if (context.CandidateState is ProcessingState || context.CandidateState.IsFinal)
			{
				// Any filter assignable to ThrottlingAttribute counts, whether it is set globally
				// or on the job.
				var filter = _filterProvider
					.GetFilters(context.BackgroundJob.Job)
					.FirstOrDefault(x => typeof(ThrottlingAttribute).GetTypeInfo().IsAssignableFrom(x.Instance.GetType().GetTypeInfo()));

				if (filter == null)
				{
					context.CandidateState = new FailedState(new InvalidOperationException(
						$"The {typeof(ThrottlingAttribute)} filter can not be found for this method. Either apply it globally by calling the `GlobalConfiguration.Configuration.UseThrottling` method or locally to use throttling attributes first."));
				}
			}
		}
	}
}
