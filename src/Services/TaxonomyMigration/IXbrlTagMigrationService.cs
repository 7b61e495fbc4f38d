using System.Collections.Generic;
using Data;
using Data.Interfaces;

namespace Services.TaxonomyMigration
{
    /// <summary>
    /// Service for migrating XBRL tags in migrating documents
    /// </summary>
    internal interface IXbrlTagMigrationService
    {
        /// <summary>
        /// Migrates XBRL tags for the specified document instance
        /// </summary>
        /// <param name="document">Document for which the XBRL tags should be migrated</param>
        /// <param name="taxonomy">Taxonomy for which the tag migration should be performed</param>
        /// <returns>Unmigrated tag information</returns>
        IReadOnlyCollection<IXbrlTag> MigrateXbrlTags(IRatDocument document, ApplicationTaxonomy taxonomy);
    }
}
