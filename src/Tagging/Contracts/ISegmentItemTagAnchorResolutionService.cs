/*
 * Assigns values to segment item tag anchors in an assembled document, using its source document
 * and the processed segment contents.
 */
using System.Collections.Generic;
using DevExpress.XtraRichEdit.API.Native;
using Data;

namespace Tagging.Contracts
{
    public interface ISegmentItemTagAnchorResolutionService
    {
        void AssignValuesToSegmentItemTagAnchors(
            IRatDocument assembledDocument,
            IRatDocument sourceDocument,
            IReadOnlyCollection<Document> processedSegmentContents);
    }
}
