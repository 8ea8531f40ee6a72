/*
 * Sorts a sequence in ascending order by keys from a dynamic callable; without a comparer, keys
 * are compared as objects by the default comparer.
 */
using System.Collections.Generic;
using System.Linq;

namespace Multi.Scripting.Types.JsLinqExtensions
{
    public static class JsLinqOrderByExtensions
    {
        public static IOrderedEnumerable<TSource> OrderBy<TSource>(this IEnumerable<TSource> source, dynamic keySelector) => source.OrderBy(item => keySelector(item));

        /// <summary>
        /// Each key is converted to TKey for the supplied comparer, so conversion failures surface
        /// only when sorting runs.
        /// </summary>
        public static IOrderedEnumerable<TSource> OrderBy<TSource, TKey>(this IEnumerable<TSource> source, dynamic keySelector, IComparer<TKey> comparer) => source.OrderBy(item => (TKey)keySelector(item), (IComparer<TKey>)comparer);
    }
}
