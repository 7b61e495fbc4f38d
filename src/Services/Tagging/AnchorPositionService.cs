/*
 * Numbers the tag anchors of a segment by their order in the segment's text and stores that
 * number, zero-padded to a common width, in each anchor's Position. The display string is built
 * from the same number. Anchor ids come from the enumeration service for the segment's content and
 * are then resolved through the document's TagAnchors repository. The document-wide overload
 * repeats this for every segment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.DevExpressExtensions;
using Common.Extensions;
using Data;
using Data.Interfaces;
using DevExpress.XtraRichEdit.API.Native;
using EnsureThat;
using Prism.Logging;
using Services.Contracts.Tagging;
using Words = Services.Properties.Resources;

namespace Services.Tagging
{
  internal sealed class AnchorPositionService : IAnchorPositionService
  {
    private readonly IAnchorEnumerationService _anchorEnumerationService;
    private readonly ILoggerFacade _logger;

    public AnchorPositionService(IAnchorEnumerationService anchorEnumerationService, ILoggerFacade logger)
    {
      Ensure.That(anchorEnumerationService, nameof(anchorEnumerationService)).IsNotNull();
      Ensure.That(logger, nameof(logger)).IsNotNull();

      _anchorEnumerationService = anchorEnumerationService;
      _logger = logger;
    }

    public void UpdateAnchorPositions(IRatDocument document, Document segmentContent)
    {
      Ensure.That(document, nameof(document)).IsNotNull();
      Ensure.That(segmentContent, nameof(segmentContent)).IsNotNull();

      var anchorIdOrderedList = GetAnchorIdsOrderedList(segmentContent);
      // The width comes from the anchor count, so every number in a segment has the same number of
      // digits.
      var padWithLeadingZeroesStringFormat = GetPadWithLeadingZeroesStringFormat(anchorIdOrderedList.Count);

      for (var i = 0; i < anchorIdOrderedList.Count; i++)
      {
        // An id with no matching anchor is skipped but still uses up its index, so the numbers
        // stay tied to text order.
        var anchor = document.TagAnchors.TryFind(anchorIdOrderedList[i]);
        if (anchor != null)
        {
          anchor.Position = FormatIndex(i, padWithLeadingZeroesStringFormat);
        }
      }
    }

    public void UpdateAnchorPositions(IRatDocument document, Guid segmentId)
    {
      Ensure.That(document, nameof(document)).IsNotNull();

      var segmentContent = GetSegmentContentById(document, segmentId);
      UpdateAnchorPositions(document, segmentContent);
    }

    public void UpdateAnchorPositions(IRatDocument document)
    {
      Ensure.That(document, nameof(document)).IsNotNull();

      foreach (var segmentContent in document.DocumentSegments.GetAllSegments())
      {
        UpdateAnchorPositions(document, segmentContent.NewContent);
      }
    }

    public string GetAnchorPositionDisplayString(IRatDocument document, ITagAnchor anchor)
    {
      Ensure.That(document, nameof(document)).IsNotNull();
      Ensure.That(anchor, nameof(anchor)).IsNotNull();

      try
      {
        var segmentContent = GetSegmentContentById(document, anchor.DocumentSegmentId);
        var anchorOrderedList = GetAnchorIdsOrderedList(segmentContent);
        var padWithLeadingZeroesStringFormat = GetPadWithLeadingZeroesStringFormat(anchorOrderedList.Count);

        // IndexOf gives -1 when the anchor is not in the segment's list, which FormatIndex turns
        // into 0.
        var position = FormatIndex(anchorOrderedList.IndexOf(anchor.Id), padWithLeadingZeroesStringFormat);
        return string.Format(Words.DocumentHelperGetAnchorDisplayNamePositionString, position);
      }
      catch (Exception e)
      {
        _logger.Error($"An error occurred while calculating the '{anchor.Id}' anchor position: {e}");
        return string.Empty;
      }
    }

    private IList<string> GetAnchorIdsOrderedList(Document segmentContent)
    {
      return _anchorEnumerationService.GetAnchorIds(segmentContent).ToList();
    }

    private static string GetPadWithLeadingZeroesStringFormat(int maxNumber)
    {
      // For example, 12 anchors give Log10(12) = 1.08, floor(2.08) = 2, so the format is "D2" and
      // the third anchor becomes "03". With exactly 10 anchors, Log10 is 1, so the format is also
      // "D2".
      return "D" + GetNumberOfDigits(maxNumber);
    }

    private static double GetNumberOfDigits(int number)
    {
      return Math.Floor(Math.Log10(number)+1);
    }

    private static string FormatIndex(int index, string format)
    {
      // Indexes are zero-based, but positions are shown one-based.
      return (index + 1).ToString(format);
    }

    private static Document GetSegmentContentById(IRatDocument document, Guid segmentId)
    {
      return document.DocumentSegments.Find(segmentId).NewContent;
    }
  }
}
