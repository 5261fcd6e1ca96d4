using System;
using System.Linq;
using Hangfire.Common;

namespace Hangfire.Throttling.Dashboard
{
    /// <summary>
    /// Lists every id in the sliding-window set, one row per window.
    /// </summary>
    internal class SlidingWindowsPage : ThrottlingPage
    {
        public override void Execute()
        {
            WriteStart("Sliding Windows");

            using (var connection = Storage.GetConnection().AsJobStorageConnection())
            {
                var slidingWindowIds = connection.GetAllItemsFromSet(ThrottlingHelper.GetSlidingWindowSetKey()).OrderBy(x => x).ToList();
                // One timestamp for all rows, so every counter is read for the same instant.
                var timestamp = JobHelper.ToTimestamp(DateTime.UtcNow);

                if (WriteTableStart(slidingWindowIds.Count, "No sliding windows found.",
                    new[] { "/throttling/sliding-windows/remove", "Remove" },
                    "Id", "Count", "Limit", "Interval", "Description"))
                {
                    foreach (var slidingWindowId in slidingWindowIds)
                    {
                        // A null window leaves the Count, Limit and Interval cells empty.
                        var slidingWindow = connection.GetSlidingWindowWithDescription(slidingWindowId, out var description);

                        WriteRowStart(slidingWindowId);
                        WriteCell(slidingWindowId);
                        // The counter is evaluated at the page's timestamp, not stored as a fixed
                        // value.
                        WriteCell(slidingWindow?.GetCounter(timestamp));
                        WriteCell(slidingWindow?.Limit);
                        WriteCell(slidingWindow == null ? null : Html.ToHumanDuration(TimeSpan.FromSeconds(slidingWindow.WindowIntervalInSeconds), false));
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
