/*
 * Adjusts a selection so it covers a complete numeric value, including a leading minus sign or
 * enclosing parentheses. The end is first extended by one navigation step, and the text at that
 * point decides the case: a dash, an opening or closing parenthesis, or anything else. Text that
 * still does not parse after widening falls back to the surrounding word. Otherwise the start and
 * then the end are searched with SearchTextBoundary under the same parse check, and a last step
 * tries to include parentheses around the value. Only copies of the input positions are moved.
 */
using System;
using Common.Extensions;
using Common.TelerikExtensions;
using EnsureThat;
using Services.Contracts;
using Services.Contracts.CurrentDocument;
using Tagging.Contracts;
using Telerik.Windows.Documents;

namespace Tagging
{
    internal sealed class TaggingNumericValuePositionCalculationService : ITaggingNumericValuePositionCalculationService
    {
        private const string MinusSign = "-";
        private readonly ICurrentDocumentEditorService _currentDocumentEditorService;
        private readonly IValueParsingService _valueParsingService;
        private readonly IDocumentPositionNavigationService _documentPositionNavigationService;

        public TaggingNumericValuePositionCalculationService(ICurrentDocumentEditorService currentDocumentEditorService, 
            IValueParsingService valueParsingService, IDocumentPositionNavigationService documentPositionNavigationService)
        {
            Ensure.That(currentDocumentEditorService, nameof(currentDocumentEditorService)).IsNotNull();
            Ensure.That(valueParsingService, nameof(valueParsingService)).IsNotNull();
            Ensure.That(documentPositionNavigationService, nameof(documentPositionNavigationService)).IsNotNull();
            _currentDocumentEditorService = currentDocumentEditorService;
            _valueParsingService = valueParsingService;
            _documentPositionNavigationService = documentPositionNavigationService;
        }

        public (DocumentPosition newStartPosition, DocumentPosition newEndPosition) CalculateNumericTagPositions(DocumentPosition startPosition, DocumentPosition endPosition, 
            string taxonomyId, string dataType, IFormatProvider formatProvider)
        {
            var newStartPosition = new DocumentPosition(startPosition);
            var newEndPosition = new DocumentPosition(endPosition);
            // Everything below starts from this first extension of the end, so selectedText is the
            // selection after one step.
            _documentPositionNavigationService.MoveToNewEndPosition(newEndPosition);

            var selectedText = GetText(newStartPosition, newEndPosition);


            // Any text that IsDash accepts becomes the minus sign, so it reaches the MinusSign
            // case.
            selectedText = selectedText.IsDash() ? MinusSign : selectedText;

            switch (selectedText)
            {
                case MinusSign:
                    // oldNewStartPosition copies the end before the second step. If the longer
                    // text does not parse, this copy becomes the end and only the dash stays
                    // selected.
                    var oldNewStartPosition = new DocumentPosition(newEndPosition);
                    _documentPositionNavigationService.MoveToNewEndPosition(newEndPosition);
                    if (!CanTextBeParsedIntoNumber(GetText(newStartPosition, newEndPosition), taxonomyId, dataType, formatProvider))
                        return (newStartPosition, oldNewStartPosition);
                    break;

                // An opening parenthesis moves both positions one step forward. A closing one, in
                // the next case, moves both one step back, moving the end before the start.
                case "(":
                    _documentPositionNavigationService.MoveToNewEndPosition(newStartPosition);
                    _documentPositionNavigationService.MoveToNewEndPosition(newEndPosition);
                    break;

                case ")":
                    _documentPositionNavigationService.MoveToNewStartPosition(newEndPosition);
                    _documentPositionNavigationService.MoveToNewStartPosition(newStartPosition);
                    break;

                default:
                    // Text that cannot be parsed gets one widening step on each side. If it still
                    // fails and is not a dash, the word around the original positions is returned
                    // and no boundary search runs.
                    if (!CanTextBeParsedIntoNumber(GetText(newStartPosition, newEndPosition), taxonomyId, dataType, formatProvider))
                    {
                        _documentPositionNavigationService.MoveToNewStartPosition(newStartPosition);
                        _documentPositionNavigationService.MoveToNewEndPosition(newEndPosition);
                        var widenedText = GetText(newStartPosition, newEndPosition);
                        if (!CanTextBeParsedIntoNumber(GetText(newStartPosition, newEndPosition), taxonomyId, dataType, formatProvider) &&
                            !widenedText.IsDash())
                        {
                            return SelectCurrentWord(startPosition, endPosition);
                        }
                    }
                    break;
            }

            // The end search uses the start that was just found, so the two searches run in order
            // and depend on each other.
            newStartPosition = GetNumericValueStartPosition(newStartPosition, newEndPosition, taxonomyId, dataType, formatProvider);
            newEndPosition = GetNumericValueEndPosition(newStartPosition, newEndPosition, taxonomyId, dataType, formatProvider);

            // selectedText still holds the first text, so a selection that began as a dash skips
            // the parenthesis check.
            return selectedText.IsDash() ? (newStartPosition, newEndPosition) : 
                TryGetNegativeNumericValuePositions(newStartPosition, newEndPosition);
        }

