/*
 * Exposes only a read-only string ValidationId for a validation rule.
 */
namespace Data
{
    public interface IDpmValidationRule
    {
        string ValidationId { get; }
    }
}
