/*
 * Restores a document's taxonomy extension from its saved zip archive or, when there is no file to
 * read, only builds the extension calculation tree from the document.
 * LoadTaxonomyExtensionIfNeeded picks between these paths, and LoadTaxonomyExtension opens the
 * archive, sets its password and hands it to the auto-tag, presentation, calculation and
 * definition loaders in a fixed order. The calculation tree is initialized after the calculation
 * load and before the definition load. Every path that completes ends by raising the root-name
 * event, so its handler sees the finished state.
 */
using System.IO;
using Ionic.Zip;

using Data;

using Services.Contracts.Events;

using Common.Events;

using Services.Contracts.TaxonomyExtension;

using Calculations.Contracts.Services;

using Services.Helpers;
using EnsureThat;
using TaxonomyData;


namespace Services.TaxonomyExtension
{
    internal sealed class TaxonomyExtensionLoadingService : ITaxonomyExtensionLoadingService
    {
        private readonly ITaxonomyPresentationExtensionLoadingService _taxonomyPresentationExtensionLoadingService;
        private readonly ICalculationsExtensionLoadingService _calculationsExtensionLoadingService;
        private readonly ICalculationHierarchyPaneInitializationService _calculationHierarchyPaneInitializationService;
        private readonly ITaxonomyDefinitionExtensionLoadingService _definitionExtensionLoadingService;
        private readonly IAutoTagPaneStateLoadingService _autoTagPaneStateLoadingService;


        public TaxonomyExtensionLoadingService(ITaxonomyPresentationExtensionLoadingService taxonomyPresentationExtensionLoadingService,
            ICalculationsExtensionLoadingService calculationsExtensionLoadingService,
            ICalculationHierarchyPaneInitializationService calculationHierarchyPaneInitializationService,
            ITaxonomyDefinitionExtensionLoadingService definitionExtensionLoadingService,
            IAutoTagPaneStateLoadingService autoTagPaneStateLoadingService)
        {
            Ensure.That(taxonomyPresentationExtensionLoadingService, nameof(taxonomyPresentationExtensionLoadingService)).IsNotNull();
            Ensure.That(calculationsExtensionLoadingService, nameof(calculationsExtensionLoadingService)).IsNotNull();
            Ensure.That(calculationHierarchyPaneInitializationService, nameof(calculationHierarchyPaneInitializationService)).IsNotNull();
            Ensure.That(definitionExtensionLoadingService, nameof(definitionExtensionLoadingService)).IsNotNull();
            Ensure.That(autoTagPaneStateLoadingService, nameof(autoTagPaneStateLoadingService)).IsNotNull();

            _taxonomyPresentationExtensionLoadingService = taxonomyPresentationExtensionLoadingService;
            _calculationsExtensionLoadingService = calculationsExtensionLoadingService;
            _calculationHierarchyPaneInitializationService = calculationHierarchyPaneInitializationService;
            _definitionExtensionLoadingService = definitionExtensionLoadingService;
            _autoTagPaneStateLoadingService = autoTagPaneStateLoadingService;
        }

        /// <summary>
        /// An unsaved document and a saved one whose file no longer exists get the same fallback:
        /// no archive is read, and only the calculation tree is built and the root name refreshed.
        /// Only a saved document with an existing file is loaded, and that path always keeps usage
        /// indicators.
        /// </summary>
        public void LoadTaxonomyExtensionIfNeeded(IRatDocument document)
        {
            if (!document.IsSaved)
            {
                InitializeCalculationExtensionHierarchyTree(document);
                UpdateExtensionCalculationHierarchyTreeRootName();
                return;
            }

            if (!File.Exists(document.FilePath))
            {
                InitializeCalculationExtensionHierarchyTree(document);
                UpdateExtensionCalculationHierarchyTreeRootName();
                return;
            }

            LoadTaxonomyExtension(document, document.FilePath, shouldKeepUsageIndicators: true);
        }

        private void UpdateExtensionCalculationHierarchyTreeRootName()
        {
            // The rename goes through a domain event rather than a direct call;
            // UpdateExtensionRootNodeNameMonitor handles it and writes the package name onto the
            // extension presentation root and calculation hierarchy.
            DomainEvents.Raise(new UpdateExtensionRootNodeNameRequestedEvent());
        }

        private void InitializeCalculationExtensionHierarchyTree(IRatDocument document)
        {
            _calculationHierarchyPaneInitializationService.Initialize(document);
        }

        /// <summary>
        /// filePath need not be the document's own path, and shouldKeepUsageIndicators reaches only
        /// the presentation loader. The archive is disposed when the using block ends, so every
        /// loader must finish reading it inside this call.
        /// </summary>
        public void LoadTaxonomyExtension(IRatDocument document, string filePath, bool shouldKeepUsageIndicators)
        {
            using (var zip = ZipFile.Read(filePath))
            {
                // Set before any entry is checked or opened, because every later step reads
                // entries from this same archive object.
                zip.Password = ZipPasswordFileHelper.ZipPassword;

                // Runs before the entry checks and whichever extension entries are present.
                _autoTagPaneStateLoadingService.TryLoadAutoTagPaneState(zip);

                // Each extension part is optional; a missing entry only skips its loader, and the
                // remaining steps still run.
                if (ZipPasswordFileHelper.DoesZipContainEntry(zip, "presentationNodesExtension"))
                {
                    _taxonomyPresentationExtensionLoadingService.LoadTaxonomyPresentationExtension(document, zip, shouldKeepUsageIndicators);
                }

                if (ZipPasswordFileHelper.DoesZipContainEntry(zip, "calculationNodesExtension"))
                {
                    _calculationsExtensionLoadingService.LoadCalculationsExtension(zip);
                }

                // Placed after the calculation load so the pane is initialized from whatever that
                // step loaded; it also runs when the archive has no calculation entry.
                InitializeCalculationExtensionHierarchyTree(document);

                if (ZipPasswordFileHelper.DoesZipContainEntry(zip, "definitionNodesExtension"))
                {
                    _definitionExtensionLoadingService.LoadTaxonomyDefinitionExtension(document, zip);
                }

                UpdateExtensionCalculationHierarchyTreeRootName();
            }
        }
    }
}
