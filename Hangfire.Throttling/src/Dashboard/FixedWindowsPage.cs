using System;
using System.Linq;
using Hangfire.Common;

namespace Hangfire.Throttling.Dashboard
{
    /// <summary>
    /// Lists every id in the fixed-window set, one row per window.
    /// </summary>
    internal class FixedWindowsPage : ThrottlingPage
    {
        public override void Execute()
        {
            WriteStart("Fixed Windows");

            using (var connection = Storage.GetConnection().AsJobStorageConnection())
            {
                var fixedWindowIds = connection.GetAllItemsFromSet(ThrottlingHelper.GetFixedWindowSetKey()).OrderBy(x => x).ToList();
                // One timestamp for all rows, so every count is read for the same instant.
                var timestamp = JobHelper.ToTimestamp(DateTime.UtcNow);

                if (WriteTableStart(fixedWindowIds.Count, "No fixed windows found.",
                    new[] { "/throttling/fixed-windows/remove", "Remove" },
                    "Id", "Count", "Limit", "Interval", "Description"))
                {
                    foreach (var fixedWindowId in fixedWindowIds)
                    {
                        // A null window leaves the Count, Limit and Interval cells empty.
                        var fixedWindow = connection.GetFixedWindowWithDescription(fixedWindowId, out var description);

                        WriteRowStart(fixedWindowId);
                        // Unlike dynamic windows and semaphores, the id is plain text with no
                        // details link.
                        WriteCell(fixedWindowId);
                        WriteCell(fixedWindow?.GetCurrent(timestamp));
                        WriteCell(fixedWindow?.Limit);
                        WriteCell(fixedWindow == null ? null : Html.ToHumanDuration(TimeSpan.FromSeconds(fixedWindow.IntervalInSeconds), false));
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
