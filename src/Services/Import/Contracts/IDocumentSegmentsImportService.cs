using Data;

using DevExpress.XtraRichEdit.API.Native;

using SuccincT.Options;

using Telerik.Windows.Documents.Model;

namespace Services.Import.Contracts
{
    /// <summary>
    /// Imports a document's content into a report as document segments.
    /// </summary>
    public interface IDocumentSegmentsImportService
    {
        void ImportDocumentAsSingleSegment(Document source, IRatDocument target, Option<Document> hiddenSegmentContent);

        void ImportLegacy(RadDocument source, IRatDocument target, bool shouldBeSplitIntoSegments);
    }
}
