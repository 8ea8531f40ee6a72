/*
 * Runs Enumerable.Any with a dynamic predicate judged by IsTruthy, stopping at the first truthy
 * item; an empty source gives false.
 */
using System.Collections.Generic;
using System.Linq;
using Multi.Scripting.Services;

namespace Multi.Scripting.Types.JsLinqExtensions
{
    public static class JsLinqAnyExtensions
    {
        public static bool Any<TSource>(this IEnumerable<TSource> source, dynamic predicate)
        {
            return source.Any((TSource item) => TruthyExtensions.IsTruthy(predicate(item)));
        }
    }
}
