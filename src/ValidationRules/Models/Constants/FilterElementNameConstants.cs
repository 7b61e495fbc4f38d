/*
 * Holds the attribute name that the expression filters use for their referenced variables.
 */
namespace ValidationRules.Models.Constants
{
    public static class FilterElementNameConstants
    {
        public const string ReferencedVariablesListStringName = "ReferencedVariables";
    }
}
