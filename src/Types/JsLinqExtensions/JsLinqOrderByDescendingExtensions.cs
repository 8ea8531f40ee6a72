/*
 * Lets script code sort a sequence in descending order by a key from a dynamic callable, which is
 * invoked for each element only when the result is enumerated.
 */
using System.Collections.Generic;
using System.Linq;

namespace Multi.Scripting.Types.JsLinqExtensions
{
    public static class JsLinqOrderByDescendingExtensions
    {
        public static IOrderedEnumerable<TSource> OrderByDescending<TSource>(this IEnumerable<TSource> source, dynamic keySelector) => source.OrderByDescending(item => keySelector(item));

        /// <summary>
        /// Keys are converted to TKey so the given comparer can take them; a key that cannot
        /// convert throws during enumeration, not at this call.
        /// </summary>
        public static IOrderedEnumerable<TSource> OrderByDescending<TSource, TKey>(this IEnumerable<TSource> source, dynamic keySelector, IComparer<TKey> comparer) => source.OrderByDescending(item => (TKey)keySelector(item), (IComparer<TKey>)comparer);
    }
}
