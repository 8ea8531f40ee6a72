using System;
using System.Collections.Generic;
using System.Linq;
using Multi.Scripting.Dto;
using Multi.Scripting.Error;

namespace Multi.Scripting.Services {
    /// <summary>
    /// Provides methods to retrieve so-called entries, or single usable values (whether those are functions or actual constant values). The entries are retrieved from the specified <see cref="IMultiNamespace" /> as well as all (recursively) imported namespaces.
    /// <para>
    /// Because the retrieved entries are used to setup the actual <see cref="V8ScriptEngine" />, no duplicates are found in the retrieved values.
    /// </para>
    /// </summary>
    static class EntryRetriever {
        /// <summary>
        /// Retrieves all entries from the given <see cref="IMultiNamespace"/> and all (recursively) imported namespaces.
        /// </summary>
        /// <param name="multiNamespace">The <see cref="IMultiNamespace"/> to retrieve the entries from.</param>
        /// <exception cref="DuplicateEntryNameException">Thrown if the combined entries are found to have conflicting names.</exception>
        /// <returns>An array of <see cref="Entry"/> objects.</returns>
        internal static Entry[] Retrieve(IMultiNamespace multiNamespace) {
            // Imports are retrieved first by recursing through Retrieve, so each imported
            // namespace is itself already de-duplicated and checked for conflicts before its
            // entries arrive here. Import refuses a cycle; one already in storage would recurse
            // without end.
            var importedEntries = getImportedEntries(multiNamespace);
            var valueEntries = getValueEntries(multiNamespace);
            var functionEntries = getFunctionEntries(multiNamespace);
            var combinedEntries = concatEntries(importedEntries, valueEntries, functionEntries);

            // Throws only if a name still repeats after own entries have shadowed imports, e.g. a
            // value and a function with the same name, or the same name from two imported sources.
            verifyNoDuplicateEntryNames(combinedEntries);

            return combinedEntries.ToArray();
        }

        private static List<Entry> getImportedEntries(IMultiNamespace multiNamespace) {
            var allImportedEntries = new List<Entry>();
            var multiNamespaceImports = multiNamespace.GetImportedNamespaces();
            // An entry that two imports bring from the same source namespace is kept once.
            // Entries from different sources are kept side by side even when they share a name;
            // such a clash is only caught later by verifyNoDuplicateEntryNames.
            foreach (var importedEntries in multiNamespaceImports.Select(Retrieve)) {
                allImportedEntries.AddRange(importedEntries.Where(importedEntry => !allImportedEntries.Any(entry =>
                    entry.SourceNamespace == importedEntry.SourceNamespace && entry.Name == importedEntry.Name)));
            }

            return allImportedEntries;
        }

        private static IEnumerable<Entry> getValueEntries(IMultiNamespace multiNamespace) {
            var multiNamespaceValues = multiNamespace.GetValueObjects();
            return multiNamespaceValues.Select(value =>
                Entry.Value(multiNamespace.Name, value.Key, value.Value));
        }

        private static IEnumerable<Entry> getFunctionEntries(
            IMultiNamespace multiNamespace
        ) {
            var multiNamespaceFunctions = multiNamespace.GetFunctionObjects();
            return multiNamespaceFunctions.Select(function =>
                Entry.Function(multiNamespace.Name, function.Key, function.Value));
        }

        private static IEnumerable<Entry> concatEntries(
            IEnumerable<Entry> importedEntries,
            IEnumerable<Entry> valueEntries,
            IEnumerable<Entry> functionEntries
        ) {
            // Order is important here!
            var ownEntries = valueEntries.Concat(functionEntries);
            // Own values and functions take precedence: an imported entry with the same name as an
            // own entry is dropped silently instead of raising a conflict. For example, own "x"
            // plus imported "x" and "y" yields own "x" followed by imported "y".
            var ownEntryNames = ownEntries.Select(entry => entry.Name);
            var uniqueImportedEntries = importedEntries.Where(importedEntry =>
                !ownEntryNames.Contains(importedEntry.Name));

            return ownEntries.Concat(uniqueImportedEntries);
        }

        private static void verifyNoDuplicateEntryNames(
            IEnumerable<Entry> entries
        ) {
            var entryNames = entries.Select(entry => entry.Name);
            var uniqueEntryNames = entryNames.Distinct();

            // Both sequences are lazy, so Count re-enumerates the whole chain, including the
            // imported list and the namespace lookups.
            if (uniqueEntryNames.Count() != entryNames.Count()) {
                throw new DuplicateEntryNameException(
                    $"Conflicting entry names detected."
                );
            }
        }
    }
}
