/*
 * Saves and restores tag state. CreateSnapshot wraps each tag in a TagExportInfo that captures
 * five of its values. RestoreFromSnapshot writes those captured values back onto the same tag
 * objects.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Extensions;
using Data;

namespace Services.Export
{
    internal sealed class TagSnapshotContainer : ITagSnapshotContainer
    {

        #region Public Methods
        public IReadOnlyCollection<TagExportInfo> CreateSnapshot(IEnumerable<IXbrlTag> tags)
        {
            // Each tag gets its own TagExportInfo, so a null tag fails its null check.
            return tags.Select(t => new TagExportInfo(t)).ToReadOnly();
        }

        public void RestoreFromSnapshot(IEnumerable<TagExportInfo> tagExportInfos)
        {
            foreach (var tagExportInfo in tagExportInfos)
            {
                tagExportInfo.Tag.ContextRef = tagExportInfo.ContextRef;
                // Only the Data reference captured earlier is put back, so changes made inside
                // that same data object after the snapshot remain.
                tagExportInfo.Tag.Data = tagExportInfo.Data;
                tagExportInfo.Tag.IsHidden = tagExportInfo.IsHidden;
                tagExportInfo.Tag.IsOverridden = tagExportInfo.IsOverridden;
                tagExportInfo.Tag.Precision = tagExportInfo.Precision;
            }
        }
        #endregion
    }
}
