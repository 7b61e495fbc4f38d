/*
 * Stores the element text as the document's table rules exclusion list; an empty element stores an
 * empty string instead of throwing.
 */
using Data;

namespace Services.Serialization.Readers
{
    internal sealed class TableRulesExclusionListReader : RatDocumentStringReaderBase
    {
        protected override void OnSuccess(string parsedValue, IRatDocument document)
        {
            document.TableRulesExclusionList = parsedValue;
        }

        protected override void OnFailure(IRatDocument document)
        {
            document.TableRulesExclusionList = string.Empty;
        }
    }
}
