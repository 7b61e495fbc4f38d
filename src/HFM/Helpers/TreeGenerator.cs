/*
 * Turns a flat list of dimension items into tree nodes through HFMHelper. It uses the account tree
 * builder for the Account dimension and the general metadata builder for every other dimension.
 * TopCustomMemberInfo is a plain holder of a dimension id, its top custom member id and the
 * dimension name.
 */
using System.Collections.Generic;
using System.Linq;

namespace HFM.Helpers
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

    public class TreeGenerator
    {
        public static List<object> GenerateTree(Enums.HFMDimensionType hFmDimensionType, IReadOnlyCollection<object> toList, string imageSource)
        {
            if (hFmDimensionType == Enums.HFMDimensionType.Account)
            {
                return HFMHelper.GenerateAccountTree(toList, imageSource, Enums.HFMItemType.HFM11121AccountItem).ToList<object>();
            }

            return HFMHelper.GenerateTree(toList, imageSource, Enums.HFMItemType.HFM11121MetaDataItem).ToList<object>();
        }
    }
}
