/*
 * Extension methods that run a callback on a disposable object and then dispose it. Disposal
 * happens whether the callback returns or throws. Each method has three forms: a typed Action, a
 * typed Func whose result is returned, and an untyped delegate object called through dynamic
 * binding. The async forms await only DisposeAsync.
 */
using System;

using JetBrains.Annotations;

namespace Multi.Scripting.Types;

[PublicAPI]
public static class DisposableExtensions
{
    public static void Use(this IDisposable disposable, Action<IDisposable> action)
    {
        try
        {
            action.Invoke(disposable);
            disposable.Dispose();
        }
        catch
        {
            disposable.Dispose();
            // A bare throw rethrows the original exception with its stack trace intact.
            throw;
        }
    }

    public static TResult Use<TResult>(this IDisposable disposable, Func<IDisposable, TResult> func)
    {
        try
        {
            var result = func.Invoke(disposable);
            disposable.Dispose();
            return result;
        }
        catch
        {
            disposable.Dispose();
            throw;
        }
    }

    /// <summary>
    /// The delegate is called through the dynamic runtime binder with the disposable as its only
    /// argument, so a callee that cannot take one argument fails at run time, not at compile time.
    /// </summary>
    public static object? Use(this IDisposable disposable, object jsDelegate)
    {
        try
        {
            var result = ((dynamic) jsDelegate)(disposable);
            disposable.Dispose();
            return result;
        }
        catch
        {
            disposable.Dispose();
            throw;
        }
    }

    /// <summary>
    /// The action runs synchronously, and only the disposal is awaited.
    /// </summary>
    public static async System.Threading.Tasks.Task UseAsync(this IAsyncDisposable disposable, Action<IAsyncDisposable> action)
    {
        try
        {
            action.Invoke(disposable);
            await disposable.DisposeAsync();
        }
        catch
        {
            await disposable.DisposeAsync();
            throw;
        }
    }

    public static async System.Threading.Tasks.Task<TResult> UseAsync<TResult>(this IAsyncDisposable disposable, Func<IAsyncDisposable, TResult> func)
    {
        try
        {
            var result = func.Invoke(disposable);
            await disposable.DisposeAsync();
            return result;
        }
        catch
        {
            await disposable.DisposeAsync();
            throw;
        }
    }

    /// <summary>
    /// The delegate's result is never awaited, so disposal starts as soon as the call returns, even
    /// if that result is an unfinished task.
    /// </summary>
    public static async System.Threading.Tasks.Task<object?> UseAsync(this IAsyncDisposable disposable, object jsDelegate)
    {
        try
        {
            var result = ((dynamic) jsDelegate)(disposable);
            await disposable.DisposeAsync();
            return result;
        }
        catch
        {
            await disposable.DisposeAsync();
            throw;
        }
    }
}
