/*
 * Rejects a name that is on the prohibited list or is not an ASCII identifier, by throwing
 * InvalidNamingException. The prohibited TEMP name is the scratch global that engine import uses.
 */
using Multi.Scripting.Error;
using System.Linq;
using System.Text.RegularExpressions;

namespace Multi.Scripting.Services {
    static class NamingValidator {
        public const string TEMP = "__temp__";
        static readonly string[] prohibitedNames = { TEMP };

        /// <summary>
        /// With the ECMAScript option, \w matches only [a-zA-Z0-9_], so "_a1" passes while "1a"
        /// fails.
        /// </summary>
        const string PATTERN = @"^[a-zA-Z_]\w*$";

        public static void Check(string name) {
            if (prohibitedNames.Contains(name)) {
                throw new InvalidNamingException($@"""{name}"" is prohibited.");
            }
            if (!Regex.IsMatch(name, PATTERN, RegexOptions.ECMAScript)) {
                throw new InvalidNamingException($@"""{name}"" does not match naming pattern ""{PATTERN}"".");
            }
        }
    }
}
