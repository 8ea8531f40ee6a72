namespace Multi.Scripting.Error;

/// <summary>
/// Wraps any exception raised while a namespace function or continuation runs.
/// </summary>
public class MultiRuntimeException : Exception
{
    public MultiRuntimeException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
