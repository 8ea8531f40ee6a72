/*
 * Groups items eagerly into lookups keyed by script callbacks, wrapping each dynamic selector in a
 * typed lambda for Enumerable.ToLookup. Unlike the dictionary form, repeated keys share one group:
 * keys "a", "a", "b" yield two groups.
 */
using System.Collections.Generic;
using System.Linq;

namespace Multi.Scripting.Types.JsLinqExtensions
{
    public static class JsLinqToLookupExtensions
    {
        public static ILookup<object, TSource> ToLookup<TSource>(this IEnumerable<TSource> source, dynamic keySelector)
            => source.ToLookup(item => keySelector(item));
        /// <summary>
        /// The cast to TKey lets the comparer apply; a result that can't convert throws while the
        /// lookup is built.
        /// </summary>
        public static ILookup<TKey, TSource> ToLookup<TSource, TKey>(this IEnumerable<TSource> source, dynamic keySelector, IEqualityComparer<TKey> comparer)
            => source.ToLookup(item => (TKey)keySelector(item), comparer);
        public static ILookup<object, object> ToLookup<TSource>(this IEnumerable<TSource> source, dynamic keySelector, dynamic elementSelector)
            => source.ToLookup(keySelector: item => keySelector(item), elementSelector: item => elementSelector(item));
        public static ILookup<TKey, object> ToLookup<TSource, TKey>(this IEnumerable<TSource> source, dynamic keySelector, dynamic elementSelector, IEqualityComparer<TKey> comparer)
            => source.ToLookup(keySelector: item => (TKey)keySelector(item), elementSelector: item => elementSelector(item), comparer);
    }
}
