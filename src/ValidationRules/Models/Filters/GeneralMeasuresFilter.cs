/*
 * Covering filter defined by an expression over measures, plus the variables it refers to. The
 * expression is required, the variable list is optional, and the cover and complement flags go to
 * CoveringFilterBase.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using ValidationRules.Models.Filters.BaseFilters;
using EnsureThat;

namespace ValidationRules.Models.Filters
{
    public sealed class GeneralMeasuresFilter : CoveringFilterBase, IVariableWithExpressionFilter
    {
        public GeneralMeasuresFilter()
        { 
        }

        public GeneralMeasuresFilter(
            string expression,
            string? referencedVariablesListString,
            bool shouldCoverAspects, bool isComplement)
            : base(shouldCoverAspects, isComplement)
        {
            Ensure.That(expression, nameof(expression)).IsNotNullOrWhiteSpace();

            Expression = expression;
            ReferencedVariablesListString = referencedVariablesListString;
        }
        
        [XmlAttribute]
        public string? Expression { get; set; }
        
        /// <summary>
        /// An empty string writes no ReferencedVariables attribute, and reading a document without
        /// it leaves null.
        /// </summary>
        [XmlAttribute("ReferencedVariables")]
        [DefaultValue("")]
        public string? ReferencedVariablesListString { get; set; }

        /// <summary>
        /// Returns the raw list for IVariableWithExpressionFilter and may return null or an empty
        /// string.
        /// </summary>
        public string? GetVariablesListString()
        {
            return ReferencedVariablesListString;
        }
    }
}
