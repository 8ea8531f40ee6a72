/*
 * Counts items whose dynamic predicate result IsTruthy accepts, calling the predicate once per
 * item; an empty source gives 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Multi.Scripting.Services;

namespace Multi.Scripting.Types.JsLinqExtensions
{
    public static class JsLinqCountExtensions
    {
        public static int Count<TSource>(this IEnumerable<TSource> source, dynamic predicate)
        {
            return source.Count((TSource item) => TruthyExtensions.IsTruthy(predicate(item)));
        }
    }
}
