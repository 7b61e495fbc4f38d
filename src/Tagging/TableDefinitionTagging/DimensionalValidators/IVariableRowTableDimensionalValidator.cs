/*
 * Extends the dimensional validator with a settable first-row-cell flag.
 */
namespace Tagging.TableDefinitionTagging.DimensionalValidators
{
    internal interface IVariableRowTableDimensionalValidator : IDimensionalValidator
    {
        bool IsFirstRowCell { get; set; }
    }
}
