/*
 * Adapts a dynamic key selector for System.Linq's ExceptBy, yielding items from first whose
 * selected key isn't among second's keys; keys are tracked as a set, so a later item repeating an
 * already yielded key is dropped as well.
 */
using System.Collections.Generic;
using System.Linq;
using Multi.Scripting.Services;

namespace Multi.Scripting.Types.JsLinqExtensions {
    public static class JsLinqExceptByExtensions {
        public static IEnumerable<TSource> ExceptBy<TSource, TKey>(this IEnumerable<TSource> first, IEnumerable<TKey> second,
                                                                   dynamic keySelector) {
            return first.ExceptBy(second, item => (TKey)keySelector(item));
        }

        public static IEnumerable<TSource> ExceptBy<TSource, TKey>(this IEnumerable<TSource> first, IEnumerable<TKey> second,
                                                                   dynamic keySelector, IEqualityComparer<TKey> comparer) {
            return first.ExceptBy(second, item => (TKey)keySelector(item), comparer);
        }
    }
}
