/*
 * Lets Aggregate take dynamic callbacks by wrapping each in a typed lambda for
 * Enumerable.Aggregate; each callback's dynamic result converts to the expected type at runtime.
 */
using System.Collections.Generic;
using System.Linq;

namespace Multi.Scripting.Types.JsLinqExtensions
{
    public static class JsLinqAggregateExtensions
    {
        public static TSource Aggregate<TSource>(this IEnumerable<TSource> source, dynamic func)
        {
            // With no seed the first item starts the fold, so an empty source throws
            // InvalidOperationException.
            return source.Aggregate((TSource previous, TSource current) => func(previous, current));
        }

        public static TAccumulate Aggregate<TSource, TAccumulate>(this IEnumerable<TSource> source, TAccumulate seed, dynamic func)
        {
            // With a seed, an empty source returns seed without calling func.
            return source.Aggregate(seed, (TAccumulate previous, TSource current) => func(previous, current));
        }

        public static TResult Aggregate<TSource, TAccumulate, TResult>(this IEnumerable<TSource> source, TAccumulate seed, dynamic func, dynamic resultSelector)
        {
            return source.Aggregate(
                seed,
                (TAccumulate previous, TSource current) => func(previous, current),
                result => resultSelector(result)
            );
        }
    }
}
