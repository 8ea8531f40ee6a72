namespace Multi.Scripting.Dto
{
    /// <summary>
    /// A stored JavaScript function: its parameter names and its body.
    /// </summary>
    public class Function
    {
        public Function(string[] parameters, string code)
        {
            Parameters = parameters;
            Code = code;
        }

        public string[] Parameters { get; }
        public string Code { get; }
    }
}
