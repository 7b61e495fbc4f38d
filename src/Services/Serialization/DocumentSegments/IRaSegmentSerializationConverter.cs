/*
 * Maps segments, folders and hierarchy roots between the data-model interfaces and their
 * serialization classes, in both directions. Folder and root methods take a converter for their
 * children, so the caller decides how nested items are handled; plain segments need none.
 */
using Data.DocumentSegments;

namespace Services.Serialization.DocumentSegments
{
    public interface IRaSegmentSerializationConverter
    {
        RaSegment FromSegment(IRaSegment source);

        RaSegmentFolder FromFolder(IRaSegmentFolder source, IRaSegmentSerializationConverter individualChildConverter);

        RaSegmentHierarchyRoot FromRoot(IRaSegmentHierarchyRoot source, IRaSegmentSerializationConverter individualChildConverter);

        IRaSegment ToSegment(RaSegment source);

        IRaSegmentFolder ToFolder(RaSegmentFolder source, IRaSegmentSerializationConverter individualChildConverter);

        IRaSegmentHierarchyRoot ToRoot(RaSegmentHierarchyRoot source, IRaSegmentSerializationConverter individualChildConverter);
    }
}
