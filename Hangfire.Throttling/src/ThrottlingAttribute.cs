using System;
using System.Collections.Generic;
using System.Linq;

using Hangfire.Annotations;
using Hangfire.Common;
using Hangfire.States;
using Hangfire.Storage;

namespace Hangfire.Throttling
{
	/// <summary>
	/// Allows to postpone the execution of the background job when throttling limits will be exceeded.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Interface,
		AllowMultiple = false)]
	public sealed class ThrottlingAttribute : JobFilterAttribute, IElectStateFilter
	{
		/// <summary>
		/// Default behavior when limits are hit is to retry the job.
		/// </summary>
		internal const ThrottlingAction DefaultThrottlingAction = ThrottlingAction.RetryJob;
		/// <summary>
		/// -1 is a sentinel meaning "use the global default delay"; 0 and up are explicit values.
		/// </summary>
		internal const int DefaultMinimumDelayInSeconds = -1;
		private static readonly TimeSpan AcquireThrottlerLockTimeout = TimeSpan.FromSeconds(30);
		
		private readonly Func<DateTime> _clock;
		private readonly IJobFilterProvider _filterProvider;

		/// <summary>
		/// Allows to postpone the execution of the background job when throttling limits will be exceeded.
		/// The action will be retried shortly.
		/// </summary>
		public ThrottlingAttribute() : this(DefaultThrottlingAction)
		{
		}

		/// <summary>
		/// Allows to postpone the execution of the background job when throttling limits will be exceeded.
		/// Also allows to specify the retry strategy.
		/// </summary>
		/// <param name="action">The action that needs to be performed when limits were exceeded.</param>
		public ThrottlingAttribute(ThrottlingAction action) : this(action, DefaultMinimumDelayInSeconds)
		{
		}

		/// <summary>
		/// Allows to postpone the execution of the background job when throttling limits will be exceeded.
		/// Also allows to specify the retry strategy and minimum delay.
		/// </summary>
		/// <param name="action">The action that needs to be performed when limits were exceeded.</param>
		/// <param name="minimumDelayInSeconds">
		/// The value in seconds. This allows the job to wait some time before retry for example to let the Hangfire cluster to become stable again (to avoid race conditions between multiple job servers).
		/// </param>
		public ThrottlingAttribute(ThrottlingAction action, int minimumDelayInSeconds)
			: this(() => DateTime.UtcNow, ThrottlingConfigurationExtensions.FilterProvider, minimumDelayInSeconds, (delay, reason) => ThrottlingHelper.ThrottlingStrategy(action, delay, reason))
		{
		}

		internal ThrottlingAttribute(
			[NotNull]Func<DateTime> clock,
			[NotNull]IJobFilterProvider filterProvider, 
			int minimumDelayInSeconds, 
			[NotNull]Func<TimeSpan, string, IState> throttlingStrategy)
		{
			if (clock == null)
			{
				throw new ArgumentNullException(nameof(clock));
			}

			if (filterProvider == null)
			{
				throw new ArgumentNullException(nameof(filterProvider));
			}
			
			// Values below -1 are rejected. -1 itself is allowed as the sentinel even though the
			// message says non-negative.
			if (minimumDelayInSeconds < DefaultMinimumDelayInSeconds)
			{
				throw new ArgumentOutOfRangeException(nameof(minimumDelayInSeconds), "The value must be non-negative.");
			}

			if (throttlingStrategy == null)
			{
				throw new ArgumentNullException(nameof(throttlingStrategy));
			}

			_clock = clock;
			_filterProvider = filterProvider;
			Order = 9999; //Running after StateElectionAttribute filters to obtain the candidate state from them second.
						// Also running after AutomaticRetryAttribute to configure the ScheduledState as expected
			MinimumDelayInSeconds = minimumDelayInSeconds;
			ThrottlingStrategy = throttlingStrategy;
		}

		public int MinimumDelayInSeconds { get; }

		public Func<TimeSpan, string, IState> ThrottlingStrategy { get; }

		///<summary>
		/// Throttlers are acquired when the background job moves to the processing state.
		/// When StrictMode is true, throttlers are released only when the background job
		/// moves to a final state.
		/// When StrictMode is false, throttlers are also released when the background job
		/// leaves the processing state.
		/// </summary>
		public bool StrictMode { get; set; }

		/// <inheritdoc/>.
		public void OnStateElection(ElectStateContext context)
		{
			if (context.CandidateState is ProcessingState)
			{
				AcquireThrottlers(context);
			}
			else if (context.CandidateState.IsFinal || StrictMode == false && ProcessingState.StateName.Equals(context.CurrentState, StringComparison.OrdinalIgnoreCase))
			{
				ReleaseThrottlers(context);
			}
		}

		private void AcquireThrottlers(ElectStateContext context)
		{
			// Locks are pushed onto a stack, so ReleaseLocks disposes them in reverse order of
			// acquisition.
			var distributedLocks = new Stack<IDisposable>();
			
				try
				{
					var throttlers = GetOrderedThrottlers(context, ThrottlerMode.Acquire);
					// Example: MinimumDelayInSeconds = -1 falls back to the global default, and 5
					// gives a 5-second delay.
					var globalDelay = TimeSpan.FromSeconds(MinimumDelayInSeconds >= 0 ? MinimumDelayInSeconds : ThrottlingConfigurationExtensions.DefaultMinimumDelayInSeconds);
					
					// All locks are taken before any limiter is checked, so the checks and the
					// commit see a consistent state.
					if (TryAcquireAllDistributedLocks(distributedLocks, throttlers, context, out var failedId) == false)
					{
						context.CandidateState = ThrottlingStrategy.Invoke(globalDelay,
							$"Couldn't acquire distributed lock for throttler '{failedId}' due to timeout exception.");
						return;
					}
					
					if (TryAcquireThrottlers(context, throttlers, out var failedThrottlers) == false)
					{
						// The job waits for the slowest failing limiter, and never less than the
						// global delay. Example: delays 2s and 10s with a global 5s give 10s.
						var maxDelay = failedThrottlers.Select(x => x.Item2).Max();

						if (globalDelay > maxDelay)
						{
							maxDelay = globalDelay;
						}
						
						context.CandidateState = ThrottlingStrategy.Invoke(maxDelay,
							$"Couldn't acquire {string.Join(", ", failedThrottlers.Select(x => $"{x.Item1}(\"{x.Item1.GetId(context)}\")"))}: limit exceeded");
					}
				}
				finally
				{
					// Runs even when a strategy or throttler throws, so no lock outlives this
					// election.
					ReleaseLocks(distributedLocks);
				}
		}

		/// <summary>
		/// All or nothing: the acquire actions are committed only if every throttler succeeded, so
		/// a partial failure reserves nothing.
		/// </summary>
		private bool TryAcquireThrottlers(
			ElectStateContext context,
			IEnumerable<ThrottlerAttribute> throttlers,
			out ICollection<Tuple<ThrottlerAttribute, TimeSpan>> failedThrottlers)
		{
			// One timestamp is shared by all throttlers, so windows are judged at the same
			// instant.
			var timestamp = JobHelper.ToTimestamp(_clock());
			var connection = context.Connection.AsJobStorageConnection();

			var queue = new Queue<Action<IWriteOnlyTransaction>>();
			failedThrottlers = new List<Tuple<ThrottlerAttribute, TimeSpan>>();
			
			foreach (var throttler in throttlers)
			{
				Action<IWriteOnlyTransaction> action = throttler.TryAcquire(context, timestamp, connection, out var minimumDelay);
				if (action == null)
				{
					failedThrottlers.Add(new Tuple<ThrottlerAttribute, TimeSpan>(throttler, minimumDelay));
				}
				else
				{
					queue.Enqueue(action);
				}
			}

			if (failedThrottlers.Any())
			{
				return false;
			}

			// This commit is a separate transaction from the job's state change, and it happens
			// before the candidate state is applied.
			CommitThrottlerActions(context, queue);
			return true;
		}

		private void ReleaseThrottlers(ElectStateContext context)
		{
			foreach (var throttler in GetOrderedThrottlers(context, ThrottlerMode.Release))
			{
				// Release writes go into the election's own transaction, so they commit together
				// with the job's new state.
				throttler.ReleaseIfHeld(context, context.Transaction);
			}
		}

		private static void CommitThrottlerActions(ElectStateContext context, Queue<Action<IWriteOnlyTransaction>> actions)
		{
			using (var transaction = context.Connection.CreateWriteTransaction())
			{
				foreach (var action in actions)
				{
					action.Invoke(transaction);
				}
				transaction.Commit();
			}
		}

		/// <summary>
		/// Stops at the first lock that times out. Locks taken so far stay in the stack so the
		/// caller's finally can release them.
		/// </summary>
		private static bool TryAcquireAllDistributedLocks(Stack<IDisposable> distributedLocks, IEnumerable<ThrottlerAttribute> throttlers, ElectStateContext context, out string failedId)
		{
			foreach (var throttler in throttlers)
			{
				// Each lock waits up to 30 seconds.
				if (TryAcquireDistributedLock(throttler, context, AcquireThrottlerLockTimeout, out var distributedLock) == false)
				{
					failedId = throttler.GetId(context);
					return false;
				}
				
				distributedLocks.Push(distributedLock);
			}

			failedId = null;
			return true;
		}

		private static bool TryAcquireDistributedLock(ThrottlerAttribute throttler, ElectStateContext context, TimeSpan timeout, out IDisposable distributedLock)
		{
			try
			{
				distributedLock = context.Connection.AcquireDistributedLock(throttler.GetLockKey(context), timeout);
				return true;
			}
			catch (DistributedLockTimeoutException)
			{
				distributedLock = null;
				return false;
			}
		}

		/// <summary>
		/// Throttlers are sorted by lock key so every server takes locks in the same order, which
		/// avoids deadlocks between concurrent jobs.
		/// </summary>
		private IReadOnlyCollection<ThrottlerAttribute> GetOrderedThrottlers(ElectStateContext context, ThrottlerMode mode)
		{
			var throttlers = _filterProvider
				.GetFilters(context.BackgroundJob.Job)
				.Select(x => x.Instance)
				.OfType<ThrottlerAttribute>()
				.Where(attribute => attribute.Mode.HasFlag(mode) && attribute.GetEnabled(context))
				.OrderBy(attribute => attribute.GetLockKey(context), StringComparer.OrdinalIgnoreCase)
				.ToList();

			// After sorting, equal lock keys sit next to each other, so one adjacent pass finds
			// duplicates. Taking the same lock twice would conflict with itself.
			if (throttlers.Count > 1)
			{
				for (var i = 1; i < throttlers.Count; i++)
				{
					if (throttlers[i - 1].GetLockKey(context)
						.Equals(throttlers[i].GetLockKey(context), StringComparison.OrdinalIgnoreCase))
					{
						throw new InvalidOperationException($"Duplicate throttlers found on {context.BackgroundJob.Job.Type.FullName}.{context.BackgroundJob.Job.Method.Name} methods: '{throttlers[i - 1].GetId(context)}' and '{throttlers[i].GetId(context)}'");
					}
				}
			}

			return throttlers;
		}

		private static void ReleaseLocks(IEnumerable<IDisposable> disposables)
		{
			foreach (var disposable in disposables)
			{
				try
				{
					disposable.Dispose();
				}
				catch // Ignore all dispose exceptions
				{
				}
			}
		}
	}
}
