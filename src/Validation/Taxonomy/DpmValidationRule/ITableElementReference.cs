/*
 * Formula part that refers to a table by alias and can be tested against a table code, with or
 * without a sheet code.
 */
namespace Validation.Taxonomy.DpmValidationRule
{
    internal interface ITableElementReference : IFormulaPart
    {
        string TableAlias { get; }

        bool DoesReferenceTable(string tableCode);

        bool DoesReferenceTable(string tableCode, string sheetCode);
    }
}
