/*
 * Holds the constant name string for the table codes variable.
 */
namespace Validation.Taxonomy.XPath
{
    internal static class VariableNames
    {
        public const string TableCodes = "tableCodes";
    }
}
