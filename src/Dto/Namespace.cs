/*
 * Keeps one namespace's stored values and functions in dictionaries keyed by name, along with its
 * imported namespace names and an optional setup script. Set methods add or overwrite by name, and
 * delete methods pass over names that are not present. The GetAll methods return new collections,
 * so changing a result leaves the stored entries untouched, although the Value and Function
 * objects inside are shared.
 */
using System.Collections.Generic;
using System.Linq;

namespace Multi.Scripting.Dto
{
    /// <summary>
    /// The stored values, functions, imported namespace names and setup script of one namespace.
    /// </summary>
    public class Namespace
    {
        private readonly Dictionary<string, Value> values = new();
        private readonly Dictionary<string, Function> functions = new();
        /// <summary>
        /// Imports are kept in a list, so they stay in the order they were added;
        /// AddImportedNamespace keeps duplicates out.
        /// </summary>
        private readonly List<string> importedNamespaces = new();
        /// <summary>
        /// Null until a setup script is set, and null again after DeleteV8ScriptEngineSetup.
        /// </summary>
        private V8ScriptEngineSetupScript? v8ScriptEngineSetup;

        public Namespace(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public IReadOnlyDictionary<string, Value> GetAllValues() => new Dictionary<string, Value>(values);

        /// <summary>
        /// Names without a stored value are left out of the result.
        /// </summary>
        public IReadOnlyCollection<Value> GetValues(IEnumerable<string> valueNames) =>
            valueNames.Where(values.ContainsKey).Select(valueName => values[valueName]).ToArray();

        public void SetValues(IEnumerable<KeyValuePair<string, Value>> newValues)
        {
            // If a name appears twice in one call, the later value wins, since each pair
            // overwrites the indexer entry.
            foreach (var (name, value) in newValues)
                values[name] = value;
        }

        public void DeleteValues(IEnumerable<string> valueNames)
        {
            // Dictionary.Remove returns false for an absent name, so unknown names are skipped
            // without error.
            foreach (var valueName in valueNames)
                values.Remove(valueName);
        }

        public IReadOnlyDictionary<string, Function> GetAllFunctions() => new Dictionary<string, Function>(functions);

        public void SetFunctions(IEnumerable<KeyValuePair<string, Function>> newFunctions)
        {
            foreach (var (name, function) in newFunctions)
                functions[name] = function;
        }

        public void DeleteFunctions(IEnumerable<string> functionNames)
        {
            foreach (var functionName in functionNames)
                functions.Remove(functionName);
        }

        public void AddImportedNamespace(string namespaceName)
        {
            if (!importedNamespaces.Contains(namespaceName))
                importedNamespaces.Add(namespaceName);
        }

        public IReadOnlyCollection<string> GetAllImportedNamespaces() => importedNamespaces.ToArray();

        public V8ScriptEngineSetupScript? GetV8ScriptEngineSetup() => v8ScriptEngineSetup;

        public void SetV8ScriptEngineSetup(V8ScriptEngineSetupScript setup) => v8ScriptEngineSetup = setup;

        public void DeleteV8ScriptEngineSetup() => v8ScriptEngineSetup = null;
    }
}
