using System.Collections;

namespace Multi.Scripting.Types.JsLinqExtensions;

/// <summary>
/// Lets a script selector feed numbers into a nullable double sum.
/// </summary>
public static class JsLinqSumExtensions
{
    /// <summary>
    ///     Computes the sum of a sequence of nullable System.Double values that are obtained by invoking a transform
    ///     function on each element of the input sequence.
    /// </summary>
    /// <param name="source">An IEnumerable to calculate the sum of.</param>
    /// <param name="selector">A transform function to apply to each element.</param>
    public static double? Sum<TSource>(this IEnumerable<TSource> source, dynamic selector)
    {
        // Each selector result is converted to a nullable double; nulls are skipped, and an empty
        // sequence sums to 0.
        return source.Select(item => (double?)selector(item)).Sum();
    }
}
