/*
 * Flattens a sequence with dynamic callables: each element and its zero-based index yield an inner
 * collection, whose items are joined into one dynamic sequence.
 */
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;

namespace Multi.Scripting.Types.JsLinqExtensions
{
    public static class JsLinqSelectManyExtensions
    {
        public static IEnumerable<dynamic> SelectMany<TSource>(this IEnumerable<TSource> source, dynamic selector) => source.SelectMany<TSource, dynamic>((item, index) => selector(item, index));

        /// <summary>
        /// The result callable receives the outer element and each inner item but no index, and the
        /// collection callable's return must convert to an enumerable at runtime.
        /// </summary>
        public static IEnumerable<dynamic> SelectMany<TSource>(this IEnumerable<TSource> source, dynamic collectionSelector, dynamic resultSelector) => source.SelectMany<TSource, dynamic, dynamic>(
                (item, index) => collectionSelector(item, index)
                , (sourceItem, collectionItem) => resultSelector(sourceItem, collectionItem));
    }
}
