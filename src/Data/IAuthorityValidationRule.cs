/*
 * Contract for a validation rule that holds child rules of the same type, forming a tree, plus
 * override values and pass and fail messages.
 */
namespace Data
{
    using System.Collections.Generic;

    public interface IAuthorityValidationRule
    {
        string Category { get; set; }
        /// <summary>
        /// Get-only, so children are added to or removed from the existing collection, which cannot
        /// be replaced through this interface.
        /// </summary>
        ICollection<IAuthorityValidationRule> Children { get; }
        string ConditionOverride { get; set; }
        ValidationConditionType ConditionType { get; set; }
        IEnumerable<object> DataSetOverride { get; set; }
        string FailMessage { get; set; }
        string PassMessage { get; set; }
        object ValueOverride { get; set; }
        string XbrlFieldDataType { get; set; }
        string XbrlFieldValue { get; set; }
        ValidationXbrlItemTypeAndField XbrlItemTypeAndField { get; set; }
        string XbrlReadableName { get; set; }

        string GetConditionDescription();
    }
}
