/*
 * Runs the same truthiness-based search, but returns a fallback instead of throwing when nothing
 * matches or the source is empty.
 */
using System.Collections.Generic;
using System.Linq;
using Multi.Scripting.Services;

namespace Multi.Scripting.Types.JsLinqExtensions {
    public static class JsLinqFirstOrDefaultExtensions {
        public static TSource FirstOrDefault<TSource>(this IEnumerable<TSource> source, dynamic predicate) {
            return source.FirstOrDefault(item => TruthyExtensions.IsTruthy(predicate(item)));
        }

        public static TSource FirstOrDefault<TSource>(this IEnumerable<TSource> source, dynamic predicate,
                                                      TSource defaultValue) {
            // Unlike the overload above, which gives default(TSource), this returns the caller's
            // defaultValue when no item is accepted.
            return source.FirstOrDefault(item => TruthyExtensions.IsTruthy(predicate(item)), defaultValue);
        }
    }
}
