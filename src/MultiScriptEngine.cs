using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using JetBrains.Annotations;
using Microsoft.ClearScript.V8;
using Multi.Scripting.Dto;
using Multi.Scripting.Services;

namespace Multi.Scripting;

/// <summary>
/// Represents an engine that allows script manipulation for a serialisable set of values and functions.
/// </summary>
[PublicAPI]
public class MultiScriptEngine : IMultiScriptEngine
{
    /// <summary>
    /// Initialises a new instance of a MultiScriptEngine with default configuration and type registry.
    /// </summary>
    /// <param name="name">
    /// The name of the engine instance.
    /// This may be different from or equal to a possible data provider name.
    /// </param>
    /// <param name="garbageCollectionOptions">
    /// The garbage collection mode that is used by default when disposing a MultiContinuation,
    /// if a collect garbage invocation is not explicitly supplied.
    /// </param>
    public MultiScriptEngine(string name, V8ScriptEngineGCOptions garbageCollectionOptions = V8ScriptEngineGCOptions.Exhaustive)
        : this(name, new V8ScriptEngineConfiguration(), null, new MultiTypeRegistry(), garbageCollectionOptions)
    {
    }

    /// <summary>
    /// Initialises a new instance of a MultiScriptEngine with default type registry.
    /// </summary>
    /// <param name="name">
    /// The name of the engine instance.
    /// This may be different from or equal to a possible data provider name.
    /// </param>
    /// <param name="engineConfiguration">
    /// Custom configuration of used V8ScriptEngines.
    /// </param>
    /// <param name="garbageCollectionOptions">
    /// The garbage collection mode that is used by default when disposing a MultiContinuation,
    /// if a collect garbage invocation is not explicitly supplied.
    /// </param>
    public MultiScriptEngine(string name, IV8ScriptEngineConfiguration engineConfiguration, V8ScriptEngineGCOptions garbageCollectionOptions = V8ScriptEngineGCOptions.Exhaustive)
        : this(name, engineConfiguration, null, new MultiTypeRegistry(), garbageCollectionOptions)
    {
    }

    /// <summary>
    /// Initialises a new instance of a MultiScriptEngine with default configuration and type registry,
    /// as well as the specified IMultiDataProvider.
    /// </summary>
    /// <param name="name">
    /// The name of the engine instance.
    /// This should equal to that of a possible data provider name.
    /// </param>
    /// <param name="dataProvider">
    /// The data provider used to persist data.
    /// </param>
    /// <param name="garbageCollectionOptions">
    /// The garbage collection mode that is used by default when disposing a MultiContinuation,
    /// if a collect garbage invocation is not explicitly supplied.
    /// </param>
    public MultiScriptEngine(string name, IMultiDataProvider dataProvider, V8ScriptEngineGCOptions garbageCollectionOptions = V8ScriptEngineGCOptions.Exhaustive)
        : this(name, new V8ScriptEngineConfiguration(), dataProvider, new MultiTypeRegistry(), garbageCollectionOptions)
    {
    }

    /// <summary>
    /// Initialises a new instance of a MultiScriptEngine with default configuration.
    /// </summary>
    /// <param name="name">
    /// The name of the engine instance.
    /// This may be different from or equal to a possible data provider name.
    /// </param>
    /// <param name="typeRegistry">
    /// Specify exported types in the ClearScript data model.
    /// </param>
    /// <param name="garbageCollectionOptions">
    /// The garbage collection mode that is used by default when disposing a MultiContinuation,
    /// if a collect garbage invocation is not explicitly supplied.
    /// </param>
    public MultiScriptEngine(string name, IMultiTypeRegistry typeRegistry, V8ScriptEngineGCOptions garbageCollectionOptions = V8ScriptEngineGCOptions.Exhaustive)
        : this(name, new V8ScriptEngineConfiguration(), null, typeRegistry, garbageCollectionOptions)
    {
    }

