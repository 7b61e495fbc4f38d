/*
 * Copies the dimension id and top custom member id of a 11123 top custom entry into an
 * IHfmTopCustomDimensionInfo. The ints are taken as given, with no lookup.
 */
using EnsureThat;
using HFM.Data.Interfaces;
using TopCustomDimensionInfo = GalveRia.HFMDataAdaptor.HFM11123WebService.TopCustomDimensionInfo;

namespace HFM.Data.Hfm11123
{
    internal sealed class Hfm11123TopCustomDimensionInfoProxy : IHfmTopCustomDimensionInfo
    {
        public Hfm11123TopCustomDimensionInfoProxy(TopCustomDimensionInfo instance)
        {
            Ensure.That(instance, nameof(instance)).IsNotNull();

            DimensionId = instance.DimensionId;
            TopCustomMemberId = instance.TopCustomMemberId;
        }


        public int DimensionId
        { get; }

        public int TopCustomMemberId
        { get; }
    }
}
