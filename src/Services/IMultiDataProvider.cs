using System.Collections.Generic;
using Multi.Scripting.Dto;

namespace Multi.Scripting.Services {
    /// <summary>
    /// Provides crud access to the persisted namespaces, values, functions, imports and setup scripts of every engine, keyed by engine name.
    /// </summary>
    public interface IMultiDataProvider {
        /// <summary>Gets the names of the namespaces stored for an engine.</summary>
        IReadOnlyCollection<string> GetNamespaces(string engineName);

        /// <summary>Adds an empty namespace to an engine.</summary>
        void AddNamespace(string engineName, string namespaceName);

        /// <summary>Stores a namespace under a new name.</summary>
        void RenameNamespace(string engineName, string namespaceName, string newNamespaceName);

        /// <summary>Deletes a namespace with everything stored in it.</summary>
        void DeleteNamespace(string engineName, string namespaceName);

        /// <summary>Gets all values of a namespace by name.</summary>
        IReadOnlyDictionary<string, Value> GetAllValues(string engineName, string namespaceName);

        /// <summary>Gets the values with the given names; names without a value are left out.</summary>
        IReadOnlyCollection<Value> GetValues(string engineName, string namespaceName, IEnumerable<string> valueNames);

        /// <summary>Adds or overwrites values.</summary>
        void SetValues(string engineName, string namespaceName, IEnumerable<KeyValuePair<string, Value>> values);

        /// <summary>Deletes values by name; unknown names are ignored.</summary>
        void DeleteValues(string engineName, string namespaceName, IEnumerable<string> valueNames);

        /// <summary>Gets all functions of a namespace by name.</summary>
        IReadOnlyDictionary<string, Function> GetAllFunctions(string engineName, string namespaceName);

        /// <summary>Adds or overwrites functions.</summary>
        void SetFunctions(string engineName, string namespaceName, IEnumerable<KeyValuePair<string, Function>> functions);

        /// <summary>Deletes functions by name; unknown names are ignored.</summary>
        void DeleteFunctions(string engineName, string namespaceName, IEnumerable<string> functionNames);

        /// <summary>Gets the setup script of a namespace, or null when it has none.</summary>
        V8ScriptEngineSetupScript? GetV8ScriptEngineSetup(string engineName, string namespaceName);

        /// <summary>Sets the setup script that runs on every engine created for a namespace.</summary>
        void SetV8ScriptEngineSetup(string engineName, string namespaceName, V8ScriptEngineSetupScript v8ScriptEngineSetup);

        /// <summary>Removes the setup script of a namespace.</summary>
        void DeleteV8ScriptEngineSetup(string engineName, string namespaceName);

        /// <summary>Records that a namespace imports the values and functions of another.</summary>
        void AddImportedNamespace(string engineName, string namespaceName, string namespaceToImportName);

        /// <summary>Gets the names of the namespaces a namespace imports.</summary>
        IReadOnlyCollection<string> GetAllImportedNamespaces(string engineName, string namespaceName);
    }
}
