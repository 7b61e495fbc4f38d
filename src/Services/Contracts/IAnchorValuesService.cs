/*
 * Contract for reading an anchor's value by id or by anchor object, with optional scaling, for
 * testing whether an anchor is reported, and for type defaults.
 */
using Data;
using Data.Enums;

namespace Services.Contracts
{
    public interface IAnchorValuesService
    {
        string GetAnchorValue(string anchorId, IRatDocument document);
        string GetAnchorValue(ITagAnchor anchor, IRatDocument document, bool shouldUseScaledValue);
        bool IsReportedAnchor(string anchorId, IRatDocument document);
        string GetDefaultValueForType(DataType dataType, string xbrlDataType);
    }
}
