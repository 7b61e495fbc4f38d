/*
 * Derives the Z dimensions of a table from its headers, using the taxonomy and typed domain items
 * repository.
 */
using System.Collections.Generic;
using Data;
using Data.Interfaces;

namespace FixedFormatTables.Contracts
{
    public interface ITableZDimensionsProcessingService
    {
        IReadOnlyCollection<TableZDimension> CreateZDimensionsFromHeaders(ITableLayoutDefinition tableDefinition,
            ApplicationTaxonomy taxonomy, ITypedDomainItemsRepository typedDomainItemsRepository);
    }
}
