/*
 * Base for filters that match facts against one named variable, with an option to match any. It
 * also exposes that variable through IVariableFilter.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using EnsureThat;

namespace ValidationRules.Models.Filters.BaseFilters
{
    [XmlInclude(typeof(MatchFilter))]
    [XmlInclude(typeof(MatchPeriodFilter))]
    [XmlInclude(typeof(MatchScenarioFilter))]
    public abstract class MatchFilterBase : CoveringFilterBase, IVariableFilter
    {
        protected MatchFilterBase()
        {
        }

        protected MatchFilterBase(string variable, bool shouldMatchAny, bool shouldCoverAspects, bool isComplement)
            : base(shouldCoverAspects, isComplement)
        {
            Ensure.That(variable, nameof(variable)).IsNotNullOrWhiteSpace();

            Variable = variable;
            ShouldMatchAny = shouldMatchAny;
        }


        [XmlAttribute]
        public string Variable { get; set; }


        [XmlAttribute]
        [DefaultValue(false)]
        public bool ShouldMatchAny { get; set; }

        /// <summary>
        /// The list here has a single entry, so the Variable value is returned as is, with no
        /// separator handling. It is null on an instance made by the empty constructor until a
        /// value is set.
        /// </summary>
        public string GetVariablesListString()
        {
            return Variable;
        }
    }
}
