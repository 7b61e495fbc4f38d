/*
 * Pairs a segment id with its content in two editor models, a Telerik RadDocument and a DevExpress
 * Document.
 */
using DevExpress.XtraRichEdit.API.Native;
using Telerik.Windows.Documents.Model;

namespace Data.DocumentSegments
{
    public interface IRaSegmentContent
    {
        System.Guid SegmentId { get; }

        RadDocument Content { get; }

        Document NewContent { get; set; }
    }
}
