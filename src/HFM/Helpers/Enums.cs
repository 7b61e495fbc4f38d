/*
 * Groups the enumerations used across the HFM helpers, nested inside one class so that they are
 * referenced as Enums.Name.
 */
namespace HFM.Helpers
{
    public class Enums
    {
        public enum HFMConnectionState
        {
            ConnectionClosed,
            ConnectionOpen,
            ApplicationOpen
        }

        /// <summary>
        /// Account is pinned to 0, and the members after it count up from there.
        /// </summary>
        public enum HFMDimensionType
        {
            Account = 0,
            Custom,
            Entity,
            Period,
            Year,
            Scenario,
            View,
            Value,
            Icp,
        }

        public enum HFMCustomItemType
        {
            Custom1,
            Custom2,
            Custom3,
            Custom4,
            CustomX
        }

        /// <summary>
        /// AccountItem.Create and CanCreateAccountItem act only on the two AccountItem members. The
        /// MetaData members fall to their default branches.
        /// </summary>
        public enum HFMItemType
        {
            HFM11121MetaDataItem,
            HFM11123MetaDataItem,
            HFM11121AccountItem,
            HFM11123AccountItem,
        }

        public enum HFMMemberSelectorControlDisplayItemsTypeEnum
        {
            ShowName,
            ShowNameAndDescription
        }

        /// <summary>
        /// IsMappedMemberItem returns true for each of these members.
        /// </summary>
        public enum HFMMappingDimensionType
        {
            Entity,
            Period,
            Year,
            Value,
        }
    }
}
