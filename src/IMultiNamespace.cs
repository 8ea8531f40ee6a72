using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.Annotations;
using Multi.Scripting.Dto;

namespace Multi.Scripting;

/// <summary>
/// A named set of values and JavaScript functions of an engine, with the namespaces it imports.
/// </summary>
[PublicAPI]
public interface IMultiNamespace
{
    string Name { get; }

    /// <summary>
    /// False once the namespace has been deleted from its engine.
    /// </summary>
    bool IsRegistered { get; }

    /// <summary>
    /// Sets the script that runs on every script engine created for this namespace, before a function is invoked.
    /// </summary>
    void SetEngineSetup(V8ScriptEngineSetupScript v8ScriptEngineSetupScript);

    /// <summary>
    /// Makes the values and functions of the named namespaces usable in this one.
    /// </summary>
    void Import(params string[] namespaces);

    IReadOnlyCollection<IMultiNamespace> GetImportedNamespaces();

    bool ContainsValue(string name);

    object GetValue(string name);

    TResult GetValue<TResult>(string name);

    IReadOnlyDictionary<string, object> GetValues();

    IReadOnlyDictionary<string, Value> GetValueObjects();

    void SetValue(string name, object value, bool isConstant = false);

    void RemoveValue(string name);

    bool ContainsFunction(string name);

    IReadOnlyDictionary<string, Function> GetFunctionObjects();

    void SetFunction(string name, string functionBody);

    void SetFunction(string name, string parameter, string functionBody);

    void SetFunction(string name, string[] parameters, string functionBody);

    void RemoveFunction(string name);

    /// <summary>
    /// Runs the function in a new script engine and writes changed non-constant values back.
    /// </summary>
    object? InvokeFunction(string name, params object[] arguments);

    TResult InvokeFunction<TResult>(string name, params object[] arguments);

    Task<object?> InvokeFunctionAsync(string name, params object[] arguments);

    Task<TResult> InvokeFunctionAsync<TResult>(string name, params object[] arguments);

    /// <summary>
    /// Like InvokeFunction, but keeps the script engine in the returned continuation for further calls.
    /// </summary>
    MultiContinuation InvokeFunctionWithContinuation(string name, params object[] arguments);

    Task<MultiContinuation> InvokeFunctionWithContinuationAsync(string name, params object[] arguments);

    /// <summary>
    /// Hands the script object with this namespace's values and functions to the action, then writes changed values back.
    /// </summary>
    void AccessScript(Action<dynamic?> action);
}
