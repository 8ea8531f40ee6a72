using System;
using Microsoft.ClearScript;

namespace Multi.Scripting.Services {
    public static partial class TruthyExtensions {
        /// <summary>
        /// Determines if the given object is falsey by JavaScript rules: null, <see cref="Undefined"/>, false, a numeric zero, NaN and the empty string.
        /// </summary>
        /// <param name="value">The object to check.</param>
        /// <typeparam name="T">The <see cref="System.Type"/> of the object.</typeparam>
        /// <returns>True if the object is considered 'falsey', false otherwise.</returns>
        public static bool IsFalsey<T>(this T value) => value switch {
            null or Undefined or false or "" => true,
            double number => number == 0 || double.IsNaN(number),
            float number => number == 0 || float.IsNaN(number),
            sbyte or byte or short or ushort or int or uint or long or ulong or decimal => Convert.ToDecimal(value) == 0,
            _ => false
        };
    }
}
