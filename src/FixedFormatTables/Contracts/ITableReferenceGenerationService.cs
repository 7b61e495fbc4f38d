/*
 * Builds table references from a table layout definition and taxonomy in several ways: one per
 * table, one per chosen Z-dimension combination, all combinations at once, or from an existing
 * reference during migration.
 */
using System.Collections.Generic;
using Data;
using Data.Interfaces;

namespace FixedFormatTables.Contracts
{
    public interface ITableReferenceGenerationService
    {
        ITableReference TryCreateTableReferenceForTableMigration(ITableLayoutDefinition tableDefinition,
            ITableReference sourceDefinitionReference, 
            ApplicationTaxonomy taxonomy, 
            ITypedDomainItemsRepository destinationTypedDomainItemsRepository);

        ITableReference CreateTableReference(ITableLayoutDefinition tableDefinition, ApplicationTaxonomy taxonomy, ITypedDomainItemsRepository typedDomainItemsRepository);

        /// <summary>
        /// Needs no typed domain items repository, unlike the other creation methods.
        /// </summary>
        ITableReference CreateZDimensionalTableReference(ITableLayoutDefinition tableDefinition,
            TableZDimensionsCombination dimensionsCombination, ApplicationTaxonomy taxonomy);

        IEnumerable<ITableReference> CreateTableReferencesForAllZDimensionCombinations(
            ITableLayoutDefinition tableDefinition, ApplicationTaxonomy taxonomy, ITypedDomainItemsRepository typedDomainItemsRepository);

        /// <summary>
        /// Static-table check on the definition alone, without taxonomy.
        /// </summary>
        bool IsStaticTable(ITableLayoutDefinition tableDefinition);
    }
}
