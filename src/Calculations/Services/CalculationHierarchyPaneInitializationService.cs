/*
 * Builds the calculation hierarchy shown in the pane and announces it. Initialize marks the core
 * hierarchy expanded and checks whether the document's taxonomy supports extension. If it does, it
 * shows the extension hierarchy, creating and storing an empty one when none has sections yet;
 * otherwise it shows the core one. It then raises CalculationHierarchyConstructedEvent with that
 * hierarchy and a flag telling whether the core hierarchy has any sections.
 */
using Calculations.Contracts;
using Calculations.Contracts.Events;
using Calculations.Contracts.Models;
using Common.Events;
using Common.Extensions;
using EnsureThat;
using Services.Contracts;

namespace Calculations.Services
{
    internal sealed class CalculationHierarchyPaneInitializationService :
        Contracts.Services.ICalculationHierarchyPaneInitializationService
    {
        /// <summary>
        /// EnsureThat throws if any of the three dependencies is null.
        /// </summary>
        public CalculationHierarchyPaneInitializationService(IDocumentTaxonomyFinder documentTaxonomyFinder,
            ICoreCalculationsHierarchyRepository
                coreCalculationsHierarchyRepository,
            IExtensionCalculationHierarchyRepository extensionCalculationHierarchyRepository)
        {
            Ensure.That(documentTaxonomyFinder, nameof(documentTaxonomyFinder)).IsNotNull();
            Ensure.That(coreCalculationsHierarchyRepository, nameof(coreCalculationsHierarchyRepository)).IsNotNull();
            Ensure.That(extensionCalculationHierarchyRepository, nameof(extensionCalculationHierarchyRepository)).IsNotNull();

            _documentTaxonomyFinder = documentTaxonomyFinder;
            _coreCalculationsHierarchyRepository = coreCalculationsHierarchyRepository;
            _extensionCalculationHierarchyRepository = extensionCalculationHierarchyRepository;
        }

        public void Initialize(Data.IRatDocument document)
        {
            var coreHierarchy = _coreCalculationsHierarchyRepository.CalculationHierarchy;
            // The core hierarchy is expanded even when the extension hierarchy is the one sent
            // out.
            coreHierarchy.IsExpanded = true;

            DomainEvents.Raise(
                new CalculationHierarchyConstructedEvent(
                    _documentTaxonomyFinder.DoesTaxonomySupportExtension(document)
                        ? GetOrCreateExtensionCalculationHierarchy(coreHierarchy)
                        : coreHierarchy,
                    coreHierarchy.CalculationSections.IsNotEmpty()));
        }

        private CalculationHierarchy GetOrCreateExtensionCalculationHierarchy(CalculationHierarchy
            coreCalculationHierarchy)
        {
            // An extension hierarchy that already has sections is returned as is, keeping earlier
            // edits. One that exists but has no sections counts as missing and is replaced by a
            // new empty one on every call.
            if (_extensionCalculationHierarchyRepository.CalculationHierarchy.CalculationSections.IsNotEmpty())
                return _extensionCalculationHierarchyRepository.CalculationHierarchy;

            // The new hierarchy takes the core severity and label, and is stored in the repository
            // before being returned, so later calls and other users of the repository get this
            // same object.
            var extensionCalculationHierarchy = CalculationHierarchy.CreateEmpty(coreCalculationHierarchy.Severity);
            extensionCalculationHierarchy.Label = coreCalculationHierarchy.Label;
            _extensionCalculationHierarchyRepository.Initialize(extensionCalculationHierarchy);
            return extensionCalculationHierarchy;
        }

        private readonly IDocumentTaxonomyFinder _documentTaxonomyFinder;
        private readonly ICoreCalculationsHierarchyRepository _coreCalculationsHierarchyRepository;
        private readonly IExtensionCalculationHierarchyRepository _extensionCalculationHierarchyRepository;
    }
}
