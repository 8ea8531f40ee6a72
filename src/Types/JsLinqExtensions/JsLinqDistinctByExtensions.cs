/*
 * Wraps a script-callable dynamic key selector in a typed lambda so System.Linq's DistinctBy can
 * use it, keeping the first item for each key.
 */
using System.Collections.Generic;
using System.Linq;
using Multi.Scripting.Services;

namespace Multi.Scripting.Types.JsLinqExtensions {
    public static class JsLinqDistinctByExtensions {
        public static IEnumerable<TSource> DistinctBy<TSource>(this IEnumerable<TSource> source,
                                                               dynamic keySelector) {
            return source.DistinctBy<TSource, object>(item => keySelector(item));
        }

        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source,
                                                                     dynamic keySelector,
                                                                     IEqualityComparer<TKey> comparer) {
            // The cast to TKey happens at runtime and throws if the selector's result can't be
            // converted.
            return source.DistinctBy(item => (TKey)keySelector(item), comparer);
        }
    }
}
