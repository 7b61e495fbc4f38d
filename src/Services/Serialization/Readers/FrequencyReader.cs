/*
 * Maps the parsed text to a Frequency member by a case-sensitive name match.
 */
using Data;
using Data.Enums;

using System;

namespace Services.Serialization.Readers
{
    internal sealed class FrequencyReader : RatDocumentStringReaderBase
    {
        protected override void OnSuccess(string parsedValue, IRatDocument document)
        {
            // Enum.Parse throws ArgumentException for text that names no Frequency member.
            document.Frequency = (Frequency)Enum.Parse(typeof(Frequency), parsedValue);
        }
    }
}
