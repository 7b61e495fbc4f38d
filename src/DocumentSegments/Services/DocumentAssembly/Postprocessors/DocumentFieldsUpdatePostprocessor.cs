/*
 * Refreshes all fields of the assembled content as a postprocessor step. It leaves the source
 * document unused.
 */
using Data;
using Data.DocumentSegments;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;
using EnsureThat;
using Services.Tagging;
using Common.DevExpressExtensions;

namespace DocumentSegments.Services.DocumentAssembly.Postprocessors
{
    internal sealed class DocumentFieldsUpdatePostprocessor : SegmentTagsSynchronizationPostprocessorBase, IDocumentFieldsUpdatePostprocessor
    {
        public DocumentFieldsUpdatePostprocessor(ISegmentTagsSynchronizationService segmentTagsSynchronizationService)
            : base(segmentTagsSynchronizationService)
        {
        }

        protected override void ProcessImpl(Document content, IRatDocument sourceDocument)
        {           
            // The false argument is passed unchanged to the shared UpdateAllFields extension.
            content.UpdateAllFields(false);
        }
    }
}
