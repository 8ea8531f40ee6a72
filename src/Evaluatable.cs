using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.Annotations;
using Microsoft.ClearScript;
using Microsoft.ClearScript.V8;

namespace Multi.Scripting;

/// <summary>
/// Extension methods of strings representing something evaluatable.
/// </summary>
[PublicAPI]
public static class Evaluatable
{
    /// <summary>
    /// Evaluates the Clearscript code as a Clearscript object.
    ///
    /// Do not wrap any JavaScript code inside functions.
    /// </summary>
    /// <param name="code">
    /// The Clearscript (valid JS subset) code to evaluate.
    /// </param>
    /// <param name="parameter">
    /// The name of the global entry.
    /// </param>
    /// <param name="argument">
    /// The value of the global entry.
    /// </param>
    /// <returns>
    /// The evaluated value.
    /// </returns>
    public static object EvaluateAsClearscript(this string code, string parameter, object argument) =>
        code.EvaluateAsClearscript(KeyValuePair.Create(parameter, argument));

    /// <summary>
    /// Evaluates the Clearscript code as a Clearscript object.
    ///
    /// Do not wrap any JavaScript code inside functions.
    /// </summary>
    /// <param name="code">
    /// The Clearscript (valid JS subset) code to evaluate.
    /// </param>
    /// <param name="paramArgPairs">
    /// The KeyValuePairs of parameter and argument.
    /// </param>
    /// <returns>
    /// The evaluated value.
    /// </returns>
    public static object EvaluateAsClearscript(this string code, params KeyValuePair<string, object>[] paramArgPairs) =>
        code.EvaluateAsClearscript(paramArgPairs as IEnumerable<KeyValuePair<string, object>>);

    /// <summary>
    /// Evaluates the Clearscript code as a Clearscript object.
    ///
    /// Do not wrap any JavaScript code inside functions.
    /// </summary>
    /// <param name="code">
    /// The Clearscript (valid JS subset) code to evaluate.
    /// </param>
    /// <param name="paramArgPairs">
    /// The KeyValuePairs of parameter and argument.
    /// </param>
    /// <returns>
    /// The evaluated value.
    /// </returns>
    public static object EvaluateAsClearscript(this string code, IEnumerable<KeyValuePair<string, object>> paramArgPairs)
    {
        // A fresh engine is created per call, so nothing defined by the code survives between
        // calls. It is disposed on return unless the result is a script object, which keeps its
        // engine usable until both are collected.
        var engine = new V8ScriptEngine();
        object? result = null;

        try
        {
            // Each pair becomes a global of the same name; a later pair with a name already added
            // replaces the earlier one, and an empty sequence leaves the script with only the
            // built-in globals.
            foreach (var (parameter, argument) in paramArgPairs)
                engine.Global.SetProperty(parameter, argument);

            return result = engine.Evaluate(code);
        }
        finally
        {
            if (result is not ScriptObject)
                engine.Dispose();
        }
    }

    /// <summary>
    /// Evaluates the Clearscript code as a Clearscript object.
    ///
    /// Do not wrap any JavaScript code inside functions.
    /// </summary>
    /// <param name="code">
    /// The Clearscript (valid JS subset) code to evaluate.
    /// </param>
    /// <param name="parameter">
    /// The name of the global entry.
    /// </param>
    /// <param name="argument">
    /// The value of the global entry.
    /// </param>
    /// <typeparam name="T">
    /// The expected return type.
    /// </typeparam>
    /// <returns>
    /// The evaluated value.
    /// </returns>
    public static T EvaluateAsClearscript<T>(this string code, string parameter, object argument) =>
        code.EvaluateAsClearscript<T>(KeyValuePair.Create(parameter, argument));

    /// <summary>
    /// Evaluates the Clearscript code as a Clearscript object.
    ///
    /// Do not wrap any JavaScript code inside functions.
    /// </summary>
    /// <param name="code">
    /// The Clearscript (valid JS subset) code to evaluate.
    /// </param>
    /// <param name="paramArgPairs">
    /// The KeyValuePairs of parameter and argument.
    /// </param>
    /// <typeparam name="T">
    /// The expected return type.
    /// </typeparam>
    /// <returns>
    /// The evaluated value.
    /// </returns>
    public static T EvaluateAsClearscript<T>(this string code, params KeyValuePair<string, object>[] paramArgPairs) =>
        code.EvaluateAsClearscript<T>(paramArgPairs as IEnumerable<KeyValuePair<string, object>>);

    /// <summary>
    /// Evaluates the Clearscript code as a Clearscript object.
    ///
    /// Do not wrap any JavaScript code inside functions.
    /// </summary>
    /// <param name="code">
    /// The Clearscript (valid JS subset) code to evaluate.
    /// </param>
    /// <param name="paramArgPairs">
    /// The KeyValuePairs of parameter and argument.
    /// </param>
    /// <typeparam name="T">
    /// The expected return type.
    /// </typeparam>
    /// <returns>
    /// The evaluated value.
    /// </returns>
    public static T EvaluateAsClearscript<T>(this string code, IEnumerable<KeyValuePair<string, object>> paramArgPairs)
    {
        // Same per-call engine lifetime as the untyped overload: nothing from a previous
        // evaluation is visible here, and a script object result keeps its engine.
        var engine = new V8ScriptEngine();
        object? result = null;

        try
        {
            // Registration order matters only for duplicate names, where the last pair wins.
            foreach (var (parameter, argument) in paramArgPairs)
                engine.Global.SetProperty(parameter, argument);

            // A direct cast, not a conversion: if the script value is not already of type T, an
            // InvalidCastException is thrown, and a null result cast to a value type throws as well.
            return (T)(result = engine.Evaluate(code));
        }
        finally
        {
            if (result is not ScriptObject)
                engine.Dispose();
        }
    }