        private static (DocumentPosition startPosition, DocumentPosition endPosition) SelectCurrentWord(
            DocumentPosition startPosition, DocumentPosition endPosition)
        {
            var newStartPosition = new DocumentPosition(startPosition);
            newStartPosition.MoveToCurrentWordStart();
            var newEndPosition = new DocumentPosition(endPosition);
            newEndPosition.MoveToCurrentWordEnd();
            return (newStartPosition, newEndPosition);
        }

        private DocumentPosition GetNumericValueStartPosition(DocumentPosition startPosition, DocumentPosition endPosition, 
            string taxonomyId, string dataType, IFormatProvider formatProvider)
        {
            // The predicate keeps endPosition fixed and tests the text from each candidate start p
            // up to it.
            return _documentPositionNavigationService.SearchTextBoundary(startPosition, 
                p => CanTextBeParsedIntoNumber(GetText(p, endPosition), taxonomyId, dataType, formatProvider), 
                _documentPositionNavigationService.MoveToNewStartPosition);
        }

        private DocumentPosition GetNumericValueEndPosition(DocumentPosition startPosition, DocumentPosition endPosition, 
            string taxonomyId, string dataType, IFormatProvider formatProvider)
        {
            // This mirrors the start search: startPosition stays fixed and each candidate end p is
            // tested.
            return _documentPositionNavigationService.SearchTextBoundary(endPosition, 
                p => CanTextBeParsedIntoNumber(GetText(startPosition, p), taxonomyId, dataType, formatProvider), 
                _documentPositionNavigationService.MoveToNewEndPosition);
        }

        private bool CanTextBeParsedIntoNumber(string text, string taxonomyId, string dataType, IFormatProvider formatProvider)
        {
            // Any non-null parse result counts as success, so this one rule decides every case
            // above and both boundary searches.
            return _valueParsingService.TryParseCulturedOrInvariantValue(text, taxonomyId, dataType, formatProvider) != null;
        }

        private string GetText(DocumentPosition startPosition, DocumentPosition endPosition)
        {
            // Text is read from the current editor's document, so the positions must belong to
            // that document.
            return _currentDocumentEditorService.CurrentDocumentEditor.Document.GetText(startPosition, endPosition);
        }

        /// <summary>
        /// Example: if the value reads 1,234 and the text one step outward on each side reads
        /// (1,234), the widened positions are returned. Otherwise the unwidened copies are
        /// returned.
        /// </summary>
        private (DocumentPosition newStartPosition, DocumentPosition newEndPosition) TryGetNegativeNumericValuePositions(DocumentPosition startPosition, DocumentPosition endPosition)
        {
            var newStartPosition = new DocumentPosition(startPosition);
            var newEndPosition = new DocumentPosition(endPosition);
            var oldStartPosition = new DocumentPosition(startPosition);
            var oldEndPosition = new DocumentPosition(endPosition);
            _documentPositionNavigationService.MoveToNewStartPosition(newStartPosition);
            _documentPositionNavigationService.MoveToNewEndPosition(newEndPosition);
            var selectedText = GetText(newStartPosition, newEndPosition);
            return selectedText.StartsWith("(") && selectedText.EndsWith(")") ? (newStartPosition, newEndPosition) : (oldStartPosition, oldEndPosition);
        }
    }
}
