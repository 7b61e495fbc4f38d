/*
 * Copies children between a serialization folder and a segment item container in either direction,
 * passing each single child to the supplied converter.
 */
using Data.DocumentSegments;

namespace Services.Serialization.DocumentSegments
{
    public interface IRaSegmentChildrenConverter
    {
        void FromContainer(RaSegmentFolder dest, IRaSegmentItemContainer source, IRaSegmentSerializationConverter individualChildConverter);

        void ToContainer(IRaSegmentItemContainer dest, RaSegmentFolder source, IRaSegmentSerializationConverter individualChildConverter);
    }
}
