/*
 * Open-file step that records the opened document in the recent-documents list. Legacy documents
 * are skipped. The legacy check uses the filePath argument, but the path that gets recorded is the
 * document's own FilePath.
 */
#region

using EnsureThat;
using Data;
using RecentDocuments.Contracts;

#endregion

namespace DocumentManagement.OpenFile.Services.OpenFileProcessors
{

    internal sealed class RecentDocumentsProcessor : OpenFileProcessorBase
    {
        public RecentDocumentsProcessor(IRecentDocumentsService recentDocumentsService)
        {
            Ensure.That(recentDocumentsService).IsNotNull();
            _recentDocumentsService = recentDocumentsService;
        }


        protected override void ProcessImpl(IRatDocument document, string filePath)
        {
            if (IsLegacyDocument(filePath)) return;
            _recentDocumentsService.TryAddToRecentDocuments(
                                                            document.FilePath);
        }


        #region Fields

        readonly IRecentDocumentsService _recentDocumentsService;

        #endregion
    }

}
