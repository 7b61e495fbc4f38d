/*
 * Moves a document onto an application taxonomy by running three migrations in a fixed order:
 * typed dimensions, then XBRL tags, then XBRL tuples. Afterwards it replaces the document's
 * taxonomy references. The invalid tags and tuples returned by the second and third steps are
 * wrapped in a TaxonomyMigrationResult.
 */
using System.Diagnostics.CodeAnalysis;
using Common.Extensions;
using Data;
using Data.Interfaces;
using EnsureThat;
using log4net;
using Prism.Logging;
using Services.Contracts.TaxonomyMigration;

namespace Services.TaxonomyMigration
{
    internal sealed class TaxonomyMigrationService : ITaxonomyMigrationService
    {
        private readonly ITypedDimensionMigrationService _typedDimensionMigrationService;
        private readonly IXbrlTagMigrationService _xbrlTagMigrationService;
        private readonly IXbrlTuplesMigrationService _xbrlTuplesMigrationService;
        private readonly ILoggerFacade _logger;

        public TaxonomyMigrationService(
            ITypedDimensionMigrationService typedDimensionMigrationService,
            IXbrlTagMigrationService xbrlTagMigrationService,
            IXbrlTuplesMigrationService xbrlTuplesMigrationService,
            ILoggerFacade logger)
        {
            Ensure.That(typedDimensionMigrationService, "typedDimensionMigrationService").IsNotNull();
            Ensure.That(xbrlTagMigrationService, "xbrlTagMigrationService").IsNotNull();
            Ensure.That(xbrlTuplesMigrationService, "xbrlTuplesMigrationService").IsNotNull();
            Ensure.That(logger, "logger").IsNotNull();

            _typedDimensionMigrationService = typedDimensionMigrationService;
            _xbrlTagMigrationService = xbrlTagMigrationService;
            _xbrlTuplesMigrationService = xbrlTuplesMigrationService;
            _logger = logger;
        }

        /// <summary>
        /// The taxonomy goes to each migration unchecked; only the reference update deals with a
        /// null taxonomy. References are rewritten only after all three migrations have run.
        /// </summary>
        public TaxonomyMigrationResult MigrateDocumentTaxonomy(IRatDocument document, ApplicationTaxonomy taxonomy)
        {
            _typedDimensionMigrationService.MigrateTypedDimensions(document, taxonomy);

            var invalidTags = _xbrlTagMigrationService.MigrateXbrlTags(document, taxonomy);
            var invalidTuples = _xbrlTuplesMigrationService.MigrateXbrlTuples(document, taxonomy);

            UpdateDocumentTaxonomyReferences(document, taxonomy);

            return new TaxonomyMigrationResult(invalidTags, invalidTuples);
        }

        private void UpdateDocumentTaxonomyReferences(IRatDocument document, ApplicationTaxonomy taxonomy)
        {
            // Clearing comes before the null check, so a null taxonomy leaves the document with no
            // references and an info log entry; otherwise it ends with exactly one reference.
            document.TaxonomyReferences.Clear();

            if (taxonomy == null)
            {
                _logger.Info("UpdateDocumentTaxonomyReferences() taxonomy == null");
                return;
            }

            document.TaxonomyReferences.Add(CreateTaxonomyIdentifier(taxonomy));
        }

        /// <summary>
        /// UniqueId and Language go through the constructor; SchemaReference and CustomXbrlName are
        /// copied through the initializer.
        /// </summary>
        private static ITaxonomyIdentifier CreateTaxonomyIdentifier(ApplicationTaxonomy taxonomy)
        {
            return new TaxonomyIdentifier(taxonomy.UniqueId, taxonomy.Language)
            {
                SchemaReference = taxonomy.SchemaReference,
                CustomXbrlName = taxonomy.CustomXbrlName
            };
        }
    }
}
