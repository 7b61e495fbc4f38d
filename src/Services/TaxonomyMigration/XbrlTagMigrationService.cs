/*
 * Brings a document's XBRL tags in line with a taxonomy in three steps that run in a fixed order.
 * First, tags with no matching presentation node, or that fail validation, are removed. Next, tag
 * anchors of segment items left without tags are deleted. Finally, the tags remaining in the
 * document are stamped with the taxonomy's id, schema reference and schema name. The tags that
 * were removed are returned to the caller.
 */
namespace Services.TaxonomyMigration {
    using System.Collections.Generic;
    using System.Linq;

    using Common;
    using Common.Events;
    using Common.Extensions;

    using Data;

    using DocumentSegments.Contracts.Events;

    using EnsureThat;

    using Services.Contracts.Validation;

    using SuccincT.Options;

    using global::Tagging.Contracts;

    internal sealed class XbrlTagMigrationService : IXbrlTagMigrationService {
        private readonly IValidationService _validationService;
        private readonly ITagRemovingService _tagRemovingService;

        public XbrlTagMigrationService(IValidationService validationService, ITagRemovingService tagRemovingService) {
            Ensure.That(validationService, "validationService").IsNotNull();
            Ensure.That(tagRemovingService, "tagRemovingService").IsNotNull();

            _validationService = validationService;
            _tagRemovingService = tagRemovingService;
        }

        public IReadOnlyCollection<IXbrlTag> MigrateXbrlTags(IRatDocument document, ApplicationTaxonomy taxonomy) {
            var invalidTags = RemoveTagsMissingInTaxonomy(document, taxonomy);
            RemoveSegmentItemsOrphanedTagAnchors(document);
            UpdateTagsPresentingInTaxonomy(document, taxonomy);

            return invalidTags;
        }

        private IReadOnlyCollection<IXbrlTag> RemoveTagsMissingInTaxonomy(IRatDocument document, ApplicationTaxonomy taxonomy) {
            // A null taxonomy treats every tag in the document as invalid, so all of them are
            // removed.
            var invalidTags = taxonomy == null ? document.XbrlTags.Items : GetInvalidTags(document, taxonomy);

            _tagRemovingService.RemoveTagsFromAnchorsAndDocument(document, invalidTags);
            return invalidTags;
        }

        private IReadOnlyCollection<IXbrlTag> GetInvalidTags(IRatDocument document, ApplicationTaxonomy taxonomy) {
            // The || short-circuits, so validation runs only for tags whose element name was found
            // in the presentation tree; failing either check marks the tag invalid.
            return
                GetTagsWithTaxonomyNodes(document, taxonomy)
                    .Where(p => p.TaxonomyNode == null || IsTagInvalid(document, taxonomy, p.XbrlTag))
                    .Select(p => p.XbrlTag)
                    .ToReadOnly();
        }

        private static IEnumerable<(IXbrlTag XbrlTag, TaxonomyData.TaxonomyNode TaxonomyNode)> GetTagsWithTaxonomyNodes(IRatDocument document, ApplicationTaxonomy taxonomy) {
            // Pairs each tag with its presentation node, or with null when the search by element
            // name finds none.
            return document.XbrlTags.Items.Select(t => (t, TryGetTagTaxonomyNode(taxonomy, t)));
        }

        private static TaxonomyData.TaxonomyNode TryGetTagTaxonomyNode(ApplicationTaxonomy taxonomy, Data.Interfaces.IXbrlDisplayItem tag) {
            return TaxonomyData.TaxonomyNode.SearchTaxonomyNodeTree(taxonomy.Presentation, tag.ElementName);
        }

        private bool IsTagInvalid(IRatDocument document, ApplicationTaxonomy taxonomy, Data.Interfaces.IXbrlDisplayItem tag) {
            return !ValidateTag(document, taxonomy, tag).IsValid;
        }

        private Services.Contracts.Validation.ValidationResult ValidateTag(IRatDocument document, ApplicationTaxonomy taxonomy, Data.Interfaces.IXbrlDisplayItem tag) {
            // Validation uses the data and type of the anchor the tag refers to, checked against
            // the taxonomy's types in the document's format culture.
            var tagData = document.GetTagAnchorData(tag.AnchorRef);
            return _validationService.ValidateTag(
                document.FormatCulture,
                taxonomy.Types,
                tagData,
                tagData.Type,
                tag.ElementName,
                taxonomy.UniqueId,
                false);
        }

        private static void RemoveSegmentItemsOrphanedTagAnchors(IRatDocument document) {
            var orphanedTagAnchors = new List<ITagAnchor>();
            // Anchors are looked up by the segment item id as a string. An item with no anchor is
            // skipped, and an anchor with no tags left after the removal step is collected.
            foreach (var segmentItem in document.DocumentSegments.SegmentHierarchy.Root.GetSegmentItems()) {
                document
                    .TagAnchors
                    .TryFind(segmentItem.Id.ToString())
                    .ToOption()
                    .MatchExec(ta => !ta.Tags.Any(), ta => orphanedTagAnchors.Add(ta));
            }

            // Collected anchors are removed in one batch and saved once. The event then carries
            // their segment ids and is raised even when none were collected.
            document.TagAnchors.RemoveRange(orphanedTagAnchors);
            document.TagAnchors.SaveChanges();
            DomainEvents.Raise(new RefreshSegmentItemTaggedStateRequestedEvent(orphanedTagAnchors.Select(ta => ta.DocumentSegmentId).ToArray()));
        }

        private static void UpdateTagsPresentingInTaxonomy(IRatDocument document, ApplicationTaxonomy taxonomy) {
            // Runs last, so only the tags that survived removal are updated.
            foreach (var tag in document.XbrlTags.Items) {
                tag.TaxonomyId = taxonomy.UniqueId;
                tag.TaxonomySchemaReference = taxonomy.SchemaReference;
                tag.TaxonomySchemaName = taxonomy.SchemaName;
            }
        }
    }
}
