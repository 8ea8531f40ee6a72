using System.Collections.Generic;
using System.Linq;
using Multi.Scripting.Services;

namespace Multi.Scripting.Types.JsLinqExtensions;

public static class JsLinqLastOrDefaultExtensions
{
    /// <summary>
    /// The script result counts as a match when it is truthy by JavaScript rules, not only when it
    /// is true.
    /// </summary>
    public static TSource LastOrDefault<TSource>(this IEnumerable<TSource> source, dynamic predicate)
        => source.LastOrDefault(item => TruthyExtensions.IsTruthy(predicate(item)));
    
    public static TSource LastOrDefault<TSource>(this IEnumerable<TSource> source, dynamic predicate, TSource defaultValue)
        => source.LastOrDefault(item => TruthyExtensions.IsTruthy(predicate(item)), defaultValue);
}

public static class JsLinqLongCountExtensions
{
    public static long LongCount<TSource>(this IEnumerable<TSource> source, dynamic predicate)
        => source.LongCount(item => TruthyExtensions.IsTruthy(predicate(item)));
}

public static class JsLinqMaxByExtensions
{
    /// <summary>
    /// Keys are compared as object with the default comparer, so keys that are not mutually
    /// comparable throw.
    /// </summary>
    public static TSource MaxBy<TSource>(this IEnumerable<TSource> source, dynamic keySelector)
        => source.MaxBy(item => keySelector(item));

    /// <summary>
    /// Each key is cast to TKey before comparing. A script value of another type throws.
    /// </summary>
    public static TSource MaxBy<TSource, TKey>(this IEnumerable<TSource> source, dynamic keySelector,
        IComparer<TKey> comparer)
        => source.MaxBy((TSource item) => (TKey)keySelector(item), comparer);
}

public static class JsLinqMaxExtensions
{
    /// <summary>
    /// Each script result is converted to a nullable double, so any script number works. Nulls are
    /// skipped, and an empty or all-null sequence gives null.
    /// </summary>
    public static double? Max<TSource>(this IEnumerable<TSource> source, dynamic selector)
        => source.Select(item => (double?)selector(item)).Max();
}

public static class JsLinqMinByExtensions
{
    public static TSource MinBy<TSource>(this IEnumerable<TSource> source, dynamic keySelector)
        => source.MinBy(item => keySelector(item));

    public static TSource MinBy<TSource, TKey>(this IEnumerable<TSource> source, dynamic keySelector,
        IComparer<TKey> comparer)
        => source.MinBy((TSource item) => (TKey)keySelector(item), comparer);
}

public static class JsLinqMinExtensions
{
    /// <summary>
    /// Each result is converted to a nullable double, as in Max. An empty or all-null sequence gives
    /// null.
    /// </summary>
    public static double? Min<TSource>(this IEnumerable<TSource> source, dynamic selector)
        => source.Select(item => (double?)selector(item)).Min();
}
