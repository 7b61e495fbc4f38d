/*
 * Save step that passes the document and this save's temporary archive path to the taxonomy
 * extension saving service; the document-saving step receives the same temp path.
 */
using Services.Contracts.TaxonomyExtension;

namespace DocumentManagement.SaveFile.Services.SaveFileProcessors
{
    internal class SaveTaxonomyExtensionProcessor : SaveFileProcessorBase
    {
        private readonly ITaxonomyExtensionSavingService _taxonomyExtensionSavingService;

        public SaveTaxonomyExtensionProcessor(ITaxonomyExtensionSavingService taxonomyExtensionSavingService)
        {
            _taxonomyExtensionSavingService = taxonomyExtensionSavingService;
        }

        protected override void ProcessImpl(SaveFileProcessorParams @params)
        {
            _taxonomyExtensionSavingService.SaveTaxonomyExtensionIfNeeded(@params.Document, @params.TempArchiveFilePath);
        }
    }
}
