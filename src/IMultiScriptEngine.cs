using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using JetBrains.Annotations;

namespace Multi.Scripting;

/// <summary>
/// An engine that holds named namespaces of values and functions, kept in a data provider.
/// </summary>
[PublicAPI]
public interface IMultiScriptEngine
{
    /// <summary>
    /// The name of the engine.
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Adds the namespaces stored under this engine's name that are not in memory yet.
    /// </summary>
    void Populate();

    /// <inheritdoc cref="Populate" />
    Task PopulateAsync();

    /// <summary>
    /// Creates a namespace; throws ArgumentException when the name is taken.
    /// </summary>
    IMultiNamespace CreateNamespace(string name);

    bool TryCreateNamespace(string name, [NotNullWhen(true)] out IMultiNamespace? multiNamespace);

    /// <summary>
    /// Deletes a namespace; throws ArgumentException when there is none of that name.
    /// </summary>
    void DeleteNamespace(string name);

    bool TryDeleteNamespace(string name);

    IReadOnlyCollection<IMultiNamespace> GetNamespaces();

    IMultiNamespace GetNamespace(string name);

    bool TryGetNamespace(string name, [NotNullWhen(true)] out IMultiNamespace? multiNamespace);

    /// <summary>
    /// Renames a namespace; throws ArgumentException when there is none of that name, or the new name is taken.
    /// </summary>
    void RenameNamespace(string name, string newName);

    bool TryRenameNamespace(string name, string newName);

    bool ContainsNamespace(string name);
}