    /// <summary>
    /// Initialises a new instance of a MultiScriptEngine with default type registry,
    /// as well as the specified IMultiDataProvider.
    /// </summary>
    /// <param name="name">
    /// The name of the engine instance.
    /// This should equal to that of a possible data provider name.
    /// </param>
    /// <param name="engineConfiguration">
    /// Custom configuration of used V8ScriptEngines.
    /// </param>
    /// <param name="dataProvider">
    /// The data provider used to persist data.
    /// </param>
    /// <param name="garbageCollectionOptions">
    /// The garbage collection mode that is used by default when disposing a MultiContinuation,
    /// if a collect garbage invocation is not explicitly supplied.
    /// </param>
    public MultiScriptEngine(string name, IV8ScriptEngineConfiguration engineConfiguration, IMultiDataProvider dataProvider, V8ScriptEngineGCOptions garbageCollectionOptions = V8ScriptEngineGCOptions.Exhaustive)
        : this(name, engineConfiguration, dataProvider, new MultiTypeRegistry(), garbageCollectionOptions)
    {
    }

    /// <summary>
    /// Initialises a new instance of a MultiScriptEngine without a data provider.
    /// </summary>
    /// <param name="name">
    /// The name of the engine instance.
    /// This may be different from or equal to a possible data provider name.
    /// </param>
    /// <param name="engineConfiguration">
    /// Custom configuration of used V8ScriptEngines.
    /// </param>
    /// <param name="typeRegistry">
    /// Specify exported types in the ClearScript data model.
    /// </param>
    /// <param name="garbageCollectionOptions">
    /// The garbage collection mode that is used by default when disposing a MultiContinuation,
    /// if a collect garbage invocation is not explicitly supplied.
    /// </param>
    public MultiScriptEngine(string name, IV8ScriptEngineConfiguration engineConfiguration, IMultiTypeRegistry typeRegistry, V8ScriptEngineGCOptions garbageCollectionOptions = V8ScriptEngineGCOptions.Exhaustive)
        : this(name, engineConfiguration, null, typeRegistry, garbageCollectionOptions)
    {
    }

    /// <summary>
    /// Initialises a new instance of a MultiScriptEngine with default configuration,
    /// as well as the specified IMultiDataProvider.
    /// </summary>
    /// <param name="name">
    /// The name of the engine instance.
    /// This should equal to that of a possible data provider name.
    /// </param>
    /// <param name="dataProvider">
    /// The data provider used to persist data.
    /// </param>
    /// <param name="typeRegistry">
    /// Specify exported types in the ClearScript data model.
    /// </param>
    /// <param name="garbageCollectionOptions">
    /// The garbage collection mode that is used by default when disposing a MultiContinuation,
    /// if a collect garbage invocation is not explicitly supplied.
    /// </param>
    public MultiScriptEngine(string name, IMultiDataProvider dataProvider, IMultiTypeRegistry typeRegistry, V8ScriptEngineGCOptions garbageCollectionOptions = V8ScriptEngineGCOptions.Exhaustive)
        : this(name, new V8ScriptEngineConfiguration(), dataProvider, typeRegistry, garbageCollectionOptions)
    {
    }

    /// <summary>
    /// Initialises a new instance of a MultiScriptEngine with the specified configuration, type registry
    /// and IMultiDataProvider.
    /// </summary>
    /// <param name="name">
    /// The name of the engine instance.
    /// This should equal to that of a possible data provider name.
    /// </param>
    /// <param name="engineConfiguration">
    /// Custom configuration of used V8ScriptEngines.
    /// </param>
    /// <param name="dataProvider">
    /// The data provider used to persist data.
    /// </param>
    /// <param name="typeRegistry">
    /// Specify exported types in the ClearScript data model.
    /// </param>
    /// <param name="garbageCollectionOptions">
    /// The garbage collection mode that is used by default when disposing a MultiContinuation,
    /// if a collect garbage invocation is not explicitly supplied.
    /// </param>
    public MultiScriptEngine(string name, IV8ScriptEngineConfiguration engineConfiguration, IMultiDataProvider? dataProvider, IMultiTypeRegistry typeRegistry, V8ScriptEngineGCOptions garbageCollectionOptions = V8ScriptEngineGCOptions.Exhaustive)
    {
        // Validated first, so no instance is ever built with an invalid name.
        NamingValidator.Check(name);

        Name = name;
        this.engineConfiguration = engineConfiguration;
        this.dataProvider = dataProvider;
        this.typeRegistry = typeRegistry;
        GarbageCollectionOptions = garbageCollectionOptions;
        // Starts empty; namespaces come only from Populate or CreateNamespace.
        namespaces = [];
    }

