/*
 * Holds script code, optionally paired with ClearScript document info, and runs it on a V8 engine
 * supplied at call time. Execute picks the document-aware engine overload only when document info
 * was given to the constructor.
 */
using Microsoft.ClearScript;
using Microsoft.ClearScript.V8;

namespace Multi.Scripting.Dto
{
    public class V8ScriptEngineSetupScript
    {
        public V8ScriptEngineSetupScript(string code)
        {
            Code = code;
        }

        public V8ScriptEngineSetupScript(DocumentInfo documentInfo, string code)
        {
            DocumentInfo = documentInfo;
            Code = code;
        }

        public DocumentInfo? DocumentInfo { get; }
        public string Code { get; }

        public void Execute(V8ScriptEngine v8ScriptEngine)
        {
            // DocumentInfo is a nullable struct, so .Value unwraps it here.
            if (DocumentInfo is not null)
            {
                v8ScriptEngine.Execute(DocumentInfo.Value, Code);
            }
            else
            {
                v8ScriptEngine.Execute(Code);
            }
        }
    }
}
