/*
 * Saves a document's taxonomy extension into a temporary archive by handing the archive path to
 * four specialised savers in turn. The document taxonomy finder acts as the gate: if no taxonomy
 * is found, or it lacks extension support, the call ends before any saver runs. Otherwise the
 * presentation, the definition hypercubes, the calculations and the auto-tag pane state are
 * written in that sequence. The class holds no state besides its injected services.
 */
using Ionic.Zip;

using Data;

using Services.Contracts;
using Services.Contracts.TaxonomyExtension;

using Common.Extensions;

using Services.Helpers;

using Calculations.Contracts.Services;

using EnsureThat;

using TaxonomyData;


namespace Services.TaxonomyExtension
{
    /// <summary>
    /// Writes every part of the extension into the temporary archive at the given path; nothing is
    /// written for documents whose taxonomy does not support extensions.
    /// </summary>
    internal sealed class TaxonomyExtensionSavingService : ITaxonomyExtensionSavingService
    {
        /// <summary>
        /// The finder only decides whether saving happens; each of the other four services writes
        /// one part.
        /// </summary>
        private readonly IDocumentTaxonomyFinder _documentTaxonomyFinder;
        private readonly ITaxonomyPresentationExtensionSavingService _taxonomyPresentationExtensionSavingService;
        private readonly ITaxonomyDefinitionExtensionSavingService _taxonomyDefinitionExtensionSavingService;
        private readonly ICalculationsExtensionSavingService _calculationsExtensionSavingService;
        private readonly IAutoTagPaneStateSavingService _autoTagPaneStateSavingService;


        public TaxonomyExtensionSavingService(IDocumentTaxonomyFinder documentTaxonomyFinder,
            ITaxonomyPresentationExtensionSavingService taxonomyPresentationExtensionSavingService,
            ITaxonomyDefinitionExtensionSavingService taxonomyDefinitionExtensionSavingService,
            ICalculationsExtensionSavingService calculationsExtensionSavingService,
            IAutoTagPaneStateSavingService autoTagPaneStateSavingService)
        {
            // Every dependency is checked at construction, so a null fails here rather than later
            // during a save.
            Ensure.That(documentTaxonomyFinder, nameof(documentTaxonomyFinder)).IsNotNull();
            Ensure.That(taxonomyPresentationExtensionSavingService, nameof(taxonomyPresentationExtensionSavingService)).IsNotNull();
            Ensure.That(taxonomyDefinitionExtensionSavingService, nameof(taxonomyDefinitionExtensionSavingService)).IsNotNull();
            Ensure.That(calculationsExtensionSavingService, nameof(calculationsExtensionSavingService)).IsNotNull();
            Ensure.That(autoTagPaneStateSavingService, nameof(autoTagPaneStateSavingService)).IsNotNull();

            _documentTaxonomyFinder = documentTaxonomyFinder;
            _taxonomyPresentationExtensionSavingService = taxonomyPresentationExtensionSavingService;
            _taxonomyDefinitionExtensionSavingService = taxonomyDefinitionExtensionSavingService;
            _calculationsExtensionSavingService = calculationsExtensionSavingService;
            _autoTagPaneStateSavingService = autoTagPaneStateSavingService;
        }

        public void SaveTaxonomyExtensionIfNeeded(IRatDocument document, string tempArchiveFilePath)
        {
            // The || short-circuits, so IsTaxonomyExtensionSupported is read only after Match has
            // supplied a taxonomy.
            if (_documentTaxonomyFinder.TryGetTaxonomy(document).Match(out var taxonomy) == false || taxonomy.IsTaxonomyExtensionSupported == false)
            {
                return;
            }

            // Each saver receives the same archive path; the hypercubes passed below come from the
            // extension taxonomy's definition.
            _taxonomyPresentationExtensionSavingService.SaveTaxonomyPresentationExtension(taxonomy, tempArchiveFilePath);
            // Only the hypercube collection is passed, not the taxonomy, so this saver sees
            // nothing else of the extension definition.
            _taxonomyDefinitionExtensionSavingService.SaveTaxonomyDefinitionExtension(taxonomy.ExtensionTaxonomy.Definition.Hypercubes.Values, tempArchiveFilePath);
            // These two savers get the archive path alone, with no document or taxonomy argument.
            _calculationsExtensionSavingService.SaveCalculationsExtension(tempArchiveFilePath);
            _autoTagPaneStateSavingService.SaveAutoTagPaneState(tempArchiveFilePath);
        }
    }
}
