/*
 * Pairs a custom dimension id with its top member's id.
 */
namespace NetSuite.Data.Interfaces
{
    public interface INetSuiteTopCustomDimensionInfo
    {
        int DimensionId { get; }
        int TopCustomMemberId { get; }
    }
}
