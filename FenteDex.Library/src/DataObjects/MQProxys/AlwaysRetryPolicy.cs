/*
 * SignalR client retry policy that never gives up reconnecting.
 */
using Microsoft.AspNetCore.SignalR.Client;
using System;

namespace FenteDex.Library.DataObjects.MQProxys
{
  public sealed class AlwaysRetryPolicy : IRetryPolicy
  {
    public TimeSpan? NextRetryDelay(RetryContext retryContext)
    {
      // Each call picks 1000 to 4999 ms; it never returns null, which would stop retrying.
      return TimeSpan.FromMilliseconds(new Random().Next(1000, 5000));
    }
  }
}
