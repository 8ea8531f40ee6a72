/*
 * Exercises the script types List, Query, Dictionary and Empty, the EnumerableExtensions lookups
 * and the Use and UseAsync helpers, both from a namespace function and directly from C#. It also
 * tests the two type registries: adding, removing and querying types, then checking which type
 * names each engine sees as globals. MultiTypeRegistry starts with base types such as List and
 * Empty, while TypeRegistry lacks List until it is added.
 */
using Multi.Scripting.Services;
using Multi.Scripting.Types;

namespace Multi.Scripting.Tests;

/// <summary>
/// The script types and the type registries that hand them to each engine.
/// </summary>
public class ScriptTypeTests
{
    /// <summary>
    /// Each call builds its own engine, so namespaces from different tests share no state.
    /// </summary>
    private static IMultiNamespace createNamespace(IMultiTypeRegistry typeRegistry) =>
        new MultiScriptEngine("engine", new InMemoryMultiDataProvider(), typeRegistry).CreateNamespace("main");

    [V8Fact]
    public async Task ScriptTypes_AreUsableFromANamespaceFunction()
    {
        var main = createNamespace(new MultiTypeRegistry());
        var resource = new TestResource();
        main.SetValue("resource", resource);
        // GetValueOrDefault without a fallback yields a value that join renders as empty, and
        // TruthyExtensions.IsTruthy('') is false. These give the blank and the final false in the
        // expected string.
        main.SetFunction("types", """
            const list = new List(); list.Add(1); list.Add('two');
            const fromArray = new List([1, 2, 3]);
            const dictionary = new Dictionary(); dictionary.Add('key', 'value');
            return [list.Count, fromArray.Count, dictionary.GetValue('key'), dictionary.GetValueOrDefault('missing'),
                dictionary.GetValueOrDefault('missing', 'fallback'), Empty.String === '', Empty.List.Count,
                Empty.Dictionary.Count, Empty.Array.Length, TruthyExtensions.IsTruthy('')].join();
            """);
        // Use passes the resource to the callback and disposes it afterwards. The first call sees
        // 0 disposals and returns 10, then the async call sees 1 and returns 21, leaving the count
        // at 2.
        main.SetFunction("use", "return resource.Use(r => r.Disposals + 10);");
        main.SetFunction("useAsync", "return resource.UseAsync(r => r.Disposals + 20);");

        Assert.Equal("2,3,value,,fallback,true,0,0,0,false", main.InvokeFunction("types"));
        Assert.Equal(10, main.InvokeFunction("use"));
        // The async helper returns a task, which the host awaits through the cast.
        Assert.Equal(21, await (Task<object?>)main.InvokeFunction("useAsync")!);
        Assert.Equal(2, resource.Disposals);
    }

    [Fact]
    public async Task ScriptTypes_AreUsableFromCSharp()
    {
        var dictionary = new Dictionary { ["key"] = "value" };
        var resource = new TestResource();

        Assert.Equal([1, 2], new List(new[] { 1, 2 }));
        Assert.Equal([1, 2, 3], new Query(1, 2, 3));
        Assert.Equal([4, 5], new Query(new[] { 4, 5 }));
        Assert.Empty(Empty.List);
        // Each read of Empty.Dictionary gives a new instance, so no single shared dictionary is
        // handed out.
        Assert.NotSame(Empty.Dictionary, Empty.Dictionary);
        Assert.Equal("value", EnumerableExtensions.GetValue(dictionary, "key"));
        // GetValue throws InvalidOperationException on a missing key, while GetValueOrDefault
        // returns null or the given fallback.
        Assert.Throws<InvalidOperationException>(() => EnumerableExtensions.GetValue(dictionary, "missing"));
        Assert.Null(EnumerableExtensions.GetValueOrDefault(dictionary, "missing"));
        Assert.Equal("fallback", EnumerableExtensions.GetValueOrDefault(dictionary, "missing", "fallback"));

        // The disposal counts trace the calls. The action sees 0 and disposes to 1, and the
        // function returns 1 + 1 = 2 and disposes to 2. The async action then reaches 3, and the
        // async function returns 3 and disposes to 4.
        resource.Use(used => Assert.Equal(0, ((TestResource)used).Disposals));
        Assert.Equal(2, resource.Use(used => ((TestResource)used).Disposals + 1));
        await resource.UseAsync(_ => { });
        Assert.Equal(3, await resource.UseAsync(used => ((TestResource)used).Disposals));
        // A throwing callback still disposes the resource before the exception propagates,
        // bringing the count to 5.
        Assert.Throws<InvalidOperationException>(() => resource.Use(_ => throw new InvalidOperationException()));
        Assert.Equal(5, resource.Disposals);
    }

    [Fact]
    public void Registries_AddRemoveAndContainTypes()
    {
        IMultiTypeRegistry[] registries = [new MultiTypeRegistry(), new TypeRegistry()];

        foreach (var registry in registries)
        {
            // AddType and RemoveType return the registry so that calls chain, and they accept a
            // static class such as Math through typeof.
            registry.AddType(typeof(Math)).AddType<Guid>();

            Assert.True(registry.ContainsType(typeof(Math)) && registry.ContainsType<Guid>());
            // Adding a type twice, or removing one that is absent, throws ArgumentException.
            Assert.Throws<ArgumentException>(() => registry.AddType<Guid>());
            Assert.Throws<ArgumentException>(() => registry.AddType(typeof(Math)));

            registry.RemoveType<Guid>().RemoveType(typeof(Math));

            Assert.False(registry.ContainsType(typeof(Math)) || registry.ContainsType<Guid>());
            Assert.Throws<ArgumentException>(() => registry.RemoveType<Guid>());
            Assert.Throws<ArgumentException>(() => registry.RemoveType(typeof(Math)));
        }

        Assert.True(new MultiTypeRegistry().ContainsType<List>());
        Assert.False(new TypeRegistry().ContainsType<List>());
    }

    [V8Fact]
    public void Registries_HandTheirTypesToEveryEngine()
    {
        var withBaseTypes = createNamespace(new MultiTypeRegistry());
        var withTypeRegistry = createNamespace(new TypeRegistry().AddType<List>().AddType<Guid>());
        // typeof on an undeclared global returns 'undefined' without throwing, so each name maps
        // to whether the engine defines it.
        const string code = "return [typeof List, typeof Empty, typeof Guid].map(type => type !== 'undefined').join();";
        withBaseTypes.SetFunction("types", code);
        withTypeRegistry.SetFunction("types", code);

        // The base types bring List and Empty but not Guid. The plain registry exposes the List
        // and Guid added to it, but not Empty.
        Assert.Equal("true,true,false", withBaseTypes.InvokeFunction("types"));
        Assert.Equal("true,false,true", withTypeRegistry.InvokeFunction("types"));
    }
}
