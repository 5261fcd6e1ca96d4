using System;
using System.Collections.Generic;
using Hangfire.Dashboard;
using Hangfire.Storage;

namespace Hangfire.Throttling.Dashboard
{
    /// <summary>
    /// Side-bar menu of the throttling pages: one item per kind of throttling object, each showing
    /// how many of that kind the storage holds.
    /// </summary>
    internal static class ThrottlingSideBarMenu
    {
        /// <summary>
        /// Each metric is created once and shared by every request, and each counts the members of
        /// one set key.
        /// </summary>
        public static readonly DashboardMetric MutexesCountMetric = CreateCountMetric("throttling:mutexes", ThrottlingHelper.GetMutexSetKey());
        public static readonly DashboardMetric SemaphoresCountMetric = CreateCountMetric("throttling:semaphores", ThrottlingHelper.GetSemaphoreSetKey());
        public static readonly DashboardMetric FixedWindowsCountMetric = CreateCountMetric("throttling:fixed-windows", ThrottlingHelper.GetFixedWindowSetKey());
        public static readonly DashboardMetric SlidingWindowsCountMetric = CreateCountMetric("throttling:sliding-windows", ThrottlingHelper.GetSlidingWindowSetKey());
        public static readonly DashboardMetric DynamicWindowsCountMetric = CreateCountMetric("throttling:dynamic-windows", ThrottlingHelper.GetDynamicWindowSetKey());

        /// <summary>
        /// The order of this list is the order of the side-bar items.
        /// </summary>
        public static readonly List<Func<RazorPage, MenuItem>> Items = new List<Func<RazorPage, MenuItem>>
        {
            CreateItem("Mutexes", "/throttling/mutexes", MutexesCountMetric),
            CreateItem("Semaphores", "/throttling/semaphores", SemaphoresCountMetric),
            CreateItem("Fixed Windows", "/throttling/fixed-windows", FixedWindowsCountMetric),
            CreateItem("Sliding Windows", "/throttling/sliding-windows", SlidingWindowsCountMetric),
            CreateItem("Dynamic Windows", "/throttling/dynamic-windows", DynamicWindowsCountMetric)
        };

        public static NonEscapedString ThrottlingSideBar(this HtmlHelper html)
        {
            return html.SidebarMenu(Items);
        }

        private static DashboardMetric CreateCountMetric(string name, string setKey)
        {
            return new DashboardMetric(name, page =>
            {
                // The "as" cast yields null for storages whose connection is not a
                // JobStorageConnection, so the metric shows a warning instead of throwing.
                using (var connection = page.Storage.GetConnection() as JobStorageConnection)
                {
                    // Same "-1" warning as the total on the "Throttling" menu item.
                    return connection == null
                        ? new Metric("-1") { Style = MetricStyle.Warning }
                        : new Metric(connection.GetSetCount(setKey));
                }
            });
        }

        private static Func<RazorPage, MenuItem> CreateItem(string text, string path, DashboardMetric metric)
        {
            // Active uses a prefix match, so "/throttling/semaphores/details/x" also highlights
            // the Semaphores item.
            return page => new MenuItem(text, page.Url.To(path))
            {
                Active = page.RequestPath.StartsWith(path, StringComparison.OrdinalIgnoreCase),
                Metric = metric
            };
        }
    }
}
