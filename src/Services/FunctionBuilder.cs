/*
 * Turns a stored function into JavaScript declaration source by writing its name, its comma-joined
 * parameters and its code body verbatim between braces. For example, name "add", parameters ["a",
 * "b"] and code "return a + b;" give "function add(a, b) {", then the body line, then "}".
 */
using System.Text;
using Multi.Scripting.Dto;

namespace Multi.Scripting.Services {
    /// <summary>
    /// Builds JavaScript function definitions from <see cref="Function"/> objects.
    /// </summary>
    static class FunctionBuilder {
        internal static string BuildFunctionCode(
            this Function function,
            string functionName
        ) =>
            buildFunctionCode(functionName, function.Parameters, function.Code);

        private static string buildFunctionCode(
            string functionName,
            string[] parameters,
            string code
        ) {
            var functionCode = new StringBuilder();

            functionCode.Append($"function {functionName}(");
            functionCode.AppendJoin(", ", parameters);
            // An empty parameter array gives "()". The body goes on its own line, so a trailing
            // line comment in the code cannot swallow the closing brace.
            functionCode.AppendLine(") {");
            functionCode.AppendLine(code);
            functionCode.Append('}');

            return functionCode.ToString();
        }
    }
}
