/*
 * Adapts LINQ GroupJoin so all three selectors can be runtime-callable objects. Each selector is
 * cast to dynamic and called per item inside a lambda passed to Enumerable.GroupJoin, which
 * matches each outer item to the inner items whose keys are equal. Binding happens during
 * enumeration, so a wrong selector fails then rather than at the call.
 */
using System.Collections.Generic;
using System.Linq;

namespace Multi.Scripting.Types.JsLinqExtensions
{
    public static class JsLinqGroupJoinExtensions
    {
        /// <summary>
        /// Both keys are typed as object and compared by default equality, so a boxed int 1 does
        /// not match a boxed long 1. The result selector gets each outer item with its matching
        /// inner items, and that sequence is empty when nothing matches.
        /// </summary>
        public static IEnumerable<dynamic> GroupJoin<TOuter, TInner>(
                this IEnumerable<TOuter> outer,
                IEnumerable<TInner> inner,
                object outerKeySelector,
                object innerKeySelector,
                object resultSelector) => outer.GroupJoin(inner,
                                                                            outerItem => ((dynamic)outerKeySelector)(outerItem),
                                                                            innerItem => ((dynamic)innerKeySelector)(innerItem),
                                                                            (outerResult, innerResult) => ((dynamic)resultSelector)(outerResult, innerResult));

        /// <summary>
        /// Both keys are converted to TKey at runtime before the comparer sees them, so a key that
        /// cannot convert throws during enumeration.
        /// </summary>
        public static IEnumerable<dynamic> GroupJoin<TOuter, TInner, TKey>(
            this IEnumerable<TOuter> outer,
            IEnumerable<TInner> inner,
            object outerKeySelector,
            object innerKeySelector,
            object resultSelector,
            IEqualityComparer<TKey> comparer) => outer.GroupJoin(inner,
                                                                                  outerItem => (TKey)((dynamic)outerKeySelector)(outerItem),
                                                                                  innerItem => (TKey)((dynamic)innerKeySelector)(innerItem),
                                                                                  (outerResult, innerResult) => ((dynamic)resultSelector)(outerResult, innerResult),
                                                                                  comparer);
    }
}
