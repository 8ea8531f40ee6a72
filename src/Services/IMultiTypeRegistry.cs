using System;
using Microsoft.ClearScript.V8;

namespace Multi.Scripting.Services
{
    /// <summary>
    /// An object for registering access for further types.
    /// </summary>
    public interface IMultiTypeRegistry
    {
        /// <summary>
        /// Registers a type to be accessible from the scripts.
        /// </summary>
        /// <param name="type">The type to be registered.</param>
        /// <exception cref="ArgumentException">If the type is already registered.</exception>
        /// <returns>This instance.</returns>
        IMultiTypeRegistry AddType(Type type);

        /// <summary>
        /// Registers the generic linq type extensions to be accessible from the scripts.
        /// </summary>
        /// <exception cref="ArgumentException">If a type is already registered.</exception>
        /// <returns>This instance.</returns>
        IMultiTypeRegistry AddLinq();

        /// <summary>
        /// Registers a generic type to be accessible from the scripts.
        /// </summary>
        /// <typeparam name="T">The type to be registered.</typeparam>
        /// <exception cref="ArgumentException">If the type is already registered.</exception>
        /// <returns>This instance.</returns>
        IMultiTypeRegistry AddType<T>();

        /// <summary>
        /// Configures a <see cref="V8ScriptEngine" /> by setting the registered types as accessible from within it.
        /// </summary>
        /// <param name="engine">The engine to set the types to.</param>
        void ConfigureV8ScriptEngine(V8ScriptEngine engine);

        /// <summary>
        /// Checks whether the instance contains the specified type.
        /// </summary>
        /// <param name="type">The type to find.</param>
        /// <returns><see langword="true" /> if the instance contains the specified type, otherwise; <see langword="false" />.</returns>
        bool ContainsType(Type type);

        /// <summary>
        /// Checks whether the instance contains the specified generic type.
        /// </summary>
        /// <typeparam name="T">The type to find.</typeparam>
        /// <returns><see langword="true" /> if the instance contains the specified type, otherwise; <see langword="false" />.</returns>
        bool ContainsType<T>();

        /// <summary>
        /// Removes a type from the registry.
        /// </summary>
        /// <param name="type">The type to be removed.</param>
        /// <exception cref="ArgumentException">If the type isn't registered.</exception>
        /// <returns>This instance.</returns>
        IMultiTypeRegistry RemoveType(Type type);

        /// <summary>
        /// Removes a generic type from the registry.
        /// </summary>
        /// <typeparam name="T">The type to be removed.</typeparam>
        /// <exception cref="ArgumentException">If the type isn't registered.</exception>
        /// <returns>This instance.</returns>
        IMultiTypeRegistry RemoveType<T>();
    }
}
