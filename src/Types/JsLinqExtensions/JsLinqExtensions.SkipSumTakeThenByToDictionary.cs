/*
 * Adapts script-supplied callables to LINQ operators by invoking each dynamic predicate, selector
 * or key selector once per element. Predicate results go through IsTruthy, so the script's
 * callable decides by truthiness rather than by returning a bool. Overloads that take a typed
 * comparer wrap it with MultiComparer.Wrap or MultiEqualityComparer.Wrap so it can be applied to
 * keys typed as dynamic.
 */
using JetBrains.Annotations;
using Microsoft.CSharp.RuntimeBinder;
using Multi.Scripting.Services;
using Multi.Scripting.Services.Comparers;
using System.Collections;
using System.Dynamic;
using System.Linq.Expressions;

using static Multi.Scripting.Services.TruthyExtensions;

namespace Multi.Scripting.Types.JsLinqExtensions;

public static partial class JsLinqExtensions {
    #region IEnumerable
    /// <summary>
    /// Returns defaultValue when no element matches, and throws InvalidOperationException when more
    /// than one does.
    /// </summary>
    public static TSource? SingleOrDefault<TSource>(this IEnumerable<TSource> source, dynamic? predicate, TSource? defaultValue) => source.SingleOrDefault(item => TruthyExtensions.IsTruthy(predicate(item)), defaultValue);
    
    /// <summary>
    /// The predicate gets the item and its zero-based index; once it first gives a falsy result,
    /// that element and all later ones are yielded without further calls.
    /// </summary>
    public static IEnumerable<TSource> SkipWhile<TSource>(this IEnumerable<TSource> source, dynamic? predicate) => source.SkipWhile((item, index) => TruthyExtensions.IsTruthy(predicate(item, index)));

    /// <summary>
    /// Each selector result is converted to a nullable double, so any script number works and a
    /// non-numeric result throws. Null results are ignored by the sum.
    /// </summary>
    public static double? Sum<TSource>(this IEnumerable<TSource> source, dynamic? selector) => source.Select(item => (double?)selector(item)).Sum();

    /// <summary>
    /// Stops at the first falsy result, even if later elements would pass.
    /// </summary>
    public static IEnumerable<TSource> TakeWhile<TSource>(this IEnumerable<TSource> source, dynamic? predicate) => source.TakeWhile((item, index) => TruthyExtensions.IsTruthy(predicate(item, index)));
    #endregion

    #region IOrderedEnumerable
    /// <summary>
    /// Keys are typed dynamic, so the default object comparer orders them and their runtime values
    /// must be comparable with each other.
    /// </summary>
    public static IOrderedEnumerable<TSource> ThenByDescending<TSource>(this IOrderedEnumerable<TSource> source, dynamic keySelector) => source.ThenByDescending(item => keySelector(item));
    public static IOrderedEnumerable<TSource> ThenByDescending<TSource, TCompare>(this IOrderedEnumerable<TSource> source, dynamic keySelector, IComparer<TCompare>? comparer) => source.ThenByDescending<TSource, dynamic>(item => keySelector(item), MultiComparer.Wrap(comparer));

    public static IOrderedEnumerable<TSource> ThenBy<TSource>(this IOrderedEnumerable<TSource> source, dynamic keySelector) => source.ThenBy(item => keySelector(item));
    public static IOrderedEnumerable<TSource> ThenBy<TSource, TCompare>(this IOrderedEnumerable<TSource> source, dynamic keySelector, IComparer<TCompare>? comparer) => source.ThenBy<TSource, dynamic>(item => keySelector(item), MultiComparer.Wrap(comparer));
    #endregion

    /// <summary>
    /// Duplicate keys throw ArgumentException, and a null key throws ArgumentNullException, as in
    /// Enumerable.ToDictionary.
    /// </summary>
    public static Dictionary<dynamic?, TSource> ToDictionary<TSource>(this IEnumerable<TSource> source, dynamic? keySelector) => source.ToDictionary(item => keySelector(item));
    /// <summary>
    /// useStrictComparison sets the mode of the JsEqualityComparer that decides which keys count as
    /// duplicates.
    /// </summary>
    public static Dictionary<dynamic?, TSource> ToDictionary<TSource>(this IEnumerable<TSource> source, dynamic? keySelector, bool useStrictComparison) => source.ToDictionary(item => keySelector(item), new JsEqualityComparer<dynamic>(useStrictComparison));
    public static Dictionary<dynamic?, TSource> ToDictionary<TSource, TCompare>(this IEnumerable<TSource> source, dynamic? keySelector, IEqualityComparer<TCompare>? comparer) => source.ToDictionary<TSource, dynamic>(item => keySelector(item), MultiEqualityComparer.Wrap(comparer));
    /// <summary>
    /// Both the key and the stored value come from script callables, so the value type is dynamic.
    /// </summary>
    public static Dictionary<dynamic?, dynamic?> ToDictionary<TSource>(this IEnumerable<TSource> source, dynamic? keySelector, dynamic? elementSelector) => source.ToDictionary(item => keySelector(item), item => elementSelector(item));
}
