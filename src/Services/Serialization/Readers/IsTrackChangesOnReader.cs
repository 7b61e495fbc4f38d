/*
 * Sets the track-changes flag with Convert.ToBoolean, which gives false for null and throws
 * FormatException for text other than true or false.
 */
using Data;
using System;

namespace Services.Serialization.Readers
{
    internal sealed class IsTrackChangesOnReader : RatDocumentStringReaderBase
    {
        protected override void OnSuccess(string parsedValue, IRatDocument document)
        {
            document.IsTrackChangesOn = Convert.ToBoolean(parsedValue);
        }
    }
}
