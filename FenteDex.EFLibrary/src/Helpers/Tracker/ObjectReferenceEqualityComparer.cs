/*
 * Compares objects by identity instead of by any overridden Equals, so two distinct instances with
 * equal values stay separate keys; one shared instance is built in the static constructor and
 * exposed as Default.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace FenteDex.EFLibrary.Helpers.Tracker
{
    /// <summary>
    ///  A generic version of a <see cref="ReferenceEqualityComparer"/>
    /// </summary>
    /// <typeparam name="T">Type of object to compare</typeparam>
    public sealed class ObjectReferenceEqualityComparer<T> : IEqualityComparer<T>
        where T : class
    {
        private ObjectReferenceEqualityComparer() { }

        static ObjectReferenceEqualityComparer()
        {
            Default = new ObjectReferenceEqualityComparer<T>();
        }

        public static ObjectReferenceEqualityComparer<T> Default { get; private set; }

        public bool Equals(T x, T y)
        {
            return ReferenceEquals(x, y);
        }

        public int GetHashCode(T obj)
        {
            // This hash ignores any GetHashCode override, so it always agrees with
            // ReferenceEquals.
            return RuntimeHelpers.GetHashCode(obj);
        }
    }
}
