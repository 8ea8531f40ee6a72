using Multi.Scripting.Services;

namespace Multi.Scripting.Types.JsLinqExtensions;

/// <summary>
/// Wraps LINQ SingleOrDefault so a script callback can act as the predicate; its return value is
/// judged by JavaScript-style truthiness, not cast to bool.
/// </summary>
public static class JsLinqSingleOrDefaultExtensions
{
    /// <summary>
    ///     Returns the only element of a sequence that satisfies a specified condition, or a default value if no such element
    ///     exists;
    ///     this method throws an exception if more than one element satisfies the condition.
    /// </summary>
    /// <param name="source">An IEnumerable to return a single element from.</param>
    /// <param name="predicate">A function to test an element for a condition.</param>
    public static TSource? SingleOrDefault<TSource>(this IEnumerable<TSource> source, dynamic predicate)
    {
        // The callback runs once per element over the whole sequence, and a second truthy match
        // throws.
        return source.SingleOrDefault(item => TruthyExtensions.IsTruthy(predicate(item)));
    }

    /// <summary>
    ///     Returns the only element of a sequence that satisfies a specified condition, or a default value if no such element
    ///     exists;
    ///     this method throws an exception if more than one element satisfies the condition.
    /// </summary>
    /// <param name="source">An IEnumerable to return a single element from.</param>
    /// <param name="predicate">A function to test an element for a condition.</param>
    /// <param name="defaultValue">The default value.</param>
    public static TSource? SingleOrDefault<TSource>(this IEnumerable<TSource> source, dynamic predicate,
        TSource? defaultValue)
    {
        // The supplied defaultValue is returned only when no element matches; two matches still
        // throw.
        return source.SingleOrDefault(item => TruthyExtensions.IsTruthy(predicate(item)), defaultValue);
    }
}
