/*
 * Adapts LINQ operators so that callbacks arrive as dynamic values, each wrapped in a lambda that
 * calls it per element and hands its result to the standard System.Linq operator. Predicate
 * results go through TruthyExtensions.IsTruthy, so a callback only needs a truthy or falsy result,
 * not a bool. Equality-based operators take either a strict/loose flag turned into a
 * JsEqualityComparer, or a comparer of another type adapted by MultiEqualityComparer.Wrap.
 */
using JetBrains.Annotations;
using Multi.Scripting.Services;
using Multi.Scripting.Services.Comparers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Multi.Scripting.Types.JsLinqExtensions
{
    [PublicAPI]
    public static partial class JsLinqExtensions
    {
        /// <summary>
        /// With no seed, the first element starts the fold, so an empty source throws as
        /// Enumerable.Aggregate does.
        /// </summary>
        public static TSource Aggregate<TSource>(this IEnumerable<TSource> source, dynamic func) =>
            source.Aggregate((previous, current) => func(previous, current));

        public static TAccumulate Aggregate<TSource, TAccumulate>(this IEnumerable<TSource> source, TAccumulate seed, dynamic func) =>
            source.Aggregate(seed, (previous, current) => func(previous, current));

        /// <summary>
        /// resultSelector is called once, on the final accumulated value.
        /// </summary>
        public static TResult Aggregate<TSource, TAccumulate, TResult>(this IEnumerable<TSource> source, TAccumulate seed, dynamic func, dynamic resultSelector) =>
            source.Aggregate(seed, (previous, current) => func(previous, current), result => resultSelector(result));

        /// <summary>
        /// Stops at the first element whose callback result is not truthy, so later elements are
        /// never passed to predicate.
        /// </summary>
        public static bool All<TSource>(this IEnumerable<TSource> source, dynamic predicate) =>
            source.All(item => TruthyExtensions.IsTruthy(predicate(item)));

        public static bool Any<TSource>(this IEnumerable<TSource> source, dynamic predicate) =>
            source.Any(item => TruthyExtensions.IsTruthy(predicate(item)));

        /// <summary>
        /// Each selector result is converted to double?, so a callback returning a non-numeric value
        /// throws when enumerated; null results are skipped by Average, and an empty or all-null
        /// sequence gives null.
        /// </summary>
        public static double? Average<TSource>(this IEnumerable<TSource> source, dynamic selector) =>
            source.Select(item => (double?)selector(item)).Average();

        /// <summary>
        /// A value that is not a TSource, null included, gives false without enumerating the
        /// source.
        /// </summary>
        public static bool Contains<TSource>(this IEnumerable<TSource> source, object value, bool useStrictComparison) =>
            value is TSource item && Enumerable.Contains(source, item, new JsEqualityComparer<TSource>(useStrictComparison));

        public static bool Contains<TSource, TCompare>(this IEnumerable<TSource> source, object value, IEqualityComparer<TCompare> comparer) =>
            value is TSource item && Enumerable.Contains(source, item, MultiEqualityComparer.Wrap<TCompare, TSource>(comparer));

        public static int Count<TSource>(this IEnumerable<TSource> source, dynamic predicate) =>
            source.Count(item => TruthyExtensions.IsTruthy(predicate(item)));

        /// <summary>
        /// Keys come back as dynamic, so they are compared with the default equality of the
        /// returned objects.
        /// </summary>
        public static IEnumerable<TSource> DistinctBy<TSource>(this IEnumerable<TSource> source, dynamic keySelector) =>
            source.DistinctBy(item => keySelector(item));

        public static IEnumerable<TSource> DistinctBy<TSource>(this IEnumerable<TSource> source, dynamic keySelector, bool useStrictComparison) =>
            source.DistinctBy(item => keySelector(item), new JsEqualityComparer<dynamic>(useStrictComparison));

        public static IEnumerable<TSource> DistinctBy<TSource, TCompare>(this IEnumerable<TSource> source, dynamic keySelector, IEqualityComparer<TCompare> comparer) =>
            source.DistinctBy<TSource, dynamic>(item => keySelector(item), MultiEqualityComparer.Wrap(comparer));

        /// <summary>
        /// Deferred like Enumerable.Distinct: nothing is compared until the result is enumerated.
        /// </summary>
        public static IEnumerable<TSource> Distinct<TSource>(this IEnumerable<TSource> source, bool useStrictComparison) =>
            Enumerable.Distinct(source, new JsEqualityComparer<TSource>(useStrictComparison));

        public static IEnumerable<TSource> Distinct<TSource, TCompare>(this IEnumerable<TSource> source, IEqualityComparer<TCompare> comparer) =>
            Enumerable.Distinct(source, MultiEqualityComparer.Wrap<TCompare, TSource>(comparer));
    }
}
