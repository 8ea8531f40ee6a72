/*
 * Adapts script-supplied callables, received as dynamic values, into the typed lambdas that the
 * standard LINQ grouping, join and intersection operators expect. Each callable is invoked once
 * per element when the underlying operator runs. Key comparison takes one of three routes: default
 * equality, a JsEqualityComparer built from a strictness flag, or a caller comparer passed through
 * MultiEqualityComparer.Wrap to match the key type.
 */
using System.Collections.Generic;
using System.Linq;
using Multi.Scripting.Services.Comparers;


namespace Multi.Scripting.Types.JsLinqExtensions;


public static partial class JsLinqExtensions
{
	/// <summary>
	/// Keys and elements come back as dynamic, so groups are keyed by object, and the wrapped
	/// comparer must accept those boxed keys.
	/// </summary>
	public static IEnumerable<IGrouping<object, object>> GroupBy<TSource, TCompare>(
		this IEnumerable<TSource> source,
		dynamic keySelector,
		dynamic elementSelector,
		IEqualityComparer<TCompare> comparer
	)
		=> source.GroupBy<TSource, dynamic, dynamic>(
			item => keySelector(item),
			item => elementSelector(item),
			MultiEqualityComparer.Wrap(comparer)
		);


	/// <summary>
	/// No comparer is given, so keys are matched by their default equality. Every outer item still
	/// reaches resultSelector, with an empty inner sequence when nothing matches.
	/// </summary>
	public static IEnumerable<object> GroupJoin<TOuter, TInner>(
		this IEnumerable<TOuter> outer,
		IEnumerable<TInner> inner,
		dynamic outerKeySelector,
		dynamic innerKeySelector,
		dynamic resultSelector
	)
		=> outer.GroupJoin(
			inner,
			item => outerKeySelector(item),
			item => innerKeySelector(item),
			(x, y) => resultSelector(x, y)
		);

	/// <summary>
	/// The comparer is typed for object because the key lambdas return dynamic values.
	/// </summary>
	public static IEnumerable<object> GroupJoin<TOuter, TInner>(
		this IEnumerable<TOuter> outer,
		IEnumerable<TInner> inner,
		dynamic outerKeySelector,
		dynamic innerKeySelector,
		dynamic resultSelector,
		bool useStrictComparison
	)
		=> outer.GroupJoin<TOuter, TInner, dynamic, dynamic>(
			inner,
			item => outerKeySelector(item),
			item => innerKeySelector(item),
			(x, y) => resultSelector(x, y),
			new JsEqualityComparer<object>(useStrictComparison)
		);

	public static IEnumerable<object> GroupJoin<TOuter, TInner, TCompare>(
		this IEnumerable<TOuter> outer,
		IEnumerable<TInner> inner,
		dynamic outerKeySelector,
		dynamic innerKeySelector,
		dynamic resultSelector,
		IEqualityComparer<TCompare> comparer
	)
		=> outer.GroupJoin<TOuter, TInner, dynamic, dynamic>(
			inner,
			item => outerKeySelector(item),
			item => innerKeySelector(item),
			(x, y) => resultSelector(x, y),
			MultiEqualityComparer.Wrap(comparer)
		);


	/// <summary>
	/// The second sequence holds keys, not items. Each selected key from first is compared directly
	/// against them, and only first items with distinct matching keys are yielded.
	/// </summary>
	public static IEnumerable<TSource> IntersectBy<TSource, TKey>(
		this IEnumerable<TSource> first,
		IEnumerable<TKey> second,
		dynamic keySelector,
		bool useStrictComparison
	)
		=> first.IntersectBy<TSource, TKey>(
			second,
			item => keySelector(item),
			new JsEqualityComparer<TKey>(useStrictComparison)
		);

	public static IEnumerable<TSource> IntersectBy<TSource, TKey, TCompare>(
		this IEnumerable<TSource> first,
		IEnumerable<TKey> second,
		dynamic keySelector,
		IEqualityComparer<TCompare> comparer
	)
		=> first.IntersectBy<TSource, TKey>(
			second,
			item => keySelector(item),
			MultiEqualityComparer.Wrap<TCompare, TKey>(comparer)
		);


	/// <summary>
	/// Yields the distinct elements of first that also occur in second, in the order they appear in
	/// first.
	/// </summary>
	public static IEnumerable<TSource> Intersect<TSource>(
		this IEnumerable<TSource> first,
		IEnumerable<TSource> second,
		bool useStrictComparison
	)
		=> Enumerable.Intersect(first, second, new JsEqualityComparer<TSource>(useStrictComparison));

	public static IEnumerable<TSource> Intersect<TSource, TCompare>(
		this IEnumerable<TSource> first,
		IEnumerable<TSource> second,
		IEqualityComparer<TCompare> comparer
	)
		=> Enumerable.Intersect(first, second, MultiEqualityComparer.Wrap<TCompare, TSource>(comparer));


	/// <summary>
	/// This is an inner join on default key equality. Outer items without a matching inner key are
	/// dropped.
	/// </summary>
	public static IEnumerable<object> Join<TOuter, TInner>(
		this IEnumerable<TOuter> outer,
		IEnumerable<TInner> inner,
		dynamic outerKeySelector,
		dynamic innerKeySelector,
		dynamic resultSelector
	)
		=> outer.Join(
			inner,
			item => outerKeySelector(item),
			item => innerKeySelector(item),
			(outerItem, innerItem) => resultSelector(outerItem, innerItem)
		);
}
