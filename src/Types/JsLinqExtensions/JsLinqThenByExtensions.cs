/*
 * Adapts dynamic script callbacks into typed key lambdas for Enumerable.ThenBy; the selectors run
 * lazily, during enumeration.
 */
using System.Collections.Generic;
using System.Linq;

namespace Multi.Scripting.Types.JsLinqExtensions
{
    public static class JsLinqThenByExtensions
    {
        public static IOrderedEnumerable<TSource> ThenBy<TSource>(this IOrderedEnumerable<TSource> source, dynamic keySelector)
            => source.ThenBy(item => keySelector(item));
        /// <summary>
        /// Keys are cast to TKey so the comparer applies; a failed cast surfaces during
        /// enumeration.
        /// </summary>
        public static IOrderedEnumerable<TSource> ThenBy<TSource, TKey>(this IOrderedEnumerable<TSource> source, dynamic keySelector, IComparer<TKey> comparer)
            => source.ThenBy(item => (TKey)keySelector(item), comparer);
    }
}