    /// <summary>
    /// Evaluates the Clearscript code as a Clearscript object asynchronously.
    ///
    /// Do not wrap any JavaScript code inside functions.
    /// </summary>
    /// <param name="code">
    /// The Clearscript (valid JS subset) code to evaluate.
    /// </param>
    /// <param name="parameter">
    /// The name of the global entry.
    /// </param>
    /// <param name="argument">
    /// The value of the global entry.
    /// </param>
    /// <returns>
    /// The evaluated value in an asynchronous task wrapper.
    /// </returns>
    public static Task<object> EvaluateAsClearscriptAsync(this string code, string parameter, object argument) =>
        code.EvaluateAsClearscriptAsync(KeyValuePair.Create(parameter, argument));

    /// <summary>
    /// Evaluates the Clearscript code as a Clearscript object asynchronously.
    ///
    /// Do not wrap any JavaScript code inside functions.
    /// </summary>
    /// <param name="code">
    /// The Clearscript (valid JS subset) code to evaluate.
    /// </param>
    /// <param name="paramArgPairs">
    /// The KeyValuePairs of parameter and argument.
    /// </param>
    /// <returns>
    /// The evaluated value in an asynchronous task wrapper.
    /// </returns>
    public static Task<object> EvaluateAsClearscriptAsync(this string code, params KeyValuePair<string, object>[] paramArgPairs) =>
        code.EvaluateAsClearscriptAsync(paramArgPairs as IEnumerable<KeyValuePair<string, object>>);

    /// <summary>
    /// Evaluates the Clearscript code as a Clearscript object asynchronously.
    ///
    /// Do not wrap any JavaScript code inside functions.
    /// </summary>
    /// <param name="code">
    /// The Clearscript (valid JS subset) code to evaluate.
    /// </param>
    /// <param name="paramArgPairs">
    /// The KeyValuePairs of parameter and argument.
    /// </param>
    /// <returns>
    /// The evaluated value in an asynchronous task wrapper.
    /// </returns>
    public static Task<object> EvaluateAsClearscriptAsync(this string code, IEnumerable<KeyValuePair<string, object>> paramArgPairs) =>
        Task.Run(() => code.EvaluateAsClearscript(paramArgPairs));

    /// <summary>
    /// Evaluates the Clearscript code as a Clearscript object asynchronously.
    ///
    /// Do not wrap any JavaScript code inside functions.
    /// </summary>
    /// <param name="code">
    /// The Clearscript (valid JS subset) code to evaluate.
    /// </param>
    /// <param name="parameter">
    /// The name of the global entry.
    /// </param>
    /// <param name="argument">
    /// The value of the global entry.
    /// </param>
    /// <typeparam name="T">
    /// The expected return type.
    /// </typeparam>
    /// <returns>
    /// The evaluated value in an asynchronous task wrapper.
    /// </returns>
    public static Task<T> EvaluateAsClearscriptAsync<T>(this string code, string parameter, object argument) =>
        code.EvaluateAsClearscriptAsync<T>(KeyValuePair.Create(parameter, argument));

    /// <summary>
    /// Evaluates the Clearscript code as a Clearscript object asynchronously.
    ///
    /// Do not wrap any JavaScript code inside functions.
    /// </summary>
    /// <param name="code">
    /// The Clearscript (valid JS subset) code to evaluate.
    /// </param>
    /// <param name="paramArgPairs">
    /// The KeyValuePairs of parameter and argument.
    /// </param>
    /// <typeparam name="T">
    /// The expected return type.
    /// </typeparam>
    /// <returns>
    /// The evaluated value in an asynchronous task wrapper.
    /// </returns>
    public static Task<T> EvaluateAsClearscriptAsync<T>(this string code, params KeyValuePair<string, object>[] paramArgPairs) =>
        code.EvaluateAsClearscriptAsync<T>(paramArgPairs as IEnumerable<KeyValuePair<string, object>>);

    /// <summary>
    /// Evaluates the Clearscript code as a Clearscript object asynchronously.
    ///
    /// Do not wrap any JavaScript code inside functions.
    /// </summary>
    /// <param name="code">
    /// The Clearscript (valid JS subset) code to evaluate.
    /// </param>
    /// <param name="paramArgPairs">
    /// The KeyValuePairs of parameter and argument.
    /// </param>
    /// <typeparam name="T">
    /// The expected return type.
    /// </typeparam>
    /// <returns>
    /// The evaluated value in an asynchronous task wrapper.
    /// </returns>
    public static Task<T> EvaluateAsClearscriptAsync<T>(this string code, IEnumerable<KeyValuePair<string, object>> paramArgPairs) =>
        Task.Run(() => code.EvaluateAsClearscript<T>(paramArgPairs));
}
