namespace Multi.Scripting;

/// <summary>
/// The garbage collection mode used when a MultiContinuation disposes its script engine.
/// </summary>
public enum V8ScriptEngineGCOptions
{
    /// <summary>A complete garbage collection.</summary>
    Exhaustive,

    /// <summary>A garbage collection that may leave some garbage behind.</summary>
    Conservative,

    /// <summary>No garbage collection.</summary>
    None
}
