/*
 * Typed dimension filter that adds an expression and its referenced variables, so it is both a
 * DimensionFilterBase and an IVariableWithExpressionFilter.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using EnsureThat;
using ValidationRules.Models.Constants;
using ValidationRules.Models.Filters.BaseFilters;

namespace ValidationRules.Models.Filters
{
    public sealed class TypedWithExpressionFilter : TypedFilter, IVariableWithExpressionFilter
    {
        public TypedWithExpressionFilter()
        {
        }

        public TypedWithExpressionFilter(string dimension, string expression, string referencedVariablesListString,
            bool shouldCoverAspects, bool isComplement) : base(dimension, shouldCoverAspects, isComplement)
        {
            // The base checks the dimension first, then this line checks the expression.
            // referencedVariablesListString is stored as given, even when it is null.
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
        /// Returns the referenced-variables string as stored, so it may be null or empty.
        /// </summary>
        public string GetVariablesListString()
        {
            return ReferencedVariablesListString;
        }
    }
}
