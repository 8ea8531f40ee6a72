/*
 * Builds dictionaries eagerly from script callbacks by wrapping each dynamic selector in a typed
 * lambda for Enumerable.ToDictionary. Without a comparer, keys are typed object and use default
 * equality, and duplicate or null keys throw.
 */
using System.Collections.Generic;
using System.Linq;

namespace Multi.Scripting.Types.JsLinqExtensions
{
    public static class JsLinqToDictionaryExtensions
    {
        /// <summary>
        /// If the selector returns 1 for two items, ArgumentException is thrown when the second is
        /// added.
        /// </summary>
        public static Dictionary<object, TSource> ToDictionary<TSource>(this IEnumerable<TSource> source, dynamic keySelector)
            => source.ToDictionary(item => keySelector(item));
        public static Dictionary<TKey, TSource> ToDictionary<TSource, TKey>(this IEnumerable<TSource> source, dynamic keySelector, IEqualityComparer<TKey> comparer)
            => source.ToDictionary(item => (TKey)keySelector(item), comparer);
        /// <summary>
        /// Values are typed object because the element selector's dynamic result sets the inferred
        /// element type.
        /// </summary>
        public static Dictionary<object, object> ToDictionary<TSource>(this IEnumerable<TSource> source, dynamic keySelector, dynamic elementSelector)
            => source.ToDictionary(keySelector: item => keySelector(item), elementSelector: item => elementSelector(item));
        public static Dictionary<TKey, object> ToDictionary<TSource, TKey>(this IEnumerable<TSource> source, dynamic keySelector, dynamic elementSelector, IEqualityComparer<TKey> comparer)
            => source.ToDictionary(keySelector: item => (TKey)keySelector(item), elementSelector: item => elementSelector(item), comparer);
    }
}
