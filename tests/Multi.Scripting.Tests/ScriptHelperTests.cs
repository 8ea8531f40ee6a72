/*
 * Checks the string extensions that evaluate script with globals, the JavaScript-style equality
 * comparer, the Wrap helpers that lift typed comparers to object comparers, and the truthiness
 * checks on host and script values. Tests that evaluate script need V8 and so use V8Fact, while
 * the comparer and host truthiness tests run as plain facts.
 */
using Microsoft.ClearScript;
using Multi.Scripting.Services;
using Multi.Scripting.Services.Comparers;

namespace Multi.Scripting.Tests;

/// <summary>
/// Evaluatable, the comparers and truthiness.
/// </summary>
public class ScriptHelperTests
{
    /// <summary>
    /// Builds a global name and value pair for the overloads of EvaluateAsClearscript that take
    /// several globals.
    /// </summary>
    private static KeyValuePair<string, object> pair(string parameter, object argument) => KeyValuePair.Create(parameter, argument);

    [V8Fact]
    public async Task Evaluatable_SetsNumbersStringsAndHostObjectsAsGlobals()
    {
        // Globals can come as one name and value, as params pairs or as an enumerable of pairs.
        Assert.Equal(5, "x + 2".EvaluateAsClearscript("x", 3));
        Assert.Equal(5, "x + y".EvaluateAsClearscript(pair("x", 2), pair("y", 3)));
        Assert.Equal("ab", "x + y".EvaluateAsClearscript(new[] { pair("x", "a"), pair("y", "b") }.AsEnumerable()));
        Assert.Equal(3, "list.Count".EvaluateAsClearscript<int>("list", new List<int> { 1, 2, 3 }));
        // Script addition with a string operand concatenates, so 'a' plus 1 gives a1.
        Assert.Equal("a1", "x + y".EvaluateAsClearscript<string>(pair("x", "a"), pair("y", 1)));
        Assert.True("x === y".EvaluateAsClearscript<bool>(new[] { pair("x", 1), pair("y", 1) }.AsEnumerable()));
        Assert.Equal(6, await "x * 2".EvaluateAsClearscriptAsync("x", 3));
        Assert.Equal(6, await "x * y".EvaluateAsClearscriptAsync(pair("x", 2), pair("y", 3)));
        Assert.Equal(6, await "x * y".EvaluateAsClearscriptAsync<int>(pair("x", 2), pair("y", 3)));
        Assert.Equal("xx", await "x.repeat(2)".EvaluateAsClearscriptAsync<string>("x", "x"));
        // The typed overload does not coerce a script string to int, so it throws
        // InvalidCastException.
        Assert.Throws<InvalidCastException>(() => "'text'".EvaluateAsClearscript<int>());
        Assert.Equal(3, ((dynamic)"[1, 2, 3]".EvaluateAsClearscript()).length);
        Assert.Equal(1, "({ a: 1 })".EvaluateAsClearscript<ScriptObject>().GetProperty("a"));
    }

    [V8Fact]
    public void JsEqualityComparer_ComparesStrictlyOrLoosely()
    {
        Assert.False(new JsEqualityComparer<object>(true).Equals(1, "1"));
        Assert.True(new JsEqualityComparer<object>(false).Equals(1, "1"));
        Assert.True(new JsEqualityComparer<object>(true).Equals("a", "a"));
        // With loose comparison 1 and '1' match, and the set keeping only one of them shows that
        // their hash codes agree too.
        Assert.Single(new HashSet<object>([1, "1"], new JsEqualityComparer<object>(false)));
    }

    [Fact]
    public void Wrap_WrapsOnceAndComparesBoolsByTruthiness()
    {
        var comparer = MultiComparer.Wrap(Comparer<bool>.Default);
        var equalityComparer = MultiEqualityComparer.Wrap(EqualityComparer<bool>.Default);

        Assert.Same(Comparer<bool>.Default, ((IMultiComparer<bool, object>)comparer).InnerComparer);
        // The wrapped bool comparer orders values by truthiness. 'text' and 1 are both truthy, so
        // they compare equal, and the falsy empty string sorts before 1, as false sorts before
        // true.
        Assert.Equal(0, comparer.Compare("text", 1));
        Assert.True(comparer.Compare("", 1) < 0);
        Assert.True(equalityComparer.Equals("a", 1));
        Assert.False(equalityComparer.Equals(0, "a"));
        // Truthy values such as 'a' and 2 get the same hash code, which keeps hashing consistent
        // with the truthiness equality.
        Assert.Equal(equalityComparer.GetHashCode("a"), equalityComparer.GetHashCode(2));
        Assert.True(MultiComparer.Wrap(Comparer<int>.Default).Compare(1, 2) < 0);
        // A wrapped int comparer gets no truthiness conversion, so passing it a string throws
        // InvalidCastException.
        Assert.Throws<InvalidCastException>(() => MultiEqualityComparer.Wrap(EqualityComparer<int>.Default).Equals("a", 1));

        var objectEqualityComparer = MultiEqualityComparer.Wrap(EqualityComparer<object>.Default);
        // Wrapping a comparer that is already wrapped returns that same instance, and null wraps
        // to null.
        Assert.Same(comparer, MultiComparer.Wrap<object>(comparer));
        Assert.Same(objectEqualityComparer, MultiEqualityComparer.Wrap<object>(objectEqualityComparer));
        Assert.Null(MultiComparer.Wrap<int>(null));
        Assert.Null(MultiEqualityComparer.Wrap<int>(null));
    }

    [Fact]
    public void Truthiness_FollowsJavaScriptRulesForHostValues()
    {
        object?[] falsy = [null, Undefined.Value, false, 0, 0L, 0.0, float.NaN, double.NaN, 0m, ""];
        // The strings '0' and 'false' and an empty array are truthy, as in JavaScript.
        object[] truthy = [true, 1, -2L, 0.5, "0", "false", new object(), Array.Empty<object>()];

        Assert.All(falsy, value => Assert.True(value.IsFalsey() && !value.IsTruthy()));
        Assert.All(truthy, value => Assert.True(value.IsTruthy() && !value.IsFalsey()));
    }

    [V8Fact]
    public void Truthiness_FollowsJavaScriptRulesForScriptValues()
    {
        string[] falsy = ["undefined", "null", "false", "0", "-0", "NaN", "''"];
        string[] truthy = ["true", "1", "'0'", "({})", "[]", "(() => 0)"];

        // The code string is passed as the assertion message, so a failure names the expression
        // that broke.
        Assert.All(falsy, code => Assert.True(code.EvaluateAsClearscript().IsFalsey(), code));
        Assert.All(truthy, code => Assert.True(code.EvaluateAsClearscript().IsTruthy(), code));
    }
}
