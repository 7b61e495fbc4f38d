/*
 * Two-step cache over tag anchors: InitCache takes anchors and an XBRL tags repository, and
 * RestoreCachedValues takes anchors again.
 */
using System.Collections.Generic;
using Data;
using Data.Interfaces;

namespace DocumentSegments.Services.Content.UpdateHadlers.Interfaces
{
    internal interface INumericAnchorValuesCache
    {
        void InitCache(IEnumerable<ITagAnchor> anchors, IXbrlTagsRepository tagsRepository);

        void RestoreCachedValues(IEnumerable<ITagAnchor> anchors);
    }
}
