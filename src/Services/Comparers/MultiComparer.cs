using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;

namespace Multi.Scripting.Services.Comparers {
    /// <summary>
    /// Provides a wrapping function to wrap an instance to be a <see cref="IMultiComparer{TInner,TOuter}"/> for use with <see cref="V8ScriptEngine"/>s.
    /// </summary>
    [PublicAPI]
    public static class MultiComparer {
        /// <summary>
        /// Wraps an <see cref="IComparer{T}"/> into a <see cref="IMultiComparer{TInner,TOuter}"/> or returns the instance if already wrapped.
        /// </summary>
        /// <param name="comparer">The comparer instance to be wrapped.</param>
        /// <typeparam name="TInner">The wrapped compare target type.</typeparam>
        /// <returns>A subtype of <see cref="MultiComparer{TInner,Object}"/> or the instance if already wrapped.</returns>
        [return: NotNullIfNotNull("comparer")]
        public static IComparer<object>? Wrap<TInner>(this IComparer<TInner>? comparer) =>
            Wrap<TInner, object>(comparer);

        /// <summary>
        /// Wraps an <see cref="IComparer{T}"/> into a <see cref="IMultiComparer{TInner,TOuter}"/> or returns the instance if already wrapped.
        /// </summary>
        /// <param name="comparer">The comparer instance to be wrapped.</param>
        /// <typeparam name="TInner">The wrapped compare target type.</typeparam>
        /// <typeparam name="TOuter">The visible compare target type.</typeparam>
        /// <returns>A subtype of <see cref="MultiComparer{TInner,TOuter}"/> or the instance if already wrapped.</returns>
        [return: NotNullIfNotNull("comparer")]
        public static IComparer<TOuter>? Wrap<TInner, TOuter>(this IComparer<TInner>? comparer) =>
            comparer is IComparer<TOuter> outerComparer
                ? outerComparer
                : comparer is MultiComparer<TInner, TOuter> multiComparer
                    ? multiComparer
                    : comparer is null
                        ? null
                        : new MultiComparer<TInner, TOuter>(comparer);
    }

    /// <summary>
    /// Compares two objects, using the state the wrapped <see cref="IComparer{T}"/> is in.<br />
    /// You can give instances of that class directly to methods such as <see cref="ISet{T}.UnionWith"/> or data sources which use compare functionality.
    /// </summary>
    /// <typeparam name="TInner">The wrapped compare target type.</typeparam>
    /// <typeparam name="TOuter">The visible compare target type.</typeparam>
    [PublicAPI]
    public class MultiComparer<TInner, TOuter>
        : IMultiComparer<TInner, TOuter>,
            IComparer<TOuter> {
        /// <summary>
        /// Creates a multi-language compatible instance of <see cref="MultiComparer{TInner,TOuter}"/>.
        /// </summary>
        /// <param name="comparer">The comparer instance to be wrapped.</param>
        public MultiComparer(IComparer<TInner> comparer) => InnerComparer = comparer;

        public IComparer<TInner> InnerComparer { get; }

        /// <inheritdoc cref="IComparer{T}.Compare" />
        public int Compare(TOuter x, TOuter y) {
            // When TInner is bool, each side is turned into its truthiness first, so any object
            // can be compared as a boolean. Otherwise the cast to TInner throws
            // InvalidCastException for incompatible objects.
            var xc = (TInner)cast(x);
            var yc = (TInner)cast(y);
            return InnerComparer.Compare(xc, yc);
        }

        [return: NotNullIfNotNull("value")]
        static object? cast(TOuter value) {
            // Null is passed through. When TInner is a non-nullable value type, unboxing null into
            // TInner throws NullReferenceException in Compare.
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
