/*
 * Adapts LINQ GroupBy so the key and element selectors can be any object that is callable at
 * runtime, such as a script function. Each overload wraps the selector in a lambda that casts it
 * to dynamic and calls it on each item, then hands that lambda to Enumerable.GroupBy. The call is
 * bound only when the result is enumerated, so a selector that cannot be called fails at that
 * point, not when GroupBy is called.
 */
using System.Collections.Generic;
using System.Linq;

namespace Multi.Scripting.Types.JsLinqExtensions
{
    public static class JsLinqGroupByExtensions
    {
        /// <summary>
        /// Keys are typed as object, so grouping uses the default equality of the runtime values.
        /// </summary>
        public static IEnumerable<System.Linq.IGrouping<dynamic, TSource>> GroupBy<TSource>(
            this IEnumerable<TSource> source,
            object keySelector) => source.GroupBy(item => ((dynamic)keySelector)(item));

        /// <summary>
        /// The (TKey) cast is a runtime conversion, so a key that cannot convert throws during
        /// enumeration.
        /// </summary>
        public static IEnumerable<IGrouping<TKey, TSource>> GroupBy<TSource, TKey>(
            this IEnumerable<TSource> source,
            object keySelector,
            IEqualityComparer<TKey> comparer) => source.GroupBy(item => (TKey)((dynamic)keySelector)(item), comparer);

        /// <summary>
        /// Elements are also produced by a dynamic call, so each group yields whatever
        /// elementSelector returns.
        /// </summary>
        public static IEnumerable<IGrouping<dynamic, dynamic>> GroupBy<TSource>(
            this IEnumerable<TSource> source,
            object keySelector,
            object elementSelector) => source.GroupBy(item => ((dynamic)keySelector)(item), item => ((dynamic)elementSelector)(item));

        public static IEnumerable<IGrouping<TKey, dynamic>> GroupBy<TSource, TKey>(
            this IEnumerable<TSource> source,
            object keySelector,
            object elementSelector,
            IEqualityComparer<TKey> comparer) => source.GroupBy(item => (TKey)((dynamic)keySelector)(item), item => ((dynamic)elementSelector)(item), comparer);
    }
}
