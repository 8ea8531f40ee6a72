/*
 * Pairs items from two sequences through a dynamic result selector and yields dynamic results. As
 * with LINQ Zip, output stops at the shorter sequence.
 */
using System.Collections.Generic;
using System.Linq;

namespace Multi.Scripting.Types.JsLinqExtensions
{
    public static class JsLinqZipExtensions
    {
        public static IEnumerable<dynamic> Zip<TFirst, TSecond>(this IEnumerable<TFirst> first, IEnumerable<TSecond> second, dynamic resultSelector)
        {
            return first.Zip(second, (firstItem, secondItem) => resultSelector(firstItem, secondItem));
        }
    }
}
