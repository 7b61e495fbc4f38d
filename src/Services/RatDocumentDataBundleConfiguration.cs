/*
 * Serves the element names that belong to each document data bundle from one static dictionary.
 * Every bundle except WholeDocument and Common lists its own names first, then the common names,
 * then the tag data names, so a change to either shared array reaches all of those bundles.
 */
using System.Collections.Generic;
using System.Linq;
using Services.Interfaces;

namespace Services
{
    internal sealed class RatDocumentDataBundleConfiguration : IRatDocumentDataBundleConfiguration
    {
        /// <summary>
        /// Indexer lookup throws KeyNotFoundException for a bundle with no entry below.
        /// </summary>
        public IEnumerable<string> GetElementsForBundle(RatDocumentDataBundle documentDataBundle)
        {
            // Returns the stored sequence as it is. For example, XbrlTagData yields DocumentId and
            // TemplateId, then the six tag data names: eight in all. NewDocumentWizardData yields
            // its four own names plus those eight, twelve in all.
            return DataBundleToElements[documentDataBundle];
        }

        /// <summary>
        /// Static fields are initialized in the order they are written. This array and the next
        /// must stay above the dictionary: otherwise they are still null when its Concat calls run,
        /// and the type fails to initialize.
        /// </summary>
        private static readonly string[] CommonElements =
        {
            "DocumentId",
            "TemplateId"
        };

        /// <summary>
        /// These six names are appended last in every bundle built with Concat.
        /// </summary>
        private static readonly string[] TagDataElements =
        {
            "InlineTagAnchors",
            "Footnotes",
            "Tags",
            "Entities",
            "Periods",
            "Units"            
        };

        /// <summary>
        /// WholeDocument maps to an empty list, unlike the others, which always include the common
        /// elements. The Concat results are lazy sequences, re-run on each enumeration.
        /// </summary>
        private static readonly IDictionary<RatDocumentDataBundle, IEnumerable<string>> DataBundleToElements = new Dictionary<RatDocumentDataBundle, IEnumerable<string>>
        {
            {
                RatDocumentDataBundle.WholeDocument, Enumerable.Empty<string>()
            },
            {
                RatDocumentDataBundle.Common, CommonElements
            },
            {
                RatDocumentDataBundle.XbrlTagData, CommonElements.Concat(TagDataElements)
            },
            {
                RatDocumentDataBundle.NewDocumentWizardData, new[]
                {
                    "Title",
                    "FormatCulture",
                    "AuthorSettings",
                    "ReferencedTaxonomies"
                }.Concat(CommonElements).Concat(TagDataElements)
            },
            {
                RatDocumentDataBundle.MigrateDataAdaptorsData, new[]
                {
                    "Connections",
                    "MappingTables",
                    "TypedDomainMembers"
                }.Concat(CommonElements).Concat(TagDataElements)
            },
            {
                RatDocumentDataBundle.ImportValuesData, new[] { "TemplateReferenceId" }.Concat(CommonElements).Concat(TagDataElements)
            },
            {
                RatDocumentDataBundle.RefreshLinksData, new[] {
                    "CustomValidations",
                    "TypedDomainMembers",
                    "Connections",
                    "MappingTables",
                    "DocumentSegments",
                    "DocumentData",
                    "Bookmarks",
                    "FormatCulture",
                    "AuthorSettings",
                    "ReferencedTaxonomies"}.Concat(CommonElements
                ).Concat(TagDataElements)
            }
        };
    }
}
