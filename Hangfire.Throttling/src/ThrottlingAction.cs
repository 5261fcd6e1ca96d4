/*
 * Lists two throttling actions for a job: retrying or deleting it.
 */
namespace Hangfire.Throttling
{
    public enum ThrottlingAction
    {
        RetryJob,
        DeleteJob,
    }
}
