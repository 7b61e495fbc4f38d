/*
 * Covering filter that refers to a variable, together with a flag for which period boundary it
 * concerns. Both flags go to CoveringFilterBase.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using ValidationRules.Models.Filters.BaseFilters;
using EnsureThat;

namespace ValidationRules.Models.Filters
{
    public sealed class InstantDurationFilter : CoveringFilterBase, IVariableFilter
    {
        public InstantDurationFilter()
        { 
        }

        public InstantDurationFilter(string variable, bool isStartBoundary, bool shouldCoverAspects, bool isComplement)
            : base(shouldCoverAspects, isComplement)
        {
            // Only null is rejected here, so an empty or blank variable name is accepted.
            Ensure.That(variable, nameof(variable)).IsNotNull();

            Variable = variable;
            IsStartBoundary = isStartBoundary;
        }

        #region Properties

        [XmlAttribute]
        public string? Variable { get; set; }

        /// <summary>
        /// Written only when true. On read, a missing attribute leaves false.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(false)]
        public bool IsStartBoundary { get; set; }


        #endregion

        /// <summary>
        /// Returns the single Variable as its list string for IVariableFilter.
        /// </summary>
        public string? GetVariablesListString()
        {
            return Variable;
        }
    }
}
