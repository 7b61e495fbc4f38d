/*
 * One assembly step working on the document being assembled, given the segments container and the
 * segments permitted for it.
 */
using System.Collections.Generic;
using Data.DocumentSegments;
using Data.Interfaces;
using DevExpress.XtraRichEdit.API.Native;

namespace DocumentSegments.Services.DocumentAssembly.Processors
{
    internal interface IDocumentAssemblyProcessor
    {
        void Process(IDocumentSegmentsContainer segmentsContainer, IReadOnlyCollection<IRaSegment> permittedSegments, Document assemblingDocument);
    }
}
