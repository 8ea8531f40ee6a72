namespace Multi.Scripting.Tests;

/// <summary>
/// A disposable that counts its disposals.
/// </summary>
public sealed class TestResource : IDisposable, IAsyncDisposable
{
    public int Disposals { get; private set; }

    public void Dispose() => Disposals++;

    public ValueTask DisposeAsync()
    {
        Disposals++;
        return ValueTask.CompletedTask;
    }
}
