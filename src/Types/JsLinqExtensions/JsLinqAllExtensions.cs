/*
 * Runs Enumerable.All with a dynamic predicate whose result is judged by IsTruthy, so non-boolean
 * results count; an empty source gives true.
 */
using System.Collections.Generic;
using System.Linq;
using Multi.Scripting.Services;

namespace Multi.Scripting.Types.JsLinqExtensions
{
    public static class JsLinqAllExtensions
    {
        public static bool All<TSource>(this IEnumerable<TSource> source, dynamic predicate)
        {
            return source.All((TSource item) => TruthyExtensions.IsTruthy(predicate(item)));
        }
    }
}
