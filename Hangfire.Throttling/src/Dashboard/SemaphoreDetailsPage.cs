using System.Linq;

namespace Hangfire.Throttling.Dashboard
{
    internal class SemaphoreDetailsPage : ThrottlingPage
    {
        /// <summary>
        /// The id from the URL is normalized so it matches the stored keys.
        /// </summary>
        public SemaphoreDetailsPage(string semaphoreId)
        {
            SemaphoreId = ThrottlingHelper.NormalizeId(semaphoreId);
        }

        public string SemaphoreId { get; }

        public override void Execute()
        {
            WriteStart($"Semaphore \"{SemaphoreId}\"");

            using (var connection = Storage.GetConnection().AsJobStorageConnection())
            {
                // This is null when no semaphore with this id is defined, and the description is
                // read in the same call.
                var maxCount = connection.GetSemaphoreMaxCountWithDescription(SemaphoreId, out var description);
                var jobIds = connection.GetAllItemsFromSet(ThrottlingHelper.GetSemaphoreJobsKey(SemaphoreId)).OrderBy(x => x).ToList();

                if (maxCount == null)
                {
                    WriteLiteral("        <div class=\"alert alert-danger\">Semaphore not found.</div>\n");
                }
                else
                {
                    WriteLiteral("        <table class=\"table\">\n            <tr><th>Count</th>");
                    // Shows the holding jobs against the limit, e.g. "3 / 5".
                    WriteCell(jobIds.Count + " / " + maxCount);
                    WriteLiteral("</tr>\n            <tr><th>Description</th>");
                    WriteCell(description);
                    WriteLiteral("</tr>\n        </table>\n");
                }

                // Jobs that still hold the semaphore are listed even when its definition is gone,
                // so they can be detached.
                if (WriteTableStart(jobIds.Count, "No jobs hold this semaphore.",
                    new[] { "/throttling/semaphores/detach/" + SemaphoreId, "Detach", "/throttling/delete-jobs", "Delete jobs" },
                    "Job"))
                {
                    // Holders are listed in sorted order, each linked to its job when the job data
                    // exists.
                    foreach (var jobId in jobIds)
                    {
                        WriteRowStart(jobId);
                        WriteJobCell(connection, jobId);
                        WriteLiteral("</tr>\n");
                    }

                    WriteTableEnd();
                }
            }

            WriteEnd();
        }
    }
}
