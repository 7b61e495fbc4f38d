/*
 * Filter defined by an expression, plus the variables that expression refers to. The expression is
 * required, the variable list is optional, and only the complement flag goes to FilterBase.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using ValidationRules.Models.Filters.BaseFilters;
using EnsureThat;

namespace ValidationRules.Models.Filters
{
    public sealed class GeneralFilter : FilterBase, IVariableWithExpressionFilter
    {
        public GeneralFilter()
        {
        }

        public GeneralFilter(
            string expression,
            string? referencedVariablesListString,
            bool isComplement)
            : base(isComplement)
        {
            Ensure.That(expression, nameof(expression)).IsNotNullOrWhiteSpace();

            Expression = expression;
            ReferencedVariablesListString = referencedVariablesListString;
        }
        
        [XmlAttribute]
        public string? Expression { get; set; }
        
        /// <summary>
        /// With the empty default, an empty list writes no attribute, and reading a document
        /// without the attribute leaves the property null.
        /// </summary>
        [XmlAttribute("ReferencedVariables")]
        [DefaultValue("")]
        public string? ReferencedVariablesListString { get; set; }

        /// <summary>
        /// Returns the raw list unchanged, so callers may receive null or an empty string.
        /// </summary>
        public string? GetVariablesListString()
        {
            return ReferencedVariablesListString;
        }
    }
}
