/*
 * Loads a namespace's entries into a V8 engine and later copies changed values back out. Import
 * takes the de-duplicated entries and defines each function by running generated source. It
 * declares constants through a scratch global and sets other values as global properties. It
 * returns a map from each such value name to its source namespace. ExportValues takes that map
 * after scripts have run and writes each global's current value back into its namespace.
 */
using System;
using System.Collections.Generic;
using Microsoft.ClearScript.V8;
using Multi.Scripting.Dto;

namespace Multi.Scripting.Services {
    /// <summary>
    /// Extends <see cref="V8ScriptEngine"/> to support importing and exporting.
    /// </summary>
    static class V8ScriptEngineExtensions {
        internal static IEnumerable<KeyValuePair<string, string>> Import(
            this V8ScriptEngine v8ScriptEngine,
            IMultiNamespace multiNamespace
        ) {
            var importEntries = EntryRetriever.Retrieve(multiNamespace);
            var valueSourceMap = new Dictionary<string, string>();

            foreach (var entry in importEntries) {
                if (entry.IsFunction) {
                    var intrinsicFunction = entry.Content as Function;
                    if (intrinsicFunction is null) {
                        throw new InvalidOperationException(
                            "Function entry's content is not of type Function"
                        );
                    }
                    var functionDefinition = intrinsicFunction.BuildFunctionCode(entry.Name);

                    // A top-level function declaration becomes a global function named after the
                    // entry.
                    v8ScriptEngine.Execute(functionDefinition);
                    continue;
                }

                if (!entry.IsValue) {
                    throw new InvalidOperationException("Entry is in an unexpected state.");
                }

                var intrinsicValue = entry.Content as Value;
                if (intrinsicValue is null) {
                    throw new InvalidOperationException(
                        "Value entry's content is not of type Value"
                    );
                }

                if (intrinsicValue.IsConstant) {
                    // Passing the content through a global property avoids turning it into source
                    // text. The const then binds to whatever that property holds.
                    v8ScriptEngine.Global.SetProperty(NamingValidator.TEMP, intrinsicValue.Content);
                    // Use the temp variable's value in declaring the named constant
                    v8ScriptEngine.Execute($"const {entry.Name} = {NamingValidator.TEMP}");
                    continue;
                }

                // Only non-constant values are recorded. Constants cannot be reassigned by
                // scripts, so only these values need exporting later.
                valueSourceMap.Add(entry.Name, entry.SourceNamespace);
                v8ScriptEngine.Global.SetProperty(entry.Name, intrinsicValue.Content);
            }

            // The scratch global is removed once all constants are bound; the constants keep their
            // values.
            v8ScriptEngine.Global.DeleteProperty(NamingValidator.TEMP);

            return valueSourceMap;
        }

        internal static void ExportValues(
            this V8ScriptEngine v8ScriptEngine,
            IEnumerable<KeyValuePair<string, string>> valueSourceMap,
            IMultiScriptEngine multiScriptEngine) {
            foreach (var (valueName, namespaceName) in valueSourceMap) {
                var multiNamespace = multiScriptEngine.GetNamespace(namespaceName);
                var exportableValue = v8ScriptEngine.Global.GetProperty(valueName);
                // Each value is read from the engine's global property of the same name and stored
                // in the namespace it came from.
                multiNamespace.SetValue(valueName, exportableValue, false);
            }
        }
    }
}
