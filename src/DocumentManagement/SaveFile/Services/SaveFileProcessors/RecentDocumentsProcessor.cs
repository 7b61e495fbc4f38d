/*
 * Save step that records the target path with the recent documents service. On a plain save this
 * is the document's existing path; on a save-as it is the newly chosen one.
 */
using EnsureThat;
using RecentDocuments.Contracts;

namespace DocumentManagement.SaveFile.Services.SaveFileProcessors
{
    internal sealed class RecentDocumentsProcessor : SaveFileProcessorBase
    {
        private readonly IRecentDocumentsService _recentDocumentsService;

        public RecentDocumentsProcessor(IRecentDocumentsService recentDocumentsService)
        {
            Ensure.That(recentDocumentsService, nameof(recentDocumentsService)).IsNotNull();

            _recentDocumentsService = recentDocumentsService;
        }

        protected override void ProcessImpl(SaveFileProcessorParams @params)
        {
            _recentDocumentsService.TryAddToRecentDocuments(@params.FilePath);
        }
    }
}
