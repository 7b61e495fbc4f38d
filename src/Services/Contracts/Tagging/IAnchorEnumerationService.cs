/*
 * Enumerates anchors and anchor ids in both a Telerik RadDocument and a DevExpress Document; the
 * DevExpress overload returns Bookmarks for the given anchor ids.
 */
using Telerik.Windows.Documents.Model;
using System.Collections.Generic;
using Data.Interfaces;
using DevExpress.XtraRichEdit.API.Native;

namespace Services.Contracts.Tagging
{
   public interface IAnchorEnumerationService
   {
      IEnumerable<IAnchorPresenter> GetAnchors(RadDocument document);

      IEnumerable<Bookmark> GetAnchors(Document document, IReadOnlyCollection<string> anchorIds);

      IEnumerable<string> GetAnchorIds(RadDocument document);

      IEnumerable<string> GetAnchorIds(Document document);
   }
}
