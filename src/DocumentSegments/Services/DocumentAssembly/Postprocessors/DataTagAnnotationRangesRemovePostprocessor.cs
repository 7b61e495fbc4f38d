/*
 * Postprocessor that removes tag bookmarks through the header/footer service. It hands the
 * assembled content and the TagBookmarkRemovalService.RemoveFromDocument method group to that
 * service, and the source document plays no part.
 */
using Data;
using Data.Interfaces;
using Data.Services;
using DevExpress.XtraRichEdit.API.Native;
using EnsureThat;

namespace DocumentSegments.Services.DocumentAssembly.Postprocessors
{
    internal sealed class DataTagAnnotationRangesRemovePostprocessor : DocumentAssemblyPostprocessorBase, IDataTagAnnotationRangesRemovePostprocessor
    {
        private readonly IHeaderFooterService _headerFooterService;

        public DataTagAnnotationRangesRemovePostprocessor(IHeaderFooterService headerFooterService)
        {
            // A null service is rejected here, so ProcessImpl can call it without checking.
            Ensure.That(headerFooterService, nameof(headerFooterService)).IsNotNull();

            _headerFooterService = headerFooterService;
        }

        protected override void ProcessImpl(
            Document content,
            IRatDocument sourceDocument)
        {
            _headerFooterService.UpdateHeadersAndFootersNew(
                content,
                TagBookmarkRemovalService.RemoveFromDocument);
        }
    }
}
