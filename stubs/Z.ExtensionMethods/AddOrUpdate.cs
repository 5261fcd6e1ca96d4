// Stand-in for the Z.ExtensionMethods package (not served), not the real thing:
// the dictionary AddOrUpdate its callers use, reached without a using.
using System.Collections.Generic;

public static class IDictionaryExtensions
{
    /// <summary>Sets the value of the key, adding the key when it is absent.</summary>
    public static TValue AddOrUpdate<TKey, TValue>(this IDictionary<TKey, TValue> @this, TKey key, TValue value)
    {
        @this[key] = value;
        return value;
    }
}
