namespace Multi.Scripting.Dto
{
    /// <summary>
    /// A stored value; a constant one is declared with const in the script and never written back.
    /// </summary>
    public class Value
    {
        public Value(bool isConstant, object? content)
        {
            IsConstant = isConstant;
            Content = content;
        }

        public bool IsConstant { get; }
        public object? Content { get; }
    }
}
