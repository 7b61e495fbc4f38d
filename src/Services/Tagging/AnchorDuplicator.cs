using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.DevExpressExtensions;
using Common.Extensions;
using Data;
using Data.DocumentSegments;
using Data.Interfaces;
using DevExpress.XtraRichEdit.API.Native;
using EnsureThat;
using Services.Contracts.Tagging;

namespace Services.Tagging
{
  /// <summary>
  /// Duplicates anchors, which also requires duplicating the document segment, XBRL tags, and footnotes.
  /// </summary>
  /// <remarks>Call <see cref="Dispose"/> to persist the items to the document's repository. 
  /// This entire object is a repository for duplicated items, and is to ensure that we don't save changes to the repositories multiple times.</remarks>
  internal sealed class AnchorDuplicator : IAnchorDuplicator, IDisposable
  {
    private readonly IRatDocument _document;
    private readonly ITagAnchorFactory _tagAnchorFactory;
    private readonly IXbrlTagFactory _xbrlTagFactory;
    private readonly IXbrlFootnoteFactory _xbrlFootnoteFactory;
    private bool _isDisposed;

    public AnchorDuplicator(IRatDocument document, ITagAnchorFactory tagAnchorFactory, IXbrlTagFactory xbrlTagFactory, IXbrlFootnoteFactory xbrlFootnoteFactory)
    {
      Ensure.That(document, nameof(document)).IsNotNull();
      Ensure.That(tagAnchorFactory, nameof(tagAnchorFactory)).IsNotNull();
      Ensure.That(xbrlTagFactory, nameof(xbrlTagFactory)).IsNotNull();
      Ensure.That(xbrlFootnoteFactory, nameof(xbrlFootnoteFactory)).IsNotNull();

      _document = document;
      _tagAnchorFactory = tagAnchorFactory;
      _xbrlTagFactory = xbrlTagFactory;
      _xbrlFootnoteFactory = xbrlFootnoteFactory;
    }

    /// <summary>
    /// The anchor is cloned first because the tag clones need its new Id for AnchorRef and the
    /// anchor's tag list must be replaced afterwards.
    /// </summary>
    public ITagAnchor Duplicate(Bookmark tagAnchorBookmark, IRaSegmentContent segmentContent)
    {
      var duplicatedTagAnchor = DuplicateTagAnchor(tagAnchorBookmark, segmentContent);
      UpdateTagsForAnchor(duplicatedTagAnchor, DuplicateTags(duplicatedTagAnchor, segmentContent.SegmentId));
      return duplicatedTagAnchor;
    }

    /// <summary>
    /// Saving more than once is prevented. The three repositories are saved together so anchors,
    /// tags and footnotes remain consistent with one another.
    /// </summary>
    public void Dispose()
    {
      if (_isDisposed)
      {
        return;
      }

      _isDisposed = true;

      //Note: persisting these to the repositories is coupled
      _document.TagAnchors.SaveChanges();
      _document.XbrlTags.SaveChanges();
      _document.XbrlFootnotes.SaveChanges();
    }

    private ITagAnchor DuplicateTagAnchor(Bookmark tagAnchorBookmark, IRaSegmentContent segmentContent)
    {
      //duplicate the tag anchor
      //note: this overrides the anchor reference from the originating document.
      var newTagAnchor = CloneTagAnchor(GetTagAnchor(tagAnchorBookmark), segmentContent.SegmentId);
      // The bookmark is replaced at the same start and length with one named after the new anchor
      // Id, so the segment content now refers to the clone and no longer to the source anchor.
      UpdateTagAnchorBookmarkName(tagAnchorBookmark, newTagAnchor.Id, segmentContent);
      _document.TagAnchors.Add(newTagAnchor);
      return newTagAnchor;
    }

    private ITagAnchor CloneTagAnchor(ITagAnchor tagAnchor, Guid segmentId)
    {
      // Each clone receives a fresh Guid id, so duplicating the same anchor twice yields two
      // separate anchors.
      var newTagAnchor = _tagAnchorFactory.Clone(tagAnchor, Guid.NewGuid().ToString());
      newTagAnchor.DocumentSegmentId = segmentId;
      return newTagAnchor;
    }

    private ITagAnchor GetTagAnchor(Bookmark tagAnchorBookmark)
    {
      return _document.TagAnchors.Find(tagAnchorBookmark.GetTagAnchorId());
    }

    private static void UpdateTagAnchorBookmarkName(Bookmark tagAnchorBookmark, string clonedTagAnchorId, IRaSegmentContent segmentContent)
    {
      var start = tagAnchorBookmark.Range.Start.ToInt();
      var length = tagAnchorBookmark.Range.Length;

      // The range is read before the bookmark is removed because it cannot be read afterwards.
      segmentContent.NewContent.Bookmarks.Remove(tagAnchorBookmark);
      segmentContent.NewContent.Bookmarks.Create(segmentContent.NewContent.CreatePosition(start), length, clonedTagAnchorId.GetAnchorBookmarkName());
    }

    private IEnumerable<IXbrlTag> DuplicateTags(ITagAnchor tagAnchor, Guid segmentId)
    {
      // ToList forces the tags to be cloned exactly once. Deferred evaluation would clone them
      // again, with new Guids, every time the sequence was enumerated.
      var newTags = tagAnchor.Tags.Select(id => DuplicateTag(GetTag(id), segmentId)).ToList();
      _document.XbrlTags.AddRange(newTags);
      return newTags;
    }

    private IXbrlTag GetTag(string tagId)
    {
      return _document.XbrlTags.Find(tagId);
    }

    private IXbrlTag DuplicateTag(IXbrlTag tag, Guid segmentId)
    {
      var newTag = _xbrlTagFactory.Clone(tag, Guid.NewGuid().ToString());

      //if the tag has a footnote, duplicate it.
      if (newTag.FootnoteId.HasValue)
      {
        // The footnote is recreated from its content, not shared with the source tag, and is given
        // the target segment. Its TagId is the new tag's Id, and the new tag refers to the
        // footnote.
        var newFootnote = GetDuplicatedFootnote(newTag, segmentId);
        newTag.FootnoteId = newFootnote.Id.Some();
        _document.XbrlFootnotes.Add(newFootnote);
      }

      newTag.DocumentSegmentId = segmentId;
      return newTag;
    }

    private IXbrlFootnote GetDuplicatedFootnote(IXbrlFact tag, Guid segmentId)
    {
      var footnote = _document.XbrlFootnotes.Find(tag.FootnoteId.AsValue());
      return _xbrlFootnoteFactory.Create(tag.Id, footnote.Content, segmentId);
    }

    private void UpdateTagsForAnchor(ITagAnchor duplicatedTagAnchor, IEnumerable<IXbrlTag> newTags)
    {
      // The clone still lists the source tag Ids at this point, and they are replaced here by the
      // Ids of the new tags.
      duplicatedTagAnchor.Tags.Clear();
      foreach (var tag in newTags)
      {
        duplicatedTagAnchor.Tags.Add(tag.Id);
        tag.AnchorRef = duplicatedTagAnchor.Id;
      }
    }
  }
}
