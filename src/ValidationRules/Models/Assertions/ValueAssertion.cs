/*
 * Concrete assertion that adds two optional string attributes to AssertionBase. The constructor
 * leaves both unset, so they get values only through their setters or when read from XML.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using ValidationRules.Models.Filters;
using ValidationRules.Models.Variables;

namespace ValidationRules.Models.Assertions
{
    public sealed class ValueAssertion : AssertionBase
    {
        public ValueAssertion()
        {
        }

        public ValueAssertion(string precondition, string expression, bool shouldUseImplicitFiltering,
            IEnumerable<VariableBase> variables, FilterSet filterSet)
            : base(precondition, expression, shouldUseImplicitFiltering, variables, filterSet)
        {
        }


        /// <summary>
        /// Like EvaluationExpression, this is not written when it is empty or null.
        /// </summary>
        [XmlAttribute]
        [DefaultValue("")]
        public string CalculationNodeId { get; set; }


        [XmlAttribute]
        [DefaultValue("")]
        public string EvaluationExpression { get; set; }
    }
}
