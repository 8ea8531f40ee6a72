namespace Multi.Scripting.Error;

/// <summary>
/// Thrown when the entries combined from a namespace and its imports share a name.
/// </summary>
public class DuplicateEntryNameException : Exception
{
    public DuplicateEntryNameException(string message) : base(message)
    {
    }
}
