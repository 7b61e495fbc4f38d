/*
 * Covering filter that names one measure in the Measure attribute; the constructor rejects a null
 * or blank measure after the base has set both flags.
 */
using System.Xml.Serialization;
using EnsureThat;
using ValidationRules.Models.Filters.BaseFilters;

namespace ValidationRules.Models.Filters
{
    public sealed class SingleMeasureFilter : CoveringFilterBase
    {
        public SingleMeasureFilter()
        {
        }

        public SingleMeasureFilter(string measure, bool shouldCoverAspects, bool isComplement)
            : base(shouldCoverAspects, isComplement)
        {
            Ensure.That(measure, nameof(measure)).IsNotNullOrWhiteSpace();

            Measure = measure;
        }


        [XmlAttribute]
        public string Measure { get; set; }
    }
}
