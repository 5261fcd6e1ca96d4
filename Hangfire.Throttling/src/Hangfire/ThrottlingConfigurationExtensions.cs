/*
 * Wires throttling into Hangfire's global configuration. That means storing the filter provider,
 * setting the default minimum delay, adding a global ThrottlingAttribute filter, and registering
 * the dashboard metrics, menu item, pages and batch commands. The overloads all end in the
 * four-argument version, which fills in RetryJob, DefaultMinimumDelayInSeconds and
 * JobFilterProviders.Providers as defaults. An Interlocked flag lets only the first successful
 * call register anything, so later calls, even with different arguments, return the configuration
 * unchanged.
 */
using System;
using System.ComponentModel;
using System.Threading;
using Hangfire.Annotations;
using Hangfire.Common;
using Hangfire.Dashboard;
using Hangfire.Storage;
using Hangfire.Throttling;
using Hangfire.Throttling.Dashboard;

namespace Hangfire
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class ThrottlingConfigurationExtensions
    {
        /// <summary>
        /// The menu badge shows the total number of semaphores, mutexes, fixed, sliding and dynamic
        /// windows stored in their sets.
        /// </summary>
        private static readonly DashboardMetric ThrottlingObjectsCountMetric = new DashboardMetric(
            "throttling:objects",
            page =>
            {
                using (var connection = page.Storage.GetConnection() as JobStorageConnection)
                {
                    if (connection == null)
                    {
                        // Storage whose connection is not a JobStorageConnection cannot count
                        // sets, so the metric shows -1 with warning styling.
                        return new Metric("-1") { Style = MetricStyle.Warning };
                    }

                    var result =
                        connection.GetSetCount(ThrottlingHelper.GetSemaphoreSetKey()) +
                        connection.GetSetCount(ThrottlingHelper.GetMutexSetKey()) +
                        connection.GetSetCount(ThrottlingHelper.GetFixedWindowSetKey()) +
                        connection.GetSetCount(ThrottlingHelper.GetSlidingWindowSetKey()) +
                        connection.GetSetCount(ThrottlingHelper.GetDynamicWindowSetKey());

                    return new Metric(string.Format("{0:D}", result));
                }
            });

        /// <summary>
        /// These fields are volatile because they are read from other threads without a lock.
        /// </summary>
        internal static volatile int DefaultMinimumDelayInSeconds = 60;
        private static int _initialized;

        internal static volatile IJobFilterProvider FilterProvider;

        public static IGlobalConfiguration UseThrottling(
            [NotNull] this IGlobalConfiguration configuration)
        {
            return UseThrottling(configuration, ThrottlingAction.RetryJob);
        }

        public static IGlobalConfiguration UseThrottling(
            [NotNull] this IGlobalConfiguration configuration,
            ThrottlingAction action)
        {
            return UseThrottling(configuration, action, TimeSpan.FromSeconds(DefaultMinimumDelayInSeconds));
        }

        public static IGlobalConfiguration UseThrottling(
            [NotNull] this IGlobalConfiguration configuration,
            ThrottlingAction action,
            TimeSpan minimumRetryDelay)
        {
            return UseThrottling(configuration, JobFilterProviders.Providers, action, minimumRetryDelay);
        }

        public static IGlobalConfiguration UseThrottling(
            [NotNull] this IGlobalConfiguration configuration,
            [NotNull] IJobFilterProvider filterProvider,
            ThrottlingAction action,
            TimeSpan minimumRetryDelay)
        {
            // Arguments are checked before the one-time flag is set, so a call with invalid input
            // throws and does not use up initialization.
            if (configuration == null)
            {
                throw new ArgumentNullException(nameof(configuration));
            }

            if (filterProvider == null)
            {
                throw new ArgumentNullException(nameof(filterProvider));
            }

            if (minimumRetryDelay < TimeSpan.Zero)
            {
                throw new ArgumentOutOfRangeException(nameof(minimumRetryDelay), "Minimal retry delay should be greater or equal to `TimeSpan.Zero`.");
            }

            // Only the first caller moves the flag from 0 to 1, and every later call returns here.
            if (Interlocked.CompareExchange(ref _initialized, 1, 0) != 0)
            {
                return configuration;
            }

            // The provider is assigned before the global filter is added, so attributes built with
            // the public constructor can read it.
            FilterProvider = filterProvider;

            // The cast truncates, so a delay of 1.9 seconds becomes 1.
            var seconds = (int)minimumRetryDelay.TotalSeconds;
            if (seconds >= 0)
            {
                DefaultMinimumDelayInSeconds = seconds;
            }

            GlobalJobFilters.Filters.Add(new ThrottlingAttribute(action, seconds));

            DashboardMetrics.AddMetric(ThrottlingObjectsCountMetric);
            DashboardMetrics.AddMetric(ThrottlingSideBarMenu.DynamicWindowsCountMetric);
            DashboardMetrics.AddMetric(ThrottlingSideBarMenu.FixedWindowsCountMetric);
            DashboardMetrics.AddMetric(ThrottlingSideBarMenu.MutexesCountMetric);
            DashboardMetrics.AddMetric(ThrottlingSideBarMenu.SemaphoresCountMetric);
            DashboardMetrics.AddMetric(ThrottlingSideBarMenu.SlidingWindowsCountMetric);

            // The Throttling item is inserted at index 4 of the navigation menu. It is active for
            // any path under /throttling/, compared case-insensitively.
            NavigationMenu.Items.Insert(4, page => new MenuItem("Throttling", page.Url.To("/throttling/mutexes"))
            {
                Active = page.RequestPath.StartsWith("/throttling/", StringComparison.OrdinalIgnoreCase),
                Metric = ThrottlingObjectsCountMetric
            });

            DashboardRoutes.Routes.AddRazorPage("/throttling/semaphores", x => new SemaphoresPage());
            DashboardRoutes.Routes.AddRazorPage("/throttling/dynamic-windows", x => new DynamicWindowsPage());
            DashboardRoutes.Routes.AddRazorPage("/throttling/mutexes", x => new MutexesPage());
            DashboardRoutes.Routes.AddRazorPage("/throttling/fixed-windows", x => new FixedWindowsPage());
            DashboardRoutes.Routes.AddRazorPage("/throttling/sliding-windows", x => new SlidingWindowsPage());

            // The named regex group captures everything after "details/" as the id passed to the
            // page.
            DashboardRoutes.Routes.AddRazorPage("/throttling/semaphores/details/(?<SemaphoreId>.+)", x => new SemaphoreDetailsPage(x.Groups["SemaphoreId"].Value));
            DashboardRoutes.Routes.AddRazorPage("/throttling/dynamic-windows/details/(?<DynamicWindowId>.+)", x => new DynamicWindowDetailsPage(x.Groups["DynamicWindowId"].Value));

            // Each selected job id is detached from the semaphore named in the URL.
            DashboardRoutes.Routes.AddBatchCommand("/throttling/semaphores/detach/(?<SemaphoreId>.+)", (context, jobId) =>
            {
                var semaphoreId = context.UriMatch.Groups["SemaphoreId"].Value;

                var manager = new ThrottlingManager(context.Storage);
                manager.DetachFromSemaphore(semaphoreId, new[] { jobId });
            });

            DashboardRoutes.Routes.AddBatchCommand("/throttling/semaphores/remove", (context, semaphoreId) =>
            {
                var manager = new ThrottlingManager(context.Storage);
                manager.RemoveSemaphoreIfExists(semaphoreId);
            });

            DashboardRoutes.Routes.AddBatchCommand("/throttling/fixed-windows/remove", (context, fixedWindowId) =>
            {
                var manager = new ThrottlingManager(context.Storage);
                manager.RemoveFixedWindowIfExists(fixedWindowId);
            });

            DashboardRoutes.Routes.AddBatchCommand("/throttling/sliding-windows/remove", (context, slidingWindowId) =>
            {
                var manager = new ThrottlingManager(context.Storage);
                manager.RemoveSlidingWindowIfExists(slidingWindowId);
            });

            DashboardRoutes.Routes.AddBatchCommand("/throttling/dynamic-windows/remove", (context, dynamicWindowId) =>
            {
                var manager = new ThrottlingManager(context.Storage);
                manager.RemoveDynamicWindowIfExists(dynamicWindowId);
            });

            // Items arrive as "mutexId/jobId" and are split at the first slash. An item with no
            // slash is ignored.
            DashboardRoutes.Routes.AddBatchCommand("/throttling/mutexes/remove", (context, pair) =>
            {
                var index = pair.IndexOf("/", StringComparison.OrdinalIgnoreCase);
                if (index < 0)
                {
                    return;
                }

                var mutexId = pair.Substring(0, index);
                var jobId = pair.Substring(index + 1);

                var manager = new ThrottlingManager(context.Storage);
                manager.DetachFromMutex(mutexId, jobId);
            });

            // Any prefix up to the first slash is dropped, so "abc/42" deletes job "42", while a
            // plain "42" is used as is.
            DashboardRoutes.Routes.AddClientBatchCommand("/throttling/delete-jobs", (client, jobId) =>
            {
                var index = jobId.IndexOf("/", StringComparison.OrdinalIgnoreCase);
                if (index >= 0)
                {
                    jobId = jobId.Substring(index + 1);
                }

                client.ChangeState(jobId, new Hangfire.States.DeletedState { Reason = "Triggered via Dashboard UI" });
            });

            return configuration;
        }
    }
}
