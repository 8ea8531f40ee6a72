using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Microsoft.ClearScript;
using Microsoft.ClearScript.JavaScript;
using Microsoft.ClearScript.V8;
using Multi.Scripting.Types;

namespace Multi.Scripting.Services {
    /// <summary>
    /// Provides functions to register types to be used by instances of <see cref="V8ScriptEngine"/> that are created by classes that implement from <see cref="IMultiScriptEngine"/>. This class is part of the default behavior of how those engines are initialized, via <see cref="IMultiScriptEngine.OnEngineCreation"/>.
    /// </summary>
    [PublicAPI]
    public class MultiTypeRegistry : IMultiTypeRegistry {
        /// <summary>
        /// Stores all registered <see cref="Type"/>s.
        /// </summary>
        private readonly List<Type> registeredTypes = new();

        /// <summary>
        /// Creates a new instance of the <see cref="MultiTypeRegistry"/> class.
        /// </summary>
        /// <remarks>
        /// The created instance contains by default all the types necessary for all intrinsic services that are available by default in every
        /// <see cref="V8ScriptEngine"/>, such as handling <see cref="Type"/>s, possessing <see cref="Scripting.Types.List"/> and <see cref="Scripting.Types.Dictionary"/> instances.
        /// </remarks>
        public MultiTypeRegistry() => addBaseTypes();

        /// <summary>
        /// Registers all registered types to the given <see cref="V8ScriptEngine"/>.
        /// </summary>
        /// <param name="engine">The <see cref="V8ScriptEngine"/> to register the types to.</param>
        public void ConfigureV8ScriptEngine(V8ScriptEngine engine) {
            // Types are added to the engine in the order they were registered.
            foreach (var registeredType in registeredTypes) {
                engine.AddHostType(registeredType);
            }
        }

        /// <summary>
        /// Determines if the given type is registered with this <see cref="IMultiTypeRegistry"/>.
        /// </summary>
        /// <typeparam name="T">The type to check.</typeparam>
        /// <returns>True if the type is registered, false otherwise.</returns>
        public bool ContainsType<T>() => ContainsType(typeof(T));

        /// <summary>
        /// Determines if the given type is registered with this <see cref="IMultiTypeRegistry"/>.
        /// </summary>
        /// <param name="type">The type to check.</param>
        /// <returns>True if the type is registered, false otherwise.</returns>
        public bool ContainsType(Type type) => registeredTypes.Contains(type);

        /// <summary>
        /// These explicit interface members forward to the public methods, so chained calls through
        /// the interface return the same instance as the concrete class calls.
        /// </summary>
        IMultiTypeRegistry IMultiTypeRegistry.AddLinq() => AddLinq();

        IMultiTypeRegistry IMultiTypeRegistry.AddType<T>() => AddType<T>();

        IMultiTypeRegistry IMultiTypeRegistry.AddType(Type type) => AddType(type);

        IMultiTypeRegistry IMultiTypeRegistry.RemoveType<T>() => RemoveType<T>();

        IMultiTypeRegistry IMultiTypeRegistry.RemoveType(Type type) => RemoveType(type);

        /// <summary>
        /// Adds all the types necessary to utilize the following libraries from their respective namespaces. Added namespaces are
        /// <see cref="System"/>.<see cref="System.Linq"/>, <see cref="Multi"/>.<see cref="Scripting"/>.<see cref="Scripting.Types"/> and within
        /// <see cref="Multi"/>.<see cref="Scripting"/>.<see cref="Scripting.Types"/>.<see cref="Scripting.Types.JsLinqExtensions"/> and
        /// <see cref="Scripting.Types.Query"/>.
        /// </summary>
        /// <returns>An <see cref="IMultiTypeRegistry"/> instance for further method chaining.</returns>
        public MultiTypeRegistry AddLinq() => AddType(typeof(Scripting.Types.JsLinqExtensions.JsLinqExtensions))
            .AddType(typeof(System.Linq.Enumerable))
            .AddType(typeof(Query));

        /// <summary>
        /// Adds a given <see cref="Type"/> command to be registered by the <see cref="IMultiTypeRegistry"/>.
        /// </summary>
        /// <typeparam name="T">The <see cref="Type"/> to be registered with the <see cref="IMultiTypeRegistry"/>.</typeparam>
        /// <exception cref="ArgumentException">The given type is already registered.</exception>
        /// <returns>An <see cref="IMultiTypeRegistry" /> instance for further method chaining.</returns>
        public MultiTypeRegistry AddType<T>() {
            var type = typeof(T);
            // Registration is unique per Type: adding the same type twice throws, which keeps each
            // host type added to the engine at most once.
            if (registeredTypes.Contains(type)) {
                throw new ArgumentException($"Type \"{type}\" is already registered.");
            }

            registeredTypes.Add(type);

            return this;
        }

        /// <summary>
        /// Adds a given <see cref="Type"/> command to be registered by the <see cref="IMultiTypeRegistry"/>.
        /// </summary>
        /// <param name="type">The <see cref="Type"/> to be registered with the <see cref="IMultiTypeRegistry"/>.</param>
        /// <exception cref="ArgumentException">The given type is already registered.</exception>
        /// <returns>An <see cref="IMultiTypeRegistry" /> instance for further method chaining.</returns>
        public MultiTypeRegistry AddType(Type type) {
            // This check is identical to the one in AddType<T>; keep the two overloads in step.
            if (registeredTypes.Contains(type)) {
                throw new ArgumentException($"Type \"{type}\" is already registered.");
            }

            registeredTypes.Add(type);

            return this;
        }

        /// <summary>
        /// Removes a given <see cref="Type"/> from this <see cref="IMultiTypeRegistry"/>.
        /// </summary>
        /// <typeparam name="T">The <see cref="Type"/> to be unregistered from the <see cref="IMultiTypeRegistry"/>.</typeparam>
        /// <exception cref="ArgumentException">The given <see cref="Type"/> is not registered.</exception>
        /// <returns>An <see cref="IMultiTypeRegistry" /> instance for further method chaining.</returns>
        public MultiTypeRegistry RemoveType<T>() => RemoveType(typeof(T));

        /// <summary>
        /// Removes a given <see cref="Type"/> from this <see cref="IMultiTypeRegistry"/>.
        /// </summary>
        /// <param name="type">The <see cref="Type"/> to be unregistered from the <see cref="IMultiTypeRegistry"/>.</param>
        /// <exception cref="ArgumentException">The given <see cref="Type"/> is not registered.</exception>
        /// <returns>An <see cref="IMultiTypeRegistry" /> instance for further method chaining.</returns>
        public MultiTypeRegistry RemoveType(Type type) {
            // Removing a type that is not registered throws instead of doing nothing, so removing
            // a base type twice is an error.
            if (!registeredTypes.Contains(type)) {
                throw new ArgumentException($"Type \"{type}\" is not registered.");
            }

            registeredTypes.Remove(type);

            return this;
        }

        /// <summary>
        /// Adds the often needed base types: <see cref="JavaScriptExtensions"/>, <see cref="DisposableExtensions"/>, <see cref="Empty"/>, <see cref="TruthyExtensions"/>, <see cref="EnumerableExtensions"/>, <see cref="List"/> and <see cref="Scripting.Types.Dictionary"/>.
        /// </summary>
        private void addBaseTypes() => AddType(typeof(JavaScriptExtensions))
            .AddType(typeof(DisposableExtensions))
            .AddType(typeof(Empty))
            .AddType(typeof(TruthyExtensions))
            .AddType(typeof(EnumerableExtensions))
            .AddType<List>()
            .AddType<Scripting.Types.Dictionary>();
    }
}