    /// <summary>
    /// Controls the behaviour of garbage collection execution requests.
    /// </summary>
    internal V8ScriptEngineGCOptions GarbageCollectionOptions { get; private set; }

    /// <summary>
    /// The name of the engine.
    /// </summary>
    public string Name { get; }

    /// <summary>
    /// Set the engine configuration.
    /// </summary>
    /// <param name="engineConfiguration">
    /// Custom configuration of used V8ScriptEngines.
    /// </param>
    public void Configure(IV8ScriptEngineConfiguration engineConfiguration)
    {
        this.engineConfiguration = engineConfiguration;
    }

    /// <summary>
    /// Set the data provider.
    /// </summary>
    /// <param name="dataProvider">
    /// The data provider used to be used to persist data.
    /// </param>
    public void Configure(IMultiDataProvider dataProvider)
    {
        this.dataProvider = dataProvider;
    }

    /// <summary>
    /// Set the type registry.
    /// </summary>
    /// <param name="typeRegistry">
    /// Specify exported types in the ClearScript data model.
    /// </param>
    public void Configure(IMultiTypeRegistry typeRegistry)
    {
        this.typeRegistry = typeRegistry;
    }

    /// <summary>
    /// Sets the garbage collection mode that is used by default when disposing a MultiContinuation,
    /// if a collect garbage invocation is not explicitly supplied.
    /// </summary>
    /// <param name="garbageCollectionOptions">
    /// The desired garbage collection mode.
    /// </param>
    public void Configure(V8ScriptEngineGCOptions garbageCollectionOptions)
    {
        GarbageCollectionOptions = garbageCollectionOptions;
    }

    /// <summary>
    /// Populate the engine with the supplied data.
    /// </summary>
    public void Populate()
    {
        // Populate needs a provider to read namespace names from, so a missing one is an error
        // rather than a silent no-op.
        if (dataProvider is null)
            throw new InvalidOperationException(constructExceptionMessage());

        // Names are read under this engine's name, which is why that name should match the
        // provider's.
        var namespaces = dataProvider.GetNamespaces(Name);

        foreach (var namespaceName in namespaces)
        {
            // Namespaces already in memory are kept, so Populate can be called more than once
            // without replacing existing instances or their state.
            if (this.namespaces.ContainsKey(namespaceName))
                continue;

            var multiNamespace = new MultiNamespace(namespaceName, this);
            // Populate only builds in-memory wrappers; nothing is written back to the provider
            // here.
            this.namespaces.Add(namespaceName, multiNamespace);
        }
    }

    /// <summary>
    /// Populate the engine with the supplied data asynchronously.
    /// </summary>
    public Task PopulateAsync() =>
        Task.Run(Populate);

    [JetBrains.Annotations.NotNull]
    public IMultiNamespace CreateNamespace(string name)
    {
        // Keeps checking and storing in one place so the throwing and Try variants behave the
        // same.
        if (!TryCreateNamespace(name, out var createdMultiNamespace))
            throw new ArgumentException($"{nameof(MultiScriptEngine)} \"{Name}\" already contains a namespace named \"{name}\".");

        return createdMultiNamespace;
    }

    /// <summary>
    /// Explicit implementation that narrows the internal MultiNamespace result to the public
    /// interface type.
    /// </summary>
    bool IMultiScriptEngine.TryCreateNamespace(string name, [NotNullWhen(true)] out IMultiNamespace? multiNamespace)
    {
        if (TryCreateNamespace(name, out var createdMultiNamespace))
        {
            multiNamespace = createdMultiNamespace;
            return true;
        }

        multiNamespace = null;
        return false;
    }

