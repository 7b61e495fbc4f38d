namespace Validation.Taxonomy.XPath
{
    /// <summary>
    /// Keeps the XPath function name IsFiled in one place as a shared constant.
    /// </summary>
    internal static class FunctionNames
    {
        public static readonly string IsFiled = "IsFiled";
    }
}
