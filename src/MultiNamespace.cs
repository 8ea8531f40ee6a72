/*
 * Wraps one named namespace of a MultiScriptEngine and routes every read and write of its values,
 * functions, imports and setup script through that engine, keyed by the namespace's current Name.
 * To run code, it builds a fresh V8 engine, runs the stored setup script on it, imports this
 * namespace's entries into it and then invokes a function or hands the script to a caller's
 * action. Afterwards, an export step writes the script's values back through the owning engine.
 * Once the namespace is deleted, Engine becomes null and every method that checks it throws.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Annotations;
using Microsoft.ClearScript.V8;
using Multi.Scripting.Dto;
using Multi.Scripting.Error;
using Multi.Scripting.Services;

namespace Multi.Scripting;

internal class MultiNamespace : IMultiNamespace
{
    internal MultiNamespace(string name, MultiScriptEngine engine)
    {
        Name = name;
        Engine = engine;
    }

    /// <summary>
    /// Settable because MultiScriptEngine.TryRenameNamespace changes it, and every later storage
    /// call then uses the new name.
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Turns false once MultiScriptEngine.TryDeleteNamespace clears Engine; the attribute lets
    /// callers use Engine without a null check after a true result.
    /// </summary>
    [MemberNotNullWhen(true, nameof(Engine))]
    public bool IsRegistered => Engine is not null;

    internal MultiScriptEngine? Engine { get; set; }

    public void SetEngineSetup(V8ScriptEngineSetupScript v8ScriptEngineSetupScript)
    {
        verifyEngineNotNull();
        // The stored script is run on every engine built by initialiseV8ScriptEngine for this
        // namespace.
        Engine.SetV8ScriptEngineSetup(Name, v8ScriptEngineSetupScript);
    }

    public void Import(params string[] namespaces)
    {
        verifyEngineNotNull();

        // Checked before any import is stored, so a list containing this namespace, or one that
        // already imports it directly or further down, adds none of its entries.
        if (namespaces.Contains(Name) || namespaces.Any(name => Engine.TryGetNamespace(name, out var multiNamespace) && importsThis(multiNamespace)))
            throw new ArgumentException("Can not import itself.", nameof(namespaces));

        // Names are stored one by one, and AddImportedNamespace throws for a name the engine
        // lacks, so names listed before that one stay imported.
        foreach (var namespaceName in namespaces)
            Engine.AddImportedNamespace(Name, namespaceName);
    }

    public IReadOnlyCollection<IMultiNamespace> GetImportedNamespaces()
    {
        verifyEngineNotNull();
        // GetNamespace uses the dictionary indexer, so an imported name no longer in the engine
        // throws KeyNotFoundException.
        return Engine.GetAllImportedNamespaces(Name).Select(importedNamespace => Engine.GetNamespace(importedNamespace)).ToArray();
    }

    /// <summary>
    /// Loads every value of the namespace from storage to test a single key.
    /// </summary>
    public bool ContainsValue(string name) => GetValueObjects().ContainsKey(name);

    [JetBrains.Annotations.NotNull]
    public object GetValue(string name)
    {
        verifyEngineNotNull();
        // Single throws InvalidOperationException if storage returns zero or several values for
        // the name.
        return Engine.GetValues(Name, [name]).Single().Content!;
    }

    [JetBrains.Annotations.NotNull]
    public TResult GetValue<TResult>(string name) => (TResult)GetValue(name);

    [JetBrains.Annotations.NotNull]
    public IReadOnlyDictionary<string, object> GetValues() => GetValueObjects().ToDictionary(value => value.Key, value => value.Value.Content!);

    public IReadOnlyDictionary<string, Value> GetValueObjects()
    {
        verifyEngineNotNull();
        return Engine.GetAllValues(Name);
    }

    public void SetValue(string name, object value, bool isConstant = false)
    {
        verifyEngineNotNull();

        // Checked before storing, so an invalid name leaves storage unchanged.
        NamingValidator.Check(name);

        Engine.SetValues(Name, [new KeyValuePair<string, Value>(name, new Value(isConstant, value))]);
    }

    public void RemoveValue(string name)
    {
        verifyEngineNotNull();
        Engine.DeleteValues(Name, [name]);
    }

    public bool ContainsFunction(string name) => GetFunctionObjects().ContainsKey(name);

    public IReadOnlyDictionary<string, Function> GetFunctionObjects()
    {
        verifyEngineNotNull();
        return Engine.GetAllFunctions(Name);
    }

    public void SetFunction(string name, string functionBody) => SetFunction(name, [], functionBody);

    public void SetFunction(string name, string parameter, string functionBody) => SetFunction(name, [parameter], functionBody);

    public void SetFunction(string name, string[] parameters, string functionBody)
    {
        verifyEngineNotNull();

        // The function name and every parameter are validated before anything is stored, so one
        // bad parameter stores nothing.
        NamingValidator.Check(name);

        foreach (var parameter in parameters)
            NamingValidator.Check(parameter);

        var function = new Function(parameters, functionBody);
        Engine.SetFunctions(Name, [new KeyValuePair<string, Function>(name, function)]);
    }

    public void RemoveFunction(string name)
    {
        verifyEngineNotNull();
        Engine.DeleteFunctions(Name, [name]);
    }

    public object? InvokeFunction(string name, params object[] arguments)
    {
        // Index 0 is the first result passed to the continuation; disposing it collects garbage as
        // configured and releases the V8 engine.
        using var continuation = InvokeFunctionWithContinuation(name, arguments);
        return continuation.GetResult(0);
    }

    public TResult InvokeFunction<TResult>(string name, params object[] arguments)
    {
        // Disposed on return, also when the cast to TResult fails.
        using var continuation = InvokeFunctionWithContinuation(name, arguments);
        return continuation.GetResult<TResult>(0);
    }

    public Task<object?> InvokeFunctionAsync(string name, params object[] arguments) =>
        Task.Run(() => InvokeFunction(name, arguments));

    public Task<TResult> InvokeFunctionAsync<TResult>(string name, params object[] arguments) =>
        Task.Run(() => InvokeFunction<TResult>(name, arguments));

    [JetBrains.Annotations.NotNull]
    public MultiContinuation InvokeFunctionWithContinuation(string name, params object[] arguments)
    {
        verifyEngineNotNull();

        V8ScriptEngine? engine = null;
        try
        {
            // Order matters: the setup script runs before the entries are imported, and the import
            // returns the entry-source map that the export step needs.
            engine = initialiseV8ScriptEngine(name);
            var entrySources = engine.Import(this);
            var exportAction = getExportAction(engine, entrySources);

            var result = engine.Global.InvokeMethod(name, arguments);

            // Writes values changed by the call back to storage; the same action goes to the
            // continuation, which runs it after each later call.
            exportAction();

            return new MultiContinuation(engine, exportAction, result, Engine.GarbageCollectionOptions);
        }
        catch (Exception exception)
        {
            // No continuation owns the engine yet, so it is released here.
            engine?.Dispose();
            // Any failure, including one from the setup script or the import, surfaces as
            // MultiRuntimeException with the original as inner exception.
            throw new MultiRuntimeException($"{nameof(MultiNamespace)} \"{Name}\" ran into an exception during runtime: {exception}", exception);
        }
    }

    public Task<MultiContinuation> InvokeFunctionWithContinuationAsync(string name, params object[] arguments) =>
        Task.Run(() => InvokeFunctionWithContinuation(name, arguments));

    public void AccessScript(Action<dynamic?> action)
    {
        verifyEngineNotNull();

        // The fixed name only names the V8 engine; the setup script is still looked up by this
        // namespace's Name.
        using var engine = initialiseV8ScriptEngine("AccessScript_Engine");
        var entrySourceMap = engine.Import(this);

        action(engine.Script);

        // Runs only when the action returns normally; if it throws, the engine is still disposed
        // but nothing it changed is exported.
        engine.ExportValues(entrySourceMap, Engine);
    }

    [MemberNotNull(nameof(Engine))]
    private void verifyEngineNotNull()
    {
        if (Engine is null)
            throw new InvalidOperationException($"Can not use this method! {nameof(Engine)} is null, meaning the {nameof(MultiNamespace)} \"{Name}\" has been removed from the engine.");
    }

    /// <summary>
    /// Whether the given namespace imports this one, directly or through its own imports; such an
    /// import would make entry retrieval recurse without end.
    /// </summary>
    private bool importsThis(IMultiNamespace multiNamespace) =>
        multiNamespace.GetImportedNamespaces().Any(importedNamespace => importedNamespace.Name == Name || importsThis(importedNamespace));

    private V8ScriptEngine initialiseV8ScriptEngine(string name)
    {
        verifyEngineNotNull();

        var engine = Engine.CreateV8ScriptEngine(name);

        var engineSetupScript = Engine.GetV8ScriptEngineSetup(Name);
        try
        {
            // A namespace without a stored setup script gets the engine as the configuration and
            // type registry built it.
            engineSetupScript?.Execute(engine);
        }
        catch
        {
            // A failing setup script leaves no engine for the caller to release.
            engine.Dispose();
            throw;
        }

        return engine;
    }

    private Action getExportAction(V8ScriptEngine v8ScriptEngine, IEnumerable<KeyValuePair<string, string>> entrySourceMap)
    {
        verifyEngineNotNull();
        return () => v8ScriptEngine.ExportValues(entrySourceMap, Engine);
    }
}
