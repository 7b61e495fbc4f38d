/*
 * The category of items that a synchronization run covered.
 */
namespace RefreshLinks.Contracts
{
    public enum SynchronizationType
    {
        CustomValidationRule,

        GenericDataConnection,

        MappingTable,

        SegmentItem,

        TypedDomainItem
    }
}
