using System;
using JetBrains.Annotations;
using Microsoft.ClearScript.V8;

namespace Multi.Scripting.Services {
    /// <summary>
    /// Provides a standard implementation of the <see cref="IV8ScriptEngineConfiguration"/> interface that offers several constructors to setup different variations from that interface requires.
    /// </summary>
    [PublicAPI]
    public class V8ScriptEngineConfiguration : IV8ScriptEngineConfiguration {
        /// <summary>
        /// The <see cref="Action"/> of <see cref="V8ScriptEngine"/> to run on the created instance within this class first method <see cref="CreateEngine"/>.
        /// </summary>
        readonly Action<V8ScriptEngine>? configurationAction;

        /// <summary>
        /// The port number to use for debugging purposes. Defaults to null.
        /// </summary>
        readonly int? debugPort;

        /// <summary>
        /// The constraints to use when creating the new instance of <see cref="V8ScriptEngine"/>.
        /// </summary>
        readonly V8RuntimeConstraints? runtimeConstraints;

        /// <summary>
        /// The flags of the new instance of <see cref="V8ScriptEngine"/>.
        /// </summary>
        readonly V8ScriptEngineFlags? scriptEngineFlags;

        /// <summary>
        /// Creates a new V8ScriptEngineConfiguration with an empty configuration, i.e. without passing in any configuration
        /// at all.
        /// </summary>
        public V8ScriptEngineConfiguration() { }

        /// <summary>
        /// Create a new instance using the given constraints.
        /// </summary>
        /// <param name="runtimeConstraints">The constraints to pass on to the <see cref="V8ScriptEngine"/> to create.</param>
        public V8ScriptEngineConfiguration(V8RuntimeConstraints runtimeConstraints) =>
            this.runtimeConstraints = runtimeConstraints;

        /// <summary>
        /// Create a new instance using the given flags.
        /// </summary>
        /// <param name="scriptEngineFlags">The flags to pass on to the <see cref="V8ScriptEngine"/> to create.</param>
        public V8ScriptEngineConfiguration(V8ScriptEngineFlags scriptEngineFlags) =>
            this.scriptEngineFlags = scriptEngineFlags;

        /// <summary>
        /// Create a new instance using the given <see cref="Action"/> to run on the created <see cref="V8ScriptEngine"/>.
        /// </summary>
        /// <param name="configurationAction">The <see cref="Action"/> of <see cref="V8ScriptEngine"/> to run on the created instance within this class first method <see cref="CreateEngine"/>.</param>
        public V8ScriptEngineConfiguration(Action<V8ScriptEngine> configurationAction) =>
            this.configurationAction = configurationAction;

        /// <summary>
        /// Create a new instance using the given constraints and flags.
        /// </summary>
        /// <param name="runtimeConstraints">The constraints to pass on to the <see cref="V8ScriptEngine"/> to create.</param>
        /// <param name="scriptEngineFlags">The flags to pass on to the <see cref="V8ScriptEngine"/> to create.</param>
        public V8ScriptEngineConfiguration(
            V8RuntimeConstraints runtimeConstraints,
            V8ScriptEngineFlags scriptEngineFlags
        ) {
            this.runtimeConstraints = runtimeConstraints;
            this.scriptEngineFlags = scriptEngineFlags;
        }

        /// <summary>
        /// Create a new instance using the given constraints and debug port.
        /// </summary>
        /// <param name="runtimeConstraints">The constraints to pass on to the <see cref="V8ScriptEngine"/> to create.</param>
        /// <param name="debugPort">The port number to use for debugging purposes.</param>
        public V8ScriptEngineConfiguration(V8RuntimeConstraints runtimeConstraints, int debugPort) {
            this.runtimeConstraints = runtimeConstraints;
            this.debugPort = debugPort;
        }

        /// <summary>
        /// Create a new instance using the given flags and debug port.
        /// </summary>
        /// <param name="scriptEngineFlags">The flags to pass on to the <see cref="V8ScriptEngine"/> to create.</param>
        /// <param name="debugPort">The port number to use for debugging purposes.</param>
        public V8ScriptEngineConfiguration(V8ScriptEngineFlags scriptEngineFlags, int debugPort) {
            this.scriptEngineFlags = scriptEngineFlags;
            this.debugPort = debugPort;
        }

