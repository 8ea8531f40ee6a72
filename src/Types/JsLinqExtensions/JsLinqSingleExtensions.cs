/*
 * Returns the single element whose predicate result is truthy, so tests need not return booleans;
 * it throws when no element or more than one matches.
 */
using Multi.Scripting.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Multi.Scripting.Types.JsLinqExtensions
{
    public static class JsLinqSingleExtensions
    {
        public static TSource Single<TSource>(this IEnumerable<TSource> source, dynamic predicate) => source.Single(item => TruthyExtensions.IsTruthy(predicate(item)));
    }
}
