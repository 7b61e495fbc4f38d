/*
 * Contract proposing a note name from a DevExpress document's selection.
 */
using DevExpress.XtraRichEdit.API.Native;

namespace Bookmarks.Services.InsertNoteNumber
{
    internal interface ISuggestedNoteNameService
    {
        string GetSuggestedNoteNameFromDocumentSelection(Document document);
    }
}
