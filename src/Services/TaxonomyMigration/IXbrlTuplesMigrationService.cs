using System.Collections.Generic;
using Data;
using Data.Interfaces;

namespace Services.TaxonomyMigration
{
    /// <summary>
    /// Service for migrating XBRL tuples in migrating documents
    /// </summary>
    internal interface IXbrlTuplesMigrationService
    {
        /// <summary>
        /// Migrates XBRL tuples for the specified document instance
        /// </summary>
        /// <param name="document">Document for which the XBRL tags should be migrated</param>
        /// <param name="targetTaxonomy">Taxonomy for which the tag migration should be performed</param>
        /// <returns>Unmigrated tag information</returns>
        IReadOnlyCollection<IXbrlTuple> MigrateXbrlTuples(IRatDocument document, ApplicationTaxonomy targetTaxonomy);
    }
}
