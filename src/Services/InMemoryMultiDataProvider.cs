/*
 * Keeps all engine data in process memory as a nested dictionary, first by engine name and then by
 * namespace name, and hands each value, function, setup-script and import operation to the
 * Namespace object found there. Most methods first add an empty namespace map for an unknown
 * engine name, so the engine key never fails. The namespace lookup after it throws
 * KeyNotFoundException when that namespace was never added. DeleteNamespace, DeleteFunctions and
 * DeleteV8ScriptEngineSetup instead return without change for an unknown engine. Nothing here
 * locks the dictionaries.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Microsoft.ClearScript;
using Multi.Scripting.Dto;

namespace Multi.Scripting.Services {
    /// <summary>
    /// Provides methods to access stored data pertaining to all <see cref="IMultiScriptEngine"/>s, <see cref="IMultiNamespace"/>s and <see cref="V8ScriptEngine"/> setup scripts. Data is stored in-memory.
    /// </summary>
    [PublicAPI]
    public class InMemoryMultiDataProvider : IMultiDataProvider {
        /// <summary>
        /// The engines keyed by their respective engine name and then by namespace name in hierarchic order.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, Namespace>>
            engines = new();

        /// <inheritdoc cref="IMultiDataProvider.GetNamespaces"/>
        public IReadOnlyCollection<string> GetNamespaces(string engineName) {
            // Asking about an unknown engine registers it with no namespaces. The call therefore
            // returns an empty collection instead of throwing, and the engine name stays stored
            // afterwards.
            if (!engines.ContainsKey(engineName)) {
                engines.Add(engineName, new Dictionary<string, Namespace>());
            }
            // Keys is the dictionary's live key view, so namespaces added or removed later also
            // appear in a collection already returned. Changing the map while that collection is
            // being enumerated throws InvalidOperationException.
            return engines[engineName].Keys;
        }

        /// <inheritdoc cref="IMultiDataProvider.AddNamespace"/>
        public void AddNamespace(string engineName, string namespaceName) {
            // The first namespace added under a new engine name also creates that engine's map.
            if (!engines.ContainsKey(engineName)) {
                engines.Add(engineName, new Dictionary<string, Namespace>());
            }
            // Dictionary.Add throws ArgumentException when the name is already taken, so an
            // existing namespace and its contents are never replaced here.
            engines[engineName].Add(namespaceName, new Namespace(namespaceName));
        }

        /// <inheritdoc cref="IMultiDataProvider.RenameNamespace"/>
        public void RenameNamespace(
            string engineName,
            string namespaceName,
            string newNamespaceName
        ) {
            if (!engines.ContainsKey(engineName)) {
                engines.Add(engineName, new Dictionary<string, Namespace>());
            }
            // A missing source name throws KeyNotFoundException before anything changes. A taken
            // new name makes Add throw before the source is removed, so nothing is lost; renaming
            // to the same name changes nothing. The stored Namespace keeps the name it was created
            // with.
            var namespaceToRename = engines[engineName][namespaceName];
            if (newNamespaceName == namespaceName) {
                return;
            }
            engines[engineName].Add(newNamespaceName, namespaceToRename);
            engines[engineName].Remove(namespaceName);
        }

        /// <inheritdoc cref="IMultiDataProvider.DeleteNamespace"/>
        public void DeleteNamespace(string engineName, string namespaceName) {
            // Unlike the other operations, deletion does not create a missing engine; it just
            // returns.
            if (!engines.TryGetValue(engineName, out var namespaces)) {
                return;
            }
            // Remove returns false for an unknown namespace, so deleting a missing one does
            // nothing. Nothing here removes the deleted name from the import lists of other
            // namespaces.
            namespaces.Remove(namespaceName);
        }

        /// <inheritdoc cref="IMultiDataProvider.GetAllValues"/>
        public IReadOnlyDictionary<string, Value> GetAllValues(
            string engineName,
            string namespaceName
        ) {
            if (!engines.ContainsKey(engineName)) {
                engines.Add(engineName, new Dictionary<string, Namespace>());
            }

            // Once the engine key exists, the namespace indexer throws KeyNotFoundException for a
            // namespace that was never added. Every indexer lookup below behaves the same way.
            return engines[engineName][namespaceName].GetAllValues();
        }

        /// <inheritdoc cref="IMultiDataProvider.GetValues"/>
        public IReadOnlyCollection<Value> GetValues(
            string engineName,
            string namespaceName,
            IEnumerable<string> valueNames
        ) {
            if (!engines.ContainsKey(engineName)) {
                engines.Add(engineName, new Dictionary<string, Namespace>());
            }

            // The requested names are passed through unchanged; the lookup, and any handling of
            // names the namespace does not hold, happens inside Namespace.
            return engines[engineName][namespaceName].GetValues(valueNames);
        }

        /// <inheritdoc cref="IMultiDataProvider.SetValues"/>
        public void SetValues(
            string engineName,
            string namespaceName,
            IEnumerable<KeyValuePair<string, Value>> values
        ) {
            if (!engines.ContainsKey(engineName)) {
                engines.Add(engineName, new Dictionary<string, Namespace>());
            }

            // The values enumerable is handed to the namespace as is, so it is enumerated there
            // and not here.
            engines[engineName][namespaceName].SetValues(values);
        }

        /// <inheritdoc cref="IMultiDataProvider.DeleteValues"/>
        public void DeleteValues(
            string engineName,
            string namespaceName,
            IEnumerable<string> valueNames
        ) {
            if (!engines.ContainsKey(engineName)) {
                engines.Add(engineName, new Dictionary<string, Namespace>());
            }

            // Unlike the other delete methods, this one creates a missing engine and then needs
            // the namespace to exist. Deleting values from an unknown namespace therefore throws
            // KeyNotFoundException, even under a new engine.
            engines[engineName][namespaceName].DeleteValues(valueNames);
        }

        /// <inheritdoc cref="IMultiDataProvider.GetAllFunctions"/>
        public IReadOnlyDictionary<string, Function> GetAllFunctions(
            string engineName,
            string namespaceName
        ) {
            if (!engines.ContainsKey(engineName)) {
                engines.Add(engineName, new Dictionary<string, Namespace>());
            }

            // Same lookup rule as GetAllValues: the engine is created on demand, but the namespace
            // must already exist.
            return engines[engineName][namespaceName].GetAllFunctions();
        }

        /// <inheritdoc cref="IMultiDataProvider.SetFunctions"/>
        public void SetFunctions(
            string engineName,
            string namespaceName,
            IEnumerable<KeyValuePair<string, Function>> functions
        ) {
            if (!engines.ContainsKey(engineName)) {
                engines.Add(engineName, new Dictionary<string, Namespace>());
            }

            // Function code is not checked or compiled here; the collection goes to the namespace
            // as given.
            engines[engineName][namespaceName].SetFunctions(functions);
        }

        /// <inheritdoc cref="IMultiDataProvider.DeleteFunctions"/>
        public void DeleteFunctions(
            string engineName,
            string namespaceName,
            IEnumerable<string> functionNames
        ) {
            // An unknown engine returns quietly. A known engine with an unknown namespace still
            // throws KeyNotFoundException from the indexer below.
            if (!engines.TryGetValue(engineName, out var namespaces)) {
                return;
            }

            namespaces[namespaceName].DeleteFunctions(functionNames);
        }

        /// <inheritdoc cref="IMultiDataProvider.GetV8ScriptEngineSetup"/>
        public V8ScriptEngineSetupScript? GetV8ScriptEngineSetup(
            string engineName,
            string namespaceName
        ) {
            if (!engines.ContainsKey(engineName)) {
                engines.Add(engineName, new Dictionary<string, Namespace>());
            }

            // The nullable result comes straight from the namespace, so callers must handle null.
            return engines[engineName][namespaceName]
                .GetV8ScriptEngineSetup();
        }

        /// <inheritdoc cref="IMultiDataProvider.SetV8ScriptEngineSetup"/>
        public void SetV8ScriptEngineSetup(
            string engineName,
            string namespaceName,
            V8ScriptEngineSetupScript v8ScriptEngineSetup
        ) {
            if (!engines.ContainsKey(engineName)) {
                engines.Add(engineName, new Dictionary<string, Namespace>());
            }

            // The setup script is stored on the namespace, not on the engine, so each namespace of
            // one engine holds its own.
            engines[engineName][namespaceName]
                .SetV8ScriptEngineSetup(v8ScriptEngineSetup);
        }

        /// <inheritdoc cref="IMultiDataProvider.DeleteV8ScriptEngineSetup"/>
        public void DeleteV8ScriptEngineSetup(string engineName, string namespaceName) {
            // Same rule as DeleteFunctions: a quiet return for an unknown engine,
            // KeyNotFoundException for an unknown namespace of a known engine.
            if (!engines.TryGetValue(engineName, out var namespaces)) {
                return;
            }
            namespaces[namespaceName].DeleteV8ScriptEngineSetup();
        }

        /// <inheritdoc cref="IMultiDataProvider.AddImportedNamespace"/>
        public void AddImportedNamespace(
            string engineName,
            string namespaceName,
            string namespaceToImportName
        ) {
            if (!engines.ContainsKey(engineName)) {
                engines.Add(engineName, new Dictionary<string, Namespace>());
            }

            // Only the name to import is passed on. This method does not look that name up in the
            // engine's namespace map, so nothing here requires the imported namespace to exist.
            engines[engineName][namespaceName]
                .AddImportedNamespace(namespaceToImportName);
        }

        /// <inheritdoc cref="IMultiDataProvider.GetAllImportedNamespaces"/>
        public IReadOnlyCollection<string> GetAllImportedNamespaces(
            string engineName,
            string namespaceName
        ) {
            if (!engines.ContainsKey(engineName)) {
                engines.Add(engineName, new Dictionary<string, Namespace>());
            }

            // RenameNamespace and DeleteNamespace never touch other namespaces, so a name returned
            // here may refer to a namespace since renamed or removed.
            return engines[engineName][namespaceName]
                .GetAllImportedNamespaces();
        }
    }
}
