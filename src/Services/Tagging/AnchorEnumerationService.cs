/*
 * Finds tag anchors in two document models. In a Telerik RadDocument the anchors are the
 * DataTagAnnotationRangeStart elements, whose TagIdRef is the anchor id. In a DevExpress rich-edit
 * Document they are the bookmarks recognised as anchor bookmarks, with the id read from the
 * bookmark.
 */
using System.Collections.Generic;
using Data;
using Data.Interfaces;
using DevExpress.XtraRichEdit.API.Native;
using System.Linq;
using Common.DevExpressExtensions;
using Services.Contracts.Tagging;
using Telerik.Windows.Documents.Model;

namespace Services.Tagging
{
  internal sealed class AnchorEnumerationService : IAnchorEnumerationService
  {
    public IEnumerable<IAnchorPresenter> GetAnchors(RadDocument document)
    {
      return document.EnumerateChildrenOfType<DataTagAnnotationRangeStart>();
    }

    public IEnumerable<Bookmark> GetAnchors(Document document, IReadOnlyCollection<string> anchorIds)
    {
      // The ids go into a hash set so each bookmark is checked in constant time. Requested ids
      // that have no bookmark are simply absent from the result.
      var anchorIdsSet = anchorIds.ToHashSet();
      return GetTagBookmarks(document).Where(b => anchorIdsSet.Contains(b.GetTagAnchorId()));
    }

    public IEnumerable<string> GetAnchorIds(RadDocument document)
    {
      return GetAnchors(document).Select(a => a.TagIdRef);
    }

    public IEnumerable<string> GetAnchorIds(Document document)
    {
      // Sorted by start offset so the ids come out in text order, not bookmark collection order.
      return GetTagBookmarks(document)
        .OrderBy(b => b.Range.Start.ToInt())
        .Select(b => b.GetTagAnchorId());
    }

    private static IEnumerable<Bookmark> GetTagBookmarks(Document document)
    {
      return document.Bookmarks.Where(b => b.IsAnchorBookmark());
    }
  }
}
