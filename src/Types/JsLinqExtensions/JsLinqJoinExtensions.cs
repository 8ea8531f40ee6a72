/*
 * Adapts LINQ Join so scripts can supply dynamic callables for both key selectors and the result
 * selector, yielding dynamic results.
 */
using System.Collections.Generic;
using System.Linq;
#pragma warning disable 660, 661

namespace Multi.Scripting.Types.JsLinqExtensions;

public static class JsLinqJoinExtensions
{
    /// <summary>
    /// Keys stay untyped here, so matching relies on the default equality of whatever objects the
    /// selectors return.
    /// </summary>
    public static IEnumerable<dynamic> Join<TOuter, TInner>(
        this IEnumerable<TOuter> outer, 
        IEnumerable<TInner> inner, 
        dynamic outerKeySelector, 
        dynamic innerKeySelector, 
        dynamic resultSelector) => 
        outer.Join(inner, item => outerKeySelector(item), item => innerKeySelector(item), (outerItem, innerItem) => resultSelector(outerItem, innerItem)); 

    /// <summary>
    /// TKey cannot be inferred from the dynamic selectors and comes from the comparer; both keys
    /// are cast to it so the comparer can match them.
    /// </summary>
    public static IEnumerable<dynamic> Join<TOuter, TInner, TKey>(
        this IEnumerable<TOuter> outer, 
        IEnumerable<TInner> inner, 
        dynamic outerKeySelector, 
        dynamic innerKeySelector, 
        dynamic resultSelector,
        IEqualityComparer<TKey> comparer) => 
        outer.Join(inner, item => (TKey)outerKeySelector(item), item => (TKey)innerKeySelector(item), (outerItem, innerItem) => resultSelector(outerItem, innerItem), comparer); 
}
