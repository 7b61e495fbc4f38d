/*
 * Reads the filing indicators recorded for a document, keeps those whose state is not NonFiled,
 * and turns each into a tag anchor and XBRL tag built from the taxonomy's automatic include with
 * the same id. Indicators whose id is already used by a tag in the document are skipped, so they
 * are not added again. Filed and negatively filed indicators get a "find:filed" custom attribute
 * set to "true" or "false". The new anchors and tags are only added to the document's collections
 * here; AutomaticIncludesExportService calls this exporter after the tuple and tag exporters and
 * then saves the changes.
 */
namespace Services.AutomaticIncludes
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Common.Extensions;

    using Data;

    using EnsureThat;
    using FixedFormatTables.Contracts;
    using FixedFormatTables.Contracts.CommandsAndQueries;

    using SuccincT.Options;

    /// <summary>
    ///     The implementation of filing indicators exporter.
    /// </summary>
    /// <seealso cref="IFilingIndicatorsExporter" />
    internal sealed class FilingIndicatorsExporter : IFilingIndicatorsExporter
    {
        /// <summary>
        /// The attribute name and the two values written on each exported filing indicator tag,
        /// chosen from its FilingState.
        /// </summary>
        internal const string FilingIndicatorAttributeName = "find:filed";
        internal const string NegativeFilingIndicatorAttributeValue = "false";
        internal const string PositiveFilingIndicatorAttributeValue = "true";

        private readonly ITagAutomaticIncludesFactory _tagAutomaticIncludesFactory;
        private readonly IFilingIndicatorsService _filingIndicatorsService;

        /// <summary>
        ///     Initializes a new instance of the <see cref="FilingIndicatorsExporter" /> class.
        /// </summary>
        /// <param name="tagAutomaticIncludesFactory">
        ///     The tag automatic includes factory.
        /// </param>
        /// <param name="filingIndicatorsService">
        ///     The filing indicators service.
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="tagAutomaticIncludesFactory" /> is <see langword="null" />.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="filingIndicatorsService" /> is <see langword="null" />.
        /// </exception>
        public FilingIndicatorsExporter(
            ITagAutomaticIncludesFactory tagAutomaticIncludesFactory,
            IFilingIndicatorsService filingIndicatorsService)
        {
            Ensure.That(tagAutomaticIncludesFactory, nameof(tagAutomaticIncludesFactory)).IsNotNull();
            Ensure.That(filingIndicatorsService, nameof(filingIndicatorsService)).IsNotNull();

            _tagAutomaticIncludesFactory = tagAutomaticIncludesFactory;
            _filingIndicatorsService = filingIndicatorsService;
        }

        /// <summary>
        ///     Inserts the filing indicators into the <paramref name="exportDocument" />.
        /// </summary>
        /// <param name="taxonomy">
        ///     The taxonomy.
        /// </param>
        /// <param name="exportDocument">
        ///     The export document.
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="taxonomy" /> is <see langword="null" />.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="exportDocument" /> is <see langword="null" />.
        /// </exception>
        public void InsertIncludes(ApplicationTaxonomy taxonomy, IRatDocument exportDocument)
        {
            Ensure.That(taxonomy, nameof(taxonomy)).IsNotNull();
            Ensure.That(exportDocument, nameof(exportDocument)).IsNotNull();

            // Each pair holds an anchor and its tag, created together from the same automatic
            // include.
            IReadOnlyCollection<(ITagAnchor, IXbrlTag)> filingIndicatorTagAnchorWithTag =
                GetFilingIndicatorTagAnchorsWithTags(taxonomy, exportDocument);

            // Anchors and tags are added to their separate collections; nothing is saved here,
            // since the caller saves the changes.
            exportDocument.TagAnchors.AddRange(filingIndicatorTagAnchorWithTag.Select(tawt => tawt.Item1));
            exportDocument.XbrlTags.AddRange(filingIndicatorTagAnchorWithTag.Select(tawt => tawt.Item2));
        }

        private IReadOnlyCollection<(ITagAnchor, IXbrlTag)> GetFilingIndicatorTagAnchorsWithTags(
            ApplicationTaxonomy taxonomy,
            IRatDocument document)
        {
            // Choose drops the None results, so indicators that already have a tag in the document
            // add nothing.
            return
                GetFilingIndicatorsForExport(document)
                    .Select(fi => TryCreateFilingIndicatorTagAnchorWithTag(fi, taxonomy, document))
                    .Choose()
                    .ToReadOnly();
        }

        private IEnumerable<IFilingIndicator> GetFilingIndicatorsForExport(IRatDocument document)
        {
            // NonFiled indicators are filtered out before any anchor or tag is created for them.
            return _filingIndicatorsService
                   .Execute(new GetAllFilingIndicatorsQuery(document.Id))
                   .Where(x => x.FilingState != FilingState.NonFiled);
        }

        private Option<(ITagAnchor, IXbrlTag)> TryCreateFilingIndicatorTagAnchorWithTag(
            IFilingIndicator filingIndicator,
            ApplicationTaxonomy taxonomy,
            IRatDocument document)
        {
            // The tag id is the indicator's Guid as a string, so a tag already in the document
            // with that id means this indicator was exported before.
            if (document.XbrlTags.TryFind(filingIndicator.Id.ToString()) != null)
            {
                return Option<(ITagAnchor, IXbrlTag)>.None();
            }

            // Each UniqueID is parsed as a Guid and compared with the indicator id. First throws
            // InvalidOperationException if the taxonomy has no matching include, and new Guid
            // throws if a UniqueID is not in Guid format.
            AutomaticInclude automaticInclude =
                taxonomy.AutomaticIncludes.First(ai => new Guid(ai.UniqueID) == filingIndicator.Id);

            (ITagAnchor tagAnchor, IXbrlTag xbrlTag) =
                _tagAutomaticIncludesFactory.CreateTagAnchorWithTagFromAutomaticInclude(automaticInclude, taxonomy, document);

            // The attribute is added to the newly created tag. For example, a Filed indicator gets
            // find:filed="true".
            switch (filingIndicator.FilingState)
            {
                case FilingState.FiledNegatively:
                    xbrlTag.CustomAttributes.Add(FilingIndicatorAttributeName, NegativeFilingIndicatorAttributeValue);
                    break;

                case FilingState.Filed:
                    xbrlTag.CustomAttributes.Add(FilingIndicatorAttributeName, PositiveFilingIndicatorAttributeValue);
                    break;

                case FilingState.NonFiled:
                    break;

                // Any FilingState value not listed above throws, so a new state fails loudly
                // rather than being exported without the attribute.
                default:
                    throw new ArgumentOutOfRangeException(
                        "Unknown FilingState value " + filingIndicator.FilingState);
            }

            return (tagAnchor, xbrlTag);
        }
    }
}
