/*
 * Pairs a dimension's id and name with the id of its top custom member; the constructor sets all
 * three, and each stays publicly settable afterwards.
 */
namespace NetSuite.Helpers
{
    public class TopCustomMemberInfo
    {
        public int DimensionId { get; set; }

        public int TopCustomMemberId { get; set; }

        public string DimensionName { get; set; }

        public TopCustomMemberInfo(int dimensionId, int topCustomMemberId, string dimensionName)
        {
            DimensionId = dimensionId;
            TopCustomMemberId = topCustomMemberId;
            DimensionName = dimensionName;
        }
    }
}
