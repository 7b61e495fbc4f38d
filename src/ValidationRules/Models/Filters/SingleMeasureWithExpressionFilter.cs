/*
 * Covering filter that picks a measure by an expression and lists the variables that expression
 * refers to. It has the same shape as PeriodFilter and differs only in type and element name.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using EnsureThat;
using ValidationRules.Models.Constants;
using ValidationRules.Models.Filters.BaseFilters;

namespace ValidationRules.Models.Filters
{
    public sealed class SingleMeasureWithExpressionFilter : CoveringFilterBase, IVariableWithExpressionFilter
    {
        public SingleMeasureWithExpressionFilter()
        {
        }

        public SingleMeasureWithExpressionFilter(string expression, string referencedVariablesListString,
            bool shouldCoverAspects, bool isComplement)
            : base(shouldCoverAspects, isComplement)
        {
            // Only the expression is checked; the referenced-variables string can be null or
            // empty.
            Ensure.That(expression, nameof(expression)).IsNotNullOrWhiteSpace();

            Expression = expression;
            ReferencedVariablesListString = referencedVariablesListString;
        }


        [XmlAttribute]
        public string Expression { get; set; }


        [XmlAttribute(AttributeName = FilterElementNameConstants.ReferencedVariablesListStringName)]
        [DefaultValue("")]
        public string ReferencedVariablesListString { get; set; }

        /// <summary>
        /// Returns the stored string unchanged, null included.
        /// </summary>
        public string GetVariablesListString()
        {
            return ReferencedVariablesListString;
        }
    }
}
