/*
 * Bit flags choosing acquire, release, or both.
 */
using System;

namespace Hangfire.Throttling
{
    [Flags]
    public enum ThrottlerMode
    {
        None = 0,
        Acquire = 1,
        Release = 2,
        /// <summary>
        /// Sets both bits, so its value is 3.
        /// </summary>
        AcquireAndRelease = Acquire | Release,
    }
}
