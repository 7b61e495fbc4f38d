/*
 * Updates the selection position in a DevExpress document before tagging, using data type,
 * taxonomy, tag type and modifier keys, and returns a tagging operation.
 */
using DevExpress.XtraRichEdit.API.Native;
using Data.Enums;

namespace Tagging.Contracts
{
    public interface ITagValuePositioningService
    {
        TaggingOperation UpdateSelectionPositionBeforeTagging(Document document, DocumentPosition documentPosition, DataType dataType, string taxonomyId, string tagType, bool isCtrlPressed, bool isAltPressed);
    }
}
