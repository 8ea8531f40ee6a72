using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Annotations;
using Microsoft.ClearScript.V8;
using Multi.Scripting.Error;

namespace Multi.Scripting;

/// <summary>
/// This container retains a script handler to allow a stepwise, conserved interaction in the style of continuation.
/// </summary>
[PublicAPI]
public class MultiContinuation : IDisposable
{
    /// <summary>
    /// Initialises a new instance of a MultiContinuation.
    /// </summary>
    /// <param name="v8ScriptEngine">
    /// The script handler.
    /// </param>
    /// <param name="exportAction">
    /// The action called at the end of Next.
    /// </param>
    /// <param name="firstResult">
    /// The first result value.
    /// </param>
    /// <param name="garbageCollectionOptions">
    /// The default garbage collection options.
    /// </param>
    internal MultiContinuation(V8ScriptEngine v8ScriptEngine, Action exportAction, object firstResult, V8ScriptEngineGCOptions garbageCollectionOptions)
    {
        // Kept so that every later step writes stored values back the same way the first
        // invocation did.
        this.exportAction = exportAction;
        // The first result is seeded here so index 0 always refers to the call that created this
        // continuation.
        results = new ConcurrentQueue<object>([firstResult]);
        // Taken from the owning engine at creation; later changes on that engine do not affect an
        // existing continuation.
        GarbageCollectionOptions = garbageCollectionOptions;
        // This instance owns the engine from here on and disposes it in Dispose.
        Engine = v8ScriptEngine;
    }

    /// <summary>
    /// The script handler.
    /// </summary>
    public V8ScriptEngine Engine { get; }

    /// <summary>
    /// The default garbage collection options.
    /// </summary>
    public V8ScriptEngineGCOptions GarbageCollectionOptions { get; }

    /// <summary>
    /// The value of the script handler.
    /// </summary>
    public object Script => Engine.Script;

