using JetBrains.Annotations;

namespace Multi.Scripting.Types.JsLinqExtensions;

public static partial class JsLinqExtensions
{
    /// <summary>
    /// <para>Applies a function to corresponding elements of two sequences, producing a sequence of the results.</para>
    /// <para><b>Usage:</b> <code>sequence1.zip(sequence2, (item1, item2) => item1 + item2)</code></para>
    /// </summary>
    /// <param name="first">The first sequence to merge.</param>
    /// <param name="second">The second sequence to merge.</param>
    /// <param name="resultSelector">A JS function that specifies how to merge the element pairs.</param>
    /// <typeparam name="TFirst">The type of the elements of the first input sequence.</typeparam> 
    /// <typeparam name="TSecond">The type of the elements of the second input sequence.</typeparam>
    /// <returns>An <see cref="IEnumerable{T}"/> that contains merged elements of two input sequences.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="first"/> is <see langword="null"/> -or- <paramref name="second"/> is <see langword="null"/>.</exception>
    public static IEnumerable<dynamic>? Zip<TFirst, TSecond>(
        this IEnumerable<TFirst> first,
        IEnumerable<TSecond> second,
        dynamic resultSelector
    )
    {
        // A lambda cannot convert to dynamic, so this call binds to Enumerable.Zip rather than
        // recursing into this method. The pairing is lazy: resultSelector is only invoked while
        // the result is enumerated, and pairing stops at the end of the shorter sequence. For
        // example, 3 items and 5 items give 3 results.
        return first.Zip(second, (firstItem, secondItem) => resultSelector(firstItem, secondItem));
    }
}
