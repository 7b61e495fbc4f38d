/*
 * Resolves an 11124 top custom member's dimension and member names to numeric ids through the id
 * provider, once at construction. Either id is -1 when the provider cannot resolve it, and the
 * member id also requires the member to have been registered earlier.
 */
using EnsureThat;
using HFM.Data.Interfaces;

namespace HFM.Data.Hfm11124
{
    internal sealed class Hfm11124TopCustomDimensionInfo : IHfmTopCustomDimensionInfo
    {
        public Hfm11124TopCustomDimensionInfo(HFM.Hfm11124WebService.topCustomDimensionMember instance, Hfm11124IdProvider idProvider)
        {
            Ensure.That(instance, nameof(instance)).IsNotNull();
            Ensure.That(idProvider, nameof(idProvider)).IsNotNull();

            DimensionId = idProvider.GetDimensionId(instance.dimesionName);
            TopCustomMemberId = idProvider.GetTopCustomMemberId(instance.dimesionName, instance.memberName);
        }


        public int DimensionId
        { get; }

        public int TopCustomMemberId
        { get; }
    }
}
