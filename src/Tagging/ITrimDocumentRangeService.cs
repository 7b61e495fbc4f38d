/*
 * Declares one operation that turns a DevExpress document range into a trimmed native range.
 */
namespace Tagging
{
    using DevExpress.XtraRichEdit.API.Native;
    using DevExpress.XtraRichEdit.API.Native.Implementation;

    internal interface ITrimDocumentRangeService
    {
        NativeDocumentRange TrimRange(DocumentRange range, Document document);
    }
}
