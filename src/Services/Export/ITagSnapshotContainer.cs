/*
 * Creates TagExportInfo snapshots of XBRL tags and restores tags from such snapshots.
 */
#region Usings

using Data;
using System.Collections.Generic;

#endregion

namespace Services.Export
{
	internal interface ITagSnapshotContainer
	{
		IReadOnlyCollection<TagExportInfo> CreateSnapshot(IEnumerable<IXbrlTag> tags);

		void RestoreFromSnapshot(IEnumerable<TagExportInfo> tagExportInfos);
	}
}
