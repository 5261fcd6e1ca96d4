using System;
using Hangfire.Annotations;
using Hangfire.States;

namespace Hangfire.Throttling
{
	/// <summary>
	/// Builds the storage keys. Every id-based key goes through NormalizeId, so ids that differ
	/// only in letter case share the same records and locks.
	/// </summary>
	internal static class ThrottlingHelper
	{
		/// <summary>
		/// Converts the identifier to the normalized form.
		/// </summary>
		/// <param name="id">The identifier to normalize.</param>
		/// <returns>Normalized form of the identifier.</returns>
		/// <exception cref="System.ArgumentNullException"><paramref name="id" /> is <see langword="null" />.</exception>
		/// <exception cref="System.ArgumentException"><paramref name="id" /> length is greater than 200 characters.</exception>
		public static string NormalizeId([NotNull] string id)
		{
			// An empty id also throws ArgumentNullException, not ArgumentException.
			if (string.IsNullOrEmpty(id))
			{
				throw new ArgumentNullException(nameof(id));
			}

			// The length is checked before lowercasing. Ids exactly at MaxIdLength are accepted.
			if (id.Length > ThrottlingManager.MaxIdLength)
			{
				throw new ArgumentException($"Identifier length must be less than or equal to {ThrottlingManager.MaxIdLength}.", nameof(id));
			}

			// The invariant culture keeps keys identical across servers with different locale
			// settings.
			return id.ToLowerInvariant();
		}
		
		/// <summary>
		/// Gets the redis set key that will store the list of all mutexes.
		/// </summary>
		/// <returns>Redis set key that will store the list of all mutexes.</returns>
		public static string GetMutexSetKey()
		{
			return "sync:set:mx";
		}

		/// <summary>
		/// Gets the key of the redis set. This set will store the list of all
		/// background jobs that hold the named mutex.
		/// Jobs will be stored in the format "JobType.MethodName".
		/// </summary>
		/// <param name="mutexId">Lockable resource identifier.</param>
		/// <returns>Redis set key that will store the list of all background jobs that hold the named mutex.</returns>
		public static string GetMutexKey(string mutexId)
		{
			return $"sync:mx:{NormalizeId(mutexId)}";
		}
		
		/// <summary>
		/// Gets the redis key that should be used for distributed locking,
		/// when updating the value of a background job's mutex.
		/// </summary>
		/// <param name="mutexId">Lockable resource identifier.</param>
		/// <returns>Redis key that should be used for distributed locking.</returns>
		public static string GetMutexLockKey(string mutexId)
		{
			// The lock keys use the "sync:l:" prefix, so they can never collide with the data keys
			// they guard.
			return $"sync:l:mx:{NormalizeId(mutexId)}";
		}
		
		/// <summary>
		/// Gets the redis set key that will store the list of all semaphores.
		/// </summary>
		/// <returns>Redis set key that will store the list of all semaphores.</returns>
		public static string GetSemaphoreSetKey()
		{
			return "sync:set:sm";
		}

		/// <summary>
		/// Gets the key of the redis hash. It will have the following fields:
		/// <list type="bullet">
		///     <item>"max" *mandatory* - maximum allowed conncurency level</item>
		/// </list> 
		/// </summary>
		/// <param name="semaphoreId">Lockable resource identifier.</param>
		/// <returns>Redis hash key.</returns>
		public static string GetSemaphoreKey(string semaphoreId)
		{
			return $"sync:sm:{NormalizeId(semaphoreId)}";
		}
		
		/// <summary>
		/// Gets the key of the redis set. This set will store the list of all background jobs
		/// that have the named semaphore.
		/// </summary>
		/// <param name="semaphoreId">Lockable resource identifier.</param>
		/// <returns>Redis set key that will store the list of all background jobs that have the named semaphore.</returns>
		public static string GetSemaphoreJobsKey(string semaphoreId)
		{
			// This key differs from GetSemaphoreKey: that one holds the "max" hash, while this one
			// holds the set of jobs.
			return $"sync:j:sm:{NormalizeId(semaphoreId)}";
		}

		/// <summary>
		/// Gets the redis key that should be used for distributed locking,
		/// when updating the value of a background job's semaphore.
		/// </summary>
		/// <param name="semaphoreId">Lockable resource identifier.</param>
		/// <returns>Redis key that should be used for distributed locking.</returns>
		public static string GetSemaphoreLockKey(string semaphoreId)
		{
			return $"sync:l:sm:{NormalizeId(semaphoreId)}";
		}
		
