namespace Multi.Scripting.Error;

/// <summary>
/// Thrown when a name is prohibited or does not match the naming pattern.
/// </summary>
public class InvalidNamingException : Exception
{
    public InvalidNamingException(string message) : base(message)
    {
    }
}
