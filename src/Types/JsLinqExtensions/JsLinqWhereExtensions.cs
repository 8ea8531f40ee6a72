/*
 * Filters a sequence with a dynamic predicate called with each item and its zero-based index. It
 * keeps items whose result TruthyExtensions.IsTruthy accepts.
 */
using System.Collections.Generic;
using System.Linq;
using Multi.Scripting.Services;

namespace Multi.Scripting.Types.JsLinqExtensions
{
    public static class JsLinqWhereExtensions
    {
        public static IEnumerable<TSource> Where<TSource>(this IEnumerable<TSource> source, dynamic predicate)
        {
            return source.Where((item, index) => TruthyExtensions.IsTruthy(predicate(item, index)));
        }
    }
}
