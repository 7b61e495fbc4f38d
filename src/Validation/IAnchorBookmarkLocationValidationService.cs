/*
 * Checks whether the contents of numeric anchors lie in the same row, and returns validation
 * results for the document.
 */
using Data;
using System.Collections.Generic;
using Validation.Contracts;

namespace Validation
{
    internal interface IAnchorBookmarkLocationValidationService
    {
        IEnumerable<IValidationResult> ValidateThatNumericAnchorsContentsLocatedInSameRow(IRatDocument document);
    }
}
