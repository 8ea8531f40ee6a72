using Microsoft.ClearScript.V8;

namespace Multi.Scripting.Services
{
    /// <summary>
    /// A factory class for configuring and creating new script engines.
    /// </summary>
    public interface IV8ScriptEngineConfiguration
    {
        /// <summary>
        /// Creates a new script engine with a specified name and the configuration.
        /// </summary>
        /// <param name="name">The name of the engine to create.</param>
        /// <returns>The newly created and configured engine.</returns>
        V8ScriptEngine CreateEngine(string name);
    }
}
