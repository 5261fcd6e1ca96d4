/*
 * Keeps a set of object instances compared by reference, so callers can record each instance once
 * and skip repeats; TryToTrack checks and adds in one call.
 */
using System;
using System.Collections.Generic;

namespace FenteDex.EFLibrary.Helpers.Tracker
{
    public class TrackedEntity
    {
        private readonly Dictionary<object, object> _objectSet;

        public TrackedEntity(object obj = null)
        {
            _objectSet = new Dictionary<object, object>(ObjectReferenceEqualityComparer<object>.Default);
            if (obj != null)
                _objectSet.Add(obj, obj);
        }

        public bool TryToTrack(object obj)
        {
            if (IsTracked(obj))
                return false;
            _objectSet.Add(obj, obj);
            return true;
        }

        public bool IsTracked(object obj)
        {
            // Null is rejected before lookup, so TryToTrack(null) throws too.
            if (obj == null)
                throw new NullReferenceException("obj");
            return _objectSet.ContainsKey(obj);
        }

        public object FindTrackedEntity(string entityname)
        {
            // Matches the exact runtime type's full name; with several instances of one type, the
            // first met in enumeration wins.
            foreach (KeyValuePair<object, object> item in _objectSet)
            {
                if (item.Key.GetType().FullName == entityname)
                    return item.Value;
            }
            return null;
        }
    }
}
