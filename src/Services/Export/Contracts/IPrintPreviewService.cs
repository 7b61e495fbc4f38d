/*
 * Shows a print preview of a Telerik RadDocument, with options for the title, bookmarks and
 * comments.
 */
using Telerik.Windows.Documents.Model;

namespace Services.Export.Contracts;

public interface IPrintPreviewService
{
   void ShowPrintPreviewDialog(RadDocument document, string documentTitle, bool showBookmarks, bool showOrHideComments);
}
