/*
 * Reads and writes throttler state kept in storage hashes and sets, and builds every key through
 * ThrottlingHelper, so ids are normalized to lower case and a null, empty or overlong id throws
 * before storage is touched. A semaphore hash keeps its limit in field "max". Fixed, sliding and
 * dynamic window hashes keep a serialized object in field "obj". Any of these hashes may also hold
 * a description in field "d". Readers need a JobStorageConnection, which AsJobStorageConnection
 * provides. Writers only add commands to an IWriteOnlyTransaction, so nothing is stored until the
 * caller commits it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Hangfire.Annotations;
using Hangfire.Storage;

namespace Hangfire.Throttling
{
	internal static class StorageConnectionExtensions
	{
		/// <summary>
		/// Determines whether the specified set contains value.
		/// </summary>
		/// <param name="connection">The connection.</param>
		/// <param name="key">The set's key.</param>
		/// <param name="value">The value.</param>
		public static bool SetContains([NotNull] this IStorageConnection connection, [NotNull] string key, string value)
		{
			// Loads every member of the set and tests membership in memory, so the cost grows with
			// the size of the set.
			var values = connection.GetAllItemsFromSet(key);

			return values.Contains(value);
		}

		/// <summary>
		/// Converts storage connection to a job storage specific storage.
		/// </summary>
		/// <param name="connection">The connection.</param>
		public static JobStorageConnection AsJobStorageConnection([NotNull] this IStorageConnection connection)
		{
			// The as-cast yields null for any other connection type, and that case is turned into
			// a NotSupportedException rather than returned.
			var jobStorageConnection = connection as JobStorageConnection;
			if (jobStorageConnection == null)
			{
				throw new NotSupportedException($"Job storage connection {connection.GetType()} isn't derived from {nameof(JobStorageConnection)}");
			}

			return jobStorageConnection;
		}

		public static long? GetSemaphoreMaxCount(this JobStorageConnection connection, string semaphoreId)
		{
			// A missing field and non-numeric text both give null. For example, "5" gives 5 and
			// "abc" gives null.
			return long.TryParse(connection.GetValueFromHash(ThrottlingHelper.GetSemaphoreKey(semaphoreId), "max"), out long maxValue)
				? maxValue
				: (long?)null;
		}

		public static long? GetSemaphoreMaxCountWithDescription(this JobStorageConnection connection, string semaphoreId, out string description)
		{
			var key = ThrottlingHelper.GetSemaphoreKey(semaphoreId);
			// Reads the whole hash in one call, so the limit and the description come from the
			// same read.
			var values = connection.GetAllEntriesFromHash(key);
			if (values.TryGetValue("max", out var maxValue) == false)
			{
				description = null;
				return null;
			}

			if (long.TryParse(maxValue, out long maxIntValue) == false)
			{
				description = null;
				return null;
			}
			
			// Leaves description null when "d" is absent. It is an empty string when a setter
			// stored a null description.
			values.TryGetValue("d", out description);
			
			return maxIntValue;
		}

		public static void SetSemaphoreMaxCount(this IWriteOnlyTransaction transaction, string semaphoreId, int maxCount, string description)
		{
			// Sets "max" and "d" together. The limit is formatted with the invariant culture, so
			// it is plain digits that long.TryParse in the readers accepts.
			transaction.SetRangeInHash(
				ThrottlingHelper.GetSemaphoreKey(semaphoreId),
				new Dictionary<string, string>
				{
					{ "max", maxCount.ToString(CultureInfo.InvariantCulture) },
					{ "d", description ?? string.Empty } 
				});
		}
		
		public static FixedWindow GetFixedWindow(this JobStorageConnection connection, string fixedWindowId)
		{
			// A missing or whitespace-only "obj" gives null instead of calling Deserialize.
			var serializedObject = connection.GetValueFromHash(ThrottlingHelper.GetFixedWindowKey(fixedWindowId), "obj");
			return string.IsNullOrWhiteSpace(serializedObject) == false
				? FixedWindow.Deserialize(serializedObject)
				: null;
		}

		public static FixedWindow GetFixedWindowWithDescription(this JobStorageConnection connection, string fixedWindowId, out string description)
		{
			var key = ThrottlingHelper.GetFixedWindowKey(fixedWindowId);
			var values = connection.GetAllEntriesFromHash(key);
			// An absent or blank "obj" returns null and a null description, even when "d" is set.
			if (values.TryGetValue("obj", out var serializedObject) == false || string.IsNullOrWhiteSpace(serializedObject))
			{
				description = null;
				return null;
			}
			
			values.TryGetValue("d", out description);
			
			return FixedWindow.Deserialize(serializedObject);
		}

		public static void SetFixedWindow(
			this IWriteOnlyTransaction transaction,
			string fixedWindowId,
			FixedWindow fixedWindow)
		{
			// Only "obj" is passed here, so this call does not write "d".
			transaction.SetRangeInHash(
				ThrottlingHelper.GetFixedWindowKey(fixedWindowId),
				new Dictionary<string, string>
				{
					{ "obj", fixedWindow.Serialize() }
				});
		}
		
		public static void SetFixedWindow(
			this IWriteOnlyTransaction transaction,
			string fixedWindowId,
			FixedWindow fixedWindow, string description)
		{
			// Writes the window and its description together, storing a null description as an
			// empty string.
			transaction.SetRangeInHash(
				ThrottlingHelper.GetFixedWindowKey(fixedWindowId),
				new Dictionary<string, string>
				{
					{ "obj", fixedWindow.Serialize() },
					{ "d", description ?? string.Empty } 
				});
		}
		
		public static SlidingWindow GetSlidingWindow(this JobStorageConnection connection, string slidingWindowId)
		{
			// Same null-on-blank rule as GetFixedWindow, but for the sliding window key.
			var serializedObject = connection.GetValueFromHash(ThrottlingHelper.GetSlidingWindowKey(slidingWindowId), "obj");
			return string.IsNullOrWhiteSpace(serializedObject) == false
				? SlidingWindow.Deserialize(serializedObject)
				: null;
		}
		
		public static SlidingWindow GetSlidingWindowWithDescription(this JobStorageConnection connection, string slidingWindowId, out string description)
		{
			var key = ThrottlingHelper.GetSlidingWindowKey(slidingWindowId);
			var values = connection.GetAllEntriesFromHash(key);
			// An absent or blank "obj" returns null and a null description, even when "d" exists.
			if (values.TryGetValue("obj", out var serializedObject) == false || string.IsNullOrWhiteSpace(serializedObject))
			{
				description = null;
				return null;
			}
			
			values.TryGetValue("d", out description);
			
			return SlidingWindow.Deserialize(serializedObject);
		}

		public static void SetSlidingWindow(
			this IWriteOnlyTransaction transaction,
			string slidingWindowId,
			SlidingWindow slidingWindow)
		{
			// Only "obj" is passed here, so this call does not write "d".
			transaction.SetRangeInHash(
				ThrottlingHelper.GetSlidingWindowKey(slidingWindowId),
				new Dictionary<string, string>
				{
					{ "obj", slidingWindow.Serialize() }
				});
		}
		
		public static void SetSlidingWindow(
			this IWriteOnlyTransaction transaction,
			string slidingWindowId,
			SlidingWindow slidingWindow, string description)
		{
			// Writes the sliding window and its description together, with null stored as an empty
			// string.
			transaction.SetRangeInHash(
				ThrottlingHelper.GetSlidingWindowKey(slidingWindowId),
				new Dictionary<string, string>
				{
					{ "obj", slidingWindow.Serialize() },
					{ "d", description ?? string.Empty } 
				});
		}
		
		public static DynamicWindow GetDynamicWindow(this JobStorageConnection connection, string dynamicWindowId)
		{
			// Same null-on-blank rule as the other window readers, applied to the dynamic window
			// key.
			var serializedObject = connection.GetValueFromHash(ThrottlingHelper.GetDynamicWindowKey(dynamicWindowId), "obj");
			return string.IsNullOrWhiteSpace(serializedObject) == false
				? DynamicWindow.Deserialize(serializedObject)
				: null;
		}
		
		public static DynamicWindow GetDynamicWindowWithDescription(this JobStorageConnection connection, string dynamicWindowId, out string description)
		{
			var key = ThrottlingHelper.GetDynamicWindowKey(dynamicWindowId);
			var values = connection.GetAllEntriesFromHash(key);
			// An absent or blank "obj" returns null and a null description.
			if (values.TryGetValue("obj", out var serializedObject) == false || string.IsNullOrWhiteSpace(serializedObject))
			{
				description = null;
				return null;
			}
			
			values.TryGetValue("d", out description);
			
			return DynamicWindow.Deserialize(serializedObject);
		}

		public static void SetDynamicWindow(
			this IWriteOnlyTransaction transaction,
			string dynamicWindowId,
			DynamicWindow dynamicWindow)
		{
			// Only "obj" is passed here, so this call does not write "d".
			transaction.SetRangeInHash(
				ThrottlingHelper.GetDynamicWindowKey(dynamicWindowId),
				new Dictionary<string, string>
				{
					{ "obj", dynamicWindow.Serialize() }
				});
		}
		
		public static void SetDynamicWindow(
			this IWriteOnlyTransaction transaction,
			string dynamicWindowId,
			DynamicWindow dynamicWindow, string description)
		{
			// Writes the dynamic window and its description together, with null stored as an empty
			// string.
			transaction.SetRangeInHash(
				ThrottlingHelper.GetDynamicWindowKey(dynamicWindowId),
				new Dictionary<string, string>
				{
					{ "obj", dynamicWindow.Serialize() },
					{ "d", description ?? string.Empty } 
				});
		}

		public static string[] GetMutexJobs(this JobStorageConnection connection, string mutexId)
		{
			// Copies the members of the mutex set into an array so the caller can index and count
			// them.
			return connection
				.GetAllItemsFromSet(ThrottlingHelper.GetMutexKey(mutexId))
				.ToArray();
		}
	}
}
