using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;

namespace Multi.Scripting.Services.Comparers {
    /// <summary>
    /// Compares two objects through either strict or non-strict equality comparison implemented by Javascript.
    /// </summary>
    /// <typeparam name="T">The object type to compare.</typeparam>
    [PublicAPI]
    public class JsEqualityComparer<T> : IEqualityComparer<T> {
        /// <summary>
        /// The comparison runs in a JavaScript evaluation with x and y bound as variables, so ==
        /// applies JavaScript type coercion and === does not.
        /// </summary>
        const string STRICT_COMPARISON = "x === y";
        const string NON_STRICT_COMPARISON = "x == y";

        string comparison => IsStrict ? STRICT_COMPARISON : NON_STRICT_COMPARISON;

        public bool IsStrict { get; }

        public JsEqualityComparer(bool isStrict) => IsStrict = isStrict;

        /// <inheritdoc cref="IEqualityComparer{T}.Equals(T, T)"/>
        public bool Equals(T? x, T? y) {
            var vars = new Dictionary<string, object?>() {
                { "x", x },
                { "y", y },
            };
            return Evaluatable.EvaluateAsClearscript<bool>(comparison, vars);
        }

        /// <inheritdoc cref="IEqualityComparer{T}.GetHashCode"/>
        // Non-strict comparison coerces across types (1 == "1"), so there every value shares one hash code.
        public int GetHashCode([DisallowNull] T obj) => IsStrict ? obj.GetHashCode() : 0;
    }
}
