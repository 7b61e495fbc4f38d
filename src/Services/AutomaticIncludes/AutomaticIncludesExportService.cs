namespace Services.AutomaticIncludes
{
    using System;

    using Common.Extensions;

    using Contracts;
    using Data;
    using EnsureThat;

    /// <summary>
    ///     The implementation of automatic includes export service.
    /// </summary>
    /// <seealso cref="IAutomaticIncludesExportService" />
    internal sealed class AutomaticIncludesExportService : IAutomaticIncludesExportService
    {
        private readonly IDocumentTaxonomyFinder _documentTaxonomyFinder;

        private readonly ITupleAutomaticIncludesExporter _tupleAutomaticIncludesExporter;
        private readonly ITagAutomaticIncludesExporter _tagAutomaticIncludesExporter;
        private readonly IFilingIndicatorsExporter _filingIndicatorsExporter;

        /// <summary>
        ///     Initializes a new instance of the <see cref="AutomaticIncludesExportService" /> class.
        /// </summary>
        /// <param name="documentTaxonomyFinder">
        ///     The document taxonomy finder.
        /// </param>
        /// <param name="tupleAutomaticIncludesExporter">
        ///     The tuple automatic includes exporter.
        /// </param>
        /// <param name="tagAutomaticIncludesExporter">
        ///     The tag automatic includes exporter.
        /// </param>
        /// <param name="filingIndicatorsExporter">
        ///     The filing indicators exporter.
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="documentTaxonomyFinder" /> is <see langword="null" />.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="tupleAutomaticIncludesExporter" /> is <see langword="null" />.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="tagAutomaticIncludesExporter" /> is <see langword="null" />.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="filingIndicatorsExporter" /> is <see langword="null" />.
        /// </exception>
        public AutomaticIncludesExportService(
            IDocumentTaxonomyFinder documentTaxonomyFinder,
            ITupleAutomaticIncludesExporter tupleAutomaticIncludesExporter,
            ITagAutomaticIncludesExporter tagAutomaticIncludesExporter,
            IFilingIndicatorsExporter filingIndicatorsExporter)
        {
            Ensure.That(documentTaxonomyFinder, nameof(documentTaxonomyFinder)).IsNotNull();
            Ensure.That(tupleAutomaticIncludesExporter, nameof(tupleAutomaticIncludesExporter)).IsNotNull();
            Ensure.That(tagAutomaticIncludesExporter, nameof(tagAutomaticIncludesExporter)).IsNotNull();
            Ensure.That(filingIndicatorsExporter, nameof(filingIndicatorsExporter)).IsNotNull();

            _documentTaxonomyFinder = documentTaxonomyFinder;
            _tupleAutomaticIncludesExporter = tupleAutomaticIncludesExporter;
            _tagAutomaticIncludesExporter = tagAutomaticIncludesExporter;
            _filingIndicatorsExporter = filingIndicatorsExporter;
        }

        /// <summary>
        ///     Inserts the automatic includes into the export document.
        /// </summary>
        /// <param name="exportDocument">
        ///     The export document.
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="exportDocument" /> is <see langword="null" />.
        /// </exception>
        public void InsertAutomaticIncludes(IRatDocument exportDocument)
        {
            Ensure.That(exportDocument, nameof(exportDocument)).IsNotNull();

            // If the document has no taxonomy, nothing is inserted and nothing is saved.
            _documentTaxonomyFinder
                .TryGetTaxonomy(exportDocument)
                .MatchExec(t => { InsertAutomaticIncludes(exportDocument, t); });
        }

        private void InsertAutomaticIncludes(IRatDocument document, ApplicationTaxonomy taxonomy)
        {
            // Tuples are inserted first, then tags, then filing indicators. All three only add to
            // the in-memory collections; the saves below persist them together.
            _tupleAutomaticIncludesExporter.InsertIncludes(taxonomy, document);
            _tagAutomaticIncludesExporter.InsertIncludes(taxonomy, document);
            _filingIndicatorsExporter.InsertIncludes(taxonomy, document);

            // The anchors are saved before the tags and tuples that belong to them. Each
            // collection is saved on its own, so a failure part-way through can leave earlier
            // saves committed.
            document.TagAnchors.SaveChanges();
            document.XbrlTags.SaveChanges();
            document.XbrlTuples.SaveChanges();
        }
    }
}
