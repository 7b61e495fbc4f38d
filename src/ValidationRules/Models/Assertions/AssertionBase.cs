/*
 * Holds one validation assertion as an XmlSerializer model: an expression, an optional
 * precondition, a list of variables and a set of group filters, each mapped to an XML attribute or
 * element. ValueAssertion and ExistenceAssertion are the concrete forms, and XmlInclude registers
 * them for polymorphic writing. The checking constructor builds assertions in code. The empty one
 * only lets the serializer create an instance and fill its properties afterwards.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using EnsureThat;
using ValidationRules.Models.Constants;
using ValidationRules.Models.Filters;
using ValidationRules.Models.Filters.BaseFilters;
using ValidationRules.Models.Variables;

namespace ValidationRules.Models.Assertions
{
    [XmlInclude(typeof(ValueAssertion))]
    [XmlInclude(typeof(ExistenceAssertion))]
    public abstract class AssertionBase
    {
        protected AssertionBase()
        {
        }

        protected AssertionBase(string precondition, string expression, bool shouldUseImplicitFiltering,
            IEnumerable<VariableBase> variables, FilterSet filterSet)
        {
            // The checks run before any property is set, so a rejected call leaves nothing half
            // built. The precondition is not checked and may be null or empty.
            Ensure.That(expression, nameof(expression)).IsNotNullOrWhiteSpace();
            Ensure.That(variables, nameof(variables)).IsNotNull();
            Ensure.That(filterSet, nameof(filterSet)).IsNotNull();

            Precondition = precondition;
            Expression = expression;
            ShouldUseImplicitFiltering = shouldUseImplicitFiltering;
            // ToList copies the sequence into a new list, so later changes to the caller's
            // collection don't show here.
            Variables = variables.ToList();
            FilterSet = filterSet;
        }


        [XmlAttribute(AttributeName = FilterNameConstants.FilingIndicatorsFilterName)]
        [DefaultValue("")]
        public string FilingIndicatorsListString { get; set; }


        [XmlAttribute]
        public string Precondition { get; set; }


        [XmlAttribute]
        public string Expression { get; set; }


        [XmlAttribute]
        [DefaultValue(false)]
        public bool ShouldUseImplicitFiltering { get; set; }


        [XmlAttribute]
        [DefaultValue("")]
        public string GroupingType { get; set; }


        [XmlArray("FactVariables")]
        [XmlArrayItem("FactVariable", typeof(FactVariable))]
        [XmlArrayItem("GeneralVariable", typeof(GeneralVariable))]
        public List<VariableBase> Variables { get; set; }

        [XmlElement(AssertionElementNameConstants.GroupFiltersName)]
        public FilterSet FilterSet { get; set; }


        /// <summary>
        /// An empty list is not written at all. A null list is not written either, which can happen
        /// after the parameterless constructor.
        /// </summary>
        public bool ShouldSerializeVariables()
        {
            return Variables?.Any() ?? false;
        }

        /// <summary>
        /// GroupFilters is written only when a filter set exists and holds at least one filter.
        /// </summary>
        public bool ShouldSerializeFilterSet()
        {
            return FilterSet?.Filters.Any() ?? false;
        }
    }
}
