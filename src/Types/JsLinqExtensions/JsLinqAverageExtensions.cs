/*
 * Averages selector results cast to double?; nulls are skipped, so 2, null, 4 gives 3, and an
 * empty source gives null.
 */
using System.Collections.Generic;
using System.Linq;

namespace Multi.Scripting.Types.JsLinqExtensions
{
    public static class JsLinqAverageExtensions
    {
        public static double? Average<TSource>(this IEnumerable<TSource> source, dynamic selector)
        {
            return source.Select((TSource item) => (double?)selector(item)).Average();
        }
    }
}
