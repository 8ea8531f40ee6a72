/*
 * Adapts script-supplied callables to the standard LINQ operators for building dictionaries, hash
 * sets and lookups, for union by key, and for filtering. Each selector or predicate arrives as a
 * plain Object and is invoked through dynamic, so a value that cannot be called with these
 * arguments fails only at runtime. Key equality comes from one of three sources: the framework
 * default, a JsEqualityComparer built from a strict-comparison flag, or a caller comparer adapted
 * by Wrap. Every method delegates directly to the matching Enumerable call and keeps its eager or
 * deferred behaviour.
 */
using JetBrains.Annotations;
using Multi.Scripting.Services;
using Multi.Scripting.Services.Comparers;

#pragma warning disable CS1591

namespace Multi.Scripting.Types.JsLinqExtensions;

public static partial class JsLinqExtensions
{
    /// <summary>
    /// Runs eagerly, calling both selectors once per item. Two items whose keys the comparer treats
    /// as equal make Enumerable.ToDictionary throw ArgumentException, so script keys must be unique
    /// under the chosen strictness.
    /// </summary>
    public static Dictionary<Object, Object> ToDictionary<TSource>(this IEnumerable<TSource> source, Object keySelector, Object elementSelector, Boolean useStrictComparison) =>
        source.ToDictionary<TSource, Object, Object>(
            item => ((dynamic)keySelector)(item),
            item => ((dynamic)elementSelector)(item),
            new JsEqualityComparer<Object>(useStrictComparison));
    /// <summary>
    /// Wrap&lt;TCompare&gt; adapts a comparer typed for TCompare so it can compare the Object keys
    /// that the dynamic selector produces.
    /// </summary>
    public static Dictionary<Object, Object> ToDictionary<TSource, TCompare>(this IEnumerable<TSource> source, Object keySelector, Object elementSelector, IEqualityComparer<TCompare> comparer) =>
        source.ToDictionary<TSource, Object, Object>(
            item => ((dynamic)keySelector)(item),
            item => ((dynamic)elementSelector)(item),
            comparer.Wrap<TCompare>());
    public static HashSet<TSource> ToHashSet<TSource>(this IEnumerable<TSource> source, Boolean useStrictComparison) =>
        source.ToHashSet(new JsEqualityComparer<TSource>(useStrictComparison));
    /// <summary>
    /// Wrap needs both type arguments here, because the set stores TSource items themselves rather
    /// than Object keys.
    /// </summary>
    public static HashSet<TSource> ToHashSet<TSource, TCompare>(this IEnumerable<TSource> source, IEqualityComparer<TCompare> comparer) =>
        source.ToHashSet(comparer.Wrap<TCompare, TSource>());
    /// <summary>
    /// Without a comparer, the boxed keys are matched by the default Object equality, not by
    /// JsEqualityComparer.
    /// </summary>
    public static ILookup<Object, TSource> ToLookup<TSource>(this IEnumerable<TSource> source, Object keySelector) =>
        source.ToLookup<TSource, Object>(item => ((dynamic)keySelector)(item));
    public static ILookup<Object, TSource> ToLookup<TSource>(this IEnumerable<TSource> source, Object keySelector, Boolean useStrictComparison) =>
        source.ToLookup<TSource, Object>(
            item => ((dynamic)keySelector)(item),
            new JsEqualityComparer<Object>(useStrictComparison));
    public static ILookup<Object, TSource> ToLookup<TSource, TCompare>(this IEnumerable<TSource> source, Object keySelector, IEqualityComparer<TCompare> comparer) =>
        source.ToLookup<TSource, Object>(
            item => ((dynamic)keySelector)(item),
            comparer.Wrap<TCompare>());
    public static ILookup<Object, Object> ToLookup<TSource>(this IEnumerable<TSource> source, Object keySelector, Object elementSelector) =>
        source.ToLookup<TSource, Object, Object>(
            item => ((dynamic)keySelector)(item),
            item => ((dynamic)elementSelector)(item));
    public static ILookup<Object, Object> ToLookup<TSource>(this IEnumerable<TSource> source, Object keySelector, Object elementSelector, Boolean useStrictComparison) =>
        source.ToLookup<TSource, Object, Object>(
            item => ((dynamic)keySelector)(item),
            item => ((dynamic)elementSelector)(item),
            new JsEqualityComparer<Object>(useStrictComparison));
    public static ILookup<Object, Object> ToLookup<TSource, TCompare>(this IEnumerable<TSource> source, Object keySelector, Object elementSelector, IEqualityComparer<TCompare> comparer) =>
        source.ToLookup<TSource, Object, Object>(
            item => ((dynamic)keySelector)(item),
            item => ((dynamic)elementSelector)(item),
            comparer.Wrap<TCompare>());
    /// <summary>
    /// Evaluation is deferred, so the selector runs during enumeration. The result lists first,
    /// then second, and keeps only the earliest item for each key.
    /// </summary>
    public static IEnumerable<TSource> UnionBy<TSource>(this IEnumerable<TSource> first, IEnumerable<TSource> second, Object keySelector) =>
        first.UnionBy<TSource, Object>(
            second,
            item => ((dynamic)keySelector)(item));
    public static IEnumerable<TSource> UnionBy<TSource>(this IEnumerable<TSource> first, IEnumerable<TSource> second, Object keySelector, Boolean useStrictComparison) =>
        first.UnionBy<TSource, Object>(
            second,
            item => ((dynamic)keySelector)(item),
            new JsEqualityComparer<Object>(useStrictComparison));
    public static IEnumerable<TSource> UnionBy<TSource, TCompare>(this IEnumerable<TSource> first, IEnumerable<TSource> second, Object keySelector, IEqualityComparer<TCompare> comparer) =>
        first.UnionBy<TSource, Object>(
            second,
            item => ((dynamic)keySelector)(item),
            comparer.Wrap<TCompare>());
    /// <summary>
    /// The predicate receives the item and its zero-based index. IsTruthy turns any return value,
    /// not only a Boolean, into the include-or-skip decision. Each enumeration calls the predicate
    /// again.
    /// </summary>
    public static IEnumerable<TSource> Where<TSource>(this IEnumerable<TSource> source, Object predicate) =>
        source.Where((item, index) => TruthyExtensions.IsTruthy(((dynamic)predicate)(item, index)));
}
