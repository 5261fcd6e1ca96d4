/*
 * Hangfire filter that allows only one unfinished job per kind. The storage set named by jobType
 * holds the ids of that kind's jobs: an id is added when the job's first state is applied and
 * removed when it reaches a final state. Before a new job is created, any listed job whose state
 * is neither Failed nor Succeeded cancels the creation.
 */
using System;
using System.Linq;
using Hangfire;
using Hangfire.Client;
using Hangfire.Common;
using Hangfire.Server;
using Hangfire.Storage;
using Hangfire.States;


namespace FenteDex.Library.Hangfire
{
    public class JobManagerAttribute : JobFilterAttribute, IClientFilter, IServerFilter, IElectStateFilter, IApplyStateFilter
    {
        private readonly string jobType;

        public JobManagerAttribute(string jobtype)
        {
            jobType = jobtype;
        }

        public void OnCreated(CreatedContext filterContext)
        {
            Console.WriteLine("OnCreated");
        }

        public void OnCreating(CreatingContext filterContext)
        {
            // Ids whose job data is gone are skipped, and |= keeps the cancel once any blocking
            // job is found.
            foreach (var job in filterContext.Connection.GetAllItemsFromSet(this.jobType))
            {
                var jobData = filterContext.Connection.GetJobData(job);
                if (jobData != null)
                    filterContext.Canceled |= jobData.State != "Failed" && jobData.State != "Succeeded";
            }
        }

        public void OnPerformed(PerformedContext filterContext)
        {
        }

        public void OnPerforming(PerformingContext filterContext)
        {
            // SIS_UPD jobs return before the lookups below.
            if (jobType == "SIS_UPD") return;
            var conn = (JobStorageConnection)filterContext.Connection;
            var jobId = conn.GetAllItemsFromSet(jobType).FirstOrDefault();
            var jobSisUpdId = conn.GetAllItemsFromSet("SIS_UPD").FirstOrDefault();
            if (!string.IsNullOrEmpty(jobId) && !string.IsNullOrEmpty(jobSisUpdId))
            {
                var jobData = filterContext.Connection.GetJobData(jobId);
                var jobDataSisUpd = filterContext.Connection.GetJobData(jobSisUpdId);
            }
        }

        public void OnStateApplied(ApplyStateContext context, IWriteOnlyTransaction transaction)
        {
            // No previous state means the job was just created, so its id is recorded in the set.
            if (String.IsNullOrEmpty(context.OldStateName))
            {
                transaction.AddToSet(this.jobType, context.BackgroundJob.Id);
            }
            else if (context.NewState.IsFinal)
            {
                // Failed is not a final state in Hangfire, so failed jobs stay in the set;
                // OnCreating lets them pass by checking the state name instead.
                transaction.RemoveFromSet(this.jobType, context.BackgroundJob.Id);
            }
        }

        public void OnStateElection(ElectStateContext context)
        {
        }

        public void OnStateUnapplied(ApplyStateContext context, IWriteOnlyTransaction transaction)
        {
        }
    }
}
