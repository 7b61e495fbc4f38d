/*
 * Prepares split tag data from a tagging context. It decides whether a multiple selection in a
 * document is turned into several split tag data containers. It also processes a complex selection
 * range, with an optional anchor name. Because isCurrentPeriod is passed by ref, a call can read
 * and change the caller's flag.
 */
using Data;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.API.Native.Implementation;
using System.Collections.Generic;
using SuccincT.Options;

namespace Tagging.Contracts
{
    public interface ITaggingPreparationService
    {
        SplitTagData GetTagDataContainer(TaggingPreparationContext context, ref bool isCurrentPeriod);
        bool ShouldConvertMultipleSelectionToSplitTagDataContainers(Document document, TaggingPreparationContext context);
        IEnumerable<SplitTagData> ProcessComplexSelectionRange(Document document, NativeDocumentRange selection, TaggingPreparationContext context, Option<string> tagAnchorName, ref bool isCurrentPeriod);
    }
}
