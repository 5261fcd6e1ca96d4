using System;
using System.Linq;
using Hangfire.Common;

namespace Hangfire.Throttling.Dashboard
{
    /// <summary>
    /// Lists every id in the dynamic-window set, one row per window.
    /// </summary>
    internal class DynamicWindowsPage : ThrottlingPage
    {
        public override void Execute()
        {
            WriteStart("Dynamic Windows");

            using (var connection = Storage.GetConnection().AsJobStorageConnection())
            {
                // Sorting keeps the row order stable between requests.
                var dynamicWindowIds = connection.GetAllItemsFromSet(ThrottlingHelper.GetDynamicWindowSetKey()).OrderBy(x => x).ToList();
                // A single timestamp is used for all rows, so every window is expired against the
                // same instant.
                var timestamp = JobHelper.ToTimestamp(DateTime.UtcNow);

                if (WriteTableStart(dynamicWindowIds.Count, "No dynamic windows found.",
                    new[] { "/throttling/dynamic-windows/remove", "Remove" },
                    "Id", "Windows", "Capacity", "Limit", "Interval", "Description"))
                {
                    foreach (var dynamicWindowId in dynamicWindowIds)
                    {
                        // This is null when the set still lists an id whose window data is gone.
                        // Such a row keeps only its id and the description returned.
                        var dynamicWindow = connection.GetDynamicWindowWithDescription(dynamicWindowId, out var description);
                        // Expiring before the cells are written keeps stale windows out of the
                        // Windows count.
                        dynamicWindow?.ExpireWindows(timestamp);

                        WriteRowStart(dynamicWindowId);
                        WriteLinkCell("/throttling/dynamic-windows/details/" + dynamicWindowId, dynamicWindowId);
                        WriteCell(dynamicWindow?.Windows.Count);
                        WriteCell(dynamicWindow?.Limit);
                        // Capacity is one number when min equals max and a range otherwise, e.g.
                        // "[2, 10]".
                        WriteCell(dynamicWindow == null ? null
                            : dynamicWindow.MinWindowSize == dynamicWindow.MaxWindowSize ? dynamicWindow.MinWindowSize.ToString()
                            : $"[{dynamicWindow.MinWindowSize}, {dynamicWindow.MaxWindowSize}]");
                        WriteCell(dynamicWindow == null ? null : Html.ToHumanDuration(TimeSpan.FromSeconds(dynamicWindow.WindowIntervalInSeconds), false));
                        WriteCell(description);
                        WriteLiteral("</tr>\n");
                    }

                    WriteTableEnd();
                }
            }

            WriteEnd();
        }
    }
}
