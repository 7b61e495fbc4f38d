/*
 * Moves the editor selection to the span a click should tag, and reports which kind of tagging
 * should follow. The public entry point sends clicks inside table cells to table rules and all
 * others to paragraph rules. Both fall back to selecting the single word or number around the
 * click. Word bounds grow outward one character at a time and stop at paragraph edges and anchor
 * bookmarks. For numeric data the bounds are then narrowed until the covered text parses as a
 * number in the current document's format culture.
 */
using System;
using System.Globalization;
using System.Linq;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.API.Native.Implementation;
using Common.DevExpressExtensions;
using Common.Extensions;
using Data.Enums;
using Services.Contracts;
using Services.Contracts.CurrentDocument;
using Tagging.Contracts;

namespace Tagging
{
    internal sealed class TagValuePositioningService : ITagValuePositioningService
    {
        private readonly IValueParsingService _valueParsingService;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly ITrimDocumentRangeService _trimDocumentRangeService;
        private readonly INonPositiveValuesDisplayingSettings _nonPositiveValuesDisplayingSettings;

        public TagValuePositioningService(
            IValueParsingService valueParsingService,
            ICurrentDocumentService currentDocumentService,
            ITrimDocumentRangeService trimDocumentRangeService,
            INonPositiveValuesDisplayingSettings nonPositiveValuesDisplayingSettings)
        {
            _valueParsingService = valueParsingService;
            _currentDocumentService = currentDocumentService;
            _trimDocumentRangeService = trimDocumentRangeService;
            _nonPositiveValuesDisplayingSettings = nonPositiveValuesDisplayingSettings;
        }

        /// <summary>
        /// Inside a table the table rules run unless more than one selection exists and one of them
        /// already holds the position. In that case every selection is kept as it is, and Alt alone
        /// decides the result: AlternateTag with it, Normal without it.
        /// </summary>
        public TaggingOperation UpdateSelectionPositionBeforeTagging(Document document, DocumentPosition documentPosition, DataType dataType, string taxonomyId, string tagType, bool isCtrlPressed, bool isAltPressed)
        {
            var documentTableCell = document.Tables.GetTableCell(documentPosition);

            if (documentTableCell != null)
            {
                if (document.Selections.Count < 2 || !document.Selections.Any(s => s.Contains(documentPosition)))
                {
                    return UpdateSelectionPositioningInsideTable(document, documentPosition, dataType, documentTableCell, taxonomyId, tagType, isCtrlPressed, isAltPressed);
                }
            }

            return documentTableCell == null ?
                UpdateSelectionPositioningOutsideTable(document, documentPosition, dataType, taxonomyId, tagType, isCtrlPressed, isAltPressed) :
                isAltPressed ? TaggingOperation.AlternateTag : TaggingOperation.Normal;
        }

        /// <summary>
        /// Date and Numeric with a modifier replace all selections with one range from the clicked
        /// cell's start to its row's end. Ctrl alone gives EntireRowOrParagraph, Alt alone gives
        /// AlternateTag, and Ctrl with Alt gives Normal. Text keeps an existing selection that
        /// holds the position, or selects the paragraph when Ctrl is held. Every other case selects
        /// the word or number under the click.
        /// </summary>
        private TaggingOperation UpdateSelectionPositioningInsideTable(Document document, DocumentPosition documentPosition, DataType dataType, TableCell tableCell, string taxonomyId, string tagType, bool isCtrlPressed, bool isAltPressed)
        {
            switch (dataType)
            {
                case DataType.Date:
                case DataType.Numeric:
                    if (isCtrlPressed || isAltPressed)
                    {
                        var documentTableRow = tableCell.Row;
                        document.Selections.Clear();

                        // The length is row end minus cell start, so a click in a middle cell
                        // covers that cell and every cell to its right, but none to its left.
                        document.Selections.Add(document.CreateRange(tableCell.Range.Start, documentTableRow.Range.End.ToInt() - tableCell.Range.Start.ToInt()));

                        return isCtrlPressed && !isAltPressed
                            ? TaggingOperation.EntireRowOrParagraph
                            : isCtrlPressed ? TaggingOperation.Normal : TaggingOperation.AlternateTag;
                    }

                    break;
                case DataType.Text:
                    if (document.Selection.Contains(documentPosition))
                    {
                        return TaggingOperation.Normal;
                    }

                    if (isCtrlPressed)
                    {
                        var documentParagraphRange = document.Paragraphs.Get(documentPosition).Range;
                        // Subtracting one leaves the paragraph's last position out of the
                        // selection, so a paragraph spanning 20 positions yields a 19-position
                        // selection.
                        document.Selection = document.CreateRange(documentParagraphRange.Start, documentParagraphRange.Length - 1);

                        return TaggingOperation.EntireRowOrParagraph;
                    }

                    break;
            }

            SelectWord(document, documentPosition, dataType, taxonomyId, tagType);

            return TaggingOperation.Normal;
        }

