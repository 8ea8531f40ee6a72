/*
 * Collects types in an ordered list and exposes them to a V8ScriptEngine when
 * ConfigureV8ScriptEngine is called, by passing each one to AddHostType. Additions reject a type
 * already present and removals reject one that is absent, both with ArgumentException, so the list
 * never holds duplicates. AddLinq chains AddType for 37 types, 36 JsLinq extension classes then
 * System.Linq.Enumerable; it is not atomic, so if any of them is already registered it throws at
 * that type while those before it stay added, and a second AddLinq call throws at the first one.
 * Registrations made after configuring an engine do not reach that engine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.ClearScript.V8;
using Multi.Scripting.Types.JsLinqExtensions;
namespace Multi.Scripting.Services
{
    /// <inheritdoc cref="IMultiTypeRegistry" />
    public class TypeRegistry : IMultiTypeRegistry
    {
        /// <summary>
        /// Insertion order is the order types are added to an engine; lookups use List.Contains, a
        /// linear scan with Type equality, so typeof(List&lt;int&gt;) and typeof(List&lt;&gt;)
        /// count as different entries.
        /// </summary>
        private readonly List<Type> registeredTypes = new();

        /// <inheritdoc />
        public TypeRegistry AddLinq()
            => AddType(typeof(JsLinqAggregateExtensions))
                .AddType(typeof(JsLinqAllExtensions))
                .AddType(typeof(JsLinqAnyExtensions))
                .AddType(typeof(JsLinqAverageExtensions))
                .AddType(typeof(JsLinqCountExtensions))
                .AddType(typeof(JsLinqDistinctByExtensions))
                .AddType(typeof(JsLinqExceptByExtensions))
                .AddType(typeof(JsLinqFirstExtensions))
                .AddType(typeof(JsLinqFirstOrDefaultExtensions))
                .AddType(typeof(JsLinqGroupByExtensions))
                .AddType(typeof(JsLinqGroupJoinExtensions))
                .AddType(typeof(JsLinqIntersectByExtensions))
                .AddType(typeof(JsLinqJoinExtensions))
                .AddType(typeof(JsLinqLastExtensions))
                .AddType(typeof(JsLinqLastOrDefaultExtensions))
                .AddType(typeof(JsLinqLongCountExtensions))
                .AddType(typeof(JsLinqMaxByExtensions))
                .AddType(typeof(JsLinqMaxExtensions))
                .AddType(typeof(JsLinqMinByExtensions))
                .AddType(typeof(JsLinqMinExtensions))
                .AddType(typeof(JsLinqOrderByDescendingExtensions))
                .AddType(typeof(JsLinqOrderByExtensions))
                .AddType(typeof(JsLinqSelectExtensions))
                .AddType(typeof(JsLinqSelectManyExtensions))
                .AddType(typeof(JsLinqSingleExtensions))
                .AddType(typeof(JsLinqSingleOrDefaultExtensions))
                .AddType(typeof(JsLinqSkipWhileExtensions))
                .AddType(typeof(JsLinqSumExtensions))
                .AddType(typeof(JsLinqTakeWhileExtensions))
                .AddType(typeof(JsLinqThenByDescendingExtensions))
                .AddType(typeof(JsLinqThenByExtensions))
                .AddType(typeof(JsLinqToDictionaryExtensions))
                .AddType(typeof(JsLinqToLookupExtensions))
                .AddType(typeof(JsLinqUnionByExtensions))
                .AddType(typeof(JsLinqWhereExtensions))
                .AddType(typeof(JsLinqZipExtensions))
                .AddType(typeof(Enumerable));

        /// <inheritdoc />
        public TypeRegistry AddType<T>()
        {
            var type = typeof(T);

            // The duplicate check runs before Add so a rejected call leaves the list unchanged.
            if (registeredTypes.Contains(type))
            {
                throw new ArgumentException($"Type \"{type}\" is already registered.");
            }

            registeredTypes.Add(type);

            return this;
        }

        /// <inheritdoc />
        public TypeRegistry AddType(Type type)
        {
            if (registeredTypes.Contains(type))
            {
                throw new ArgumentException($"Type \"{type}\" is already registered.");
            }

            registeredTypes.Add(type);

            return this;
        }

        /// <inheritdoc />
        public void ConfigureV8ScriptEngine(V8ScriptEngine engine)
        {
            // Only this engine is affected; each engine created by EngineConfiguration needs its
            // own call, for example through its configuration callback.
            foreach (var type in registeredTypes)
            {
                engine.AddHostType(type);
            }
        }

        /// <inheritdoc />
        public bool ContainsType<T>()
        {
            // Same linear lookup as the Type overload, with T resolved at compile time.
            return registeredTypes.Contains(typeof(T));
        }

        /// <inheritdoc />
        public bool ContainsType(Type type) =>
            registeredTypes.Contains(type);

        /// <inheritdoc />
        public TypeRegistry RemoveType<T>()
        {
            var type = typeof(T);

            // Checked first because List.Remove would otherwise return false silently for an
            // unregistered type; the generic overload keeps the same rule as RemoveType(Type).
            if (!registeredTypes.Contains(type))
            {
                throw new ArgumentException($"Type \"{type}\" is not registered.");
            }

            registeredTypes.Remove(type);

            return this;
        }

        /// <inheritdoc />
        public TypeRegistry RemoveType(Type type)
        {
            if (!registeredTypes.Contains(type))
            {
                throw new ArgumentException($"Type \"{type}\" is not registered.");
            }

            // Remove deletes the first matching entry, which is the only one since adds reject
            // duplicates.
            registeredTypes.Remove(type);

            return this;
        }

        /// <summary>
        /// The explicit interface members forward to the public ones so callers holding the class
        /// get TypeRegistry back for chaining, and callers holding the interface get IMultiTypeRegistry.
        /// </summary>
        IMultiTypeRegistry IMultiTypeRegistry.AddLinq() => AddLinq();

        IMultiTypeRegistry IMultiTypeRegistry.AddType<T>() => AddType<T>();

        IMultiTypeRegistry IMultiTypeRegistry.AddType(Type type) => AddType(type);

        IMultiTypeRegistry IMultiTypeRegistry.RemoveType<T>() => RemoveType<T>();

        IMultiTypeRegistry IMultiTypeRegistry.RemoveType(Type type) => RemoveType(type);
    }
}
