/*
 * Marker interface: it adds no members to IDimensionalValidator, only a distinct type.
 */
namespace Tagging.TableDefinitionTagging.DimensionalValidators
{
    internal interface ICommonContextValidator : IDimensionalValidator
    {
    }
}
