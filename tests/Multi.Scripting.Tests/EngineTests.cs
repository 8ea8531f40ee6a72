using Multi.Scripting.Services;

namespace Multi.Scripting.Tests;

public class EngineTests
{
    private static IMultiNamespace createNamespace(string name = "main") =>
        new MultiScriptEngine("engine", new InMemoryMultiDataProvider()).CreateNamespace(name);

    [V8Fact]
    public void InvokeFunction_RunsTheFunctionInV8()
    {
        var multiNamespace = createNamespace();
        multiNamespace.SetFunction("add", ["a", "b"], "return a + b;");

        Assert.Equal(5, multiNamespace.InvokeFunction("add", 2, 3));
    }
}
