/*
 * Assembles a document's permitted segments into one DevExpress Document and returns it.
 */
using System.Collections.Generic;
using Data;
using Data.DocumentSegments;
using DevExpress.XtraRichEdit.API.Native;

namespace DocumentSegments.Services
{
    internal interface IDocumentContentAssemblyService
    {
        Document AssembleSegments(IRatDocument document, IReadOnlyCollection<IRaSegment> permittedSegments);
    }
}
