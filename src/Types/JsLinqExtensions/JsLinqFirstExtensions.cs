/*
 * Finds the first item whose predicate result IsTruthy accepts, throwing as Enumerable.First does
 * when none match.
 */
using System.Collections.Generic;
using System.Linq;
using Multi.Scripting.Services;

namespace Multi.Scripting.Types.JsLinqExtensions {
    public static class JsLinqFirstExtensions {
        public static TSource First<TSource>(this IEnumerable<TSource> source, dynamic predicate) {
            return source.First(item => TruthyExtensions.IsTruthy(predicate(item)));
        }
    }
}