    /// <summary>
    /// Disposes the script handler and invokes garbage collection in given mode as given in GarbageCollectionOptions.
    /// </summary>
    public void Dispose()
    {
        // Chained calls return this same instance, so a later Dispose on another reference does
        // nothing.
        if (isDisposed)
            return;

        // Garbage is collected before disposal because the engine cannot be used once disposed.
        switch (GarbageCollectionOptions)
        {
            case V8ScriptEngineGCOptions.Exhaustive:
            {
                Engine.CollectGarbage(exhaustive: true);
                break;
            }
            case V8ScriptEngineGCOptions.Conservative:
            {
                Engine.CollectGarbage(exhaustive: false);
                break;
            }
            case V8ScriptEngineGCOptions.None:
            {
                break;
            }
            // Guards against enum values outside the three known modes, for example a value cast
            // from an integer.
            default:
                throw new NotSupportedException($"Unknown {nameof(V8ScriptEngineGCOptions)}: {GarbageCollectionOptions})");
        }

        // Disposing the engine ends the continuation; further calls to InvokeFunctionNext,
        // GetValue or Script will fail.
        Engine.Dispose();
        isDisposed = true;
        // Suppressing finalization is harmless here because the type declares no finalizer.
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Gets the result of an invoked function by the given index.
    /// </summary>
    /// <param name="index">
    /// The index of the referred result.
    /// </param>
    /// <returns>
    /// The invoked function result.
    /// </returns>
    public object GetResult(int index) => results.ElementAt(index);

    /// <summary>
    /// Gets the result of an invoked function by the given index.
    /// </summary>
    /// <param name="index">
    /// The index of the referred result.
    /// </param>
    /// <typeparam name="TResult">
    /// The anticipated return type of the invoked function. A cast will be performed.
    /// </typeparam>
    /// <returns>
    /// The invoked function result.
    /// </returns>
    [NotNull]
    public TResult GetResult<TResult>(int index) => (TResult)GetResult(index);

    /// <summary>
    /// Gets the all results of invoked functions.
    /// </summary>
    /// <returns>
    /// The invoked function results.
    /// </returns>
    [NotNull, ItemNotNull]
    public object[] GetResults() => results.ToArray();

    /// <summary>
    /// Gets the value of the referred index of the script handler.
    /// </summary>
    /// <param name="index">
    /// The index of the value to use.
    /// </param>
    /// <returns>
    /// The referred value.
    /// </returns>
    public object GetValue(int index) => Engine.Global.GetProperty(index);

    /// <summary>
    /// Gets the value of the referred index or property of the script handler.
    /// </summary>
    /// <param name="name">
    /// The name of the value to use.
    /// </param>
    /// <param name="args">
    /// Arguments used in the get behaviour of the value.
    /// </param>
    /// <returns>
    /// The referred value.
    /// </returns>
    public object GetValue(string name, params object[] args) => Engine.Global.GetProperty(name, args);

    /// <summary>
    /// Gets the value of the referred index of the script handler.
    /// </summary>
    /// <param name="index">
    /// The index of the value to use.
    /// </param>
    /// <typeparam name="TResult">
    /// The anticipated return type. A cast will be performed.
    /// </typeparam>
    /// <returns>
    /// The referred value.
    /// </returns>
    [NotNull]
    public TResult GetValue<TResult>(int index) => (TResult)GetValue(index);

    /// <summary>
    /// Gets the value of the referred index or property of the script handler.
    /// </summary>
    /// <param name="name">
    /// The name of the value to use.
    /// </param>
    /// <param name="args">
    /// Arguments used in the get behaviour of the value.
    /// </param>
    /// <typeparam name="TResult">
    /// The anticipated return type. A cast will be performed.
    /// </typeparam>
    /// <returns>
    /// The referred value.
    /// </returns>
    [NotNull]
    public TResult GetValue<TResult>(string name, params object[] args) => (TResult)GetValue(name, args);

    /// <summary>
    /// Invokes the given function and retains a new continuation.
    ///
    /// Arguments may be given as direct objects or serialised to a Json string with the "JSON.stringify()" method,
    /// eg. MultiContinuation.InvokeFunctionNext("myFunction", "JSON.stringify({foo: \"bar\"})").
    /// </summary>
    /// <param name="name">
    /// The name of the function to call.
    /// </param>
    /// <param name="arguments">
    /// The function arguments.
    /// </param>
    /// <returns>
    /// The resulting continuation instance.
    /// For chained calls, the garbage collection should be deferred to the last instance with a Dispose() call.
    /// </returns>
    public MultiContinuation InvokeFunctionNext(string name, params object[] arguments)
    {
        // Any failure, whether in the script call or in writing values back, is rethrown as
        // MultiRuntimeException with the original exception kept as inner.
        try
        {
            // Runs in the same engine as earlier steps, so globals changed by previous calls are
            // still visible to this one.
            var result = Engine.Global.InvokeMethod(name, arguments);
            // Results are queued in call order, so GetResult(i) reads the result of the i-th call.
            results.Enqueue(result);

            // Writes stored values back after every step; if this throws, the result has already
            // been added to the list.
            exportAction();

            // Returns the same instance rather than a new one, so chained calls share one engine
            // and one result list, and only one Dispose is needed.
            return this;
        }
        catch (Exception exception)
        {
            throw new MultiRuntimeException($"{nameof(MultiContinuation)} ran into an exception during runtime: {exception}", exception);
        }
    }

    /// <summary>
    /// Invokes the given function and retains a new continuation asynchronously.
    ///
    /// Arguments may be given as direct objects or serialised to a Json string with the "JSON.stringify()" method,
    /// eg. MultiContinuation.InvokeFunctionNext("myFunction", "JSON.stringify({foo: \"bar\"})").
    /// </summary>
    /// <param name="name">
    /// The name of the function to call.
    /// </param>
    /// <param name="arguments">
    /// The function arguments.
    /// </param>
    /// <returns>
    /// The resulting continuation instance in an asynchronous task wrapper.
    /// For chained calls, the garbage collection should be deferred to the last instance with a Dispose() call.
    /// </returns>
    public Task<MultiContinuation> InvokeFunctionNextAsync(string name, params object[] arguments) =>
        Task.Run(() => InvokeFunctionNext(name, arguments));

    private readonly Action exportAction;
    private readonly ConcurrentQueue<object> results;
    private bool isDisposed;
}