    public void DeleteNamespace(string name)
    {
        if (!TryDeleteNamespace(name))
            throw new ArgumentException($"{nameof(MultiScriptEngine)} \"{Name}\" does not contain a namespace named \"{name}\".");
    }

    bool IMultiScriptEngine.TryDeleteNamespace(string name) => TryDeleteNamespace(name);

    [JetBrains.Annotations.NotNull]
    public IReadOnlyCollection<IMultiNamespace> GetNamespaces() => namespaces.Values;

    /// <summary>
    /// Throws KeyNotFoundException for an unknown name; use TryGetNamespace to test first.
    /// </summary>
    [JetBrains.Annotations.NotNull]
    public IMultiNamespace GetNamespace(string name) => namespaces[name];

    public bool TryGetNamespace(string name, [NotNullWhen(true)] out IMultiNamespace? multiNamespace)
    {
        if (namespaces.TryGetValue(name, out var foundMultiNamespace))
        {
            multiNamespace = foundMultiNamespace;
            return true;
        }

        multiNamespace = null;
        return false;
    }

    public void RenameNamespace(string name, string newName)
    {
        if (!TryRenameNamespace(name, newName))
            throw new ArgumentException($"{nameof(MultiScriptEngine)} \"{Name}\" does not contain a namespace named \"{name}\", or already contains one named \"{newName}\".");
    }

    public bool TryRenameNamespace(string name, string newName)
    {
        // The provider is required even for renames that would fail, so this throws before any
        // lookup.
        if (dataProvider is null)
            throw new InvalidOperationException(constructExceptionMessage());

        // An unknown name, or a new name that another namespace already has, returns false
        // without changing anything.
        if (!namespaces.TryGetValue(name, out var multiNamespace) || name != newName && namespaces.ContainsKey(newName))
            return false;

        // Storage is renamed first, so a name that only storage knows makes the provider throw
        // before memory changes.
        dataProvider.RenameNamespace(Name, name, newName);
        // The instance is kept and renamed in place, so existing references held by callers remain
        // valid under the new name.
        multiNamespace.Name = newName;
        namespaces.Remove(name);
        namespaces[newName] = multiNamespace;

        return true;
    }

    public bool ContainsNamespace(string name) => namespaces.ContainsKey(name);

    internal bool TryCreateNamespace(string name, [NotNullWhen(true)] out MultiNamespace? multiNamespace)
    {
        // Every mutating and reading path needs the provider, so each one checks it first and
        // names itself in the message through CallerMemberName.
        if (dataProvider is null)
            throw new InvalidOperationException(constructExceptionMessage());

        NamingValidator.Check(name);

        // Duplicates return false instead of throwing so TryCreateNamespace can report them.
        if (namespaces.ContainsKey(name))
        {
            multiNamespace = null;
            return false;
        }

        multiNamespace = new MultiNamespace(name, this);
        namespaces.Add(name, multiNamespace);
        // Written to the provider only after the in-memory add succeeds.
        dataProvider.AddNamespace(Name, name);

        return true;
    }

    internal bool TryDeleteNamespace(string name)
    {
        if (dataProvider is null)
            throw new InvalidOperationException(constructExceptionMessage());

        if (!namespaces.TryGetValue(name, out var foundMultiNamespace))
            return false;

        // Cleared before removal so any outstanding reference to the namespace fails fast on its
        // next use instead of writing to storage.
        foundMultiNamespace.Engine = null;

        namespaces.Remove(name);
        dataProvider.DeleteNamespace(Name, name);

        return true;
    }

    internal V8ScriptEngine CreateV8ScriptEngine(string name)
    {
        var v8ScriptEngine = engineConfiguration.CreateEngine(name);
        // The type registry configures every engine, so registered types are available to every
        // script run.
        typeRegistry.ConfigureV8ScriptEngine(v8ScriptEngine);

        return v8ScriptEngine;
    }

    internal IReadOnlyDictionary<string, Value> GetAllValues(string namespaceName)
    {
        if (dataProvider is null)
            throw new InvalidOperationException(constructExceptionMessage());

        return dataProvider.GetAllValues(Name, namespaceName);
    }