        /// <summary>
        /// Here the result is only ever Normal or EntireRowOrParagraph. Ctrl without Alt on Text
        /// selects the whole paragraph, trimmed of surrounding whitespace. Date and Numeric always
        /// reselect the word under the click, while Text reselects only when the current selection
        /// does not hold the position, so an existing text selection survives the click.
        /// </summary>
        private TaggingOperation UpdateSelectionPositioningOutsideTable(Document document, DocumentPosition documentPosition, DataType dataType, string taxonomyId, string tagType, bool isCtrlPressed, bool isAltPressed)
        {
            var result = TaggingOperation.Normal;

            if (isCtrlPressed && !isAltPressed && dataType == DataType.Text)
            {
                result = TaggingOperation.EntireRowOrParagraph;

                var documentParagraphRange = document.Paragraphs.Get(documentPosition).Range;
                document.Selection = TrimRange(document.CreateRange(documentParagraphRange.Start, documentParagraphRange.Length - 1), document);
            }
            else if (!document.Selection.Contains(documentPosition) || dataType == DataType.Date || dataType == DataType.Numeric)
            {
                SelectWord(document, documentPosition, dataType, taxonomyId, tagType);
            }

            return result;
        }

        private NativeDocumentRange TrimRange(DocumentRange range, Document document) =>
            _trimDocumentRangeService.TrimRange(range, document);

        /// <summary>
        /// The end is searched from the computed start, not from the click. For Numeric both bounds
        /// come from the parsing search; for other types they come from the character rule.
        /// </summary>
        private void SelectWord(Document document, DocumentPosition documentPosition, DataType dataType, string taxonomyId, string tagType)
        {
            var wordStart = dataType == DataType.Numeric ? GetNumberStart(document, documentPosition, taxonomyId, tagType) : GetWordStart(document, documentPosition, GetCharacterSuitableForSelectionCondition(dataType));
            var wordEnd = dataType == DataType.Numeric ? GetNumberEnd(document, wordStart, taxonomyId, tagType) : GetWordEnd(document, wordStart, GetCharacterSuitableForSelectionCondition(dataType));

            document.Selection = document.CreateRange(wordStart.ToInt(), wordEnd.ToInt() - wordStart.ToInt());
        }

        /// <summary>
        /// Date selects any run of non-whitespace characters. Text, and any other type that reaches
        /// here, selects letters, digits, the dash character and the characters configured for
        /// displaying zero values outside tables.
        /// </summary>
        private Func<char, bool> GetCharacterSuitableForSelectionCondition(DataType dataType) =>
            dataType == DataType.Date
                ? (Func<char, bool>)IsDateOrNumericSuitableForSelection
                : IsTextCharacterSuitableForSelection;

        /// <summary>
        /// The default check rejects the '\0' that LastOrDefault yields when reading a
        /// one-character range returns no text.
        /// </summary>
        private static bool IsDateOrNumericSuitableForSelection(char currentSymbol) =>
            currentSymbol != default && !string.IsNullOrWhiteSpace(currentSymbol.ToString());

