/*
 * Lazily projects each element through a dynamic callable that receives the element and its
 * zero-based index, yielding dynamic results.
 */
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;

namespace Multi.Scripting.Types.JsLinqExtensions
{
    public static class JsLinqSelectExtensions
    {
        public static IEnumerable<dynamic> Select<TSource>(this IEnumerable<TSource> source, dynamic selector) => source.Select((item, index) => selector(item, index));
    }
}
