using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;

namespace Multi.Scripting.Services.Comparers {
    /// <summary>
    /// Provides a wrapping function to wrap an instance to be a <see cref="IMultiEqualityComparer{TInner,TOuter}"/> for use with <see cref="V8ScriptEngine"/>s.
    /// </summary>
    [PublicAPI]
    public static class MultiEqualityComparer {
        /// <summary>
        /// Wraps an <see cref="IEqualityComparer{T}"/> into a <see cref="IMultiEqualityComparer{TInner,TOuter}"/> or returns the instance if already wrapped.
        /// </summary>
        /// <param name="comparer">The comparer instance to be wrapped.</param>
        /// <typeparam name="TInner">The wrapped compare target type.</typeparam>
        /// <returns>A subtype of <see cref="MultiEqualityComparer{TInner,Object}"/> or the instance if already wrapped.</returns>
        [return: NotNullIfNotNull("comparer")]
        public static MultiEqualityComparer<TInner, object>? Wrap<TInner>(
            this IEqualityComparer<TInner>? comparer
        ) => Wrap<TInner, object>(comparer);

        /// <summary>
        /// Wraps an <see cref="IEqualityComparer{T}"/> into a <see cref="IMultiEqualityComparer{TInner,TOuter}"/> or returns the instance if already wrapped.
        /// </summary>
        /// <param name="comparer">The comparer instance to be wrapped.</param>
        /// <typeparam name="TInner">The wrapped compare target type.</typeparam>
        /// <typeparam name="TOuter">The visible compare target type.</typeparam>
        /// <returns>A subtype of <see cref="MultiEqualityComparer{TInner,TOuter}"/> or the instance if already wrapped.</returns>
        [return: NotNullIfNotNull("comparer")]
        public static MultiEqualityComparer<TInner, TOuter>? Wrap<TInner, TOuter>(
            this IEqualityComparer<TInner>? comparer
        ) =>
            comparer is MultiEqualityComparer<TInner, TOuter> multiEqualityComparer
                ? multiEqualityComparer
                : comparer is null
                    ? null
                    : new MultiEqualityComparer<TInner, TOuter>(comparer);
    }

    /// <summary>
    /// Compares two objects equality.<br />
    /// You can give instances of that class directly to methods such as <see cref="ISet{T}.UnionWith"/> or data sources which use compare functionality.
    /// </summary>
    /// <typeparam name="TInner">The wrapped compare target type.</typeparam>
    /// <typeparam name="TOuter">The visible compare target type.</typeparam>
    [PublicAPI]
    public class MultiEqualityComparer<TInner, TOuter>
        : IMultiEqualityComparer<TInner, TOuter>,
            IEqualityComparer<TOuter> {
        /// <summary>
        /// Creates a multi-language compatible instance of <see cref="MultiEqualityComparer{TInner,TOuter}"/>.
        /// </summary>
        /// <param name="comparer">The comparer instance to be wrapped.</param>
        public MultiEqualityComparer(IEqualityComparer<TInner> comparer) =>
            InnerComparer = comparer;

        public IEqualityComparer<TInner> InnerComparer { get; }

        /// <inheritdoc cref="IEqualityComparer{T}.Equals(T, T)" />
        public bool Equals(TOuter x, TOuter y) {
            // Bool conversion through truthiness applies here exactly as in MultiComparer, so "a"
            // and 1 are equal when TInner is bool.
            var xc = (TInner)cast(x);
            var yc = (TInner)cast(y);
            return InnerComparer.Equals(xc, yc);
        }

        /// <inheritdoc cref="IEqualityComparer{T}.GetHashCode(T)" />
        public int GetHashCode([DisallowNull] TOuter obj) =>
            InnerComparer.GetHashCode((TInner)cast(obj));

        [return: NotNullIfNotNull("value")]
        static object? cast(TOuter value) {
            // Null inputs reach the inner comparer as default for reference types. Unboxing null
            // into a value-type TInner throws.
            if (value is null) {
                return null;
            }

            if (typeof(TInner) == typeof(bool)) {
                return value.IsTruthy();
            }

            return value;
        }
    }
}
