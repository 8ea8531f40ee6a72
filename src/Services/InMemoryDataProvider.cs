/*
 * Keeps every namespace in a process-local dictionary keyed by name and forwards each value,
 * function and import operation to the matching Namespace object, so nothing outlives the provider
 * instance. Any call naming an unknown namespace fails in the dictionary indexer with
 * KeyNotFoundException before reaching Namespace, matching the exceptions the interface documents,
 * while DeleteNamespace on an unknown name does nothing because Dictionary.Remove just returns
 * false.
 */
using System.Collections.Generic;
using Multi.Scripting.Dto;

namespace Multi.Scripting.Services
{
    /// <inheritdoc cref="IDataProvider" />
    public class InMemoryDataProvider : IDataProvider
    {
        /// <summary>
        /// Uses the default string comparer, so names are case-sensitive: "Math" and "math" are
        /// separate namespaces. Removing an entry drops its Namespace together with all its values,
        /// functions and imports at once.
        /// </summary>
        private readonly Dictionary<string, Namespace> namespaces = new();

        /// <inheritdoc />
        public void AddNamespace(string name)
            => namespaces.Add(name, new Namespace(name));

        /// <inheritdoc />
        public void DeleteNamespace(string name)
            => namespaces.Remove(name);

        /// <inheritdoc />
        public IReadOnlyDictionary<string, Value> GetAllValues(string namespaceName)
            => namespaces[namespaceName].GetAllValues();

        /// <inheritdoc />
        public IReadOnlyCollection<Value> GetValues(string namespaceName, IEnumerable<string> valueNames)
            => namespaces[namespaceName].GetValues(valueNames);

        /// <inheritdoc />
        public void SetValues(string namespaceName, IEnumerable<KeyValuePair<string, Value>> values)
            => namespaces[namespaceName].SetValues(values);

        /// <inheritdoc />
        public void DeleteValues(string namespaceName, IEnumerable<string> valueNames)
            => namespaces[namespaceName].DeleteValues(valueNames);

        /// <inheritdoc />
        public IReadOnlyDictionary<string, Function> GetAllFunctions(string namespaceName)
            => namespaces[namespaceName].GetAllFunctions();

        /// <inheritdoc />
        public void SetFunctions(string namespaceName, IEnumerable<KeyValuePair<string, Function>> functions)
            => namespaces[namespaceName].SetFunctions(functions);

        /// <inheritdoc />
        public void DeleteFunctions(string namespaceName, IEnumerable<string> functionNames)
            => namespaces[namespaceName].DeleteFunctions(functionNames);

        /// <inheritdoc />
        public void AddImportedNamespace(string namespaceName, string namespaceToImportName)
            => namespaces[namespaceName].AddImportedNamespace(namespaceToImportName);

        /// <inheritdoc />
        public IReadOnlyCollection<string> GetAllImportedNamespaces(string namespaceName)
            => namespaces[namespaceName].GetAllImportedNamespaces();
    }
}
