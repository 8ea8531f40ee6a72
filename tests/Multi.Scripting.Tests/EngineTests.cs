/*
 * Checks namespace bookkeeping and value and function storage against an in-memory provider,
 * without running any script. The shared provider field lets tests confirm that create, rename and
 * delete reach storage as well as the engine. Failure cases cover duplicate and unknown names,
 * names that break the naming rules, deleted namespaces and an engine without a provider.
 */
using Multi.Scripting.Error;
using Multi.Scripting.Services;

namespace Multi.Scripting.Tests;

/// <summary>
/// Namespaces, names, values, functions and Populate: none of these creates a V8 engine.
/// </summary>
public class EngineTests
{
    /// <summary>
    /// Kept as a field so tests can read storage directly and build second engines over the same
    /// data.
    /// </summary>
    private readonly InMemoryMultiDataProvider provider = new();
    private readonly MultiScriptEngine engine;

    /// <summary>
    /// xUnit builds a new instance per test, so each test starts with an empty provider and engine.
    /// </summary>
    public EngineTests() => engine = new MultiScriptEngine("engine", provider);

    [Fact]
    public void Namespaces_AreCreatedFoundRenamedAndDeleted()
    {
        var created = engine.CreateNamespace("first");
        Assert.True(((IMultiScriptEngine)engine).TryCreateNamespace("second", out var second));
        Assert.Equal("second", second!.Name);

        Assert.Same(created, engine.GetNamespace("first"));
        Assert.True(engine.TryGetNamespace("first", out var found));
        Assert.Same(created, found);
        Assert.False(engine.TryGetNamespace("missing", out _));
        // Order sorts the names, so the check does not depend on the order GetNamespaces returns
        // them in.
        Assert.Equal(["first", "second"], engine.GetNamespaces().Select(multiNamespace => multiNamespace.Name).Order());

        engine.RenameNamespace("first", "renamed");
        Assert.Equal("renamed", created.Name);
        Assert.False(engine.ContainsNamespace("first"));
        Assert.True(engine.ContainsNamespace("renamed"));
        // The rename reaches storage: the new name is stored and the old one is gone.
        Assert.Contains("renamed", provider.GetNamespaces("engine"));
        Assert.DoesNotContain("first", provider.GetNamespaces("engine"));
        Assert.False(engine.TryRenameNamespace("missing", "other"));

        engine.DeleteNamespace("renamed");
        Assert.True(((IMultiScriptEngine)engine).TryDeleteNamespace("second"));
        Assert.Empty(engine.GetNamespaces());
        Assert.Empty(provider.GetNamespaces("engine"));
        // A second delete of the same name fails quietly through the Try form instead of throwing.
        Assert.False(((IMultiScriptEngine)engine).TryDeleteNamespace("second"));
    }

    [Fact]
    public void Namespaces_DuplicateOrUnknownNamesFail()
    {
        var main = engine.CreateNamespace("main");
        engine.CreateNamespace("other").SetValue("x", 1);

        Assert.Throws<ArgumentException>(() => engine.CreateNamespace("main"));
        Assert.False(((IMultiScriptEngine)engine).TryCreateNamespace("main", out var duplicate));
        Assert.Null(duplicate);
        Assert.Throws<ArgumentException>(() => engine.DeleteNamespace("missing"));
        Assert.Throws<ArgumentException>(() => engine.RenameNamespace("missing", "other"));
        // GetNamespace signals an unknown name with KeyNotFoundException, unlike the
        // ArgumentException thrown by Delete and Rename.
        Assert.Throws<KeyNotFoundException>(() => engine.GetNamespace("missing"));

        // Renaming onto a taken name, known to the engine or only to storage, changes nothing.
        Assert.False(engine.TryRenameNamespace("main", "other"));
        Assert.Throws<ArgumentException>(() => engine.RenameNamespace("main", "other"));
        // The provider itself also refuses to rename onto a name it already stores.
        Assert.Throws<ArgumentException>(() => provider.RenameNamespace("engine", "main", "other"));
        // A second engine with the same name stores "stored" in the shared provider only. This
        // engine never loads it, yet its rename onto that name is still refused.
        new MultiScriptEngine("engine", provider).CreateNamespace("stored");
        Assert.Throws<ArgumentException>(() => engine.RenameNamespace("main", "stored"));
        // After the refused renames, main is still the same object under its old name, and other
        // keeps its value x = 1.
        Assert.Same(main, engine.GetNamespace("main"));
        Assert.Equal("main", main.Name);
        Assert.Equal(1, engine.GetNamespace("other").GetValue("x"));
        Assert.Equal(["main", "other", "stored"], provider.GetNamespaces("engine").Order());
    }

    [Fact]
    public void DeletedNamespace_ThrowsOnUse()
    {
        var multiNamespace = engine.CreateNamespace("main");
        multiNamespace.SetValue("x", 1);

        engine.DeleteNamespace("main");

        // Deleting unregisters the existing object, so getting, setting and invoking on it then
        // throw InvalidOperationException.
        Assert.False(multiNamespace.IsRegistered);
        Assert.Throws<InvalidOperationException>(() => multiNamespace.GetValue("x"));
        Assert.Throws<InvalidOperationException>(() => multiNamespace.SetFunction("f", "return 1;"));
        Assert.Throws<InvalidOperationException>(() => multiNamespace.InvokeFunction("f"));
    }

