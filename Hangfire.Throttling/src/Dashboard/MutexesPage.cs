using System.Linq;

namespace Hangfire.Throttling.Dashboard
{
    /// <summary>
    /// Lists every held mutex entry, one row per mutex and owner pair.
    /// </summary>
    internal class MutexesPage : ThrottlingPage
    {
        public override void Execute()
        {
            WriteStart("Mutexes");

            using (var connection = Storage.GetConnection().AsJobStorageConnection())
            {
                // Entries have the form "mutexId/jobId", the value the remove and delete commands
                // take.
                var entries = connection.GetAllItemsFromSet(ThrottlingHelper.GetMutexSetKey()).OrderBy(x => x).ToList();

                if (WriteTableStart(entries.Count, "No mutexes are held.",
                    new[] { "/throttling/mutexes/remove", "Release", "/throttling/delete-jobs", "Delete jobs" },
                    "Mutex", "Job", "Description"))
                {
                    foreach (var entry in entries)
                    {
                        // The text before the first '/' is the mutex id and the rest is the owner.
                        // For "orders:42/17" that gives "orders:42" and "17".
                        var index = entry.IndexOf('/');
                        var mutexId = entry.Substring(0, index);

                        // The checkbox carries the whole entry, which is what Release and Delete
                        // jobs receive.
                        WriteRowStart(entry);
                        WriteCell(mutexId);
                        var job = WriteJobCell(connection, entry.Substring(index + 1));
                        // The description comes from the first MutexAttribute on the job whose id
                        // matches this mutex. An owner that is no job leaves the cell empty.
                        WriteCell(job == null ? null : ThrottlingConfigurationExtensions.FilterProvider.GetFilters(job)
                            .Select(x => x.Instance).OfType<MutexAttribute>()
                            .Select(x => x.GetDescription(Storage, mutexId, job))
                            .FirstOrDefault(x => x != null));
                        WriteLiteral("</tr>\n");
                    }

                    WriteTableEnd();
                }
            }

            WriteEnd();
        }
    }
}
