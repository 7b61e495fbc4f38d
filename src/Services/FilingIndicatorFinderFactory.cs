/*
 * Creates a new filing indicator finder on each call, built from the taxonomy of whichever
 * document is current at that moment and a tables editor obtained from the injected delegate.
 */
using System;
using Data;
using Data.Interfaces;
using EnsureThat;
using Services.Contracts;
using Services.Contracts.CurrentDocument;

namespace Services
{
    internal sealed class FilingIndicatorFinderFactory : IFilingIndicatorFinderFactory
    {
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IDocumentTaxonomyFinder _documentTaxonomyFinder;
        private readonly Func<ITablesDocumentEditor> _tablesDocumentEditorFactory;

        public FilingIndicatorFinderFactory(
            ICurrentDocumentService currentDocumentService,
            IDocumentTaxonomyFinder documentTaxonomyFinder,
            Func<ITablesDocumentEditor> tablesDocumentEditorFactory)
        {
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            Ensure.That(documentTaxonomyFinder, nameof(documentTaxonomyFinder)).IsNotNull();
            Ensure.That(tablesDocumentEditorFactory, nameof(tablesDocumentEditorFactory)).IsNotNull();

            _currentDocumentService = currentDocumentService;
            _documentTaxonomyFinder = documentTaxonomyFinder;
            _tablesDocumentEditorFactory = tablesDocumentEditorFactory;
        }

        public IFilingIndicatorFinder CreateFinder()
        {
            // C# evaluates arguments left to right, so if the taxonomy lookup throws, the editor
            // factory is never called.
            return new FilingIndicatorFinder(GetTaxonomy(), _tablesDocumentEditorFactory());
        }

        private ApplicationTaxonomy GetTaxonomy()
        {
            // Reads CurrentDocument on every call instead of caching it, so a later call sees a
            // changed current document.
            return _documentTaxonomyFinder.GetTaxonomy(_currentDocumentService.CurrentDocument);
        }
    }
}
