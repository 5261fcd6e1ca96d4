using System.Linq;

namespace Hangfire.Throttling.Dashboard
{
    /// <summary>
    /// Lists every id in the semaphore set with its holder count and limit.
    /// </summary>
    internal class SemaphoresPage : ThrottlingPage
    {
        public override void Execute()
        {
            WriteStart("Semaphores");

            using (var connection = Storage.GetConnection().AsJobStorageConnection())
            {
                var semaphoreIds = connection.GetAllItemsFromSet(ThrottlingHelper.GetSemaphoreSetKey()).OrderBy(x => x).ToList();

                if (WriteTableStart(semaphoreIds.Count, "No semaphores found.",
                    new[] { "/throttling/semaphores/remove", "Remove" },
                    "Id", "Count", "Limit", "Description"))
                {
                    foreach (var semaphoreId in semaphoreIds)
                    {
                        // A null max count leaves the Limit cell empty, but the row is still
                        // written.
                        var maxCount = connection.GetSemaphoreMaxCountWithDescription(semaphoreId, out var description);

                        WriteRowStart(semaphoreId);
                        WriteLinkCell("/throttling/semaphores/details/" + semaphoreId, semaphoreId);
                        // The count is the size of the semaphore's job set, read separately for
                        // each row.
                        WriteCell(connection.GetSetCount(ThrottlingHelper.GetSemaphoreJobsKey(semaphoreId)));
                        WriteCell(maxCount);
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
