using System;
using System.Collections.Generic;
using Data;
using Data.DocumentSegments;
using DevExpress.XtraRichEdit.API.Native;

namespace Services.Tagging
{
    /// <summary>
    /// Service for updating the visible component of nested XBRL tags
    /// </summary>
    internal interface ITagVisibleValuesUpdateService
    {
        /// <summary>
        /// Updates tag visible values for the specified tag container IDs
        /// </summary>
        /// <param name="document">Parent document containing the Document object</param>
        /// <param name="content">Document object from which to fetch the tag data</param>
        /// <param name="segmentId">ID of the current segment</param>
        /// <param name="tagContainerIds">Collection of IDs of tag containers for which to update the visible tag values</param>
        void UpdateTagVisibleValues(
            IRatDocument document,
            Document content,
            Guid segmentId,
            IEnumerable<string> tagContainerIds);
    }
}
