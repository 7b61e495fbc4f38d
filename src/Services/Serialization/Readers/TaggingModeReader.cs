/*
 * Converts the element text to the TaggingMode enum on the document; empty text throws through the
 * inherited failure handler.
 */
using Common.Helpers;
using Data;

namespace Services.Serialization.Readers
{
    internal sealed class TaggingModeReader : RatDocumentStringReaderBase
    {
        protected override void OnSuccess(string parsedValue, IRatDocument document)
        {
            document.TaggingMode = EnumHelper.ToEnum<TaggingMode>(parsedValue);
        }
    }
}
