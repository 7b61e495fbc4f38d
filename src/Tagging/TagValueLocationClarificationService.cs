/*
 * Decides which part of a rich-edit document range should become a tag's value, and narrows or
 * replaces the range and text to match. GetSelectedRangeText chooses a path. Non-empty selected
 * text is clarified by data type: dates are trimmed and parsed, and numeric text has its brackets
 * balanced and its non-numeric edges stripped. An empty range in tag creation mode gets a
 * placeholder value to insert. In a table, the description column instead receives the selected
 * node's label. Wherever the bookmark positioning service reports a field in the range, its range
 * is used. All results are written into one SplitTagDataTextResult.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Common;
using Common.DevExpressExtensions;
using Common.Extensions;
using Common.Helpers;
using Data;
using Data.Enums;
using DevExpress.XtraRichEdit.API.Native;
using EnsureThat;
using Services.Contracts;
using Services.Contracts.CurrentDocument;
using SuccincT.Options;
using Tagging.Contracts;
using API = DevExpress.XtraRichEdit.API;
using TableCell = DevExpress.XtraRichEdit.API.Native.TableCell;

namespace Tagging
{
    internal sealed class TagValueLocationClarificationService : ITagValueLocationClarificationService
    {
        /// <summary>
        /// Captures at least one character after "(" as "text", followed by one final character
        /// that is neither a space nor a digit before ")". For example, "(500x)" captures "500"
        /// with "x" as the extra character. The match is unanchored, so it can be found anywhere in
        /// the string.
        /// </summary>
        private static readonly Regex TextInBracketsRegex = new Regex(@"\((?<text>.+)[^ 0-9]\)", RegexOptions.Compiled);

        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IBookmarkPositioningService _bookmarkPositioningService;
        private readonly ITaxonomyTaggingModeService _taxonomyTaggingModeService;
        private readonly INonPositiveValuesDisplayingSettings _nonPositiveValuesDisplayingSettings;
        private readonly IPlaceholderObjectValueCreationService _placeholderObjectValueCreationService;
        private readonly IComplexDatePositionClarificationService _complexDatePositionClarificationService;

        public TagValueLocationClarificationService(
            ICurrentDocumentService currentDocumentService,
            IBookmarkPositioningService bookmarkPositioningService,
            ITaxonomyTaggingModeService taxonomyTaggingModeService,
            INonPositiveValuesDisplayingSettings nonPositiveValuesDisplayingSettings,
            IPlaceholderObjectValueCreationService placeholderObjectValueCreationService,
            IComplexDatePositionClarificationService complexDatePositionClarificationService)
        {
            Ensure.That(currentDocumentService, "currentDocumentService").IsNotNull();
            Ensure.That(taxonomyTaggingModeService, "taxonomyTaggingModeService").IsNotNull();
            Ensure.That(nonPositiveValuesDisplayingSettings, "nonPositiveValuesDisplayingSettings").IsNotNull();
            Ensure.That(placeholderObjectValueCreationService, "placeholderObjectValueCreationService").IsNotNull();
            Ensure.That(complexDatePositionClarificationService, "complexDatePositionClarificationService").IsNotNull();

            _currentDocumentService = currentDocumentService;
            _bookmarkPositioningService = bookmarkPositioningService;
            _taxonomyTaggingModeService = taxonomyTaggingModeService;
            _nonPositiveValuesDisplayingSettings = nonPositiveValuesDisplayingSettings;
            _placeholderObjectValueCreationService = placeholderObjectValueCreationService;
            _complexDatePositionClarificationService = complexDatePositionClarificationService;
        }

        /// <summary>
        /// The anchor bookmarks lying fully inside the range are counted up front. When the range
        /// is empty and not in tag creation mode, that count alone decides the result: the
        /// untouched container if any anchor is inside, otherwise null.
        /// </summary>
        public SplitTagDataTextResult GetSelectedRangeText(API.Native.Document document,
            DocumentPosition startPosition,
            DocumentPosition endPosition,
            TaggingPreparationContext context,
            TableCell cell,
            bool shouldInsertDescription)
        {
            var tagTextContainer = new SplitTagDataTextResult();
            var selectedTagCount = document.Bookmarks.Count(b => b.IsAnchorBookmark() && b.Range.Start >= startPosition && b.Range.End <= endPosition);

            if (!string.IsNullOrEmpty(GetText(document, startPosition.ToInt(), endPosition.ToInt() - startPosition.ToInt())))
            {
                // For non-empty text the associated cell is marked for clearing. If clarification
                // ends with empty Text, the value has to be inserted rather than tagged in place.
                return GetSelectedRangeText(context, cell, tagTextContainer, true, shouldInsertDescription, tdc =>
                {
                    ClarifyTagTextLocation(document, startPosition, endPosition, tdc, context, cell);
                    if (string.IsNullOrEmpty(tdc.Text))
                    {
                        tdc.RequiresInsertion = true;
                    }
                });
            }

            if (_taxonomyTaggingModeService.IsInTagCreationMode)
            {
                // The empty range is kept as given, apart from any widening done by field
                // handling.
                return GetSelectedRangeText(context, cell, tagTextContainer, false, shouldInsertDescription, tdc =>
                {
                    tdc.StartPosition = startPosition;
                    tdc.EndPosition = endPosition;

                    TryHandleFieldInTaggingRange(document, tdc, context);

                    var selectionRange = document.CreateRange(tdc.StartPosition.ToInt(), tdc.TaggingRangeLength);
                    // A range that fully contains a table keeps no placeholder text and is
                    // returned as is.
                    if (document.Tables.Any(t => selectionRange.Contains(t.Range.Start) && selectionRange.Contains(t.Range.End)))
                    {
                        return;
                    }

                    // Otherwise a default value for the selected node's type is inserted at the
                    // range.
                    tdc.Text = GetPlaceholderObjectValue(context);
                    tdc.RequiresInsertion = true;
                });
            }

            return selectedTagCount != 0
                ? tagTextContainer
                : null;
        }

        /// <summary>
        /// The int.MinValue defaults mean "use the current selection". Every caller in this class
        /// passes both start and length, so an explicit range is read.
        /// </summary>
        private static string GetText(API.Native.Document document, int start = int.MinValue, int length = int.MinValue)
        {
            return document.GetText(start == int.MinValue || length == int.MinValue
                ? document.Selection
                : document.CreateRange(start, length));
        }

        /// <summary>
        /// The table cell check runs before any clarification and can end the operation early. In
        /// the description column, when a description is to be inserted, an Edit operation yields
        /// null. Any other operation targets the cell's whole content with the node's display
        /// label, marked for insertion and not for tagging. In the note column, when note-column
        /// creation mode is on, the result is null. Anywhere else the supplied clarification
        /// delegate fills the container.
        /// </summary>
        private SplitTagDataTextResult GetSelectedRangeText(TaggingPreparationContext context,
            TableCell cell,
            SplitTagDataTextResult tagDataContainer,
            bool shouldClearAssociatedCell,
            bool shouldInsertDescription,
            Action<SplitTagDataTextResult> clarifyTagTextLocation)
        {
            if (cell != null)
            {
                var (descriptionColumnIndex, noteColumnIndex) = GetDescriptionWithNoteColumnIndices(cell.Table.FirstRow.Cells.Count);

                if (cell.Index == descriptionColumnIndex && shouldInsertDescription)
                {
                    if (context.TaggingOperation == TaggingOperation.Edit)
                    {
                        return null;
                    }

                    tagDataContainer.StartPosition = cell.ContentRange.Start;
                    tagDataContainer.EndPosition = cell.ContentRange.End;
                    tagDataContainer.ShouldClearAssociatedCell = shouldClearAssociatedCell;
                    tagDataContainer.Text = context.SelectedNode.DisplayLabel;
                    tagDataContainer.RequiresInsertion = true;
                    tagDataContainer.RequiresTagging = false;

                    return tagDataContainer;
                }
                if (cell.Index == noteColumnIndex && shouldInsertDescription && _taxonomyTaggingModeService.IsNoteColumnInCreationMode)
                {
                    return null;
                }
            }

            clarifyTagTextLocation(tagDataContainer);

            return tagDataContainer;
        }

        /// <summary>
        /// The description and note column indices come from the current document's table settings.
        /// They depend on the first row's cell count and on whether note-column creation mode is
        /// active.
        /// </summary>
        private (int DescriptionColumnIndex, int NoteColumnIndex) GetDescriptionWithNoteColumnIndices(int cellCount)
        {
            return _currentDocumentService
                .CurrentDocument
                .TableSettings
                .GetDescriptionWithNoteColumnIndices(_taxonomyTaggingModeService.IsNoteColumnInCreationMode, cellCount);
        }

        private string GetPlaceholderObjectValue(TaggingPreparationContext context)
        {
            return _placeholderObjectValueCreationService.GetDefaultValue(
                context.SelectedNodeType,
                context.Taxonomy,
                string.Empty,
                _currentDocumentService.CurrentDocument.IsDPMDocument);
        }

        /// <summary>
        /// The container starts with the given range. Date and numeric clarification may move its
        /// ends and return the value text, while text and unset types only clear RequiresInsertion.
        /// When field handling succeeds, it has already set the range and, except for dates, the
        /// Text. For that reason the return comes before selectedText is assigned.
        /// </summary>
        private void ClarifyTagTextLocation(API.Native.Document document,
            DocumentPosition startPosition,
            DocumentPosition endPosition,
            SplitTagDataTextResult tagDataContainer,
            TaggingPreparationContext context,
            TableCell cell)
        {
            var selectedTagCount = document.Bookmarks.Where(b => b.IsAnchorBookmark()).Count(b => b.Range.Start >= startPosition && b.Range.End <= endPosition);
            var selectedText = GetText(document, startPosition.ToInt(), endPosition.ToInt() - startPosition.ToInt());

            tagDataContainer.StartPosition = startPosition;
            tagDataContainer.EndPosition = endPosition;

            switch (context.DataType)
            {
                case DataType.Date:
                    selectedText = ClarifyDateTagValueLocation(document, cell, tagDataContainer, selectedText, selectedTagCount);
                    break;
                case DataType.Numeric:
                    selectedText = ClarifyNumericTagValueLocation(document, tagDataContainer, selectedText, selectedTagCount);
                    break;
                case DataType.NotSet:
                case DataType.Text:
                    tagDataContainer.RequiresInsertion = false;
                    break;
            }

            if (TryHandleFieldInTaggingRange(document, tagDataContainer, context))
            {
                return;
            }

            tagDataContainer.Text = selectedText;
        }

        /// <summary>
        /// Anchor bookmarks inside the range leave the text as it is. Otherwise, when the whole
        /// text parses as a date, non-alphanumeric characters are trimmed from both ends, the text
        /// is re-read, and a match against a short date pattern is recorded. Text that does not
        /// parse is handed to the complex date service, which adjusts the container. The method
        /// returns the parsed date in invariant culture, or an empty string when Text does not
        /// parse. RawText is set only on success.
        /// </summary>
        private string ClarifyDateTagValueLocation(API.Native.Document document,
            TableCell cell,
            SplitTagDataTextResult tagDataContainer,
            string selectedText,
            int selectedTagCount)
        {
            if (selectedTagCount > 0)
            {
                return selectedText;
            }

            var formatInfos = GetCurrentDocumentFormatCultureInfo();
            var dateFormats = formatInfos.DateTimeFormat.GetAllDatePatterns();
            var shortDateFormats = formatInfos.DateTimeFormat.GetShortDatePatterns();

            if (TryParseDate(selectedText, dateFormats, out var _))
            {
                // Trimming stops at the first letter or digit from each side. For example, "
                // 12.03.2020." becomes "12.03.2020".
                SkipLeadingCharacters(tagDataContainer, document);
                SkipTrailingCharacters(tagDataContainer, document);

                selectedText = GetText(document, tagDataContainer.StartPosition.ToInt(), tagDataContainer.TaggingRangeLength);
                tagDataContainer.Text = selectedText;
                tagDataContainer.IsShortDateFormat = CanStringBeParsedIntoShortDateFormat(selectedText, shortDateFormats);
            }
            else
            {
                _complexDatePositionClarificationService.ClarifyTagDateTextLocation(
                    tagDataContainer,
                    document,
                    dateFormats,
                    cell);
            }

            // When the text is shorter than the range, the end is pulled back to the start plus
            // Text's length, so the range covers only the date.
            if (selectedText.Length < tagDataContainer.EndPosition.ToInt() - tagDataContainer.StartPosition.ToInt())
            {
                tagDataContainer.EndPosition = document.CreatePosition(tagDataContainer.StartPosition.ToInt() + tagDataContainer.Text.Length);
            }

            selectedText = TryParseDate(tagDataContainer.Text, dateFormats, out var date)
                ? date.ToString(CultureInfo.InvariantCulture)
                : string.Empty;

            if (!string.IsNullOrWhiteSpace(selectedText))
            {
                tagDataContainer.RawText = tagDataContainer.Text.AsStringOption();
            }

            return selectedText;
        }

        /// <summary>
        /// The document culture's exact date patterns are tried first, then a general parse in the
        /// same culture. Both assume local time when no zone is given.
        /// </summary>
        private bool TryParseDate(string s, string[] formats, out DateTime date)
        {
            return DateTime.TryParseExact(s, formats, GetCurrentDocumentFormatCultureInfo(), DateTimeStyles.AssumeLocal, out date) ||
                   DateTime.TryParse(s, GetCurrentDocumentFormatCultureInfo(), DateTimeStyles.AssumeLocal, out date);
        }

        private bool CanStringBeParsedIntoShortDateFormat(string s, string[] formats)
        {
            return DateTime.TryParseExact(s, formats, GetCurrentDocumentFormatCultureInfo(), DateTimeStyles.AssumeLocal, out var _);
        }

        /// <summary>
        /// A new CultureInfo is built from the current document's FormatCulture name on each call.
        /// </summary>
        private CultureInfo GetCurrentDocumentFormatCultureInfo()
        {
            return new CultureInfo(_currentDocumentService.CurrentDocument.FormatCulture);
        }

        /// <summary>
        /// The start advances one character at a time while the character there is not a letter or
        /// digit. The loop relies on the range containing at least one letter or digit.
        /// </summary>
        private static void SkipLeadingCharacters(SplitTagDataTextResult tagDataContainer, API.Native.Document document)
        {
            var start = tagDataContainer.StartPosition.ToInt();
            while (ShouldMoveThePosition(document, start))
            {
                start++;
            }

            tagDataContainer.StartPosition = document.CreatePosition(start);
        }

        private static bool ShouldMoveThePosition(API.Native.Document document, int start)
        {
            return !char.IsLetterOrDigit(GetText(document, start, 1).FirstOrDefault());
        }

        /// <summary>
        /// The end position is exclusive, so the character tested is the one just before it.
        /// </summary>
        private static void SkipTrailingCharacters(SplitTagDataTextResult tagDataContainer, API.Native.Document document)
        {
            var end = tagDataContainer.EndPosition.ToInt();
            while (ShouldMoveThePositionCheckOneStepBack(document, end))
            {
                end--;
            }

            tagDataContainer.EndPosition = document.CreatePosition(end);
        }

        private static bool ShouldMoveThePositionCheckOneStepBack(API.Native.Document document, int end)
        {
            return ShouldMoveThePosition(document, end - 1);
        }

        /// <summary>
        /// Anchor bookmarks inside the range leave the text as it is. Otherwise the range is
        /// narrowed in four passes that re-read the text after each step: surplus "(" are removed,
        /// leading non-numeric characters are dropped, surplus ")" are removed, and trailing
        /// non-numeric characters are dropped. Text that equals the zero-display setting skips the
        /// stripping passes and becomes "0".
        /// </summary>
        private string ClarifyNumericTagValueLocation(API.Native.Document document,
            SplitTagDataTextResult tagDataContainer,
            string selectedText,
            int selectedTagCount)
        {
            if (selectedTagCount > 0)
            {
                return selectedText;
            }

            // Each pass drops a trailing "(" or else the first character. For example, "abc (12"
            // loses characters from the front until "12" remains.
            while (selectedText.CountOf('(') > selectedText.CountOf(')'))
            {
                ReduceSelectionBasedOnLastChar(tagDataContainer, document, selectedText);
                selectedText = GetText(document, tagDataContainer.StartPosition.ToInt(), tagDataContainer.TaggingRangeLength);
            }

            if (selectedText.Length > 0 && !selectedText[0].IsNumericChar() && !IsSelectedTextEqualToNilOutsideTablesSettingValue(selectedText))
            {
                while (selectedText.Length > 0 && !selectedText[0].IsNumericChar())
                {
                    var start = tagDataContainer.StartPosition.ToInt() + 1;
                    tagDataContainer.StartPosition = document.CreatePosition(start);
                    selectedText = GetText(document, start, tagDataContainer.TaggingRangeLength);
                }
            }

            // Each pass drops a leading ")" or else the last character, until the counts of "("
            // and ")" match.
            while (selectedText.CountOf('(') < selectedText.CountOf(')'))
            {
                ReduceSelectionBasedOnFirstChar(tagDataContainer, document, selectedText);
                selectedText = GetText(document, tagDataContainer.StartPosition.ToInt(), tagDataContainer.TaggingRangeLength);
            }

            if (selectedText.Length > 0 && !selectedText[selectedText.Length - 1].IsNumericChar() && !IsSelectedTextEqualToNilOutsideTablesSettingValue(selectedText))
            {
                while (selectedText.Length > 0 && !selectedText[selectedText.Length - 1].IsNumericChar())
                {
                    var end = tagDataContainer.EndPosition.ToInt() - 1;
                    tagDataContainer.EndPosition = document.CreatePosition(end);
                    selectedText = GetText(document, tagDataContainer.StartPosition.ToInt(), tagDataContainer.TaggingRangeLength);
                }
            }

            // When nothing is left, a single space stands in as the text, and the value is marked
            // for insertion.
            if (selectedText.Length == 0)
            {
                tagDataContainer.RequiresInsertion = true;
                selectedText = " ";
            }
            else
            {
                if (IsSelectedTextEqualToNilOutsideTablesSettingValue(selectedText))
                {
                    selectedText = 0.ToString();
                }

                // Bracketed numbers with one extra character before ")" are reduced to the number
                // inside the brackets.
                if (IsSelectedTextDecimalWithSingleExtraneousChar(selectedText))
                {
                    selectedText = GetNewTagText(tagDataContainer, document, selectedText);
                }
            }

            return selectedText;
        }

        /// <summary>
        /// A trailing "(" is removed from the end. Otherwise the start moves forward by one
        /// character.
        /// </summary>
        private static void ReduceSelectionBasedOnLastChar(SplitTagDataTextResult tagDataContainer,
            API.Native.Document document,
            string selectedText)
        {
            if (selectedText[selectedText.Length - 1] == '(')
            {
                tagDataContainer.EndPosition = document.CreatePosition(tagDataContainer.EndPosition.ToInt() - 1);
            }
            else
            {
                tagDataContainer.StartPosition = document.CreatePosition(tagDataContainer.StartPosition.ToInt() + 1);
            }
        }

        /// <summary>
        /// A leading ")" is removed from the start. Otherwise the end moves back by one character.
        /// </summary>
        private static void ReduceSelectionBasedOnFirstChar(SplitTagDataTextResult tagDataContainer,
            API.Native.Document document,
            string selectedText)
        {
            if (selectedText[0] == ')')
            {
                tagDataContainer.StartPosition = document.CreatePosition(tagDataContainer.StartPosition.ToInt() + 1);
            }
            else
            {
                tagDataContainer.EndPosition = document.CreatePosition(tagDataContainer.EndPosition.ToInt() - 1);
            }
        }

        /// <summary>
        /// This holds only when the zero-value display setting is non-blank and the text equals it
        /// exactly.
        /// </summary>
        private bool IsSelectedTextEqualToNilOutsideTablesSettingValue(string selectedText)
        {
            return !string.IsNullOrWhiteSpace(_nonPositiveValuesDisplayingSettings.DisplayZeroValueNumericItemsOutsideTablesAs) &&
                   selectedText == _nonPositiveValuesDisplayingSettings.DisplayZeroValueNumericItemsOutsideTablesAs;
        }

        /// <summary>
        /// The regex must match, and its captured part must be formatted as a decimal in the
        /// document's culture.
        /// </summary>
        private bool IsSelectedTextDecimalWithSingleExtraneousChar(string text)
        {
            var match = TextInBracketsRegex.Match(text);
            return match.Success && CanStringBeParsedIntoDecimal(match.Groups["text"].Value);
        }

        private bool CanStringBeParsedIntoDecimal(string text)
        {
            return StringHelper.TryFormatDecimalString(text, _currentDocumentService.CurrentDocument.FormatCulture, out var _);
        }

        /// <summary>
        /// The text is assumed to start with "(" and end with one extra character and ")". The
        /// range loses one character at the start and two at the end, and the text is cut the same
        /// way. For example, "(500x)" becomes "500".
        /// </summary>
        private static string GetNewTagText(SplitTagDataTextResult tagDataContainer, API.Native.Document document, string oldText)
        {
            tagDataContainer.StartPosition = document.CreatePosition(tagDataContainer.StartPosition.ToInt() + 1);
            tagDataContainer.EndPosition = document.CreatePosition(tagDataContainer.EndPosition.ToInt() - 2);
            return oldText.Substring(1, oldText.Length - 3);
        }

        /// <summary>
        /// When the bookmark service reports a field, its range replaces the container's range and
        /// the field flag is set. Text is refreshed from the new range except for dates, whose text
        /// is left to the date clarification. When no range is reported, the container is unchanged
        /// and false is returned.
        /// </summary>
        private bool TryHandleFieldInTaggingRange(API.Native.Document document,
            SplitTagDataTextResult tagDataContainer,
            TaggingPreparationContext context)
        {
            if (!(TryHandleFieldInTaggingRange(document, tagDataContainer).Match(out var updatedSelectionRange)))
            {
                return false;
            }

            tagDataContainer.DoesContainFieldInRange = true;

            tagDataContainer.StartPosition = updatedSelectionRange.Start;
            tagDataContainer.EndPosition = updatedSelectionRange.End;

            if (context.DataType != DataType.Date)
            {
                tagDataContainer.Text = GetText(document, tagDataContainer.StartPosition.ToInt(), tagDataContainer.TaggingRangeLength);
            }

            return true;
        }

        /// <summary>
        /// The range passed to the service begins at StartPosition and spans TaggingRangeLength
        /// characters.
        /// </summary>
        private Option<DocumentRange> TryHandleFieldInTaggingRange(SubDocument document, SplitTagDataTextResult tagDataContainer)
        {
            return _bookmarkPositioningService.TryHandleFieldInRange(document, document.CreateRange(tagDataContainer.StartPosition, tagDataContainer.TaggingRangeLength));
        }
    }
}
