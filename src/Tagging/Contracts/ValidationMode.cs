/*
 * Selects the validation mode passed to table processing: RefreshLinks or Other.
 */
namespace Tagging.Contracts
{
    public enum ValidationMode
    {
        RefreshLinks,
        Other
    }
}
