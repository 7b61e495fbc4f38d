/*
 * Pairs a custom dimension id with its top member id for an account.
 */
namespace HFM.Data.Interfaces
{
    public interface IHfmTopCustomDimensionInfo
    {
        int DimensionId { get; }
        int TopCustomMemberId { get; }
    }
}
