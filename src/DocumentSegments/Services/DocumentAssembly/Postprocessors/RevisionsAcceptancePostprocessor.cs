/*
 * Postprocessor that accepts every tracked revision in the assembled content, so no pending
 * changes remain; the source document argument is not used.
 */
using Data;
using Data.Interfaces;
using DevExpress.XtraRichEdit.API.Native;

namespace DocumentSegments.Services.DocumentAssembly.Postprocessors
{
    internal sealed class RevisionsAcceptancePostprocessor : DocumentAssemblyPostprocessorBase, IRevisionsAcceptancePostprocessor
    {
        protected override void ProcessImpl(
            Document content,
            IRatDocument sourceDocument)
        {
            // Accept all tracked changes
            content.Revisions.AcceptAll();
        }
    }
}
