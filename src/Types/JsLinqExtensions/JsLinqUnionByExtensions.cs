/*
 * Lets script callbacks act as key selectors for LINQ UnionBy by wrapping each dynamic callable in
 * a lambda.
 */
using System.Collections.Generic;
using System.Linq;

namespace Multi.Scripting.Types.JsLinqExtensions
{
    public static class JsLinqUnionByExtensions
    {
        public static IEnumerable<TSource> UnionBy<TSource>(this IEnumerable<TSource> first, IEnumerable<TSource> second, dynamic keySelector)
        {
            // The key's static type is dynamic, so keys are compared with default object equality.
            return first.UnionBy(second, item => keySelector(item));
        }

        public static IEnumerable<TSource> UnionBy<TSource, TKey>(this IEnumerable<TSource> first, IEnumerable<TSource> second, dynamic keySelector, IEqualityComparer<TKey>? comparer)
        {
            // The cast to TKey lets the comparer apply; a null comparer means default equality.
            return first.UnionBy(second, item => (TKey)keySelector(item), comparer);
        }
    }
}
