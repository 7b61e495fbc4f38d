/*
 * Chooses the resolver key type for a cell reference: a TableCellReference gets a
 * TableCellReferenceAliasResolverKey, and any other reference is cast to TableZDimensionReference
 * and wrapped in a TableZDimensionReferenceAliasResolverKey.
 */
using EnsureThat;
using Validation.Taxonomy.DpmValidationRule;

namespace Validation.Taxonomy
{
    internal sealed class TableAliasResolverKeyFactory : ITableAliasResolverKeyFactory
    {
        /// <summary>
        /// TableAliasResolver caches lookups by the key's Key string, so the key built here decides
        /// which references share a cache entry.
        /// </summary>
        public ITableAliasResolverKey GetAliasResolverKey(ITableCellReference cellReference)
        {
            Ensure.That(cellReference, "cellReference")
                .IsNotNull();

            var tableCellReference = cellReference as TableCellReference;
            if (tableCellReference == null)
            {
                return new TableZDimensionReferenceAliasResolverKey(cellReference as TableZDimensionReference);
            }

            return new TableCellReferenceAliasResolverKey(tableCellReference);
        }
    }
}
