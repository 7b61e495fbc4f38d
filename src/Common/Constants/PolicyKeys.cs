/*
 * Policy key strings. nameof makes each value equal its member name, so renaming a member also
 * changes its value.
 */
namespace Common.Constants
{
    public static class PolicyKeys
    {
        public const string HfmRetryPolicyKey = nameof(HfmRetryPolicyKey);
        public const string HfmRetryWhileDocumentOpeningPolicyKey = nameof(HfmRetryWhileDocumentOpeningPolicyKey);
    }
}
