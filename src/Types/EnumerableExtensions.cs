/*
 * Looks up values by key in any sequence of pairs by scanning it in order, comparing keys with
 * Equals.
 */
using System.Collections.Generic;
using System.Linq;

using JetBrains.Annotations;

namespace Multi.Scripting.Types;

[PublicAPI]
public static class EnumerableExtensions
{
    /// <summary>
    /// Single throws when no pair has the key, and also when two or more do. A pair whose key is
    /// null makes the Equals call throw.
    /// </summary>
    public static TValue GetValue<TKey, TValue>(this IEnumerable<KeyValuePair<TKey, TValue>> collection, TKey key) =>
        collection
            .Where(item => item.Key!.Equals(key))
            .Select(item => item.Value)
            .Single();
    
    /// <summary>
    /// A missing key gives default(TValue), but a duplicate key still throws.
    /// </summary>
    public static TValue? GetValueOrDefault<TKey, TValue>(this IEnumerable<KeyValuePair<TKey, TValue>> collection, TKey key) =>
        collection
            .Where(item => item.Key!.Equals(key))
            .Select(item => item.Value)
            .SingleOrDefault();
    
    public static TValue? GetValueOrDefault<TKey, TValue>(this IEnumerable<KeyValuePair<TKey, TValue>> collection, TKey key, TValue? defaultValue) =>
        collection
            .Where(item => item.Key!.Equals(key))
            .Select(item => item.Value)
            .SingleOrDefault(defaultValue);
}
