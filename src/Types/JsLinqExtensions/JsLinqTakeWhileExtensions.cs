using Multi.Scripting.Services;

namespace Multi.Scripting.Types.JsLinqExtensions;

/// <summary>
/// Lets a script callback drive TakeWhile with the element and its zero-based index.
/// </summary>
public static class JsLinqTakeWhileExtensions
{
    /// <summary>
    ///     Returns elements from a sequence as long as a specified condition is true.
    /// </summary>
    /// <param name="source">An IEnumerable to return elements from.</param>
    /// <param name="predicate">A function to test an element for a condition.</param>
    public static IEnumerable<TSource> TakeWhile<TSource>(this IEnumerable<TSource> source, dynamic predicate)
    {
        // Stops at the first falsy result, so later elements are never tested even if they would
        // match.
        return source.TakeWhile((item, index) => TruthyExtensions.IsTruthy(predicate(item, index)));
    }
}
