/*
 * Adapts LINQ's ExceptBy, Except, First, FirstOrDefault and GroupBy so that scripts can pass
 * dynamic callables and choose JS-style equality. Each overload wraps the dynamic callable in a
 * lambda and forwards to the standard LINQ operator. Predicate results are tested with
 * TruthyExtensions.IsTruthy rather than requiring a bool. Keys are compared either by a
 * JsEqualityComparer built from the strictness flag or by a caller's comparer adapted through
 * MultiEqualityComparer.Wrap.
 */
using System.Collections.Generic;
using System.Linq;
using Multi.Scripting.Services;
using Multi.Scripting.Services.Comparers;

namespace Multi.Scripting.Types.JsLinqExtensions;

public static partial class JsLinqExtensions
{
    /// <summary>
    /// The dynamic result of keySelector is converted to TKey at run time, so a key whose type does
    /// not match the element type of second fails at that conversion.
    /// </summary>
    public static IEnumerable<TSource> ExceptBy<TSource, TKey>(this IEnumerable<TSource> first, IEnumerable<TKey> second, dynamic keySelector,
        bool useStrictComparison) =>
        first.ExceptBy<TSource, TKey>(second, item => keySelector(item), new JsEqualityComparer<TKey>(useStrictComparison));

    /// <summary>
    /// Wrap adapts a comparer written for TCompare so it can compare TKey values.
    /// </summary>
    public static IEnumerable<TSource> ExceptBy<TSource, TKey, TCompare>(this IEnumerable<TSource> first, IEnumerable<TKey> second, dynamic keySelector,
        IEqualityComparer<TCompare> comparer) =>
        first.ExceptBy<TSource, TKey>(second, item => keySelector(item), MultiEqualityComparer.Wrap<TCompare, TKey>(comparer));

    public static IEnumerable<TSource> Except<TSource>(this IEnumerable<TSource> first, IEnumerable<TSource> second, bool useStrictComparison) =>
        first.Except(second, new JsEqualityComparer<TSource>(useStrictComparison));

    public static IEnumerable<TSource> Except<TSource, TCompare>(this IEnumerable<TSource> first, IEnumerable<TSource> second, IEqualityComparer<TCompare> comparer) =>
        first.Except(second, MultiEqualityComparer.Wrap<TCompare, TSource>(comparer));

    /// <summary>
    /// Any value the predicate returns is accepted and judged by IsTruthy; as in LINQ, this throws
    /// when no item matches.
    /// </summary>
    public static TSource First<TSource>(this IEnumerable<TSource> source, dynamic predicate) => source.First(item => TruthyExtensions.IsTruthy(predicate(item)));

    public static TSource FirstOrDefault<TSource>(this IEnumerable<TSource> source, dynamic predicate) => source.FirstOrDefault(item => TruthyExtensions.IsTruthy(predicate(item)));

    /// <summary>
    /// Returns defaultValue instead of default(TSource) when the source is empty or no item
    /// matches.
    /// </summary>
    public static TSource FirstOrDefault<TSource>(this IEnumerable<TSource> source, dynamic predicate, TSource defaultValue) => 
        source.FirstOrDefault(item => TruthyExtensions.IsTruthy(predicate(item)), defaultValue);

    /// <summary>
    /// Keys are plain objects from the dynamic call, grouped with default equality rather than JS
    /// rules.
    /// </summary>
    public static IEnumerable<IGrouping<object, TSource>> GroupBy<TSource>(this IEnumerable<TSource> source, dynamic keySelector) => 
        source.GroupBy(item => keySelector(item));

    public static IEnumerable<IGrouping<object, TSource>> GroupBy<TSource>(this IEnumerable<TSource> source, dynamic keySelector, bool useStrictComparison) => 
        source.GroupBy<TSource, dynamic>(item => keySelector(item), new JsEqualityComparer<object>(useStrictComparison));

    public static IEnumerable<IGrouping<object, TSource>> GroupBy<TSource, TCompare>(this IEnumerable<TSource> source, dynamic keySelector, IEqualityComparer<TCompare> comparer) => 
        source.GroupBy<TSource, dynamic>(item => keySelector(item), MultiEqualityComparer.Wrap(comparer));

    /// <summary>
    /// Projected elements are dynamic, so both key and element types surface as object.
    /// </summary>
    public static IEnumerable<IGrouping<object, object>> GroupBy<TSource>(this IEnumerable<TSource> source, dynamic keySelector, dynamic elementSelector) 
        => source.GroupBy(item => keySelector(item), item => elementSelector(item));

    public static IEnumerable<IGrouping<object, object>> GroupBy<TSource>(this IEnumerable<TSource> source, dynamic keySelector, dynamic elementSelector,
        bool useStrictComparison)
        => source.GroupBy<TSource, dynamic, dynamic>(item => keySelector(item), item => elementSelector(item), new JsEqualityComparer<object>(useStrictComparison));
}
