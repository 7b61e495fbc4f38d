namespace Data
{
    /// <summary>
    /// A file name parameter whose value the program fills in itself; it is never asked of the
    /// user.
    /// </summary>
    public sealed class AutomaticParameter : ParameterBase
    {
        public AutomaticParameter(string name, string outputType, string format)
            : base(name, outputType, format)
        {
        }
    }
}