        private bool IsTextCharacterSuitableForSelection(char currentSymbol) =>
            char.IsLetterOrDigit(currentSymbol) || currentSymbol.ToString() == "‒" || _nonPositiveValuesDisplayingSettings.DisplayZeroValueNumericItemsOutsideTablesAs.Contains(currentSymbol);

        /// <summary>
        /// Finds the left edge of a number that ends just before basePosition. Starting from the
        /// non-whitespace word start, it drops one character at a time from the left until the text
        /// up to basePosition parses. For "EUR1234" with a click on the 4, and a parser that
        /// rejects letters, "EUR123", "UR123" and "R123" fail and "123" passes, so the start lands
        /// on the 1. If nothing parses, the start reaches the click.
        /// </summary>
        private DocumentPosition GetNumberStart(SubDocument document, DocumentPosition basePosition, string taxonomyId, string dataType)
        {
            var endPosition = basePosition.ToInt();
            var startPosition = GetWordStart(document, basePosition, IsDateOrNumericSuitableForSelection).ToInt();

            while (endPosition > startPosition && !CanTextBeParsedIntoNumber(document.GetText(document.CreateRange(startPosition, endPosition - startPosition)), taxonomyId, dataType, GetLocalFormatProvider()))
            {
                ++startPosition;
            }

            return document.CreatePosition(startPosition);
        }

        /// <summary>
        /// Walks left while the character at wordStart passes the rule and the character before it
        /// is in the same paragraph. A click on whitespace other than '\n' first skips left over
        /// whitespace, with no paragraph check. The walk also stops at position 0 or where an
        /// anchor bookmark ends. For "total 1234" with a click on the 3 (position 8), the walk
        /// reaches the space at 5, which fails, and the step below returns 6.
        /// </summary>
        private static DocumentPosition GetWordStart(SubDocument document, DocumentPosition basePosition, Func<char, bool> isCharacterSuitableForSelection)
        {
            var wordStart = basePosition.ToInt();
            var currentSymbol = document.GetText(document.CreateRange(wordStart, 1)).LastOrDefault();
            var currentParagraph = document.Paragraphs.Get(basePosition);

            var shouldFindFirstNotEmptyCharacter = ShouldFindFirstNotEmptyCharacter(currentSymbol);

            while (wordStart > 0 &&
                   (shouldFindFirstNotEmptyCharacter ||
                    isCharacterSuitableForSelection(currentSymbol) && IsNextCharacterInParagraph(document, wordStart, currentParagraph, -1)))
            {
                if (document.Bookmarks.Any(b => b.IsAnchorBookmark() && b.Range.End.ToInt() == wordStart))
                {
                    break;
                }

                --wordStart;
                currentSymbol = document.GetText(document.CreateRange(wordStart, 1)).LastOrDefault();

                if (shouldFindFirstNotEmptyCharacter && !ShouldFindFirstNotEmptyCharacter(currentSymbol))
                {
                    shouldFindFirstNotEmptyCharacter = false;
                }
            }

            // When the walk stops on a rejected character, stepping forward by one puts the start
            // back on the word. An unmoved start is kept even if its own character fails the rule.
            if (basePosition.ToInt() != wordStart && !isCharacterSuitableForSelection(currentSymbol))
            {
                ++wordStart;
            }

            return document.CreatePosition(wordStart);
        }
        /// <summary>
        /// Newline is excluded, so a click on a line break does not begin the leftward whitespace
        /// skip.
        /// </summary>
        private static bool ShouldFindFirstNotEmptyCharacter(char currentSymbol) =>
            string.IsNullOrWhiteSpace(currentSymbol.ToString()) && currentSymbol != '\n';

        /// <summary>
        /// direction is -1 to test the previous character and +1 to test the next. The Paragraph
        /// objects found for the two positions are compared for equality.
        /// </summary>
        private static bool IsNextCharacterInParagraph(SubDocument document, int start, Paragraph paragraph, int direction) =>
            document.Paragraphs.Get(document.CreatePosition(start + direction)) == paragraph;

