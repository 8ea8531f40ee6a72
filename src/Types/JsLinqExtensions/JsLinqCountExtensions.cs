using System;
using System.Collections.Generic;
using System.Linq;
using ExtensionMethods = Multi.Scripting.Services.TruthyExtensions;

namespace Multi.Scripting.Types.JsLinqExtensions
{
    public static class JsLinqCountExtensions
    {
        public static int Count<TSource>(this IEnumerable<TSource> source, dynamic predicate)
        {
            // Every item is visited, so predicate runs once per element regardless of earlier
            // results.
            return source.Count((TSource item) => ExtensionMethods.IsTruthy(predicate(item)));
        }
    }
}
