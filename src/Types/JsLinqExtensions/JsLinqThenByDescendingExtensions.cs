namespace Multi.Scripting.Types.JsLinqExtensions;

/// <summary>
/// Adds a descending secondary ordering whose keys come from a script callback.
/// </summary>
public static class JsLinqThenByDescendingExtensions
{
    /// <summary>
    ///     Performs a subsequent ordering of the elements in a sequence in descending order, according to a key.
    /// </summary>
    /// <param name="source">An IOrderedEnumerable that contains elements to sort.</param>
    /// <param name="keySelector">A function to extract a key from each element.</param>
    public static IOrderedEnumerable<TSource> ThenByDescending<TSource>(this IOrderedEnumerable<TSource> source,
        dynamic keySelector)
    {
        // Keys stay typed as object, so they are compared with the default comparer for object and
        // must be mutually comparable.
        return source.ThenByDescending(item => keySelector(item));
    }

    /// <summary>
    ///     Performs a subsequent ordering of the elements in a sequence in descending order by using a specified comparer.
    /// </summary>
    /// <param name="source">An IOrderedEnumerable that contains elements to sort.</param>
    /// <param name="keySelector">A function to extract a key from each element.</param>
    /// <param name="comparer">An IComparer to compare keys.</param>
    public static IOrderedEnumerable<TSource> ThenByDescending<TSource, TKey>(this IOrderedEnumerable<TSource> source,
        dynamic keySelector, IComparer<TKey>? comparer)
    {
        // Each key is cast to TKey so the given comparer can be used; a key of another type throws
        // at sort time.
        return source.ThenByDescending(item => (TKey)keySelector(item), comparer);
    }
}
