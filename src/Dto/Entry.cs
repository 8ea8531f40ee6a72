namespace Multi.Scripting.Dto
{
    /// <summary>
    /// A named value or function together with the namespace it comes from.
    /// </summary>
    public class Entry
    {
        private Entry(string sourceNamespace, string name, object content)
        {
            SourceNamespace = sourceNamespace;
            Name = name;
            Content = content;
        }

        public string Name { get; }
        public string SourceNamespace { get; }

        /// <summary>
        /// A <see cref="Dto.Value" /> or a <see cref="Dto.Function" />.
        /// </summary>
        public object Content { get; }

        public bool IsValue => Content is Value;
        public bool IsFunction => Content is Function;

        public static Entry Value(string sourceNamespace, string name, Value value) => new(sourceNamespace, name, value);

        public static Entry Function(string sourceNamespace, string name, Function function) => new(sourceNamespace, name, function);
    }
}
