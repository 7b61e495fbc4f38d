/*
 * Immutable command describing a taxonomy update request: the request type, the target taxonomy
 * identifier, optional jurisdiction and authority ids, and whether a result message should be
 * shown. The constructor checks the references for null and stores every value unchanged.
 */
using Common.ServiceInfrastructure;

using Data.Interfaces;

using EnsureThat;

using SuccincT.Options;

namespace Services.Contracts.TaxonomyMigration
{
    public sealed class TaxonomyMigrationCommand : ICommand
    {
        public TaxonomyMigrationCommand(TaxonomyUpdateRequestType taxonomyUpdateRequestType,
                                        ITaxonomyIdentifier taxonomyIdentifier,
                                        Option<string> jurisdictionId,
                                        Option<string> authorityId,
                                        bool shouldShowTaxonomyMigrationResultMessage)
        {
            Ensure.That(taxonomyIdentifier, nameof(taxonomyIdentifier)).IsNotNull();
            // Only a null Option reference throws; an empty Option is accepted as the absence of
            // an id.
            Ensure.That(jurisdictionId, nameof(jurisdictionId)).IsNotNull();
            Ensure.That(authorityId, nameof(authorityId)).IsNotNull();

            this.TaxonomyUpdateRequestType = taxonomyUpdateRequestType;
            this.TaxonomyIdentifier = taxonomyIdentifier;
            this.JurisdictionId = jurisdictionId;
            this.AuthorityId = authorityId;
            // Stored independently of the request type, which has its own displaying and
            // non-displaying migrate values; nothing here checks that the two agree.
            this.ShouldShowTaxonomyMigrationResultMessage = shouldShowTaxonomyMigrationResultMessage;
        }

        public TaxonomyUpdateRequestType TaxonomyUpdateRequestType { get; }
        public ITaxonomyIdentifier TaxonomyIdentifier { get; }
        public Option<string> JurisdictionId { get; }
        public Option<string> AuthorityId { get; }
        public bool ShouldShowTaxonomyMigrationResultMessage { get; }
    }
}
