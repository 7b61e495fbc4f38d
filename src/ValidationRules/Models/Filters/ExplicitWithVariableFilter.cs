/*
 * Explicit dimension filter whose member comes from a variable rather than a fixed list. The typed
 * constructor requires a non-blank variable and hypercube role, and it passes the dimension and
 * both flags to DimensionFilterBase.
 */
using System.Xml.Serialization;
using Common.Enums;
using EnsureThat;
using ValidationRules.Models.Filters.BaseFilters;

namespace ValidationRules.Models.Filters
{
    public sealed class ExplicitWithVariableFilter : DimensionFilterBase, IVariableFilter
    {
        public ExplicitWithVariableFilter()
        {
        }

        public ExplicitWithVariableFilter(
            string dimension,
            string variable,
            string hypercubeRole,
            XPathAxis axis,
            bool shouldCoverAspects,
            bool isComplement)
            : base(dimension, shouldCoverAspects, isComplement)
        {
            Ensure.That(variable, nameof(variable)).IsNotNullOrWhiteSpace();
            Ensure.That(hypercubeRole, nameof(hypercubeRole)).IsNotNullOrWhiteSpace();

            Variable = variable;
            HypercubeRole = hypercubeRole;
            Axis = axis;
        }

        #region Properties

        [XmlAttribute]
        public string? Variable { get; set; }

        [XmlAttribute]
        public string? HypercubeRole { get; set; }

        /// <summary>
        /// XmlSerializer writes this enum as its member name. It has no default, so it is always
        /// written.
        /// </summary>
        [XmlAttribute]
        public XPathAxis Axis { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Meets IVariableFilter by returning the single variable name as the list string. For
        /// example, a Variable of "v" returns "v".
        /// </summary>
        public string? GetVariablesListString()
        {
            return Variable;
        }

        #endregion
    }
}
