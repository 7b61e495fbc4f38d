/*
 * Whether a member selector item shows its name alone or with its description.
 */
namespace OneStream.Models
{
    public enum MemberSelectorDisplayItemType
    {
        ShowName,
        ShowNameAndDescription
    }
}