		/// <summary>
		/// Gets the redis set key that will store the list of all dynamic windows.
		/// </summary>
		/// <returns>Redis set key that will store the list of all dynamic windows.</returns>
		public static string GetDynamicWindowSetKey()
		{
			return "sync:set:dp";
		}

		/// <summary>
		/// Gets the key of the redis hash. It will have the following fields:
		/// <list type="bullet">
		///     <item>"obj" *mandatory* - serialized counters instance</item>
		/// </list> 
		/// </summary>
		/// <param name="dynamicWindowId">Lockable resource identifier.</param>
		/// <returns>Redis hash key.</returns>
		public static string GetDynamicWindowKey(string dynamicWindowId)
		{
			return $"sync:dp:{NormalizeId(dynamicWindowId)}";
		}

		/// <summary>
		/// Gets the redis key that should be used for distributed locking,
		/// when updating the value of a background job's dynamic window.
		/// </summary>
		/// <param name="dynamicWindowId">Lockable resource identifier.</param>
		/// <returns>Redis key that should be used for distributed locking.</returns>
		public static string GetDynamicWindowLockKey(string dynamicWindowId)
		{
			return $"sync:l:dp:{NormalizeId(dynamicWindowId)}";
		}

		/// <summary>
		/// Gets the redis set key that will store the list of all fixed windows.
		/// </summary>
		/// <returns>Redis set key that will store the list of all fixed windows.</returns>
		public static string GetFixedWindowSetKey()
		{
			return "sync:set:fw";
		}

		/// <summary>
		/// Gets the key of the redis hash. It will have the following fields:
		/// <list type="bullet">
		///     <item>"obj" *mandatory* - serialized counters instance</item>
		/// </list> 
		/// </summary>
		/// <param name="fixedWindowId">Lockable resource identifier.</param>
		/// <returns>Redis hash key.</returns>
		public static string GetFixedWindowKey(string fixedWindowId)
		{
			return $"sync:fw:{NormalizeId(fixedWindowId)}";
		}

		/// <summary>
		/// Gets the redis key that should be used for distributed locking,
		/// when updating the value of a background job's fixed window.
		/// </summary>
		/// <param name="fixedWindowId">Lockable resource identifier.</param>
		/// <returns>Redis key that should be used for distributed locking.</returns>
		public static string GetFixedWindowLockKey(string fixedWindowId)
		{
			return $"sync:l:fw:{NormalizeId(fixedWindowId)}";
		}

		/// <summary>
		/// Gets the redis set key that will store the list of all sliding windows.
		/// </summary>
		/// <returns>Redis set key that will store the list of all sliding windows.</returns>
		public static string GetSlidingWindowSetKey()
		{
			return "sync:set:sw";
		}

		/// <summary>
		/// Gets the key of the redis hash. It will have the following fields:
		/// <list type="bullet">
		///     <item>"obj" *mandatory* - serialized counters instance</item>
		/// </list> 
		/// </summary>
		/// <param name="slidingWindowId">Lockable resource identifier.</param>
		/// <returns>Redis hash key.</returns>
		public static string GetSlidingWindowKey(string slidingWindowId)
		{
			return $"sync:sw:{NormalizeId(slidingWindowId)}";
		}

		/// <summary>
		/// Gets the redis key that should be used for distributed locking,
		/// when updating the value of a background job's sliding window.
		/// </summary>
		/// <param name="slidingWindowId">Lockable resource identifier.</param>
		/// <returns>Redis key that should be used for distributed locking.</returns>
		public static string GetSlidingWindowLockKey(string slidingWindowId)
		{
			return $"sync:l:sw:{NormalizeId(slidingWindowId)}";
		}
		
		/// <summary>
		/// Method <c>ThrottlingStrategy</c> Returns state based on action parameter
		/// and delay parameter.
		/// </summary>
		/// <param name="action">The action that needs to be performed when limits were exceeded.</param>
		/// <param name="delay">Delay amount to determine elected state timestamp</param>
		/// <param name="reason">A founded reason why state was elected instead of Processing state</param>
		/// <returns>State for current execution</returns>
		public static IState ThrottlingStrategy(
			ThrottlingAction action, TimeSpan delay, string reason)
		{
			// DeleteJob ignores the delay entirely.
			if (action == ThrottlingAction.DeleteJob)
			{
				return new DeletedState{ Reason = reason };
			}

			// A zero or negative delay requeues the job immediately. A positive delay schedules
			// it. Example: 10s yields ScheduledState 10 seconds from now.
			return delay <= TimeSpan.Zero
				? new EnqueuedState{ Reason = reason }
				: (IState)new ScheduledState(delay) { Reason = reason };
		}
	}
}