        /// <summary>
        /// Mirrors GetNumberStart on the right side: from the word end it drops characters one at a
        /// time until the text from wordStart parses or the IsDash check accepts it. For "1234USD",
        /// with a parser that rejects letters, "1234US" and "1234U" fail and "1234" stops the
        /// search. If nothing passes, the end equals the start and the selection is empty.
        /// </summary>
        private DocumentPosition GetNumberEnd(SubDocument document, DocumentPosition wordStart, string taxonomyId, string dataType)
        {
            var startPosition = wordStart.ToInt();
            var endPosition = GetWordEnd(document, wordStart, IsDateOrNumericSuitableForSelection).ToInt();

            var range = document.GetText(document.CreateRange(startPosition, endPosition - startPosition));

            while (endPosition > startPosition && !range.IsDash() && !CanTextBeParsedIntoNumber(range, taxonomyId, dataType, GetLocalFormatProvider()))
            {
                --endPosition;
                range = document.GetText(document.CreateRange(startPosition, endPosition - startPosition));
            }

            return document.CreatePosition(endPosition);
        }

        /// <summary>
        /// Walks right while the document has not ended, the character at wordEnd passes the rule
        /// and the next character is in the same paragraph. The returned end is exclusive: for
        /// "1234 " starting at 6, positions 6 to 9 pass and the space at 10 stops the walk, giving
        /// a four-character selection. position always equals wordEnd - wordStart + 1, so the value
        /// returned equals wordEnd.
        /// </summary>
        private static DocumentPosition GetWordEnd(SubDocument document, DocumentPosition wordStart, Func<char, bool> isCharacterSuitableForSelection)
        {
            var wordEnd = wordStart.ToInt();
            var position = 1;
            var currentSymbol = document.GetText(document.CreateRange(wordEnd, 1)).LastOrDefault();
            var currentParagraph = document.Paragraphs.Get(wordStart);

            while (document.Range.Length > wordEnd &&
                isCharacterSuitableForSelection(currentSymbol) &&
                IsNextCharacterInParagraph(document, wordEnd, currentParagraph, 1))
            {
                // The wordStart comparison lets an anchor bookmark that begins at the word's first
                // character stay inside the word; any later one ends it.
                if (document.Bookmarks.Any(b => b.IsAnchorBookmark() && b.Range.Start.ToInt() == wordEnd && !wordStart.ToInt().Equals(wordEnd)))
                {
                    break;
                }

                ++wordEnd;
                ++position;
                currentSymbol = document.GetText(document.CreateRange(wordEnd, 1)).LastOrDefault();
            }

            return document.CreatePosition(wordStart.ToInt() + position - 1);
        }

        /// <summary>
        /// A new provider is built from the current document's FormatCulture on every call,
        /// including each step of both number search loops.
        /// </summary>
        private IFormatProvider GetLocalFormatProvider() =>
            new CultureInfo(_currentDocumentService.CurrentDocument.FormatCulture).NumberFormat;

        /// <summary>
        /// Text wrapped in parentheses is judged without them, so "(1,234)" is parsed as "1,234".
        /// With only an opening parenthesis the remainder is parsed instead. A lone "(" counts as
        /// parsable, so a click on the 1 of "(1,234)" keeps the start on the parenthesis in
        /// GetNumberStart.
        /// </summary>
        private bool CanTextBeParsedIntoNumber(string text, string taxonomyId, string dataType, IFormatProvider formatProvider)
        {
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }

            if (text.First() != '(')
            {
                return _valueParsingService.TryParseCulturedOrInvariantValue(text, taxonomyId, dataType, formatProvider) != null;
            }
            else
            {
                return text.Last() == ')'
                    ? _valueParsingService.TryParseCulturedOrInvariantValue(text.Substring(1, text.Length - 2), taxonomyId, dataType, formatProvider) != null
                    : _valueParsingService.TryParseCulturedOrInvariantValue(text.Substring(1), taxonomyId, dataType, formatProvider) != null ||
                      (text.Length == 1 && text == "(");
            }
        }
    }
}
