/*
 * Blanks out the text of non-printable tag anchors whose data type allows suppression when
 * printing. Each anchor is matched to a document bookmark by its id. Every non-whitespace
 * character in the bookmark's range is replaced by two spaces, and tabs are expanded to eight
 * spaces. The result is then written back over the same range, so the characters vanish but blank
 * space remains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Common.DevExpressExtensions;
using Common.Extensions;
using Data;
using Data.Enums;
using EnsureThat;
using Services.Contracts.Validation;
using Services.Export.Contracts;
using DevExpress.XtraRichEdit.API.Native;

namespace Services.Export
{
  internal sealed class DataObjectSuppressionService : IDataObjectSuppressionService
  {
    private readonly IValidationService _validationService;

    public DataObjectSuppressionService(IValidationService validationService)
    {
      Ensure.That(validationService, nameof(validationService)).IsNotNull();

      _validationService = validationService;
    }

    public void SuppressNonPrintableDataObjects(IRatDocument document)
    {
      SuppressNonPrintableDataObjects(document.DocumentSegments.GetSingleSegmentContentNew(),
        document.TagAnchors.GetNonPrintableAnchors());
    }

    public void SuppressNonPrintableDataObjects(Document document, IReadOnlyCollection<ITagAnchor> nonPrintableTagAnchors)
    {
      var dataTypesAllowedForSuppressingValues = GenericDataObject.GetDataTypesAllowedForSuppressingValuesWhenPrinting();

      var allowedToSuppressNonPrintableTagAnchors =
        GetDataObjectsOfTypes(nonPrintableTagAnchors, dataTypesAllowedForSuppressingValues);

      // Built once, before the loop, so each anchor lookup is a dictionary hit rather than a scan
      // of all bookmarks.
      var annotations = GetAnnotations(document);

      foreach (var anchor in allowedToSuppressNonPrintableTagAnchors)
      {
        // Anchors with no matching bookmark in this document are skipped silently.
        if (!annotations.TryGetValue(anchor.Id, out var annotation))
        {
          continue;
        }

        var replacedText = Regex.Replace(document.GetText(annotation.Range), "[^\\s\\t\\r\\n]", "  ");

        var replacedTextNewLineTabAndCarriageReturnWithSpaces = GetSpacesBasedString(replacedText);

        document.Replace(annotation.Range, replacedTextNewLineTabAndCarriageReturnWithSpaces);
      }
    }

    private IList<ITagAnchor> GetDataObjectsOfTypes(IReadOnlyCollection<ITagAnchor> dataObjects, IList<DataType> types)
    {
      // The anchor's own type is mapped to a DataType through the validation service before the
      // allowed-type check.
      return dataObjects.Where(x => types.Contains(_validationService.GetTagDataType(x.Data.Type))).ToList();
    }

    private Dictionary<string, Bookmark> GetAnnotations(Document document)
    {
      // ToDictionary throws if two anchor bookmarks report the same tag anchor id.
      return document.Bookmarks.Where(b => b.IsAnchorBookmark()).ToDictionary(b => b.GetTagAnchorId());
    }

    private string GetSpacesBasedString(string text)
    {
      return text.Replace("\t", "        "). //TAB SIZE = 8
        Replace(@"\s", "  ");
    }
  }
}
