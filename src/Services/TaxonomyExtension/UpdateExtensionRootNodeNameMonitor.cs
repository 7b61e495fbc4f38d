/*
 * Handles the request event raised after an extension load or a fallback initialization by writing
 * the package display name onto the extension's presentation root and, if present, the extension
 * calculation hierarchy. The name comes from ITaxonomyExtensionNamingService, so it follows the
 * current document's chosen entity and current-period year. Nothing is changed when the current
 * document has no taxonomy or its taxonomy does not support extensions.
 */
using Data;

using Services.Contracts;
using EnsureThat;
using Services.Contracts.CurrentDocument;
using Calculations.Contracts.Models;
using Common.Extensions;
using Calculations.Contracts;
using Common.Events;
using Services.Contracts.Events;
using Services.Contracts.TaxonomyExtension;

namespace Services.TaxonomyExtension
{
    internal sealed class UpdateExtensionRootNodeNameMonitor : IHandles<UpdateExtensionRootNodeNameRequestedEvent>
    {
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IDocumentTaxonomyFinder _documentTaxonomyFinder;
        private readonly IExtensionCalculationHierarchyRepository _extensionCalculationHierarchyRepository;
        private readonly ITaxonomyExtensionNamingService _taxonomyExtensionNamingService;

        public UpdateExtensionRootNodeNameMonitor(ICurrentDocumentService currentDocumentService,
            IDocumentTaxonomyFinder documentTaxonomyFinder,
            IExtensionCalculationHierarchyRepository extensionCalculationHierarchyRepository,
            ITaxonomyExtensionNamingService taxonomyExtensionNamingService)
        {
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            Ensure.That(documentTaxonomyFinder, nameof(documentTaxonomyFinder)).IsNotNull();
            Ensure.That(extensionCalculationHierarchyRepository, nameof(extensionCalculationHierarchyRepository)).IsNotNull();
            Ensure.That(taxonomyExtensionNamingService, nameof(taxonomyExtensionNamingService)).IsNotNull();

            _currentDocumentService = currentDocumentService;
            _documentTaxonomyFinder = documentTaxonomyFinder;
            _extensionCalculationHierarchyRepository = extensionCalculationHierarchyRepository;
            _taxonomyExtensionNamingService = taxonomyExtensionNamingService;
        }

        public void Handle(UpdateExtensionRootNodeNameRequestedEvent domainEvent)
        {
            // ExtensionTaxonomy is dereferenced only after both checks pass, so a taxonomy without
            // extension support is never touched.
            if (_documentTaxonomyFinder.TryGetTaxonomy(_currentDocumentService.CurrentDocument)
                .Match(out var taxonomy) == false || taxonomy.IsTaxonomyExtensionSupported == false)
            {
                return;
            }

            var packageName = _taxonomyExtensionNamingService.GetTaxonomyPackageName();

            // The display label and the standard label get the same package name.
            taxonomy.ExtensionTaxonomy.PresentationNode.DisplayLabel = packageName;
            taxonomy.ExtensionTaxonomy.PresentationNode.StandardLabel = packageName;

            var extensionCalculationHierarchy = _extensionCalculationHierarchyRepository.CalculationHierarchy;

            // The presentation root is already renamed at this point; only the calculation
            // hierarchy is skipped when the repository holds the Empty hierarchy.
            if (extensionCalculationHierarchy == CalculationHierarchy.Empty)
            {
                return;
            }

            extensionCalculationHierarchy.Label = packageName;
        }
    }
}
