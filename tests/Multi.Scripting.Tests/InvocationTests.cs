/*
 * Runs namespace functions in real V8 engines and checks what reaches the namespaces afterwards.
 * Each test uses a fresh engine over in-memory storage and covers one path: plain and async
 * invocation, write-back, continuations and their disposal, imports and shadowing, setup scripts,
 * AccessScript and configuration.
 */
using Microsoft.ClearScript;
using Microsoft.ClearScript.V8;
using Multi.Scripting.Dto;
using Multi.Scripting.Error;
using Multi.Scripting.Services;

namespace Multi.Scripting.Tests;

/// <summary>
/// Jobs that run namespace functions in V8.
/// </summary>
public class InvocationTests
{
    private readonly MultiScriptEngine engine = new("engine", new InMemoryMultiDataProvider());

    [V8Fact]
    public async Task InvokeFunction_RunsTheFunctionInV8()
    {
        var main = engine.CreateNamespace("main");
        main.SetFunction("add", ["a", "b"], "return a + b;");
        main.SetFunction("greet", "name", "return 'hello ' + name;");

        // The JavaScript sum of 2 and 3 comes back as 5 without a type argument; the generic and
        // async overloads give the same kind of result.
        Assert.Equal(5, main.InvokeFunction("add", 2, 3));
        Assert.Equal(7, main.InvokeFunction<int>("add", 3, 4));
        Assert.Equal(9, await main.InvokeFunctionAsync("add", 4, 5));
        Assert.Equal("hello you", await main.InvokeFunctionAsync<string>("greet", "you"));
    }

    [V8Fact]
    public void InvokeFunction_WritesChangedValuesBackButNotConstants()
    {
        var main = engine.CreateNamespace("main");
        main.SetValue("counter", 0);
        main.SetValue("limit", 10, isConstant: true);
        main.SetFunction("increment", "counter++; return counter;");
        main.SetFunction("raiseLimit", "limit = 20;");

        // counter goes from 0 to 1 to 2 across two invocations, each starting from the value
        // written back by the one before.
        main.InvokeFunction("increment");
        main.InvokeFunction("increment");

        Assert.Equal(2, main.GetValue("counter"));
        // limit is constant, so JavaScript throws a TypeError on the assignment. The error arrives
        // wrapped in MultiRuntimeException, and the stored 10 is unchanged.
        var constant = Assert.Throws<MultiRuntimeException>(() => main.InvokeFunction("raiseLimit"));
        Assert.Contains("TypeError", constant.Message);
        Assert.Equal(10, main.GetValue("limit"));
        Assert.Throws<MultiRuntimeException>(() => main.InvokeFunction("missing"));
    }

    [V8Fact]
    public async Task Continuation_KeepsTheEngineAndTheResultsInCallOrder()
    {
        var main = engine.CreateNamespace("main");
        main.SetValue("total", 0);
        main.SetFunction("add", "amount", "total += amount; return total;");

        // One engine serves all three calls, so total runs 0 + 1 = 1, then 3, then 6, and the
        // results are kept in call order.
        using var continuation = main.InvokeFunctionWithContinuation("add", 1);
        continuation.InvokeFunctionNext("add", 2);
        await continuation.InvokeFunctionNextAsync("add", 3);

        Assert.Equal(1, continuation.GetResult(0));
        Assert.Equal(3, continuation.GetResult<int>(1));
        Assert.Equal([1, 3, 6], continuation.GetResults());
        Assert.Equal(6, continuation.GetValue("total"));
        Assert.Equal(6, ((dynamic)continuation.Script).total);
        Assert.Equal(6, main.GetValue("total"));
        Assert.Throws<MultiRuntimeException>(() => continuation.InvokeFunctionNext("missing"));

        // A new continuation starts from the stored total of 6, so adding 4 gives 10.
        using var asyncContinuation = await main.InvokeFunctionWithContinuationAsync("add", 4);
        Assert.Equal(10, asyncContinuation.GetResult(0));
    }

    [V8Fact]
    public void Continuation_DisposesUnderEachGarbageCollectionMode()
    {
        var main = engine.CreateNamespace("main");
        main.SetFunction("one", "return 1;");

        foreach (var options in Enum.GetValues<V8ScriptEngineGCOptions>())
        {
            // The next continuation takes the configured garbage collection mode.
            engine.Configure(options);
            var continuation = main.InvokeFunctionWithContinuation("one");
            Assert.Equal(options, continuation.GarbageCollectionOptions);

            continuation.Dispose();

            Assert.Throws<ObjectDisposedException>(() => continuation.Engine.Evaluate("1"));
        }

        // 99 is not a member of V8ScriptEngineGCOptions, so Dispose throws NotSupportedException
        // and the engine is disposed by hand instead.
        engine.Configure((V8ScriptEngineGCOptions)99);
        var unknown = main.InvokeFunctionWithContinuation("one");
        Assert.Throws<NotSupportedException>(unknown.Dispose);
        unknown.Engine.Dispose();
    }

    [V8Fact]
    public void FailedInvocations_DisposeTheirEngine()
    {
        V8ScriptEngine? created = null;
        // The configuration action captures the engine of each invocation, so the test can see
        // that it was disposed after each failure.
        engine.Configure(new V8ScriptEngineConfiguration(scriptEngine => created = scriptEngine));
        var main = engine.CreateNamespace("main");
        main.SetFunction("text", "return 'text';");

        Assert.Throws<MultiRuntimeException>(() => main.InvokeFunction("missing"));
        Assert.Throws<ObjectDisposedException>(() => created!.Evaluate("1"));
        // Converting the string result to int fails with InvalidCastException rather than
        // MultiRuntimeException, yet its engine is disposed too.
        Assert.Throws<InvalidCastException>(() => main.InvokeFunction<int>("text"));
        Assert.Throws<ObjectDisposedException>(() => created!.Evaluate("1"));
        main.SetEngineSetup(new V8ScriptEngineSetupScript("throw new Error('setup');"));
        Assert.Throws<MultiRuntimeException>(() => main.InvokeFunction("text"));
        Assert.Throws<ObjectDisposedException>(() => created!.Evaluate("1"));
    }

