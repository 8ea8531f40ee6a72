using System.Runtime.InteropServices;

namespace Multi.Scripting.Tests;

/// <summary>
/// A fact that creates a V8 engine: ClearScript's native V8 is served only for linux-x64, so it is skipped elsewhere.
/// </summary>
public sealed class V8FactAttribute : FactAttribute
{
    public V8FactAttribute()
    {
        if (RuntimeInformation.ProcessArchitecture != Architecture.X64)
            Skip = "ClearScript ships no native V8 library for this process architecture; run on x64.";
    }
}