        /// <summary>
        /// Create a new instance using the given constraints and <see cref="Action"/> to run on the created <see cref="V8ScriptEngine"/>.
        /// </summary>
        /// <param name="runtimeConstraints">The constraints to pass on to the <see cref="V8ScriptEngine"/> to create.</param>
        /// <param name="configurationAction">The <see cref="Action"/> of <see cref="V8ScriptEngine"/> to run on the created instance within this class first method <see cref="CreateEngine"/>.</param>
        public V8ScriptEngineConfiguration(
            V8RuntimeConstraints runtimeConstraints,
            Action<V8ScriptEngine> configurationAction
        ) {
            this.runtimeConstraints = runtimeConstraints;
            this.configurationAction = configurationAction;
        }

        /// <summary>
        /// Create a new instance using the given flags and <see cref="Action"/> to run on the created <see cref="V8ScriptEngine"/>.
        /// </summary>
        /// <param name="scriptEngineFlags">The flags to pass on to the <see cref="V8ScriptEngine"/> to create.</param>
        /// <param name="configurationAction">The <see cref="Action"/> of <see cref="V8ScriptEngine"/> to run on the created instance within this class first method <see cref="CreateEngine"/>.</param>
        public V8ScriptEngineConfiguration(
            V8ScriptEngineFlags scriptEngineFlags,
            Action<V8ScriptEngine> configurationAction
        ) {
            this.scriptEngineFlags = scriptEngineFlags;
            this.configurationAction = configurationAction;
        }

        /// <summary>
        /// Create a new instance using the given constraints, flags, and debug port.
        /// </summary>
        /// <param name="runtimeConstraints">The constraints to pass on to the <see cref="V8ScriptEngine"/> to create.</param>
        /// <param name="scriptEngineFlags">The flags to pass on to the <see cref="V8ScriptEngine"/> to create.</param>
        /// <param name="debugPort">The port number to use for debugging purposes.</param>
        public V8ScriptEngineConfiguration(
            V8RuntimeConstraints runtimeConstraints,
            V8ScriptEngineFlags scriptEngineFlags,
            int debugPort
        ) {
            this.runtimeConstraints = runtimeConstraints;
            this.scriptEngineFlags = scriptEngineFlags;
            this.debugPort = debugPort;
        }

        /// <summary>
        /// Create a new instance using the given constraints, flags, and <see cref="Action"/> to run on the created <see cref="V8ScriptEngine"/>.
        /// </summary>
        /// <param name="runtimeConstraints">The constraints to pass on to the <see cref="V8ScriptEngine"/> to create.</param>
        /// <param name="scriptEngineFlags">The flags to pass on to the <see cref="V8ScriptEngine"/> to create.</param>
        /// <param name="configurationAction">The <see cref="Action"/> of <see cref="V8ScriptEngine"/> to run on the created instance within this class first method <see cref="CreateEngine"/>.</param>
        public V8ScriptEngineConfiguration(
            V8RuntimeConstraints runtimeConstraints,
            V8ScriptEngineFlags scriptEngineFlags,
            Action<V8ScriptEngine> configurationAction
        ) {
            this.runtimeConstraints = runtimeConstraints;
            this.scriptEngineFlags = scriptEngineFlags;
            this.configurationAction = configurationAction;
        }

        /// <summary>
        /// Create a new instance using the given constraints, debug port, and <see cref="Action"/> to run on the created <see cref="V8ScriptEngine"/>.
        /// </summary>
        /// <param name="runtimeConstraints">The constraints to pass on to the <see cref="V8ScriptEngine"/> to create.</param>
        /// <param name="debugPort">The port number to use for debugging purposes.</param>
        /// <param name="configurationAction">The <see cref="Action"/> of <see cref="V8ScriptEngine"/> to run on the created instance within this class first method <see cref="CreateEngine"/>.</param>
        public V8ScriptEngineConfiguration(
            V8RuntimeConstraints runtimeConstraints,
            int debugPort,
            Action<V8ScriptEngine> configurationAction
        ) {
            this.runtimeConstraints = runtimeConstraints;
            this.debugPort = debugPort;
            this.configurationAction = configurationAction;
        }