    /// <summary>
    /// Each name below breaks the naming rules, and each is refused as an engine, namespace, value,
    /// function and parameter name.
    /// </summary>
    [Theory]
    [InlineData("1bad")]
    [InlineData("a-b")]
    [InlineData("__temp__")]
    public void InvalidNames_AreRefusedEverywhere(string name)
    {
        var multiNamespace = engine.CreateNamespace("main");

        Assert.Throws<InvalidNamingException>(() => new MultiScriptEngine(name, provider));
        Assert.Throws<InvalidNamingException>(() => engine.CreateNamespace(name));
        Assert.Throws<InvalidNamingException>(() => multiNamespace.SetValue(name, 1));
        Assert.Throws<InvalidNamingException>(() => multiNamespace.SetFunction(name, "return 1;"));
        Assert.Throws<InvalidNamingException>(() => multiNamespace.SetFunction("f", name, "return 1;"));
        Assert.False(engine.ContainsNamespace(name));
        Assert.Empty(multiNamespace.GetValueObjects());
        Assert.Empty(multiNamespace.GetFunctionObjects());
    }

    [Fact]
    public void WithoutDataProvider_CallsThatNeedOneFailNamingTheCall()
    {
        // Built with a type registry and no data provider, so calls that need storage have nothing
        // to use.
        var withoutProvider = new MultiScriptEngine("engine", new MultiTypeRegistry());

        var populate = Assert.Throws<InvalidOperationException>(() => withoutProvider.Populate());
        Assert.Contains("Populate", populate.Message);
        var create = Assert.Throws<InvalidOperationException>(() => withoutProvider.CreateNamespace("main"));
        Assert.Contains("TryCreateNamespace", create.Message);
        Assert.Throws<InvalidOperationException>(() => withoutProvider.TryRenameNamespace("main", "other"));
        Assert.Throws<InvalidOperationException>(() => withoutProvider.DeleteNamespace("main"));
        Assert.False(withoutProvider.ContainsNamespace("main"));
    }

    [Fact]
    public async Task Populate_ReadsTheNamespacesAndValuesOfTheSameEngineName()
    {
        engine.CreateNamespace("main").SetValue("x", 42);
        engine.CreateNamespace("other");

        // Two new engines with the same name load the stored namespaces, one through Populate and
        // one through PopulateAsync. An engine named "different" finds nothing, because storage is
        // keyed by engine name.
        var second = new MultiScriptEngine("engine", provider);
        second.Populate();
        var third = new MultiScriptEngine("engine", provider);
        await third.PopulateAsync();
        var otherName = new MultiScriptEngine("different", provider);
        otherName.Populate();

        // Populate loads stored values too, so x = 42, set through the first engine, is read
        // through the second.
        Assert.Equal(42, second.GetNamespace("main").GetValue("x"));
        Assert.True(third.ContainsNamespace("other"));
        Assert.Empty(otherName.GetNamespaces());
    }

    [Fact]
    public void Values_AreSetReadAndRemoved()
    {
        var multiNamespace = engine.CreateNamespace("main");

        multiNamespace.SetValue("x", 1);
        multiNamespace.SetValue("name", "text", isConstant: true);
        multiNamespace.SetValue("x", 2);

        Assert.Equal(2, multiNamespace.GetValue("x"));
        Assert.Equal("text", multiNamespace.GetValue<string>("name"));
        // GetValues returns the bare contents, while GetValueObjects keeps the Value wrappers with
        // their IsConstant flag.
        Assert.Equal(new Dictionary<string, object> { ["x"] = 2, ["name"] = "text" }, multiNamespace.GetValues());
        Assert.False(multiNamespace.GetValueObjects()["x"].IsConstant);
        Assert.True(multiNamespace.GetValueObjects()["name"].IsConstant);
        Assert.True(multiNamespace.ContainsValue("x"));

        multiNamespace.RemoveValue("x");

        Assert.False(multiNamespace.ContainsValue("x"));
        Assert.Throws<InvalidOperationException>(() => multiNamespace.GetValue("x"));
    }

    [Fact]
    public void Functions_AreSetWithTheirParametersAndRemoved()
    {
        var multiNamespace = engine.CreateNamespace("main");

        // The three SetFunction overloads store no parameters, one parameter and an array of
        // parameters.
        multiNamespace.SetFunction("none", "return 1;");
        multiNamespace.SetFunction("one", "a", "return a;");
        multiNamespace.SetFunction("several", ["a", "b"], "return a + b;");

        var functions = multiNamespace.GetFunctionObjects();
        Assert.Empty(functions["none"].Parameters);
        Assert.Equal(["a"], functions["one"].Parameters);
        Assert.Equal(["a", "b"], functions["several"].Parameters);
        Assert.Equal("return a + b;", functions["several"].Code);
        Assert.True(multiNamespace.ContainsFunction("one"));

        multiNamespace.RemoveFunction("one");

        Assert.False(multiNamespace.ContainsFunction("one"));
        Assert.Equal(2, multiNamespace.GetFunctionObjects().Count);
    }

    [Fact]
    public void Import_RefusesItselfAndUnknownNamespaces()
    {
        var main = engine.CreateNamespace("main");
        var library = engine.CreateNamespace("library");
        var basics = engine.CreateNamespace("basics");

        // A namespace cannot import itself, or a name the engine does not hold.
        Assert.Throws<ArgumentException>(() => main.Import("main"));
        Assert.Throws<ArgumentException>(() => main.Import("missing"));
        main.Import("library");
        library.Import("basics");

        // An import that closes a cycle, directly or further down, is refused too.
        Assert.Throws<ArgumentException>(() => library.Import("main"));
        // If basics imported main, it would close the loop main to library to basics to main, so
        // it fails just like the direct library to main import.
        Assert.Throws<ArgumentException>(() => basics.Import("main"));
        Assert.Equal(["library"], main.GetImportedNamespaces().Select(multiNamespace => multiNamespace.Name));
        // The refused imports leave no trace: main keeps only library, and basics imports nothing.
        Assert.Empty(basics.GetImportedNamespaces());
    }
}
