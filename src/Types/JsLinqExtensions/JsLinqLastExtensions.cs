/*
 * Finds the last element whose dynamic predicate result is truthy by IsTruthy; Enumerable.Last
 * throws when none matches.
 */
using System.Collections.Generic;
using System.Linq;
using Multi.Scripting.Services;
#pragma warning disable 660, 661

namespace Multi.Scripting.Types.JsLinqExtensions;

public static class JsLinqLastExtensions
{
    public static TSource Last<TSource>(
        this IEnumerable<TSource> source, 
        dynamic predicate) => source.Last(item => TruthyExtensions.IsTruthy(predicate(item)));
}
