namespace Services.AutomaticIncludes
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Data;

    using EnsureThat;
    using SuccincT.Functional;

    using TaxonomyParser.TaxonomyConfiguration.Enums;

    /// <summary>
    ///     The implementation of tag automatic includes exporter.
    /// </summary>
    /// <seealso cref="ITagAutomaticIncludesExporter" />
    internal sealed class TagAutomaticIncludesExporter : ITagAutomaticIncludesExporter
    {
        private readonly ITagAutomaticIncludesFactory _tagAutomaticIncludesFactory;

        /// <summary>
        ///     Initializes a new instance of the <see cref="TagAutomaticIncludesExporter" /> class.
        /// </summary>
        /// <param name="tagAutomaticIncludesFactory">
        ///     The tag automatic includes factory.
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="tagAutomaticIncludesFactory" /> is <see langword="null" />.
        /// </exception>
        public TagAutomaticIncludesExporter(ITagAutomaticIncludesFactory tagAutomaticIncludesFactory)
        {
            Ensure.That(tagAutomaticIncludesFactory, nameof(tagAutomaticIncludesFactory)).IsNotNull();

            _tagAutomaticIncludesFactory = tagAutomaticIncludesFactory;
        }

        /// <summary>
        ///     Inserts the tag automatic includes into the <paramref name="exportDocument" />.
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

            // Each missing include adds one anchor and one tag together, so every created tag has
            // its anchor.
            foreach (AutomaticInclude ai in GetTagAutomaticIncludes(taxonomy, exportDocument))
            {
                (ITagAnchor tagAnchor, IXbrlTag tag) =
                    _tagAutomaticIncludesFactory.CreateTagAnchorWithTagFromAutomaticInclude(
                        ai,
                        taxonomy,
                        exportDocument);

                exportDocument.TagAnchors.Add(tagAnchor);
                exportDocument.XbrlTags.Add(tag);
            }
        }

        private static IEnumerable<AutomaticInclude> GetTagAutomaticIncludes(
            ApplicationTaxonomy taxonomy,
            IRatDocument document)
        {
            return GetAllTagAutomaticIncludes(taxonomy)
                .Into(ais => GetMissingTagAutomaticIncludes(ais, document));
        }

        private static IEnumerable<AutomaticInclude> GetAllTagAutomaticIncludes(ApplicationTaxonomy taxonomy)
        {
            // Placeholder-tag includes are skipped; only unconditional tag includes are added
            // automatically.
            return taxonomy.AutomaticIncludes.Where(
                ai =>
                    ai.Type == AutomaticIncludeType.Tag &&
                    ai.ConditionType != AutomaticIncludeConditionType.PlaceholderTag);
        }

        private static IEnumerable<AutomaticInclude> GetMissingTagAutomaticIncludes(
            IEnumerable<AutomaticInclude> tagAutomaticIncludes,
            IRatDocument document)
        {
            // An include counts as present if its UniqueID is already a tag id, or if any fact
            // already uses its element name, so a value the user tagged by hand is not duplicated.
            return tagAutomaticIncludes
                .Where(
                    ai => document.XbrlTags.TryFind(ai.UniqueID) == null
                          && !document.XbrlTags.GetFactsByElementName(ai.ElementName).Any());
        }
    }
}
