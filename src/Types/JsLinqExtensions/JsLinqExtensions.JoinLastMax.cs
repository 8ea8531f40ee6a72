/*
 * Lets script code call the standard LINQ join, last-element, counting and maximum operators with
 * dynamic callables instead of typed delegates. Each wrapper turns the dynamic value into a lambda
 * that invokes it, then hands off to the matching Enumerable operator. Predicate results pass
 * through TruthyExtensions.IsTruthy, so any script value can act as a condition. Comparers typed
 * over TCompare are adapted with Wrap before LINQ sees them.
 */
using JetBrains.Annotations;
using Microsoft.CSharp.RuntimeBinder;
using Multi.Scripting.Services;
using Multi.Scripting.Services.Comparers;

namespace Multi.Scripting.Types.JsLinqExtensions {
  public static partial class JsLinqExtensions {
    /// <summary>
    /// Keys from both selectors are compared by a JsEqualityComparer built from
    /// useStrictComparison. Join buffers inner and matches each outer element against it, so
    /// resultSelector runs once per matching pair.
    /// </summary>
    public static IEnumerable<dynamic> Join<TOuter, TInner>(this IEnumerable<TOuter> outer, IEnumerable<TInner> inner,
      dynamic outerKeySelector,
      dynamic innerKeySelector,
      dynamic resultSelector,
      bool useStrictComparison
    ) => outer.Join<TOuter, TInner, dynamic, dynamic>(inner, i => outerKeySelector(i), i => innerKeySelector(i), (o, i) => resultSelector(o, i), new JsEqualityComparer<dynamic>(useStrictComparison));

    /// <summary>
    /// comparer.Wrap adapts the IEqualityComparer&lt;TCompare&gt; to the dynamic keys, which are
    /// passed through without conversion.
    /// </summary>
    public static IEnumerable<dynamic> Join<TOuter, TInner, TCompare>(this IEnumerable<TOuter> outer, IEnumerable<TInner> inner,
      dynamic outerKeySelector,
      dynamic innerKeySelector,
      dynamic resultSelector,
      IEqualityComparer<TCompare> comparer
    ) => outer.Join<TOuter, TInner, dynamic, dynamic>(inner, i => outerKeySelector(i), i => innerKeySelector(i), (o, i) => resultSelector(o, i), comparer.Wrap());

    /// <summary>
    /// Last throws InvalidOperationException when no element passes, while the LastOrDefault
    /// overloads below return default or defaultValue instead.
    /// </summary>
    public static TSource? Last<TSource>(this IEnumerable<TSource> source, dynamic predicate) => source.Last(i => TruthyExtensions.IsTruthy(predicate(i)));
    public static TSource? LastOrDefault<TSource>(this IEnumerable<TSource> source, dynamic predicate) => source.LastOrDefault(i => TruthyExtensions.IsTruthy(predicate(i)));
    public static TSource? LastOrDefault<TSource>(this IEnumerable<TSource> source, dynamic predicate, TSource? defaultValue) => source.LastOrDefault(i => TruthyExtensions.IsTruthy(predicate(i)), defaultValue);

    public static long LongCount<TSource>(this IEnumerable<TSource> source, dynamic predicate) => source.LongCount(i => TruthyExtensions.IsTruthy(predicate(i)));

    /// <summary>
    /// With dynamic keys and no comparer, MaxBy falls back to the default comparer, so every key
    /// must be comparable with the others at run time.
    /// </summary>
    public static TSource MaxBy<TSource>(this IEnumerable<TSource> source, dynamic keySelector) => source.MaxBy<TSource, dynamic>(i => keySelector(i));

    public static TSource MaxBy<TSource, TCompare>(this IEnumerable<TSource> source, dynamic keySelector, IComparer<TCompare> comparer) => source.MaxBy<TSource, dynamic>(i => keySelector(i), comparer.Wrap());

    /// <summary>
    /// Each selector result is converted to double?, so any script number works and a non-numeric
    /// value fails at enumeration. Nulls are skipped, and an empty source gives null.
    /// </summary>
    public static double? Max<TSource>(this IEnumerable<TSource> source, dynamic selector) => source.Select(item => (double?)selector(item)).Max();
    /// <summary>
    /// Compares whole elements rather than selected keys, so Wrap takes both type arguments to
    /// adapt the TCompare comparer to TSource.
    /// </summary>
    public static TSource Max<TSource, TCompare>(this IEnumerable<TSource> source, IComparer<TCompare> comparer) => Enumerable.Max<TSource>(source, comparer.Wrap<TCompare, TSource>());
  }
}
