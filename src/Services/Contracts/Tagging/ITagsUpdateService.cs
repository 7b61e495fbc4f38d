/*
 * Refreshes the displayed values of the tag containers in one segment's DevExpress content;
 * isFromTagCommand defaults to false.
 */
using Data;
using DevExpress.XtraRichEdit.API.Native;
using System;
using System.Collections.Generic;

namespace Services.Contracts.Tagging
{
    public interface ITagsUpdateService
    {
        void UpdateDisplayValues(IRatDocument document, Document content, Guid segmentId, IEnumerable<string> tagContainerIds, bool isFromTagCommand = false);
    }
}
