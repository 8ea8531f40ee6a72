/*
 * Builds ClearScript V8ScriptEngine instances from a fixed set of optional settings chosen at
 * construction: runtime constraints, engine flags, a debug port and a callback run on each new
 * engine. Each constructor overload fills only the fields for its own parameters and leaves the
 * rest null. CreateEngine first picks a V8ScriptEngine constructor based on which fields are set,
 * then hands the new engine to the callback, so the callback always sees a fully built engine.
 * Because the fields are readonly, one instance can create any number of engines with identical
 * settings.
 */
using System;
using Microsoft.ClearScript.V8;

namespace Multi.Scripting.Services
{
    /// <inheritdoc cref="IV8ScriptEngineConfiguration" />
    public class EngineConfiguration : IV8ScriptEngineConfiguration
    {
        /// <summary>
        /// Run by CreateEngine on every engine it returns, after construction; when null the step
        /// is skipped. A method such as TypeRegistry.ConfigureV8ScriptEngine fits this signature
        /// and can be passed here.
        /// </summary>
        private readonly Action<V8ScriptEngine>? configurationAction;
        /// <summary>
        /// Each optional field left null selects a shorter engine constructor in instantiateEngine;
        /// nothing here checks the values themselves.
        /// </summary>
        private readonly V8RuntimeConstraints? runtimeConstraints;
        private readonly V8ScriptEngineFlags? scriptEngineFlags;
        /// <summary>
        /// Passed to an engine only together with scriptEngineFlags; for example flags plus port
        /// 9222 without constraints yields new V8ScriptEngine(name, flags, 9222).
        /// </summary>
        private readonly int? debugPort;

        /// <summary>
        /// Leaves every setting null, so CreateEngine produces a plain new V8ScriptEngine(name)
        /// with no callback.
        /// </summary>
        public EngineConfiguration() { }

        public EngineConfiguration(V8RuntimeConstraints runtimeConstraints)
            => this.runtimeConstraints = runtimeConstraints;

        public EngineConfiguration(V8ScriptEngineFlags scriptEngineFlags)
            => this.scriptEngineFlags = scriptEngineFlags;

        public EngineConfiguration(Action<V8ScriptEngine> configurationAction)
            => this.configurationAction = configurationAction;

        public EngineConfiguration(V8RuntimeConstraints runtimeConstraints, V8ScriptEngineFlags scriptEngineFlags)
        {
            this.runtimeConstraints = runtimeConstraints;
            this.scriptEngineFlags = scriptEngineFlags;
        }

        /// <summary>
        /// The debug port stored here is never used, because instantiateEngine only passes a port
        /// when flags are also set.
        /// </summary>
        public EngineConfiguration(V8RuntimeConstraints runtimeConstraints, int debugPort)
        {
            this.runtimeConstraints = runtimeConstraints;
            this.debugPort = debugPort;
        }

        public EngineConfiguration(V8ScriptEngineFlags scriptEngineFlags, int debugPort)
        {
            this.scriptEngineFlags = scriptEngineFlags;
            this.debugPort = debugPort;
        }

        public EngineConfiguration(V8RuntimeConstraints runtimeConstraints, Action<V8ScriptEngine> configurationAction)
        {
            this.runtimeConstraints = runtimeConstraints;
            this.configurationAction = configurationAction;
        }

        public EngineConfiguration(V8ScriptEngineFlags scriptEngineFlags, Action<V8ScriptEngine> configurationAction)
        {
            this.scriptEngineFlags = scriptEngineFlags;
            this.configurationAction = configurationAction;
        }

        public EngineConfiguration(V8RuntimeConstraints runtimeConstraints, V8ScriptEngineFlags scriptEngineFlags,
            int debugPort)
        {
            this.runtimeConstraints = runtimeConstraints;
            this.scriptEngineFlags = scriptEngineFlags;
            this.debugPort = debugPort;
        }

        public EngineConfiguration(V8RuntimeConstraints runtimeConstraints, V8ScriptEngineFlags scriptEngineFlags,
            Action<V8ScriptEngine> configurationAction)
        {
            this.runtimeConstraints = runtimeConstraints;
            this.scriptEngineFlags = scriptEngineFlags;
            this.configurationAction = configurationAction;
        }

        public EngineConfiguration(V8RuntimeConstraints runtimeConstraints, int debugPort,
            Action<V8ScriptEngine> configurationAction)
        {
            this.runtimeConstraints = runtimeConstraints;
            this.debugPort = debugPort;
            this.configurationAction = configurationAction;
        }

        public EngineConfiguration(V8ScriptEngineFlags scriptEngineFlags, int debugPort,
            Action<V8ScriptEngine> configurationAction)
        {
            this.scriptEngineFlags = scriptEngineFlags;
            this.debugPort = debugPort;
            this.configurationAction = configurationAction;
        }

        public EngineConfiguration(V8RuntimeConstraints runtimeConstraints, V8ScriptEngineFlags scriptEngineFlags,
            int debugPort, Action<V8ScriptEngine> configurationAction)
        {
            this.runtimeConstraints = runtimeConstraints;
            this.scriptEngineFlags = scriptEngineFlags;
            this.debugPort = debugPort;
            this.configurationAction = configurationAction;
        }

        /// <inheritdoc />
        public V8ScriptEngine CreateEngine(string name)
        {
            // Construction must come first so the callback receives a finished engine; the caller
            // owns the returned engine, including disposing it, since nothing here keeps a
            // reference.
            V8ScriptEngine engine = instantiateEngine(name);
            configurationAction?.Invoke(engine);
            return engine;
        }

        private V8ScriptEngine instantiateEngine(string name)
        {
            // Checks run in the order constraints, flags, port; a present constraint object
            // narrows the choice to the three constructors that take it, and with constraints but
            // no flags only the name and constraints are passed.
            if (runtimeConstraints != null)
            {
                if (scriptEngineFlags != null)
                {
                    if (debugPort != null)
                    {
                        return new V8ScriptEngine(name, runtimeConstraints, scriptEngineFlags.Value, debugPort.Value);
                    }

                    return new V8ScriptEngine(name, runtimeConstraints, scriptEngineFlags.Value);
                }

                return new V8ScriptEngine(name, runtimeConstraints);
            }

            // Reached only when runtimeConstraints is null; the flags and the optional port are
            // passed without constraints.
            if (scriptEngineFlags != null)
            {
                if (debugPort != null)
                {
                    return new V8ScriptEngine(name, scriptEngineFlags.Value, debugPort.Value);
                }

                return new V8ScriptEngine(name, scriptEngineFlags.Value);
            }

            // Fallback when neither constraints nor flags are set, which covers the parameterless
            // constructor and the one taking only a callback.
            return new V8ScriptEngine(name);
        }
    }
}
