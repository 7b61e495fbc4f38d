/*
 * Contract that may return an adjusted range for a field found in a range, or none.
 */
using DevExpress.XtraRichEdit.API.Native;

using SuccincT.Options;

namespace Services.Contracts
{
    public interface IBookmarkPositioningService
    {
        Option<DocumentRange> TryHandleFieldInRange(SubDocument document, DocumentRange range);
    }
}
