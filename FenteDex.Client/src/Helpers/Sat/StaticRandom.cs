/*
 * Shares one Random across threads, and every call takes the same lock because Random itself is
 * not thread-safe.
 */
using System;

namespace FenteDex.Client.Helpers.Sat
{
    public static class StaticRandom
    {
        private static readonly Random random;
        private static readonly object myLock;

        static StaticRandom()
        {
            // The seed is the milliseconds since midnight, so 08:00:00.500 gives 28,800,500; it
            // always fits in an int because a day has 86,400,000 ms.
            random = new Random((int)DateTime.Now.TimeOfDay.TotalMilliseconds);
            myLock = new object();
        }

        public static int Next()
        {
            lock (myLock) // synchronize
            {
                return random.Next();
            }
        }

        public static int Next(int max)
        {
            lock (myLock) // synchronize
            {
                return random.Next(max);
            }
        }

        /// <summary>
        /// As with Random.Next(min, max), min is inclusive and max is exclusive.
        /// </summary>
        public static int Next(int min, int max)
        {
            lock (myLock) // synchronize
            {
                return random.Next(min, max);
            }
        }

        public static double NextDouble()
        {
            lock (myLock) // synchronize
            {
                return random.NextDouble();
            }
        }

        /// <summary>
        /// Fills the caller's buffer in place while holding the lock.
        /// </summary>
        public static void NextBytes(byte[] buffer)
        {
            lock (myLock) // synchronize
            {
                random.NextBytes(buffer);
            }
        }
    }
}
