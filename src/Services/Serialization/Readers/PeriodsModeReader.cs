/*
 * Sets the document's periods mode by converting the element text to the PeriodsMode enum; empty
 * text goes to the inherited failure handler, which throws.
 */
using Common.Helpers;
using Data;
using Data.Enums;

namespace Services.Serialization.Readers
{
    internal sealed class PeriodsModeReader : RatDocumentStringReaderBase
    {
        protected override void OnSuccess(string parsedValue, IRatDocument document)
        {
            document.PeriodsMode = EnumHelper.ToEnum<PeriodsMode>(parsedValue);
        }
    }
}