    [V8Fact]
    public void Imports_ShareEntriesShadowAndWriteBackToTheirSource()
    {
        var math = engine.CreateNamespace("math");
        math.SetValue("pi", 3, isConstant: true);
        math.SetValue("calls", 0);
        math.SetValue("shadowed", "imported");
        math.SetFunction("square", "x", "calls++; return x * x;");
        var main = engine.CreateNamespace("main");
        main.SetValue("shadowed", "own");
        main.SetFunction("run", "return square(pi) + ':' + shadowed;");
        main.Import("math");

        // square(pi) gives 3 * 3 = 9 from math, and shadowed resolves to main's own "own" rather
        // than the imported value.
        Assert.Equal("9:own", main.InvokeFunction("run"));
        // calls++ was written back to math, its source, and not copied into main.
        Assert.Equal(1, math.GetValue("calls"));
        Assert.False(main.ContainsValue("calls"));

        // math reached through two imports is one source, not a conflict.
        engine.CreateNamespace("geometry").Import("math");
        main.Import("geometry");
        // math is now reached directly and through geometry, yet it counts as one source, and
        // calls rises to 2.
        Assert.Equal("9:own", main.InvokeFunction("run"));
        Assert.Equal(2, math.GetValue("calls"));

        var other = engine.CreateNamespace("other");
        other.SetValue("pi", 4);
        main.Import("other");
        // other also defines pi, so the combined entries clash and the invocation fails with a
        // DuplicateEntryNameException inside.
        var duplicate = Assert.Throws<MultiRuntimeException>(() => main.InvokeFunction("run"));
        Assert.IsType<DuplicateEntryNameException>(duplicate.InnerException);
    }

    [V8Fact]
    public void SetupScript_RunsBeforeTheFunction()
    {
        var main = engine.CreateNamespace("main");
        main.SetFunction("read", "return base + 1;");
        main.SetEngineSetup(new V8ScriptEngineSetupScript("var base = 41;"));

        Assert.Equal(42, main.InvokeFunction("read"));

        // The new setup replaces the old one: base is 1, and read returns 2.
        main.SetEngineSetup(new V8ScriptEngineSetupScript(new DocumentInfo("setup.js"), "var base = 1;"));

        Assert.Equal(2, main.InvokeFunction("read"));
    }

    [V8Fact]
    public void AccessScript_SeesEntriesAndWritesValuesBack()
    {
        var main = engine.CreateNamespace("main");
        main.SetValue("count", 1);
        main.SetFunction("twice", "x", "return x * 2;");
        object? result = null;

        main.AccessScript(script =>
        {
            // The script object exposes values and functions by name: twice(1) is 2, and the
            // assignment of 5 is written back after the action.
            result = script!.twice(script.count);
            script.count = 5;
        });

        Assert.Equal(2, result);
        Assert.Equal(5, main.GetValue("count"));
    }

    [V8Fact]
    public void Configurations_ApplyConstraintsFlagsAndTheirAction()
    {
        var constraints = new V8RuntimeConstraints { MaxArrayBufferAllocation = 1024 };
        const V8ScriptEngineFlags flags = V8ScriptEngineFlags.EnableDateTimeConversion;
        void action(V8ScriptEngine scriptEngine) => scriptEngine.Execute("var factor = 3;");
        // Both configuration types get the same constraints, flags and action, and must behave
        // alike.
        IV8ScriptEngineConfiguration[] configurations =
        [
            new V8ScriptEngineConfiguration(constraints, flags, action),
            new EngineConfiguration(constraints, flags, action)
        ];

        foreach (var configuration in configurations)
        {
            var configured = new MultiScriptEngine("configured", configuration, new InMemoryMultiDataProvider());
            var main = configured.CreateNamespace("main");
            main.SetFunction("scale", "x", "return x * factor;");
            main.SetFunction("epoch", "return new Date(0);");
            main.SetFunction("allocate", "return new ArrayBuffer(4096).byteLength;");

            // The action defines factor = 3, so scale(2) is 6.
            Assert.Equal(6, main.InvokeFunction("scale", 2));
            // With EnableDateTimeConversion, the JavaScript Date comes back as a DateTime, which
            // is compared in UTC with the Unix epoch.
            Assert.Equal(DateTime.UnixEpoch, ((DateTime)main.InvokeFunction("epoch")!).ToUniversalTime());
            // A 4096-byte ArrayBuffer exceeds the 1024-byte cap set by the constraints, so the
            // call fails.
            Assert.Throws<MultiRuntimeException>(() => main.InvokeFunction("allocate"));
        }
    }

    [V8Fact]
    public void Configure_ReplacesConfigurationProviderAndRegistry()
    {
        var replacement = new InMemoryMultiDataProvider();
        engine.Configure(replacement);
        engine.Configure(new V8ScriptEngineConfiguration(scriptEngine => scriptEngine.Execute("var offset = 100;")));
        engine.Configure(new TypeRegistry());
        var main = engine.CreateNamespace("main");
        main.SetFunction("read", "return offset + (typeof List);");

        // offset comes from the replacement configuration's action. Under the replacement registry
        // List is not defined, so typeof gives "undefined" and the result is "100undefined".
        Assert.Equal("100undefined", main.InvokeFunction("read"));
        Assert.Contains("main", replacement.GetNamespaces("engine"));
    }
}
