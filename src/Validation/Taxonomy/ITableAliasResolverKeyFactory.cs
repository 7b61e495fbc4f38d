/*
 * Creates the alias resolver key for a single table cell reference.
 */
using Validation.Taxonomy.DpmValidationRule;

namespace Validation.Taxonomy
{
    internal interface ITableAliasResolverKeyFactory
    {
        ITableAliasResolverKey GetAliasResolverKey(ITableCellReference cellReference);
    }
}
