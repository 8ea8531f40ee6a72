/*
 * Extension methods let script functions, passed as dynamic values, act as key selectors,
 * selectors and predicates for standard LINQ operators. Each method wraps the script call in a
 * lambda and hands it to the matching LINQ operator, so for deferred operators such as OrderBy,
 * Select and SelectMany the script runs only when the result is enumerated. Typed comparers are
 * adapted through MultiComparer.Wrap or MultiEqualityComparer.Wrap, and predicate results are read
 * through TruthyExtensions.IsTruthy instead of needing a bool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Multi.Scripting.Services;
using Multi.Scripting.Services.Comparers;

namespace Multi.Scripting.Types.JsLinqExtensions
{
    public static partial class JsLinqExtensions
    {
        public static TSource MinBy<TSource>(this IEnumerable<TSource> source, dynamic keySelector)
        {
            return source.MinBy(item => keySelector(item));
        }
        
        public static TSource MinBy<TSource, TCompare>(this IEnumerable<TSource> source, dynamic keySelector, IComparer<TCompare> comparer)
        {
            // The key type is fixed to dynamic, so the wrapped comparer has to cope with whatever
            // value the script returns for each element.
            return source.MinBy<TSource, dynamic>(item => keySelector(item), MultiComparer.Wrap(comparer));
        }

        public static double? Min<TSource>(this IEnumerable<TSource> source, dynamic selector)
        {
            // Each selector result is converted to double?, so a script function must return a
            // number or null; a null result is skipped by Min, and an empty source gives null.
            return source.Select(item => (double?)selector(item)).Min();
        }

        public static TSource Min<TSource, TCompare>(this IEnumerable<TSource> source, IComparer<TCompare> comparer)
        {
            // There is no selector here: whole elements are compared, so the comparer is wrapped
            // for TSource rather than for a key type.
            return source.Min(MultiComparer.Wrap<TCompare, TSource>(comparer));
        }

        public static IOrderedEnumerable<TSource> OrderByDescending<TSource>(this IEnumerable<TSource> source,
            dynamic keySelector)
        {
            // Keys come from the script while the ordering is enumerated; elements with equal keys
            // keep their source order because LINQ ordering is stable.
            return source.OrderByDescending(item => keySelector(item));
        }

        public static IOrderedEnumerable<TSource> OrderByDescending<TSource, TCompare>(this IEnumerable<TSource> source,
            dynamic keySelector, IComparer<TCompare> comparer)
        {
            return source.OrderByDescending<TSource, dynamic>(item => keySelector(item), MultiComparer.Wrap(comparer));
        }

        public static IOrderedEnumerable<TSource> OrderBy<TSource>(this IEnumerable<TSource> source, dynamic keySelector)
        {
            return source.OrderBy(item => keySelector(item));
        }

        public static IOrderedEnumerable<TSource> OrderBy<TSource, TCompare>(this IEnumerable<TSource> source,
            dynamic keySelector, IComparer<TCompare> comparer)
        {
            return source.OrderBy<TSource, dynamic>(item => keySelector(item), MultiComparer.Wrap(comparer));
        }

        public static IEnumerable<object> Select<TSource>(this IEnumerable<TSource> source, dynamic selector)
        {
            // The script receives the element and its zero-based index, so for ['a','b'] it is
            // called as (a,0) and then (b,1).
            return source.Select((item, index) => selector(item, index));
        }

        public static IEnumerable<object> SelectMany<TSource>(this IEnumerable<TSource> source, dynamic selector)
        {
            // Each script result is cast to IEnumerable<object>; a result that cannot be cast
            // throws at enumeration time, not when this method is called.
            return source.SelectMany((item, index) => (IEnumerable<object>)selector(item, index));
        }

        public static IEnumerable<object> SelectMany<TSource>(this IEnumerable<TSource> source, dynamic collectionSelector, dynamic resultSelector)
        {
            return source.SelectMany(
                (item, index) => (IEnumerable<object>)collectionSelector(item, index),
                (sourceItem, collectionItem) => resultSelector(sourceItem, collectionItem));
        }

        public static bool SequenceEqual<TSource>(this IEnumerable<TSource> first, IEnumerable<TSource> second,
            bool useStrictComparison)
        {
            // Elements are compared pairwise in order, and sequences of different lengths give
            // false.
            return first.SequenceEqual(second, new JsEqualityComparer<TSource>(useStrictComparison));
        }

        public static bool SequenceEqual<TSource, TCompare>(this IEnumerable<TSource> first, IEnumerable<TSource> second,
            IEqualityComparer<TCompare> comparer)
        {
            return first.SequenceEqual(second, MultiEqualityComparer.Wrap<TCompare, TSource>(comparer));
        }

        public static TSource Single<TSource>(this IEnumerable<TSource> source, dynamic predicate)
        {
            // Throws unless the predicate result is truthy for exactly one element.
            return source.Single(item => TruthyExtensions.IsTruthy(predicate(item)));
        }

        public static TSource SingleOrDefault<TSource>(this IEnumerable<TSource> source, dynamic predicate)
        {
            // Gives default(TSource) when no element matches, but still throws when two or more
            // elements match.
            return source.SingleOrDefault(item => TruthyExtensions.IsTruthy(predicate(item)));
        }
    }
}
