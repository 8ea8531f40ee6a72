/*
 * Lets scripts pass a dynamic callable as the key selector for LINQ IntersectBy, delegating to
 * System.Linq with a lambda that calls it.
 */
using System.Collections.Generic;
using System.Linq;
#pragma warning disable 660, 661

namespace Multi.Scripting.Types.JsLinqExtensions;

public static class JsLinqIntersectByExtensions
{
    public static IEnumerable<TSource> IntersectBy<TSource, TKey>(
        this IEnumerable<TSource> first,
        IEnumerable<TKey> second,
        dynamic keySelector) => first.IntersectBy(second, item => (TKey)keySelector(item));

    /// <summary>
    /// Passing a comparer fixes TKey and decides which keys match.
    /// </summary>
    public static IEnumerable<TSource> IntersectBy<TSource, TKey>(
        this IEnumerable<TSource> first,
        IEnumerable<TKey> second,
        dynamic keySelector,
        IEqualityComparer<TKey> comparer) => first.IntersectBy(second, item => (TKey)keySelector(item), comparer);
}
