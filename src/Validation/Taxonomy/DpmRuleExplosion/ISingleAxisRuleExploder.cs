/*
 * Declares how one data-point rule is expanded into several rules across the given cell codes on a
 * single axis.
 */
using System.Collections.Generic;
using Data;
using Validation.Taxonomy.DpmValidationRule;
using IDpmValidationRule = Validation.Taxonomy.DpmValidationRule.IDpmValidationRule;

namespace Validation.Taxonomy.DpmRuleExplosion
{
    /// <summary>
    /// Rule-level counterpart of the single-axis expression expansion.
    /// </summary>
    internal interface ISingleAxisRuleExploder
    {
        /// <summary>
        /// The axis tells which cell codes are being expanded: row, column or sheet.
        /// </summary>
        IEnumerable<IDpmValidationRule> Explode(IDpmValidationRule rule, IEnumerable<TableCellCodeInfo> codes, Axis axis);
    }
}
