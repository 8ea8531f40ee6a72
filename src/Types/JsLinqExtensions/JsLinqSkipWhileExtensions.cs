using Multi.Scripting.Services;

namespace Multi.Scripting.Types.JsLinqExtensions;

/// <summary>
/// Lets a script callback drive SkipWhile, receiving both the element and its zero-based index.
/// </summary>
public static class JsLinqSkipWhileExtensions
{
    /// <summary>
    ///     Bypasses elements in a sequence as long as a specified condition is true and then returns the remaining elements.
    /// </summary>
    /// <param name="source">An IEnumerable to return elements from.</param>
    /// <param name="predicate">A function to test an element for a condition.</param>
    public static IEnumerable<TSource> SkipWhile<TSource>(this IEnumerable<TSource> source, dynamic predicate)
    {
        // Once the callback first returns a falsy value it is never called again, and every later
        // element is yielded.
        return source.SkipWhile((item, index) => TruthyExtensions.IsTruthy(predicate(item, index)));
    }
}
