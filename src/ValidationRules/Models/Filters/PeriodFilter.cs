/*
 * Covering filter defined by an expression plus the variables that expression refers to, exposed
 * through IVariableWithExpressionFilter.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using EnsureThat;
using ValidationRules.Models.Constants;
using ValidationRules.Models.Filters.BaseFilters;

namespace ValidationRules.Models.Filters
{
    public sealed class PeriodFilter : CoveringFilterBase, IVariableWithExpressionFilter
    {
        public PeriodFilter()
        {
        }

        public PeriodFilter(string expression, string referencedVariablesListString, bool shouldCoverAspects,
            bool isComplement)
            : base(shouldCoverAspects, isComplement)
        {
            // Only the expression is required; referencedVariablesListString may be null or empty
            // and is stored as given.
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
        /// Returns the referenced-variables string unchanged, so the result can be null or empty
        /// when no variables were given.
        /// </summary>
        public string GetVariablesListString()
        {
            return ReferencedVariablesListString;
        }
    }
}