        /// <summary>
        /// Create a new instance using the given flags, debug port, and <see cref="Action"/> to run on the created <see cref="V8ScriptEngine"/>.
        /// </summary>
        /// <param name="scriptEngineFlags">The flags to pass on to the <see cref="V8ScriptEngine"/> to create.</param>
        /// <param name="debugPort">The port number to use for debugging purposes.</param>
        /// <param name="configurationAction">The <see cref="Action"/> of <see cref="V8ScriptEngine"/> to run on the created instance within this class first method <see cref="CreateEngine"/>.</param>
        public V8ScriptEngineConfiguration(
            V8ScriptEngineFlags scriptEngineFlags,
            int debugPort,
            Action<V8ScriptEngine> configurationAction
        ) {
            this.scriptEngineFlags = scriptEngineFlags;
            this.debugPort = debugPort;
            this.configurationAction = configurationAction;
        }

        /// <summary>
        /// Create a new instance using the given constraints, flags, debug port, and <see cref="Action"/> to run on the created <see cref="V8ScriptEngine"/>.
        /// </summary>
        /// <param name="runtimeConstraints">The constraints to pass on to the <see cref="V8ScriptEngine"/> to create.</param>
        /// <param name="scriptEngineFlags">The flags to pass on to the <see cref="V8ScriptEngine"/> to create.</param>
        /// <param name="debugPort">The port number to use for debugging purposes.</param>
        /// <param name="configurationAction">The <see cref="Action"/> of <see cref="V8ScriptEngine"/> to run on the created instance within this class first method <see cref="CreateEngine"/>.</param>
        public V8ScriptEngineConfiguration(
            V8RuntimeConstraints runtimeConstraints,
            V8ScriptEngineFlags scriptEngineFlags,
            int debugPort,
            Action<V8ScriptEngine> configurationAction
        ) {
            this.runtimeConstraints = runtimeConstraints;
            this.scriptEngineFlags = scriptEngineFlags;
            this.debugPort = debugPort;
            this.configurationAction = configurationAction;
        }

        /// <inheritdoc />
        public V8ScriptEngine CreateEngine(string name) {
            // The configuration action runs after construction, on every engine this instance
            // creates. Any exception it throws comes out of CreateEngine, and the created engine
            // is not disposed.
            var engine = instantiateEngine(name);
            configurationAction?.Invoke(engine);
            return engine;
        }

        /// <summary>
        /// Generates a <see cref="V8ScriptEngine"/> depending on the current configuration.
        /// </summary>
        /// <param name="name">The <see cref="V8ScriptEngine"/> name to use.</param>
        /// <returns>The generated <see cref="V8ScriptEngine"/>.</returns>
        V8ScriptEngine instantiateEngine(string name) {
            // All eight null combinations of the three settings lead to a constructor call.
            // Whenever flags are null, debugPort is ignored.
            if (runtimeConstraints is not null) {
                // With runtimeConstraints
                if (scriptEngineFlags is not null) {
                    // With runtimeConstraints, scriptEngineFlags
                    if (debugPort is not null) {
                        // With runtimeConstraints, scriptEngineFlags, debugPort
                        return new V8ScriptEngine(
                            name,
                            runtimeConstraints,
                            scriptEngineFlags.Value,
                            debugPort.Value
                        );
                    } else {
                        // With runtimeConstraints, scriptEngineFlags, no debugPort
                        return new V8ScriptEngine(
                            name,
                            runtimeConstraints,
                            scriptEngineFlags.Value
                        );
                    }
                } else {
                    // With runtimeConstraints, no scriptEngineFlags
                    // Can't use debugPort without scriptEngineFlags (nor would the current method signature allow it)
                    // We end up with runtimeConstraints and optional name user input
                    return new V8ScriptEngine(name, runtimeConstraints);
                }
            } else {
                // Without runtimeConstraints
                if (scriptEngineFlags is not null) {
                    // Without runtimeConstraints, with scriptEngineFlags
                    if (debugPort is not null) {
                        // Without runtimeConstraints, with scriptEngineFlags, with debugPort
                        return new V8ScriptEngine(name, scriptEngineFlags.Value, debugPort.Value);
                    } else {
                        // Without runtimeConstraints, with scriptEngineFlags, without debugPort
                        return new V8ScriptEngine(name, scriptEngineFlags.Value);
                    }
                } else {
                    // Without runtimeConstraints, without scriptEngineFlags
                    // Can't use debugPort without scriptEngineFlags (nor would the current method signature allow it)
                    // We end up with supposedly an empty configuration with optional name user input
                    return new V8ScriptEngine(name);
                }
            }
        }
    }
}
