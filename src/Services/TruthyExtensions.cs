using JetBrains.Annotations;

namespace Multi.Scripting.Services {
    /// <summary>
    /// A set of methods used for syntax sugar relating to syntaxes that are found within <see cref="V8ScriptEngine"/>s.
    /// </summary>
    [PublicAPI]
    public static partial class TruthyExtensions {
        /// <summary>
        /// Determines if the given object is truthy, considered 'not falsey'. See more in <see cref="IsFalsey{T}"/>.
        /// </summary>
        /// <param name="value">The object to check.</param>
        /// <typeparam name="T">The <see cref="System.Type"/> of the object.</typeparam>
        /// <returns>True if the object is 'not falsey', false if the object is considered 'falsey'.</returns>
        public static bool IsTruthy<T>(this T value) => !value.IsFalsey();
    }
}
