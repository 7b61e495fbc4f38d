/*
 * Builds display names for XBRL tags in a document: the taxonomy's standard label for the tag's
 * element, followed by the tag's segment and scenario domain members in parentheses when there are
 * any. The string-id entry points pass through GetTagValue. That method looks the tag up in the
 * document and returns the "not tagged" resource string for a blank or unknown id, then hands the
 * tag to the tag-based routine. Each call asks the injected taxonomy service for the tag's
 * taxonomy.
 */
using System;
using System.Linq;
using Data;
using Data.Interfaces;
using EnsureThat;
using Services.Contracts.Taxonomy;
using Services.Properties;

namespace Services
{
    internal sealed class TaxonomyTagNameService : ITaxonomyTagNameService
    {
        private readonly ITaxonomyService _taxonomyService;

        public TaxonomyTagNameService(ITaxonomyService taxonomyService)
        {
            Ensure.That(taxonomyService, nameof (taxonomyService)).IsNotNull();
            
            _taxonomyService = taxonomyService;
        }

        public string GetTagFullName(string tagId, IRatDocument document)
        {
            // Passes the tag-based overload as the callback, so a resolved id gets the full
            // primary-plus-members text.
            return GetTagValue(tagId, document, GetTagFullName);
        }

        public string GetTagFullName(IXbrlTag tag, IRatDocument document)
        {
            Ensure.That(tag, nameof (tag)).IsNotNull();
            Ensure.That(document, nameof (document)).IsNotNull();

            // Example: primary "Revenue" with members "A, B" gives "Revenue (A, B)". A tag with no
            // members gives an empty join, which yields just "Revenue".
            var primary = GetPrimaryTagDisplayValue(tag);
            var secondary = GetSecondaryTagsDisplayValue(tag, document);

            if (!string.IsNullOrWhiteSpace(secondary))
            {
                return primary + " (" + secondary + ")";
            }

            return primary;
        }

        public string GetPrimaryTagDisplayValue(string tagId, IRatDocument document)
        {
            // The lambda ignores the document because the primary label depends only on the tag's
            // taxonomy and element name.
            return GetTagValue(tagId, document, (t, d) => GetPrimaryTagDisplayValue (t));
        }

        private string GetTagValue(string tagId, IRatDocument document, Func<IXbrlTag, IRatDocument, string> getTagValue)
        {
            // The document is checked before the id, so a null document throws even when the id is
            // blank.
            Ensure.That(document, nameof (document)).IsNotNull();

            if (string.IsNullOrWhiteSpace(tagId))
            {
                return Resources.DocumentHelperNotTaggedString;
            }

            var tag = document.XbrlTags.TryFind(tagId);

            if (tag == null)
            {
                return Resources.DocumentHelperNotTaggedString;
            }

            return getTagValue(tag, document);
        }

        private string GetPrimaryTagDisplayValue(IXbrlDisplayItem tag)
        {            
            var taxonomy = _taxonomyService.GetTaxonomy(tag.TaxonomyId);
            var node = taxonomy.TryGetFirstTaxonomyNodeByElementName(tag.ElementName);

            return node.StandardLabel;
        }

        private string GetSecondaryTagsDisplayValue(IXbrlTag tag, IRatDocument document)
        {
            var taxonomy = _taxonomyService.GetTaxonomy(tag.TaxonomyId);
            // Segment members come first, and Union drops any scenario member that compares equal
            // to one already seen, so it appears only once.
            var domainMembers = tag.SegmentContent.Union(tag.ScenarioContent);
            var names = domainMembers.Select(dm => GetDomainMemberDisplayName(dm, document, taxonomy));

            return string.Join(", ", names);
        }

        /// <summary>
        /// Explicit members take their label from the taxonomy, and typed members take the
        /// DisplayName of the matching typed item in the document. Any other reference subtype
        /// throws, naming its runtime type.
        /// </summary>
        private static string GetDomainMemberDisplayName(BaseDomainMemberReference domainMember, IRatDocument document, ApplicationTaxonomy taxonomy)
        {
            var element = domainMember as ExplicitDomainMemberReference;

            if (element != null)
            {
                return taxonomy.GetDomainMemberNodeDisplayLabelByName(element);
            }

            var typed = domainMember as TypedDomainMemberReference;

            if (typed != null)
            {
                return document.TypedDomainItems.Find(typed.TypedReferenceObjectId).DisplayName;
            }

            throw new InvalidOperationException("Unknown '" + domainMember.GetType().Name + "' domain member reference type");
        }
    }
}
