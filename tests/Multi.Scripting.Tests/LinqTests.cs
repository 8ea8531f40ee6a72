/*
 * Runs one script of LINQ operators, each given a script arrow function, against a four-item list
 * in namespaces built over both registries after AddLinq, and checks that calls with no match
 * return defaults. createNamespace builds a fresh engine for each call and binds the items as the
 * global items. Each test then sets and invokes functions on its own namespace.
 */
using Multi.Scripting.Services;
using Multi.Scripting.Types;

namespace Multi.Scripting.Tests;

/// <summary>
/// LINQ with script functions, through each registry's AddLinq.
/// </summary>
public class LinqTests
{
    /// <summary>
    /// With items 1 to 4, OrderBy(x % 2) puts the even values first and ThenBy(-x) sorts each group
    /// downward, giving 4,2,3,1. ToDictionary(x =&gt; x * 2) keys 2, 4, 6 and 8, so ContainsKey(8)
    /// is true, and joined folds a sequence into a comma list through Aggregate.
    /// </summary>
    private const string operators = """
        const joined = sequence => sequence.Aggregate((a, b) => a + ',' + b);
        return [joined(items.Where(x => x % 2 == 0)), joined(items.Select(x => x * 10)), items.Where(x => x > 1).Count(x => x < 4),
            items.Any(x => x > 3), items.All(x => x > 0), items.First(x => x > 1), items.Sum(x => x),
            items.Min(x => x), items.Max(x => x), items.Average(x => x), joined(items.OrderBy(x => x % 2).ThenBy(x => -x)),
            items.GroupBy(x => x % 2).Count(), items.ToDictionary(x => x * 2).ContainsKey(8),
            joined(items.SkipWhile(x => x < 3)), joined(items.TakeWhile(x => x < 3))].join('|');
        """;

    private static IMultiNamespace createNamespace(IMultiTypeRegistry typeRegistry, object items)
    {
        var main = new MultiScriptEngine("engine", new InMemoryMultiDataProvider(), typeRegistry).CreateNamespace("main");
        main.SetValue("items", items);
        return main;
    }

    [V8Fact]
    public void MultiTypeRegistryLinq_RunsOperatorsWithScriptFunctions()
    {
        var main = createNamespace(new MultiTypeRegistry().AddLinq(), new List { 1, 2, 3, 4 });
        main.SetFunction("run", operators);
        // Concat doubles the four items to eight, and Distinct collapses the repeats back to four.
        main.SetFunction("distinct", "return items.Concat(items).Distinct(true).Count();");

        Assert.Equal("2,4|10,20,30,40|2|true|true|2|10|1|4|2.5|4,2,3,1|2|true|3,4|1,2", main.InvokeFunction("run"));
        Assert.Equal(4, main.InvokeFunction("distinct"));
    }

    [V8Fact]
    public void TypeRegistryLinq_RunsOperatorsWithScriptFunctions()
    {
        var main = createNamespace(new TypeRegistry().AddLinq(), new List { 1, 2, 3, 4 });
        main.SetFunction("run", operators);

        Assert.Equal("2,4|10,20,30,40|2|true|true|2|10|1|4|2.5|4,2,3,1|2|true|3,4|1,2", main.InvokeFunction("run"));
    }

    [V8Fact]
    public void AddLinq_PrefersTheScriptFunctionOverloadsToEnumerables()
    {
        IMultiTypeRegistry[] registries = [new MultiTypeRegistry().AddLinq(), new TypeRegistry().AddLinq()];

        foreach (var registry in registries)
        {
            var main = createNamespace(registry, new Query(1, 2, 3, 4));
            main.SetFunction("run", """
                return [items.FirstOrDefault(x => x > 9), items.LastOrDefault(x => x > 9), items.SingleOrDefault(x => x > 9),
                    items.Zip(items, (a, b) => a * b).Aggregate((a, b) => a + b), items.Count(), items.First()].join();
                """);

            // No item exceeds 9, so the three OrDefault calls give values that join renders as
            // empty. Zip multiplies the pairs to 1, 4, 9 and 16, which Aggregate sums to 30.
            Assert.Equal(",,,30,4,1", main.InvokeFunction("run"));
        }
    }
}
