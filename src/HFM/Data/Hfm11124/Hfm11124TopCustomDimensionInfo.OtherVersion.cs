/*
 * Resolves a top custom dimension member into two ids from the provider when it is constructed:
 * the dimension's id, and the top member's id looked up by dimension and member name. Only these
 * two integers are kept after construction.
 */
using EnsureThat;
using HFM.Data.Interfaces;
using HFM.Hfm11124WebService;

namespace HFM.Data.Hfm11124
{
    /// <remarks>
    /// This class is read-only.
    /// </remarks>
    internal sealed class Hfm11124TopCustomDimensionInfo : IHfmTopCustomDimensionInfo
    {
        #region Constructor

        public Hfm11124TopCustomDimensionInfo(topCustomDimensionMember instance, Hfm11124IdProvider idProvider)
        {
            Ensure.That(instance, nameof(instance)).IsNotNull();
            Ensure.That(idProvider, nameof(idProvider)).IsNotNull();
            
            DimensionId = idProvider.GetDimensionId(instance.dimension);
            TopCustomMemberId = idProvider.GetTopCustomMemberId(instance.dimension, instance.memberName);
        }

        #endregion

        #region IHfmTopCustomDimensionInfo

        public int DimensionId { get; }

        public int TopCustomMemberId { get; }

        #endregion
    }
}
