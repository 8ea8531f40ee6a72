/*
 * Runs one in-memory provider through namespaces, values, functions and imports. Unknown entry
 * names are skipped, while any call on an unknown namespace throws KeyNotFoundException.
 */
using Multi.Scripting.Dto;
using Multi.Scripting.Services;

namespace Multi.Scripting.Tests;

public class DataProviderTests
{
    [Fact]
    public void InMemoryDataProvider_StoresNamespacesValuesFunctionsAndImports()
    {
        IDataProvider provider = new InMemoryDataProvider();
        provider.AddNamespace("main");
        provider.AddNamespace("library");

        provider.SetValues("main", [new("x", new Value(false, 1)), new("y", new Value(true, "two"))]);
        provider.SetFunctions("main", [new("f", new Function(["a"], "return a;"))]);
        provider.AddImportedNamespace("main", "library");
        // "unknown" has no value, so only y is removed and no error is raised.
        provider.DeleteValues("main", ["y", "unknown"]);

        Assert.Equal(["x"], provider.GetAllValues("main").Keys);
        // GetValues drops "unknown" and returns only x.
        Assert.Equal(1, Assert.Single(provider.GetValues("main", ["x", "unknown"])).Content);
        Assert.Equal("return a;", provider.GetAllFunctions("main")["f"].Code);
        Assert.Equal(["library"], provider.GetAllImportedNamespaces("main"));

        provider.DeleteFunctions("main", ["f"]);
        // Deleting library removes its storage as well, so its values can no longer be read below.
        provider.DeleteNamespace("library");

        Assert.Empty(provider.GetAllFunctions("main"));
        Assert.Throws<KeyNotFoundException>(() => provider.GetAllValues("library"));
        Assert.Throws<KeyNotFoundException>(() => provider.SetValues("unknown", []));
        Assert.Throws<KeyNotFoundException>(() => provider.AddImportedNamespace("unknown", "main"));
    }
}