    internal IReadOnlyCollection<Value> GetValues(string namespaceName, IEnumerable<string> valueNames)
    {
        if (dataProvider is null)
            throw new InvalidOperationException(constructExceptionMessage());

        return dataProvider.GetValues(Name, namespaceName, valueNames);
    }

    internal void SetValues(string namespaceName, IEnumerable<KeyValuePair<string, Value>> values)
    {
        if (dataProvider is null)
            throw new InvalidOperationException(constructExceptionMessage());

        dataProvider.SetValues(Name, namespaceName, values);
    }

    internal void DeleteValues(string namespaceName, IEnumerable<string> valueNames)
    {
        if (dataProvider is null)
            throw new InvalidOperationException(constructExceptionMessage());

        dataProvider.DeleteValues(Name, namespaceName, valueNames);
    }

    internal IReadOnlyDictionary<string, Function> GetAllFunctions(string namespaceName)
    {
        if (dataProvider is null)
            throw new InvalidOperationException(constructExceptionMessage());

        return dataProvider.GetAllFunctions(Name, namespaceName);
    }

    internal void SetFunctions(string namespaceName, IEnumerable<KeyValuePair<string, Function>> functions)
    {
        if (dataProvider is null)
            throw new InvalidOperationException(constructExceptionMessage());

        dataProvider.SetFunctions(Name, namespaceName, functions);
    }

    internal void DeleteFunctions(string namespaceName, IEnumerable<string> functionNames)
    {
        if (dataProvider is null)
            throw new InvalidOperationException(constructExceptionMessage());

        dataProvider.DeleteFunctions(Name, namespaceName, functionNames);
    }

    internal V8ScriptEngineSetupScript? GetV8ScriptEngineSetup(string namespaceName)
    {
        if (dataProvider is null)
            throw new InvalidOperationException(constructExceptionMessage());

        return dataProvider.GetV8ScriptEngineSetup(Name, namespaceName);
    }

    internal void SetV8ScriptEngineSetup(string namespaceName, V8ScriptEngineSetupScript v8ScriptEngineSetup)
    {
        if (dataProvider is null)
            throw new InvalidOperationException(constructExceptionMessage());

        dataProvider.SetV8ScriptEngineSetup(Name, namespaceName, v8ScriptEngineSetup);
    }

    internal void DeleteV8ScriptEngineSetup(string namespaceName)
    {
        if (dataProvider is null)
            throw new InvalidOperationException(constructExceptionMessage());

        dataProvider.DeleteV8ScriptEngineSetup(Name, namespaceName);
    }

    internal void AddImportedNamespace(string namespaceName, string namespaceToImportName)
    {
        if (dataProvider is null)
            throw new InvalidOperationException(constructExceptionMessage());

        // Only namespaces known in memory can be imported, so a namespace that exists in storage
        // must be populated first.
        if (!namespaces.ContainsKey(namespaceToImportName))
            throw new ArgumentException($"{nameof(MultiScriptEngine)} \"{Name}\" does not contain a namespace named \"{namespaceToImportName}\".");

        dataProvider.AddImportedNamespace(Name, namespaceName, namespaceToImportName);
    }

    internal IReadOnlyCollection<string> GetAllImportedNamespaces(string namespaceName)
    {
        if (dataProvider is null)
            throw new InvalidOperationException(constructExceptionMessage());

        return dataProvider.GetAllImportedNamespaces(Name, namespaceName);
    }

    /// <summary>
    /// CallerMemberName fills in the calling method's name, so each message says which operation
    /// needed the provider.
    /// </summary>
    private static string constructExceptionMessage([CallerMemberName] string? memberName = null) =>
        $"Can not invoke {memberName} when the data provider is null.";

    private readonly Dictionary<string, MultiNamespace> namespaces;
    private IMultiDataProvider? dataProvider;
    private IV8ScriptEngineConfiguration engineConfiguration;
    private IMultiTypeRegistry typeRegistry;
}
